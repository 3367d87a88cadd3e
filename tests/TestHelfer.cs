using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace aldenor.DGM.Tests
{
    // Gemeinsame Hilfen der Tests: ein leerer Arbeitsordner je Test und die Testdaten.
    internal static class TestHelfer
    {
        public static string Daten(string csName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Daten", csName);
        }

        public static string NeuerOrdner()
        {
            string csDir = Path.Combine(Path.GetTempPath(), "dgmtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            return csDir;
        }

        public static CL_melbeVik_App NeueApp(string csIniDir)
        {
            return new CL_melbeVik_App(typeof(CL_melbeVik_App).Assembly.Location, csIniDir);
        }

        // Testdatei in einen leeren Ordner kopieren; Rückgabe: Pfad der Kopie.
        public static string Kopie(string csName)
        {
            string csDatei = Path.Combine(NeuerOrdner(), Path.GetFileName(csName));
            File.Copy(Daten(csName), csDatei);
            return csDatei;
        }

        // KOO (+BRK/RND daneben) lesen und triangulieren, wie ein aufrufendes Programm es tut.
        public static CL_melbeVik Dgm(string csKoo, bool bTriangulieren = true)
        {
            CL_melbeVik clDgm = new CL_melbeVik(NeueApp(Path.GetDirectoryName(csKoo)));
            clDgm.FileName_Pkt = csKoo;
            clDgm.ExistRndBrkFiles();
            Assert.True(clDgm.LoadAndPrepareData());
            if (bTriangulieren) Assert.True(clDgm.DoTriangulation(false));
            return clDgm;
        }
    }
}
