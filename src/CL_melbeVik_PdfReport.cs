using System;
using System.IO;
using PdfSharp.Fonts;

namespace aldenor.DGM.PdfReport
{
    /// <summary>
    /// Schriften für den PDF-Bericht: PdfSharp findet außerhalb von Windows selbst keine Schriften.
    /// Arial (Stile) und Courier New (Fehlerschrift von MigraDoc) aus den Windows-Schriften,
    /// sonst die metrisch gleichen Liberation-Schriften oder DejaVu.
    /// </summary>
    public class CL_melbeVik_PdfFontResolver : IFontResolver
    {
        private static readonly CL_melbeVik_PdfFontResolver m_clResolver = new CL_melbeVik_PdfFontResolver();

        /// <summary>
        /// einmal vor dem ersten Rendern setzen (ein schon gesetzter Resolver bleibt)
        /// </summary>
        public static void Setzen()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = m_clResolver;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string csFace = (familyName.StartsWith("Courier", StringComparison.OrdinalIgnoreCase) ? "Mono" : "Sans") + (isBold ? "-Bold" : "");
            return new FontResolverInfo(csFace, false, isItalic);   // kursiv wird simuliert
        }

        public byte[] GetFont(string faceName)
        {
            bool bMono = faceName.StartsWith("Mono");
            bool bBold = faceName.EndsWith("-Bold");
            string csWinFonts = Path.Combine(Environment.GetEnvironmentVariable("WINDIR") ?? "", "Fonts");
            string[] vcsDateien =
            {
                Path.Combine(csWinFonts, (bMono ? "cour" : "arial") + (bBold ? "bd" : "") + ".ttf"),
                "/usr/share/fonts/truetype/liberation2/Liberation" + (bMono ? "Mono" : "Sans") + (bBold ? "-Bold" : "-Regular") + ".ttf",
                "/usr/share/fonts/truetype/dejavu/DejaVuSans" + (bMono ? "Mono" : "") + (bBold ? "-Bold" : "") + ".ttf"
            };
            foreach (string csDatei in vcsDateien)
            {
                if (File.Exists(csDatei))
                    return File.ReadAllBytes(csDatei);
            }
            return null;
        }
    }
}
