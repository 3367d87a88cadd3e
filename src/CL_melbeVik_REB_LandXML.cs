/*
 * Reads and writes digital terrain model data as fixed-column REB text records and reads it from
 * LandXML, all going into the shared point list m_clPunkte, the triangle set and the polyline list
 * m_clBrks. Loading REB takes three passes in a fixed order. Load_REBfile_DA45 clears the model
 * and collects points with running X/Y/Z bounds. Load_REBfile_DA58 and Load_REBfile_DA49 then look
 * up point numbers through a temporary sort (SortPktNr, IndexNrSorted, PurgeSortPktNr) to build
 * triangles and break-line polygons, so points must exist first. The export methods write point
 * records 45 (coordinates in thousandths of a metre), triangle records 58 and polyline records 49
 * split into chunks of up to seven point numbers, and a PDF summary of volume results built with
 * MigraDoc. eLoad_LandXML fills the same point list and triangle set from the Pnts and Faces
 * elements of one surface.
 */
using System;
using System.Linq;
using System.IO;
using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    //////////////////////////////////////////////////////////////////////////////
    public partial class CL_melbeVik
    {
        ////////////////////////////////////////////////////////
        // 
        // ausführliches Format
        //
        #region REB

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input/Output - Daten aus einer Dienstgeländemodell-Datei der Datenaustauchschnitstelle (DAS) laden
        /// </summary>
        /// <param name="csFilename"></param>
        /// <returns></returns>
        public Boolean Load_REBfile_DA45(String csFilename)
        {
            string csLine_DA45 = string.Empty;
            string csDA = string.Empty;

            StreamReader sr = new StreamReader(csFilename);
            if (sr == null)
                return false;

            // The model is cleared before any line is read; the bounds seeding below at Count == 1
            // expects m_clPunkte to start empty after this call.
            Clear();

            // Peek returns -1 at end of stream, so the loop reads every line unless a 99 record
            // stops it first.
            while (sr.Peek() > -1)
            {
                csLine_DA45 = sr.ReadLine();
                // Lines starting with 00 are header records, such as the ones the export methods
                // write, and are skipped before any parsing.
                if (csLine_DA45.StartsWith("00"))
                    continue;

                // Tabs become spaces and the line is trimmed, so the two-character record type is
                // read from the first non-blank characters of the line.
                csLine_DA45 = csLine_DA45.Replace('\t', ' ');
                csLine_DA45 = csLine_DA45.Trim();
                csDA = getNextDataColumn(ref csLine_DA45, 2);

                // A 99 record ends the reading; any lines after it are ignored.
                if (csDA.Equals("99"))
                {
                    break;
                }
                // Only type 45 lines are scanned here; triangles (58) and polylines (49) are read
                // by the other passes.
                if (!csDA.Equals("45"))
                    continue;

                CL_melbeVik_Punkt pktP, pktR;

                // REB_ScanPunkt_DA45 can yield up to two points per line; when the first is null
                // the whole line is dropped and any second point is ignored.
                csLine_DA45 = REB_ScanPunkt_DA45(csLine_DA45, out pktP, out pktR);
                if (pktP == null)
                    continue;

                m_clPunkte.Add(pktP);

                // The first stored point seeds all six bounds, and later points only widen them; R
                // tracks X, H tracks Y, Z tracks Z. Example: X values 5 then 3 give R_min 3 and
                // R_max 5.
                if (m_clPunkte.Count == 1)
                {
                    R_min = pktP.m_dKoord.X;
                    R_max = pktP.m_dKoord.X;
                    H_min = pktP.m_dKoord.Y;
                    H_max = pktP.m_dKoord.Y;
                    Z_min = pktP.m_dKoord.Z;
                    Z_max = pktP.m_dKoord.Z;
                }
                else
                {
                    R_min = Math.Min(R_min, pktP.m_dKoord.X);
                    R_max = Math.Max(R_max, pktP.m_dKoord.X);
                    H_min = Math.Min(H_min, pktP.m_dKoord.Y);
                    H_max = Math.Max(H_max, pktP.m_dKoord.Y);
                    Z_min = Math.Min(Z_min, pktP.m_dKoord.Z);
                    Z_max = Math.Max(Z_max, pktP.m_dKoord.Z);
                }

                // The second point of a line is stored right after the first and only widens the
                // bounds; it never seeds them, because seeding happens only through pktP.
                if (pktR != null)
                {
                    m_clPunkte.Add(pktR);

                    R_min = Math.Min(R_min, pktR.m_dKoord.X);
                    R_max = Math.Max(R_max, pktR.m_dKoord.X);
                    H_min = Math.Min(H_min, pktR.m_dKoord.Y);
                    H_max = Math.Max(H_max, pktR.m_dKoord.Y);
                    Z_min = Math.Min(Z_min, pktR.m_dKoord.Z);
                    Z_max = Math.Max(Z_max, pktR.m_dKoord.Z);
                }
            }
            sr.Close();
            // True is returned once the file is read, even if no 45 record was found.
            return true;
        }

        /// <summary>
        /// Input / Output
        /// Scannen des als Parameter übergebenen Strings mit den Objektpunkten des Datenaustauschsatze DA58
        /// im Längenformat bis zu 600 Koordinatenwerte des REB-Formats (bereits in string-Array aufgesplittet).
        /// Die Punktnummern werden in den Array nPktInd übertragen.
        /// </summary>
        /// <param name="csToken">String-Array des scannenden DA58-Strings</param>
        /// <param name="nPktInd">Array im im die Punktnummernindexe der zu ladenden Objektpunkte zurückgegeben wird.</param>
        /// <returns>true - ja Dreieck</returns>
        private Boolean REB_ScanPunkt_DA58(string[] csToken, out int[] nPktInd)
        {
            // Takes a line already split on spaces: tokens 2 to 4 are the three corner point
            // numbers and an optional token 5 is a fourth corner. Point numbers are upper-cased to
            // match the sorted lookup, so SortPktNr must have run. Unused slots stay -1, and
            // callers treat any negative index as not found. Example: tokens 10, 1, A, B, C give
            // indices for A, B, C and -1 for the fourth; 10, 1, A, B, C, D also fills the fourth.
            // It always returns true.
            string csTxtSort = string.Empty;
            string csPktNr2 = string.Empty;

            nPktInd = new int[4];
            Boolean bFound;

            for (int i = 0; i < 4; i++)
                nPktInd[i] = -1;

            csTxtSort = csToken[0];
            csTxtSort = csToken[1];

            csPktNr2 = csToken[2].ToUpper();
            nPktInd[0] = m_clPunkte.IndexNrSorted(csPktNr2, out bFound);

            csPktNr2 = csToken[3].ToUpper();
            nPktInd[1] = m_clPunkte.IndexNrSorted(csPktNr2, out bFound);

            csPktNr2 = csToken[4].ToUpper();
            nPktInd[2] = m_clPunkte.IndexNrSorted(csPktNr2, out bFound);

            if (csToken.Length == 6)
            {
                csPktNr2 = csToken[5].ToUpper();
                nPktInd[3] = m_clPunkte.IndexNrSorted(csPktNr2, out bFound);
            }
            return true;
        }

        /// <summary>
        /// Input / Output
        /// Scannen des als Parameter übergebenen Strings mit den Objektpunkten des Datenaustauschsatze DA58
        /// im Längenformat bis zu 600 Koordinatenwerte des REB-Formats.
        /// Die Punktnummern werden in den Array nPktInd übertragen.
        /// </summary>
        /// <param name="csLine_DA58"></param>
        /// <returns>true - ja Dreieck</returns>
        private String REB_ScanPunkt_DA58(String csLine_DA58, out int[] nPktInd)
        {
            string csPkt = csLine_DA58;
            char[] chSplit = { ' ' };
            string[] csToken = null;
            string csDa = string.Empty;
            string csVersion = string.Empty;
            string csPktNr = string.Empty;

            // RemoveEmptyEntries makes runs of spaces count as one separator, so column alignment
            // does not matter on this path.
            csToken = csPkt.Split(chSplit, StringSplitOptions.RemoveEmptyEntries);
            // Lines that split into five or six tokens take the token path and return an empty
            // remainder; any other count falls through to the fixed-column reading below.
            if (csToken.Length == 5 || csToken.Length == 6)
            {
                REB_ScanPunkt_DA58(csToken, out nPktInd);
                return String.Empty;
            }

            // Fixed-column path: skip 5 characters, read a 2-character field, skip 7, read a
            // 4-character field, skip 2, then read each point number as an 8-character column
            // preceded by 2 separator characters. The two leading fields only move the position
            // forward. A line shorter than these offsets makes Substring throw
            // ArgumentOutOfRangeException, which reaches the loader.
            nPktInd = new int[4];
            Boolean bFound;

            for (int i = 0; i < 4; i++)
                nPktInd[i] = -1;

            csPkt = csPkt.Substring(5);
            csDa = getNextDataColumn(ref csPkt, 2);
            csPkt = csPkt.Substring(7);
            csVersion = getNextDataColumn(ref csPkt, 4);
            csPkt = csPkt.Substring(2);
            csPktNr = getNextDataColumn(ref csPkt, 8);
            csPktNr = csPktNr.ToUpper();
            nPktInd[0] = m_clPunkte.IndexNrSorted(csPktNr, out bFound);

            csPkt = csPkt.Substring(2);
            csPktNr = getNextDataColumn(ref csPkt, 8);
            csPktNr = csPktNr.ToUpper();
            nPktInd[1] = m_clPunkte.IndexNrSorted(csPktNr, out bFound);

            csPkt = csPkt.Substring(2);
            csPktNr = getNextDataColumn(ref csPkt, 8);
            csPktNr = csPktNr.ToUpper();
            nPktInd[2] = m_clPunkte.IndexNrSorted(csPktNr, out bFound);

            // A fourth point is read only when characters remain after the third column; otherwise
            // slot 3 keeps -1.
            if (csPkt.Length > 0)
            {
                csPkt = csPkt.Substring(2);
                csPktNr = getNextDataColumn(ref csPkt, 8);
                csPktNr = csPktNr.ToUpper();
                nPktInd[3] = m_clPunkte.IndexNrSorted(csPktNr, out bFound);
            }

            // Whatever text remains after the last column read is handed back to the caller.
            return csPkt;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output
        /// REB-Datei einlesen:
        /// 
        /// die Vorbedingungen
        /// - Punkte sind bereits bekannt und in m_clPunkte gespeichert
        /// 
        /// Datei wird zeilenweise geladen
        /// - DA45 wird überlesen,
        /// - DA58 alle Dreiecke werden gesichert
        /// </summary>
        /// <param name="csFilename"></param>
        /// <returns></returns>
        public Boolean Load_REBfile_DA58(String csFilename)
        {
            string csLine_58 = String.Empty;
            string csDA = string.Empty;

            // Triangles refer to points by number, so this pass fails when no points have been
            // loaded yet.
            if (m_clPunkte.Count <= 0)
                return false;

            StreamReader sr = new StreamReader(csFilename);
            if (sr == null)
                return false;

            // SortPktNr builds the sorted order that IndexNrSorted searches. If it fails, the
            // reader is closed, the sort is purged, a resource message goes to m_ErrorDatei if one
            // is set, and false is returned. The LandXML loader reports the same failure as
            // ERR_SortingPoints_MultiplePointNo.
            if (!m_clPunkte.SortPktNr())
            {
                sr.Close();
                m_clPunkte.PurgeSortPktNr();
                if (m_ErrorDatei != null)
                    m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34165);

                return false;
            }

            #region DA58 laden

            int[] nIndToken = null;
            while (sr.Peek() > -1)
            {
                csLine_58 = sr.ReadLine();
                if (csLine_58.StartsWith("00"))
                    continue;

                csLine_58 = csLine_58.Replace('\t', ' ');
                csLine_58 = csLine_58.Trim();
                csDA = getNextDataColumn(ref csLine_58, 2);

                if (csDA.Equals("99"))
                {
                    break;
                }

                if (!csDA.Equals("58"))
                    continue;

                csLine_58 = REB_ScanPunkt_DA58(csLine_58, out nIndToken);
                // A triangle is added only when all three corners were found. A fourth corner adds
                // a second triangle from corners 2, 3 and 4, so corners A B C D give triangles ABC
                // and BCD.
                if (nIndToken[0] >= 0 && nIndToken[1] >= 0 && nIndToken[2] >= 0)
                {
                    AddDreieck(nIndToken[0], nIndToken[1], nIndToken[2]);
                    if (nIndToken[3] >= 0)
                        AddDreieck(nIndToken[1], nIndToken[2], nIndToken[3]);
                }
            }
            #endregion

            // The temporary sort is released once all lines are read.
            m_clPunkte.PurgeSortPktNr();
            sr.Close();

            return true;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output
        /// REB-Datei einlesen:
        /// 
        /// die Vorbedingungen
        /// - Punkte sind bereits bekannt und in m_clPunkte gespeichert
        /// 
        /// Datei wird zeilenweise geladen
        /// - DA45 wird überlesen,
        /// - Datensatz "49" alle Bruchkantenobjekte werden gesichert
        /// </summary>
        /// <param name="csFilename"></param>
        /// <returns></returns>
        public Boolean Load_REBfile_DA49(String csFilename)
        {
            string csLine_49 = string.Empty;
            string csDA = string.Empty;
            string csLetzteSatzKenn = string.Empty;
            string csSatzKenn = string.Empty;
            string csLinie = string.Empty;
            string csAbschnitt = string.Empty;
            string csLenPktNr = string.Empty;
            string csPkt = string.Empty;
            CL_melbeVik_POLYGON clBruchKante = null;

            if (m_clPunkte.Count <= 0)
                return false;

            StreamReader sr = new StreamReader(csFilename);
            if (sr == null)
                return false;

            if (!m_clPunkte.SortPktNr())
            {
                sr.Close();
                m_clPunkte.PurgeSortPktNr();
                if (m_ErrorDatei != null)
                    m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34165);
                return false;
            }

            // Seven slots, because one 49 record carries at most seven point numbers, the same
            // limit ExportToREB_RndBrk writes.
            int[] nIndToken = new int[7];
            Boolean bFound;
            for (int i = 0; i < 7; i++)
                nIndToken[i] = -1;

            // Reads type 49 records into break-line polygons. Records with the same 3-character
            // key form one polyline, and a continuation record starts with the last point of the
            // previous record. Polylines with fewer than two points are dropped.
            bFound = false;

            while (sr.Peek() > -1)
            {
                csLine_49 = sr.ReadLine();
                if (csLine_49.StartsWith("00"))
                    continue;

                csLine_49 = csLine_49.Replace('\t', ' ');
                csLine_49 = csLine_49.Trim();
                csDA = getNextDataColumn(ref csLine_49, 2);

                if (csDA.Equals("99"))
                {
                    break;
                }

                if (!csDA.Equals("49"))
                    continue;

                // Header fields: a 3-character key, a 1-character kind, one skipped character, a
                // 2-character section, one skipped character and a 2-character field. Only the key
                // is used, to group records. The export writes its polyline counter into this key,
                // so the records of one polyline share a key.
                csSatzKenn = getNextDataColumn(ref csLine_49, 3);
                csLinie = getNextDataColumn(ref csLine_49, 1);
                csLine_49 = csLine_49.Substring(1);
                csAbschnitt = getNextDataColumn(ref csLine_49, 2);
                csLine_49 = csLine_49.Substring(1);
                csLenPktNr = getNextDataColumn(ref csLine_49, 2);

                // Each point number is an 8-character column followed by 2 separator characters.
                // Missing columns give -1, and so do unknown numbers if IndexNrSorted reports them
                // as negative; both are skipped when points are appended.
                for (int i = 0; i < 7; i++)
                {
                    if (csLine_49.Length > 0)
                    {
                        csPkt = getNextDataColumn(ref csLine_49, 8);
                        nIndToken[i] = m_clPunkte.IndexNrSorted(csPkt.ToUpper(), out bFound);
                        if (csLine_49.Length > 0)
                            csLine_49 = csLine_49.Substring(2);
                    }
                    else
                        nIndToken[i] = -1;
                }

                // A new key, or the very first record, closes the current polyline (kept only with
                // at least two points) and starts an empty BRUCHKANTE polygon.
                if (!csLetzteSatzKenn.Equals(csSatzKenn) || clBruchKante == null)
                {
                    csLetzteSatzKenn = csSatzKenn;

                    if ((clBruchKante != null) && (clBruchKante.Count > 1))
                    {
                        clBruchKante.Extremwerte(Punkte);
                        m_clBrks.Add(clBruchKante);
                    }
                    clBruchKante = new CL_melbeVik_POLYGON();
                    clBruchKante.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
                }

                for (int i = 0; i < 7; i++)
                {
                    if (nIndToken[i] < 0)
                        continue;

                    // Only slot 0 is checked against the end of the polyline. If it repeats the
                    // last stored point, it is skipped and the record continues the line. Any
                    // other point closes the polyline and starts a new one within the same key.
                    // Example: record A..G then record G H gives one polyline A..H; a second
                    // record starting with X stores A..G and begins a new one at X.
                    if ((i == 0) && (clBruchKante.Count > 0))
                    {
                        if (clBruchKante[clBruchKante.Count - 1] == nIndToken[i])
                            continue;

                        if (clBruchKante.Count > 1)
                        {
                            clBruchKante.Extremwerte(Punkte);
                            m_clBrks.Add(clBruchKante);
                        }
                        clBruchKante = new CL_melbeVik_POLYGON();
                        clBruchKante.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
                    }
                    clBruchKante.Add(nIndToken[i]);

                }
            }

            // The polyline still open at end of file is stored under the same two-point minimum.
            if ((clBruchKante != null) && (clBruchKante.Count > 1))
            {
                clBruchKante.Extremwerte(Punkte);
                m_clBrks.Add(clBruchKante);
            }
            // m_clBrks is not emptied in this method, so the flag reflects every polygon already
            // in the list, not only those read here.
            m_bMit_Bruchkanten = m_clBrks.Count > 0;

            m_clPunkte.PurgeSortPktNr();
            sr.Close();

            return true;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output
        /// REB-Datei einlesen: DA OK
        ///  - Satzart 45: einmalig zu Beginn Punkte einlesen
        ///  - Satzart 58: alle Dreiecke werden gesichert
        ///  - Satzart 49: alle Bruchkanten werden gesichert
        /// </summary>
        /// <param name="csFilenameDA45"></param>
        /// <param name="csFilenameDA49"></param>
        /// <param name="csFilenameDA58"></param>
        /// <returns>false - Datei konnte nicht geladen werden</returns>
        public Boolean Load_REBfile(String csFilenameDA45, String csFilenameDA49, String csFilenameDA58)
        {
            Boolean bRes = false;

            // Punkte der Satzart DA45 laden
            bRes = Load_REBfile_DA45(csFilenameDA45);
            if (!bRes)
                return bRes;

            // Dreiecke der Satzart DA58 laden
            string csDA58 = string.IsNullOrEmpty(csFilenameDA58) ? csFilenameDA45 : csFilenameDA58; ;
            // Points must be read first: the DA45 pass clears the model and loads the points that
            // the two later passes look up. A null or empty name for triangles or break lines
            // makes that pass read the DA45 file again. The method stops at the first pass that
            // returns false.
            bRes = Load_REBfile_DA58(csDA58);
            if (!bRes)
                return bRes;

            // Bruchkanten der Satzart 49 laden
            string csDA49 = string.IsNullOrEmpty(csFilenameDA49) ? csFilenameDA45 : csFilenameDA49; ;
            bRes = Load_REBfile_DA49(csDA49);
            return bRes;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input/Output - Datenaustauschsatz 49
        /// Einen Datensatz vom Typs Bruchkante / Rand in die passende ExportDatei schreiben
        /// </summary>
        /// <param name="clWriter"></param>
        /// <param name="clBrkRnd"></param>
        /// <param name="clPunkte"></param>
        /// <param name="nCountLine"></param>
        /// <param name="csLinA"></param>
        internal void ExportToREB_RndBrk(StreamWriter clWriter, CL_melbeVik_POLYGON clBrkRnd, CL_melbeVik_Punkte clPunkte,
                int nCountLine, String csLinA)
        {
            // iG walks the polygon's point indices, iB counts the point numbers in the current
            // record, and iS numbers the records written for this polygon.
            int iG = 0, iB = 0, iS = 0;
            string csLige;

            while (iG < clBrkRnd.Count)
            {
                iB = 0;
                iS++;
                // Record header: 49, the polyline counter right-aligned in 3, the kind
                // right-aligned in 2, three spaces, and the record number in 2. The loader groups
                // records by this 3-character counter.
                csLige = String.Format("49{0, 3:D}{1, 2}   {2, 2:D}", nCountLine, csLinA, iS);

                while (iG < clBrkRnd.Count && iB < 7)
                {
                    csLige += " ";
                    // Each point number is right-aligned in 8 characters after a single space; the
                    // polygon holds indices into clPunkte, not point numbers.
                    csLige = String.Format("{0}{1, 8}", csLige, clPunkte[clBrkRnd[iG]].m_csPunktNr);
                    iB++;
                    iG++;
                }
                clWriter.WriteLine(csLige);
                // The step back repeats a record's last point at the start of the next record.
                // Example: 10 points give one record with points 0 to 6 and one with points 6 to
                // 9. A 7-point polygon fits in one record, and an empty polygon writes nothing.
                if (iG < clBrkRnd.Count)
                    iG--;    // der Folgesatz beginnt wieder mit dem letzten Punkt dieses Satzes
            }
        }

        private Boolean ExportToREB_Rnd(StreamWriter clWriter, ref int nCountLine)
        {
            // Writes m_clRand first, then every non-empty m_clBrks entry whose type is not
            // BRUCHKANTE, all with kind R. Each polygon increments the shared counter, so every
            // polyline gets its own key in the file. It returns false only for a null writer.
            if (clWriter == null)
                return false;

            // Satzart 49: Export der m_clRand     
            if (m_clRand != null)
            {
                // gültiger Rand im DGM: in REB, das Rand-Polygon in Objektdatei einfügen
                nCountLine += 1;
                ExportToREB_RndBrk(clWriter, m_clRand, m_clPunkte, nCountLine, "R");
            }
            // Satzart 49: Export der m_clBrks 
            for (int i = 0; i < m_clBrks.Count; i++)
            {
                // kein Rand: hier alles was als Brk registriert wurde
                if (m_clBrks[i].PolyType == E_melbeVik_Poly.BRUCHKANTE || m_clBrks[i].Count <= 0)
                    continue;

                nCountLine += 1;
                ExportToREB_RndBrk(clWriter, m_clBrks[i], m_clPunkte, nCountLine, "R");
            }
            return true;
        }

        private Boolean ExportToREB_Brk(StreamWriter clWriter, ref int nCountLine)
        {
            // Writes only the non-empty BRUCHKANTE entries of m_clBrks, with kind T, continuing
            // the same shared counter as the boundary export. It returns false only for a null
            // writer.
            if (clWriter == null)
                return false;

            // Satzart 49: Export der m_clBrks 
            for (int i = 0; i < m_clBrks.Count; i++)
            {
                // nur das hier, was als Brk registriert wurde
                if (m_clBrks[i].PolyType != E_melbeVik_Poly.BRUCHKANTE)
                    continue;

                // Bruchkante mit Objektpunkten enthalten
                if (m_clBrks[i].Count <= 0)
                    continue;

                nCountLine += 1;
                ExportToREB_RndBrk(clWriter, m_clBrks[i], m_clPunkte, nCountLine, "T");
            }
            return true;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output - Punkte (Datenaustauschsatz 45) und Dreiecke (Datenaustauschsatz 58) exportieren
        /// 
        /// der Name der Exportdatei wird im Kopfsatz der Datei erfasst.
        ///
        /// </summary>
        /// <param name="csFilenameDA45">AusgabeDatei</param>
        /// <returns></returns>
        public DGM_Result eExportToREBfile(String csFilenameDA45)
        {
            if (string.IsNullOrEmpty(csFilenameDA45))
                return DGM_Result.ERR_Filename_NullOrEmpty;

            // The false argument makes the writer overwrite any existing file instead of
            // appending.
            StreamWriter clWriter = new StreamWriter(csFilenameDA45, false);
            if (clWriter == null)
                return DGM_Result.ERR_OpeningSaveFile_DA45;

            aldenor.GEO.Point3D pktP;
            CL_melbeVik_TRIANG clTri;
            String csLine;    // DA-Datensatz
            Int64 iX, iY, iZ;    // DA-Daten 1000 * Meter

            // The 00 header carries the file name without extension; the REB loaders skip 00
            // lines.
            csLine = String.Format("00 REB-Export REB 22.013 DGM {0}", Path.GetFileNameWithoutExtension(csFilenameDA45));
            clWriter.WriteLine(csLine);

            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                //  Punkte mit Status m_bBeruecksichtigen = false: Punkt befindet sich 
                // außerhalb des DGM-Bereiches und dient nur der Interpolation Bruchkante/Rand
                if (!m_clPunkte[i].m_bBeruecksichtigen)
                    continue;

                pktP = KoordWcs(i);
                // Coordinates become integer thousandths of a metre. Example: X = 1234.5678 gives
                // 1234567.8, rounded to 1234568. Each value fills a 10-character field, after the
                // point number right-aligned in 7.
                iX = (Int64)Math.Round(pktP.X * 1000, 0);
                iY = (Int64)Math.Round(pktP.Y * 1000, 0);
                iZ = (Int64)Math.Round(pktP.Z * 1000, 0);

                csLine = String.Format("45{0, 7} {1, 10:D}{2, 10:D}{3, 10:D}",
                            m_clPunkte[i].m_csPunktNr, iX, iY, iZ);

                clWriter.WriteLine(csLine);
            }

            // Satzart 58 : Export der Dreiecke
            Int32 iCountTri = 0;
            for (int i = 0; i < m_clDreieck.Count; i++)
            {
                clTri = m_clDreieck[i];

                // Triangles whose first index is negative are left out. iCountTri counts only
                // written triangles, so the triangle numbers in the file run on without gaps.
                if (clTri.m_lIndPkt1 < 0)
                    continue;

                iCountTri++;
                // 10 is the model number written for every triangle in this export.
                csLine = String.Format("58     10       {0, 4:D}  {1, 8:D}  {2, 8:D}  {3, 8:D}",
                            iCountTri, m_clPunkte[clTri.m_lIndPkt1].m_csPunktNr,
                            m_clPunkte[clTri.m_lIndPkt2].m_csPunktNr,
                            m_clPunkte[clTri.m_lIndPkt3].m_csPunktNr);
                clWriter.WriteLine(csLine);
            }

            clWriter.Close();
            return DGM_Result.OK;
        }

        public Boolean ExportToREBfile(String csFilenameDA45)
        {
            // Only DGM_Result.OK counts as success; all error codes become false.
            return (eExportToREBfile(csFilenameDA45) == DGM_Result.OK);
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output - Abrechnungslinie exportieren
        /// 
        /// die Punkte werden als Datensatz 30 geschrieben (mit einem Datenfeld aus 30 Leerzeichen),
        /// die Linie als Datensatz 49
        ///
        /// </summary>
        /// <param name="clWriter">Ausgabe</param>
        /// <param name="clPoly">Abrechnungslinie</param>
        public Boolean ExportToREBfile_Abrechnungslinie(StreamWriter clWriter, PolyLine3D clPoly)
        {
            if (clWriter == null)
                return false;

            string csLine;    // DA-Datensatz
            Int64 iX, iY, iZ;    // DA-Daten 1000 * Meter
            int vi = 0;

            string csPunktnummer;
            string csFiller = new string(' ', 30);
            int iCountLineAL = 0;
            int iCountPoints = clPoly.Count;

            // When IDENT_2D reports the first and last points as equal, the closing point is
            // dropped, so a closed ring of 5 points (the first repeated) writes 4 points.
            if (iCountPoints > 1 && clPoly[0].IDENT_2D(clPoly[iCountPoints - 1]))
                iCountPoints--;

            for (int i = 0; i < iCountPoints; i++)
            {
                iX = (Int64)Math.Round(clPoly[i].X * 1000, 0);
                iY = (Int64)Math.Round(clPoly[i].Y * 1000, 0);
                iZ = (Int64)Math.Round(clPoly[i].Z * 1000, 0);

                // Point numbers are made from position (AL1, AL2, ...), and the 49 records below
                // rebuild the same names, so both parts refer to the same points.
                csPunktnummer = String.Format("AL{0}", i + 1);
                // Record 30: ten spaces, the point number right-aligned in 8, the 30-space filler,
                // then X, Y and Z in thousandths of a metre in 10-character fields.
                csLine = String.Format("30          {0, 8}{1}{2, 10:D}{3, 10:D}{4, 10:D}",
                                               csPunktnummer, csFiller, iX, iY, iZ);
                clWriter.WriteLine(csLine);
            }

            int iI = 0;
            while (iI < iCountPoints)
            {
                vi = 0;
                iCountLineAL++;
                // Here the counter in the header counts records, one per chunk of at most seven
                // point numbers; the numbers within a record are joined by two spaces.
                csLine = String.Format("49   A    {0, 2:D}", iCountLineAL);
                while (iI < iCountPoints && vi < 7)
                {
                    if (vi > 0)
                        csLine += "  ";
                    csPunktnummer = String.Format("AL{0}", iI + 1);
                    csLine = String.Format("{0}{1, 8}", csLine, csPunktnummer);
                    vi++;
                    iI++;
                }
                clWriter.WriteLine(csLine);
                // Same overlap as the other 49 export: each following record repeats the last
                // point of the record before it. Example: 10 points give records AL1..AL7 and
                // AL7..AL10. The writer stays open for the caller.
                if (iI < iCountPoints)
                    iI--;    // der Folgesatz beginnt wieder mit dem letzten Punkt dieses Satzes
            }
            return true;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output - Exportdatei für die Massenberechnung anlegen
        /// 
        /// der Kopfsatz (Datensatz 00) wird geschrieben
        ///
        /// </summary>
        /// <param name="csFilename">Datei</param>
        public StreamWriter StartExportToREBfile_Massenberechnung(string csFilename)
        {
            // Opens or overwrites the file and writes only the 00 header. The returned writer is
            // meant for ExportToREBfile_Massenberechnung_DG3, which closes it, so any other writes
            // to it, such as ExportToREBfile_Abrechnungslinie, must come before that call.
            StreamWriter clWriter = new StreamWriter(csFilename, false);
            if (clWriter == null)
                return null;

            string csLine;
            csLine = String.Format("00 REB-Export REB 22.114 DGM Massenberechnung {0}",
                                        Path.GetFileNameWithoutExtension(csFilename));
            clWriter.WriteLine(csLine);
            return clWriter;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output - Punkte (Datensatz 45) und Dreiecke (Datensatz 58) 
        /// für die Massenberechnung exportieren
        /// 
        /// Modell 10: Grundfläche, Modell 20: Oberfläche (Höhe aus dem Punktattribut)
        ///
        /// </summary>
        ///
        public Boolean ExportToREBfile_Massenberechnung_DG3(StreamWriter clWriter)
        {
            // Writes the model twice into one file. Model 10 uses the point heights. Model 20
            // keeps X and Y but takes its height from each point's m_dAttribut. Point numbers get
            // the prefix 1 or 2, so point 17 becomes 117 in model 10 and 217 in model 20, and the
            // numbers of the two models stay distinct. The writer is closed at the end.
            aldenor.GEO.Point3D pktP;
            CL_melbeVik_TRIANG clTri;
            String csLine;    // DA-Datensatz
            Int64 iX, iY, iZ;    // DA-Daten 1000 * Meter

            // Punkte
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                //  Punkte mit Status m_bBeruecksichtigen = false: Punkt befindet sich 
                // außerhalb des DGM-Bereiches und dient nur der Interpolation Bruchkante/Rand
                if (!m_clPunkte[i].m_bBeruecksichtigen)
                    continue;

                pktP = KoordWcs(i);
                iX = (Int64)Math.Round(pktP.X * 1000, 0);
                iY = (Int64)Math.Round(pktP.Y * 1000, 0);
                iZ = (Int64)Math.Round(pktP.Z * 1000, 0);

                csLine = String.Format("45{0, 7} {1, 10:D}{2, 10:D}{3, 10:D}",
                            "1" + m_clPunkte[i].m_csPunktNr, iX, iY, iZ);

                clWriter.WriteLine(csLine);
            }

            // Punkte, Modell nach Modell
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                //  Punkte mit Status m_bBeruecksichtigen = false: Punkt befindet sich 
                // außerhalb des DGM-Bereiches und dient nur der Interpolation Bruchkante/Rand
                if (!m_clPunkte[i].m_bBeruecksichtigen)
                    continue;

                pktP = KoordWcs(i);
                // The height of model 20 is replaced by the point attribute before scaling to
                // thousandths.
                pktP.Z = m_clPunkte[i].m_dAttribut;
                iX = (Int64)Math.Round(pktP.X * 1000, 0);
                iY = (Int64)Math.Round(pktP.Y * 1000, 0);
                iZ = (Int64)Math.Round(pktP.Z * 1000, 0);

                csLine = String.Format("45{0, 7} {1, 10:D}{2, 10:D}{3, 10:D}",
                            "2" + m_clPunkte[i].m_csPunktNr, iX, iY, iZ);

                clWriter.WriteLine(csLine);
            }

            // Dreiecke: Modell der Grundfläche
            Int32 iCountTri = 0;
            // Triangles of model 10 refer to the 1-prefixed point numbers. Triangles whose first
            // index is negative are skipped, and the numbering starts at 1 for each model.
            for (int i = 0; i < m_clDreieck.Count; i++)
            {
                clTri = m_clDreieck[i];

                if (clTri.m_lIndPkt1 < 0)
                    continue;

                iCountTri++;
                csLine = String.Format("58     10       {0, 4:D}  {1, 8:D}  {2, 8:D} {3, 8:D}",
                            iCountTri, "1" + m_clPunkte[clTri.m_lIndPkt1].m_csPunktNr,
                            "1" + m_clPunkte[clTri.m_lIndPkt2].m_csPunktNr,
                            "1" + m_clPunkte[clTri.m_lIndPkt3].m_csPunktNr);
                clWriter.WriteLine(csLine);
            }

            // Dreiecke: Modell der Oberfläche
            iCountTri = 0;
            for (int i = 0; i < m_clDreieck.Count; i++)
            {
                clTri = m_clDreieck[i];

                if (clTri.m_lIndPkt1 < 0)
                    continue;

                iCountTri++;
                csLine = String.Format("58     20       {0, 4:D}  {1, 8:D}  {2, 8:D} {3, 8:D}",
                            iCountTri, "2" + m_clPunkte[clTri.m_lIndPkt1].m_csPunktNr,
                            "2" + m_clPunkte[clTri.m_lIndPkt2].m_csPunktNr,
                            "2" + m_clPunkte[clTri.m_lIndPkt3].m_csPunktNr);
                clWriter.WriteLine(csLine);
            }

            // The writer handed in is closed here; it cannot be used after this call.
            clWriter.Close();
            return true;
        }

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Input / Output - Ergebnisliste der Massenberechnung anlegen
        /// 
        /// die Kopfzeilen mit den beiden Horizonten werden geschrieben
        ///
        /// </summary>
        ///
        public StreamWriter StartExportToREB_MassenberechnungResultListing(string csFilename, CL_melbeVik clDGM1)
        {
            // Opens or overwrites the listing file. It labels the horizon from clDGM1 with 10 and
            // this model's own horizon with 20, matching the model numbers used in the
            // mass-calculation export, and returns the writer still open.
            StreamWriter clWriter = new StreamWriter(csFilename, false);
            if (clWriter == null)
                return null;

            string csLine;
            csLine = String.Format("                                       KZ");
            clWriter.WriteLine(csLine);
            csLine = String.Format("1. Horizont    {0, 20}    10", Path.GetFileNameWithoutExtension(clDGM1.FileName_Dg3));
            clWriter.WriteLine(csLine);
            csLine = String.Format("2. Horizont    {0, 20}    20", Path.GetFileNameWithoutExtension(FileName_Dg3));
            clWriter.WriteLine(csLine);
            clWriter.WriteLine();
            clWriter.WriteLine();
            return clWriter;
        }

        /// <summary>
        /// Builds a one-section PDF: a title with a red bottom border, an info block, an overall
        /// summary, separate fill (Auftrag) and cut (Abtrag) blocks, and a footer. It then renders
        /// the document and saves it to _csFilename. All values arrive as parameters; no model data
        /// is read.
        /// </summary>
        public void ExportREB_ResultPDF(
            string _csHeader,
            string _csProjekt,
            string _csDGM1,
            string _csDGM2,
            string _csFilename,
            double _dAuftrag,
            double _dAbtrag,
            double _dGrundflaecheAuftrag,
            double _dGrundflaecheAbtrag,
            double _dOberflaecheAuftrag1,
            double _dOberflaecheAbtrag1,
            double _dOberflaecheAuftrag2,
            double _dOberflaecheAbtrag2
        )
        {
            // Model names longer than 10 characters are cut to 10 and marked with *, for the area
            // labels only; the info block shows the full names. Example: Urgelaende01 becomes
            // Urgelaende*.
            string csMod1 = (_csDGM1.Length > 10) ? _csDGM1.Substring(0, 10) + "*" : _csDGM1;
            string csMod2 = (_csDGM2.Length > 10) ? _csDGM2.Substring(0, 10) + "*" : _csDGM2;

            // create document
            MigraDoc.DocumentObjectModel.Document document = new MigraDoc.DocumentObjectModel.Document();
            document.Info.Title = _csHeader + " - " + _csProjekt;

            // Define styles
            DefineStyles(ref document);

            // Add section
            MigraDoc.DocumentObjectModel.Section section = document.AddSection();

            //title line
            MigraDoc.DocumentObjectModel.Paragraph titleline = section.AddParagraph();
            titleline.Style = "Heading1";
            titleline.AddText(_csHeader);
            titleline.Format.Borders.Bottom = new MigraDoc.DocumentObjectModel.Border()
            {
                Width = MigraDoc.DocumentObjectModel.Unit.FromPoint(2),
                Color = MigraDoc.DocumentObjectModel.Colors.Red
            };

            // info line
            MigraDoc.DocumentObjectModel.Paragraph infoline = section.AddParagraph();
            infoline.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.0);
            infoline.Style = "Heading2";
            infoline.AddFormattedText("Info:\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(infoline);
            infoline.AddFormattedText("Datum:", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(infoline, 3);
            // The date comes from the local clock when the report is built, in day.month.year
            // hour:minute form.
            infoline.AddText(System.DateTime.Now.ToString("dd.MM.yyyy HH:mm") + "\n");
            Migradoc_AddTab(infoline);
            infoline.AddFormattedText("Projekt:", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(infoline, 3);
            infoline.AddText(_csProjekt + "\n");
            Migradoc_AddTab(infoline);
            infoline.AddFormattedText("verschnittene DGMs:\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(infoline, 2);
            infoline.AddText("10 - " + _csDGM1 + "\n");
            Migradoc_AddTab(infoline, 2);
            infoline.AddText("20 - " + _csDGM2 + "\n");

            // summary line
            MigraDoc.DocumentObjectModel.Paragraph summaryline = section.AddParagraph();
            summaryline.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.0);
            summaryline.Style = "Heading3";
            summaryline.AddFormattedText("Gesamtergebnis:\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(summaryline);
            summaryline.AddText("Grundfläche:");
            Migradoc_AddTab(summaryline, 2);
            // Totals add the fill and cut parts, round them to three decimals and format them with
            // F3. Example: 12.3456 + 7.0001 gives 19.346 m².
            summaryline.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dGrundflaecheAuftrag + _dGrundflaecheAbtrag, 3)) + "\n");
            Migradoc_AddTab(summaryline);
            summaryline.AddText("Oberfläche: 10 - " + csMod1 + ":");
            Migradoc_AddTab(summaryline, 2);
            summaryline.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAbtrag1 + _dOberflaecheAuftrag1, 3)) + "\n");
            Migradoc_AddTab(summaryline);
            summaryline.AddText("Oberfläche: 20 - " + csMod2 + ":");
            Migradoc_AddTab(summaryline, 2);
            summaryline.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAbtrag2 + _dOberflaecheAuftrag2, 3)) + "\n");
            Migradoc_AddTab(summaryline);
            summaryline.AddText("Abtrag:");
            Migradoc_AddTab(summaryline, 3);
            summaryline.AddText(System.String.Format("{0:F3} m³", System.Math.Round(_dAbtrag, 3)) + "\n");
            Migradoc_AddTab(summaryline);
            summaryline.AddText("Auftrag:");
            Migradoc_AddTab(summaryline, 3);
            summaryline.AddText(System.String.Format("{0:F3} m³", System.Math.Round(_dAuftrag, 3)) + "\n");
            Migradoc_AddTab(summaryline);
            summaryline.AddFormattedText("Gesamtvolumen:", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(summaryline, 2);
            // The total volume is the plain sum of the cut and fill values as passed in.
            summaryline.AddFormattedText(System.String.Format("{0:F3} m³", System.Math.Round(_dAbtrag + _dAuftrag, 3))  + "\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);

            // tool result line
            MigraDoc.DocumentObjectModel.Paragraph resultlineauftrag = section.AddParagraph();
            resultlineauftrag.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(0.5);
            resultlineauftrag.Style = "Heading3";
            resultlineauftrag.AddFormattedText("Ergebnis Auftrag:\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(resultlineauftrag);
            resultlineauftrag.AddText("Grundfläche:");
            Migradoc_AddTab(resultlineauftrag, 2);
            resultlineauftrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dGrundflaecheAuftrag, 3)) + "\n");
            Migradoc_AddTab(resultlineauftrag);
            resultlineauftrag.AddText("Oberfläche: 10 - " + csMod1 + ":");
            Migradoc_AddTab(resultlineauftrag, 2);
            resultlineauftrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAuftrag1, 3)) + "\n");
            Migradoc_AddTab(resultlineauftrag);
            resultlineauftrag.AddText("Oberfläche: 20 - " + csMod2 + ":");
            Migradoc_AddTab(resultlineauftrag, 2);
            resultlineauftrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAuftrag2, 3)) + "\n");
            Migradoc_AddTab(resultlineauftrag);
            resultlineauftrag.AddFormattedText("Volumen:", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(resultlineauftrag, 2);
            resultlineauftrag.AddFormattedText(System.String.Format("{0:F3} m³", System.Math.Round(_dAuftrag, 3)) + "\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);

            // result line abtrag
            MigraDoc.DocumentObjectModel.Paragraph resultlineabtrag = section.AddParagraph();
            resultlineabtrag.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(0.5);
            resultlineabtrag.Style = "Heading3";
            resultlineabtrag.AddFormattedText("Ergebnis Abtrag:\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(resultlineabtrag);
            resultlineabtrag.AddText("Grundfläche:");
            Migradoc_AddTab(resultlineabtrag, 2);
            resultlineabtrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dGrundflaecheAbtrag, 3)) + "\n");
            Migradoc_AddTab(resultlineabtrag);
            resultlineabtrag.AddText("Oberfläche: 10 - " + csMod1 + ":");
            Migradoc_AddTab(resultlineabtrag, 2);
            resultlineabtrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAbtrag1, 3)) + "\n");
            Migradoc_AddTab(resultlineabtrag);
            resultlineabtrag.AddText("Oberfläche: 20 - " + csMod2 + ":");
            Migradoc_AddTab(resultlineabtrag, 2);
            resultlineabtrag.AddText(System.String.Format("{0:F3} m²", System.Math.Round(_dOberflaecheAbtrag2, 3)) + "\n");
            Migradoc_AddTab(resultlineabtrag);
            resultlineabtrag.AddFormattedText("Volumen:", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            Migradoc_AddTab(resultlineabtrag, 2);
            resultlineabtrag.AddFormattedText(System.String.Format("{0:F3} m³", System.Math.Round(_dAbtrag, 3)) + "\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);

            // footer text
            MigraDoc.DocumentObjectModel.HeaderFooter footer = section.Footers.Primary;
            footer.AddParagraph("Volumenberechnung nach REB-VB 22.013");

            // Schriften (außerhalb von Windows nötig)
            aldenor.DGM.PdfReport.CL_melbeVik_PdfFontResolver.Setzen();
            // Create a renderer
            MigraDoc.Rendering.PdfDocumentRenderer renderer = new MigraDoc.Rendering.PdfDocumentRenderer(true);
            // PdfDocumentRenderer(true) asks for Unicode text, which the umlauts and the ² and ³
            // units in the text need.
            renderer.Document = document;
            // Layout and render document to PDF
            renderer.RenderDocument();
            // Save the document...
            try
            {
                // Any exception from Save is caught and discarded, so the method returns normally
                // even when no file was written.
                renderer.PdfDocument.Save(_csFilename);
            }
            catch { }
        }

        //
        // ausführliches Format
        //
        #endregion

        //////////////////////////////////////////////////
        // LandXML
        #region LandXML

        /// /////////////////////////////////////////////////////
        /// <summary>
        /// Laden eines DGM aus einer LandXML-Datei
        /// Punkte :   LandXML/Surfaces/Surface/Definition/Pnts
        /// Dreiecke : LandXML/Surfaces/Surface/Definition/Faces
        /// </summary>
        /// <param name="csFilename"></param>
        /// <param name="nIndexSurFace"></param>
        /// <returns></returns>
        public DGM_Result eLoad_LandXML(String csFilename, Int32 nIndexSurFace)
        {
            if (string.IsNullOrEmpty(csFilename))
                return DGM_Result.ERR_Filename_NullOrEmpty;

            // en-US culture makes Double.Parse accept a dot as decimal separator whatever the
            // system locale.
            System.Globalization.CultureInfo ic = new System.Globalization.CultureInfo("en-US");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the XML are not loaded.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(csFilename);

            // GetElementsByTagName collects every Pnts and Faces element in document order;
            // nIndexSurFace selects the same position in both lists. An index at or past the end
            // makes the list return null, and reading FirstChild then throws.
            System.Xml.XmlNodeList csSurf_Pnts = xmlDoc.GetElementsByTagName("Pnts");
            System.Xml.XmlNodeList csSurf_Faces = xmlDoc.GetElementsByTagName("Faces");

            Char[] chSplit = { ' ', '\n', '\r' };
            Double dX = 0.0, dY = 0.0, dZ = 0.0;
            string csId = String.Empty;
            Int32 vi;

            String sline;
            string[] sX_Y_kote;
            string[] sTokenD;

            System.Xml.XmlNode pntsNode = csSurf_Pnts[nIndexSurFace];
            for (System.Xml.XmlNode pntDefNod = pntsNode.FirstChild; pntDefNod != null; pntDefNod = pntDefNod.NextSibling)
            {
                sline = pntDefNod.InnerText.Trim();

                try
                {
                    // A child without an id attribute throws NullReferenceException on .Value,
                    // which is caught, so the point is stored with a null number.
                    csId = pntDefNod.Attributes["id"].Value;
                }
                catch
                {
                    csId = null;
                }

                sX_Y_kote = sline.Split(chSplit, StringSplitOptions.RemoveEmptyEntries);
                // Each point's text holds three numbers separated by spaces or line breaks; fewer
                // than three throws IndexOutOfRangeException.
                dX = Double.Parse(sX_Y_kote[0], ic);
                dY = Double.Parse(sX_Y_kote[1], ic);
                dZ = Double.Parse(sX_Y_kote[2], ic);

                // The first two numbers go to Point3D in swapped order; LandXML lists northing
                // before easting.
                m_clPunkte.AddNewPunkt(new aldenor.GEO.Point3D(dY, dX, dZ), csId, out vi);
            }

            // m_clPunkte is not cleared in this method, so the count includes any points that were
            // already loaded.
            if (m_clPunkte.Count < 3)
                return DGM_Result.ERR_LessThan3Points;

            Int32 iP1 = -1, iP2 = -1, iP3 = -1;

            if (!m_clPunkte.SortPktNr())
            {
                m_clPunkte.PurgeSortPktNr();
                return DGM_Result.ERR_SortingPoints_MultiplePointNo;
            }

            String csPktNr1, csPktNr2, csPktNr3;

            System.Xml.XmlNode faceNode = csSurf_Faces[nIndexSurFace];
            for (System.Xml.XmlNode facesNod = faceNode.FirstChild; facesNod != null; facesNod = facesNod.NextSibling)
            {
                // Each face holds three point ids, looked up exactly as written, without the
                // upper-casing the REB loaders apply. Extra tokens are ignored, and fewer than
                // three throws.
                sline = facesNod.InnerText.Trim();
                sTokenD = sline.Split(chSplit, StringSplitOptions.RemoveEmptyEntries);
                csPktNr1 = sTokenD[0];
                csPktNr2 = sTokenD[1];
                csPktNr3 = sTokenD[2];

                Boolean bFound;

                iP1 = m_clPunkte.IndexNrSorted(csPktNr1, out bFound);
                iP2 = m_clPunkte.IndexNrSorted(csPktNr2, out bFound);
                iP3 = m_clPunkte.IndexNrSorted(csPktNr3, out bFound);

                // fehlerhaftes Dreieck wird übergangen
                if (iP1 >= 0 && iP2 >= 0 && iP3 >= 0)
                {
                    AddDreieck(iP1, iP2, iP3);
                }
            }

            // The temporary sort is released only on this path; the earlier returns leave it as
            // they found it.
            m_clPunkte.PurgeSortPktNr();

            return DGM_Result.OK;

        }
        /// <summary>
        /// Laden eines DGM aus einer LandXML-Datei
        /// </summary>
        /// <param name="csFilename"></param>
        /// <param name="nIndexSurFace"></param>
        /// <returns></returns>
        public Boolean Load_LandXML(String csFilename, Int32 nIndexSurFace)
        {
            // Only DGM_Result.OK counts as success; every error code becomes false.
            return (eLoad_LandXML(csFilename, nIndexSurFace) == DGM_Result.OK);
        }
        #endregion
    }
}
