/*
 * Describes one layout for text files of point coordinates and turns single lines of such files
 * into a point record plus a symbol key and a polyline key. A line is parsed in one of three ways:
 * a fixed standard order (number, X, Y, Z, symbol), delimited fields picked by 1-based column
 * number, or fixed character positions with lengths. Point symbols are looked up in a symbol table
 * that is loaded on first use, falling back to the standard symbol key and then to the
 * application's default symbol. The list class stores formats as XML and builds that XML file from
 * an INI section when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Globalization;
using aldenor.Tools;
using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    /// <summary>
    /// Settings of one coordinate file format. Fields are internal, so XmlSerializer ignores them
    /// and writes only the public properties; those marked XmlIgnore hold per-run settings and come
    /// back with constructor values after deserializing.
    /// </summary>
    public class CL_melbeVik_FileFormat
    {
        internal string m_szName;
        internal string m_szSymbolTableFile;
        internal string m_csStdKzSymbol;
        internal eDGM_KooFileType m_eTyp;
        internal Boolean m_bTrennDeziKomma;
        /// <summary>
        /// Every character is a separator, because the string is turned into a char array for
        /// Split; the default "\t ;" splits on tab, space and semicolon.
        /// </summary>
        internal string m_csTrennColumn;
        internal bool m_bMitFormFeed;
        internal int m_nKopfzeilen;

        /// <summary>
        /// Sp values are 1-based field numbers in the delimited mode and 1-based character
        /// positions in the fixed-position mode; 0 means the field is absent. Len values are used
        /// only in the fixed-position mode as character counts.
        /// </summary>
        internal int m_nSpX;
        internal int m_nLenX;

        internal int m_nSpY;
        internal int m_nLenY;

        internal int m_nSpZ;
        internal int m_nLenZ;

        internal int m_nSpPktNr;
        internal int m_nLenPktNr;

        internal int m_nSpKzSymbol;
        internal int m_nLenKzSymbol;

        internal int m_nSpKzPoly;
        internal int m_nLenKzPoly;

        internal double m_dZundef;
        internal bool m_bMitKzPolyline;
        internal bool m_bKzInclKoordinaten;
        /// <summary>
        /// Polyline key value that, when equal to the value in the polyline column and
        /// m_bKzInclKoordinaten is false, makes a scan return true before any coordinates are read.
        /// </summary>
        internal string m_szKzNewLine;

        internal bool m_bTransformPolarKoordinaten;
        internal double m_dMittlMeridian;

        /// <summary>
        /// When true, ScanLine ignores m_eTyp and all column settings and uses ScanLine_Standard.
        /// </summary>
        internal bool m_bUseDefaultFormat;
        internal bool m_bShowSymbols;
        internal bool m_bCreatePolyline;
        internal double m_dMassstab;
        internal double m_dTextHeight;
        internal int m_nDezimal;
        internal string m_csLayer;

        internal string m_csInputFileName;

        /// <summary>
        /// Loaded on first use by GetActualPointSymbol and cleared by SetDefault, so it is loaded
        /// again from the current SymbolTableFileName.
        /// </summary>
        internal CL_melbeVik_PointSymbolContainer m_clSymbolTable;

        /// <summary>
        /// Same values as SetDefault except the name "*NN*" and m_bUseDefaultFormat false, so a new
        /// instance parses by its column settings rather than the standard order.
        /// </summary>
        public CL_melbeVik_FileFormat()
        {
            m_szName = "*NN*";
            m_szSymbolTableFile = CL_melbeVik_App.Defaults.m_csPktSymbolTable;
            m_csStdKzSymbol = CL_melbeVik_App.Defaults.m_csPktSymbolKz;
            m_eTyp = eDGM_KooFileType.ASCII_csv;
            m_bTrennDeziKomma = false;
            m_csTrennColumn = "\t ;";
            m_bMitFormFeed = false;
            m_nKopfzeilen = 0;
            // The default column layout is point number 1, X 2, Y 3, Z 4. With every length 0, the
            // fixed-position mode would read empty fields: Math.Min(0, ...) gives a 0-length
            // substring that does not parse.
            m_nSpX = 2;
            m_nLenX = 0;
            m_nSpY = 3;
            m_nLenY = 0;
            m_nSpZ = 4;
            m_nLenZ = 0;
            m_nSpPktNr = 1;
            m_nLenPktNr = 0;
            m_nSpKzSymbol = 0;
            m_nLenKzSymbol = 0; ;
            m_nSpKzPoly = 0;
            m_nLenKzPoly = 0;
            m_dZundef = 9999.99;
            m_bMitKzPolyline = false;
            m_bKzInclKoordinaten = false;
            m_szKzNewLine = string.Empty;
            m_bTransformPolarKoordinaten = false;
            m_dMittlMeridian = 3.0;
            m_bUseDefaultFormat = false;
            m_bShowSymbols = true;
            m_bCreatePolyline = false;
            m_dMassstab = 1;
            m_dTextHeight = 2.0;
            m_nDezimal = 2;
            m_csLayer = "0";
            m_csInputFileName = string.Empty;
            m_clSymbolTable = null;
        } // constructor

        /// <summary>
        /// Resets every field and marks the format as the standard one, so ScanLine uses
        /// ScanLine_Standard afterwards; the symbol table is dropped and reloaded on its next use.
        /// </summary>
        public void SetDefault()
        {
            m_szName = "Default";
            m_szSymbolTableFile = CL_melbeVik_App.Defaults.m_csPktSymbolTable;
            m_csStdKzSymbol = CL_melbeVik_App.Defaults.m_csPktSymbolKz;
            m_eTyp = eDGM_KooFileType.ASCII_csv;
            m_bTrennDeziKomma = false;
            m_csTrennColumn = "\t ;";
            m_bMitFormFeed = false;
            m_nKopfzeilen = 0;
            m_nSpX = 2;
            m_nLenX = 0;
            m_nSpY = 3;
            m_nLenY = 0;
            m_nSpZ = 4;
            m_nLenZ = 0;
            m_nSpPktNr = 1;
            m_nLenPktNr = 0;
            m_nSpKzSymbol = 0;
            m_nLenKzSymbol = 0;
            m_nSpKzPoly = 0;
            m_nLenKzPoly = 0;
            m_dZundef = 9999.99;
            m_bMitKzPolyline = false;
            m_bKzInclKoordinaten = false;
            m_szKzNewLine = string.Empty;
            m_bTransformPolarKoordinaten = false;
            m_dMittlMeridian = 3.0;
            m_bUseDefaultFormat = true;
            m_bShowSymbols = true;
            m_bCreatePolyline = false;
            m_dMassstab = 1;
            m_dTextHeight = 2.0;
            m_nDezimal = 2;
            m_csLayer = "0";
            m_csInputFileName = string.Empty;
            m_clSymbolTable = null;
        } // SetDefault

        /// <summary>
        /// Field-by-field copy. The symbol table reference is shared, not duplicated, while a clone
        /// whose table is still null loads its own table into its own field.
        /// </summary>
        public CL_melbeVik_FileFormat Clone()
        {
            // The constructor values are all overwritten below, so only the field list here
            // decides what the copy holds; a field added to the class must also be added here.
            CL_melbeVik_FileFormat clNewFmt = new CL_melbeVik_FileFormat();

            clNewFmt.m_szName = this.m_szName;
            clNewFmt.m_szSymbolTableFile = this.m_szSymbolTableFile;
            clNewFmt.m_csStdKzSymbol = this.m_csStdKzSymbol;
            clNewFmt.m_eTyp = this.m_eTyp;
            clNewFmt.m_bTrennDeziKomma = this.m_bTrennDeziKomma;
            clNewFmt.m_csTrennColumn = this.m_csTrennColumn;
            clNewFmt.m_bMitFormFeed = this.m_bMitFormFeed;
            clNewFmt.m_nKopfzeilen = this.m_nKopfzeilen;
            clNewFmt.m_nSpX = this.m_nSpX;
            clNewFmt.m_nLenX = this.m_nLenX;
            clNewFmt.m_nSpY = this.m_nSpY;
            clNewFmt.m_nLenY = this.m_nLenY;
            clNewFmt.m_nSpZ = this.m_nSpZ;
            clNewFmt.m_nLenZ = this.m_nLenZ;
            clNewFmt.m_nSpPktNr = this.m_nSpPktNr;
            clNewFmt.m_nLenPktNr = this.m_nLenPktNr;
            clNewFmt.m_nSpKzSymbol = this.m_nSpKzSymbol;
            clNewFmt.m_nLenKzSymbol = this.m_nLenKzSymbol;
            clNewFmt.m_nSpKzPoly = this.m_nSpKzPoly;
            clNewFmt.m_nLenKzPoly = this.m_nLenKzPoly;
            clNewFmt.m_dZundef = this.m_dZundef;
            clNewFmt.m_bMitKzPolyline = this.m_bMitKzPolyline;
            clNewFmt.m_bKzInclKoordinaten = this.m_bKzInclKoordinaten;
            clNewFmt.m_szKzNewLine = this.m_szKzNewLine;
            clNewFmt.m_bTransformPolarKoordinaten = this.m_bTransformPolarKoordinaten;
            clNewFmt.m_dMittlMeridian = this.m_dMittlMeridian;
            clNewFmt.m_bUseDefaultFormat = this.m_bUseDefaultFormat;
            clNewFmt.m_bShowSymbols = this.m_bShowSymbols;
            clNewFmt.m_bCreatePolyline = this.m_bCreatePolyline;
            clNewFmt.m_dMassstab = this.m_dMassstab;
            clNewFmt.m_dTextHeight = this.m_dTextHeight;
            clNewFmt.m_nDezimal = this.m_nDezimal;
            clNewFmt.m_csLayer = this.m_csLayer;
            clNewFmt.m_csInputFileName = this.m_csInputFileName;
            clNewFmt.m_clSymbolTable = this.m_clSymbolTable;

            return clNewFmt;
        } // Clone

        /////////////////////////////////////////////////////////////////////////
        //
        //   User used Properties
        //
        public string Name { get { return m_szName; } set { m_szName = value; } }
        public string SymbolTableFileName
        {
            get { return m_szSymbolTableFile; }
            set { m_szSymbolTableFile = value; }
        }
        /// <summary>
        /// The input file name is per run and is not written to the XML file.
        /// </summary>
        [XmlIgnore]
        public string InputFileName { get { return m_csInputFileName; } set { m_csInputFileName = value; } }
        public string StdKzSymbol { get { return m_csStdKzSymbol; } set { m_csStdKzSymbol = value; } }

        //
        //   FileType
        //
        public eDGM_KooFileType FileType { get { return m_eTyp; } set { m_eTyp = value; } }

        //    DezimalKomma
        //
        public bool DezimalKomma { get { return m_bTrennDeziKomma; } set { m_bTrennDeziKomma = value; } }

        //    Delimiter
        //
        internal String InternalDelimiter { get { return m_csTrennColumn; } set { m_csTrennColumn = value; } }
        /// <summary>
        /// Public form of the separator set used in the XML file: a tab character is shown as the
        /// token {TAB}. For example, "\t ;" reads as "{TAB} ;" and setting "{TAB} ;" stores "\t ;"
        /// again; InternalDelimiter gives the raw string.
        /// </summary>
        public String Delimiter
        {
            get
            {
                string csDelim = m_csTrennColumn;

                if (csDelim.Contains("\t"))
                    csDelim = csDelim.Replace("\t", "{TAB}");

                return csDelim;
            }
            set
            {
                string csDelim = value;

                if (csDelim.Contains("{TAB}"))
                    csDelim = csDelim.Replace("{TAB}", "\t");

                m_csTrennColumn = csDelim;
            }
        }

        //    WithFormFeed
        //
        public bool WithFormFeed { get { return m_bMitFormFeed; } set { m_bMitFormFeed = value; } }

        //    CountHeaderLines
        //
        public int CountHeaderLines { get { return m_nKopfzeilen; } set { m_nKopfzeilen = value; } }

        //    ColumnPointNo
        //
        public int ColumnPointNo { get { return m_nSpPktNr; } set { m_nSpPktNr = value; } }

        //    LengthPointNo
        //
        public int LengthPointNo { get { return m_nLenPktNr; } set { m_nLenPktNr = value; } }

        //    ColumnX_Value
        //
        public int ColumnX_Value { get { return m_nSpX; } set { m_nSpX = value; } }

        //    LengthX_Value
        //
        public int LengthX_Value { get { return m_nLenX; } set { m_nLenX = value; } }

        //    ColumnY_Value
        //
        public int ColumnY_Value { get { return m_nSpY; } set { m_nSpY = value; } }

        //    LengthY_Value
        //
        public int LengthY_Value { get { return m_nLenY; } set { m_nLenY = value; } }

        //    ColumnZ_Value
        //
        public int ColumnZ_Value { get { return m_nSpZ; } set { m_nSpZ = value; } }

        //    LengthZ_Value
        //
        public int LengthZ_Value { get { return m_nLenZ; } set { m_nLenZ = value; } }

        //    ColumnSymbol
        //
        public int ColumnSymbol { get { return m_nSpKzSymbol; } set { m_nSpKzSymbol = value; } }

        //    LengthSymbol
        //
        public int LengthSymbol { get { return m_nLenKzSymbol; } set { m_nLenKzSymbol = value; } }

        //    ColumnKzPolyEnd
        //
        public int ColumnKzPolyEnd { get { return m_nSpKzPoly; } set { m_nSpKzPoly = value; } }

        //    LengthKzPolyEnd
        //
        public int LengthKzPolyEnd { get { return m_nLenKzPoly; } set { m_nLenKzPoly = value; } }

        //    Z_ValueUndef
        //
        public double Z_ValueUndef { get { return m_dZundef; } set { m_dZundef = value; } }

        //    UseKzPolyEnd
        //
        public bool UseKzPolyEnd { get { return m_bMitKzPolyline; } set { m_bMitKzPolyline = value; } }

        //     KzPolyEndWithKoordinates
        //
        public bool KzPolyEndWithKoordinates { get { return m_bKzInclKoordinaten; } set { m_bKzInclKoordinaten = value; } }

        //     TransformPolarKoordinaten
        //
        public bool TransformPolarKoordinaten { get { return m_bTransformPolarKoordinaten; } set { m_bTransformPolarKoordinaten = value; } }
        public double MittlMeridian { get { return m_dMittlMeridian; } set { m_dMittlMeridian = value; } }
        //     KzPolyEndString
        //
        public string PatternPolyEnd { get { return m_szKzNewLine; } set { m_szKzNewLine = value; } }

        //
        //    internal Properties
        //
        [XmlIgnore]
        public bool UseDefaultFormat { get { return m_bUseDefaultFormat; } set { m_bUseDefaultFormat = value; } }
        /// <summary>
        /// These XmlIgnore display and drawing settings, like UseDefaultFormat above, are not
        /// stored, so a deserialized format has the constructor values for them.
        /// </summary>
        [XmlIgnore]
        public bool ShowSymbols { get { return m_bShowSymbols; } set { m_bShowSymbols = value; } }
        [XmlIgnore]
        public bool CreatePolyline { get { return m_bCreatePolyline; } set { m_bCreatePolyline = value; } }
        [XmlIgnore]
        public double Massstab { get { return m_dMassstab; } set { m_dMassstab = value; } }
        [XmlIgnore]
        public double TextHeight { get { return m_dTextHeight; } set { m_dTextHeight = value; } }
        [XmlIgnore]
        public int DezimalPlaces { get { return m_nDezimal; } set { m_nDezimal = value; } }
        [XmlIgnore]
        public string Layer { get { return m_csLayer; } set { m_csLayer = value; } }
        /// <summary>
        /// Only returns the field; GetActualPointSymbol is what loads the table when it is null.
        /// </summary>
        [XmlIgnore]
        public CL_melbeVik_PointSymbolContainer SymbolTable { get { return m_clSymbolTable; } set { m_clSymbolTable = value; } }

        /// <summary>
        /// Returns true when the symbol table file exists, or when the stored path has a directory
        /// part, even if that file is missing. A bare file name is looked for under the user ini
        /// path, and the field is rewritten to the full path when it is found. Otherwise, with
        /// bSetDefault the field is switched to the default table under that path, and the result
        /// is whether that file exists; a warning box appears only on a false result with
        /// bWithErrorMsg.
        /// </summary>
        public bool CheckSymbolFile(CL_melbeVik_App clDgmApp, bool bSetDefault, bool bWithErrorMsg)
        {
            bool bResult = false;

            if (!File.Exists(m_szSymbolTableFile))
            {
                // True only for a bare name: "a.syt" equals GetFileName("a.syt"), while a path
                // such as "dir\a.syt" does not and falls through to return true.
                if (m_szSymbolTableFile.Equals(Path.GetFileName(m_szSymbolTableFile)))
                {
                    string csNewFileName = clDgmApp.FileNameAtUserIniPath(m_szSymbolTableFile);

                    if (File.Exists(csNewFileName))
                    {
                        m_szSymbolTableFile = csNewFileName;
                        return true;
                    }

                    if (bSetDefault)
                    {
                        // The field keeps this default path even when the file does not exist and
                        // false is returned.
                        m_szSymbolTableFile = clDgmApp.FileNameAtUserIniPath(melbeVikRes.File_aldenorSymSyt);
                        bResult = File.Exists(m_szSymbolTableFile);
                    }

                    if (!bResult && bWithErrorMsg)
                        MessageBox.Show(melbeVikRes.IDS_DGM_32238, melbeVikRes.FrmHeader_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return bResult;
                }
            }

            return true;
        } // CheckSymbolFile

        /// <summary>
        /// Looks in one directory for a symbol file with the symbol's base name, trying the
        /// extensions .vdf, .vdcl, .vdml and .dxf in that order; the first one that exists wins.
        /// Any directory and extension in csPktSymbol are dropped: "sub\a.xyz" gives the candidates
        /// a.vdf, a.vdcl, a.vdml and a.dxf in csDirectoryName.
        /// </summary>
        public bool CheckFilePunktsymbol(string csDirectoryName, string csPktSymbol, out string csPktSymbolFileName)
        {
            csPktSymbolFileName = string.Empty;
            string csBaseName = Path.GetFileNameWithoutExtension(csPktSymbol);

            csPktSymbolFileName = Path.Combine(csDirectoryName, csBaseName + ".vdf");
            if (File.Exists(csPktSymbolFileName))
                return true;

            csPktSymbolFileName = Path.Combine(csDirectoryName, csBaseName + ".vdcl");
            if (File.Exists(csPktSymbolFileName))
                return true;

            csPktSymbolFileName = Path.Combine(csDirectoryName, csBaseName + ".vdml");
            if (File.Exists(csPktSymbolFileName))
                return true;

            csPktSymbolFileName = Path.Combine(csDirectoryName, csBaseName + ".dxf");
            if (File.Exists(csPktSymbolFileName))
                return true;

            // The out name is emptied again so a failed search does not leave the last tried
            // candidate behind.
            csPktSymbolFileName = string.Empty;
            return false;
        } // CheckFilePunktsymbol 1

        /// <summary>
        /// Searches the directories in list order, so earlier entries take priority; null or empty
        /// entries are skipped. On false the out name is empty, because the single-directory
        /// overload clears it on each miss.
        /// </summary>
        public bool CheckFilePunktsymbol(List<string> csDirectoryNames, string csPktSymbol, out string csPktSymbolFileName)
        {
            csPktSymbolFileName = string.Empty;

            for(int ii = 0; ii < csDirectoryNames.Count; ii++)
            {
                string csDirectoryName = csDirectoryNames[ii];
                if (string.IsNullOrEmpty(csDirectoryName))
                    continue;

                if (CheckFilePunktsymbol(csDirectoryName, csPktSymbol, out csPktSymbolFileName))
                    return true;
            } // for(int ii = 0; ii < csDirectoryNames.Count; ii++)

            return false;
        } // CheckFilePunktsymbol 2

        /// <summary>
        /// Takes csPktSymbol as a full path first; if no file exists there, it searches the folders
        /// the application lists for this symbol, using the extension order of the single-directory
        /// overload.
        /// </summary>
        private bool CheckFilePunktsymbol(CL_melbeVik_App clDgmApp, string csPktSymbol, out string csPktSymbolFileName)
        {
            csPktSymbolFileName = string.Empty;

            if(File.Exists(csPktSymbol))
            {
                csPktSymbolFileName = csPktSymbol;
                return true;
            }

            List<string> csArrKplSymbolDirectoryNames = clDgmApp.ListOfSymbolSearchFolders(csPktSymbol);
            return CheckFilePunktsymbol(csArrKplSymbolDirectoryNames, csPktSymbol, out csPktSymbolFileName);
        } // CheckFilePunktsymbol 3

        ///////////////////////////////////////////////////////////
        //
        //    private MethodenTools
        //
        private bool PunktSymbolDateiExist(CL_melbeVik_App clDgmApp, string szPktSymbol, out string csFullFilename)
        {
            // Preset so that the direct hit below returns the input path unchanged.
            csFullFilename = szPktSymbol;
            if (File.Exists(szPktSymbol))
                return true;

            return CheckFilePunktsymbol(clDgmApp, szPktSymbol, out csFullFilename);
        } // PunktSymbolDateiExist

        /// <summary>
        /// Reads a line in the fixed standard order: point number, X, Y, Z and an optional symbol
        /// key in field 5, ignoring all configured columns. Empty entries are removed, so runs of
        /// separators count as one. Fewer than 4 fields gives false with a fresh, unfilled point; a
        /// coordinate that does not parse keeps its initial value, but the line still returns true.
        /// </summary>
        public bool ScanLine_Standard(string csLine, out aldenorPointAttr clPoint, out string csKzSymbol)
        {
            bool bResult = false;
            clPoint = new aldenorPointAttr();
            csKzSymbol = this.m_csStdKzSymbol;

            char[] vSep = this.m_csTrennColumn.ToCharArray();
            string[] vsPoint = csLine.Split(vSep, StringSplitOptions.RemoveEmptyEntries);

            if (vsPoint.Length < 4)
                return bResult;

            // With the decimal comma, "1.234,5" parses as 1234.5. With the invariant culture,
            // NumberStyles.Number takes a comma as a group separator, so "100,5" gives 1005
            // instead of failing.
            CultureInfo clCultur = CultureInfo.InvariantCulture;
            if (this.m_bTrennDeziKomma)
                clCultur = new CultureInfo("de-DE");

            double dWert;

            try
            {
                clPoint.m_csPunktnr = vsPoint[0];

                if (double.TryParse(vsPoint[1], NumberStyles.Number, clCultur, out dWert))
                    clPoint.m_clPoint.X = dWert;

                if (double.TryParse(vsPoint[2], NumberStyles.Number, clCultur, out dWert))
                    clPoint.m_clPoint.Y = dWert;

                if (double.TryParse(vsPoint[3], NumberStyles.Number, clCultur, out dWert))
                    clPoint.m_clPoint.Z = dWert;

                // A fifth field replaces the standard symbol key preset above.
                if (vsPoint.Length > 4)
                    csKzSymbol = vsPoint[4];

                bResult = true;

            }
            catch
            {
            }

            return bResult;
        } // ScanLine_Standard

        /// <summary>
        /// Reads delimited fields by 1-based column number. Because empty entries are removed, an
        /// empty field between two separators is not counted as a column and later columns shift
        /// left. A column of 0 or beyond the field count leaves that value at its initial state,
        /// and the line still returns true.
        /// </summary>
        public bool ScanLine_CSV(string csLine, out aldenorPointAttr clPoint, out string csKzSymbol, out string csKzPoly)
        {
            bool bResult = false;
            clPoint = new aldenorPointAttr();
            csKzSymbol = this.m_csStdKzSymbol;
            csKzPoly = string.Empty;

            char[] vSep = this.m_csTrennColumn.ToCharArray();
            string[] vsPoint = csLine.Split(vSep, StringSplitOptions.RemoveEmptyEntries);

            CultureInfo clCultur = CultureInfo.InvariantCulture;
            if (this.m_bTrennDeziKomma)
                clCultur = new CultureInfo("de-DE");

            double dWert;

            try
            {
                // A polyline end line returns true at once, with the point unfilled, when markers
                // exclude coordinates; callers tell it apart through csKzPoly. With an empty
                // pattern, a line whose marker column is out of range also matches, because
                // csKzPoly stays empty.
                if(this.m_bMitKzPolyline)
                {
                    if ((this.m_nSpKzPoly > 0) && (this.m_nSpKzPoly <= vsPoint.Length))
                        csKzPoly = vsPoint[this.m_nSpKzPoly - 1];
                    if (!this.m_bKzInclKoordinaten && (csKzPoly == this.m_szKzNewLine))
                        return true;
                }

                if((this.m_nSpPktNr > 0) && (this.m_nSpPktNr <= vsPoint.Length))
                    clPoint.m_csPunktnr = vsPoint[this.m_nSpPktNr - 1];

                // Same pattern for X, Y and Z: an in-range column that does not parse leaves the
                // coordinate unchanged rather than failing the line.
                if((this.m_nSpX > 0) && (this.m_nSpX <= vsPoint.Length))
                {
                    if (double.TryParse(vsPoint[this.m_nSpX - 1], NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.X = dWert;
                }

                if((this.m_nSpY > 0) && (this.m_nSpY <= vsPoint.Length))
                {
                    if (double.TryParse(vsPoint[this.m_nSpY - 1], NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.Y = dWert;
                }

                if((this.m_nSpZ > 0) && (this.m_nSpZ <= vsPoint.Length))
                {
                    if (double.TryParse(vsPoint[this.m_nSpZ - 1], NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.Z = dWert;
                }

                // Only an in-range symbol column replaces the standard key; otherwise the preset
                // standard key is returned.
                if ((this.m_nSpKzSymbol > 0) && (this.m_nSpKzSymbol <= vsPoint.Length))
                {
                    csKzSymbol = vsPoint[this.m_nSpKzSymbol - 1];
                }

                bResult = true;
            }
            catch
            {
            }

            return bResult;
        } // ScanLine_CSV

        /// <summary>
        /// Reads fields by 1-based character position and length, clipped to the end of the line
        /// and trimmed. For a 20-character line with X at 11 and length 15, Substring(10, Min(15,
        /// 20 - 11 + 1 = 10)) takes the last 10 characters. A start past the end of the line skips
        /// the field, and a length of 0 yields an empty field that does not parse.
        /// </summary>
        public bool ScanLine_ColumnLength(string csLine, out aldenorPointAttr clPoint, out string csKzSymbol, out string csKzPoly)
        {
            bool bResult = false;
            clPoint = new aldenorPointAttr();
            csKzSymbol = this.m_csStdKzSymbol;
            csKzPoly = string.Empty;
            string Feld = string.Empty;
            CultureInfo clCultur = CultureInfo.InvariantCulture;
            if (this.m_bTrennDeziKomma)
                clCultur = new CultureInfo("de-DE");

            double dWert;

            try
            {
                if (this.m_bMitKzPolyline)
                {
                    // Unlike the delimited mode, polyline markers without a marker position make
                    // the whole line fail.
                    if (this.m_nSpKzPoly <= 0)
                        return false;

                    // Example: pattern "E" at position 30 with length 1 on a line whose character
                    // 30 is "E" gives csKzPoly "E", and without m_bKzInclKoordinaten the line ends
                    // here with true.
                    if (this.m_nSpKzPoly <= csLine.Length)
                        csKzPoly = csLine.Substring(m_nSpKzPoly - 1, Math.Min(m_nLenKzPoly, csLine.Length - m_nSpKzPoly + 1)).Trim();
                    if (!this.m_bKzInclKoordinaten && (csKzPoly == this.m_szKzNewLine))
                        return true;
                }

                if ((this.m_nSpPktNr > 0) && (this.m_nSpPktNr <= csLine.Length))
                    clPoint.m_csPunktnr = csLine.Substring(m_nSpPktNr - 1, Math.Min(m_nLenPktNr, csLine.Length - m_nSpPktNr + 1)).Trim();

                if ((this.m_nSpX > 0) && (this.m_nSpX <= csLine.Length))
                {
                    Feld = csLine.Substring(m_nSpX - 1, Math.Min(m_nLenX, csLine.Length - m_nSpX + 1)).Trim();
                    if (double.TryParse(Feld, NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.X = dWert;
                }

                if ((this.m_nSpY > 0) && (this.m_nSpY <= csLine.Length))
                {
                    Feld = csLine.Substring(m_nSpY - 1, Math.Min(m_nLenY, csLine.Length - m_nSpY + 1)).Trim();
                    if (double.TryParse(Feld, NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.Y = dWert;
                }

                if ((this.m_nSpZ > 0) && (this.m_nSpZ <= csLine.Length))
                {
                    Feld = csLine.Substring(m_nSpZ - 1, Math.Min(m_nLenZ, csLine.Length - m_nSpZ + 1)).Trim();
                    if (double.TryParse(Feld, NumberStyles.Number, clCultur, out dWert))
                        clPoint.m_clPoint.Z = dWert;
                }

                if ((this.m_nSpKzSymbol > 0) && (this.m_nSpKzSymbol <= csLine.Length))
                    csKzSymbol = csLine.Substring(m_nSpKzSymbol - 1, Math.Min(m_nLenKzSymbol, csLine.Length - m_nSpKzSymbol + 1)).Trim();

                // Reached even when no field could be read, so true means only that no exception
                // occurred.
                bResult = true;
            }
            catch
            {
            }

            return bResult;
        } // ScanLine_ColumnLength

        /// <summary>
        /// Chooses the parser: the standard format overrides the file type, and delimited and
        /// fixed-position types go to their own methods. Any other type returns true with an empty
        /// point and an empty symbol key, not the standard key.
        /// </summary>
        public bool ScanLine(string csLine, out aldenorPointAttr clPoint, out string csKzSymbol, out string csKzPoly)
        {
            bool bResult = true;
            clPoint = null;
            csKzSymbol = string.Empty;
            csKzPoly = string.Empty;

            if (UseDefaultFormat)
            {
                bResult = ScanLine_Standard(csLine, out clPoint, out csKzSymbol);
                return bResult;
            }

            switch (this.m_eTyp)
            {
                case eDGM_KooFileType.ASCII_csv:
                    bResult = ScanLine_CSV(csLine, out clPoint, out csKzSymbol, out csKzPoly);
                    break;

                case eDGM_KooFileType.ASCII_ColumnLength:
                    bResult = ScanLine_ColumnLength(csLine, out clPoint, out csKzSymbol, out csKzPoly);
                    break;

                default:
                    clPoint = new aldenorPointAttr();
                    break;
            } // switch (this.m_eTyp)

            return bResult;
        } // ScanLine

        /// <summary>
        /// Resolves the point symbol and its file for a symbol key, working with the caller's
        /// cache: nLastIdxSymbol, clAktPktSymbol and csPktSymbolFileName are carried from call to
        /// call. When the key maps to the same table index as last time, nothing is looked up and
        /// the passed values stay. An unknown key falls back to the standard key, then to the
        /// application's default symbol name. If the symbol file is missing, the same fallback is
        /// tried once more, and false is returned when that file is missing too.
        /// </summary>
        internal bool GetActualPointSymbol(CL_melbeVik_App clDgmApp, string csKzSymbol, ref int nLastIdxSymbol, 
                        ref CL_melbeVik_PointSymbol clAktPktSymbol, ref string csPktSymbolFileName)
        {
            // The table is loaded from SymbolTableFileName as stored; later calls reuse it until
            // SetDefault or the SymbolTable setter replaces it.
            if (m_clSymbolTable == null)
            {
                m_clSymbolTable = new CL_melbeVik_PointSymbolContainer();
                m_clSymbolTable.LoadFromSytFile(this.SymbolTableFileName);
            }

            string csFilename;
            int nIndexSymbol = this.SymbolTable.IndexOfSymbol(csKzSymbol);

            // An index of -1 is never treated as cached, so after a default-symbol fallback the
            // lookup and the file check run again on every call.
            if ((nLastIdxSymbol != nIndexSymbol) || (nIndexSymbol == -1))
            {
                if (nIndexSymbol < 0)
                {
                    nIndexSymbol = this.SymbolTable.IndexOfSymbol(this.StdKzSymbol);

                    if (nIndexSymbol < 0)
                    {
                        clAktPktSymbol = new CL_melbeVik_PointSymbol();
                        clAktPktSymbol.InternalSymbolName = CL_melbeVik_App.Defaults.PointSymbol;
                    }
                    else
                        clAktPktSymbol = this.SymbolTable[nIndexSymbol];
                }
                else
                    clAktPktSymbol = this.SymbolTable[nIndexSymbol];

                csFilename = clAktPktSymbol.InternalSymbolName;
                csFilename = clDgmApp.FileNameAtUserIniPath(csFilename);
                // The symbol name is placed under the user ini path and forced to .vdf; if that
                // exact file is missing, the search folders are tried by base name with all four
                // extensions.
                csFilename = Path.ChangeExtension(csFilename, ".vdf");

                if (!PunktSymbolDateiExist(clDgmApp, csFilename, out csPktSymbolFileName))
                {
                    // Second attempt with the standard key, which replaces the symbol chosen
                    // above, even if it was a valid table entry.
                    nIndexSymbol = this.SymbolTable.IndexOfSymbol(this.StdKzSymbol);

                    if (nIndexSymbol < 0)
                    {
                        clAktPktSymbol = new CL_melbeVik_PointSymbol();
                        clAktPktSymbol.InternalSymbolName = CL_melbeVik_App.Defaults.PointSymbol;
                    }
                    else
                        clAktPktSymbol = this.SymbolTable[nIndexSymbol];

                    csFilename = clAktPktSymbol.InternalSymbolName;
                    csFilename = clDgmApp.FileNameAtUserIniPath(csFilename);
                    csFilename = Path.ChangeExtension(csFilename, ".vdf");

                    // On this failure nLastIdxSymbol is not updated, while clAktPktSymbol already
                    // holds the fallback symbol.
                    if (!PunktSymbolDateiExist(clDgmApp, csFilename, out csPktSymbolFileName))
                        return false;
                } // if (!PunktSymbolDateiExist(clDgmApp, csFilename, out csPktSymbolFileName))

                // Stores the index actually used, which after a fallback is that of the standard
                // key or -1, not the index of the requested key.
                nLastIdxSymbol = nIndexSymbol;
            }

            return true;
        } // GetActualPointSymbol
    } // Klasse CL_melbeVik_FileFormat 


    /// <summary>
    /// The list of all known formats; as a List subclass it is written by XmlSerializer as a
    /// collection of its items.
    /// </summary>
    public class CL_melbeVik_FileFormatList: List<CL_melbeVik_FileFormat>
    {
        /// <summary>
        /// A public parameterless constructor is required by XmlSerializer to create the list while
        /// deserializing.
        /// </summary>
        public CL_melbeVik_FileFormatList()
        {
        } // Konstructor


        //======================================================
        // Öffentliche Methoden
        public static CL_melbeVik_FileFormatList Load_LastUsed(string csUserIniPath)
        {
            // The XML file is preferred. Without it, the formats are read from the INI file and
            // written to XML at once, so later calls read the XML. A failed write is swallowed by
            // Serialize, and the list read from the INI file is returned either way.
            CL_melbeVik_FileFormatList clFmtList;

            string csFmtFile = Path.Combine(csUserIniPath, melbeVikRes.File_melbeVik_FMTX);
            if(File.Exists(csFmtFile))
            {
                clFmtList = CL_melbeVik_FileFormatList.Deserialize(csFmtFile);
                return clFmtList;
            }

            csFmtFile = Path.Combine(csUserIniPath, melbeVikRes.File_ALDENOR_INI);
            clFmtList = new CL_melbeVik_FileFormatList();
            clFmtList.LoadFromIniFile(csFmtFile);

            csFmtFile = Path.Combine(csUserIniPath, melbeVikRes.File_melbeVik_FMTX);
            clFmtList.Serialize(csFmtFile);

            return clFmtList;
        } // Load_LastUsed

        /// <summary>
        /// Fills the list from an INI section found by two resource keys. Its first line holds the
        /// count, and each following line holds one format as positional fields split by space, tab
        /// or semicolon. Delimiter and decimal comma are not part of a line, so they keep
        /// constructor values.
        /// </summary>
        public void LoadFromIniFile(string csFileName)
        {
            if (File.Exists(csFileName) == false)
                return;

            StreamReader iFile;
            try
            {
                iFile = new StreamReader(csFileName);
                if (iFile == null) 
                    return;
            }
            catch
            {
                return;
            }

            int nWert;
            double dWert;
            string csLine = null;
            string[] vArray;
            char[] vTrenner = { ' ', '\t', ';' };

            string csShMaster = melbeVikRes.IDS_DGMLIB_INI_34300;
            string csShSlave = melbeVikRes.IDS_DGMLIB_INI_34307;

            // The list is emptied before the section is searched, so a missing section or a bad
            // count leaves it empty.
            this.Clear();
            if (CL_aldenorIO.LocateIniFile(iFile, csShMaster, csShSlave))
            {
                // erste Zeile gibt die anzahl der nachfolgenden Zeilen an
                string csError;
                CL_aldenorIO.NextLineIniFile(iFile, out csError, out csLine);
                int nCount = 0;
                // A count line that is not an integer ends the read with an empty list.
                if (!int.TryParse(csLine, out nCount))
                {
                    iFile.Close();
                    return;
                }

                // nachfolgend kommen die Dateiformate
                while (nCount > this.Count)
                {
                    CL_melbeVik_FileFormat clFmt;

                    CL_aldenorIO.NextLineIniFile(iFile, out csError, out csLine);
                    if (csLine.StartsWith("[**"))
                        break;

                    // Field order for a delimited format: name, symbol table, type, form feed,
                    // header lines, X, Y, Z, point number, number length, symbol, undefined Z,
                    // polyline column, polyline flag, marker with coordinates, and pattern, which
                    // is 16 fields. The fixed-position type adds lengths after X, Y, Z, symbol and
                    // polyline column, for 21 fields.
                    clFmt = new CL_melbeVik_FileFormat();
                    vArray = csLine.Split(vTrenner, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        int ii = 0;
                        clFmt.m_szName = vArray[ii++].Trim();
                        clFmt.m_szSymbolTableFile = vArray[ii++].Trim();

                        if (int.TryParse(vArray[ii++], out nWert))
                        {
                            // Only 1 selects the fixed-position type; any other integer selects
                            // the delimited type, and a non-integer keeps the constructor type.
                            if (nWert == 1)
                                clFmt.m_eTyp = eDGM_KooFileType.ASCII_ColumnLength;
                            else
                                clFmt.m_eTyp = eDGM_KooFileType.ASCII_csv;
                        }

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_bMitFormFeed = nWert != 0;

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nKopfzeilen = nWert < 0 ? 0 : nWert;

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nSpX = nWert < 0 ? 0 : nWert;
                        // Length fields are read only for the fixed-position type, so for
                        // delimited formats every later index shifts down by one for each length
                        // skipped.
                        if (clFmt.m_eTyp == eDGM_KooFileType.ASCII_ColumnLength)
                        {
                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_nLenX = nWert < 0 ? 0 : nWert;
                        }

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nSpY = nWert < 0 ? 0 : nWert;
                        if (clFmt.m_eTyp == eDGM_KooFileType.ASCII_ColumnLength) 
                        {
                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_nLenY = nWert < 0 ? 0 : nWert;
                        }

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nSpZ = nWert < 0 ? 0 : nWert;
                        if (clFmt.m_eTyp == eDGM_KooFileType.ASCII_ColumnLength)
                        {
                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_nLenZ = nWert < 0 ? 0 : nWert;
                        }

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nSpPktNr = nWert < 0 ? 0 : nWert;
                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nLenPktNr = nWert < 0 ? 0 : nWert;

                        if (int.TryParse(vArray[ii++], out nWert))
                            clFmt.m_nSpKzSymbol = nWert < 0 ? 0 : nWert;
                        if (clFmt.m_eTyp == eDGM_KooFileType.ASCII_ColumnLength) 
                        {
                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_nLenKzSymbol = nWert < 0 ? 0 : nWert;
                        }

                        if (double.TryParse(vArray[ii++], NumberStyles.Number, CultureInfo.InvariantCulture, out dWert))
                            clFmt.m_dZundef = dWert;

                        // The rest of the line, from the polyline length to the pattern, is read
                        // only when the polyline column parses.
                        if (int.TryParse(vArray[ii++], out nWert))
                        {
                            clFmt.m_nSpKzPoly = nWert < 0 ? 0 : nWert;
                            if (clFmt.m_eTyp == eDGM_KooFileType.ASCII_ColumnLength) 
                            {
                                if (int.TryParse(vArray[ii++], out nWert))
                                    clFmt.m_nLenKzPoly = nWert < 0 ? 0 : nWert;
                            }

                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_bMitKzPolyline = nWert != 0;

                            if (int.TryParse(vArray[ii++], out nWert))
                                clFmt.m_bKzInclKoordinaten = nWert != 0;

                            // The pattern is taken as is; Split has already removed the separators
                            // around it.
                            clFmt.m_szKzNewLine = vArray[ii++];
                        }
                    }
                    catch
                    {
                    }

                    // A short line throws IndexOutOfRangeException inside the try, and the format
                    // is still added with the values read before that point and constructor values
                    // for the rest.
                    this.Add(clFmt);
                } // while
            }

            iFile.Close();
        } // LoadFromIniFile

        /// <summary>
        /// Builds a list holding just the given format; Deserialize uses it for its one-format
        /// fallback.
        /// </summary>
        public CL_melbeVik_FileFormatList(CL_melbeVik_FileFormat clStandardFmt)
        {
            this.Add(clStandardFmt);
        } // Konstructor

        /// <summary>
        /// Writes the whole list with XmlSerializer, replacing any existing file; a null or empty
        /// name does nothing. Exceptions are swallowed, so the caller is not told of a failed
        /// write, and the writer is closed in every case.
        /// </summary>
        public void Serialize(string csFileName)
        {
            if (csFileName == null || csFileName.Length <= 0)
                return;

            TextWriter iWriter = null;
            try
            {
                iWriter = new StreamWriter(csFileName);
                XmlSerializer clSerializer = new XmlSerializer(this.GetType());

                clSerializer.Serialize(iWriter, this);
            }
            catch (System.Exception ex)
            {
                string csError = ex.Message;
                if (ex.InnerException != null)
                {
                    string csError1 = ex.InnerException.Message;
                }
            }
            finally
            {
                if (iWriter != null)
                    iWriter.Close();
            }
        } // Serialize


        /// <summary>
        /// Reads a list written by Serialize. An empty name or any error returns a list holding one
        /// constructor-default format named "*NN*" rather than throwing.
        /// </summary>
        public static CL_melbeVik_FileFormatList Deserialize(string csFilename)
        {
            if (string.IsNullOrEmpty(csFilename))
                return new CL_melbeVik_FileFormatList(new CL_melbeVik_FileFormat());

            try
            {
                CL_melbeVik_FileFormatList clFmtList;

                XmlSerializer clSerializer = new XmlSerializer(typeof(CL_melbeVik_FileFormatList));
                // Opening the stream sits outside the inner try, so a missing or locked file goes
                // to the outer catch, which has no stream to close.
                FileStream iFileStream = new FileStream(csFilename, FileMode.Open, FileAccess.Read);

                try
                {
                    clFmtList = (CL_melbeVik_FileFormatList)clSerializer.Deserialize(iFileStream);
                    iFileStream.Close();
                    return clFmtList;
                }
                catch (System.Exception ex1)
                {
                    string csError1 = ex1.Message;
                    if (ex1.InnerException != null)
                    {
                        string csError2 = ex1.InnerException.Message;
                    }
                    // The stream is closed here because a failed Deserialize skips the Close call
                    // in the try block.
                    if (iFileStream != null)
                        iFileStream.Close();
                    return new CL_melbeVik_FileFormatList(new CL_melbeVik_FileFormat());
                }
            }
            catch (System.Exception ex)
            {
                string csError3 = ex.Message;
                if (ex.InnerException != null)
                {
                    string csError4 = ex.InnerException.Message;
                }
                return new CL_melbeVik_FileFormatList(new CL_melbeVik_FileFormat());
            }
        } // Deserialize
    } // Klasse CL_melbeVik_FileFormatList 
} // Namespace aldenor.DGM
