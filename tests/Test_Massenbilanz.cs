/*
 * Tests the mass balance between two terrain models over the same 20 x 10 m rectangle. Dgm copies
 * each point file into a fresh folder, then loads and triangulates it. The old model is compared
 * with the new one, which fills a raster and writes report, REB and PDF files found through the
 * new model's FileName_ properties. The first test then reloads the written difference model and
 * checks that it yields the same volumes and areas. The expected numbers follow from the integrals
 * in the class comment.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Job 24: Massenbilanz zwischen zwei DGM über demselben Rechteck 20 x 10 m.
    // alt: eben in 10 m (mit Mittelpunkt), neu: Ebene z = 9.5 + 0.1 x; Differenz neu - alt = 0.1 x - 0.5, Nulllinie bei x = 5:
    //   Abtrag  = 10 * Integral 0..5  (0.5 - 0.1 x) dx =  12.5 m³ auf  50 m²
    //   Auftrag = 10 * Integral 5..20 (0.1 x - 0.5) dx = 112.5 m³ auf 150 m²
    // Oberfläche von neu: Grundfläche * sqrt(1 + 0.1²)
    public class Test_Massenbilanz
    {
        /// <summary>
        /// Surface factor of the tilted plane z = 9.5 + 0.1 x, sqrt(1 + 0.1²) ≈ 1.004988; the flat
        /// old model keeps factor 1.
        /// </summary>
        private static readonly double dNeigung = Math.Sqrt(1.01);

        /// <summary>
        /// Copies the test data into csDir so every file written next to the point file stays in
        /// the test folder; because of the &amp;&amp; the test fails if loading fails and
        /// triangulation is then not attempted.
        /// </summary>
        private static CL_melbeVik Dgm(CL_melbeVik_App clApp, string csDir, string csName)
        {
            string csKoo = Path.Combine(csDir, csName + ".koo");
            File.Copy(TestHelfer.Daten(Path.Combine("massen", csName + ".koo")), csKoo);
            CL_melbeVik clDgm = new CL_melbeVik(clApp);
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            Assert.True(clDgm.LoadAndPrepareData() && clDgm.DoTriangulation(false));
            return clDgm;
        }

        [Fact]
        public void Massenbilanz_mit_DG3_REB22_und_PDF()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            CL_melbeVik clAlt = Dgm(clApp, csDir, "alt");
            CL_melbeVik clNeu = Dgm(clApp, csDir, "neu");

            CL_melbeVik_Parameter_Massen clParam = new CL_melbeVik_Parameter_Massen();
            // A 10 x 10 m grid over the 20 x 10 m rectangle gives 2 x 1 cells, which are the
            // indices (0,0) and (1,0) checked below.
            clParam.DefineDefaultGrid(clAlt, clNeu, 10.0, 10.0);
            clParam.m_bCreateREB22 = true;
            CL_melbeVik_AufAbtragRaster clRaster = null;
            clAlt.Projektname = "Testprojekt";

            // Fill 112.5 m³ on 150 m² (x 5..20 times 10 m) and cut 12.5 m³ on 50 m² (x 0..5), as
            // in the class comment.
            Assert.True(clAlt.Massenbilanz(clNeu, clParam, ref clRaster, out double dAuf, out double dAb, out double dGrAuf, out double dGrAb));
            Assert.Equal(112.5, dAuf, 6);
            Assert.Equal(12.5, dAb, 6);
            Assert.Equal(150.0, dGrAuf, 6);
            Assert.Equal(50.0, dGrAb, 6);

            // Raster 2 x 1 Felder: links 12.5 Abtrag und 12.5 Auftrag (x 5..10), rechts 100 Auftrag
            Assert.Equal(12.5, clRaster.Abtrag(0, 0), 4);
            // Left cell fill is 10 * ∫5..10 (0.1x − 0.5) dx = 10 * (3.75 − 2.5) = 12.5; right cell
            // is 10 * ∫10..20 = 10 * (15 − 5) = 100; together 112.5.
            Assert.Equal(12.5, clRaster.Auftrag(0, 0), 4);
            Assert.Equal(0.0, clRaster.Abtrag(1, 0), 4);
            Assert.Equal(100.0, clRaster.Auftrag(1, 0), 4);

            string csDgr = File.ReadAllText(clNeu.FileName_Dgr);
            Assert.Contains("DGM 1: alt", csDgr);
            Assert.Contains("DGM 2: neu", csDgr);
            // String.Format uses the current culture, so the expected text is "112.500" or
            // "112,500" depending on the decimal separator.
            Assert.Contains(String.Format("Auftrag: {0:F3}", 112.5), csDgr);
            Assert.Contains(String.Format("Abtrag: {0:F3}", 12.5), csDgr);

            // Differenzmodell wieder laden: Z = alt, Attribut = neu
            CL_melbeVik clDg3 = new CL_melbeVik(clApp);
            // Pointing at the new model's point file makes LoadKomplett_DG3 read the difference
            // model written beside it.
            clDg3.FileName_Pkt = clNeu.FileName_Pkt;
            Assert.True(clDg3.LoadKomplett_DG3(false));
            Assert.True(clDg3.Massendifferenz(out dAuf, out dAb, out dGrAuf, out dGrAb, out double dOfAuf1, out double dOfAb1, out double dOfAuf2, out double dOfAb2));
            Assert.Equal(112.5, dAuf, 6);
            Assert.Equal(12.5, dAb, 6);
            Assert.Equal(150.0, dGrAuf, 6);
            Assert.Equal(50.0, dGrAb, 6);
            // Model 1 is flat, so its surface equals the plan area; model 2 is tilted, so 150
            // becomes about 150.748 and 50 about 50.249.
            Assert.Equal(150.0, dOfAuf1, 6);
            Assert.Equal(50.0, dOfAb1, 6);
            Assert.Equal(150.0 * dNeigung, dOfAuf2, 6);
            Assert.Equal(50.0 * dNeigung, dOfAb2, 6);

            // REB 22.114: beide Horizonte als DA45 (Modell 1/2) und DA58 (Modell 10/20), Liste mit Endsumme
            string[] vcsReb = File.ReadAllLines(clNeu.FileName_REB22);
            Assert.StartsWith("00 REB-Export REB 22.114", vcsReb[0]);
            // Every point appears once per horizon, hence twice CountPoints lines of type 45.
            Assert.Equal(2 * clDg3.CountPoints, vcsReb.Count(s => s.StartsWith("45")));
            // One triangle line per triangle for each of the two models.
            Assert.Equal(clDg3.Dreiecke.Count, vcsReb.Count(s => s.StartsWith("58     10")));
            Assert.Equal(clDg3.Dreiecke.Count, vcsReb.Count(s => s.StartsWith("58     20")));
            string csEndsumme = File.ReadAllLines(clNeu.FileName_REB22_Lst).Last();
            Assert.StartsWith("Endsumme:", csEndsumme);
            // Width 10 with three decimals, right aligned: "   112.500" ends the final sum line.
            Assert.EndsWith(String.Format("{0,10:F3}", 112.5), csEndsumme);

            using (PdfDocument clPdf = PdfReader.Open(clNeu.FileName_REB22_ResultPDF, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(1, clPdf.PageCount);
                Assert.Equal("OBMENO-Volumenberechnung - Testprojekt", clPdf.Info.Title);
                // Text der Seite: ein Wort je Textbefehl
                string csSeite = Encoding.GetEncoding("ISO-8859-1").GetString(clPdf.Pages[0].Contents.CreateSingleContent().Stream.UnfilteredValue);
                foreach (string csWort in new[] { "Testprojekt", "alt", "neu", String.Format("{0:F3}", 112.5), String.Format("{0:F3}", 12.5) })
                    Assert.Contains("(" + csWort + ") Tj", csSeite);
            }
        }

        [Fact]
        public void Massenbilanz_Regeln()
        {
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            CL_melbeVik clAlt = Dgm(clApp, csDir, "alt");
            CL_melbeVik clNeu = Dgm(clApp, csDir, "neu");
            CL_melbeVik_AufAbtragRaster clRaster = null;

            // mit Raster, aber ohne festgelegtes Raster: kein Ergebnis
            Assert.False(clAlt.Massenbilanz(clNeu, new CL_melbeVik_Parameter_Massen(), ref clRaster, out double dAuf, out double dAb));

            // ohne Raster und ohne DG3: Massen ja, Dateien nein
            CL_melbeVik_Parameter_Massen clParam = new CL_melbeVik_Parameter_Massen { m_bMitRaster = false, m_bCreateDG3 = false };
            // With raster and DG3 output switched off, the two-result overload still returns the
            // full volumes.
            Assert.True(clAlt.Massenbilanz(clNeu, clParam, ref clRaster, out dAuf, out dAb));
            Assert.Equal(112.5, dAuf, 6);
            Assert.Equal(12.5, dAb, 6);
            // The folder is new and holds only the copied point files, so these files missing
            // means this call wrote neither of them.
            Assert.False(File.Exists(clNeu.FileName_Dg3));
            Assert.False(File.Exists(clNeu.FileName_Dgr));
        }
    }
}
