/*
 * Tests multiquadric interpolation on nine points lying on a known plane. Points are read,
 * coefficients are computed with parameter 0.6, and the interpolated heights are compared with the
 * plane. The MTQ file is then saved and loaded, and a grid file is written. Other tests show that
 * a duplicated point makes the system singular until duplicates are removed, and that loading
 * fails on files the loader rejects.
 */
using System.IO;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Multiquadratische Interpolation (CL_melbeVik_MULTIQUADRIC): Punkte lesen, Koeffizienten rechnen,
    // interpolieren, MTQ speichern/laden, Rasterdatei schreiben.
    // Daten: misc/ebene.koo, 3 x 3 Punkte (Abstand 10) auf der Ebene Z = 100 + 0.1 X + 0.05 Y, am Ende eine Leerzeile.
    public class Test_Multiquadric
    {
        /// <summary>
        /// Reference plane, e.g. (10,10) gives 100 + 1 + 0.5 = 101.5 and (20,20) gives 103.
        /// </summary>
        private static double Ebene(double dX, double dY) { return 100.0 + 0.1 * dX + 0.05 * dY; }

        /// <summary>
        /// Only copies the data and sets the point file name; each test decides whether to read the
        /// points or load an MTQ file.
        /// </summary>
        private static CL_melbeVik_MULTIQUADRIC NeueMtq(string csDir, out CL_melbeVik_App clApp)
        {
            clApp = TestHelfer.NeueApp(csDir);
            File.Copy(TestHelfer.Daten("misc/ebene.koo"), Path.Combine(csDir, "ebene.koo"));
            CL_melbeVik_MULTIQUADRIC clMtq = new CL_melbeVik_MULTIQUADRIC(clApp);
            clMtq.FileName_Pkt = Path.Combine(csDir, "ebene.koo");
            return clMtq;
        }

        [Fact]
        public void Ebene_Berechnen_SpeichernLadenUndRasterdatei()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_MULTIQUADRIC clMtq = NeueMtq(csDir, out CL_melbeVik_App clApp);
            Assert.True(clMtq.PunkteLesen());
            Assert.Equal(9, clMtq.CountPoints);
            // Berechnen returns 0 on success; the duplicate-point test expects a nonzero result.
            Assert.Equal(0, clMtq.Berechnen(0.6));

            // Stützpunkte exakt, nahe am mittleren Stützpunkt die Ebenenhöhe
            Assert.Equal(103.0, clMtq.Interpolieren(new Point3D(20.0, 20.0, 0.0)), 6);
            Assert.Equal(101.5, clMtq.Interpolieren(new Point3D(10.0, 10.0, 0.0)), 6);
            Assert.InRange(clMtq.Interpolieren(new Point3D(10.5, 10.5, 0.0)), Ebene(10.5, 10.5) - 0.05, Ebene(10.5, 10.5) + 0.05);
            Assert.InRange(clMtq.Interpolieren(new Point3D(11.0, 10.0, 0.0)), Ebene(11.0, 10.0) - 0.05, Ebene(11.0, 10.0) + 0.05);

            // speichern (ebene.mtq) und in ein neues Objekt laden: gleiche Werte
            Assert.True(clMtq.Save());
            CL_melbeVik_MULTIQUADRIC clGeladen = new CL_melbeVik_MULTIQUADRIC(clApp);
            clGeladen.FileName_Pkt = Path.Combine(csDir, "ebene.koo");
            // The new object finds the saved file through the same point file name.
            Assert.True(clGeladen.Load());
            Assert.Equal(9, clGeladen.CountPoints);
            // Equal to 9 decimals, so the coefficients survive the save/load round trip.
            Assert.Equal(clMtq.Interpolieren(new Point3D(10.5, 10.5, 0.0)), clGeladen.Interpolieren(new Point3D(10.5, 10.5, 0.0)), 9);

            // Raster 0..20 in 10er Schritten (Knoten = Stützpunkte): 3 x 3 Zeilen "Pspalte/zeile ; X ; Y ; Z"
            aldenorGridNet clGrid = new aldenorGridNet();
            clGrid.Set_PointUL(0.0, 0.0, 0.0);
            clGrid.Set_PointOR(20.0, 20.0, 0.0);
            clGrid.Step_RX = 10.0;
            clGrid.Step_HY = 10.0;
            // Corners (0,0) and (20,20) with step 10 give 3 nodes per axis, 9 nodes in all.
            clGrid.ElementeErmitteln();
            string csRaster = Path.Combine(csDir, "raster.txt");
            Assert.True(clGeladen.CreateGridNetFile(clGrid, csRaster));
            string[] vcsZeilen = File.ReadAllLines(csRaster);
            Assert.Equal(9, vcsZeilen.Length);
            Assert.Equal("P0001/0001 ;           0.000 ;           0.000 ;    100.000", vcsZeilen[0]);
            Assert.Equal("P0002/0001 ;          10.000 ;           0.000 ;    101.000", vcsZeilen[1]);
            Assert.Equal("P0002/0002 ;          10.000 ;          10.000 ;    101.500", vcsZeilen[4]);
            Assert.Equal("P0001/0003 ;           0.000 ;          20.000 ;    101.000", vcsZeilen[6]);
            Assert.Equal("P0003/0003 ;          20.000 ;          20.000 ;    103.000", vcsZeilen[8]);
        }

        [Fact]
        public void DoppelterPunkt_MatrixSingulaer_BisDoppeltePunkteEntferntSind()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_MULTIQUADRIC clMtq = NeueMtq(csDir, out CL_melbeVik_App clApp);
            Assert.True(clMtq.PunkteLesen());
            // Duplicates the middle point (10,10) with the same height, which makes two identical
            // rows in the equation system.
            Assert.True(clMtq.AddPunkt("P10", new Point3D(10.0, 10.0, 101.5)));

            Assert.True(clMtq.OpenErrorDatei("MTQ"));
            Assert.NotEqual(0, clMtq.Berechnen(0.6));
            clMtq.CloseErrorDatei("MTQ");
            // The message about the singular matrix lands in ebene.dge in the test folder.
            Assert.Contains("singulär", File.ReadAllText(Path.Combine(csDir, "ebene.dge")));

            // With tolerance 0.1 the added point is found as identical, and deleting it brings the
            // count back to 9.
            Assert.True(clMtq.CheckIdentPkt(0.1));
            Assert.True(clMtq.DelDoppeltePunkte());
            Assert.Equal(9, clMtq.CountPoints);
            Assert.Equal(0, clMtq.Berechnen(0.6));
            Assert.Equal(101.5, clMtq.Interpolieren(new Point3D(10.0, 10.0, 0.0)), 6);
        }

        [Fact]
        public void Laden_FremdeDateiOderUnbekannteVersion_False()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_MULTIQUADRIC clMtq = NeueMtq(csDir, out CL_melbeVik_App clApp);
            string csMtq = Path.Combine(csDir, "ebene.mtq");

            // A point file copied under the MTQ name has the wrong content, so Load must fail.
            File.Copy(Path.Combine(csDir, "ebene.koo"), csMtq);
            Assert.False(clMtq.Load());

            using (BinaryWriter clWriter = new BinaryWriter(new FileStream(csMtq, FileMode.Create)))
            {
                // Writes raw chars without a length prefix, then a double and an Int32 zero; Load
                // must reject this and leave no points.
                clWriter.Write("CYNETO-MTQ V003.00\0".ToCharArray());
                clWriter.Write(0.6);
                clWriter.Write(0);
            }
            Assert.False(clMtq.Load());
            Assert.Equal(0, clMtq.CountPoints);
        }
    }
}
