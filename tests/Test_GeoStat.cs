/*
 * Exercises the GeoStat height computation end to end. Each test writes a 4 x 3 grid of known
 * points and five target points into a fresh folder, loads both, sets correlation or trend
 * parameters and runs one of the calculation entry points. Results are checked against the
 * generating surface, against the written result files and against each other, for example a trend
 * saved by one object and loaded by another. The correlation test builds a 20 x 20 random field
 * with a known covariance and checks that parameter fitting moves toward it, and the last test
 * feeds inputs that must make the calculation fail.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Job 32: Hoehen neuer Punkte aus bekannten Punkten (GeoStat), mit Trendflaeche
    public class Test_GeoStat
    {
        static readonly CultureInfo ci = CultureInfo.InvariantCulture;

        // glatte Flaeche der bekannten Punkte, unabhaengig von y
        static double Flaeche(double x, double y)
        {
            // At the grid columns x = 1000, 1100, 1200, 1300 this gives 71, 72, 75 and 80, so the
            // known heights span 71..80; G3 at x = 1240 gives 50 + 24.8 + 1.96 = 76.76.
            return 50.0 + 0.02 * x + 0.0001 * (x - 1100.0) * (x - 1100.0);
        }

        // zu berechnende Punkte; G5 liegt auf dem bekannten Punkt 6
        static readonly double[,] vdGes = { { 1050.5, 2050.25 }, { 1150.0, 2120.0 }, { 1240.0, 2170.5 }, { 1120.0, 2030.0 }, { 1100.0, 2100.0 } };

        // 4 x 3 bekannte Punkte im Abstand 100 m (Nr X Y Z), zu berechnende Punkte (Nr X Y 0), je mit Leerzeile am Ende
        static CL_melbeVik_GeoStat NeuerJob(string csDir, Func<double, double, double> fZ)
        {
            using (StreamWriter w = new StreamWriter(Path.Combine(csDir, "Pkt.koo")))
            {
                int n = 0;
                // Rows run from y = 2000 northward and points are numbered along each row, so
                // number 6 is (1100, 2100), the point G5 coincides with; the 100.0 steps add up
                // exactly, giving 3 rows of 4.
                for (double y = 2000.0; y <= 2200.0; y += 100.0)
                    for (double x = 1000.0; x <= 1300.0; x += 100.0)
                        w.WriteLine(string.Format(ci, "{0} {1:F3} {2:F3} {3:F4}", ++n, x, y, fZ(x, y)));
                w.WriteLine();
            }
            using (StreamWriter w = new StreamWriter(Path.Combine(csDir, "Ges.koo")))
            {
                for (int i = 0; i < vdGes.GetLength(0); i++)
                    w.WriteLine(string.Format(ci, "G{0}\t{1:F3}\t{2:F3}\t0.000", i + 1, vdGes[i, 0], vdGes[i, 1]));
                w.WriteLine();
            }

            CL_melbeVik_GeoStat clGeo = new CL_melbeVik_GeoStat(TestHelfer.NeueApp(csDir));
            clGeo.FileName_Pkt = Path.Combine(csDir, "Pkt.koo");
            clGeo.FileName_GesPkt = Path.Combine(csDir, "Ges.koo");
            // Both reads have to succeed before the object is returned, so every caller starts
            // with 12 known and 5 target points loaded.
            Assert.True(clGeo.PunkteLesen());
            Assert.True(clGeo.GesPunkteLesen());
            return clGeo;
        }

        // Gauss-Korrelation, Reichweite 1000 m: alle Verfahren liegen dicht an der Flaeche
        static void Gauss(CL_melbeVik_GeoStat clGeo, int nVerf)
        {
            clGeo.Parameter.m_nVerf = nVerf;
            clGeo.Parameter.m_vnAcft[0] = 2;
            // Equal maximum and minimum range give the same range in every direction;
            // AnisotropeReichweiten lowers the minimum to make them differ.
            clGeo.Parameter.m_vdRwMax[0] = 1000.0;
            clGeo.Parameter.m_vdRwMin[0] = 1000.0;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void Job_HoehenInterpolieren(int nVerf)
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_GeoStat clGeo = NeuerJob(csDir, Flaeche);
            Gauss(clGeo, nVerf);

            // Besides the Z values in GesPunkte, this run leaves Ges.clc beside the target file,
            // which is read back below; CreateKooGesDatei then writes the named result file.
            Assert.True(clGeo.BvMuS_Calculate(true));
            Assert.True(clGeo.GeoStatus_CalculationOk);
            string csKoo = Path.Combine(csDir, "Erg.koo");
            Assert.True(clGeo.CreateKooGesDatei(csKoo));

            string[] vcsClc = File.ReadAllLines(Path.Combine(csDir, "Ges.clc"));
            string[] vcsKoo = File.ReadAllLines(csKoo);
            // Neither file ends with a blank line: exactly one line per target point, in input
            // order, as the G-number checks below confirm.
            Assert.Equal(5, vcsClc.Length);
            Assert.Equal(5, vcsKoo.Length);
            for (int i = 0; i < 5; i++)
            {
                double dZ = clGeo.GesPunkte[i].Koordinaten.Z;
                Assert.Equal(vdGes[i, 0], clGeo.GesPunkte[i].Koordinaten.X, 9);
                Assert.Equal(vdGes[i, 1], clGeo.GesPunkte[i].Koordinaten.Y, 9);
                // Flaeche ignores y, so passing 0 gives the surface height under the target; 5 cm
                // either side is the accepted deviation.
                Assert.InRange(dZ, Flaeche(vdGes[i, 0], 0) - 0.05, Flaeche(vdGes[i, 0], 0) + 0.05);

                string[] p = vcsKoo[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("G" + (i + 1), p[0]);
                // The result file reproduces GesPunkte to 9 decimals, while Ges.clc is compared
                // only to 3, so its Z column carries fewer digits.
                Assert.Equal(dZ, double.Parse(p[3], ci), 9);
                p = vcsClc[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("G" + (i + 1), p[0]);
                Assert.Equal(dZ, double.Parse(p[3], ci), 3);
            }
            // G5 = Punkt 6: Z des bekannten Punktes
            Assert.Equal(Flaeche(1100.0, 0), clGeo.GesPunkte[4].Koordinaten.Z, 9);

            // Übergabe der berechneten Punkte in eine neue, leere Punktliste
            CL_melbeVik_Punkte clErg = new CL_melbeVik_Punkte();
            // The computed points go into the empty list, so index 4 there is again G5.
            Assert.True(clGeo.ExportGesPkt(clErg));
            Assert.Equal(5, clErg.Count);
            Assert.Equal(clGeo.GesPunkte[4].Koordinaten.Z, clErg[4].Koordinaten.Z, 9);
            // mit Begrenzung nach oben
            clErg = new CL_melbeVik_Punkte();
            // The last argument caps Z at 75: G3, near 76.76 on the surface, comes out as exactly
            // 75, while G1, near 71.26, keeps its computed height; index 2 still holds G3, so the
            // order is kept.
            Assert.True(clGeo.ExportGesPkt(clErg, false, true, 0.0, 75.0));
            Assert.Equal(75.0, clErg[2].Koordinaten.Z);
            Assert.Equal(clGeo.GesPunkte[0].Koordinaten.Z, clErg[0].Koordinaten.Z, 9);
        }

        // ab 20 zu berechnenden Punkten werden die Höhen der Simulation (Verfahren 1) transformiert und wieder
        // zurücktransformiert: die Ergebnisse liegen im Bereich der bekannten Höhen (71..80)
        [Fact]
        public void Simulation_MitTransformation()
        {
            // The 20 added points run from (1020, 2020) to (1267, 2153) in steps of (13, 7), all
            // inside the known grid, bringing the target count to 25, past the threshold of 20.
            CL_melbeVik_GeoStat clGeo = NeuerJob(TestHelfer.NeuerOrdner(), Flaeche);
            for (int i = 0; i < 20; i++)
                Assert.True(clGeo.AddGesPunkt(new aldenor.GEO.Point3D(1020.0 + 13.0 * i, 2020.0 + 7.0 * i, 0.0), "S" + (i + 1)));
            Gauss(clGeo, 1);

            Assert.True(clGeo.BvMuS_Calculate(false));
            // The band 65..86 allows 6 m on either side of the known heights 71..80.
            for (int i = 0; i < clGeo.GesPunkte.Count; i++)
                Assert.InRange(clGeo.GesPunkte[i].Koordinaten.Z, 65.0, 86.0);
        }

        // Trend 1. Ordnung der Flaeche: z = 40 + 0.03 x (Ausgleich von 0.0001 (x-1100)^2 ueber x = 1000..1300)
        [Fact]
        public void Trend_BerechnenSpeichernLaden()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_GeoStat clGeo = NeuerJob(csDir, Flaeche);

            // The least-squares line through the quadratic term's values 1, 0, 1, 4 at x =
            // 1000..1300 has slope 500 / 50000 = 0.01 through (1150, 1.5); added to 50 + 0.02 x
            // this gives 40 + 0.03 x, with m_vdA[1] the y and m_vdA[2] the x coefficient.
            Assert.True(clGeo.Trend_Sch());
            Assert.Equal(896, clGeo.Trend.m_nMaske);
            Assert.Equal(1, clGeo.Trend.m_nOrdnung);
            Assert.Equal(40.0, clGeo.Trend.m_vdA[0], 6);
            Assert.Equal(0.0, clGeo.Trend.m_vdA[1], 9);
            Assert.Equal(0.03, clGeo.Trend.m_vdA[2], 9);

            // y ohne Einfluss: die Optimierung laesst a1 fort
            clGeo.Trend.m_dAlpha = 5.0;
            Assert.True(clGeo.Trend_Opti());
            // 896 = 512 + 256 + 128 and 640 = 512 + 128, so the optimization clears exactly the
            // bit of value 256 while setting a1 to zero.
            Assert.Equal(640, clGeo.Trend.m_nMaske);
            Assert.Equal(0.0, clGeo.Trend.m_vdA[1]);
            // Trend_Opti leaves a 100-byte file with the extension .trd beside the known-point
            // file, which Trend_Load reads.
            Assert.Equal(100, new FileInfo(Path.Combine(csDir, "Pkt.trd")).Length);

            // Rewriting the same folder keeps Pkt.trd, so the second object finds the trend the
            // first one saved.
            CL_melbeVik_GeoStat clGeo2 = NeuerJob(csDir, Flaeche);
            Assert.True(clGeo2.Trend_Load());
            Assert.Equal(640, clGeo2.Trend.m_nMaske);
            Assert.Equal(1, clGeo2.Trend.m_nOrdnung);
            Assert.Equal(5.0, clGeo2.Trend.m_dAlpha);
            // The coefficients are compared without a precision: storing and loading must
            // reproduce all ten values exactly.
            for (int i = 0; i < 10; i++)
                Assert.Equal(clGeo.Trend.m_vdA[i], clGeo2.Trend.m_vdA[i]);

            // Rechnen mit dem geladenen Trend
            clGeo2.Parameter.m_nVerf = 2;
            // No Gauss parameters are set on this object, and results are accepted within 0.5 of
            // the surface instead of 0.05.
            Assert.True(clGeo2.Calculate(false));
            double[] vdZ = new double[5];
            for (int i = 0; i < 5; i++)
            {
                vdZ[i] = clGeo2.GesPunkte[i].Koordinaten.Z;
                Assert.InRange(vdZ[i], Flaeche(vdGes[i, 0], 0) - 0.5, Flaeche(vdGes[i, 0], 0) + 0.5);
            }
            // mit Mittel und Streuung vorweg bleibt der Trend in Kraft
            Assert.True(clGeo2.BvMuS_Calculate(false));
            // BvMuS_Calculate has to reproduce the previous heights to 9 decimals, so it keeps the
            // loaded trend rather than replacing it.
            for (int i = 0; i < 5; i++)
                Assert.Equal(vdZ[i], clGeo2.GesPunkte[i].Koordinaten.Z, 9);

            // ohne Trenddatei und mit zu kurzer Trenddatei: kein Trend
            CL_melbeVik_GeoStat clGeo3 = NeuerJob(TestHelfer.NeuerOrdner(), Flaeche);
            // A fresh folder has no Pkt.trd, so loading fails; a 20-byte file, shorter than the
            // 100 bytes written above, fails as well.
            Assert.False(clGeo3.Trend_Load());
            File.WriteAllBytes(Path.ChangeExtension(clGeo3.FileName_Pkt, ".trd"), new byte[20]);
            Assert.False(clGeo3.Trend_Load());

            // Ebene in x und y (Rauschen unter 1 cm): der volle Trend ist der beste
            csDir = TestHelfer.NeuerOrdner();
            // The sine term stays within 0.005 of the plane 100 + 0.02 x + 0.01 y, so the fitted
            // coefficients are checked in narrow bands around 100, 0.01 and 0.02.
            Func<double, double, double> fEbene = (x, y) => 100.0 + 0.02 * x + 0.01 * y + 0.005 * Math.Sin(x + 3.0 * y);
            clGeo = NeuerJob(csDir, fEbene);
            Assert.True(clGeo.Trend_Sch());
            Assert.True(clGeo.Trend_Opti());
            // With a real y slope, Trend_Opti keeps the full mask 896.
            Assert.Equal(896, clGeo.Trend.m_nMaske);
            Assert.InRange(clGeo.Trend.m_vdA[0], 99.9, 100.1);
            Assert.InRange(clGeo.Trend.m_vdA[1], 0.00995, 0.01005);
            Assert.InRange(clGeo.Trend.m_vdA[2], 0.01995, 0.02005);
            clGeo2 = NeuerJob(csDir, fEbene);
            Assert.True(clGeo2.Trend_Load());
            for (int i = 0; i < 10; i++)
                Assert.Equal(clGeo.Trend.m_vdA[i], clGeo2.Trend.m_vdA[i]);
        }

        // GEO_Korr: 20 x 20 Punkte im Abstand 10 m mit Exponential-Korrelation, Reichweite 60 m in x, 15 m in y
        // (z = 100 + L n, C = L L^T)
        [Fact]
        public void Korrelation_ParameterBestimmen()
        {
            string csDir = TestHelfer.NeuerOrdner();
            int n = 400, i, j, k;
            double[] x = new double[n], y = new double[n], z = new double[n], vdN = new double[n];
            double[,] L = new double[n, n];
            Random r = new Random(7);
            // Index i is row i / 20 and column i % 20, so x and y each run from 0 to 190 in 10 m
            // steps.
            for (i = 0; i < n; i++)
            {
                x[i] = 10.0 * (i % 20);
                y[i] = 10.0 * (i / 20);
                // Box-Muller gives one standard normal value per point; the fixed seed 7 makes the
                // field, and so the fitted parameters, the same on every run.
                vdN[i] = Math.Sqrt(-2.0 * Math.Log(1.0 - r.NextDouble())) * Math.Cos(2.0 * Math.PI * r.NextDouble());
                for (j = 0; j <= i; j++)
                {
                    // Covariance for ranges 60 m in x (3600 = 60²) and 15 m in y (225 = 15²); for
                    // dx = 60, dy = 0 it is exp(-1) ≈ 0.368.
                    double d = Math.Exp(-Math.Sqrt((x[i] - x[j]) * (x[i] - x[j]) / 3600.0 + (y[i] - y[j]) * (y[i] - y[j]) / 225.0));
                    // Cholesky row by row: row i needs only rows j ≤ i, which earlier iterations
                    // have already filled, so L is built in the same loop as the coordinates.
                    for (k = 0; k < j; k++) d -= L[i, k] * L[j, k];
                    L[i, j] = (i == j) ? Math.Sqrt(d) : d / L[j, j];
                }
            }
            using (StreamWriter w = new StreamWriter(Path.Combine(csDir, "Pkt.koo")))
                for (i = 0; i < n; i++)
                {
                    // The for-initializer sets z[i] to 100 before adding row i of L times the
                    // normals, so every z has mean 100 and covariance L L^T.
                    for (z[i] = 100.0, j = 0; j <= i; j++) z[i] += L[i, j] * vdN[j];
                    w.WriteLine(string.Format(ci, "{0} {1:F3} {2:F3} {3:F6}", i + 1, x[i], y[i], z[i]));
                }
            // A single target at (95, 95), the centre of the grid, midway between four known
            // points.
            File.WriteAllText(Path.Combine(csDir, "Ges.koo"), "G1 95.0 95.0 0.0\n");

            // Korrelation der Paare je Klasse (Abstand / 10 m gerundet, 1..9) gegen die Exponentialfunktion
            Func<CL_melbeVik_GeoStatPARAMETER, double> fQSumme = ps =>
            {
                double[,] s = new double[10, 6];
                for (int i1 = 0; i1 < n - 1; i1++)
                    for (int i2 = i1 + 1; i2 < n; i2++)
                    {
                        // Pairs are classed by their distance divided by 10 m and rounded; only
                        // classes 1..9 count, that is distances from 5 m to just under 95 m.
                        int c = (int)(Math.Sqrt((x[i1] - x[i2]) * (x[i1] - x[i2]) + (y[i1] - y[i2]) * (y[i1] - y[i2])) / 10.0 + 0.5);
                        if (c < 1 || c > 9) continue;
                        s[c, 0]++; s[c, 1] += z[i1]; s[c, 2] += z[i2];
                        s[c, 3] += z[i1] * z[i1]; s[c, 4] += z[i2] * z[i2]; s[c, 5] += z[i1] * z[i2];
                    }
                double q = 0;
                for (int c = 1; c < 10; c++)
                {
                    // Pearson correlation of the pairs in class c, from count, sums, sums of
                    // squares and cross products.
                    double dRho = (s[c, 5] - s[c, 1] * s[c, 2] / s[c, 0])
                        / Math.Sqrt((s[c, 3] - s[c, 1] * s[c, 1] / s[c, 0]) * (s[c, 4] - s[c, 2] * s[c, 2] / s[c, 0]));
                    // m_vdAcfa[0] is taken as a percentage: 100 with a range of 60 gives exp(-1) ≈
                    // 0.368 in class 6.
                    double dTheo = ps.m_vdAcfa[0] / 100.0 * Math.Exp(-10.0 * c / ps.m_vdRwMax[0]);
                    q += (dRho - dTheo) * (dRho - dTheo);
                }
                return q;
            };

            CL_melbeVik_GeoStat clGeo = new CL_melbeVik_GeoStat(TestHelfer.NeueApp(csDir));
            clGeo.FileName_Pkt = Path.Combine(csDir, "Pkt.koo");
            clGeo.FileName_GesPkt = Path.Combine(csDir, "Ges.koo");
            Assert.True(clGeo.PunkteLesen());
            Assert.True(clGeo.GesPunkteLesen());
            // Score of the parameters before fitting; the fitted parameters have to beat it.
            double dVorher = fQSumme(clGeo.Parameter);

            // This first fit yields a single range: the maximum moves away from 100 and equals the
            // minimum, and a file with the extension k_korr_log is written beside the points.
            Assert.Equal(1, clGeo.GEO_Korr(2, false, false, false, 10, 10, 10.0, 0.0));
            Assert.True(File.Exists(Path.Combine(csDir, "Pkt.k_korr_log")));
            Assert.NotEqual(100.0, clGeo.Parameter.m_vdRwMax[0]);
            Assert.Equal(clGeo.Parameter.m_vdRwMax[0], clGeo.Parameter.m_vdRwMin[0]);
            Assert.True(fQSumme(clGeo.Parameter) < dVorher);

            // Klassen nach Richtung: groesste Reichweite in x-Richtung (100 gon)
            Assert.Equal(1, clGeo.GEO_Korr(5, false, false, false, 10, 10, 10.0, 0.0));
            // The generating ranges differ by a factor of 4 (60 to 15); the check asks only for
            // more than 1.5, with the direction within 25 gon of 100 gon, the x axis.
            Assert.True(clGeo.Parameter.m_vdRwMax[0] > 1.5 * clGeo.Parameter.m_vdRwMin[0]);
            Assert.InRange(clGeo.Parameter.m_vdRwRi[0], 75.0, 125.0);

            Assert.True(clGeo.Calculate(false));
            // The centre value has to lie within 3 of the field mean 100.
            Assert.InRange(clGeo.GesPunkte[0].Koordinaten.Z, 97.0, 103.0);
        }

        // anisotrope Reichweiten, lange Achse nach Norden: Paare mit gleicher Y-Koordinate liegen quer dazu,
        // wie Paare, deren Y um Bruchteile eines Millimeters abweicht
        [Fact]
        public void AnisotropeReichweiten_PaareGleicherY()
        {
            double[] vdZ = new double[5];
            // Pass 0 records the heights on the unchanged grid; pass 1 shifts Y by 0, 0.1, 0.2 and
            // 0.3 mm (i % 4 is the column), so no two points in a row share the same Y.
            for (int k = 0; k < 2; k++)
            {
                CL_melbeVik_GeoStat clGeo = NeuerJob(TestHelfer.NeuerOrdner(), Flaeche);
                for (int i = 0; i < clGeo.Punkte.Count; i++)
                    clGeo.Punkte[i].Koordinaten.Y += k * 0.0001 * (i % 4);
                Gauss(clGeo, 2);
                // A minimum range of 100 against a maximum of 1000 makes the correlation
                // anisotropic.
                clGeo.Parameter.m_vdRwMin[0] = 100.0;
                Assert.True(clGeo.Calculate(false));
                for (int i = 0; i < 5; i++)
                {
                    // Pass 1 has to agree with pass 0 to 3 decimals.
                    if (k == 0) vdZ[i] = clGeo.GesPunkte[i].Koordinaten.Z;
                    else Assert.Equal(vdZ[i], clGeo.GesPunkte[i].Koordinaten.Z, 3);
                }
            }
        }

        [Fact]
        public void Fehlerfaelle()
        {
            // unbekanntes Verfahren
            CL_melbeVik_GeoStat clGeo = NeuerJob(TestHelfer.NeuerOrdner(), Flaeche);
            // 4 lies outside the methods 1..3 used above, and Calculate rejects it.
            clGeo.Parameter.m_nVerf = 4;
            Assert.False(clGeo.Calculate(false));

            // alle Hoehen gleich: keine Streuung
            clGeo = NeuerJob(TestHelfer.NeuerOrdner(), (x, y) => 100.0);
            // Constant heights have no spread, so Calculate fails and the status flag stays false.
            Assert.False(clGeo.Calculate(false));
            Assert.False(clGeo.GeoStatus_CalculationOk);

            // bekannter Punkt doppelt
            clGeo = NeuerJob(TestHelfer.NeuerOrdner(), Flaeche);
            // Number 13 is new, but the point lies 5 mm from point 1 at (1000, 2000) with another
            // height (60 against 71), and Calculate refuses it.
            clGeo.AddPunkt(new aldenor.GEO.Point3D(1000.005, 2000.0, 60.0), "13");
            Assert.False(clGeo.Calculate(false));

            // kein bekannter Punkt im Suchradius: nur G5 (auf Punkt 6) gilt als berechnet
            string csDir = TestHelfer.NeuerOrdner();
            clGeo = NeuerJob(csDir, Flaeche);
            clGeo.Parameter.m_nVerf = 3;
            // A 1 m radius reaches no known point from G1..G4, whose nearest known points are at
            // least 36 m away, while G5 coincides with point 6; Calculate still returns true.
            clGeo.Parameter.m_dSrad = 1.0;
            Assert.True(clGeo.Calculate(false));
            Assert.True(clGeo.CreateKooGesDatei(Path.Combine(csDir, "Erg.koo")));
            // The result file then holds a single line, that of G5.
            Assert.StartsWith("G5 ", Assert.Single(File.ReadAllLines(Path.Combine(csDir, "Erg.koo"))));

            // Trendoptimierung ohne Ordnung
            clGeo.Trend.m_nOrdnung = 0;
            // Trend_Opti returns false for order 0.
            Assert.False(clGeo.Trend_Opti());
        }
    }
}
