/*
 * Checks the editing operations on a triangulated terrain model: intersection lines, inserting and
 * converting break lines and boundaries, deleting triangles, adding points, merging two models and
 * tracing the flow direction. Each test loads its own copy of a .koo file from the edit test data
 * through NeuesDgm, so edits never reach the shared files, and most tests let it triangulate at
 * once. Small helpers read results back: plan area, point index by number, edge existence and
 * interpolated height. Most expected numbers can be worked out by hand from the plane Z = X/10
 * over the 100 × 100 square, where each of the four triangles covers 2500.
 */
using System;
using System.IO;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Bearbeiten eines DGM (Jobs 25, 26, 27, 31): Durchdringung, Bruchkanten/Rand, Löschen, Punkte, Zusammenführen, Fließrichtung.
    // ebene.koo: Quadrat 0..100 mit Mittelpunkt 5 (50,50), Ebene Z = X/10 -> 4 Dreiecke um Punkt 5, Fläche 10000.
    public class Test_Bearbeiten
    {
        /// <summary>
        /// The file is copied first, so each test works on its own copy. bTriangulieren false
        /// leaves the points untriangulated for tests that add a boundary or break line beforehand.
        /// </summary>
        private static CL_melbeVik NeuesDgm(string csKoo, bool bTriangulieren = true)
        {
            return TestHelfer.Dgm(TestHelfer.Kopie("edit/" + csKoo), bTriangulieren);
        }

        /// <summary>
        /// vXY holds X,Y pairs and every vertex gets Z 99. That height only survives where an
        /// operation keeps the polygon's own heights. An odd count throws IndexOutOfRangeException
        /// on the last X.
        /// </summary>
        private static PolyLine3D Linie(bool bClosed, params double[] vXY)
        {
            PolyLine3D clPoly = new PolyLine3D();
            for (int i = 0; i < vXY.Length; i += 2) clPoly.Add(new Point3D(vXY[i], vXY[i + 1], 99.0));
            clPoly.Closed = bClosed;
            return clPoly;
        }

        /// <summary>
        /// Only the first output of Flaechen is used. It is the plan area: the inclined plane Z =
        /// X/10 is checked against 10000, while its slanted surface would be about 10049.9.
        /// </summary>
        private static double Flaeche(CL_melbeVik clDgm)
        {
            double dGrund, dOber;
            clDgm.Flaechen(out dGrund, out dOber);
            return dGrund;
        }

        /// <summary>
        /// Linear search by point number that returns -1 when the number is absent; several tests
        /// assert this after a deletion.
        /// </summary>
        private static int Idx(CL_melbeVik clDgm, string csNr)
        {
            for (int i = 0; i < clDgm.Punkte.Count; i++)
                if (clDgm.Punkte[i].PunktNr == csNr) return i;
            return -1;
        }

        /// <summary>
        /// A negative result of GetKante is taken to mean that the two points share no edge.
        /// </summary>
        private static bool Kante(CL_melbeVik clDgm, string csNr1, string csNr2)
        {
            int nPkt;
            return clDgm.Punkte.GetKante(Idx(clDgm, csNr1), Idx(clDgm, csNr2), out nPkt) >= 0;
        }

        /// <summary>
        /// nTri starts at -1 and is passed by ref, and the height is read from clPkt.Z. The assert
        /// makes a point outside the net fail the test instead of returning the initial Z of 0.
        /// </summary>
        private static double Hoehe(CL_melbeVik clDgm, double dX, double dY)
        {
            Point3D clPkt = new Point3D(dX, dY, 0.0);
            int nTri = -1;
            Assert.True(clDgm.InterpolPktHoehe(clPkt, ref nTri));
            return clPkt.Z;
        }

        // Job 25: Ebene Z = X/10 und waagerechte Ebene Z = 5 schneiden sich in der Geraden X = 50 (Y 0..100)
        [Fact]
        public void Durchdringungslinien_ZweierEbenen_LiegenAufDerSchnittgeraden()
        {
            CL_melbeVik clDgm1 = NeuesDgm("ebene.koo");
            CL_melbeVik clDgm2 = NeuesDgm("waagerecht.koo");

            // The intersection segments are collected in clDgm1.ContourLines, which the loop reads
            // back.
            Assert.True(clDgm1.Durchdringungslinien(clDgm2));

            double dLaenge = 0.0;
            Assert.True(clDgm1.ContourLines.Count > 0);
            for (int i = 0; i < clDgm1.ContourLines.Count; i++)
            {
                Line3D clLinie = clDgm1.ContourLines[i];
                foreach (Point3D clPkt in new[] { clLinie.Pkt0, clLinie.Pkt1 })
                {
                    Assert.Equal(50.0, clPkt.X, 6);
                    Assert.Equal(5.0, clPkt.Z, 6);
                }
                dLaenge += clLinie.Pkt0.Distance2D(clLinie.Pkt1);
            }
            // The segment lengths must add up to 100, the full Y range of the square, so the line
            // has neither gaps nor overlaps.
            Assert.Equal(100.0, dLaenge, 6);
        }

        // Job 26 InsertBrk: offene Linie in Dreieck 1-2-5, Höhen aus dem DGM (6 und 7.5), wird Bruchkante im Netz
        [Fact]
        public void InsertBrk_OffeneLinie_HoehenAusDgmUndKanteImNetz()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik_POLYGON clBrk;

            // (60,20) and (75,20) lie inside triangle 1-2-5. With interpolation on, their heights
            // become X/10, 6 and 7.5, replacing the 99 set by Linie.
            Assert.True(clDgm.InsertBrk(Linie(false, 60, 20, 75, 20), true, out clBrk));

            // Each new interior point splits a triangle into three, a net gain of two: 4 + 2 × 2 =
            // 8 triangles, while the area stays 10000.
            Assert.Equal(7, clDgm.Punkte.Count);
            Assert.Equal(8, clDgm.Dreiecke.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
            Assert.Equal(1, clDgm.Bruchkanten.Count);
            Assert.True(clDgm.MitBruchkanten);
            Assert.Equal(6.0, clDgm.Punkte[clBrk[0]].Koordinaten.Z, 6);
            Assert.Equal(7.5, clDgm.Punkte[clBrk[1]].Koordinaten.Z, 6);
            Assert.Equal(E_melbeVik_Poly.BRUCHKANTE, clDgm.Punkte.IsBruchkante(clBrk[0], clBrk[1]));
        }

        // Job 26 InsertBrk: geschlossenes Polygon ohne Interpolation -> Innenrand, Punkte behalten die Höhe des Polygons
        [Fact]
        public void InsertBrk_GeschlossenOhneInterpolation_InnenrandMitPolygonhoehen()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik_POLYGON clBrk;

            Assert.True(clDgm.InsertBrk(Linie(true, 30, 30, 70, 30, 70, 70, 30, 70), false, out clBrk));

            Assert.Equal(E_melbeVik_Poly.INNENRAND, clBrk.PolyType);
            Assert.True(clDgm.MitInnenrand);
            // The four polygon corners are added to the five points. The loop checks indices 5 to
            // 8, so the new points must be appended after the original ones.
            Assert.Equal(9, clDgm.Punkte.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
            for (int i = 5; i < 9; i++) Assert.Equal(99.0, clDgm.Punkte[i].Koordinaten.Z);
        }

        // Job 26 ConvertToBrk / ConvertToRnd: Linienzüge über vorhandene Punkte werden Bruchkante bzw. Außenrand
        [Fact]
        public void ConvertToBrk_und_ConvertToRnd_AufVorhandenenPunkten()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik_POLYGON clBrk, clRnd;

            // The vertices (0,0), (50,50) and (100,100) coincide with points 1, 5 and 3. No point
            // is added, and edges 1-5 and 5-3 become break lines.
            Assert.True(clDgm.ConvertToBrk(Linie(false, 0, 0, 50, 50, 100, 100), out clBrk, false));
            Assert.True(clDgm.MitBruchkanten);
            Assert.Equal(E_melbeVik_Poly.BRUCHKANTE, clDgm.Punkte.IsBruchkante(Idx(clDgm, "1"), Idx(clDgm, "5")));
            Assert.Equal(E_melbeVik_Poly.BRUCHKANTE, clDgm.Punkte.IsBruchkante(Idx(clDgm, "5"), Idx(clDgm, "3")));

            // The open outline over the four corner points is accepted and stored closed in Rand.
            // The point count stays 5.
            Assert.True(clDgm.ConvertToRnd(Linie(false, 0, 0, 100, 0, 100, 100, 0, 100), out clRnd));
            Assert.True(clDgm.MitAussenrand);
            Assert.Same(clRnd, clDgm.Rand);
            Assert.True(clDgm.Rand.Closed);
            Assert.True(clDgm.Punkte.IstAussenrandkante(Idx(clDgm, "1"), Idx(clDgm, "2")));
            Assert.Equal(5, clDgm.Punkte.Count);
        }

        // Job 26 RandpolygonLaden / PolygonLaden: vor der Triangulation; Rand 1-2-3 schneidet Punkt 4 ab, Bruchkante bringt neue Punkte
        [Fact]
        public void RandpolygonLaden_und_PolygonLaden_VorDerTriangulation()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo", false);
            // The break line carries its own heights, 6 and 7.5, the plane values at those spots.
            PolyLine3D clBrk = new PolyLine3D { new Point3D(60, 20, 6), new Point3D(75, 20, 7.5) };

            // The boundary triangle (0,0), (100,0), (100,100) cuts off the half with point 4,
            // which leaves 5000 of area.
            Assert.True(clDgm.RandpolygonLaden(Linie(true, 0, 0, 100, 0, 100, 100)));
            Assert.True(clDgm.PolygonLaden(clBrk));
            Assert.True(clDgm.DoTriangulation(false));

            Assert.True(clDgm.MitAussenrand);
            Assert.Equal(5000.0, Flaeche(clDgm), 6);
            Assert.Equal(7, clDgm.Punkte.Count);
            int nA, nB;
            // After triangulation the break points must be found at their exact coordinates
            // (tolerance 0), and the edge between them must be flagged.
            Assert.True(clDgm.Punkte.PunktExistiert(clBrk[0], 0.0, out nA));
            Assert.True(clDgm.Punkte.PunktExistiert(clBrk[1], 0.0, out nB));
            Assert.Equal(E_melbeVik_Poly.BRUCHKANTE, clDgm.Punkte.IsBruchkante(nA, nB));
            // (10,90) lies above the diagonal Y = X and so outside the boundary; no triangle is
            // found.
            Assert.Equal(-1, clDgm.SucheDreieckFuerPkt(new Point3D(10, 90, 0), 0));
        }

        // Job 26 DelTriangsInPolygon: Quadrat 30..70 wird Loch (Fläche 10000 - 1600), Punkt 5 darin fällt weg
        [Fact]
        public void DelTriangsInPolygon_LochImNetz()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            Assert.True(clDgm.DelTriangsInPolygon(Linie(true, 30, 30, 70, 30, 70, 70, 30, 70)));

            Assert.Equal(8400.0, Flaeche(clDgm), 6);
            Assert.Equal(8, clDgm.Dreiecke.Count);
            Assert.Equal(-1, Idx(clDgm, "5"));
            Assert.True(clDgm.MitInnenrand);

            // 5 x 5 Raster (32 Dreiecke): rückt nach dem Löschen ein Dreieck im Loch nach, muss auch dieses weg
            clDgm = NeuesDgm("gelaende.koo");
            Assert.True(clDgm.DelTriangsInPolygon(Linie(true, 30, 30, 70, 30, 70, 70, 30, 70)));
            // Same 8400 as in the single-square case: 10000 minus the 40 × 40 hole.
            Assert.Equal(8400.0, Flaeche(clDgm), 6);
        }

        // Job 26 DelTriangsOutOfPolygon: nur das Quadrat 30..70 bleibt (mit Punkt 5), es ist der neue Außenrand
        [Fact]
        public void DelTriangsOutOfPolygon_NurInnenflaecheBleibt()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            Assert.True(clDgm.DelTriangsOutOfPolygon(Linie(true, 30, 30, 70, 30, 70, 70, 30, 70)));

            // 1600 = 40 × 40. Point 5 plus the four square corners give 5 points and 4 triangles.
            Assert.Equal(1600.0, Flaeche(clDgm), 6);
            Assert.Equal(4, clDgm.Dreiecke.Count);
            Assert.Equal(5, clDgm.Punkte.Count);
            Assert.True(clDgm.MitAussenrand);
            Assert.Equal(5.0, Hoehe(clDgm, 50, 50), 6);
            Assert.Equal(-1, Idx(clDgm, "1"));
        }

        // Job 26 DeleteTriangleByPoint: das Dreieck 1-2-5 unter (50,10) wird gelöscht
        [Fact]
        public void DeleteTriangleByPoint_LoeschtDreieckUnterDemPunkt()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // (50,10) lies in triangle 1-2-5, a quarter of the square: 10000 − 2500 = 7500.
            Assert.True(clDgm.DeleteTriangleByPoint(new Point3D(50, 10, 0)));

            Assert.Equal(3, clDgm.Dreiecke.Count);
            Assert.Equal(7500.0, Flaeche(clDgm), 6);
            Assert.Equal(-1, clDgm.SucheDreieckFuerPkt(new Point3D(50, 10, 0), 0));
        }

        // Job 26 DeleteTrianglesByLine: die Linie schneidet die Randkante 1-2 -> Dreieck 1-2-5 weg
        [Fact]
        public void DeleteTrianglesByLine_LoeschtGeschnittenesDreieck()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // The segment from (50,-10) to (50,20) crosses edge 1-2 at (50,0) and ends inside
            // triangle 1-2-5.
            Assert.True(clDgm.DeleteTrianglesByLine(new Point3D(50, -10, 0), new Point3D(50, 20, 0)));

            Assert.Equal(3, clDgm.Dreiecke.Count);
            Assert.Equal(7500.0, Flaeche(clDgm), 6);
            // 1-2 was a border edge with only this one triangle, so it stops being an edge at all.
            Assert.False(Kante(clDgm, "1", "2"));
        }

        // Job 26 DeleteTriangs: markiert (m_lFlag = 1) die Dreiecke mit einer Ecke außerhalb -1..6, nur 1-5-4 (Z 0,5,0) bleibt 0;
        // Rand und Bruchkanten werden verworfen
        [Fact]
        public void DeleteTriangs_MarkiertDreieckeAusserhalbDesHoehenbereichs()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            Assert.True(clDgm.DeleteTriangs(-1.0, 6.0));

            int nMarkiert = 0;
            for (int i = 0; i < clDgm.Dreiecke.Count; i++)
            {
                CL_melbeVik_TRIANG clTri = clDgm.Dreiecke[i];
                double dZmax = Math.Max(clDgm.Punkte[clTri.m_lIndPkt1].Koordinaten.Z,
                               Math.Max(clDgm.Punkte[clTri.m_lIndPkt2].Koordinaten.Z, clDgm.Punkte[clTri.m_lIndPkt3].Koordinaten.Z));
                // The expected flag comes from each triangle's highest corner: above 6 means
                // marked. No corner of ebene.koo lies below -1, so the lower bound plays no part
                // here.
                Assert.Equal(dZmax > 6.0 ? 1 : 0, clTri.m_lFlag);
                nMarkiert += clTri.m_lFlag;
            }
            // Three of the four triangles contain point 2 or point 3, both at Z 10. Only 1-5-4
            // stays below 6.
            Assert.Equal(3, nMarkiert);
            Assert.False(clDgm.MitAussenrand);
            Assert.Equal(0, clDgm.Rand.Count);
        }

        // Job 26 PunktInclTriangHinzufuegen teilt das Dreieck 1-2-5; CheckSwapAkima tauscht danach die Kante 1-5 gegen 4-neu
        [Fact]
        public void PunktInclTriangHinzufuegen_und_CheckSwapAkima()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            int nNeu;

            // (40,30) satisfies Y < X and Y < 100 − X, so it lies in 1-2-5. Splitting one triangle
            // gives 6 triangles, and Z 4 equals X/10.
            Assert.True(clDgm.PunktInclTriangHinzufuegen(new Point3D(40, 30, 4), -1, out nNeu));

            Assert.Equal(6, clDgm.Punkte.Count);
            Assert.Equal(6, clDgm.Dreiecke.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
            string csNeu = clDgm.Punkte[nNeu].PunktNr;
            Assert.True(Kante(clDgm, "1", "5"));
            // Before the swap, the new point is connected only to the corners of its triangle, 1,
            // 2 and 5, and not to 4.
            Assert.False(Kante(clDgm, "4", csNeu));

            Assert.True(clDgm.CheckSwapAkima(5));

            // The triangles on edge 1-5 are 1-new-5 and 1-5-4. The swap replaces diagonal 1-5 with
            // 4-new in that quadrilateral and keeps six triangles and the area.
            Assert.False(Kante(clDgm, "1", "5"));
            Assert.True(Kante(clDgm, "4", csNeu));
            Assert.Equal(6, clDgm.Dreiecke.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
        }

        // Job 26 AddPunktAusserhalbVomRand: (50,-50) wird an die Kante 1-2 angehängt, Rand wächst um einen Punkt
        [Fact]
        public void AddPunktAusserhalbVomRand_ErweitertNetzUndRand()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            int nRand = clDgm.Rand.Count;

            // (50,-50) lies below edge 1-2. The new triangle 1-2-new has area 100 × 50 / 2 = 2500,
            // so 10000 becomes 12500.
            Assert.True(clDgm.AddPunktAusserhalbVomRand(new Point3D(50, -50, 5), 0.0));

            Assert.Equal(6, clDgm.Punkte.Count);
            Assert.Equal(5, clDgm.Dreiecke.Count);
            Assert.Equal(12500.0, Flaeche(clDgm), 6);
            Assert.Equal(nRand + 1, clDgm.Rand.Count);
            // All three corners of the new triangle satisfy Z = X/10, so (50,-25) interpolates to
            // 5.
            Assert.Equal(5.0, Hoehe(clDgm, 50, -25), 6);
        }

        // Job 26 SwapFallLinien: das flache Dreieck 1-2-3 (Z 10, Kanten 1-2, 2-3 Bruchkanten) wird über 1-3 mit Punkt 4 (Z 20) getauscht
        [Fact]
        public void SwapFallLinien_TauschtFlachesDreieckAnBruchkanten()
        {
            CL_melbeVik clDgm = NeuesDgm("fallinie.koo");
            CL_melbeVik_POLYGON clBrk;
            Assert.True(Kante(clDgm, "1", "3"));
            // The open line through (0,100), (50,0) and (100,100) marks edges 1-2 and 2-3 of the
            // flat triangle as break lines.
            Assert.True(clDgm.ConvertToBrk(Linie(false, 0, 100, 50, 0, 100, 100), out clBrk, false));

            Assert.True(clDgm.SwapFallLinien());

            Assert.False(Kante(clDgm, "1", "3"));
            Assert.True(Kante(clDgm, "2", "4"));
            Assert.Equal(7500.0, Flaeche(clDgm), 6);

            // das flache Dreieck so gedreht, dass 1-3 seine Kante vom dritten zum ersten Punkt ist:
            // Bruchkante 1-4 (keine Kante des Dreiecks) -> 1-3 wird getauscht; Bruchkante 1-3 -> sie bleibt
            foreach (bool bBrk13 in new[] { false, true })
            {
                clDgm = NeuesDgm("fallinie.koo");
                // The false case draws a break line from point 1 to (50,150), which is edge 1-4 of
                // the comment above. The true case lies on 1-3 itself.
                Assert.True(clDgm.ConvertToBrk(bBrk13 ? Linie(false, 0, 100, 100, 100) : Linie(false, 0, 100, 50, 150), out clBrk, false));
                int n2 = Idx(clDgm, "2");
                for (int i = 0; i < clDgm.Dreiecke.Count; i++)
                {
                    CL_melbeVik_TRIANG clTri = clDgm.Dreiecke[i];
                    // Every triangle containing point 2 is rotated until 2 is its second corner,
                    // which makes the edge from the third to the first corner the one opposite 2.
                    // The cyclic shift keeps orientation, and triangles without point 2 skip the
                    // loop because the condition needs 2 among corners 1 or 3.
                    while (clTri.m_lIndPkt2 != n2 && (clTri.m_lIndPkt1 == n2 || clTri.m_lIndPkt3 == n2))
                    {
                        int n = clTri.m_lIndPkt1;
                        clTri.m_lIndPkt1 = clTri.m_lIndPkt2;
                        clTri.m_lIndPkt2 = clTri.m_lIndPkt3;
                        clTri.m_lIndPkt3 = n;
                    }
                }
                // True is expected only when a swap happens. If 1-3 is a break line it must stay
                // in place.
                Assert.Equal(!bBrk13, clDgm.SwapFallLinien());
                Assert.Equal(bBrk13, Kante(clDgm, "1", "3"));
            }
        }

        // Job 26 KomprimiereDGM: nach Löschen beider Dreiecke an Punkt 2 fällt Punkt 2 heraus
        [Fact]
        public void KomprimiereDGM_EntferntPunktOhneDreieck()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            // (50,10) and (90,50) lie in 1-2-5 and 2-3-5, the only triangles at point 2. The point
            // itself is still listed until compression.
            Assert.True(clDgm.DeleteTriangleByPoint(new Point3D(50, 10, 0)));
            Assert.True(clDgm.DeleteTriangleByPoint(new Point3D(90, 50, 0)));
            Assert.Equal(5, clDgm.Punkte.Count);

            // Compression drops point 2, which no triangle uses now, leaving four points and two
            // triangles of 2500 each.
            Assert.True(clDgm.KomprimiereDGM(true));

            Assert.Equal(4, clDgm.Punkte.Count);
            Assert.Equal(-1, Idx(clDgm, "2"));
            Assert.Equal(2, clDgm.Dreiecke.Count);
            Assert.Equal(5000.0, Flaeche(clDgm), 6);
            // (50,75) lies in 3-4-5, and on Z = X/10 it gives 5.
            Assert.Equal(5.0, Hoehe(clDgm, 50, 75), 6);
        }

        // Job 26 Translation_Z / Scale_Z: (Z + 100) * 2
        [Fact]
        public void TranslationZ_und_ScaleZ()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // The order matters: translating first gives (Z + 100) × 2, so the range 0..10 becomes
            // 200..220 and point 5 goes from 5 to 210. Scaling first would give 100..120.
            clDgm.Translation_Z(100.0);
            clDgm.Scale_Z(2.0);

            Assert.Equal(200.0, clDgm.Z_min, 6);
            Assert.Equal(220.0, clDgm.Z_max, 6);
            Assert.Equal(210.0, clDgm.Punkte["5"].Koordinaten.Z, 6);
            // (25,40) had Z 2.5 and now reads (2.5 + 100) × 2 = 205 through the triangles, so
            // interpolation uses the changed coordinates.
            Assert.Equal(205.0, Hoehe(clDgm, 25, 40), 6);
            Assert.True(clDgm.CoordinatesModified);
        }

        // Job 26 Clone: eigenständige Kopie; Änderungen an der Kopie lassen das Original unberührt
        [Fact]
        public void Clone_IstUnabhaengig()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // The copy keeps the file name and interpolates like the original: (70,40) gives 7.
            CL_melbeVik clKopie = clDgm.Clone();
            Assert.Equal(5, clKopie.Punkte.Count);
            Assert.Equal(4, clKopie.Dreiecke.Count);
            Assert.Equal(clDgm.FileName_Pkt, clKopie.FileName_Pkt);
            Assert.Equal(7.0, Hoehe(clKopie, 70, 40), 6);

            // A Z shift and a deletion on the copy are both checked against the original, covering
            // point coordinates as well as the triangle list.
            clKopie.Translation_Z(5.0);
            Assert.True(clKopie.DeleteTriangleByPoint(new Point3D(50, 10, 0)));

            Assert.Equal(3, clKopie.Dreiecke.Count);
            Assert.Equal(4, clDgm.Dreiecke.Count);
            Assert.Equal(5.0, clDgm.Punkte["5"].Koordinaten.Z);
            // Point 5 in the copy is 5 + 5 = 10, while the original keeps 5.
            Assert.Equal(10.0, clKopie.Punkte["5"].Koordinaten.Z);
        }

        // Fehler, die die Bearbeitung prüft: Punkt außerhalb, Linienpunkt ohne DGM-Punkt, offener Rand, kein Dreieck unter dem Punkt,
        // Fallinien ohne Bruchkanten/Rand -> jeweils false, das DGM bleibt wie es war
        [Fact]
        public void Bearbeiten_FehlerfaelleLassenDgmUnveraendert()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik_POLYGON clPoly;
            // The error file is opened before the failing InsertBrk, and the message is read from
            // FileName_Dge after CloseErrorDatei.
            Assert.True(clDgm.OpenErrorDatei("EDIT"));

            // (150,20) and (160,20) lie outside the square. The call must fail, leave clPoly null
            // and set ErrorLevel to fatal.
            Assert.False(clDgm.InsertBrk(Linie(false, 150, 20, 160, 20), true, out clPoly));
            Assert.Null(clPoly);
            Assert.Equal(DGM_ErrorLevel.DGM_FATAL_ERROR, clDgm.ErrorLevel);
            clDgm.CloseErrorDatei("EDIT");
            Assert.Contains("Fehler 34066", File.ReadAllText(clDgm.FileName_Dge));
            // (40,10) matches no existing point, and ConvertToBrk must reject the line.
            Assert.False(clDgm.ConvertToBrk(Linie(false, 0, 0, 40, 10), out clPoly, false));
            // The same three vertices as a valid boundary, but open. RandpolygonLaden rejects
            // this, whereas ConvertToRnd above accepted an open outline.
            Assert.False(clDgm.RandpolygonLaden(Linie(false, 0, 0, 100, 0, 100, 100)));
            Assert.False(clDgm.DeleteTriangleByPoint(new Point3D(150, 50, 0)));
            Assert.False(clDgm.SwapFallLinien());

            // After all the failures nothing may have changed: no break line, four triangles, area
            // 10000.
            Assert.Equal(0, clDgm.Bruchkanten.Count);
            Assert.False(clDgm.MitBruchkanten);
            Assert.Equal(4, clDgm.Dreiecke.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
        }

        // Job 27 InsertDgm2: das kleine DGM (Quadrat 30..70, Z 20) ersetzt den Innenbereich, außen bleibt die Ebene Z = X/10
        [Fact]
        public void InsertDgm2_ErsetztInnenbereich()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik clDgm2 = NeuesDgm("klein.koo");

            // The small model covers 30..70 at Z 20. The area stays 10000, and 12 triangles cover
            // the inner square and the surrounding ring.
            Assert.True(clDgm.InsertDgm2(clDgm2));

            Assert.Equal(10000.0, Flaeche(clDgm), 6);
            Assert.Equal(12, clDgm.Dreiecke.Count);
            // Point 5 at (50,50) lies inside the inserted area. It is still listed but marked as
            // not to be considered.
            Assert.False(clDgm.Punkte["5"].Beruecksichtigen);
            Assert.Equal(20.0, Hoehe(clDgm, 50, 50), 6);
            Assert.Equal(20.0, Hoehe(clDgm, 35, 65), 6);
            // (0,50) and (100,50) lie outside the inserted square and keep X/10: 0 and 10.
            Assert.Equal(0.0, Hoehe(clDgm, 0, 50), 6);
            Assert.Equal(10.0, Hoehe(clDgm, 100, 50), 6);
        }

        // Job 27 InsertDgm2_OnlyPunkte: eigene Punkte im DGM 2 bekommen dessen Höhe (Punkt 5 -> 20), die 5 Punkte von DGM 2 kommen dazu
        [Fact]
        public void InsertDgm2_OnlyPunkte_UebernimmtHoehenUndPunkte()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            CL_melbeVik clDgm2 = NeuesDgm("klein.koo");

            // 5 own points + 5 from the small model = 10. Point 5 lies inside the small model and
            // takes its height of 20.
            Assert.True(clDgm.InsertDgm2_OnlyPunkte(clDgm2, 5));

            Assert.Equal(10, clDgm.Punkte.Count);
            Assert.Equal(14, clDgm.Dreiecke.Count);
            Assert.Equal(10000.0, Flaeche(clDgm), 6);
            Assert.Equal(20.0, clDgm.Punkte["5"].Koordinaten.Z, 6);
            Assert.Equal(20.0, Hoehe(clDgm, 50, 40), 6);
            // (30,70) is a corner of the small square and reads 20, so the added points bring
            // their own heights.
            Assert.Equal(20.0, Hoehe(clDgm, 30, 70), 6);
        }

        // Job 27 CreateSubSet: nur Dreiecke mit einer Ecke im Fenster um Punkt 2 bleiben (1-2-5, 2-3-5)
        [Fact]
        public void CreateSubSet_BehaeltDreieckeMitEckeImFenster()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // The window (90,-10)..(110,10) contains only point 2 at (100,0). The kept triangles
            // are 1-2-5 and 2-3-5: 2 × 2500 = 5000.
            Assert.True(clDgm.CreateSubSet(new Point3D(90, -10, 0), new Point3D(110, 10, 0)));

            Assert.Equal(2, clDgm.Dreiecke.Count);
            Assert.Equal(5000.0, Flaeche(clDgm), 6);
            // (80,50) lies in 2-3-5, and the plane gives 8.
            Assert.Equal(8.0, Hoehe(clDgm, 80, 50), 6);
        }

        // Job 27 CreateSubNet: neues DGM aus Punkt 2 im Fenster, seinen Nachbarn 1, 3, 5 und den Dreiecken 1-2-5, 2-3-5 (je einmal)
        [Fact]
        public void CreateSubNet_NeuesDgmAusFensterUndNachbarn()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");

            // CreateSubNet returns a new model and leaves clDgm with its four triangles, unlike
            // CreateSubSet, which shrinks the model itself.
            CL_melbeVik clSub = clDgm.CreateSubNet(new Point3D(90, -10, 0), new Point3D(110, 10, 0));

            Assert.Equal(4, clSub.Punkte.Count);
            Assert.Equal(-1, Idx(clSub, "4"));
            Assert.Equal(2, clSub.Dreiecke.Count);
            Assert.Equal(5000.0, Flaeche(clSub), 6);
            Assert.Equal(8.0, Hoehe(clSub, 80, 50), 6);
            Assert.Equal(4, clDgm.Dreiecke.Count);
        }

        // Job 31 FliessrichtungPkt: auf der Ebene Z = X/10 fließt das Wasser nach Westen (-X): von (60,30) über die Kante 1-5
        // bei (30,30) ins Dreieck 1-5-4 und weiter zum Rand X = 0; vom Punkt 5 aus direkt nach (0,50)
        [Fact]
        public void FliessrichtungPkt_AufSchieferEbeneBergab()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            Point3D clPkt = new Point3D(60, 30, 6), clNeu = new Point3D();
            CL_melbeVik_TRIANG clTri = clDgm.Dreiecke[clDgm.SucheDreieckFuerPkt(clPkt, 0)];
            // n1 and n2 receive the crossed edge's points. The call from point 5 further down
            // passes both set to that point's index together with a null triangle.
            int n1 = -1, n2 = -1;

            // 1 is expected for a downhill step. From (60,30) the path runs due west along Y = 30
            // and meets edge 1-5 (Y = X) at (30,30), where Z = 30/10 = 3.
            Assert.Equal(1, clDgm.FliessrichtungPkt(clPkt, clNeu, ref clTri, ref n1, ref n2));
            Assert.Equal(30.0, clNeu.X, 6);
            Assert.Equal(30.0, clNeu.Y, 6);
            Assert.Equal(3.0, clNeu.Z, 6);
            Assert.Equal(new[] { "1", "5" }, new[] { clDgm.Punkte[Math.Min(n1, n2)].PunktNr, clDgm.Punkte[Math.Max(n1, n2)].PunktNr });
            // clTri must now hold the next triangle, the one containing (20,30); since Y > X
            // there, that is 1-5-4.
            Assert.Equal(clDgm.Dreiecke[clDgm.SucheDreieckFuerPkt(new Point3D(20, 30, 0), 0)], clTri);

            // The next step starts from the crossing point and reaches the border X = 0 at Y 30
            // with Z 0.
            clPkt = new Point3D(clNeu);
            Assert.Equal(1, clDgm.FliessrichtungPkt(clPkt, clNeu, ref clTri, ref n1, ref n2));
            Assert.Equal(0.0, clNeu.X, 6);
            Assert.Equal(30.0, clNeu.Y, 6);
            Assert.Equal(0.0, clNeu.Z, 6);

            int n5 = Idx(clDgm, "5");
            n1 = n5; n2 = n5; clTri = null;
            // From point 5 at (50,50) the path goes straight west to (0,50).
            Assert.Equal(1, clDgm.FliessrichtungPkt(new Point3D(50, 50, 5), clNeu, ref clTri, ref n1, ref n2));
            Assert.Equal(0.0, clNeu.X, 6);
            Assert.Equal(50.0, clNeu.Y, 6);
        }

        // Job 31 InWelcheRichtung: an der Kante 5-4 fließt das Wasser in das westliche Dreieck 1-5-4, an der Kante 5-2 in keins
        [Fact]
        public void InWelcheRichtung_WaehltDasBergabLiegendeDreieck()
        {
            CL_melbeVik clDgm = NeuesDgm("ebene.koo");
            int n5 = Idx(clDgm, "5");
            Point3D clPkt5 = new Point3D(clDgm.Punkte[n5].Koordinaten);
            int nKante54 = -1, nKante52 = -1;
            // Scans point 5's edge list for the edges that end at points 4 and 2, keeping their
            // local indexes k.
            for (int k = 0; k < clDgm.Punkte[n5].AnzKanten; k++)
            {
                string csNr2 = clDgm.Punkte[clDgm.Punkte[n5].Kanten[k].IndexPkt2].PunktNr;
                if (csNr2 == "4") nKante54 = k;
                if (csNr2 == "2") nKante52 = k;
            }
            Assert.True(nKante54 >= 0 && nKante52 >= 0);

            // Point 4 is at (0,100), so edge 5-4 borders 1-5-4 and 3-4-5. The downhill, westward
            // one contains (20,50).
            CL_melbeVik_TRIANG clTri = clDgm.InWelcheRichtung(n5, nKante54, clPkt5);

            Assert.Equal(clDgm.Dreiecke[clDgm.SucheDreieckFuerPkt(new Point3D(20, 50, 0), 0)], clTri);
            // From point 5, triangle 1-2-5 spans the directions toward (0,0) and (100,0), and
            // 2-3-5 lies to the east. Neither holds due west, so the result is null.
            Assert.Null(clDgm.InWelcheRichtung(n5, nKante52, clPkt5));
        }

        // Job 31: auf einer waagerechten Ebene gibt es keine Fließrichtung
        [Fact]
        public void FliessrichtungPkt_WaagerechteEbeneKeinFluss()
        {
            CL_melbeVik clDgm = NeuesDgm("waagerecht.koo");
            Point3D clPkt = new Point3D(60, 30, 5), clNeu = new Point3D();
            CL_melbeVik_TRIANG clTri = clDgm.Dreiecke[clDgm.SucheDreieckFuerPkt(clPkt, 0)];
            int n1 = -1, n2 = -1;

            // The level plane Z = 5 has no gradient, so 0 is expected.
            Assert.Equal(0, clDgm.FliessrichtungPkt(clPkt, clNeu, ref clTri, ref n1, ref n2));
        }
    }
}
