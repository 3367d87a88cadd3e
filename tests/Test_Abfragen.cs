/*
 * Tests the queries of CL_melbeVik against a planar test terrain whose heights can be checked by
 * hand with Z. Each test calls Ebene, which copies ebene.koo (and optionally writes a breakline
 * file next to it) into a new temp folder and loads and triangulates it through TestHelfer.Dgm.
 * The test then compares interpolated heights, slopes, intersections, written files and dialog
 * results with values derived from the plane. The dialog tests set private fields by reflection,
 * show the form and click its OK button instead of operating the file pickers. Because every test
 * works in its own folder, the files written by one test never meet those of another.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Abfragen auf einem ebenen DGM: Höhen, Neigungen, Schnitte, Rasterdateien, Schnittspuren,
    // Profillinien-Teilung und Volumen (Jobs 16-20, 23). Die Ebene z = 5 + 0.02 x + 0.01 y über dem
    // Quadrat (100,100)-(200,200) macht jedes Ergebnis von Hand nachrechenbar.
    public class Test_Abfragen
    {
        /// <summary>
        /// Reference plane for every expected value, e.g. Z(105,180) = 5 + 2.1 + 1.8 = 8.9, the
        /// height asserted in the first test.
        /// </summary>
        internal static double Z(double x, double y) { return 5.0 + 0.02 * x + 0.01 * y; }

        // ebene.koo (7 Punkte auf der Ebene, 8 Dreiecke) in einen leeren Ordner kopieren, optional mit BRK, und triangulieren
        internal static CL_melbeVik Ebene(out string csDir, string csBrk = null)
        {
            // Kopie places the copy in a fresh empty folder, so a written ebene.brk or output file
            // stays private to this test.
            string csKoo = TestHelfer.Kopie("abfragen/ebene.koo");
            csDir = Path.GetDirectoryName(csKoo);
            // The breakline file has to exist before TestHelfer.Dgm runs, because that call looks
            // for BRK/RND files beside the KOO and then loads them.
            if (csBrk != null)
                File.WriteAllText(Path.Combine(csDir, "ebene.brk"), csBrk);
            return TestHelfer.Dgm(csKoo);
        }

        /// <summary>
        /// Takes x,y pairs, so the argument count must be even; an odd count indexes past the end.
        /// Each point gets Z 0 and is passed true, which marks it as an original point; later
        /// assertions use m_bOrgPkt to tell these apart from inserted CUT points.
        /// </summary>
        private static CL_aldenorProfilePoly Spur(params double[] vdXY)
        {
            CL_aldenorProfilePoly clSpur = new CL_aldenorProfilePoly();
            for (int i = 0; i < vdXY.Length; i += 2)
                clSpur.Add(new aldenorPointCut3D(new Point3D(vdXY[i], vdXY[i + 1], 0.0), 0.0, true));
            return clSpur;
        }

        [Fact]
        public void Hoehen_Neigungen_und_naechster_Punkt_auf_der_Ebene()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            Assert.Equal(7, clDgm.CountPoints);
            Assert.Equal(8, clDgm.Dreiecke.Count);

            // -1 means no triangle is known yet; on success the call stores the triangle found,
            // which SucheDreieckFuerPkt must then report as well.
            int nTri = -1;
            Point3D clPkt = new Point3D(105, 180, 0);
            Assert.True(clDgm.InterpolPktHoehe(clPkt, ref nTri));
            Assert.Equal(8.9, clPkt.Z, 9);
            Assert.Equal(nTri, clDgm.SucheDreieckFuerPkt(new Point3D(105, 180, 0), 5));
            // Z is reset so the overload that takes the triangle directly must compute 8.9 again.
            clPkt.Z = 0;
            Assert.True(clDgm.InterpolPktHoehe(clPkt, clDgm.Dreiecke[nTri]));
            Assert.Equal(8.9, clPkt.Z, 9);

            // Suche über die sortierte Dreiecksliste: jeder Punkt im DGM wird gefunden
            for (double x = 101; x < 200; x += 7)
                for (double y = 101; y < 200; y += 7)
                {
                    clPkt = new Point3D(x, y, 0);
                    int nTri1 = -1;
                    // x and y run 101, 108, … 199, so all 225 sample points lie strictly inside
                    // the square.
                    Assert.True(clDgm.InterpolPktHoehe_1(clPkt, ref nTri1), x + " " + y);
                    Assert.Equal(Z(x, y), clPkt.Z, 9);
                }

            // InterpolPktHoehe_1: (156,143) liegt näher an (100,100) als jede Ecke seines Dreiecks (150,150)/(175,120)/(200,200)
            clPkt = new Point3D(156, 143, 0);
            // nTri is not reset here and still holds the triangle found for (105,180).
            Assert.True(clDgm.InterpolPktHoehe_1(clPkt, ref nTri));
            Assert.Equal(Z(156, 143), clPkt.Z, 9);

            clPkt = new Point3D(160, 150, 0);
            nTri = -1;
            // Mode 1 still interpolates inside the DGM: 5 + 3.2 + 1.5 = 9.7.
            Assert.True(clDgm.IntExtrapolPktHoehe(clPkt, ref nTri, 1));
            Assert.Equal(9.7, clPkt.Z, 9);

            // Neigung nach Osten (100 gon) steigt mit 0.02, nach Süden (200 gon) fällt sie mit 0.01
            Assert.Equal(Math.Atan(0.02) * 200.0 / Math.PI, clDgm.NeigungInRichtung(new Point3D(110, 190, 0), 100.0, eAldenorUnitAngle.Gon), 9);
            Assert.Equal(-Math.Atan(0.01) * 180.0 / Math.PI, clDgm.NeigungInRichtung(new Point3D(110, 190, 0), 180.0, eAldenorUnitAngle.Grad), 9);

            Point3D clNah = new Point3D();
            // The nearest DGM point to (128,168) is (130,170), with Z = 5 + 2.6 + 1.7 = 9.3.
            Assert.True(clDgm.GetNearestPoint(new Point3D(128, 168, 0), clNah));
            Assert.Equal(new Point3D(130, 170, 9.3), clNah);

            double dZ;
            // The surface at (150,150) is 9.5, so 9.4 lies below it; at exactly 9.5 only the
            // "below or on" variant returns true.
            Assert.True(clDgm.PunktUnterhalbVomDGM(new Point3D(150, 150, 9.4), out dZ));
            Assert.Equal(9.5, dZ, 9);
            Assert.False(clDgm.PunktUnterhalbVomDGM(new Point3D(150, 150, 9.5), out dZ));
            Assert.True(clDgm.PunktUnterhalbVomOderAufDGM(new Point3D(150, 150, 9.5), out dZ));

            // Both an interior point and a point on the border x = 200 count as in or on the DGM
            // edge.
            Assert.True(clDgm.IsPunktInOnDgmRand(new Point3D(150, 150, 0)));
            Assert.True(clDgm.IsPunktInOnDgmRand(new Point3D(200, 150, 0)));
        }

        [Fact]
        public void Schnitt_einer_Geraden_mit_dem_DGM()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            // Plane parameters must be computed before IntLineDGM; without them the same query
            // fails in Abfragen_ausserhalb_des_DGM.
            Assert.True(clDgm.EbenenParameterBerechnen());

            Point3D clSchnitt = new Point3D();
            // Vertical line through (110,190) meets the plane at 5 + 2.2 + 1.9 = 9.1.
            Assert.True(clDgm.IntLineDGM(new Point3D(110, 190, 100), new Point3D(110, 190, -100), clSchnitt, false));
            Assert.Equal(9.1, clSchnitt.Z, 9);

            // Gerade von (120,150,29.7) nach Osten mit Gefälle 1:2 trifft die Ebene in (160,150,9.7)
            Point3D clP3;
            // The direction drops 30 over 60 m, a slope of -0.5; at x = 160 the line is at 29.7 -
            // 20 = 9.7, and the plane there is 5 + 3.2 + 1.5 = 9.7.
            Assert.True(clDgm.Get_IntersectionPoint(new Point3D(120, 150, 29.7), new Point3D(180, 150, -0.3), out clP3));
            Assert.Equal(160.0, clP3.X, 9);
            Assert.Equal(150.0, clP3.Y, 9);
            Assert.Equal(9.7, clP3.Z, 9);
            // This overload receives the slope as an angle in gon (Atan(-0.5) converted), not
            // through the second point's height.
            Assert.True(clDgm.Get_IntersectionPoint(new Point3D(120, 150, 29.7), new Point3D(180, 150, 0), Math.Atan(-0.5) * 200.0 / Math.PI, out clP3));
            Assert.Equal(160.0, clP3.X, 9);
            Assert.Equal(9.7, clP3.Z, 9);
        }

        [Fact]
        public void Abfragen_ausserhalb_des_DGM()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            Point3D clAussen = new Point3D(260, 210, 0);

            int nTri = -1;
            Assert.False(clDgm.InterpolPktHoehe(clAussen, ref nTri));
            // A failed lookup leaves nTri at -1.
            Assert.Equal(-1, nTri);
            Assert.False(clDgm.InterpolPktHoehe_1(clAussen, ref nTri));
            Assert.Equal(-1, clDgm.SucheDreieckFuerPkt(clAussen, 3));
            // Mode 0 gives up outside the DGM, while mode 1 falls back to the nearest point, the
            // corner (200,200) with Z = 5 + 4 + 2 = 11.
            Assert.False(clDgm.IntExtrapolPktHoehe(clAussen, ref nTri, 0));
            // Modus 1: Höhe des nächsten DGM-Punktes (200,200,11)
            Assert.True(clDgm.IntExtrapolPktHoehe(clAussen, ref nTri, 1));
            Assert.Equal(11.0, clAussen.Z);

            Assert.True(double.IsNaN(clDgm.NeigungInRichtung(clAussen, 100.0, eAldenorUnitAngle.Gon)));
            double dZ;
            // A point far below the plane still yields false when it lies outside, and dZ is set
            // to 0.
            Assert.False(clDgm.PunktUnterhalbVomDGM(new Point3D(260, 210, -100), out dZ));
            Assert.Equal(0.0, dZ);
            Assert.False(clDgm.IsPunktInOnDgmRand(clAussen));

            // ohne Ebenenparameter und für eine Gerade, die das DGM verfehlt, gibt es keinen Schnitt
            Point3D clSchnitt = new Point3D();
            // The same vertical line that hits at 9.1 in Schnitt_einer_Geraden_mit_dem_DGM fails
            // here because EbenenParameterBerechnen has not been called yet.
            Assert.False(clDgm.IntLineDGM(new Point3D(110, 190, 100), new Point3D(110, 190, -100), clSchnitt, false));
            clDgm.EbenenParameterBerechnen();
            // The segment only runs from z 100 down to z 50, above the surface height 9.1, so
            // there is no intersection.
            Assert.False(clDgm.IntLineDGM(new Point3D(110, 190, 100), new Point3D(110, 190, 50), clSchnitt, false));
        }

        [Fact]
        public void Koordinatendatei_im_Dialog_interpolieren()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            string csEin = Path.Combine(csDir, "punkte.txt"), csAus = Path.Combine(csDir, "punkte_z.txt");
            // Six lines: space-, semicolon- and tab-separated points, P3 outside the DGM, one line
            // with only two tokens and one with a non-numeric coordinate. This should give 3
            // interpolated points (P1, P2, P5), 1 point outside written with the undefined height,
            // and 2 lines not written at all.
            File.WriteAllText(csEin, "P1 110.0 190.0\nP2;150.5 150.3\nP3 250 150\nnur zwei\nP4 abc 150\nP5\t120\t110\n");

            using (FRM_melbeVik_InterpolKoordFile clFrm = new FRM_melbeVik_InterpolKoordFile(clDgm))
            {
                // die Dateiwähler werden nicht bedient: ihre Ergebnisse direkt setzen; das DGM ist das übergebene
                FieldInfo fiEin = typeof(FRM_melbeVik_InterpolKoordFile).GetField("m_csInputFile", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo fiAus = typeof(FRM_melbeVik_InterpolKoordFile).GetField("m_csOutputFile", BindingFlags.NonPublic | BindingFlags.Instance);
                fiEin.SetValue(clFrm, csEin);
                fiAus.SetValue(clFrm, csAus);
                // The form is shown first because WinForms PerformClick only raises Click on a
                // button that can be selected, which requires it to be visible.
                clFrm.Show();
                ((NumericUpDown)clFrm.Controls["NUD_Dezimal"]).Value = 2;
                ((NumericUpDown)clFrm.Controls["NUD_UndefHoehe"]).Value = -1;
                ((Button)clFrm.Controls["BUT_Ok"]).PerformClick();

                Assert.Equal(DialogResult.OK, clFrm.DialogResult);
                Assert.Equal(6, clFrm.CountLines);
                Assert.Equal(3, clFrm.CountInterpoliert);
                Assert.Equal(1, clFrm.CountNotInterpoliert);
            }

            string[] vcsZeilen = File.ReadAllLines(csAus);
            // P2 gives 5 + 3.01 + 1.503 = 9.513, rounded to 9.51 with 2 decimals; P3 carries the
            // undefined height -1.
            Assert.Equal(new[] { "P1 110.00 190.00 9.10", "P2 150.50 150.30 9.51", "P3 250.00 150.00 -1.00", "P5 120.00 110.00 8.50" },
                         vcsZeilen.Select(cs => string.Join(" ", cs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))));
            Assert.Equal("P1", vcsZeilen[0].Substring(0, 15).TrimEnd());
            // Fixed-width layout: a 15-character point number column plus three value columns of
            // 26 characters each, 93 in total.
            Assert.Equal(15 + 3 * (2 + 24), vcsZeilen[0].Length);
        }

        [Fact]
        public void Rasterdateien_mit_Hoehen_und_Neigungen()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            aldenorGridNet clGrid = new aldenorGridNet();
            clGrid.Set_PointUL(100, 100, 0);
            clGrid.Set_PointOR(250, 200, 0);
            clGrid.Step_RX = 50;
            clGrid.Step_HY = 50;
            clGrid.NullValue = -1;
            // From (100,100) to (250,200) with step 50 there are 4 columns (x 100…250) and 3 rows
            // (y 100…200), 12 nodes. The elements are determined after all settings are made.
            clGrid.ElementeErmitteln();

            string csHoehen = Path.Combine(csDir, "raster_z.txt"), csNeigung = Path.Combine(csDir, "raster_n.txt");
            Assert.True(clDgm.CreateGridNetFile(clGrid, csHoehen));
            Assert.True(clDgm.CreateGridNetFileNeigung(clGrid, csNeigung));

            // 4 x 3 Knoten zeilenweise; die Spalte x = 250 liegt außerhalb und bekommt den NullValue
            string[][] vHoehen = File.ReadAllLines(csHoehen).Select(cs => cs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            Assert.Equal(12, vHoehen.Length);
            int k = 0;
            for (int iy = 0; iy < 3; iy++)
                for (int ix = 0; ix < 4; ix++, k++)
                {
                    double x = 100 + 50 * ix, y = 100 + 50 * iy;
                    // Rows are written with y in the outer loop and x in the inner loop; names are
                    // P + column/row, 1-based and zero-padded to four digits.
                    Assert.Equal(string.Format("P{0:0000}/{1:0000}", ix + 1, iy + 1), vHoehen[k][0]);
                    Assert.Equal(x, double.Parse(vHoehen[k][1], System.Globalization.CultureInfo.InvariantCulture));
                    Assert.Equal(y, double.Parse(vHoehen[k][2], System.Globalization.CultureInfo.InvariantCulture));
                    Assert.Equal(ix < 3 ? Z(x, y) : -1.0, double.Parse(vHoehen[k][3], System.Globalization.CultureInfo.InvariantCulture), 3);
                }

            // Neigung in Promille = 1000 * |(0.02, 0.01)|; Knoten außerhalb fehlen
            string[][] vNeigung = File.ReadAllLines(csNeigung).Select(cs => cs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            Assert.Equal(new[] { "P0001/0001", "P0002/0001", "P0003/0001", "P0001/0002", "P0002/0002", "P0003/0002", "P0001/0003", "P0002/0003", "P0003/0003" },
                         vNeigung.Select(v => v[0]));
            // sqrt(0.02² + 0.01²) = 0.0223607, times 1000 gives 22.361 for every node inside.
            Assert.All(vNeigung, v => Assert.Equal("22.361", v[3]));
        }

        [Fact]
        public void Schnittspur_erweitern_und_interpolieren()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);

            // Gerade y = 140 quer über das DGM: Anfang und Ende werden auf den Rand gesetzt, dazwischen die 4 Kantenschnitte
            CL_aldenorProfilePoly clGerade = Spur(90, 140, 210, 140);
            // false cuts every triangle edge, not only breaklines. The ends at 90 and 210 are
            // moved to the DGM border, so no point keeps the original flag.
            Assert.True(clDgm.SchnittspurErweitern(clGerade, false));
            Assert.Equal(new[] { 100.0, 117.142857, 140.0, 158.333333, 181.25, 200.0 }, clGerade.Select(p => Math.Round(p.m_clPoint.X, 6)));
            Assert.All(clGerade, p => Assert.Equal(Z(p.m_clPoint.X, 140), p.m_dZinterpoliert, 9));
            Assert.All(clGerade, p => Assert.False(p.m_bOrgPkt));

            // Linienzug: CUT_n zwischen den Originalpunkten, die dann interpoliert werden (außerhalb: zUndef)
            CL_aldenorProfilePoly clSpur = Spur(110, 140, 190, 140, 250, 140);
            // The originals at 110, 190 and 250 give 8 points: four edge crossings between the
            // first two, and CUT_5 at the border x = 200 before the outside point.
            Assert.True(clDgm.SchnittspurErweitern(clSpur, false));
            Assert.Equal(new[] { "", "CUT_1", "CUT_2", "CUT_3", "CUT_4", "", "CUT_5", "" }, clSpur.Select(p => p.m_csPunktnr));
            Assert.Equal(200.0, clSpur[6].m_clPoint.X, 9);
            // The originals interpolate to 5 + 2.2 + 1.4 = 8.6 and 5 + 3.8 + 1.4 = 10.2; the point
            // at x = 250 gets the undefined value -1.
            Assert.True(clDgm.SchnittspurInterpolieren(clSpur, -1));
            Assert.Equal(new[] { 8.6, 10.2, -1.0 }, clSpur.Where(p => p.m_bOrgPkt).Select(p => Math.Round(p.m_dZinterpoliert, 9)));
            Assert.All(clSpur.Where(p => !p.m_bOrgPkt), p => Assert.Equal(Z(p.m_clPoint.X, 140), p.m_dZinterpoliert, 9));

            // Differenz zu einem um 2 m angehobenen DGM
            string csDir2;
            CL_melbeVik clDgm2 = Ebene(out csDir2);
            clDgm2.Translation_Z(2.0);
            Assert.True(clDgm.SchnittspurInterpolierenDelta(clDgm2, clSpur, -99));
            // Each point inside gives this DGM's height minus the raised one, -2; the point
            // outside gets the undefined value -99.
            Assert.Equal(Enumerable.Repeat(-2.0, 7).Concat(new[] { -99.0 }), clSpur.Select(p => Math.Round(p.m_dZinterpoliert, 9)));

            Point3D clKante;
            // This overload returns a single crossing on the segment; the list overload below
            // collects all four.
            Assert.True(clDgm.KantenSchnitt(new Point3D(110, 140, 0), new Point3D(190, 140, 0), out clKante, false));
            Assert.Equal(140.0, clKante.Y, 9);
            Assert.Equal(Z(clKante.X, 140), clKante.Z, 9);
            System.Collections.Generic.List<Point3D> vKanten = new System.Collections.Generic.List<Point3D>();
            Assert.True(clDgm.KantenSchnitt(new Point3D(110, 140, 0), new Point3D(190, 140, 0), vKanten, false));
            Assert.Equal(new[] { 117.142857, 140.0, 158.333333, 181.25 }, vKanten.Select(p => Math.Round(p.X, 6)));
        }

        [Fact]
        public void Schnittspur_nur_mit_Bruchkanten()
        {
            // Bruchkante 6 (130,170) - 7 (175,120): nur sie wird geschnitten, in (157,140)
            string csDir;
            // The BRK lines name points 6 and 7, which form the single breakline.
            CL_melbeVik clDgm = Ebene(out csDir, "6\n7\n");
            Assert.Equal(1, clDgm.Bruchkanten.Count);

            CL_aldenorProfilePoly clGerade = Spur(90, 140, 210, 140);
            // With true only breaklines are cut, and the ends stay at 90 and 210. The breakline
            // from (130,170) to (175,120) reaches y = 140 at x = 130 + 30·45/50 = 157, where Z = 5
            // + 3.14 + 1.4 = 9.54.
            Assert.True(clDgm.SchnittspurErweitern(clGerade, true));
            Assert.Equal(new[] { 90.0, 157.0, 210.0 }, clGerade.Select(p => Math.Round(p.m_clPoint.X, 9)));
            Assert.Equal(9.54, clGerade[1].m_dZinterpoliert, 9);

            CL_aldenorProfilePoly clSpur = Spur(110, 140, 190, 140, 190, 190);
            Assert.True(clDgm.SchnittspurErweitern(clSpur, true));
            // Only the first segment crosses the breakline; the vertical segment at x = 190 does
            // not.
            Assert.Equal(new[] { "", "CUT_1", "", "" }, clSpur.Select(p => p.m_csPunktnr));
            Assert.True(clDgm.SchnittspurInterpolieren(clSpur, -1, clDgm.Dreiecke));
            // The last point (190,190) gives 5 + 3.8 + 1.9 = 10.7.
            Assert.Equal(new[] { 8.6, 9.54, 10.2, 10.7 }, clSpur.Select(p => Math.Round(p.m_dZinterpoliert, 9)));

            Point3D clKante;
            // The breakline spans y from 120 to 170, so a segment along y = 110 never reaches it
            // and the out point stays null.
            Assert.False(clDgm.KantenSchnitt(new Point3D(110, 110, 0), new Point3D(190, 110, 0), out clKante, true));
            Assert.Null(clKante);
        }

        [Fact]
        public void Profillinie_teilen_und_speichern()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);
            CL_dalrerixDGM_ProfLine clLinie = new CL_dalrerixDGM_ProfLine();
            clLinie.m_csFileName = Path.Combine(csDir, "linie.cut");
            // A-B alle 20 m (2D), B-C in 3 gleiche Teile; C liegt außerhalb des DGM
            clLinie.Add(new CL_dalrerixDGM_Punkt_ProfLine { m_szPktNr = "A", m_dKoord = new Point3D(110, 110, 8.3), m_dStep = 20, m_b2D = true });
            clLinie.Add(new CL_dalrerixDGM_Punkt_ProfLine { m_szPktNr = "B", m_dKoord = new Point3D(190, 110, 9.9), m_nAnzahl = 2, m_eLinWhatToDo = eVGB_LINESEGMENT.AnzahlPunkte });
            clLinie.Add(new CL_dalrerixDGM_Punkt_ProfLine { m_szPktNr = "C", m_dKoord = new Point3D(250, 110, 11.1) });

            // true takes the heights from the DGM, and -1 is written where the DGM has none. Point
            // B appears twice, as the end of one segment and the start of the next.
            Assert.True(clLinie.Save(true, clDgm, -1));
            string[] vcsMitDgm = File.ReadAllLines(clLinie.m_csFileName).Select(cs => string.Join(";", cs.Split(';').Select(t => t.Trim()))).ToArray();
            Assert.Equal(new[] {
                "A;110.000;110.000;8.300;100.00", "A/1;130.000;110.000;8.700;100.00", "A/2;150.000;110.000;9.100;100.00",
                "A/3;170.000;110.000;9.500;100.00", "B;190.000;110.000;9.900;100.00",
                "B;190.000;110.000;9.900;100.00", "B/1;210.000;110.000;-1.000;100.00", "B/2;230.000;110.000;-1.000;100.00",
                "C;250.000;110.000;11.100;100.00" }, vcsMitDgm);

            // ohne DGM-Höhen: Z linear zwischen den Linienpunkten
            Assert.True(clLinie.Save(false, clDgm, -1));
            string[] vcsLinear = File.ReadAllLines(clLinie.m_csFileName);
            Assert.Equal(new[] { "10.300", "10.700" }, new[] { vcsLinear[6], vcsLinear[7] }.Select(cs => cs.Split(';')[3].Trim()));
        }

        [Fact]
        public void Volumen_und_Flaechen_mit_Bezugshoehe_aus_dem_Dialog()
        {
            string csDir;
            CL_melbeVik clDgm = Ebene(out csDir);

            double dRef;
            using (Frm_melbeVik_Volumen clFrm = new Frm_melbeVik_Volumen(clDgm))
            {
                clFrm.Show();
                // The labels show the extreme heights, at corner (200,200) and at corner
                // (100,100).
                Assert.Equal("11", clFrm.Controls["Lbl_MaxZ"].Text);
                Assert.Equal("8", clFrm.Controls["Lbl_MinZ"].Text);
                // Surrounding spaces in the reference height are accepted and give 8.
                clFrm.Controls["Edt_Ref_Z"].Text = " 8 ";
                ((Button)clFrm.Controls["But_Ok"]).PerformClick();
                Assert.Equal(DialogResult.OK, clFrm.DialogResult);
                dRef = clFrm.ReferenzHoehe;
            }
            Assert.Equal(8.0, dRef);

            // mittlere Höhe 9.5 über 100 x 100 m
            Assert.Equal(15000.0, clDgm.Volumen(dRef), 6);
            Assert.Equal(-5000.0, clDgm.Volumen(10.0), 6);

            double dGrund, dOber;
            clDgm.Flaechen(out dGrund, out dOber);
            Assert.Equal(10000.0, dGrund, 6);
            // The surface area of a plane is the ground area times sqrt(1 + gx² + gy²), using the
            // gradients 0.02 and 0.01.
            Assert.Equal(10000.0 * Math.Sqrt(1.0 + 0.02 * 0.02 + 0.01 * 0.01), dOber, 6);
        }
    }
}
