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
    }
}
