/*
 * Runs the core model workflow on small files copied into fresh folders. Points with optional
 * breakline and boundary files are loaded and triangulated, saved in both file versions and
 * reloaded, written back out as text and retriangulated, and error paths are checked through the
 * protocol file. The helpers reduce a model to lists that do not depend on storage order (sorted
 * triangle triples, sorted formatted points) or keep it where it matters (breaklines and boundary
 * as number sequences), so models built or loaded different ways compare with plain equality.
 * Counts, areas and volumes in the assertions are worked out from the plane or grid geometry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Jobs 3-8, 39, 40: KOO/BRK/RND triangulieren, DG1/DG3 speichern und laden, Textausgaben, Protokoll.
    public class Test_Kern
    {
        // Kopiert kern/<name>.<ext> in einen leeren Ordner; Rückgabe: Pfad der KOO-Datei dort.
        private static string Kopieren(string csName, params string[] acsExt)
        {
            // Each call gets its own folder, so files written by one test, such as .dg1, .kob or
            // .dge, never meet those of another; the returned .koo path is built even if .koo is
            // not among the copied extensions.
            string csDir = TestHelfer.NeuerOrdner();
            foreach (string csExt in acsExt)
                File.Copy(TestHelfer.Daten("kern/" + csName + csExt), Path.Combine(csDir, csName + csExt));
            return Path.Combine(csDir, csName + ".koo");
        }

        // Dreiecke als sortierte Punktnummern-Tripel
        private static List<string> Dreiecke(CL_melbeVik clDgm)
        {
            List<string> vcs = new List<string>();
            for (int i = 0; i < clDgm.Dreiecke.Count; i++)
            {
                CL_melbeVik_TRIANG clT = clDgm.Dreiecke[i];
                // Triangles with a negative first point index are left out.
                if (clT.m_lIndPkt1 < 0) continue;
                string[] acs = { clDgm.Punkte[clT.m_lIndPkt1].PunktNr, clDgm.Punkte[clT.m_lIndPkt2].PunktNr, clDgm.Punkte[clT.m_lIndPkt3].PunktNr };
                // Sorting within each triple and then the whole list makes the result independent
                // of vertex order and triangle numbering, so models from different routes compare
                // equal.
                Array.Sort(acs, StringComparer.Ordinal);
                vcs.Add(string.Join("/", acs));
            }
            vcs.Sort(StringComparer.Ordinal);
            return vcs;
        }

        // Punkte als "Nr X Y Z" (mm)
        private static List<string> Punkte(CL_melbeVik clDgm)
        {
            List<string> vcs = new List<string>();
            for (int i = 0; i < clDgm.Punkte.Count; i++)
            {
                Point3D p = clDgm.Punkte[i].Koordinaten;
                // Three decimals in the invariant culture compare coordinates to the millimetre;
                // the list is sorted so that point order does not matter.
                vcs.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:F3} {2:F3} {3:F3}", clDgm.Punkte[i].PunktNr, p.X, p.Y, p.Z));
            }
            vcs.Sort(StringComparer.Ordinal);
            return vcs;
        }

        // Bruchkanten/Innenränder als Folge von Punktnummern
        private static List<string> Linien(CL_melbeVik clDgm)
        {
            List<string> vcs = new List<string>();
            for (int i = 0; i < clDgm.Bruchkanten.Count; i++)
            {
                CL_melbeVik_POLYGON clPoly = clDgm.Bruchkanten[i];
                List<string> vcsNr = new List<string>();
                for (int j = 0; j < clPoly.Count; j++) vcsNr.Add(clDgm.Punkte[clPoly[j]].PunktNr);
                // Unlike the other helpers, this list keeps the stored order and prefixes the
                // polygon type, so a breakline and an inner boundary with the same points still
                // differ.
                vcs.Add(clPoly.PolyType + ":" + string.Join("-", vcsNr));
            }
            return vcs;
        }

        private static string RandNr(CL_melbeVik clDgm)
        {
            List<string> vcsNr = new List<string>();
            // Boundary indices are mapped to point numbers in stored order, so start point and
            // direction have to match too.
            for (int j = 0; j < clDgm.Rand.Count; j++) vcsNr.Add(clDgm.Punkte[clDgm.Rand[j]].PunktNr);
            return string.Join("-", vcsNr);
        }

        private static bool HatKante(List<string> vcsDreiecke, string cs1, string cs2)
        {
            // An edge exists when some triangle contains both numbers.
            return vcsDreiecke.Any(cs => cs.Split('/').Contains(cs1) && cs.Split('/').Contains(cs2));
        }

        private static double Grundflaeche(CL_melbeVik clDgm)
        {
            double dGrund, dOber;
            // Only the ground area is returned; the surface area is discarded.
            clDgm.Flaechen(out dGrund, out dOber);
            return dGrund;
        }

        // ---------------------------------------------------------------------------------------------
        // Job 3: KOO + BRK + RND -> LoadAndPrepareData -> DoTriangulation -> SaveDgmToFile
        [Fact]
        public void Job03_KooBrkRnd_Triangulieren_Dg1()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");

            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);
            Assert.True(clDgm.MitBruchkanten && clDgm.MitAussenrand);
            // Saving writes the .dg1 named after the points file.
            Assert.Equal(DGM_Result.OK, clDgm.SaveDgmToFile());

            // 13 Punkte, 8 davon auf dem Rand: 2*13 - 8 - 2 = 16 Dreiecke über 100 m x 100 m
            List<string> vcs = Dreiecke(clDgm);
            Assert.Equal(13, clDgm.CountPoints);
            Assert.Equal(16, vcs.Count);
            Assert.Equal(10000.0, Grundflaeche(clDgm), 6);
            Assert.True(HatKante(vcs, "9", "13") && HatKante(vcs, "13", "11"));   // Bruchkante 9-13-11
            Assert.True(File.Exists(Path.ChangeExtension(csKoo, ".dg1")));
            Assert.False(File.Exists(Path.ChangeExtension(csKoo, ".kob")));   // nichts geändert
        }

        // Job 3, Regel: Punkte im Fangradius werden zusammengelegt, BRK-Verweise umgelenkt, .kob/.brb geschrieben
        [Fact]
        public void Job03_IdentischePunkte_KobBrb()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            // Point 13 is at (1050, 2055), so 14 at 2055.05 lies 5 cm away, within the snapping
            // radius.
            File.AppendAllText(csKoo, "14 1050.00 2055.05 108.30\n");                 // 5 cm neben Punkt 13
            // The breakline now refers to the point that gets merged.
            File.WriteAllText(Path.ChangeExtension(csKoo, ".brk"), "9\n14\n11\n*\n");

            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);
            // Merged into 13, the model keeps 13 points and the same 16 triangles.
            Assert.Equal(13, clDgm.CountPoints);
            Assert.Equal(16, Dreiecke(clDgm).Count);

            string[] acsKob = File.ReadAllLines(Path.ChangeExtension(csKoo, ".kob"));
            Assert.Equal(13, acsKob.Length);
            Assert.DoesNotContain(acsKob, cs => cs.StartsWith("14 "));
            // The .brb carries the redirected reference, with 14 replaced by 13.
            Assert.Equal(new[] { "9", "13", "11" }, File.ReadAllLines(Path.ChangeExtension(csKoo, ".brb")));
        }

        // Job 3, Fehlerwege: unbekannter Punkt in der BRK (Meldung mit Punktnummer im .dge), < 3 Punkte, kein Dateiname
        [Fact]
        public void Job03_Fehler_UnbekannterBrkPunkt_WenigerAls3_OhneName()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            // 99 is not in the points file.
            File.WriteAllText(Path.ChangeExtension(csKoo, ".brk"), "9\n99\n11\n*\n");

            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            // The protocol is opened before loading so that the error goes into the .dge; its
            // closing line appears only after CloseErrorDatei.
            Assert.True(clDgm.OpenErrorDatei("TRIANG"));
            Assert.False(clDgm.LoadAndPrepareData());
            clDgm.CloseErrorDatei("TRIANG");
            Assert.Equal(DGM_ErrorLevel.DGM_FATAL_ERROR, clDgm.ErrorLevel);
            string csLog = File.ReadAllText(Path.ChangeExtension(csKoo, ".dge"));
            Assert.Contains("Fehler 34055: Punkt der Bruchkante nicht gefunden: 99", csLog);
            Assert.Contains("*** TRIANG - Ende", csLog);

            // unbekannter Punkt im Außenrand: Abbruch, auch wenn danach ein gültiges Innenpolygon folgt
            csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            // Polygons are separated by '*' lines; the first one, holding the unknown 99, is the
            // outer boundary.
            File.WriteAllText(Path.ChangeExtension(csKoo, ".rnd"), "1\n99\n3\n*\n9\n10\n11\n12\n*\n");
            clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            Assert.False(clDgm.LoadAndPrepareData());

            // zwei Punkte
            string csKoo2 = Path.Combine(Path.GetDirectoryName(csKoo), "zwei.koo");
            File.WriteAllText(csKoo2, "1 0 0 1\n2 10 0 1\n");
            clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo2;
            clDgm.ExistRndBrkFiles();
            clDgm.OpenErrorDatei("TRIANG");
            // Loading two points succeeds; DoTriangulation then fails and logs 34050 in zwei.dge.
            Assert.True(clDgm.LoadAndPrepareData());
            Assert.False(clDgm.DoTriangulation(false));
            clDgm.CloseErrorDatei("TRIANG");
            Assert.Contains("34050", File.ReadAllText(Path.ChangeExtension(csKoo2, ".dge")));

            // ohne Dateinamen kein Speichern
            Assert.Equal(DGM_Result.ERR_Filename_NullOrEmpty, new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo))).SaveDgmToFile());
        }

        // ---------------------------------------------------------------------------------------------
        // Job 4: Triangulation aus Listen (Punkte mit Nummern + BRK/RND als Nummernfolgen)
        [Fact]
        public void Job04_TriangulationVektor_Punktnummern()
        {
            List<aldenorPointAttr> vclPkt = new List<aldenorPointAttr>();
            foreach (string cs in File.ReadAllLines(TestHelfer.Daten("kern/beispiel.koo")))
            {
                string[] acs = cs.Split(' ');
                // Each line is split on single spaces, so every field of beispiel.koo has to be
                // separated by exactly one space.
                aldenorPointAttr clP = new aldenorPointAttr(new Point3D(double.Parse(acs[1], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(acs[2], System.Globalization.CultureInfo.InvariantCulture), double.Parse(acs[3], System.Globalization.CultureInfo.InvariantCulture)));
                clP.m_csPunktnr = acs[0];
                vclPkt.Add(clP);
            }
            // BRK and RND lines are passed as read, including any '*' separators.
            List<string> vcsBrk = File.ReadAllLines(TestHelfer.Daten("kern/beispiel.brk")).ToList();
            List<string> vcsRnd = File.ReadAllLines(TestHelfer.Daten("kern/beispiel.rnd")).ToList();
            string csDge = Path.Combine(TestHelfer.NeuerOrdner(), "vektor.dge");

            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csDge)));
            // The .dge path is passed in directly here rather than derived from a points file.
            Assert.True(clDgm.DoTriangulationVektor(vclPkt, vcsBrk, vcsRnd, csDge, false));

            List<string> vcs = Dreiecke(clDgm);
            Assert.Equal(16, vcs.Count);
            Assert.Equal(10000.0, Grundflaeche(clDgm), 6);
            Assert.True(HatKante(vcs, "9", "13") && HatKante(vcs, "13", "11"));
            // The same counts, area and breakline edges as the file route in Job03.
            Assert.Contains("Anzahl gelesener Punkte: 13", File.ReadAllText(csDge));
        }

        // Job 4: Triangulation aus Point3D-Liste, Bruchkante und Rand als Polylinien
        [Fact]
        public void Job04_TriangulationVektor_Polylinien()
        {
            List<Point3D> vclPkt = new List<Point3D>
            {
                new Point3D(0, 0, 10), new Point3D(10, 0, 10), new Point3D(10, 10, 12), new Point3D(0, 10, 12),
                new Point3D(4, 5, 11), new Point3D(6, 5, 11)
            };
            PolyLine3D clBrk = new PolyLine3D { new Point3D(4, 5, 11), new Point3D(6, 5, 11) };
            // The boundary repeats its first point to close itself.
            PolyLine3D clRand = new PolyLine3D { new Point3D(0, 0, 10), new Point3D(10, 0, 10), new Point3D(10, 10, 12), new Point3D(0, 10, 12), new Point3D(0, 0, 10) };
            string csDge = Path.Combine(TestHelfer.NeuerOrdner(), "poly.dge");

            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csDge)));
            Assert.True(clDgm.DoTriangulationVektor(vclPkt, new List<PolyLine3D> { clBrk }, clRand, csDge, false));

            // 6 Punkte, 4 auf dem Rand: 2*6 - 4 - 2 = 6 Dreiecke über 10 x 10; Z-Ebene 10..12 -> Volumen über 10 = 100 * 1
            Assert.Equal(6, Dreiecke(clDgm).Count);
            Assert.Equal(100.0, Grundflaeche(clDgm), 6);
            Assert.Equal(100.0, clDgm.Volumen(10.0), 6);
            Assert.True(clDgm.MitBruchkanten);
        }

        // Job 4: das Protokoll wird geschlossen (zweiter Lauf mit demselben Namen), < 3 Punkte -> Meldung 34050
        [Fact]
        public void Job04_TriangulationVektor_Protokoll_WenigerAls3()
        {
            string csDge = Path.Combine(TestHelfer.NeuerOrdner(), "vektor.dge");
            List<Point3D> vclPkt = new List<Point3D> { new Point3D(0, 0, 1), new Point3D(5, 0, 1), new Point3D(5, 5, 1) };
            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csDge)));
            // Null breaklines and boundary are accepted; three points give one triangle.
            Assert.True(clDgm.DoTriangulationVektor(vclPkt, null, null, csDge, false));
            Assert.Single(Dreiecke(clDgm));

            vclPkt.RemoveAt(2);
            clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csDge)));
            Assert.False(clDgm.DoTriangulationVektor(vclPkt, null, null, csDge, false));
            Assert.Contains("Fehler 34050: Weniger als 3 Punkte", File.ReadAllText(csDge));
        }

        // ---------------------------------------------------------------------------------------------
        // Job 5: Raster aus KOO, Zeilen/Spalten aus den Punktrichtungen
        [Fact]
        public void Job05_DoTriangulationRaster()
        {
            string csKoo = Kopieren("raster", ".koo");
            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            // Rows and columns come from the point directions in the file.
            Assert.True(clDgm.LoadDataRaster());
            Assert.True(clDgm.DoTriangulationRaster());

            // 3 x 3 Punkte -> 8 Dreiecke; Ebene z = 100 + 0.1 x + 0.3 y über 20 x 20 -> Volumen über 100 = 400 * 4
            Assert.Equal(8, Dreiecke(clDgm).Count);
            Assert.Equal(400.0, Grundflaeche(clDgm), 6);
            // Over 20 x 20 the plane averages 4 above 100 (at the centre (10, 10): 1 + 3), hence
            // 400 * 4.
            Assert.Equal(1600.0, clDgm.Volumen(100.0), 6);
            Assert.Equal(9, clDgm.Rand.Count);       // 8 Randpunkte, geschlossen

            // vorgegeben 2 Zeilen x 3 Spalten: der untere Rand läuft über die Punkte 6, 5, 4 des Rasters
            clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            Assert.True(clDgm.LoadDataRaster());
            // With 2 rows of 3 given, only the first six points take part; the boundary runs along
            // row 0 forward and row 1 backward, back to index 0.
            Assert.True(clDgm.DoTriangulationRaster(2, 3));
            Assert.Equal(new[] { 0, 1, 2, 5, 4, 3, 0 }, Enumerable.Range(0, clDgm.Rand.Count).Select(i => clDgm.Rand[i]));

            // im BKS trianguliert: die UCS-Datei (Zeile für Zeile die 4 x 4 Matrix) wird mit Dezimalpunkt gelesen
            File.WriteAllLines(Path.ChangeExtension(csKoo, ".ucs"),
                new[] { "1", "0", "0", "1000.5", "0", "1", "0", "0", "0", "0", "1", "0", "0", "0", "0", "1" });
            clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            // With ImBksTrianguliert set, LoadDataRaster reads the .ucs beside the points file;
            // the 1000.5 in the first row shows up as X = 0 - 1000.5 for point 1.
            clDgm.ImBksTrianguliert = true;
            Assert.True(clDgm.LoadDataRaster());
            Assert.Equal(-1000.5, clDgm.Punkte[0].Koordinaten.X, 6);     // Punkt 1 (0,0) im BKS
        }

        // Job 5: Raster mit vorgegebenem Fenster, fehlender Eckpunkt -> Lücke im Raster
        [Fact]
        public void Job05_LoadDataRaster_FehlenderPunkt()
        {
            string csKoo = Kopieren("raster", ".koo");
            // Punkt 9 (20,20) fehlt, Punkt 99 liegt außerhalb des Fensters
            File.WriteAllLines(csKoo, File.ReadAllLines(csKoo).Take(8).Concat(new[] { "99 30 10 103" }));
            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;

            int nZeilen, nSpalten;
            // The window (0, 0) to (20, 20) at 10 m gives a 3 x 3 index matrix; point 99 at (30,
            // 10) falls outside it, and the cell of the missing point 9 holds -1.
            int[,] anMat = clDgm.LoadDataRaster(new Point3D(0, 0, 0), new Point3D(20, 20, 0), 10, 10, out nZeilen, out nSpalten);
            Assert.Equal(3, nZeilen);
            Assert.Equal(3, nSpalten);
            Assert.Equal(-1, anMat[2, 2]);
            // TriangulationRaster leaves out the triangle that would use the -1 cell, so 7 remain.
            Assert.True(clDgm.TriangulationRaster(anMat, nZeilen, nSpalten));

            // 7 Dreiecke; fehlt das Dreieck (20,10)(20,20)(10,20): Fläche 350, Volumen 1600 - 50 * 6.6667
            Assert.Equal(7, Dreiecke(clDgm).Count);
            Assert.Equal(350.0, Grundflaeche(clDgm), 6);
            // The missing triangle lies 5, 8 and 7 above 100 at its corners, a mean of 20/3, times
            // its area of 50.
            Assert.Equal(1600.0 - 50.0 * 20.0 / 3.0, clDgm.Volumen(100.0), 6);
        }

        // ---------------------------------------------------------------------------------------------
        // Job 6: DG1 v6 und v5 speichern und wieder laden (gleiche Punkte, Dreiecke, Bruchkanten)
        [Fact]
        public void Job06_Dg1_V6_V5_Laden()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);
            string csDg1 = Path.ChangeExtension(csKoo, ".dg1");

            // The default save writes version 6; clV6 is loaded before the v5 save overwrites the
            // same .dg1.
            Assert.Equal(DGM_Result.OK, clDgm.SaveDgmToFile());
            Assert.Equal(6, clDgm.GetFileVersion(csDg1));
            CL_melbeVik clV6 = new CL_melbeVik(clDgm.Application);
            Assert.True(clV6.LoadKomplett(csDg1, true));

            Assert.Equal(DGM_Result.OK, clDgm.SaveDgmToFile_DgmDGXversion_5());
            Assert.Equal(5, clDgm.GetFileVersion(csDg1));
            CL_melbeVik clV5 = new CL_melbeVik(clDgm.Application);
            Assert.True(clV5.LoadKomplett(csDg1, true));

            foreach (CL_melbeVik clGeladen in new[] { clV6, clV5 })
            {
                Assert.Equal(Punkte(clDgm), Punkte(clGeladen));
                Assert.Equal(Dreiecke(clDgm), Dreiecke(clGeladen));
                Assert.Equal(Linien(clDgm), Linien(clGeladen));
                Assert.Equal(new[] { "BRUCHKANTE:9-13-11" }, Linien(clGeladen));
                Assert.Equal(RandNr(clDgm), RandNr(clGeladen));
                Assert.True(clGeladen.MitBruchkanten && clGeladen.MitAussenrand);
            }
            // A missing file gives version -1.
            Assert.Equal(-1, clDgm.GetFileVersion(Path.ChangeExtension(csKoo, ".fehlt")));
        }

        // Job 6: SaveTemp / RestoreTemp behalten den Dateinamen des DGM
        [Fact]
        public void Job06_SaveTemp_RestoreTemp()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);

            // SaveTemp returns a path, and the model's own file name is checked right after to be
            // unchanged.
            string csTemp = clDgm.SaveTemp();
            try
            {
                Assert.Equal(csKoo, clDgm.FileName_Pkt);
                CL_melbeVik clNeu = new CL_melbeVik(clDgm.Application);
                clNeu.FileName_Pkt = csKoo;
                // clNeu gets the same FileName_Pkt first, and RestoreTemp has to keep it.
                Assert.True(clNeu.RestoreTemp(csTemp));
                Assert.Equal(csKoo, clNeu.FileName_Pkt);
                Assert.Equal(Dreiecke(clDgm), Dreiecke(clNeu));
                Assert.Equal(Punkte(clDgm), Punkte(clNeu));
            }
            finally
            {
                // Clean-up removes the .dg1 that SaveTemp wrote under the temp path, even when an
                // assertion failed.
                File.Delete(Path.ChangeExtension(csTemp, ".dg1"));
            }
        }

        // ---------------------------------------------------------------------------------------------
        // Job 7: Differenzmodell DG3 (Z = Horizont 1, Attribut = Horizont 2), Massendifferenz, Delta-Höhe
        [Fact]
        public void Job07_Dg3_Massendifferenz_DeltaHoehe()
        {
            string csKoo = Kopieren("dg3", ".koo");
            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.MitAttributen = true;    // 5. Spalte = Horizont 2
            Assert.True(clDgm.LoadAndPrepareData() && clDgm.DoTriangulation(false));
            Assert.Equal(4, Dreiecke(clDgm).Count);

            // DG3 im Format V5 und V6
            CL_melbeVik clDg3 = null;
            // V5 first, then V6, so clDg3 ends up holding the V6 load used for the mass checks.
            foreach (bool bV6 in new[] { false, true })
            {
                Assert.Equal(DGM_Result.OK, bV6 ? clDgm.SaveDgmToFileAsDG3() : clDgm.SaveDgmToFileAsDG3_DgmDGXversion_5());
                Assert.Equal(bV6 ? 6 : 5, clDgm.GetFileVersion(Path.ChangeExtension(csKoo, ".dg3")));
                clDg3 = new CL_melbeVik(clDgm.Application);
                clDg3.FileName_Pkt = csKoo;
                // LoadKomplett_DG3 finds the .dg3 through FileName_Pkt.
                Assert.True(clDg3.LoadKomplett_DG3(true));
                Assert.True(clDg3.IsDG3 && clDg3.MitAttributen);
                Assert.Equal(Dreiecke(clDgm), Dreiecke(clDg3));
            }

            // je Dreieck Fläche 25, mittlere Differenz +1 (an Punkt 1) bzw. -1 (an Punkt 3)
            double dAuf, dAb, dGAuf, dGAb, dO1Auf, dO1Ab, dO2Auf, dO2Ab;
            Assert.True(clDg3.Massendifferenz(out dAuf, out dAb, out dGAuf, out dGAb, out dO1Auf, out dO1Ab, out dO2Auf, out dO2Ab));
            // Four triangles of 25 each: the two touching point 1 average +1, giving 2 * 25 * 1 =
            // 50, and likewise -1 for the two touching point 3.
            Assert.Equal(50.0, dAuf, 6);
            Assert.Equal(50.0, dAb, 6);
            Assert.Equal(50.0, dGAuf, 6);
            Assert.Equal(50.0, dGAb, 6);
            Assert.Equal(50.0, dO1Auf, 6);     // Horizont 1 ist eben

            // Z becomes the difference between the horizons: 3 at point 1 is the maximum and -3
            // the minimum.
            clDg3.SetDeltaHoehe_DG3();
            Assert.Equal(-3.0, clDg3.Punkte.m_dZ_min, 6);
            Assert.Equal(3.0, clDg3.Punkte.m_dZ_max, 6);
            Assert.Equal(3.0, clDg3.Punkte.m_alPunkte.First(p => p.PunktNr == "1").Koordinaten.Z, 6);
        }

        // ---------------------------------------------------------------------------------------------
        // Job 8: KOO/BRK/RND und CSV schreiben; geschriebene Dateien ergeben wieder dasselbe DGM
        [Fact]
        public void Job08_Textausgaben()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);

            // KOO einzeln
            string csDir2 = TestHelfer.NeuerOrdner();
            string csKoo2 = Path.Combine(csDir2, "neu.koo");
            // All 13 points, one line each.
            Assert.True(clDgm.CreateKooDatei(csKoo2));
            Assert.Equal(13, File.ReadAllLines(csKoo2).Length);

            // KOO + BRK + RND unter neuem Namen, daraus wieder triangulieren
            clDgm.FileName_Pkt = csKoo2;
            // SaveKooBrkRnd writes under FileName_Pkt, so the name is changed first.
            clDgm.SaveKooBrkRnd();
            // The written BRK holds just the three numbers, with no '*' line.
            Assert.Equal(new[] { "9", "13", "11" }, File.ReadAllLines(Path.ChangeExtension(csKoo2, ".brk")));
            Assert.Equal(9, File.ReadAllLines(Path.ChangeExtension(csKoo2, ".rnd")).Length);   // geschlossen
            CL_melbeVik clNeu = TestHelfer.Dgm(csKoo2);
            Assert.Equal(Punkte(clDgm), Punkte(clNeu));
            Assert.Equal(Dreiecke(clDgm), Dreiecke(clNeu));

            // CSV unter dem KOO-Namen
            string csKoo3 = Path.Combine(csDir2, "csv.koo");
            clDgm.FileName_Pkt = csKoo3;
            // SavePunktCsv writes to FileName_Pkt and keeps the .koo extension.
            clDgm.SavePunktCsv();
            string[] acsCsv = File.ReadAllLines(csKoo3);
            Assert.Equal(13, acsCsv.Length);
            // Semicolon-separated, with the number padded by spaces and the coordinates given to
            // three decimals.
            Assert.Contains("13             ;1050.000;2055.000;108.300", acsCsv);
            // Triangulating the CSV gives the same points, so the points reader accepts this
            // layout.
            CL_melbeVik clCsv = TestHelfer.Dgm(csKoo3);
            Assert.Equal(Punkte(clDgm), Punkte(clCsv));
        }

        // Job 8: UpdateKooBrkRnd schreibt nur, wenn Daten geändert wurden
        [Fact]
        public void Job08_UpdateKooBrkRnd_NurBeiAenderung()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik clDgm = TestHelfer.Dgm(csKoo);
            // Nothing has changed since loading, so no backup files appear.
            clDgm.UpdateKooBrkRnd();
            Assert.False(File.Exists(Path.ChangeExtension(csKoo, ".kob")));
            Assert.False(File.Exists(Path.ChangeExtension(csKoo, ".brb")));
        }

        // ---------------------------------------------------------------------------------------------
        // Job 39: Protokoll, Meldungsfunktion der App, Abbruch durch den Benutzer
        [Fact]
        public void Job39_Protokoll_Abbruch_Meldungen()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik_App clApp = TestHelfer.NeueApp(Path.GetDirectoryName(csKoo));

            // Abbruch
            CL_melbeVik clDgm = new CL_melbeVik(clApp, () => true);
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            clDgm.OpenErrorDatei("TRIANG");
            Assert.True(clDgm.LoadAndPrepareData());
            Assert.False(clDgm.DoTriangulation(false));
            // Written after the abort but before closing; the line reads 'Warnung 1: Test X'.
            clDgm.ErrorMessage(1, "Test", DGM_ErrorLevel.DGM_WARNING, "X");
            clDgm.CloseErrorDatei("TRIANG");
            string[] acsLog = File.ReadAllLines(clDgm.FileName_Dge);
            Assert.StartsWith("*** TRIANG - Beginn:", acsLog[0]);
            Assert.Contains("Anzahl gelesener Punkte: 13", acsLog);
            Assert.Contains(acsLog, cs => cs.StartsWith("Fehler 34046: Abbruch durch den Benutzer"));
            Assert.Contains("Warnung 1: Test X", acsLog);
            Assert.StartsWith("*** TRIANG - Ende:", acsLog[acsLog.Length - 1]);

            // Protokoll anhängen
            clDgm.OpenErrorDateiForAppend("ZWEI");
            clDgm.CloseErrorDatei("ZWEI");
            Assert.Equal(acsLog.Length + 2, File.ReadAllLines(clDgm.FileName_Dge).Length);

            // Meldungen der App beim Einfügen eines zweiten DGM
            List<string> vcsMsg = new List<string>();
            // The debug flag and the message function let the app report its steps into vcsMsg.
            clApp.m_bALDENOR_DEBUG = true;
            clApp.m_AppMsgFkt = cs => vcsMsg.Add(cs);
            CL_melbeVik clDgm1 = TestHelfer.Dgm(csKoo);
            // clDgm1 is switched to clApp so that its messages reach the list.
            clDgm1.Application = clApp;
            string csKoo2 = Kopieren("dg3", ".koo");
            CL_melbeVik clDgm2 = TestHelfer.Dgm(csKoo2);
            clDgm1.InsertDgm2(clDgm2);
            Assert.Equal("Insert Rand Netz1", vcsMsg.FirstOrDefault());
        }

        // ---------------------------------------------------------------------------------------------
        // Job 40: RemoveFiles löscht nur die angegebenen Dateien; ExistRndBrkFiles erkennt BRK/RND
        [Fact]
        public void Job40_RemoveFiles_ExistRndBrkFiles()
        {
            string csKoo = Kopieren("beispiel", ".koo", ".brk", ".rnd");
            CL_melbeVik clDgm = new CL_melbeVik(TestHelfer.NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            Assert.True(clDgm.MitBruchkanten && clDgm.MitAussenrand);

            // The flags combine: 4 selects BRK and 16 RND here, and 1 the KOO below; the KOO
            // survives this call.
            clDgm.RemoveFiles(csKoo, 4 | 16);      // BRK und RND
            Assert.True(File.Exists(csKoo));
            Assert.False(File.Exists(Path.ChangeExtension(csKoo, ".brk")));
            Assert.False(File.Exists(Path.ChangeExtension(csKoo, ".rnd")));
            // Running the detection again clears both flags once the files are gone.
            clDgm.ExistRndBrkFiles();
            Assert.False(clDgm.MitBruchkanten || clDgm.MitAussenrand);

            clDgm.RemoveFiles(csKoo, 1);
            Assert.False(File.Exists(csKoo));
        }
    }
}
