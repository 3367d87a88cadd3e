/*
 * Holds a table of point symbols that maps a user code to a drawing symbol, a layer, two label
 * positions and four offsets. The table is read from a text definition file, one line per symbol,
 * or from an XML file. Load_LastUsed prefers the XML file in the given folder and falls back to
 * the text file when the XML file is absent. The container fills itself by parsing each text line
 * into a new symbol, and lookups go by exact user code. XML loading never returns null; it returns
 * an empty container on any failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using System.IO;
using System.Globalization;

using System.Xml.Schema;


namespace aldenor.DGM
{
    public class CL_melbeVik_PointSymbol
    {
        /// <summary>
        /// These fields are internal so the container can read them directly; IndexOfSymbol matches
        /// on m_csUserKz.
        /// </summary>
        internal string m_csUserKz;

        internal string m_csSymbol;

        internal string m_csLayer;

        /// <summary>
        /// Position of the point-number label; PositionPointNo exposes it.
        /// </summary>
        internal eDGM_PntSymAttrPosition m_ePosPktNr;

        /// <summary>
        /// Position of the second label; PositionAttribute exposes it.
        /// </summary>
        internal eDGM_PntSymAttrPosition m_ePosHoehe;

        /// <summary>
        /// Label offsets, read from a text line only when at least one position is set.
        /// </summary>
        internal double m_dXminus;
        internal double m_dXplus;
        internal double m_dYminus;
        internal double m_dYplus;

        public CL_melbeVik_PointSymbol()
        {
            m_csUserKz = string.Empty;
            m_csSymbol = string.Empty;
            // New symbols start on layer "0" with no label positions and zero offsets, and
            // ScanLine keeps these values for anything it does not set.
            m_csLayer = "0";
            m_ePosPktNr = eDGM_PntSymAttrPosition.None;
            m_ePosHoehe = eDGM_PntSymAttrPosition.None;
            m_dXminus = 0.0;
            m_dXplus = 0.0;
            m_dYminus = 0.0;
            m_dYplus = 0.0;
        }

        public string UserSymbolName
        {
            get { return m_csUserKz; }
            set { m_csUserKz = value; }
        }

        public string InternalSymbolName
        {
            get { return m_csSymbol; }
            set { m_csSymbol = value; }
        }

        public string Layer
        {
            get { return m_csLayer; }
            set { m_csLayer = value; }
        }

        public eDGM_PntSymAttrPosition PositionPointNo
        {
            get { return m_ePosPktNr; }
            set { m_ePosPktNr = value; }
        }

        public eDGM_PntSymAttrPosition PositionAttribute
        {
            get { return m_ePosHoehe; }
            set { m_ePosHoehe = value; }
        }

        public double Xplus
        {
            get { return m_dXplus; }
            set { m_dXplus = value; }
        }
        public double Xminus
        {
            get { return m_dXminus; }
            set { m_dXminus = value; }
        }
        public double Yplus
        {
            get { return m_dYplus; }
            set { m_dYplus = value; }
        }
        public double Yminus
        {
            get { return m_dYminus; }
            set { m_dYminus = value; }
        }

        internal bool ScanLine(string csLine)
        {
            char[] csDelimiters = { ' ', '\t', ';' };
            // Runs of spaces, tabs and semicolons count as one separator. Example: "P1 SYM L1 UR
            // OL 0.5 1 0.5 1" gives nine words, so P1→code, SYM→symbol, L1→layer, UR→point-number
            // position, OL→second position, then Xminus 0.5, Xplus 1, Yminus 0.5, Yplus 1.
            string[] csWords = csLine.Split(csDelimiters, StringSplitOptions.RemoveEmptyEntries);
            // Lines with fewer than five words, blank lines included, are rejected, and the caller
            // skips them.
            if (csWords.Length < 5)
                return false;

            double dRead;
            CultureInfo ci = CultureInfo.InvariantCulture;
            try
            {
                m_csUserKz = csWords[0];
                m_csSymbol = csWords[1];
                m_csLayer = csWords[2];
                // An unknown position code leaves the field at None from the constructor.
                switch (csWords[3].ToUpper())
                {
                    case "A1":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.A1;
                        break;
                    case "A2":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.A2;
                        break;
                    case "UR":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.UR;
                        break;
                    case "UL":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.UL;
                        break;
                    case "OR":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.OR;
                        break;
                    case "OL":
                        m_ePosPktNr = eDGM_PntSymAttrPosition.OL;
                        break;
                }
                switch (csWords[4].ToUpper())
                {
                    case "A1":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.A1;
                        break;
                    case "A2":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.A2;
                        break;
                    case "UR":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.UR;
                        break;
                    case "UL":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.UL;
                        break;
                    case "OR":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.OR;
                        break;
                    case "OL":
                        m_ePosHoehe = eDGM_PntSymAttrPosition.OL;
                        break;
                }
                // This relies on the enum order, where any set position compares greater than
                // None.
                if (m_ePosHoehe > eDGM_PntSymAttrPosition.None || m_ePosPktNr > eDGM_PntSymAttrPosition.None)
                {
                    // Offsets are parsed with the invariant culture, so a dot is the decimal sign.
                    // A word that does not parse leaves that offset at 0.0.
                    if (double.TryParse(csWords[5], NumberStyles.Number, ci, out dRead))
                        m_dXminus = dRead;
                    if (double.TryParse(csWords[6], NumberStyles.Number, ci, out dRead))
                        m_dXplus = dRead;
                    if (double.TryParse(csWords[7], NumberStyles.Number, ci, out dRead))
                        m_dYminus = dRead;
                    if (double.TryParse(csWords[8], NumberStyles.Number, ci, out dRead))
                        m_dYplus = dRead;
                }
            }
            catch
            {
            }
            // With five to eight words, the first missing index throws and the empty catch ends
            // parsing. The offsets read so far are kept, and the line is still accepted.
            return true;
        }
    }

    /// <summary>
    /// Liste der Punktsymbole
    /// </summary>
    public class CL_melbeVik_PointSymbolContainer : List<CL_melbeVik_PointSymbol>
    {
        /// <summary>
        /// XmlSerializer writes only the list items of a List-derived class, so these two fields
        /// are never saved to or loaded from XML.
        /// </summary>
        internal string m_csStdKzSymbol;

        internal string m_csStdSymbolDatei;

        public CL_melbeVik_PointSymbolContainer()
        {
            m_csStdKzSymbol = string.Empty;
            m_csStdSymbolDatei = string.Empty;
        }

        #region Laden und Speichern als FMTX-Datei

        /// <summary>
        /// Lade die letzte gespeicherte Konfiguration aus der FMTX-Datei, wenn nicht vorhanden, dann
        /// lade die Defaultdefinitionen aus der SYT-Datei
        /// </summary>
        /// <param name="csUserIniPath">Initialisierungsverzeichnis</param>
        /// <returns>Objekt der Punktsymbole</returns>
        public static CL_melbeVik_PointSymbolContainer Load_LastUsed(string csUserIniPath)
        {
            CL_melbeVik_PointSymbolContainer clSyt;

            // The file names come from the resources. An existing XML file is used even if it
            // fails to load, and then an empty container is returned with no fallback to the text
            // file.
            string csFileName = Path.Combine(csUserIniPath, Properties.melbeVikRes.File_melbeVik_FMTX);
            if (File.Exists(csFileName))
            {
                clSyt = CL_melbeVik_PointSymbolContainer.Deserialize(csFileName);
                return clSyt;
            }

            csFileName = Path.Combine(csUserIniPath, Properties.melbeVikRes.File_aldenorSymSyt);
            clSyt = new CL_melbeVik_PointSymbolContainer();
            clSyt.LoadFromSytFile(csFileName);
            return clSyt;
        }

        /// <summary>
        /// Lade die Konfiguration aus einer SYT-Datei
        /// </summary>
        /// <param name="csFileName">DateinName</param>
        public void LoadFromSytFile(string csFileName)
        {
            // A missing or unopenable file leaves the current contents untouched; Clear runs only
            // after the file is open.
            if (!File.Exists(csFileName))
                return;

            //STREAM-Dateiobjekt
            StreamReader file;
            try
            {
                file = new StreamReader(csFileName);
                if (file == null)
                    return;
            }
            catch
            {
                return;
            }

            Clear();

            while (!file.EndOfStream)
            {
                string csZeile = file.ReadLine();
                csZeile = csZeile.Trim();
                // Lines starting with a semicolon after trimming are comment lines.
                if (csZeile.StartsWith(";"))
                    continue;

                CL_melbeVik_PointSymbol clSymbol = new CL_melbeVik_PointSymbol();
                if (!clSymbol.ScanLine(csZeile))
                {
                    continue;
                }
                // Duplicate user codes are all added; IndexOfSymbol then finds only the first.
                this.Add(clSymbol);
            }
            file.Close();
        }


        /// <summary>
        /// Sucht den Index des Symbols mit dem übergebenen Benutzerkennzeichen
        /// </summary>
        /// <param name="csText">Benutzerkennzeichen</param>
        /// <returns>Index oder -1</returns>
        public int IndexOfSymbol(string csText)
        {
            if (string.IsNullOrEmpty(csText))
                return -1;
            for (int i = 0; i < this.Count; i++)
            {
                // The match is exact and case-sensitive, so "p1" does not find "P1".
                if (csText.Equals(this[i].m_csUserKz))
                    return i;
            }
            return -1;
        }
        #endregion

        #region Serialisieren

        /// <summary>
        /// Speichert die Punktsymbole als XML-Datei
        /// </summary>
        /// <param name="csFileName">Dateiname</param>
        public void Serialize(string csFileName)
        {
            // A null or empty name writes nothing.
            if (csFileName == null || csFileName.Length <= 0)
                return;
            // Serialize 
            TextWriter writer = null;
            try
            {
                writer = new StreamWriter(csFileName);
                // Each symbol is written through its public properties; the internal fields are
                // not written directly.
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(writer, this);
            }
            catch (Exception exec)
            {
                // Write failures end here, so the caller gets no exception.
                string sMessage = exec.Message;
                if (exec.InnerException != null)
                    sMessage = exec.InnerException.Message;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        static public CL_melbeVik_PointSymbolContainer Deserialize(string csFilename)
        {
            // Every failure returns a new empty container instead of null, so callers cannot tell
            // a failed load from an empty table.
            if (string.IsNullOrEmpty(csFilename))
                return new CL_melbeVik_PointSymbolContainer();

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(CL_melbeVik_PointSymbolContainer));
                FileStream fs = new FileStream(csFilename, FileMode.Open, FileAccess.Read);
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // A file containing a DTD makes the reader throw and yields an empty
                    // container.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    CL_melbeVik_PointSymbolContainer rueckgabeWert = (CL_melbeVik_PointSymbolContainer)xs.Deserialize(XmlReader.Create(fs, settings));
                    fs.Close();
                    return rueckgabeWert;
                }
                catch (Exception exec)
                {
                    string sMessage = exec.Message;
                    if (exec.InnerException != null)
                        sMessage = exec.InnerException.Message;

                    if (fs != null)
                        fs.Close();
                    return new CL_melbeVik_PointSymbolContainer();
                }
            }
            catch (Exception exec)
            {
                // A missing file ends here, because the FileStream constructor throws
                // FileNotFoundException.
                string sMessage = exec.Message;
                if (exec.InnerException != null)
                    sMessage = exec.InnerException.Message;

                return new CL_melbeVik_PointSymbolContainer();
            }
        }
        #endregion
    }
}
