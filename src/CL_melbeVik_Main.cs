/*
 * Reads and writes a triangulated model kept in shared state: the point list m_clPunkte, the
 * triangle list m_clDreieck, the coordinate system m_clBks, the polygon m_clRand and the polygon
 * list m_clBrks. LoadKomplett_DG3 reads a file header and derives a format number from it. It then
 * hands the open reader to one record loader, and each loader merges identical vertices into one
 * point index while it builds triangles. The save methods first call a compaction method, then
 * write flags, the coordinate system, points with coordinates from KoordWcs, triangles reoriented
 * in place, and m_clRand and m_clBrks when flagged, in a fixed order that a reader must follow.
 * The remaining methods import points and two-point polygons from text, either as colon/comma
 * separated fields or as fixed columns with coordinates in thousandths.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Resources;

using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    public partial class CL_melbeVik
    {
        #region LoadKomplett_DG3-Functions

        /// <summary>
        /// Loads the file named by FileName_Dg3 into the model and sets m_bIsDG3 before anything is
        /// read. It returns false for an unknown format number or a failed loader. FileMode.Open
        /// raises an exception when the file does not exist.
        /// </summary>
        public bool LoadKomplett_DG3(bool bPkteImWCS)
        {
            int lVersion = 0;
            bool bRet = true;

            m_bIsDG3 = true;

            FileStream clFileStream;
            BinaryReader clReader;
            clFileStream = new FileStream(FileName_Dg3, FileMode.Open, FileAccess.Read);
            if (clFileStream == null)
            {
                return false;
            }
            clReader = new BinaryReader(clFileStream);
            if (clReader == null)
            {
                return false;
            }
            try
            {
                // DG3-Datei Format erkennen
                bRet = true;
                String sRead = "";
                // Eighteen characters are read first. A header stored as raw characters begins
                // with 'G' and is kept as read. Otherwise the stream is rewound and the header is
                // read as a length-prefixed string, the form BinaryWriter.Write(string) produces
                // in the format 5 and 6 save methods below.
                char[] charArray = clReader.ReadChars(18);
                if (charArray[0] != 'G')
                {
                    clReader.BaseStream.Position = 0;
                    // ReadString takes a 7-bit encoded length and then that many bytes, so
                    // afterwards the position is just past the header.
                    sRead = clReader.ReadString();
                }
                else
                {
                    sRead = new String(charArray);
                }

                lVersion = 0;
                // Only a header containing the DgmDGXversion resource text yields a format number:
                // the three characters at offset 11 are parsed, so "004" there selects the V4
                // loader. Any other header leaves 0, which takes the V1 path; that path rewinds
                // and treats the whole file as triangle records.
                if (sRead.Contains(melbeVikRes.DgmDGXversion))
                    lVersion = int.Parse(sRead.Substring(11, 3));
                // Each loader continues from the current stream position, just after the header,
                // except V1, which seeks back to 0 itself.
                switch (lVersion)
                {
                    case 0:
                    case 1://Version 1
                        // V1 and V2 receive no bPkteImWCS; they neither read a coordinate system
                        // nor move points to UCS.
                        bRet = LoadKomplett_DG3_V1(clReader);
                        break;
                    case 2:
                        bRet = LoadKomplett_DG3_V2(clReader);
                        break;
                    case 3:
                        bRet = LoadKomplett_DG3_V3(clReader, bPkteImWCS);
                        break;
                    case 4:
                        bRet = LoadKomplett_DG3_V4(clReader, bPkteImWCS);
                        break;

                    case 5:
                    case 6:
                        // Formats 5 and 6 go to one shared loader, which is also given the format
                        // number.
                        bRet = LoadKomplett(clReader, lVersion, bPkteImWCS);
                        break;
                    default:
                        bRet = false;
                        break;
                }
            }
            finally
            {
                // Closing the reader also closes its FileStream, and the finally block does this
                // even when a loader throws.
                clReader.Close();
            }
            // Only a successful load with bPkteImWCS set converts all points to WCS. With the flag
            // cleared, the V3 and V4 loaders have already moved the points to UCS themselves.
            if (bRet && bPkteImWCS)
                TransAllPktToWcs();
            return bRet;
        }

        /// <summary>
        /// Reads triangle records of 72 bytes each, until the end of the stream: three vertices,
        /// each stored as three doubles X, Y, Z. It returns false only if a vertex cannot be given
        /// an index.
        /// </summary>
        public bool LoadKomplett_DG3_V1(BinaryReader clReader)           // DG3 Format 
        {
            int lNeu = -1;
            int[] liPkt = new int[3];
            Point3D[] clKoord = new Point3D[3];
            clKoord[0] = new Point3D();
            clKoord[1] = new Point3D();
            clKoord[2] = new Point3D();
            // Rewinding puts back the 18 characters the format check consumed, because in this
            // layout those bytes are already coordinate data.
            clReader.BaseStream.Position = 0;
            while (clReader.BaseStream.Position < clReader.BaseStream.Length)
            {
                // All three vertices are read before any of them is matched, so the whole record
                // is consumed before the point list changes.
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    clKoord[iPkt].X = clReader.ReadDouble();
                    clKoord[iPkt].Y = clReader.ReadDouble();
                    clKoord[iPkt].Z = clReader.ReadDouble();
                }
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    // Rounding to six decimals before an exact (0.0 tolerance) lookup lets
                    // coordinates that differ only beyond 1e-6 resolve to the same point, so
                    // neighbouring triangles share vertex indices. An unmatched vertex is
                    // appended, and its new index comes back through lNeu.
                    clKoord[iPkt].Round(6);
                    if (!m_clPunkte.PunktExistiert(clKoord[iPkt], 0.0d, out lNeu))
                        m_clPunkte.AddNewPunkt(clKoord[iPkt], null, out lNeu);
                    // A negative index means neither the lookup nor the append produced a point.
                    // The load stops with false and keeps the triangles already added.
                    if (lNeu < 0)
                        return (false);
                    liPkt[iPkt] = lNeu;
                }
                // The triangle stores indices into m_clPunkte in file order; no orientation check
                // is made here.
                m_clDreieck.Add(new CL_melbeVik_TRIANG(liPkt[0], liPkt[1], liPkt[2]));
            }
            return (true);
        }

        /// <summary>
        /// Uses the same 72-byte records as V1, but reading starts right after the header, and each
        /// vertex is rounded and matched as soon as it is read.
        /// </summary>
        public bool LoadKomplett_DG3_V2(BinaryReader clReader)           // DG3 Format nach NRW LDS
        {
            int lNeu = -1;
            int[] liPkt = new int[3];
            Point3D[] clKoord = new Point3D[3];
            clKoord[0] = new Point3D();
            clKoord[1] = new Point3D();
            clKoord[2] = new Point3D();
            while (clReader.BaseStream.Position < clReader.BaseStream.Length)
            {
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    clKoord[iPkt].X = clReader.ReadDouble();
                    clKoord[iPkt].Y = clReader.ReadDouble();
                    clKoord[iPkt].Z = clReader.ReadDouble();
                    clKoord[iPkt].Round(6);
                    if (!m_clPunkte.PunktExistiert(clKoord[iPkt], 0.0d, out lNeu))
                        m_clPunkte.AddNewPunkt(clKoord[iPkt], null, out lNeu);
                    if (lNeu < 0)
                        return (false);
                    liPkt[iPkt] = lNeu;
                }
                m_clDreieck.Add(new CL_melbeVik_TRIANG(liPkt[0], liPkt[1], liPkt[2]));
            }
            return (true);
        }

        /// <summary>
        /// Format 3 begins with an Int32 whose non-zero value sets m_bImBksTrianguliert and with
        /// the V3 layout of m_clBks. After that come 80-byte records: three vertices of three
        /// doubles each plus one trailing double.
        /// </summary>
        public bool LoadKomplett_DG3_V3(BinaryReader clReader, bool bPkteImWCS)
        {
            int lNeu = -1;
            int[] liPkt = new int[3];
            double dFlag = 0.0d;
            Point3D[] clKoord = new Point3D[3];
            clKoord[0] = new Point3D();
            clKoord[1] = new Point3D();
            clKoord[2] = new Point3D();
            int lTemp;

            lTemp = clReader.ReadInt32();
            m_bImBksTrianguliert = (lTemp != 0);
            m_clBks.Load_V3(clReader);

            // A model flagged as triangulated in m_clBks cannot be loaded while m_bNurImWCS is
            // set. Error 34039 is reported as fatal, and nothing past the coordinate system is
            // read.
            if (m_bNurImWCS && m_bImBksTrianguliert)
            {
                ErrorMessage(34039, melbeVikRes.IDS_DGMLIB_34039, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return (false);
            }
            while (clReader.BaseStream.Position < clReader.BaseStream.Length)
            {
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    clKoord[iPkt].X = clReader.ReadDouble();
                    clKoord[iPkt].Y = clReader.ReadDouble();
                    clKoord[iPkt].Z = clReader.ReadDouble();
                }
                dFlag = clReader.ReadDouble();

                // Punkte reproduzieren
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    clKoord[iPkt].Round(6);
                    if (!m_clPunkte.PunktExistiert(clKoord[iPkt], 0.0d, out lNeu))
                        m_clPunkte.AddNewPunkt(clKoord[iPkt], null, out lNeu);
                    if (lNeu < 0)
                        return (false);
                    liPkt[iPkt] = lNeu;
                }
                m_clDreieck.Add(new CL_melbeVik_TRIANG(liPkt[0], liPkt[1], liPkt[2]));
            }
            // With bPkteImWCS cleared, every point in m_clPunkte is transformed to UCS by index,
            // including any points that were in the list before this call.
            if (!bPkteImWCS)
            {
                for (int iPunkt = 0; iPunkt < m_clPunkte.Count; iPunkt++)
                    TransPktToUcs(iPunkt);
            }
            return (true);
        }

        /// <summary>
        /// Format 4 has the same records as format 3, but its header flag is a single Boolean and
        /// m_clBks is read with Load. This is the same pair of items that SaveKoordSystem writes.
        /// </summary>
        public bool LoadKomplett_DG3_V4(BinaryReader clReader, bool bPkteImWCS)
        {
            int lNeu = -1;
            int[] liPkt = new int[3];
            double dFlag = 0.0d;
            Point3D[] clKoord = new Point3D[3];
            clKoord[0] = new Point3D();
            clKoord[1] = new Point3D();
            clKoord[2] = new Point3D();

            m_bImBksTrianguliert = clReader.ReadBoolean();
            m_clBks.Load(clReader);

            if (m_bNurImWCS && m_bImBksTrianguliert)
            {
                ErrorMessage(34039, melbeVikRes.IDS_DGMLIB_34039, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return (false);
            }
            while (clReader.BaseStream.Position < clReader.BaseStream.Length)
            {
                // A read failure inside a record, such as a short final record, leaves the loop
                // through the catch. All triangles completed so far are kept and the load goes on
                // to the UCS step.
                try
                {
                    if (clReader.BaseStream.Position > clReader.BaseStream.Length - 1000)
                    {
                        lNeu = -1;
                    }
                    for (int iPkt = 0; iPkt < 3; iPkt++)
                    {
                        clKoord[iPkt].X = clReader.ReadDouble();
                        clKoord[iPkt].Y = clReader.ReadDouble();
                        clKoord[iPkt].Z = clReader.ReadDouble();
                    }
                    dFlag = clReader.ReadDouble();
                }
                catch { break; }
                // Punkte reproduzieren
                for (int iPkt = 0; iPkt < 3; iPkt++)
                {
                    clKoord[iPkt].Round(6);
                    if (!m_clPunkte.PunktExistiert(clKoord[iPkt], 0.0d, out lNeu))
                        m_clPunkte.AddNewPunkt(clKoord[iPkt], null, out lNeu);
                    if (lNeu < 0)
                        return (false);
                    liPkt[iPkt] = lNeu;
                }
                m_clDreieck.Add(new CL_melbeVik_TRIANG(liPkt[0], liPkt[1], liPkt[2]));
            }
            if (!bPkteImWCS)
            {
                for (int iPunkt = 0; iPunkt < m_clPunkte.Count; iPunkt++)
                    TransPktToUcs(iPunkt);
            }
            return (true);
        }

        /// <summary>
        /// Writes the Boolean and then the coordinate system, the same two items in the same order
        /// that LoadKomplett_DG3_V4 reads at its start.
        /// </summary>
        public void SaveKoordSystem(BinaryWriter clWriter)
        {
            clWriter.Write(m_bImBksTrianguliert);
            m_clBks.Save(clWriter);
        }
        #endregion

        #region SaveDGM-Functions
        /// <summary>
        /// Writes the model in format 6 to FileName_Dg1 and returns OK. An empty name returns
        /// ERR_Filename_NullOrEmpty before compaction or any file change.
        /// </summary>
        public DGM_Result SaveDgmToFile()
        {
            if (string.IsNullOrEmpty(FileName_Dg1))
                return DGM_Result.ERR_Filename_NullOrEmpty;
            DGM_Result err = eKomprimiereDGM(true);
            // All four companion files are deleted first, so no file of another layout remains
            // beside the new one. Deleting Dg1 matters because OpenOrCreate does not truncate, and
            // a longer old file would otherwise leave its bytes after the new data.
            if (System.IO.File.Exists(FileName_Dg0))
                System.IO.File.Delete(FileName_Dg0);
            if (System.IO.File.Exists(FileName_Dg1))
                System.IO.File.Delete(FileName_Dg1);
            if (System.IO.File.Exists(FileName_Dg2))
                System.IO.File.Delete(FileName_Dg2);
            if (System.IO.File.Exists(FileName_Dg3))    // .DG3-Datei löschen, wenn vorhanden!
                System.IO.File.Delete(FileName_Dg3);

            System.IO.FileStream clFileStream;
            System.IO.BinaryWriter clXYZWriter;

            clFileStream = new System.IO.FileStream(FileName_Dg1, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            if (clFileStream == null || clFileStream == null)
                return DGM_Result.ERR_OpeningSaveFile;
            clXYZWriter = new System.IO.BinaryWriter(clFileStream);
            if (clXYZWriter == null || clXYZWriter == null)
                return DGM_Result.ERR_OpeningSaveFile;

            try
            {
                // Dateikennung und Verions-Nr. schreiben
                clXYZWriter.Write(melbeVikRes.DgmDGXversion_6);

                // After the length-prefixed header come m_bMit_Attributen, m_bIsDynDGM and
                // m_bImBksTrianguliert as Booleans, then the coordinate system; a reader must take
                // them in exactly this order.
                clXYZWriter.Write(m_bMit_Attributen);
                clXYZWriter.Write(m_bIsDynDGM);
                clXYZWriter.Write(m_bImBksTrianguliert);
                m_clBks.Save(clXYZWriter);

                // PUNKTE
                clXYZWriter.Write(m_clPunkte.Count);  // Anzahl Punkte
                // Each point record is its number string, then X, Y, Z taken from KoordWcs rather
                // than from the stored point, then m_dAttribut.
                for (int lIndex = 0; lIndex < m_clPunkte.Count; lIndex++)
                {
                    Point3D pPkt = KoordWcs(lIndex);
                    clXYZWriter.Write(m_clPunkte[lIndex].m_csPunktNr);
                    clXYZWriter.Write(pPkt.X);
                    clXYZWriter.Write(pPkt.Y);
                    clXYZWriter.Write(pPkt.Z);
                    clXYZWriter.Write(m_clPunkte[lIndex].m_dAttribut);
                }

                // DREIECKE
                clXYZWriter.Write(m_clDreieck.Count);  // Anzahl Dreiecke
                int lTemp1, lTemp2, lTemp3;
                // Triangles are written in list order as three point indices plus m_lFlag, so the
                // indices refer to positions in the point block above.
                for (int lIndDreieck = 0; lIndDreieck < m_clDreieck.Count; lIndDreieck++)
                {
                    // Prüfen, ob Dreieck im Rechtssystem definiert wurde
                    lTemp1 = m_clDreieck[lIndDreieck].m_lIndPkt1;
                    lTemp2 = m_clDreieck[lIndDreieck].m_lIndPkt2;
                    lTemp3 = m_clDreieck[lIndDreieck].m_lIndPkt3;
                    // A negative SIDE result swaps the first two indices, storing the triangle
                    // with the opposite orientation; for example (4, 7, 9) becomes (7, 4, 9). The
                    // swap changes the triangle in memory as well as in the file.
                    if (m_clPunkte.SIDE(lTemp1, lTemp2, lTemp3) < 0)
                    {
                        // Reihenfolge der Punkte im Dreieck ändern
                        m_clDreieck[lIndDreieck].m_lIndPkt1 = lTemp2;
                        m_clDreieck[lIndDreieck].m_lIndPkt2 = lTemp1;
                    }
                    clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt1);
                    clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt2);
                    clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt3);
                    clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lFlag);
                }

                // Rand und Bruchkanten
                clXYZWriter.Write(m_bMit_Bruchkanten);
                clXYZWriter.Write(m_bMit_Aussenrand);
                clXYZWriter.Write(m_bMit_Innenrand);

                // Rand gegen Uhrzeiger sortieren
                if (m_bMit_Aussenrand)
                {
                    // m_clRand is sorted counter-clockwise against m_clPunkte before saving. It is
                    // written only when m_bMit_Aussenrand is set, so a reader must test the flag
                    // written just above.
                    m_clRand.GegenUhrzeigersinn(m_clPunkte);
                    m_clRand.Save(clXYZWriter);
                }
                // One count and all of m_clBrks follow when either m_bMit_Bruchkanten or
                // m_bMit_Innenrand is set. With both flags cleared, nothing follows the flags or
                // m_clRand.
                if (m_bMit_Bruchkanten || m_bMit_Innenrand)
                {
                    clXYZWriter.Write(m_clBrks.Count);  // Anzahl Bruchkantenpolygone
                    for (int i = 0; i < m_clBrks.Count; i++)
                    {
                        m_clBrks[i].Save(clXYZWriter);
                    }
                }

            }
            finally
            {
                // The finally block closes the writer and its file even if one of the Save calls
                // throws.
                clXYZWriter.Close();
            }
            return DGM_Result.OK;
        }

        /// <summary>
        /// Writes the same content as SaveDgmToFile in the format 5 layout. It differs only in its
        /// header text and in leaving out the m_bIsDynDGM Boolean after m_bMit_Attributen.
        /// </summary>
        public DGM_Result SaveDgmToFile_DgmDGXversion_5()
        {
            if (string.IsNullOrEmpty(FileName_Dg1))
                return DGM_Result.ERR_Filename_NullOrEmpty;
            DGM_Result err = eKomprimiereDGM(true);
            if (System.IO.File.Exists(FileName_Dg0))
                System.IO.File.Delete(FileName_Dg0);
            if (System.IO.File.Exists(FileName_Dg1))
                System.IO.File.Delete(FileName_Dg1);
            if (System.IO.File.Exists(FileName_Dg2))
                System.IO.File.Delete(FileName_Dg2);
            if (System.IO.File.Exists(FileName_Dg3))    // .DG3-Datei löschen, wenn vorhanden!
                System.IO.File.Delete(FileName_Dg3);

            System.IO.FileStream clFileStream;
            System.IO.BinaryWriter clXYZWriter;

            clFileStream = new System.IO.FileStream(FileName_Dg1, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            if (clFileStream == null || clFileStream == null)
                return DGM_Result.ERR_OpeningSaveFile;
            clXYZWriter = new System.IO.BinaryWriter(clFileStream);
            if (clXYZWriter == null || clXYZWriter == null)
                return DGM_Result.ERR_OpeningSaveFile;

            // Dateikennung und Verions-Nr. schreiben
            clXYZWriter.Write(melbeVikRes.DgmDGXversion_5);

            clXYZWriter.Write(m_bMit_Attributen);
            clXYZWriter.Write(m_bImBksTrianguliert);
            m_clBks.Save(clXYZWriter);

            // PUNKTE
            clXYZWriter.Write(m_clPunkte.Count);  // Anzahl Punkte
            for (int lIndex = 0; lIndex < m_clPunkte.Count; lIndex++)
            {
                Point3D pPkt = KoordWcs(lIndex);
                clXYZWriter.Write(m_clPunkte[lIndex].m_csPunktNr);
                clXYZWriter.Write(pPkt.X);
                clXYZWriter.Write(pPkt.Y);
                clXYZWriter.Write(pPkt.Z);
                clXYZWriter.Write(m_clPunkte[lIndex].m_dAttribut);
            }

            // DREIECKE
            clXYZWriter.Write(m_clDreieck.Count);  // Anzahl Dreiecke
            int lTemp1, lTemp2, lTemp3;
            for (int lIndDreieck = 0; lIndDreieck < m_clDreieck.Count; lIndDreieck++)
            {
                // Prüfen, ob Dreieck im Rechtssystem definiert wurde
                lTemp1 = m_clDreieck[lIndDreieck].m_lIndPkt1;
                lTemp2 = m_clDreieck[lIndDreieck].m_lIndPkt2;
                lTemp3 = m_clDreieck[lIndDreieck].m_lIndPkt3;
                if (m_clPunkte.SIDE(lTemp1, lTemp2, lTemp3) < 0)
                {
                    // Reihenfolge der Punkte im Dreieck ändern
                    m_clDreieck[lIndDreieck].m_lIndPkt1 = lTemp2;
                    m_clDreieck[lIndDreieck].m_lIndPkt2 = lTemp1;
                }
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt1);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt2);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt3);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lFlag);
            }

            // Rand und Bruchkanten
            clXYZWriter.Write(m_bMit_Bruchkanten);
            clXYZWriter.Write(m_bMit_Aussenrand);
            clXYZWriter.Write(m_bMit_Innenrand);

            // Rand gegen Uhrzeiger sortieren
            if (m_bMit_Aussenrand)
            {
                m_clRand.GegenUhrzeigersinn(m_clPunkte);
                m_clRand.Save(clXYZWriter);
            }
            if (m_bMit_Bruchkanten || m_bMit_Innenrand)
            {
                clXYZWriter.Write(m_clBrks.Count);  // Anzahl Bruchkantenpolygone
                for (int i = 0; i < m_clBrks.Count; i++)
                {
                    m_clBrks[i].Save(clXYZWriter);
                }
            }

            clXYZWriter.Close();
            return DGM_Result.OK;
        }
        #endregion

        #region SaveDgmToFileAsDG3
        /// <summary>
        /// Writes the format 6 layout to FileName_Dg3 instead of FileName_Dg1 and leaves the other
        /// companion files in place. Compaction runs before the file name is checked, so it also
        /// happens when the call returns ERR_Filename_NullOrEmpty.
        /// </summary>
        public DGM_Result SaveDgmToFileAsDG3()
        {

            DGM_Result err = eKomprimiereDGM(true);

            if (string.IsNullOrEmpty(FileName_Dg3))
                return DGM_Result.ERR_Filename_NullOrEmpty;
            // Only the target file is deleted first, because OpenOrCreate would otherwise write
            // over a longer old file without truncating it.
            if (System.IO.File.Exists(FileName_Dg3))    // .DG3-Datei löschen, wenn vorhanden!
                System.IO.File.Delete(FileName_Dg3);

            System.IO.FileStream clFileStream;
            System.IO.BinaryWriter clXYZWriter;

            clFileStream = new System.IO.FileStream(FileName_Dg3, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            if (clFileStream == null || clFileStream == null)
                return DGM_Result.ERR_OpeningSaveFile;
            clXYZWriter = new System.IO.BinaryWriter(clFileStream);
            if (clXYZWriter == null || clXYZWriter == null)
                return DGM_Result.ERR_OpeningSaveFile;

            // Dateikennung und Verions-Nr. schreiben
            clXYZWriter.Write(melbeVikRes.DgmDGXversion_6);

            clXYZWriter.Write(m_bMit_Attributen);
            clXYZWriter.Write(m_bIsDynDGM);
            clXYZWriter.Write(m_bImBksTrianguliert);
            m_clBks.Save(clXYZWriter);

            // PUNKTE
            clXYZWriter.Write(m_clPunkte.Count);  // Anzahl Punkte
            for (int lIndex = 0; lIndex < m_clPunkte.Count; lIndex++)
            {
                Point3D pPkt = KoordWcs(lIndex);
                clXYZWriter.Write(m_clPunkte[lIndex].m_csPunktNr);
                clXYZWriter.Write(pPkt.X);
                clXYZWriter.Write(pPkt.Y);
                clXYZWriter.Write(pPkt.Z);
                clXYZWriter.Write(m_clPunkte[lIndex].m_dAttribut);
            }

            // DREIECKE
            clXYZWriter.Write(m_clDreieck.Count);  // Anzahl Dreiecke
            int lTemp1, lTemp2, lTemp3;
            for (int lIndDreieck = 0; lIndDreieck < m_clDreieck.Count; lIndDreieck++)
            {
                // Prüfen, ob Dreieck im Rechtssystem definiert wurde
                lTemp1 = m_clDreieck[lIndDreieck].m_lIndPkt1;
                lTemp2 = m_clDreieck[lIndDreieck].m_lIndPkt2;
                lTemp3 = m_clDreieck[lIndDreieck].m_lIndPkt3;
                if (m_clPunkte.SIDE(lTemp1, lTemp2, lTemp3) < 0)
                {
                    // Reihenfolge der Punkte im Dreieck ändern
                    m_clDreieck[lIndDreieck].m_lIndPkt1 = lTemp2;
                    m_clDreieck[lIndDreieck].m_lIndPkt2 = lTemp1;
                }
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt1);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt2);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt3);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lFlag);
            }

            // Rand und Bruchkanten
            clXYZWriter.Write(m_bMit_Bruchkanten);
            clXYZWriter.Write(m_bMit_Aussenrand);
            clXYZWriter.Write(m_bMit_Innenrand);

            // Rand gegen Uhrzeiger sortieren
            if (m_bMit_Aussenrand)
            {
                m_clRand.GegenUhrzeigersinn(m_clPunkte);
                m_clRand.Save(clXYZWriter);
            }
            if (m_bMit_Bruchkanten || m_bMit_Innenrand)
            {
                clXYZWriter.Write(m_clBrks.Count);  // Anzahl Bruchkantenpolygone
                for (int i = 0; i < m_clBrks.Count; i++)
                {
                    m_clBrks[i].Save(clXYZWriter);
                }
            }

            clXYZWriter.Close();
            return DGM_Result.OK;
        }

        /// <summary>
        /// Format 5 counterpart of SaveDgmToFileAsDG3: same target FileName_Dg3, but with the
        /// DgmDGXversion_5 header and without the m_bIsDynDGM Boolean.
        /// </summary>
        public DGM_Result SaveDgmToFileAsDG3_DgmDGXversion_5()
        {

            DGM_Result err = eKomprimiereDGM(true);

            if (string.IsNullOrEmpty(FileName_Dg3))
                return DGM_Result.ERR_Filename_NullOrEmpty;
            if (System.IO.File.Exists(FileName_Dg3))    // .DG3-Datei löschen, wenn vorhanden!
                System.IO.File.Delete(FileName_Dg3);

            System.IO.FileStream clFileStream;
            System.IO.BinaryWriter clXYZWriter;

            clFileStream = new System.IO.FileStream(FileName_Dg3, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            if (clFileStream == null || clFileStream == null)
                return DGM_Result.ERR_OpeningSaveFile;
            clXYZWriter = new System.IO.BinaryWriter(clFileStream);
            if (clXYZWriter == null || clXYZWriter == null)
                return DGM_Result.ERR_OpeningSaveFile;

            // Dateikennung und Verions-Nr. schreiben
            clXYZWriter.Write(melbeVikRes.DgmDGXversion_5);

            clXYZWriter.Write(m_bMit_Attributen);
            clXYZWriter.Write(m_bImBksTrianguliert);
            m_clBks.Save(clXYZWriter);

            // PUNKTE
            clXYZWriter.Write(m_clPunkte.Count);  // Anzahl Punkte
            for (int lIndex = 0; lIndex < m_clPunkte.Count; lIndex++)
            {
                Point3D pPkt = KoordWcs(lIndex);
                clXYZWriter.Write(m_clPunkte[lIndex].m_csPunktNr);
                clXYZWriter.Write(pPkt.X);
                clXYZWriter.Write(pPkt.Y);
                clXYZWriter.Write(pPkt.Z);
                clXYZWriter.Write(m_clPunkte[lIndex].m_dAttribut);
            }

            // DREIECKE
            clXYZWriter.Write(m_clDreieck.Count);  // Anzahl Dreiecke
            int lTemp1, lTemp2, lTemp3;
            for (int lIndDreieck = 0; lIndDreieck < m_clDreieck.Count; lIndDreieck++)
            {
                // Prüfen, ob Dreieck im Rechtssystem definiert wurde
                lTemp1 = m_clDreieck[lIndDreieck].m_lIndPkt1;
                lTemp2 = m_clDreieck[lIndDreieck].m_lIndPkt2;
                lTemp3 = m_clDreieck[lIndDreieck].m_lIndPkt3;
                if (m_clPunkte.SIDE(lTemp1, lTemp2, lTemp3) < 0)
                {
                    // Reihenfolge der Punkte im Dreieck ändern
                    m_clDreieck[lIndDreieck].m_lIndPkt1 = lTemp2;
                    m_clDreieck[lIndDreieck].m_lIndPkt2 = lTemp1;
                }
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt1);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt2);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt3);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lFlag);
            }

            // Rand und Bruchkanten
            clXYZWriter.Write(m_bMit_Bruchkanten);
            clXYZWriter.Write(m_bMit_Aussenrand);
            clXYZWriter.Write(m_bMit_Innenrand);

            // Rand gegen Uhrzeiger sortieren
            if (m_bMit_Aussenrand)
            {
                m_clRand.GegenUhrzeigersinn(m_clPunkte);
                m_clRand.Save(clXYZWriter);
            }
            if (m_bMit_Bruchkanten || m_bMit_Innenrand)
            {
                clXYZWriter.Write(m_clBrks.Count);  // Anzahl Bruchkantenpolygone
                for (int i = 0; i < m_clBrks.Count; i++)
                {
                    m_clBrks[i].Save(clXYZWriter);
                }
            }

            clXYZWriter.Close();
            return DGM_Result.OK;
        }

        /// <summary>
        /// Writes the format 3 layout to FileName_Dg1, using fixed-width fields and Int32 flags
        /// instead of length-prefixed strings and Booleans. It returns no result code.
        /// </summary>
        internal void SaveDgmToFile_V3()
        {
            // Calls KomprimiereDGM rather than eKomprimiereDGM, then deletes all four companion
            // files as SaveDgmToFile does.
            KomprimiereDGM(true);

            if (System.IO.File.Exists(FileName_Dg0))
                System.IO.File.Delete(FileName_Dg0);
            if (System.IO.File.Exists(FileName_Dg1))
                System.IO.File.Delete(FileName_Dg1);
            if (System.IO.File.Exists(FileName_Dg2))
                System.IO.File.Delete(FileName_Dg2);
            if (System.IO.File.Exists(FileName_Dg3))    // .DG3-Datei löschen, wenn vorhanden!
                System.IO.File.Delete(FileName_Dg3);

            FileStream clFileStream;
            BinaryWriter clXYZWriter;

            clFileStream = new FileStream(FileName_Dg1, FileMode.OpenOrCreate, FileAccess.Write);
            if (clFileStream == null || clFileStream == null)
                return;
            clXYZWriter = new BinaryWriter(clFileStream);
            if (clXYZWriter == null || clXYZWriter == null)
                return;

            // Dateikennung und V.-Nr. schreiben
            char[] sc_lDGversion;
            // The header text plus a literal "0" is written as raw characters with no length
            // prefix, unlike the Write(string) headers of formats 5 and 6.
            sc_lDGversion = (aldenor.DGM.Properties.melbeVikRes.DgmDGXversion_3 + "0").ToCharArray();
            clXYZWriter.Write(sc_lDGversion);

            // In this layout Booleans are stored as Int32 values 1 or 0, here for
            // m_bMit_Attributen and m_bImBksTrianguliert. The V3 form of m_clBks follows them.
            int i = m_bMit_Attributen ? 1 : 0;
            clXYZWriter.Write(i);
            int j = m_bImBksTrianguliert ? 1 : 0;
            clXYZWriter.Write(j);
            m_clBks.Save_V3(clXYZWriter);

            // Punkte
            clXYZWriter.Write(m_clPunkte.Count);  // Anzahl Punkte
            for (int lIndex = 0; lIndex < m_clPunkte.Count; lIndex++)
            {
                Point3D pPkt = KoordWcs(lIndex);
                // The point number is padded with NUL characters and cut to exactly ten
                // characters, giving a fixed-width field. For example, "P12" becomes "P12" plus
                // seven NULs, and "ABCDEFGHIJKL" becomes "ABCDEFGHIJ".
                char[] sc_lPunktNr = m_clPunkte[lIndex].m_csPunktNr.PadRight(10, '\x0').Substring(0, 10).ToCharArray();
                clXYZWriter.Write(sc_lPunktNr);
                clXYZWriter.Write(pPkt.X);
                clXYZWriter.Write(pPkt.Y);
                clXYZWriter.Write(pPkt.Z);
                clXYZWriter.Write(m_clPunkte[lIndex].m_dAttribut);
            }

            // Dreiecke
            clXYZWriter.Write(m_clDreieck.Count);  // Anzahl Dreiecke
            int lTemp1, lTemp2, lTemp3;
            for (int lIndDreieck = 0; lIndDreieck < m_clDreieck.Count; lIndDreieck++)
            {
                // Prüfen, ob Dreieck im Rechtssystem definiert wurde
                lTemp1 = m_clDreieck[lIndDreieck].m_lIndPkt1;
                lTemp2 = m_clDreieck[lIndDreieck].m_lIndPkt2;
                lTemp3 = m_clDreieck[lIndDreieck].m_lIndPkt3;
                // Orientation here is handled by CheckCounterClock against m_clPunkte rather than
                // the SIDE test used by the other save methods. The triangle is written with
                // whatever indices that call leaves.
                m_clDreieck[lIndDreieck].CheckCounterClock(m_clPunkte);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt1);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt2);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lIndPkt3);
                clXYZWriter.Write(m_clDreieck[lIndDreieck].m_lFlag);
            }

            // Rand und Bruchkanten
            int t = m_bMit_Bruchkanten ? 1 : 0;
            // The three flags m_bMit_Bruchkanten, m_bMit_Aussenrand and m_bMit_Innenrand are
            // written as Int32 1 or 0, in that order.
            int s = m_bMit_Aussenrand ? 1 : 0;
            int u = m_bMit_Innenrand ? 1 : 0;

            clXYZWriter.Write(t);
            clXYZWriter.Write(s);
            clXYZWriter.Write(u);

            // Rand gegen Uhrzeiger sortieren
            if (m_bMit_Aussenrand)
            {
                m_clRand.GegenUhrzeigersinn(m_clPunkte);
                // m_clRand and each polygon of m_clBrks use their Save_V3 forms, so the whole file
                // stays in the format 3 layout.
                m_clRand.Save_V3(clXYZWriter);
            }
            if (m_bMit_Bruchkanten || m_bMit_Innenrand)
            {
                clXYZWriter.Write(m_clBrks.Count);  // Anzahl Bruchkantenpolygone
                for (int idx = 0; idx < m_clBrks.Count; idx++)
                {
                    m_clBrks[idx].Save_V3(clXYZWriter);
                }
            }

            clXYZWriter.Close();
        }
        #endregion
        #region PunkteLesen
        /// <summary>
        ///  Daten im GEOgraf-OUT Format lesen
        /// </summary>
        public bool PunkteLesen_GEOgraf_OUT(String csFilename)
        {
            string csLine = "";
            // Lines are split on both ':' and ','. A PK line needs at least six fields: the number
            // in field 0 and X, Y, Z in fields 3 to 5, parsed with m_IO_CultureInfo. With a point
            // as decimal sign, "PK1:x,A,100.5,200.25,10" yields X 100.5, Y 200.25 and Z 10.
            string csFS = ":,";
            char[] cF = csFS.ToCharArray();
            String[] csToken;
            int lPkt = 0;
            bool bFirst = true;

            // m_csBaseName is set from the file name before the file is opened, so it changes even
            // when reading fails.
            m_csBaseName = System.IO.Path.GetFileNameWithoutExtension(csFilename);
            System.IO.StreamReader clReader = new StreamReader(csFilename);
            if (clReader == null)
                return (false);
            try
            {
                // A line whose first field starts with neither "PK" nor "LI" is skipped, as is a
                // PK line with fewer than six fields or an LI line with fewer than three.
                while (clReader.Peek() > -1)
                {
                    CL_melbeVik_Punkt clNewPunkt = new CL_melbeVik_Punkt();
                    csLine = clReader.ReadLine();
                    csToken = csLine.Split(cF);
                    if (csToken[0].Trim().StartsWith("PK"))
                    {
                        if (csToken.Length < 6) continue;
                        clNewPunkt.m_csPunktNr = csToken[0].Trim();
                        csLine = csToken[1].Trim();
                        clNewPunkt.m_dKoord.X = double.Parse(csToken[3], m_clApp.m_IO_CultureInfo);
                        clNewPunkt.m_dKoord.Y = double.Parse(csToken[4], m_clApp.m_IO_CultureInfo);
                        clNewPunkt.m_dKoord.Z = double.Parse(csToken[5], m_clApp.m_IO_CultureInfo);
                        clNewPunkt.m_bBeruecksichtigen = true;
                        // IDs count up from 1 within this file, no matter how many points
                        // m_clPunkte already holds.
                        clNewPunkt.m_lID = ++lPkt;
                        m_clPunkte.Add(clNewPunkt);
                        // When the list holds exactly one point, that point seeds the R, H and Z
                        // extents with its X, Y and Z. Every later point widens them through Min
                        // and Max.
                        if (m_clPunkte.Count == 1)
                        {
                            R_min = clNewPunkt.m_dKoord.X; R_max = clNewPunkt.m_dKoord.X;
                            H_min = clNewPunkt.m_dKoord.Y; H_max = clNewPunkt.m_dKoord.Y;
                            Z_min = clNewPunkt.m_dKoord.Z; Z_max = clNewPunkt.m_dKoord.Z;
                        }
                        else
                        {
                            R_min = Math.Min(R_min, clNewPunkt.m_dKoord.X); R_max = Math.Max(R_max, clNewPunkt.m_dKoord.X);
                            H_min = Math.Min(H_min, clNewPunkt.m_dKoord.Y); H_max = Math.Max(H_max, clNewPunkt.m_dKoord.Y);
                            Z_min = Math.Min(Z_min, clNewPunkt.m_dKoord.Z); Z_max = Math.Max(Z_max, clNewPunkt.m_dKoord.Z);
                        }
                    }
                    else if (csToken[0].Trim().StartsWith("LI"))
                    {
                        // Bruchkante  LI "Typ" "BeginPkt Nr." "EndPkt Nr."
                        if (bFirst)
                        {
                            // Before the first LI line is resolved, points within m_dPktFangRadius
                            // of each other are checked once for identity. A failed check ends the
                            // import with false. Any identical points found set m_bKOO_modified
                            // and are reported when the error file is open.
                            if (!m_clPunkte.CheckIdentPkt(m_clApp.m_dPktFangRadius))
                            {
                                return (false);
                            }
                            m_bKOO_modified = m_clPunkte.m_lAnzPktIdent > 0;
                            if (m_bKOO_modified && ErrorDateiOpen)
                                ErrInfo_IdentPunkte();
                            bFirst = false;
                        }
                        if (csToken.Length < 3) continue;
                        CL_melbeVik_POLYGON clLine = new CL_melbeVik_POLYGON();
                        // Every '=' is removed from fields 1 and 2, which are then looked up as
                        // point numbers; "=12" is looked up as "12". Both points must already have
                        // been read from earlier PK lines.
                        csToken[1] = csToken[1].Trim().Replace(@"=", "");
                        csToken[2] = csToken[2].Trim().Replace(@"=", "");
                        clLine.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
                        bool bSorted = false;
                        int lPkt1 = m_clPunkte.IndexNrSorted(csToken[1], out bSorted);
                        int lPkt2 = m_clPunkte.IndexNrSorted(csToken[2], out bSorted);
                        // An unknown number is reported as fatal error 34055 naming that number,
                        // and the whole import returns false.
                        if (lPkt1 < 0)  // nein
                        {
                            ErrorMessage(34055, melbeVikRes.IDS_DGMLIB_34055, DGM_ErrorLevel.DGM_FATAL_ERROR, csToken[1]);
                            return (false);
                        }
                        if (lPkt2 < 0)  // nein
                        {
                            ErrorMessage(34055, melbeVikRes.IDS_DGMLIB_34055, DGM_ErrorLevel.DGM_FATAL_ERROR, csToken[2]);
                            return (false);
                        }
                        // Each LI line becomes a two-point polygon of type BRUCHKANTE. Its extents
                        // are computed from m_clPunkte before it joins m_clBrks.
                        clLine.Add(lPkt1);
                        clLine.Add(lPkt2);
                        clLine.Extremwerte(m_clPunkte);
                        m_clBrks.Add(clLine);
                        m_bMit_Bruchkanten = true;
                        m_bBRK_modified = true;
                    }
                }
            }
            finally
            {
                // The reader is closed on every exit, including the early false returns and
                // exceptions from double.Parse.
                clReader.Close();
            }
            // The minimum R and H extents become m_BasePoint. The result of DelDoppeltePunkte is
            // then ORed into m_bKOO_modified.
            m_BasePoint.X = R_min;
            m_BasePoint.Y = H_min;
            m_bKOO_modified |= m_clPunkte.DelDoppeltePunkte();
            return (true);
        }

        /// <summary>
        /// Cuts the next field at the first space if that space lies within nMaxChars, otherwise
        /// after nMaxChars characters or at the line end, and strips leading blanks from the rest.
        /// For example, "12345 678" with 7 gives "12345" and leaves "678".
        /// </summary>
        private string getNextDataColumn_0(ref String csLine, int nMaxChars)    // alte Version
        {
            int iPos1 = -1, iPos2 = -1;
            String csEntry = string.Empty;
            iPos1 = csLine.IndexOf(' ');
            if (iPos1 < 0 || iPos1 > nMaxChars) iPos2 = nMaxChars;
            else iPos2 = iPos1;
            iPos2 = Math.Min(iPos2, csLine.Length);
            csEntry = csLine.Substring(0, iPos2);
            csLine = csLine.Substring(iPos2).TrimStart();
            return csEntry;
        }

        /// <summary>
        /// Cuts exactly nMaxChars characters, or the whole of a shorter line, and trims only the
        /// returned field, so the remainder keeps its column positions. For example, "ab
        /// cdefghij" with 5 gives "ab" and leaves "cdefghij".
        /// </summary>
        private string getNextDataColumn(ref String csLine, int nMaxChars)
        {
            String csEntry = string.Empty;
            int iPos2 = -1;
            iPos2 = Math.Min(nMaxChars, csLine.Length);
            csEntry = csLine.Substring(0, iPos2).Trim();
            csLine = csLine.Substring(iPos2);
            return csEntry;
        }

        /// <summary>
        /// Parses one point from fixed columns: a 7-character number stored trimmed and
        /// upper-cased, one skipped character, then three 10-character fields X, Y, Z. On a parse
        /// failure clNewPunkt becomes null. The unread rest of the line is always returned.
        /// </summary>
        private string REB_ScanPunkt_DA45(string csLine_DA45, out CL_melbeVik_Punkt clNewPunkt)  // alte Version
        {
            String csLine = csLine_DA45;
            String csEntry = string.Empty;
            double dEntry = 0.0d;
            // The ID is the next position in m_clPunkte. The point is not added here, so two calls
            // with no Add between them produce the same ID.
            int lID = m_clPunkte.Count + 1;
            clNewPunkt = new CL_melbeVik_Punkt();
            csEntry = getNextDataColumn(ref csLine, 7);
            clNewPunkt.m_csPunktNr = csEntry.Trim().ToUpper();
            clNewPunkt.m_bBeruecksichtigen = true;
            clNewPunkt.m_lID = lID++;
            csLine = csLine.Substring(1);
            csEntry = getNextDataColumn(ref csLine, 10);
            if (!double.TryParse(csEntry, out dEntry))
            {
                clNewPunkt = null;
                return csLine;
            }
            // Values are stored in thousandths, so dividing by 1000 turns "1234567" into 1234.567.
            clNewPunkt.Koordinaten.X = dEntry / 1000.0d;
            csEntry = getNextDataColumn(ref csLine, 10);
            if (!double.TryParse(csEntry, out dEntry))
            {
                clNewPunkt = null;
                return csLine;
            }
            clNewPunkt.Koordinaten.Y = dEntry / 1000.0d;
            csEntry = getNextDataColumn(ref csLine, 10);
            if (!double.TryParse(csEntry, out dEntry))
            {
                clNewPunkt = null;
                return csLine;
            }
            clNewPunkt.Koordinaten.Z = dEntry / 1000.0d;
            return csLine;
        }

        /// <summary>
        /// Fields 0 to 3 are the number, X, Y and Z of the first point. With exactly eight fields,
        /// fields 4 to 7 describe a second point whose ID is one higher. A bad first coordinate
        /// returns false with clNewPunkt null; a bad second coordinate only drops clNewPunkt2 and
        /// still returns true.
        /// </summary>
        private bool REB_ScanPunkt_DA45(string[] csToken, out CL_melbeVik_Punkt clNewPunkt, out CL_melbeVik_Punkt clNewPunkt2)
        {
            // neue Version
            String csData = string.Empty;
            double dData = 0.0d;
            int lID = m_clPunkte.Count + 1;

            clNewPunkt = new CL_melbeVik_Punkt();
            clNewPunkt2 = null;
            clNewPunkt.m_csPunktNr = csToken[0].Trim().ToUpper();
            clNewPunkt.m_bBeruecksichtigen = true;
            clNewPunkt.m_lID = lID++;
            csData = csToken[1].Trim();
            if (!double.TryParse(csData, out dData))
            {
                clNewPunkt = null;
                return false;
            }
            clNewPunkt.Koordinaten.X = dData / 1000.0d;
            csData = csToken[2].Trim();
            if (!double.TryParse(csData, out dData))
            {
                clNewPunkt = null;
                return false;
            }
            clNewPunkt.Koordinaten.Y = dData / 1000.0d;
            csData = csToken[3].Trim();
            if (!double.TryParse(csData, out dData))
            {
                clNewPunkt = null;
                return false;
            }
            clNewPunkt.Koordinaten.Z= dData/ 1000.0d;
            if (csToken.Length == 8)     // Punkte2 vorhanden
            {
                clNewPunkt2 = new CL_melbeVik_Punkt();
                clNewPunkt2.m_csPunktNr = csToken[4].Trim().ToUpper();
                clNewPunkt2.m_bBeruecksichtigen = true;
                clNewPunkt2.m_lID = lID++;
                csData = csToken[5].Trim();
                if (!double.TryParse(csData, out dData))
                {
                    clNewPunkt2 = null;
                    return true;
                }
                clNewPunkt2.Koordinaten.X = dData / 1000.0d;
                csData = csToken[6].Trim();
                if (!double.TryParse(csData, out dData))
                {
                    clNewPunkt2 = null;
                    return true;
                }
                clNewPunkt2.Koordinaten.Y = dData / 1000.0d;
                csData = csToken[7].Trim();
                if (!double.TryParse(csData, out dData))
                {
                    clNewPunkt2 = null;
                    return true;
                }
                clNewPunkt2.Koordinaten.Z = dData / 1000.0d;
            }
            return true;
        }

        /// <summary>
        /// Picks the parser for a line. A line with four or eight space-separated fields goes to
        /// the token form and returns an empty remainder. Any other line is read by fixed columns,
        /// and text left after the first point is taken as a second point.
        /// </summary>
        private string REB_ScanPunkt_DA45(string csLine_DA45, out CL_melbeVik_Punkt clNewPunkt, out CL_melbeVik_Punkt clNewPunkt2) // neue Version
        {
            String csLine = csLine_DA45;
            char[] cF = { ' ' };
            String[] csToken = null;
            clNewPunkt = new CL_melbeVik_Punkt();
            clNewPunkt2 = null;
            csToken = csLine.Split(cF, System.StringSplitOptions.RemoveEmptyEntries);
            if (csToken.Length == 4 || csToken.Length == 8)
            {
                REB_ScanPunkt_DA45(csToken, out clNewPunkt, out clNewPunkt2);
                return string.Empty;
            }

            csLine = REB_ScanPunkt_DA45(csLine, out clNewPunkt);
            if (clNewPunkt != null)
            {
                if (csLine.Length > 0) // Punkte2 vorhanden
                {
                    // Two characters are skipped between the first point's Z field and the second
                    // point's number column.
                    csLine = csLine.Substring(2);
                    csLine = REB_ScanPunkt_DA45(csLine, out clNewPunkt2);
                    if (clNewPunkt2 != null)
                        clNewPunkt2.m_lID = clNewPunkt.m_lID + 1;
                }
            }

            return csLine;
        }
        #endregion
    }
}
