/*
 * Round-trips a small terrain model through several exchange formats: a model built by NeuesDgm is
 * exported, loaded into an empty model from LeeresDgm either directly or through an import dialog,
 * and compared by point coordinates, triangle counts and breakline point names. Hand-written
 * inputs from the test data folder or written inline cover loading rules such as skipped unknown
 * points, choosing a surface, merged points and the error codes for too few points, duplicate ids,
 * empty file names and unreadable headers. Index, PruefePunkt and BrkNamen look points up by
 * PunktNr, so the checks do not depend on internal point order. The import dialogs also write a
 * .dg1 into the folder they are given, which some tests load again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Austauschformate: REB (DA45/58/49, Abrechnungslinie), LandXML, TIN, UCD, GEOgraf-OUT.
    // Das DGM für die Exporte: 4 Eckpunkte eines Quadrats 100..200 und der Mittelpunkt AL5,
    // Bruchkante AL1-AL5-AL3 => 5 Punkte, 4 Dreiecke um AL5.
    public class Test_Formate
    {
        private static CL_melbeVik NeuesDgm(string csDir)
        {
            // The breakline file is copied next to the point file under the same base name before
            // the model is built from the point file.
            File.Copy(TestHelfer.Daten("formate/gel.koo"), Path.Combine(csDir, "gel.koo"));
            File.Copy(TestHelfer.Daten("formate/gel.brk"), Path.Combine(csDir, "gel.brk"));
            CL_melbeVik clDgm = TestHelfer.Dgm(Path.Combine(csDir, "gel.koo"));
            // Guards the fixture: four corners plus the middle point must give exactly 4 triangles
            // before any export is tested.
            Assert.Equal(4, clDgm.Dreiecke.Count);
            return clDgm;
        }

        private static CL_melbeVik LeeresDgm(string csDir)
        {
            // An app over csDir with no points; the loaders and import dialogs fill it.
            return new CL_melbeVik(TestHelfer.NeueApp(csDir));
        }

        /// <summary>
        /// Linear search comparing PunktNr exactly; returns -1 when the name is absent, which
        /// PruefePunkt turns into a failure naming the point and the OUT test uses to show a point
        /// was merged away.
        /// </summary>
        private static int Index(CL_melbeVik clDgm, string csNr)
        {
            for (int i = 0; i < clDgm.CountPoints; i++)
                if (clDgm.Punkte[i].PunktNr == csNr)
                    return i;
            return -1;
        }

        // X, Y, Z des Punktes csNr
        private static void PruefePunkt(CL_melbeVik clDgm, string csNr, double dX, double dY, double dZ)
        {
            int n = Index(clDgm, csNr);
            Assert.True(n >= 0, csNr);
            // KoordWcs gives the point's world coordinates; each axis is compared after rounding
            // to 3 decimals, so 12.0004 passes for 12 but 12.001 does not.
            Point3D clPt = clDgm.KoordWcs(n);
            Assert.Equal(dX, clPt.X, 3);
            Assert.Equal(dY, clPt.Y, 3);
            Assert.Equal(dZ, clPt.Z, 3);
        }

        private static string BrkNamen(CL_melbeVik clDgm, int nBrk)
        {
            // Joins the point names of breakline nBrk in stored order with single spaces, for
            // example "AL1 AL5 AL3"; an empty breakline gives "".
            string csNamen = "";
            for (int i = 0; i < clDgm.Bruchkanten[nBrk].Count; i++)
                csNamen += (i > 0 ? " " : "") + clDgm.Punkte[clDgm.Bruchkanten[nBrk][i]].PunktNr;
            return csNamen;
        }

        private static void OkDruecken(Form frm)
        {
            frm.Show();
            ((Button)frm.Controls["BUT_Ok"]).PerformClick();
        }

        [Fact]
        public void REB_Export_mit_Abrechnungslinie_Import_ueber_Dialog()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = NeuesDgm(csDir);
            string csReb = Path.Combine(csDir, "dgm.reb");
            string csAl = Path.Combine(csDir, "al.reb");
            Assert.Equal(DGM_Result.OK, clDgm.eExportToREBfile(csReb));
            // Coordinates are written as whole thousandths with X first: AL2 at 200, 100, 12
            // appears as 200000, 100000 and 12000.
            Assert.Contains("45    AL2     200000    100000     12000", File.ReadAllLines(csReb));

            // Abrechnungslinie über die 4 Ecken, geschlossen (Endpunkt = Anfangspunkt)
            PolyLine3D clPoly = new PolyLine3D();
            clPoly.Add(new Point3D(100, 100, 10));
            clPoly.Add(new Point3D(200, 100, 12));
            clPoly.Add(new Point3D(200, 200, 11));
            clPoly.Add(new Point3D(100, 200, 13.5));
            clPoly.Add(new Point3D(100, 100, 10));
            using (StreamWriter clWriter = new StreamWriter(csAl))
                Assert.True(clDgm.ExportToREBfile_Abrechnungslinie(clWriter, clPoly));
            // The line record carries the name AL2 for the vertex at 200, 100, so the export
            // matched the unnamed polyline vertex to the existing point by its coordinates.
            Assert.Contains("30               AL2" + new string(' ', 30) + "    200000    100000     12000", File.ReadAllLines(csAl));

            CL_melbeVik clNeu = LeeresDgm(csDir);
            FRM_melbeVik_Import_REB frm = new FRM_melbeVik_Import_REB(clNeu, csDir, true);
            frm.REB_FileName = csReb;
            // The polyline file goes into the DA49 input box, so the closed line over the four
            // corners comes back below as a single breakline of four points, without the repeated
            // end point.
            frm.Controls["EDT_Input_DA49"].Text = csAl;
            OkDruecken(frm);

            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(5, clNeu.CountPoints);
            Assert.Equal(4, clNeu.Dreiecke.Count);
            PruefePunkt(clNeu, "AL2", 200, 100, 12);
            // AL5 at height 15 comes from the point file and was never part of the polyline.
            PruefePunkt(clNeu, "AL5", 150, 150, 15);
            Assert.Equal(1, clNeu.Bruchkanten.Count);
            Assert.Equal("AL1 AL2 AL3 AL4", BrkNamen(clNeu, 0));

            // das geschriebene DG1 enthält dasselbe DGM
            CL_melbeVik clDg1 = LeeresDgm(csDir);
            // The dialog wrote dgm.dg1 into csDir when it loaded, and that file must describe the
            // same model.
            Assert.True(clDg1.LoadKomplett(Path.Combine(csDir, "dgm.dg1"), true));
            Assert.Equal(5, clDg1.CountPoints);
            Assert.Equal(4, clDg1.Dreiecke.Count);
            Assert.Equal(1, clDg1.Bruchkanten.Count);

            // Achteck AL1..AL8, Abrechnungslinie geschlossen über alle (9 Punkte): zwei DA49-Sätze, gelesen eine Linie
            int[] vXY = { 100, 50, 200, 50, 250, 100, 250, 200, 200, 250, 100, 250, 50, 200, 50, 100, 100, 50 };
            string csKoo8 = Path.Combine(csDir, "acht.koo");
            clPoly = new PolyLine3D();
            // Each step takes an X, Y pair; only the first eight (i < 16) are written as points,
            // for example i = 14 writes "AL8 50 100 10", while the ninth pair closes the polyline
            // on AL1.
            for (int i = 0; i < vXY.Length; i += 2)
            {
                clPoly.Add(new Point3D(vXY[i], vXY[i + 1], 10));
                if (i < 16)
                    File.AppendAllText(csKoo8, String.Format("AL{0} {1} {2} 10\n", i / 2 + 1, vXY[i], vXY[i + 1]));
            }
            CL_melbeVik clDgm8 = TestHelfer.Dgm(csKoo8);
            Assert.Equal(DGM_Result.OK, clDgm8.eExportToREBfile(csReb));
            using (StreamWriter clWriter = new StreamWriter(csAl))
                Assert.True(clDgm8.ExportToREBfile_Abrechnungslinie(clWriter, clPoly));
            clNeu = LeeresDgm(csDir);
            // Loaded directly this time; the two line records must join into one breakline over
            // all eight points, the closing point again not repeated.
            Assert.True(clNeu.Load_REBfile(csReb, csAl, ""));
            Assert.Equal("AL1 AL2 AL3 AL4 AL5 AL6 AL7 AL8", BrkNamen(clNeu, 0));
        }

        [Fact]
        public void REB_Import_handgeschrieben_Namen_gross_unbekannte_Punkte_uebergangen()
        {
            // 2 Punkte in einem DA45-Satz, 2 Sätze in fester Breite ohne Lücke zwischen X und Y (wie der
            // Export bei 10-stelligen mm-Werten schreibt), Viereck in DA58 (2 Dreiecke), Dreieck mit
            // unbekanntem x9, DA49 in zwei Sätzen gleicher Satzkennung, Sätze nach 99 werden nicht gelesen
            CL_melbeVik clDgm = LeeresDgm(TestHelfer.NeuerOrdner());
            Assert.True(clDgm.Load_REBfile(TestHelfer.Daten("formate/klein.reb"), "", ""));

            Assert.Equal(4, clDgm.CountPoints);
            PruefePunkt(clDgm, "A2", 4500200, 5500100, 12);
            PruefePunkt(clDgm, "A4", 4500100, 5500200, 13.5);
            Assert.Equal(2, clDgm.Dreiecke.Count);
            Assert.Equal(1, clDgm.Bruchkanten.Count);
            // Both DA49 records with the same identifier end up in one breakline.
            Assert.Equal("A1 A2 A4", BrkNamen(clDgm, 0));
        }

        [Fact]
        public void REB_ohne_Punkte_und_Dialog_ohne_Laden_schreibt_kein_DG1()
        {
            string csDir = TestHelfer.NeuerOrdner();
            string csReb = Path.Combine(csDir, "leer.reb");
            // The file holds only a header line, one 58 record whose point numbers were never
            // defined, and the end record, so no point can be loaded.
            File.WriteAllText(csReb, "00 nur Kopf\n58 10 1 1 2 3\n99\n");

            CL_melbeVik clDgm = LeeresDgm(csDir);
            FRM_melbeVik_Import_REB frm = new FRM_melbeVik_Import_REB(clDgm, csDir, true);
            frm.REB_FileName = csReb;
            OkDruecken(frm);

            // The dialog still closes with OK, but the model stays empty and no leer.dg1 appears.
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(0, clDgm.Dreiecke.Count);
            Assert.False(File.Exists(Path.Combine(csDir, "leer.dg1")));
        }

        [Fact]
        public void LandXML_Export_Import_ueber_Dialog()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = NeuesDgm(csDir);
            string csXml = Path.Combine(csDir, "dgm.xml");
            Assert.Equal(DGM_Result.OK, clDgm.eExportToLandXML(csXml));

            CL_melbeVik clNeu = LeeresDgm(csDir);
            FRM_melbeVik_Import_LandXML frm = new FRM_melbeVik_Import_LandXML(clNeu, csDir, true);
            frm.LandXML_FileName = csXml;
            OkDruecken(frm);

            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(5, clNeu.CountPoints);
            Assert.Equal(4, clNeu.Dreiecke.Count);
            // Punkte werden nach id 1..n benannt; Rechts-/Hochwert nicht vertauscht
            PruefePunkt(clNeu, (Index(clDgm, "AL2") + 1).ToString(), 200, 100, 12);
            PruefePunkt(clNeu, (Index(clDgm, "AL4") + 1).ToString(), 100, 200, 13.5);

            CL_melbeVik clDg1 = LeeresDgm(csDir);
            Assert.True(clDg1.LoadKomplett(Path.Combine(csDir, "dgm.dg1"), true));
            Assert.Equal(4, clDg1.Dreiecke.Count);
        }

        [Fact]
        public void LandXML_Dialog_zweite_Oberflaeche_unbekannte_id_uebergangen()
        {
            CL_melbeVik clDgm = LeeresDgm(TestHelfer.NeuerOrdner());
            FRM_melbeVik_Import_LandXML frm = new FRM_melbeVik_Import_LandXML(clDgm, "", false);
            frm.LandXML_FileName = TestHelfer.Daten("formate/zwei.xml");
            // The combo box is already filled just from setting LandXML_FileName, before the form
            // is shown.
            ComboBox cb = (ComboBox)frm.Controls["CB_Surfaces"];
            Assert.Equal(2, cb.Items.Count);
            // Index 1 picks the second surface; only its points and triangles are loaded, and a
            // face with an unknown id is skipped, leaving two triangles.
            cb.SelectedIndex = 1;
            OkDruecken(frm);

            Assert.Equal(4, clDgm.CountPoints);
            PruefePunkt(clDgm, "b", 200, 100, 22);
            Assert.Equal(2, clDgm.Dreiecke.Count);
        }

        [Fact]
        public void LandXML_Fehler_leerer_Name_zu_wenig_Punkte_doppelte_id()
        {
            string csDir = TestHelfer.NeuerOrdner();
            string csXml = Path.Combine(csDir, "f.xml");
            // An empty file name gets its own error code instead of a read error.
            Assert.Equal(DGM_Result.ERR_Filename_NullOrEmpty, LeeresDgm(csDir).eLoad_LandXML("", 0));

            File.WriteAllText(csXml, "<LandXML><Surfaces><Surface name=\"S\"><Definition><Pnts><P id=\"1\">1 1 1</P><P id=\"2\">2 1 1</P></Pnts><Faces/></Definition></Surface></Surfaces></LandXML>");
            // Only two points in the surface: too few to build a model.
            Assert.Equal(DGM_Result.ERR_LessThan3Points, LeeresDgm(csDir).eLoad_LandXML(csXml, 0));

            File.WriteAllText(csXml, "<LandXML><Surfaces><Surface name=\"S\"><Definition><Pnts><P id=\"1\">1 1 1</P><P id=\"2\">2 1 1</P><P id=\"1\">2 2 1</P></Pnts><Faces/></Definition></Surface></Surfaces></LandXML>");
            // Id 1 used twice is reported as a duplicate point number rather than as a read error.
            Assert.Equal(DGM_Result.ERR_SortingPoints_MultiplePointNo, LeeresDgm(csDir).eLoad_LandXML(csXml, 0));
        }

        [Fact]
        public void TIN_Export_Import()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = NeuesDgm(csDir);
            string csTin = Path.Combine(csDir, "dgm.tin");
            Assert.Equal(DGM_Result.OK, clDgm.ExportToTINfile(csTin));
            string[] csZeilen = File.ReadAllLines(csTin);
            // The header lines count vertices and triangles, and each vertex line is X Y Z with
            // six decimals followed by a 0.
            Assert.Contains("VERT 5", csZeilen);
            Assert.Contains("200.000000 100.000000 12.000000 0", csZeilen);
            Assert.Contains("TRI 4", csZeilen);

            CL_melbeVik clNeu = LeeresDgm(csDir);
            Assert.Equal(DGM_Result.OK, clNeu.eLoad_TIN_File(csTin));
            Assert.Equal(5, clNeu.CountPoints);
            Assert.Equal(4, clNeu.Dreiecke.Count);
            // gleiche Reihenfolge der Punkte, also gleiche Dreiecke
            for (int i = 0; i < 4; i++)
            {
                // Same point order in both models means the triangles' first and third point
                // indices match one to one.
                Assert.Equal(clDgm.Dreiecke[i].m_lIndPkt1, clNeu.Dreiecke[i].m_lIndPkt1);
                Assert.Equal(clDgm.Dreiecke[i].m_lIndPkt3, clNeu.Dreiecke[i].m_lIndPkt3);
            }
            Assert.Equal(15.0, clNeu.KoordWcs(Index(clDgm, "AL5")).Z, 6);

            // ein gelöschtes Dreieck (Index -1) zählt im Kopf nicht mit, die Datei bleibt lesbar
            clDgm.Dreiecke[3].m_lIndPkt1 = -1;
            Assert.Equal(DGM_Result.OK, clDgm.ExportToTINfile(csTin));
            // The triangle count in the header drops from 4 to 3, and the file still loads with 3
            // triangles.
            Assert.Contains("TRI 3", File.ReadAllLines(csTin));
            clNeu = LeeresDgm(csDir);
            Assert.Equal(DGM_Result.OK, clNeu.eLoad_TIN_File(csTin));
            Assert.Equal(3, clNeu.Dreiecke.Count);
        }

        [Fact]
        public void TIN_Import_Typ_ungleich_0_und_Fehler()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = LeeresDgm(csDir);
            Assert.Equal(DGM_Result.OK, clDgm.eLoad_TIN_File(TestHelfer.Daten("formate/klein.tin")));
            Assert.Equal(4, clDgm.CountPoints);
            // The file is read with its non-zero vertex type kept: the fourth point is loaded but
            // marked as not to be used, while the third is used.
            Assert.True(clDgm.Punkte[2].Beruecksichtigen);
            Assert.False(clDgm.Punkte[3].Beruecksichtigen);
            Assert.Equal(1, clDgm.Dreiecke.Count);

            string csTin = Path.Combine(csDir, "f.tin");
            File.WriteAllText(csTin, "BEGT\nVERT 3\n1 1 1\n2 1 1\n2 2 1\nENDT\n");
            // Without the leading TIN line the file is rejected as unreadable, even though three
            // vertices follow.
            Assert.Equal(DGM_Result.ERR_ReadingFile, LeeresDgm(csDir).eLoad_TIN_File(csTin));
            File.WriteAllText(csTin, "TIN\nBEGT\nVERT 2\n1 1 1\n2 1 1\nENDT\n");
            // With the TIN line but only two vertices, loading stops with ERR_LessThan3Points.
            Assert.Equal(DGM_Result.ERR_LessThan3Points, LeeresDgm(csDir).eLoad_TIN_File(csTin));
        }

        [Fact]
        public void UCD_Export_Import_mit_Bruchkante()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = NeuesDgm(csDir);
            string csUcd = Path.Combine(csDir, "dgm.ucd");
            Assert.Equal(DGM_Result.OK, clDgm.ExportToUCDfile(csUcd));
            // Kopf: 5 Punkte, 2 Linienstücke + 4 Dreiecke
            Assert.Contains("5 6 0 0 0", File.ReadAllLines(csUcd));

            CL_melbeVik clNeu = LeeresDgm(csDir);
            Assert.Equal(DGM_Result.OK, clNeu.eLoad_UCD_File(csUcd));
            Assert.Equal(5, clNeu.CountPoints);
            Assert.Equal(4, clNeu.Dreiecke.Count);
            int nAL2 = Index(clDgm, "AL2");
            // UCD points are named by their one-based position, as in the LandXML test.
            PruefePunkt(clNeu, (nAL2 + 1).ToString(), 200, 100, 12);
            Assert.Equal(1, clNeu.Bruchkanten.Count);
            // The breakline AL1-AL5-AL3, exported as two line pieces, comes back as one breakline
            // of three points named by position.
            Assert.Equal((Index(clDgm, "AL1") + 1) + " " + (Index(clDgm, "AL5") + 1) + " " + (Index(clDgm, "AL3") + 1),
                         BrkNamen(clNeu, 0));

            // ein gelöschtes Dreieck (Index -1) zählt im Kopf nicht mit
            clDgm.Dreiecke[3].m_lIndPkt1 = -1;
            Assert.Equal(DGM_Result.OK, clDgm.ExportToUCDfile(csUcd));
            // The deleted triangle lowers the cell count from 6 to 5, while the point count stays
            // 5.
            Assert.Contains("5 5 0 0 0", File.ReadAllLines(csUcd));
        }

        [Fact]
        public void UCD_Import_ohne_Kommentarzeilen_und_Fehler()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik clDgm = LeeresDgm(csDir);
            // The sample file has no comment lines and names its points a, b and c; its line cell
            // from a to c becomes the breakline.
            Assert.Equal(DGM_Result.OK, clDgm.eLoad_UCD_File(TestHelfer.Daten("formate/klein.ucd")));
            Assert.Equal(3, clDgm.CountPoints);
            PruefePunkt(clDgm, "b", 200, 100, 12);
            Assert.Equal(1, clDgm.Dreiecke.Count);
            Assert.Equal("a c", BrkNamen(clDgm, 0));

            string csUcd = Path.Combine(csDir, "f.ucd");
            File.WriteAllText(csUcd, "# zwei Punkte\n2 0 0 0 0\na 1 1 1\nb 2 1 1\n");
            // The comment line is skipped, and the header's two points fail the minimum of three.
            Assert.Equal(DGM_Result.ERR_LessThan3Points, LeeresDgm(csDir).eLoad_UCD_File(csUcd));
            File.WriteAllText(csUcd, "# nur Kommentar\n");
            // A file with only a comment has no header to read, which gives ERR_ReadingFile.
            Assert.Equal(DGM_Result.ERR_ReadingFile, LeeresDgm(csDir).eLoad_UCD_File(csUcd));
        }

        [Fact]
        public void GEOgraf_OUT_lesen_und_triangulieren()
        {
            // PK6 liegt 2 cm neben PK5 (identisch) => Linien über PK6 laufen über PK5
            string csDir = TestHelfer.NeuerOrdner();
            File.Copy(TestHelfer.Daten("formate/gel.out"), Path.Combine(csDir, "gel.out"));
            CL_melbeVik clDgm = LeeresDgm(csDir);
            clDgm.FileName_Pkt = Path.Combine(csDir, "gel.koo");
            Assert.True(clDgm.PunkteLesen_GEOgraf_OUT(Path.Combine(csDir, "gel.out")));
            // Reading the OUT file is followed by preparation and then triangulation, in this
            // order, before the triangles are checked.
            Assert.True(clDgm.PrepareData(false));
            Assert.True(clDgm.DoTriangulation(false));

            Assert.Equal(5, clDgm.CountPoints);
            // PK6 no longer exists after preparation, so five points remain and the lines are
            // split at PK5 into two breaklines.
            Assert.Equal(-1, Index(clDgm, "PK6"));
            PruefePunkt(clDgm, "PK2", 200, 100, 12);
            Assert.Equal(4, clDgm.Dreiecke.Count);
            Assert.Equal(2, clDgm.Bruchkanten.Count);
            Assert.Equal("PK1 PK5", BrkNamen(clDgm, 0));
            Assert.Equal("PK5 PK3", BrkNamen(clDgm, 1));
        }

        [Fact]
        public void GEOgraf_OUT_Linie_mit_unbekanntem_Punkt()
        {
            string csDir = TestHelfer.NeuerOrdner();
            string csOut = Path.Combine(csDir, "f.out");
            // The LI record refers to PK9, which is not among the three points.
            File.WriteAllText(csOut, "PK1,0,0,100.0,100.0,10.0\nPK2,0,0,200.0,100.0,12.0\nPK3,0,0,200.0,200.0,11.0\nLI,PK1,PK9\n");
            CL_melbeVik clDgm = LeeresDgm(csDir);
            clDgm.FileName_Pkt = Path.Combine(csDir, "f.koo");
            // The read fails as a whole and no breakline is kept.
            Assert.False(clDgm.PunkteLesen_GEOgraf_OUT(csOut));
            Assert.Equal(0, clDgm.Bruchkanten.Count);
        }
    }
}
