/*
 * Builds a terrain model from a point file named by the first argument, saves it, then prints its
 * point and triangle counts, the volume above the lowest height and the isoline segment count at a
 * middle height. Any failed step or exception returns exit code 1.
 */
using System;
using System.IO;
using aldenor.DGM;

namespace aldenor.DGM.Beispiel
{
    // Beispiel eines aufrufenden Programms: KOO (+BRK/RND) lesen, triangulieren, als DG1 speichern
    // und einige Kennzahlen des DGM ausgeben.
    internal static class Programm
    {
        private static int Main(string[] args)
        {
            string csKooDatei = args.Length > 0 ? args[0] : "";
            string csIniPfad = Path.Combine(Path.GetTempPath(), "aldenor.DGM.Beispiel");
            // CreateDirectory does nothing if the folder already exists, so repeated runs reuse
            // it.
            Directory.CreateDirectory(csIniPfad);

            CL_melbeVik_App clApp = new CL_melbeVik_App(typeof(CL_melbeVik_App).Assembly.Location, csIniPfad);
            CL_melbeVik clDgm = new CL_melbeVik(clApp);

            try
            {
                clDgm.FileName_Pkt = csKooDatei;
                clDgm.ExistRndBrkFiles();
                // The || short-circuits, so triangulation runs only after loading succeeded.
                if (!clDgm.LoadAndPrepareData() || !clDgm.DoTriangulation(false))
                {
                    Console.Error.WriteLine("DGM konnte nicht erstellt werden (Fehlerstufe {0})", clDgm.ErrorLevel);
                    return 1;
                }
                clDgm.SaveDgmToFile();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            double dZmin = clDgm.Punkte.m_dZ_min;
            // Floor of the mean height plus 0.5, e.g. min 100.2 and max 103.9 give mean 102.05,
            // floor 102, level 102.5.
            double dZmitte = Math.Floor((clDgm.Punkte.m_dZ_min + clDgm.Punkte.m_dZ_max) / 2) + 0.5;

            Console.WriteLine("Punkte:    {0}", clDgm.CountPoints);
            Console.WriteLine("Dreiecke:  {0}", clDgm.Dreiecke.Count);
            Console.WriteLine("Volumen über {0:F2}: {1:F3}", dZmin, clDgm.Volumen(dZmin));
            Console.WriteLine("Isolinien-Segmente in Höhe {0:F2}: {1}", dZmitte, clDgm.IsolinienBerechnen(dZmitte));
            return 0;
        }
    }
}
