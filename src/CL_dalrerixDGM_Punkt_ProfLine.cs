/*
 * Holds one start point for dividing a profile line: point number, start coordinate, step between
 * division points, how many division points to store, what to do with the last line segment, and a
 * 2D flag. The default constructor relies on Clear for its defaults. The copy constructor takes
 * over every field. Scan_Inputzeile fills the number and the coordinate from one text line.
 */
using System;
using aldenor.GEO;

namespace aldenor.DGM
{
    public class CL_dalrerixDGM_Punkt_ProfLine
    {
        public string m_szPktNr;    // Punktnummer
        public Point3D m_dKoord;      // Koordinaten, an dem die Teilung beginnen soll
        public double m_dStep;       // Abstand zwischen den Teilungspunkten
        public int m_nAnzahl;       // Anzahl der zu speichernden Teilungspunkte
        public eVGB_LINESEGMENT m_eLinWhatToDo;  // Was mit der letzten Linie geschehen soll
        public bool m_b2D;          // 2D-Berechnung


        // Konstruktor
        public CL_dalrerixDGM_Punkt_ProfLine()
        {
            // The Point3D must exist before Clear runs, because Clear writes into its X, Y and Z
            // rather than replacing it.
            m_dKoord = new Point3D();
            Clear();
        }

        // Kopierkonstruktor
        public CL_dalrerixDGM_Punkt_ProfLine(CL_dalrerixDGM_Punkt_ProfLine clFromPunkt)
        {
            // A new Point3D is built from the source coordinate, so the copy and the source never
            // share one Point3D instance.
            m_dKoord = new Point3D(clFromPunkt.m_dKoord);
            m_szPktNr = clFromPunkt.m_szPktNr;
            m_dStep = clFromPunkt.m_dStep;
            m_nAnzahl = clFromPunkt.m_nAnzahl;
            m_b2D = clFromPunkt.m_b2D;
            m_eLinWhatToDo = clFromPunkt.m_eLinWhatToDo;
        }


        // Aufräumen
        public void Clear()
        {
            m_szPktNr = "*NN*";
            m_dKoord.X = 0.0;
            m_dKoord.Y = 0.0;
            m_dKoord.Z = 0.0;
            m_dStep = 25.0;
            m_nAnzahl = 0;
            m_b2D = false;
            m_eLinWhatToDo = eVGB_LINESEGMENT.StepPunkte;
        }

        // Einen Punkt aus einer Inputzeile scannen
        public bool Scan_Inputzeile(string szZeile)
        {
            char[] cDelimiter = { ' ', ',', ';', '\t' };
            string[] szToken;
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;

            // Blank, comma, semicolon and tab all separate tokens, and empty entries are dropped,
            // so "17, 1234.5;678.9  12.0" gives four tokens. A decimal comma such as "1,5" would
            // split into two tokens, so numbers must use a point.
            szToken = szZeile.Split(cDelimiter, StringSplitOptions.RemoveEmptyEntries);
            if (szToken.Length < 1)
            {
                return false;
            }
            // Fields are written as each token is read. A line that fails at a later token
            // therefore leaves the point number and any earlier coordinates already changed.
            // Tokens after the fourth are ignored.
            try
            {
                // Punktnummer
                m_szPktNr = szToken[0].Trim();

                // R-Wert
                if (szToken.Length < 2)
                {
                    return false;
                }
                m_dKoord.X = Double.Parse(szToken[1], System.Globalization.NumberStyles.Float,
                                          provider.NumberFormat);

                // H-Wert
                if (szToken.Length < 3)
                {
                    return false;
                }
                m_dKoord.Y = Double.Parse(szToken[2], System.Globalization.NumberStyles.Float,
                                          provider.NumberFormat);

                // Z-Wert
                if (szToken.Length < 4)
                {
                    return false;
                }
                m_dKoord.Z = Double.Parse(szToken[3], System.Globalization.NumberStyles.Float,
                                          provider.NumberFormat);
            }
            catch
            {
                return false;
            }

            return true;
        }

    }
}
