/*
 * Builds a regular grid of points, either from an aldenorGridNet or from a point file whose layout
 * it detects, and traces contour lines of one height over it. Points are stored row after row, so
 * GetIndex(x, y) = m_lxr * y + x holds only while m_lxr and m_lyh match the order the points were
 * added in. Create and LoadData set both counts together with the list. IsolinienBerechnen clears
 * the contour list, lets IsoGetKanten ask IsoQuadrat for every cell, and finally chains the
 * segments with ContourLines.Sort. IsoQuadrat gets its edge crossings from IsoSchnittpunkt. A grid
 * must be loaded or created before contours are computed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    // Isolinien aus einem regelmäßigen Quadrat-Netz berechnen
    public class CL_melbeVik_IsoGrid
    {
        /// <summary>
        /// Needed by the FileName_Pkt setter, which hands every new path to SetDefaultPath.
        /// </summary>
        CL_melbeVik_App m_clApp;
        string m_csBaseName;                      // Dateiname (ohne Verzeichnispfad und Extension)
        string m_csPktPathName;                   // PunkteDatei
        CL_melbeVik_Punkte m_clPunkte;
        private int m_lxr;                        // Anzahl X-Punkte
        private int m_lyh;                        // Anzahl Y-Punkte
        /// <summary>
        /// Working values of Extrema. The public R_min to Z_max properties read and write the
        /// fields of Punkte instead, and Extrema copies these values into them at its end.
        /// </summary>
        private double m_dR_min;                  // Minimaler R-Wert
        private double m_dR_max;                  // Maximaler R-Wert
        private double m_dH_min;                  // Minimaler H-Wert
        private double m_dH_max;                  // Maximaler H-Wert
        private double m_dZ_min;                  // Minimaler Z-Wert
        private double m_dZ_max;                  // Maximaler Z-Wert
        /// <summary>
        /// Set by IstRasterFile or through the properties. StepR is the 2D distance from the first
        /// to the second file point. StepH is the distance from the first point to the first point
        /// of the next run. Create leaves both unchanged.
        /// </summary>
        private double m_dStepR;
        private double m_dStepH;
        /// <summary>
        /// Direction from the first file point to the first point of the second run, as measured by
        /// IstRasterFile.
        /// </summary>
        private double m_dRotation;
        private CL_melbeVik_ContourLines m_clContourLines;

        // Konstruktor
        public CL_melbeVik_IsoGrid()
        {
            m_clApp = new CL_melbeVik_App();
            Initialize();
        }

        // Konstruktor
        public CL_melbeVik_IsoGrid(CL_melbeVik_App clApp)
        {
            m_clApp = clApp;
            Initialize();
        }

        // Initialisieren
        public void Initialize()
        {
            // Unlike Clear, this replaces the point and contour objects with new ones and resets
            // the file name and base name. References taken earlier from Punkte or ContourLines no
            // longer belong to this grid afterwards.
            m_csBaseName = "";
            m_csPktPathName = "";
            m_clPunkte = new CL_melbeVik_Punkte();
            m_clContourLines = new CL_melbeVik_ContourLines();
            m_lxr = 0;
            m_lyh = 0;
            m_dR_min = m_dR_max = 0.0;
            m_dH_min = m_dH_max = 0.0;
            m_dZ_min = m_dZ_max = 0.0;
            m_dStepH = m_dStepR = 0.0;
            m_dRotation = 0.0;
        }

        // Aufräumen
        public void Clear()
        {
            // Empties the existing point and contour objects in place and keeps the file name and
            // base name.
            m_clPunkte.Clear();
            m_clContourLines.Clear();
            m_lxr = 0;
            m_lyh = 0;
            m_dR_min = m_dR_max = 0.0;
            m_dH_min = m_dH_max = 0.0;
            m_dZ_min = m_dZ_max = 0.0;
            m_dStepH = m_dStepR = 0.0;
            m_dRotation = 0.0;
        }

        #region Properties

        public CL_melbeVik_App Application
        {
            get { return m_clApp; }
            set { m_clApp = value; }
        }

        public CL_melbeVik_Punkte Punkte
        {
            get { return m_clPunkte; }
        }

        // Anzahl der Punkte im Netz
        public int CountPoints
        {
            get { return (m_clPunkte.Count - m_clPunkte.m_lAnzPktIdent); }
        }

        public int CountXR
        {
            get { return m_lxr; }
            set { m_lxr = value; }
        }

        public int CountYH
        {
            get { return m_lyh; }
            set { m_lyh = value; }
        }

        public double StepXR
        {
            get { return m_dStepR; }
            set { m_dStepR = value; }
        }

        public double StepYH
        {
            get { return m_dStepH; }
            set { m_dStepH = value; }
        }

        public double Rotation
        {
            get { return m_dRotation; }
            set { m_dRotation = value; }
        }

        public CL_melbeVik_ContourLines ContourLines
        {
            get { return m_clContourLines; }
        }

        public double R_min
        {
            get { return m_clPunkte.m_dR_min; }
            set { m_clPunkte.m_dR_min = value; }
        }

        public double R_max
        {
            get { return m_clPunkte.m_dR_max; }
            set { m_clPunkte.m_dR_max = value; }
        }

        public double H_min
        {
            get { return m_clPunkte.m_dH_min; }
            set { m_clPunkte.m_dH_min = value; }
        }

        public double H_max
        {
            get { return m_clPunkte.m_dH_max; }
            set { m_clPunkte.m_dH_max = value; }
        }

        public double Z_min
        {
            get { return m_clPunkte.m_dZ_min; }
            set { m_clPunkte.m_dZ_min = value; }
        }

        public double Z_max
        {
            get { return m_clPunkte.m_dZ_max; }
            set { m_clPunkte.m_dZ_max = value; }
        }

        public string BaseName
        {
            get { return m_csBaseName; }
        }

        public string FileName_Pkt
        {
            get { return m_csPktPathName; }
            set
            {
                // Setting the path also derives the base name (the file name without folder and
                // extension) and passes the path to the application, so Application must not be
                // null here.
                m_csPktPathName = value;
                m_csBaseName = Path.GetFileNameWithoutExtension(m_csPktPathName);
                m_clApp.SetDefaultPath(m_csPktPathName);
            }
        }

        // Rechengitter-Netz
        public int GetIndex(int lx, int ly)
        {
            // Returns -1 when either index is outside the grid. Otherwise the index is row-major,
            // e.g. m_lxr = 4 and (2, 3) give 4 * 3 + 2 = 14.
            if ((lx < 0) || lx >= m_lxr)
            {
                return -1;
            }

            if ((ly < 0) || (ly >= m_lyh))
            {
                return -1;
            }

            int lPt = m_lxr * ly + lx;
            return lPt;
        }
        #endregion

        // Ein Rechteck-Netz anlegen
        public bool Create(aldenorGridNet clGridNet)
        {
            int lp;

            // Das Netz aufbauen
            // Die komplette Punktliste in einem Durchgang aufbauen

            // Erstmal alte Ergebnisse löschen
            Punkte.Clear();

            // Contour lines are not cleared here; IsolinienBerechnen does that before each run.
            m_lxr = clGridNet.Count_RX;
            m_lyh = clGridNet.Count_HY;

            // Erstmal die Punkte als Quadrat-Punkte erzeugen
            for (int y = 0; y < m_lyh; y++)
            {
                for (int x = 0; x < m_lxr; x++)
                {
                    // With y outer and x inner, the insertion order matches GetIndex. These points
                    // get no point number, and the method returns true in every case.
                    Punkte.AddNewPunkt(clGridNet.PunktKoordinaten(x, y), null, out lp);
                }
            }

            return true;
        }

        // Extrema der Punkte ermitteln
        public void Extrema()
        {
            // Only points whose Beruecksichtigen is set take part, and the first of them seeds all
            // six values. If none qualifies, the values left over from before are written to
            // Punkte unchanged.
            bool bFirst = true;

            for (int i = 0; i < Punkte.Count; i++)
            {
                if (!Punkte[i].Beruecksichtigen)
                {
                    continue;
                }

                if (bFirst)
                {
                    m_dR_min = Punkte[i].Koordinaten.X;
                    m_dR_max = Punkte[i].Koordinaten.X;
                    m_dH_min = Punkte[i].Koordinaten.Y;
                    m_dH_max = Punkte[i].Koordinaten.Y;
                    m_dZ_min = Punkte[i].Koordinaten.Z;
                    m_dZ_max = Punkte[i].Koordinaten.Z;
                    bFirst = false;
                }
                else
                {
                    m_dR_min = Math.Min(m_dR_min, Punkte[i].Koordinaten.X);
                    m_dR_max = Math.Max(m_dR_max, Punkte[i].Koordinaten.X);
                    m_dH_min = Math.Min(m_dH_min, Punkte[i].Koordinaten.Y);
                    m_dH_max = Math.Max(m_dH_max, Punkte[i].Koordinaten.Y);
                    m_dZ_min = Math.Min(m_dZ_min, Punkte[i].Koordinaten.Z);
                    m_dZ_max = Math.Max(m_dZ_max, Punkte[i].Koordinaten.Z);
                }
            }

            R_min = m_dR_min;
            R_max = m_dR_max;
            H_min = m_dH_min;
            H_max = m_dH_max;
            Z_min = m_dZ_min;
            Z_max = m_dZ_max;
        }

        // Einen Punkt aus einer Inputzeile scannen
        internal bool Scan_Inputzeile(string szZeile, out string szPunktnr, Point3D PktNeu)
        {
            // Uses the same token rules as the profile-point scanner: blank, comma, semicolon or
            // tab separate tokens, the number comes first, then X, Y and Z in invariant culture.
            // Fewer than four tokens or a parse error gives false. By then szPunktnr and any
            // coordinates read so far are already set in the caller's objects.
            char[] cDelimiter = { ' ', ',', ';', '\t' };
            string[] szToken;
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
            szPunktnr = String.Empty;

            szToken = szZeile.Split(cDelimiter, StringSplitOptions.RemoveEmptyEntries);
            if (szToken.Length < 1)
            {
                return false;
            }
            try
            {
                // Punktnummer
                szPunktnr = szToken[0].Trim();

                // R-Wert
                if (szToken.Length < 2)
                {
                    return false;
                }
                PktNeu.X = Double.Parse(szToken[1], System.Globalization.NumberStyles.Float,
                                        provider.NumberFormat);

                // H-Wert
                if (szToken.Length < 3)
                {
                    return false;
                }
                PktNeu.Y = Double.Parse(szToken[2], System.Globalization.NumberStyles.Float,
                                        provider.NumberFormat);

                // Z-Wert
                if (szToken.Length < 4)
                {
                    return false;
                }
                PktNeu.Z = Double.Parse(szToken[3], System.Globalization.NumberStyles.Float,
                                        provider.NumberFormat);
            }
            catch
            {
                return false;
            }

            return true;
        }

        // Herausfinden, ob es sich um eine Rasterdatei handelt (und die Anzahl der Spalten/Zeilen
        // zurückgeben
        // Bestimmung der Anzahl der Punkte in X- und in Y-Richtung
        // Feststellung ob das File wirklich ein VGB-Rasterfile ist
        public bool IstRasterFile(StreamReader clReader, out int lAnzSpalten, out int lAnzZeilen)
        {
            int lAnzZ;                  // Anzahl Zeilen in der 1. Spalte
            double dRiWi12;            // Richtungswinkel
            double dWinkelMin;         // Toleranz des Richtungswinkel für gleiche Spalte
            double dWinkelMax;         // Toleranz des Richtungswinkel für gleiche Spalte
            double dWinkelMin1;         // Toleranz des Richtungswinkel für gleiche Spalte
            double dWinkelMax1;         // Toleranz des Richtungswinkel für gleiche Spalte
            double dDeltaX;
            double dDeltaY;
            Point3D clP1;
            Point3D clP2;
            Point3D clPZ;
            Point3D clP1Vorher;
            string szPtNr = "";

            // Defaultwerte für Spalten und Zeilen
            lAnzSpalten = 0;
            lAnzZeilen = 0;

            // Scannen der Punkte; Ermittlung der min- und max-Koordinaten
            // Koordinaten der Punkte in eine Gittermatrix einfügen
            clReader.BaseStream.Position = 0;
            // The reader is rewound, so the stream must be seekable. Without DiscardBufferedData
            // the reader would go on returning text buffered from the old position.
            clReader.DiscardBufferedData();

            // Einlesen des 1. Punktes
            string szInput = clReader.ReadLine();
            if (szInput == null)
            {
                return false;
            }
            szInput = szInput.Trim();
            // Each EndOfStream check after a read returns false when that line was the last one.
            // The file therefore needs the first run, the point after it, and at least one line
            // more.
            if (clReader.EndOfStream)
            {
                return false;
            }

            // Scan P1
            clP1 = new Point3D();
            if (!Scan_Inputzeile(szInput, out szPtNr, clP1))
            {
                return false;
            }

            // Einlesen des 2. Punktes
            szInput = clReader.ReadLine();
            szInput = szInput.Trim();
            if (clReader.EndOfStream)
            {
                return false;
            }
            clP2 = new Point3D();
            if (!Scan_Inputzeile(szInput, out szPtNr, clP2))
            {
                return false;
            }

            // Prüfen, ob es sich um eine Rasterdatei handelt
            // Rasterink berechnen (Achtung: 1. Spalte ist der 2. gescannte Punkt!)
            dDeltaX = clP2.X - clP1.X;
            dDeltaY = clP2.Y - clP1.Y;
            // The step from P1 to P2 gives the direction of the first run. Windows of ±0.5 around
            // it, and around the direction 100 below it (a quarter of the 400 wrap range), are
            // wrapped back into 0..400. For example, a direction of 0.2 gives a column window of
            // 399.7 to 0.7, so a window can have its minimum above its maximum.
            dRiWi12 = aldenorGeo.Richtungswinkel(dDeltaX, dDeltaY);

            // Eingrenzen des Richtungswinkels für die 1. Spalte
            dWinkelMin = dRiWi12 - 0.5;
            if (dWinkelMin < 0.0)
            {
                dWinkelMin += 400.0;
            }
            dWinkelMax = dRiWi12 + 0.5;
            if (dWinkelMax > 400.0)
            {
                dWinkelMax -= 400.0;
            }

            // Die Zeilen werden von Westen nach Osten abgearbeitet (R-Richtung)
            double dRiWiZeile = dRiWi12 - 100.0;
            // The row window is checked only once, for the jump from P1 to the first point of the
            // next run.
            if (dRiWiZeile < 0.0)
            {
                dRiWiZeile += 400.0;
            }
            dWinkelMin1 = dRiWiZeile - 0.5;
            if (dWinkelMin1 < 0.0)
            {
                dWinkelMin1 += 400.0;
            }
            dWinkelMax1 = dRiWiZeile + 0.5;
            if (dWinkelMax1 > 400.0)
            {
                dWinkelMax1 -= 400.0;
            }

            clP1Vorher = new Point3D(clP2);

            // Einlesen des 3. Punktes -> Anzahl Spalten
            lAnzZ = 1;
            // Reads on while each step from the previous point gets a non-zero result from
            // WinkelInIntervall against the column window. For a run of n points, the first point
            // after the run is read in the pass where lAnzZ becomes n, so lAnzZ then counts the
            // points before it.
            do
            {
                lAnzZ++;

                // Einlesen
                szInput = clReader.ReadLine();
                szInput = szInput.Trim();
                if (clReader.EndOfStream)
                {
                    return false;
                }

                // scan
                clPZ = new Point3D();
                if (!Scan_Inputzeile(szInput, out szPtNr, clPZ))
                {
                    return false;
                }
                dDeltaX = clPZ.X - clP1Vorher.X;
                dDeltaY = clPZ.Y - clP1Vorher.Y;
                dRiWiZeile = aldenorGeo.Richtungswinkel(dDeltaX, dDeltaY);

                clP1Vorher = new Point3D(clPZ);

            } while (aldenorGeo.WinkelInIntervall(dRiWiZeile, dWinkelMin, dWinkelMax) != 0);

            // Einlesen des letzten Punktes der 1. Spalte
            dDeltaX = clP1Vorher.X - clP1.X;
            dDeltaY = clP1Vorher.Y - clP1.Y;
            dRiWiZeile = aldenorGeo.Richtungswinkel(dDeltaX, dDeltaY);
            // clP1Vorher now holds the first point after the run. The step from P1 to it must get
            // a non-zero result against the row window, otherwise the file is not taken as a
            // raster.
            if (aldenorGeo.WinkelInIntervall(dRiWiZeile, dWinkelMin1, dWinkelMax1) == 0)
            {
                return false;
            }

            lAnzSpalten = lAnzZ;

            // Jetzt brauch'ch nur die Zeilenzahl
            int lAnzS = 1;
            int lSpNr = 1;
            while (!clReader.EndOfStream)
            {
                szInput = clReader.ReadLine();
                lAnzS++;
                if (lAnzS == lAnzSpalten)
                {
                    lAnzS = 0;
                    lSpNr++;
                }
            }

            lAnzZeilen = lSpNr;

            // Rotation and both steps come only from the first point, its neighbour in the run and
            // the first point of the next run. They are stored only when the file is accepted.
            m_dRotation = aldenorGeo.Richtungswinkel(clP1, clP1Vorher);
            m_dStepH = clP1.Distance2D(clP1Vorher);
            m_dStepR = clP1.Distance2D(clP2);

            return true;
        }

        // Die Datendatei mit den Punkten für die Bahnberechnung lesen
        public bool LoadData()
        {
            int lAnzZ, lAnzS, lPunkt;
            string szPtNr;
            string szInput = "";
            Point3D clPkt = new Point3D();

            // Vorher alles löschen
            Punkte.Clear();

            StreamReader clReader = new StreamReader(m_csPktPathName);
            if (clReader == null)
            {
                return false;
            }

            // IstRasterFile only counts the layout and stores no points, so the file is read again
            // from the start afterwards. The finally block closes the file on every exit,
            // including the early false returns.
            try
            {
                // Scannen der Punkte; Ermittlung der min- und max-Koordinaten
                // Koordinaten der Punkte in eine Gittermatrix einfügen
                if (!IstRasterFile(clReader, out lAnzS, out lAnzZ))
                {
                    return false;
                }
                // Datei zurück an den Anfang setzen
                clReader.BaseStream.Position = 0;
                clReader.DiscardBufferedData();

                // Datenfelder im Object entsprechend der Anzahl der
                // Gitterpunkte anlegen
                m_lyh = lAnzZ;
                // The run length becomes m_lxr, so each run in the file is one row y, and the
                // position of a line in the file equals GetIndex(x, y).
                m_lxr = lAnzS;

                for (int y = 0; y < m_lyh; y++)
                {
                    for (int x = 0; x < m_lxr; x++)
                    {
                        // Scannen der Punkte; Ermittlung der min- und max-Koordinaten
                        // Koordinaten der Punkte in eine Gittermatrix einfügen
                        szInput = clReader.ReadLine();

                        // A line that fails to scan stops the load with false. Points added up to
                        // then stay in the list.
                        if (!Scan_Inputzeile(szInput, out szPtNr, clPkt))
                        {
                            return false;
                        }

                        Punkte.AddNewPunkt(clPkt, szPtNr, out lPunkt);
                    }
                }
            }
            finally
            {
                clReader.Close();
            }

            return true;
        }

        public bool QueryKooDateinameForInput(string csDlgTitle, string csStdFilePath)
        {
            // Pre-fills the dialog with the current point file and the given folder. Only on OK is
            // the chosen name stored, through FileName_Pkt, which also updates the base name and
            // the application's default path; a cancel changes nothing.
            OpenFileDialog clDlg = new OpenFileDialog();

            // Das Dialog Fenster erzeugen (Initialsieren)
            clDlg.Title = csDlgTitle;
            clDlg.Multiselect = false;
            clDlg.AddExtension = true;
            clDlg.DefaultExt = melbeVikRes.IDS_EXT_31007;
            clDlg.Filter = melbeVikRes.IDS_EXT_31012;
            clDlg.InitialDirectory = csStdFilePath;
            clDlg.FileName = m_csPktPathName;

            if (clDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            FileName_Pkt = clDlg.FileName;

            return true;
        }


        // Schnittpunkt der Kante P1-P2
        // mit der Höhe dZaktuell berechnen
        internal bool IsoSchnittpunkt(Point3D Pkt, Point3D P1, Point3D P2, double dZaktuell)
        {
            double dDeltaX;
            double dDeltaY;
            double dDeltaZ;
            double dDeltaZz;
            double dFact;
            Point3D clP1 = new Point3D();
            Point3D clP2 = new Point3D();

            // Edges whose height range does not contain dZaktuell give no point; the end heights
            // themselves count as inside. A flat edge gives no point either, even when it lies
            // exactly at dZaktuell.
            double zMin = Math.Min(P1.Z, P2.Z);
            double zMax = Math.Max(P1.Z, P2.Z);
            if ((zMin > dZaktuell) || (zMax < dZaktuell))
            {
                // zu nichts zu gebrauchen
                return false;
            }
            else if (zMin == zMax)
            {
                // völlig uninteressant
                return false;
            }

            // Hierhin kommen nur nichthorizontale Kanten
            // Ist p1 rechts von p2 (bei gleichem X: oberhalb), so vertausche die Punkte
            clP1.Set(P1);
            clP2.Set(P2);
            // Ordering the ends by X, then by Y, makes an edge shared by two cells give the same
            // point whichever order its corners are passed in, so the ends of neighbouring
            // segments can match by IDENT_2D in Sort.
            if (P1.X > P2.X)
            {
                clP1.Set(P2);
                clP2.Set(P1);
            }
            else if (P1.X == P2.X)
            {
                if (P1.Y > P2.Y)
                {
                    clP1.Set(P2);
                    clP2.Set(P1);
                }
            }

            // Höhenunterschiede ermitteln
            dDeltaZ = clP2.Z - clP1.Z;
            dDeltaZz = dZaktuell - clP1.Z;

            // Grundformel: b1 / b2 = d1 / d2
            dFact = dDeltaZz / dDeltaZ;

            // Linear interpolation: ends (0,0,10) and (10,0,20) at height 12 give factor 2 / 10 =
            // 0.2 and the point (2,0,12).
            dDeltaX = clP2.X - clP1.X;
            Pkt.X = clP1.X + (dDeltaX * dFact);

            dDeltaY = clP2.Y - clP1.Y;
            Pkt.Y = clP1.Y + (dDeltaY * dFact);

            Pkt.Z = dZaktuell;

            return true;
        }

        // Quadrate bearbeiten
        // Gibt die Anzahl der Schnittpunkte (von außen) zurück (0, 2 oder 4)
        internal int IsoQuadrat(Point3D Pkt1, Point3D Pkt2, Point3D Pkt3, Point3D Pkt4,
                                int lx, int ly, double dZaktuell)
        {
            int lp = 0;
            int lv;
            int lIdx;
            int AnzPkte;
            bool bSwap;
            bool bPrueffall;
            Point3D Pkt = new Point3D();    // Zum Vertauschen der Punkte
            Point3D qDL = new Point3D();
            Point3D qDR = new Point3D();
            Point3D qOR = new Point3D();
            Point3D qOL = new Point3D();

            // Die 4 Quadratpunkte holen
            lp = 1;    // Defaultwert
            lv = 1;     // Defaultwert
            bPrueffall = true;

            // Corners are DL (lx,ly), OL (lx,ly+1), OR (lx+1,ly+1) and DR (lx+1,ly); GetIndex
            // gives -1 outside the grid, so lx+1 and ly+1 must stay inside. Edges are tested in
            // the order 1 left (DL-OL), 2 top (OL-OR), 3 right (DR-OR), 4 bottom (DL-DR).
            // Crossings fill Pkt1 to Pkt4 in that order, with lv and lp holding the edge numbers
            // of the first two.
            lIdx = GetIndex(lx, ly);
            qDL.Set(Punkte[lIdx].Koordinaten);
            bPrueffall &= Punkte[lIdx].m_bBeruecksichtigen;

            lIdx = GetIndex(lx, ly + 1);
            qOL.Set(Punkte[lIdx].Koordinaten);
            bPrueffall &= Punkte[lIdx].m_bBeruecksichtigen;

            lIdx = GetIndex(lx + 1, ly + 1);
            qOR.Set(Punkte[lIdx].Koordinaten);
            bPrueffall &= Punkte[lIdx].m_bBeruecksichtigen;

            lIdx = GetIndex(lx + 1, ly);
            qDR.Set(Punkte[lIdx].Koordinaten);
            bPrueffall &= Punkte[lIdx].m_bBeruecksichtigen;

            AnzPkte = 0;

            // A cell with any corner not marked for use yields nothing. The same holds when all
            // four corners lie exactly at the height.
            if (!bPrueffall)
            {
                return AnzPkte;
            }

            // Trivialfall: Alle Quadratecken liegen auf selber Höhe
            if ((qDL.Z == dZaktuell) && (qOL.Z == dZaktuell) &&
                (qOR.Z == dZaktuell) && (qDR.Z == dZaktuell))
            {
                return AnzPkte;
            }

            // Jetzt die 4 Kanten durchgehen
            if (IsoSchnittpunkt(Pkt, qDL, qOL, dZaktuell))
            {
                Pkt1.Set(Pkt);
                lv = 1;
                AnzPkte++;
            }
            if (IsoSchnittpunkt(Pkt, qOL, qOR, dZaktuell))
            {
                switch (AnzPkte)
                {
                    case 0:
                        Pkt1.Set(Pkt);
                        lv = 2;
                        break;
                    case 1:
                        Pkt2.Set(Pkt);
                        lp = 2;
                        break;
                }
                AnzPkte++;
            }
            if (IsoSchnittpunkt(Pkt, qDR, qOR, dZaktuell))
            {
                switch (AnzPkte)
                {
                    case 0:
                        Pkt1.Set(Pkt);
                        lv = 3;
                        break;
                    case 1:
                        Pkt2.Set(Pkt);
                        lp = 3;
                        break;
                    case 2:
                        Pkt3.Set(Pkt);
                        break;
                }
                AnzPkte++;
            }
            if (IsoSchnittpunkt(Pkt, qDL, qDR, dZaktuell))
            {
                switch (AnzPkte)
                {
                    case 0:
                        Pkt1.Set(Pkt);
                        lv = 4;
                        break;
                    case 1:
                        Pkt2.Set(Pkt);
                        lp = 4;
                        break;
                    case 2:
                        Pkt3.Set(Pkt);
                        break;
                    case 3:
                        Pkt4.Set(Pkt);
                        break;
                }
                AnzPkte++;
            }

            // An odd count drops the last crossing, so the result is always 0, 2 or 4. With three
            // crossings only Pkt1 and Pkt2 are used.
            if ((AnzPkte == 1) || (AnzPkte == 3))
            {
                // Einzelne Schnittpunkte verwerfen
                AnzPkte--;
            }

            if (AnzPkte <= 2)
            {
                // Jetzt muss die Kante entgegen dem Uhrzeigersinn angelegt werden, getrennt durch 
                // > 2. Schnitt auf einer Kante
                // Ohne Löcher muss bei den 4-Schnitte Pkt1 nach Pkt2 und Pkt3 nach Pkt4 verbunden
                // werden. Bei Löchern eben umgekehrt.
                if (AnzPkte == 2)
                {
                    // A first crossing on edge 4 always ends with a count of 1 and is dropped, so
                    // lv is 1, 2 or 3 here. Each case tests a corner on a known side of the
                    // segment. For corners strictly above or below the height, the points end up
                    // with the higher corners left of the segment, in the grid frame with x right
                    // and y up. Example: left edge to top edge stays in that order when OL is
                    // above, and becomes top to left when OL is below.
                    bSwap = true;      // Zuerst mal annehmen, dass man tauschen muss
                    switch (lv)
                    {
                        // Und hier verneinen
                        case 1:
                            if ((lp == 2) || (lp == 3))
                            {
                                bSwap &= qOL.Z < dZaktuell;
                            }
                            else if (lp == 4)
                            {
                                bSwap &= qDL.Z > dZaktuell;
                            }
                            break;
                        case 2:
                            if ((lp == 3) || (lp == 4))
                            {
                                bSwap &= qOR.Z < dZaktuell;
                            }
                            break;
                        case 3:
                            bSwap &= qDR.Z < dZaktuell;
                            break;
                    }
                    // Bei dieser Gelegenheit die beiden Punkte tauschen
                    if (bSwap)
                    {
                        Pkt.Set(Pkt1);
                        Pkt1.Set(Pkt2);
                        Pkt2.Set(Pkt);
                    }
                }
                return AnzPkte;
            }

            // Hierhin komm es, falls es 4 Schnittpunkte gibt! (AnzPunkte == 4)
            // Jetzt kann man versuchen die Vorzeichenfolge anzuschauen und es dann entsprechend
            // umzusortieren.
            // Verbindet man die Punkte so entgegen dem Uhrzeigersinn, dann sind Löcher innen
            // (das ist natürlich nicht zwingend, aber doch im wesentlichen)
            // Zum Verglich wird der Mittelwert der 4 Punkte herangezogen
            double dPktMittel = (qDL.Z + qOL.Z + qOR.Z + qDR.Z) / 4.0;
            // With four crossings the two segments can pair up in two ways, and the mean of the
            // corners decides between them. OL and the mean at or below the height give
            // bottom→left and top→right. OL and the mean at or above give left→bottom and
            // right→top. DL and the mean above give top→left and bottom→right. Otherwise the pairs
            // stay left→top and right→bottom. For alternating corners strictly off the height,
            // each pairing keeps the higher corners left of its segments.
            if ((qOL.Z <= dZaktuell) && (dPktMittel <= dZaktuell))
            {
                // Punkte um eine Position weiterdrehen
                qDL.Set(Pkt4);
                // qDL and qOL are not needed as corners any more and serve as temporaries while
                // the four points rotate one position.
                qOL.Set(Pkt1);
                Pkt4.Set(Pkt3);
                Pkt3.Set(Pkt2);
                Pkt1.Set(qDL);
                Pkt2.Set(qOL);
            }
            else if ((qOL.Z >= dZaktuell) && (dPktMittel >= dZaktuell))
            {
                // Pkt2 <=> Pkt4
                Pkt.Set(Pkt2);
                Pkt2.Set(Pkt4);
                Pkt4.Set(Pkt);
            }
            else if ((qDL.Z > dZaktuell) && (dPktMittel > dZaktuell))
            {
                // Pkt1 <=> Pkt2
                Pkt.Set(Pkt2);
                Pkt2.Set(Pkt1);
                Pkt1.Set(Pkt);
                // Pkt3 <=> Pkt4
                Pkt.Set(Pkt3);
                Pkt3.Set(Pkt4);
                Pkt4.Set(Pkt);
            }

            return AnzPkte;
        }

        // Alle Isolinien-Endpunkte suchen
        internal long IsoGetKanten(double dZaktuell)
        {
            int lAnzPt;
            Point3D Pkt1 = new Point3D();
            Point3D Pkt2 = new Point3D();
            Point3D Pkt3 = new Point3D();
            Point3D Pkt4 = new Point3D();
            Line3D clNeueLinie;

            // Anzahl der Quadrate in X/Y-Richtung
            for (int iy = 0; iy < m_lyh - 1; iy++)
            {
                // m_lxr by m_lyh points form (m_lxr-1) * (m_lyh-1) cells, e.g. 4 by 3 points give
                // 6 cells. The loop bounds keep the +1 neighbours that IsoQuadrat reads inside the
                // grid. Segments are appended to whatever the list already holds.
                for (int ix = 0; ix < m_lxr - 1; ix++)
                {
                    // The same four Point3D objects are passed to every cell and receive its
                    // crossings. One segment joins Pkt1 and Pkt2, and a second joins Pkt3 and Pkt4
                    // when four crossings were found.
                    if ((lAnzPt = IsoQuadrat(Pkt1, Pkt2, Pkt3, Pkt4, ix, iy, dZaktuell)) > 0)
                    {
                        clNeueLinie = new Line3D(Pkt1, Pkt2);
                        m_clContourLines.Add(clNeueLinie);
                        if (lAnzPt > 2)
                        {
                            // Die 2. Linie
                            clNeueLinie = new Line3D(Pkt3, Pkt4);
                            m_clContourLines.Add(clNeueLinie);
                        }
                    }
                }
            }

            return m_clContourLines.Count;
        }

        /// <summary>
        /// Clearing first keeps segments of an earlier height out. The returned count is taken
        /// after Sort has removed duplicate segments, so it can be lower than what IsoGetKanten
        /// returned.
        /// </summary>
        public int IsolinienBerechnen(double dZaktuell)
        {
            // Alle alte Isolinien-Punkte löschen
            ContourLines.Clear();

            // Alle innenliegenden Isolinienpunkte anlegen
            IsoGetKanten(dZaktuell);

            // Sortieren
            m_clContourLines.Sort();

            return m_clContourLines.Count;
        }
    }
}
