using System;
using System.IO;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Dynamisches DGM (Job 28): eine Straße (links/Mitte/rechts) wird Station für Station in das Gelände eingeschnitten.
    // gelaende.koo: Raster 0..100 (Abstand 25), waagerecht Z = 10. Straße entlang Y = 50 (Breite 10) bei X = 20, 40, 60 auf Z = 8,
    // bei X = 80 auf Z = 12: der Einschnitt endet dort, wo die Gradiente 60 -> 80 das Gelände trifft (X = 70, Z = 10).
    public class Test_DynDGM
    {
        private static readonly double[] m_vX = { 20, 40, 60, 80 };
        private static readonly double[] m_vZ = { 8, 8, 8, 12 };

        private static CL_melbeVik NeuesDgm(string csKoo)
        {
            return TestHelfer.Dgm(TestHelfer.Kopie("edit/" + csKoo));
        }

        // Straßenpunkte wie ein aufrufendes Programm nacheinander übergeben; Ergebnisse je Station
        private static DGM_Result[] Strasse(CL_melbeVik clDgm, double[] vZ)
        {
            DGM_Result[] vErg = new DGM_Result[m_vX.Length];
            for (int i = 0; i < m_vX.Length; i++)
                vErg[i] = clDgm.DynDGM_Add_Points(new Point3D(m_vX[i], 55, vZ[i]), new Point3D(m_vX[i], 50, vZ[i]),
                                                  new Point3D(m_vX[i], 45, vZ[i]), false, false);
            return vErg;
        }

        private static double Hoehe(CL_melbeVik clDgm, double dX, double dY)
        {
            Point3D clPkt = new Point3D(dX, dY, 0.0);
            int nTri = -1;
            Assert.True(clDgm.InterpolPktHoehe(clPkt, ref nTri));
            return clPkt.Z;
        }

        private static double HoeheRaster(CL_melbeVik clDgm, double dX, double dY)
        {
            Point3D clPkt = new Point3D(dX, dY, 0.0);
            Assert.True(clDgm.DynDGM_InterpolPktHoehe(clPkt));
            return clPkt.Z;
        }

        // Using_DGM: nach der vierten Station ist die Sequenz fertig, das DGM ist auf Straßenhöhe abgesenkt und als DG1 gespeichert
        [Fact]
        public void DynDGM_UsingDGM_SchneidetStrasseEinUndSpeichertDg1()
        {
            CL_melbeVik clDgm = NeuesDgm("gelaende.koo");
            Assert.Equal(DGM_Result.OK, clDgm.DynDGM_Init(false, false, false, eDynDGM_Algorithmus.Using_DGM));

            DGM_Result[] vErg = Strasse(clDgm, m_vZ);

            Assert.Equal(new[] { DGM_Result.ERR_DynDGM_FindStartOfSequence, DGM_Result.ERR_DynDGM_FindEndOfSequence,
                                 DGM_Result.ERR_DynDGM_FindEndOfSequence, DGM_Result.OK }, vErg);
            Assert.True(clDgm.IsDynDGM);
            Assert.Equal(8.0, Hoehe(clDgm, 50, 50), 6);
            Assert.Equal(8.0, Hoehe(clDgm, 30, 52), 6);
            Assert.Equal(10.0, Hoehe(clDgm, 70, 50), 6);
            Assert.Equal(10.0, Hoehe(clDgm, 50, 70), 6);
            Assert.True(File.Exists(clDgm.FileName_Dg1));

            CL_melbeVik clGeladen = new CL_melbeVik(clDgm.Application);
            Assert.True(clGeladen.LoadKomplett(clDgm.FileName_Dg1, true));
            Assert.True(clGeladen.IsDynDGM);
            Assert.Equal(8.0, Hoehe(clGeladen, 50, 50), 6);

            // kann die DG1 nicht geschrieben werden (Ordner fehlt), meldet die letzte Station das statt OK
            CL_melbeVik clOhneOrdner = NeuesDgm("gelaende.koo");
            clOhneOrdner.FileName_Pkt = Path.Combine(Path.GetDirectoryName(clOhneOrdner.FileName_Pkt), "fehlt", "gelaende.koo");
            Assert.Equal(DGM_Result.OK, clOhneOrdner.DynDGM_Init(false, false, false, eDynDGM_Algorithmus.Using_DGM));
            Assert.Equal(DGM_Result.ERR_WritingFile, Strasse(clOhneOrdner, m_vZ)[3]);
        }

        // Using_Grid2D: Raster 5 m aus dem DGM, Einschnitt in den Rasterhöhen, .dg4x geschrieben; ein neues Objekt lädt die .dg4x
        // und macht daraus ein DGM (21 x 21 Knoten, 800 Dreiecke)
        [Fact]
        public void DynDGM_UsingGrid2D_Dg4xSchreibenLadenUndInDgmWandeln()
        {
            CL_melbeVik clDgm = NeuesDgm("gelaende.koo");
            Assert.Equal(DGM_Result.OK, clDgm.DynDGM_Init(false, false, false, eDynDGM_Algorithmus.Using_Grid2D, 5.0));
            Assert.Equal(10.0, HoeheRaster(clDgm, 50, 50), 6);

            DGM_Result[] vErg = Strasse(clDgm, m_vZ);

            Assert.Equal(DGM_Result.OK, vErg[3]);
            Assert.Equal(8.0, HoeheRaster(clDgm, 50, 50), 6);
            Assert.Equal(8.0, HoeheRaster(clDgm, 30, 50), 6);
            Assert.Equal(10.0, HoeheRaster(clDgm, 50, 70), 6);
            Assert.True(File.Exists(clDgm.FileName_Dg4x));

            CL_melbeVik clNeu = new CL_melbeVik(clDgm.Application);
            clNeu.FileName_Pkt = clDgm.FileName_Pkt;
            Assert.True(clNeu.Load_Dg4xFile());
            Assert.Equal(eDynDGM_Algorithmus.Using_Grid2D, clNeu.DynDGM_Algorithmus);
            Assert.Equal(DGM_Result.OK, clNeu.DynDGM_ConvertDg4xToDg1());

            double dGrund, dOber;
            clNeu.Flaechen(out dGrund, out dOber);
            Assert.Equal(21 * 21, clNeu.Punkte.Count);
            Assert.Equal(2 * 20 * 20, clNeu.Dreiecke.Count);
            Assert.Equal(10000.0, dGrund, 6);
            Assert.Equal(8.0, Hoehe(clNeu, 50, 50), 6);
            Assert.Equal(10.0, Hoehe(clNeu, 50, 70), 6);
        }

        // Regeln: eine Straße über dem Gelände (Auftrag) beginnt keine Sequenz und ändert nichts; ohne Raster keine Umwandlung,
        // ohne .dg4x kein Laden
        [Fact]
        public void DynDGM_StrasseUeberGelaende_und_FalscherAlgorithmus()
        {
            CL_melbeVik clDgm = NeuesDgm("gelaende.koo");
            Assert.Equal(DGM_Result.OK, clDgm.DynDGM_Init(false, false, false, eDynDGM_Algorithmus.Using_DGM));

            DGM_Result[] vErg = Strasse(clDgm, new double[] { 12, 12, 12, 12 });

            Assert.All(vErg, e => Assert.Equal(DGM_Result.ERR_DynDGM_FindStartOfSequence, e));
            Assert.Equal(25, clDgm.Punkte.Count);
            Assert.Equal(10.0, Hoehe(clDgm, 50, 50), 6);
            Assert.False(File.Exists(clDgm.FileName_Dg1));

            Assert.Equal(DGM_Result.ERR_DynDGM_IsNotUsing_Grid2D, clDgm.DynDGM_ConvertDg4xToDg1());
            Assert.False(clDgm.Load_Dg4xFile());
            Assert.Equal(25, clDgm.Punkte.Count);
        }
    }
}
