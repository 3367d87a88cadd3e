using System;
using System.Collections.Generic;
using System.IO;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Böschungen und Bermen (Job 29), Schnittansicht zweier Linienzüge (Job 30).
    // Böschung 1:2 von einer Linie in Höhe 10 hinunter auf Höhe 0 -> Fuß 20 m seitlich.
    public class Test_Boeschung
    {
        private static CL_melbeVik NeuesDgm(string csKoo)
        {
            return TestHelfer.Dgm(TestHelfer.Kopie("edit/" + csKoo));
        }

        private static CL_melbeVik_BoeschParameter Parameter(double dNeigung, double dStep, bool bLinks)
        {
            CL_melbeVik_BoeschParameter clParam = new CL_melbeVik_BoeschParameter();
            clParam.Neigung = dNeigung;
            clParam.m_dStep = dStep;
            clParam.m_bDoLinksVomPolygon = bLinks;
            return clParam;
        }

        // Nord gerichtete Linie (50,30) -> (50,70) in Höhe dZ
        private static PolyLine3D Linie(double dZ1, double dZ2)
        {
            return new PolyLine3D { new Point3D(50, 30, dZ1), new Point3D(50, 70, dZ2) };
        }

        // geschlossenes Quadrat 40..60 (gegen den Uhrzeigersinn) in Höhe 10
        private static PolyLine3D Quadrat()
        {
            PolyLine3D clPoly = new PolyLine3D { new Point3D(40, 40, 10), new Point3D(60, 40, 10), new Point3D(60, 60, 10), new Point3D(40, 60, 10) };
            clPoly.Closed = true;
            return clPoly;
        }

        private static double Flaeche(PolyLine3D clPoly)
        {
            double dF = 0.0;
            for (int i = 0; i < clPoly.Count; i++)
            {
                Point3D p1 = clPoly[i], p2 = clPoly[(i + 1) % clPoly.Count];
                dF += p1.X * p2.Y - p2.X * p1.Y;
            }
            return Math.Abs(dF) / 2.0;
        }

        private static void PunktGleich(double dX, double dY, double dZ, Point3D clPkt)
        {
            Assert.Equal(dX, clPkt.X, 6);
            Assert.Equal(dY, clPkt.Y, 6);
            Assert.Equal(dZ, clPkt.Z, 6);
        }

        // Job 29 Create_BoeschungFromPoly: links der Linie (Westen) trifft die Böschung die Ebene Z = 0 bei X = 30;
        // je Verdichtungspunkt (Schritt 10) eine Böschungskante
        [Fact]
        public void BoeschungFromPoly_Neigung1zu2_FussAufDerEbene()
        {
            CL_melbeVik clDgm = NeuesDgm("eben0.koo");
            PolyLine3D clNeu = null;
            List<Line3D> vKanten;

            Assert.True(CL_melbeVik_Boeschung.Create_BoeschungFromPoly(clDgm, Linie(10, 10), Parameter(2.0, 10.0, true), ref clNeu, out vKanten));

            Assert.Equal(2, clNeu.Count);
            PunktGleich(30, 30, 0, clNeu[0]);
            PunktGleich(30, 70, 0, clNeu[1]);
            Assert.Equal(5, vKanten.Count);
            for (int i = 0; i < vKanten.Count; i++)
            {
                PunktGleich(50, 30 + 10 * i, 10, vKanten[i].Pkt0);
                PunktGleich(30, 30 + 10 * i, 0, vKanten[i].Pkt1);
                Assert.False(vKanten[i].bUndef);
            }
        }

        // Job 29 Create_BoeschungFromPoly, geschlossen, rechts (außen) vom Quadrat 40..60: Fuß ist das Quadrat 20..80 (Fläche 3600)
        [Fact]
        public void BoeschungFromPoly_QuadratAussen_GeschlossenerFuss()
        {
            CL_melbeVik clDgm = NeuesDgm("eben0.koo");
            PolyLine3D clNeu = null;

            Assert.True(CL_melbeVik_Boeschung.Create_BoeschungFromPoly(clDgm, Quadrat(), Parameter(2.0, 0.0, false), ref clNeu));

            Assert.True(clNeu.Closed);
            Assert.Equal(3600.0, Flaeche(clNeu), 6);
            foreach (Point3D clPkt in clNeu)
            {
                Assert.Equal(0.0, clPkt.Z, 6);
                Assert.True(Math.Abs(clPkt.X - 20) < 1e-6 || Math.Abs(clPkt.X - 80) < 1e-6 || Math.Abs(clPkt.Y - 20) < 1e-6 || Math.Abs(clPkt.Y - 80) < 1e-6);
            }
        }

        // Regel: trifft die Böschung das DGM nicht (Fuß läge bei X = -15), wird keine Fußlinie gebildet, die Kanten sind undefiniert
        [Fact]
        public void BoeschungFromPoly_AusserhalbDesDgm_KantenUndefiniert()
        {
            CL_melbeVik clDgm = NeuesDgm("eben0.koo");
            PolyLine3D clPoly = new PolyLine3D { new Point3D(5, 30, 10), new Point3D(5, 70, 10) };
            PolyLine3D clNeu = null;
            List<Line3D> vKanten;

            Assert.True(CL_melbeVik_Boeschung.Create_BoeschungFromPoly(clDgm, clPoly, Parameter(2.0, 10.0, true), ref clNeu, out vKanten));

            Assert.Equal(0, clNeu.Count);
            Assert.Equal(5, vKanten.Count);
            Assert.All(vKanten, k => Assert.True(k.bUndef));
        }

        // Job 29 Create_BoeschungToHorizont: ohne DGM bis zum Niveau 0; die fallende Linie 10 -> -10 bekommt bei Z = 0 einen Punkt,
        // Punkte unter dem Niveau bleiben wie sie sind, (50,40,5) bekommt den Fuß (40,40,0)
        [Fact]
        public void BoeschungToHorizont_BisNiveau()
        {
            CL_melbeVik_BoeschParameter clParam = Parameter(2.0, 10.0, true);
            clParam.m_dNiveau = 0.0;
            PolyLine3D clFuss = null, clKrone = null;

            Assert.True(CL_melbeVik_Boeschung.Create_BoeschungToHorizont(Linie(10, 10), clParam, ref clFuss, ref clKrone));
            Assert.Equal(5, clFuss.Count);
            for (int i = 0; i < 5; i++)
            {
                PunktGleich(30, 30 + 10 * i, 0, clFuss[i]);
                PunktGleich(50, 30 + 10 * i, 10, clKrone[i]);
            }

            Assert.True(CL_melbeVik_Boeschung.Create_BoeschungToHorizont(Linie(10, -10), clParam, ref clFuss, ref clKrone));
            Assert.Equal(5, clFuss.Count);
            PunktGleich(30, 30, 0, clFuss[0]);
            PunktGleich(40, 40, 0, clFuss[1]);
            PunktGleich(50, 50, 0, clFuss[2]);
            PunktGleich(50, 60, -5, clFuss[3]);
            PunktGleich(50, 70, -10, clFuss[4]);
        }

        // Job 29 Create_Berme: Punkte auf dem Niveau werden um die Breite versetzt (offen links 5 m, Quadrat außen -> 35..65)
        [Fact]
        public void Berme_VersatzUmBreite()
        {
            CL_melbeVik_BoeschParameter clParam = Parameter(2.0, 10.0, true);
            clParam.m_dNiveau = 10.0;
            clParam.m_dBreite = 5.0;
            PolyLine3D clBerme = null, clPoly = null;

            Assert.True(CL_melbeVik_Boeschung.Create_Berme(Linie(10, 10), clParam, ref clBerme, ref clPoly));
            Assert.Equal(5, clBerme.Count);
            for (int i = 0; i < 5; i++) PunktGleich(45, 30 + 10 * i, 10, clBerme[i]);

            clParam.m_dStep = 0.0;
            clParam.m_bDoLinksVomPolygon = false;
            Assert.True(CL_melbeVik_Boeschung.Create_Berme(Quadrat(), clParam, ref clBerme, ref clPoly));
            Assert.Equal(900.0, Flaeche(clBerme), 6);
            Assert.All(clBerme, p => Assert.Equal(10.0, p.Z));
        }

        // Job 30 Create_PolyOfCutView: die Schnittlinie quer zur Blickrichtung (Nord) durch den Bezugspunkt schneidet beide Linienzüge
        // -> true und die Linie der beiden Schnittpunkte mit ihren Höhen; liegt der zweite außerhalb der 100 m, false.
        [Fact]
        public void CutView_SchnittBeiderLinienzuege()
        {
            PolyLine3D clPoly1 = new PolyLine3D { new Point3D(0, -50, 0), new Point3D(0, 50, 10) };
            PolyLine3D clPoly2 = new PolyLine3D { new Point3D(10, -50, 5), new Point3D(10, 50, 15) };
            PolyLine3D clFern = new PolyLine3D { new Point3D(500, -50, 5), new Point3D(500, 50, 5) };
            PolyLine3D clNeu = null;

            Assert.True(CL_melbeVik_CutAndFill.Create_PolyOfCutView(clPoly1, clPoly2, 0.0, 0.0, new Point3D(5, 0, 0), ref clNeu));
            Assert.Equal(2, clNeu.Count);
            Assert.True(clNeu[0].IDENT_3D(new Point3D(0, 0, 5)) && clNeu[1].IDENT_3D(new Point3D(10, 0, 10)));
            Assert.False(CL_melbeVik_CutAndFill.Create_PolyOfCutView(clPoly1, clFern, 0.0, 0.0, new Point3D(5, 0, 0), ref clNeu));
            Assert.False(CL_melbeVik_CutAndFill.Create_PolyOfCutView(clPoly1, clPoly2, 0.0, 100.0, new Point3D(5, 0, 0), ref clNeu));
        }
    }
}
