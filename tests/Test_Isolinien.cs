/*
 * Checks contour lines against planes whose contours are known straight lines. On a triangulated
 * plane over the square 100..200, the raw segments, the closed polylines, the spline-smoothed
 * version and their insertion as breaklines are traced against worked coordinates and areas. On a
 * regular point grid read from a file, the segments are compared point by point. The last test
 * covers heights outside the data and point files that are not accepted as a grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Isolinien auf dem TIN (Job 21) und aus einer Rasterdatei (Job 22), auf Ebenen mit bekannten Höhenlinien.
    public class Test_Isolinien
    {
        // Abstand des Punktes von der Höhenlinie der Ebene z = 5 + 0.02 x + 0.01 y in Höhe dZ
        private static double AbstandVonLinie(Point3D p, double dZ) { return Math.Abs(Test_Abfragen.Z(p.X, p.Y) - dZ) / Math.Sqrt(0.02 * 0.02 + 0.01 * 0.01); }

        [Fact]
        public void Isolinien_auf_dem_DGM_geschlossen_ueber_den_Rand()
        {
            string csDir;
            CL_melbeVik clDgm = Test_Abfragen.Ebene(out csDir);

            // Höhe 9.4: Gerade y = 440 - 2x von (120,200) nach (170,100), durch 5 Dreiecke
            Assert.Equal(5, clDgm.IsolinienBerechnen(9.4));
            // Consecutive segments share end and start points, so the five pieces form one chain
            // along 2x + y = 440.
            for (int i = 0; i < 5; i++)
            {
                Assert.True(AbstandVonLinie(clDgm.ContourLines[i].Pkt0, 9.4) < 1e-9);
                if (i > 0) Assert.True(clDgm.ContourLines[i].Pkt0.IDENT_2D(clDgm.ContourLines[i - 1].Pkt1));
            }

            // über den Rand zur höheren Seite geschlossen: die Ecken (200,100) und (200,200)
            List<PolyLine3D> vLinien = clDgm.GetContourLines(9.4, false, 0.0);
            Assert.Single(vLinien);
            PolyLine3D clLinie = vLinien[0];
            Assert.True(clLinie.Closed);
            // Six points on the contour plus the two corners on the higher side; the area where z
            // ≥ 9.4 is a trapezoid 80 wide at y = 200 and 30 wide at y = 100 over 100 m: (80 + 30)
            // / 2 * 100 = 5500.
            Assert.Equal(8, clLinie.Count);
            Assert.True(clLinie[0].IDENT_3D(new Point3D(120, 200, 9.4)));
            Assert.True(clLinie[5].IDENT_2D(new Point3D(170, 100, 0)));
            // The corners keep their own model heights, 10 and 11, not the contour height, and are
            // compared exactly.
            Assert.Equal(new Point3D(200, 100, 10), clLinie[6]);
            Assert.Equal(new Point3D(200, 200, 11), clLinie[7]);
            int n = 0;
            Assert.Equal(5500.0, aldenorGeo.Flaecheninhalt(clLinie.CreatePktVector(ref n, true), n), 6);

            // Höhe 8.25 schneidet die Ecke (100,100) ab: der Rand wird über drei Ecken (und über den Anfang des Randes hinweg) geschlossen
            clLinie = clDgm.GetContourLines(8.25, false, 0.0)[0];
            // 8.25 gives 2x + y = 325, which meets y = 100 at x = 112.5 and x = 100 at y = 125;
            // the last three points are the remaining corners in boundary order.
            Assert.Equal(new[] { new Point3D(200, 100, 10), new Point3D(200, 200, 11), new Point3D(100, 200, 9) }, clLinie.Skip(clLinie.Count - 3));
            // No two consecutive points may coincide in plan, including where the boundary walk
            // passes its starting point.
            for (int i = 1; i < clLinie.Count; i++)
                Assert.False(clLinie[i].IDENT_2D(clLinie[i - 1]));
            // The cut-off corner is a right triangle with legs 12.5 and 25 and an area of 156.25,
            // taken from the 10000 of the square.
            Assert.Equal(10000.0 - 0.5 * 12.5 * 25.0, aldenorGeo.Flaecheninhalt(clLinie.CreatePktVector(ref n, true), n), 6);

            // mit Spline: die Punkte bleiben auf der (geraden) Höhenlinie, höchstens 10 m auseinander
            clLinie = clDgm.GetContourLines(9.4, true, 10.0)[0];
            // Dropping the two closing corners leaves the smoothed contour: 15 points, that is 14
            // gaps over the 111.8 m from (120, 200) to (170, 100).
            List<Point3D> vIso = clLinie.Take(clLinie.Count - 2).ToList();
            Assert.Equal(15, vIso.Count);
            Assert.All(vIso, p => Assert.True(AbstandVonLinie(p, 9.4) < 1e-6));
            for (int i = 1; i < vIso.Count; i++)
                Assert.True(vIso[i].Distance2D(vIso[i - 1]) <= 10.0 + 1e-9);
            Assert.True(vIso[14].IDENT_2D(new Point3D(170, 100, 0)));
        }

        [Fact]
        public void Isolinien_als_Bruchkanten_einfuegen()
        {
            string csDir;
            CL_melbeVik clDgm = Test_Abfragen.Ebene(out csDir);
            // Segments for 9.4 are computed first and then inserted as one breakline, whose end
            // (170, 100) becomes a model point.
            clDgm.IsolinienBerechnen(9.4);
            Assert.True(clDgm.InsertIsolinien(9.4));
            Assert.Equal(1, clDgm.Bruchkanten.Count);
            Assert.Equal(13, clDgm.Punkte.Count);
            Assert.True(clDgm.IsDgmPunkt(new Point3D(170, 100, 9.4), true) >= 0);

            // 8.25, 9.25, 10.25 als Bruchkanten; jede liegt auf ihrer Höhe und die Ebene bleibt erhalten
            CL_melbeVik clDgm2 = Test_Abfragen.Ebene(out csDir);
            // Levels from 8.25 to 10.25 in steps of 1 give three contours, one breakline each, in
            // the ascending order vdZ expects.
            CL_melbeVik_Contours clDef = new CL_melbeVik_Contours { MinContour = 8.25, MaxContour = 10.25, Step = 1.0 };
            Assert.True(clDgm2.InsertAllIsolinien(clDef));
            Assert.Equal(3, clDgm2.Bruchkanten.Count);
            double[] vdZ = { 8.25, 9.25, 10.25 };
            for (int k = 0; k < 3; k++)
            {
                CL_melbeVik_POLYGON clBrk = clDgm2.Bruchkanten[k];
                Assert.True(clBrk.Count >= 2);
                for (int i = 0; i < clBrk.Count; i++)
                {
                    Point3D p = clDgm2.Punkte[clBrk[i]].Koordinaten;
                    // Breakline points carry exactly the contour height, which is checked without
                    // tolerance.
                    Assert.Equal(vdZ[k], p.Z);
                    Assert.True(AbstandVonLinie(p, vdZ[k]) < 1e-6);
                }
            }
            int nTri = -1;
            Point3D clPkt = new Point3D(110, 190, 0);
            // The plane height at (110, 190) is 5 + 2.2 + 1.9 = 9.1, so the inserted breaklines
            // kept the surface planar there; nTri starts at -1 and is passed by reference.
            Assert.True(clDgm2.InterpolPktHoehe(clPkt, ref nTri));
            Assert.Equal(9.1, clPkt.Z, 9);
        }

        [Fact]
        public void Isolinien_aus_Rasterdatei()
        {
            // 4 Punkte je Zeile (West -> Ost), 3 Zeilen nach Norden, Raster 10 m; z = 100 + 0.5 dx + 0.25 dy
            CL_melbeVik_IsoGrid clIso = new CL_melbeVik_IsoGrid(TestHelfer.NeueApp(TestHelfer.NeuerOrdner()));
            clIso.FileName_Pkt = TestHelfer.Daten("abfragen/raster.koo");
            Assert.True(clIso.LoadData());
            Assert.Equal(4, clIso.CountXR);
            Assert.Equal(3, clIso.CountYH);
            Assert.Equal(10.0, clIso.StepXR, 9);
            Assert.Equal(10.0, clIso.StepYH, 9);
            Assert.Equal(0.0, clIso.Rotation, 9);

            // Höhe 108: dx = 16 - dy / 2, durch 3 Rasterzellen: (1006,2020) - (1010,2012) - (1011,2010) - (1016,2000)
            Assert.Equal(3, clIso.IsolinienBerechnen(108.0));
            // On dx = 16 - dy / 2: dy = 20 gives dx = 6, the grid line dx = 10 is crossed at dy =
            // 12 and the line dy = 10 at dx = 11, and dy = 0 gives dx = 16; each neighbouring pair
            // bounds one segment.
            Point3D[] vErwartet = { new Point3D(1006, 2020, 108), new Point3D(1010, 2012, 108), new Point3D(1011, 2010, 108), new Point3D(1016, 2000, 108) };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(clIso.ContourLines[i].Pkt0.IDENT_3D(vErwartet[i]));
                Assert.True(clIso.ContourLines[i].Pkt1.IDENT_3D(vErwartet[i + 1]));
            }
        }

        [Fact]
        public void Keine_Isolinien_ausserhalb_und_kein_Raster_ohne_Rasterordnung()
        {
            string csDir;
            CL_melbeVik clDgm = Test_Abfragen.Ebene(out csDir);
            // The plane reaches 11 at most, so 20 cuts nothing; inserting the contours 12..20
            // still returns true but adds no breakline.
            Assert.Equal(0, clDgm.IsolinienBerechnen(20.0));
            Assert.Empty(clDgm.GetContourLines(20.0, true, 10.0));
            Assert.True(clDgm.InsertAllIsolinien(new CL_melbeVik_Contours { MinContour = 12, MaxContour = 20, Step = 1 }));
            Assert.Equal(0, clDgm.Bruchkanten.Count);

            CL_melbeVik_IsoGrid clIso = new CL_melbeVik_IsoGrid(clDgm.Application);
            clIso.FileName_Pkt = TestHelfer.Daten("abfragen/raster.koo");
            Assert.True(clIso.LoadData());
            // The grid's lowest height is 100, at its origin, so 99 yields no segment.
            Assert.Equal(0, clIso.IsolinienBerechnen(99.0));

            // die Punkte der Ebene sind kein Raster (zweite Zeile nicht in der Richtung -100 gon), drei Zeilen sind zu wenig
            clIso.FileName_Pkt = TestHelfer.Daten("abfragen/ebene.koo");
            // The same object is reused by changing FileName_Pkt; LoadData returns false for both
            // rejected files.
            Assert.False(clIso.LoadData());
            string csKurz = Path.Combine(csDir, "kurz.koo");
            // Only the first three lines of the grid file are kept.
            File.WriteAllLines(csKurz, File.ReadAllLines(TestHelfer.Daten("abfragen/raster.koo")).Take(3));
            clIso.FileName_Pkt = csKurz;
            Assert.False(clIso.LoadData());
        }
    }
}
