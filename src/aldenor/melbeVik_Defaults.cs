/*
 * Holds the DGM default settings and loads them at start-up. Load first tries an XML file in the
 * user ini folder through XmlSerializer; if that file is absent or unreadable, it builds defaults
 * from standard values plus six keys of the older ini file, then writes them out as XML so later
 * runs take the XML route. Both routes end by handing the result to the application through
 * CopyDefaults. SetStandardValues is the common baseline: the constructor runs it, and so does
 * XmlSerializer, before any file values are applied. A second class carries a parameter set whose
 * Neigung ratio and WinkelGon angle are kept in step by their setters.
 */
using System.Xml;
using System.Xml.Serialization;
using aldenor.GEO;
using aldenor.Tools;
using aldenor.DGM;

namespace aldenor
{
    namespace DGM
    {
        public class CL_melbeVik_Defaults
        {
            internal double m_dPktFangRadius;
            internal double m_dIsoDiffWinkel;
            /// <summary>
            /// This field has no public property, so XmlSerializer neither writes nor reads it;
            /// after Deserialize it holds the value from SetStandardValues, and only
            /// LoadFromIniFile can change it.
            /// </summary>
            internal double m_dDgmIsoVzNull;
            internal bool m_bIsoNormBeschriftung;
            internal double m_dBoeschraffEps;
            internal string m_csDGMMatchPS;
            internal string m_csPktSymbol, m_csPktSymbolKz, m_csPktSymbolTable;
            internal double m_dPktMasstab;
            internal int m_nDgmColorIndex;
            /// <summary>
            /// Being a byte, the value is limited to 0..255; SetStandardValues sets 255.
            /// </summary>
            internal byte m_sDgmAlphaBlending;
            internal int m_nEditColor;

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor and calls it before
            /// filling in elements, so any element missing from an XML file keeps its standard
            /// value.
            /// </summary>
            public CL_melbeVik_Defaults ()
            {
                SetStandardValues ();
            }

            /// <summary>
            /// Laden der Defaults entweder aus dem XML-Format oder (wenn das nicht 
            /// vorhanden ist) aus sonstigen Ini-Dateien
            /// </summary>
            /// Die Defaults werden aus der Datei "aldenor_Dgm.xini" mittels 
            /// CL_melbeVik_Defaults.Deserialize geladen.
            /// https://docs.microsoft.com/en-us/dotnet/standard/serialization/introducing-xml-serialization 
            /// <param name="clDgmApplication"></param>
            /// <returns></returns>
            public static CL_melbeVik_Defaults Load(CL_melbeVik_App clDgmApplication)
            {
                CL_melbeVik_Defaults clDefaults = null;
                string csPfad = clDgmApplication.FileNameAtUserIniPath (Properties.melbeVikRes.DGM_XINI); // aldenor_Dgm.xini
                if (System.IO.File.Exists (csPfad) == true)
                {
                    // Deserialize returns null on any failure, so a corrupt or unreadable XML file
                    // falls through to the ini route below, which then overwrites it.
                    clDefaults = CL_melbeVik_Defaults.Deserialize (csPfad);
                    if (clDefaults != null) { clDgmApplication.CopyDefaults (clDefaults); return clDefaults; }
                }

                // ---------------------------------------
                // Wenn noch kein DGM-XINI vorhanden ist, 
                // dann aus aldenor.ini (u.ä.) laden, und in das XML-Format exportieren
                clDefaults = new CL_melbeVik_Defaults();
                // The new instance already holds standard values; LoadFromIniFile resets them
                // again and overlays whatever keys it finds.
                csPfad = clDgmApplication.FileNameAtUserIniPath (Properties.melbeVikRes.File_ALDENOR_INI); // wegen DGMLIB/MATCHPS.PS usw.
                clDefaults.LoadFromIniFile (csPfad);
                csPfad = clDgmApplication.FileNameAtUserIniPath (Properties.melbeVikRes.DGM_XINI);
                // Serialize swallows its own errors, so if writing fails the ini-based defaults
                // are still returned and the next Load repeats this route.
                clDefaults.Serialize (csPfad);
                clDgmApplication.CopyDefaults (clDefaults);
                return clDefaults;
            }

            #region properties ---------------------------------------------------------
            /// <summary>
            /// XmlSerializer writes and reads these public get/set properties under their own
            /// names; renaming one makes existing XML files lose that value, which then keeps its
            /// standard value, because unmatched elements are ignored.
            /// </summary>
            public double FangRadius
            {
                get { return m_dPktFangRadius; }
                set { m_dPktFangRadius = value; }
            }

            public double IsoDiffWinkel
            {
                get { return m_dIsoDiffWinkel; }
                set { m_dIsoDiffWinkel = value; }
            }

            public double ScalePointSymbol
            {
                get { return m_dPktMasstab; }
                set { m_dPktMasstab = value; }
            }

            public bool DrawIsoTextNorm
            {
                get { return m_bIsoNormBeschriftung; }
                set { m_bIsoNormBeschriftung = value; }
            }

            public string PointSymbolPattern
            {
                get { return m_csDGMMatchPS; }
                set { m_csDGMMatchPS = value; }
            }

            public string PointSymbol
            {
                get { return m_csPktSymbol; }
                set { m_csPktSymbol = value; }
            }

            public string PointSymbolIdentifier
            {
                get { return m_csPktSymbolKz; }
                set { m_csPktSymbolKz = value; }
            }

            public string PointSymbolTable
            {
                get { return m_csPktSymbolTable; }
                set { m_csPktSymbolTable = value; }
            }

            public int DgmColorIndex
            {
                get { return m_nDgmColorIndex; }
                set { m_nDgmColorIndex = value; }
            }

            public byte DgmTransparency
            {
                get { return m_sDgmAlphaBlending; }
                set { m_sDgmAlphaBlending = value; }
            }

            public int EditColor
            {
                get { return m_nEditColor; }
                set { m_nEditColor = value; }
            }
            public double BoeschraffEps
            {
                get { return m_dBoeschraffEps; }
                set { m_dBoeschraffEps = value; }
            }

            #endregion
            /// <summary>
            /// Resets every field of the class, including those with no ini key or property; the
            /// string values come from the resources named here.
            /// </summary>
            public void SetStandardValues ()
            {
                m_dPktFangRadius = 0.1 ;
                m_dIsoDiffWinkel = 20.0 ;
                m_dDgmIsoVzNull =  0.005 ;
                m_bIsoNormBeschriftung = true ;
                m_dBoeschraffEps = 0.01 ;
                m_csDGMMatchPS = Properties.melbeVikRes.IDS_DGMLIB_INI_34250 ;
                m_csPktSymbol = Properties.melbeVikRes.IDS_DGMLIB_INI_34251 ;
                m_csPktSymbolKz = Properties.melbeVikRes.IDS_DGMLIB_INI_34252 ;
                m_csPktSymbolTable = Properties.melbeVikRes.File_aldenorSymSyt;
                m_dPktMasstab =  1.0 ;
                m_nDgmColorIndex =  4;
                m_sDgmAlphaBlending = 255;
                m_nEditColor =  5;
            }
            /// <summary>
            /// Edits the passed instance, not this one; ShowDialog is modal, so the call returns
            /// only after the form closes.
            /// </summary>
            public void Dialog_EditDefaults (CL_melbeVik_Defaults clDefaults)
            {
                FRM_melbeVik_Defaults frmDefaults = new FRM_melbeVik_Defaults(clDefaults);
                frmDefaults.ShowDialog ();
            }

            /// <summary>
            /// Always starts from standard values, so a missing file, an unopenable file or an
            /// absent key leaves the standard value in place.
            /// </summary>
            public void LoadFromIniFile (string csFileName)
            {
            SetStandardValues ();
            if (System.IO.File.Exists (csFileName) == false) return ;
            System.IO.StreamReader sr;
            try
            {
                // An open failure, for example a locked file, returns quietly with standard
                // values.
                sr = new System.IO.StreamReader (csFileName);
                if (sr == null) return;
            }
            catch { return; }
            string csZeile = default;
            #region Ini Datei parsen
            int nWert; double dWert ;
            // Section and key names come from resources; every lookup below uses the section held
            // in csIni.
            string csIni = Properties.melbeVikRes.IDS_DGMLIB_INI_34300;
            string csIniXinx = Properties.melbeVikRes.IDS_DGMLIB_INI_34301;
            string csIniFangAbstand = Properties.melbeVikRes.IDS_DGMLIB_INI_34302;
            string csIddIso = Properties.melbeVikRes.IDS_DGMLIB_INI_34303;
            string csMatchPS = Properties.melbeVikRes.IDS_DGMLIB_INI_34305;
            string csPktSymbol = Properties.melbeVikRes.IDS_DGMLIB_INI_34306;
            string csIsoVzNull  = Properties.melbeVikRes.IDS_DGMLIB_INI_34308;
            string csIsoBeschrStandard = Properties.melbeVikRes.IDS_DGMLIB_INI_34309;
            string csIsoVersatz = Properties.melbeVikRes.IDS_DGMLIB_INI_34311;

            // Defaults
            m_csDGMMatchPS = Properties.melbeVikRes.IDS_DGMLIB_INI_34250;
            m_csPktSymbol = Properties.melbeVikRes.IDS_DGMLIB_INI_34251;
            m_csPktSymbolKz = Properties.melbeVikRes.IDS_DGMLIB_INI_34252;
            m_csPktSymbolTable = Properties.melbeVikRes.File_aldenorSymSyt;
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Fangabstand für Dgm-Nachbarschaftsbeziehungen
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csIniFangAbstand))
            {
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                if (double.TryParse (csZeile, out dWert))
                    m_dPktFangRadius = dWert;
            }
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Differenzwinkel für ISO-Flächen
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csIddIso))
            {
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                if (double.TryParse (csZeile, out dWert))
                    m_dIsoDiffWinkel  = dWert;
            }
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Höhenwert für Nulldifferenz für ISO-Flächengren
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csIsoVzNull ))
            {
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                if (double.TryParse (csZeile, out dWert))
                    m_dDgmIsoVzNull = dWert;
            }
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Iso-Flächenstextausrichtung normal !
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csIsoBeschrStandard))
            {
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                // Read as an integer flag: "0" gives false, and any other integer, such as "2",
                // gives true; non-numeric text leaves the standard value.
                if (int.TryParse (csZeile, out nWert))
                    m_bIsoNormBeschriftung = (nWert != 0);
            }
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Zuordnung der Höhenklassen zu Matchcodes
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csMatchPS))
            {
                // String values are only trimmed, not checked, so any text on the value line is
                // accepted.
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                m_csDGMMatchPS = csZeile.Trim ();
            }
            // ---------------------------------------------
            // [Version 14.11.12.2]
            // Standardpunktsymbol für Höhenangaben in DGM-Flächen
            if (CL_aldenorIO.LocateIniFile (sr, csIni, csPktSymbol))
            {
                CL_aldenorIO.NextLineIniFile (sr, ref csZeile);
                m_csPktSymbol = csZeile.Trim ();
            }
            // Only six keys are read; the symbol identifier, the symbol table, the colour, the
            // transparency, the edit colour and BoeschraffEps keep their standard values.
            sr.Close();
            #endregion
            return;
            } // LoadFromIniFile

            /// <summary>
            /// Serialize the x class instance information to an XML 
            /// format and save the XML data in a specifield XML file.
            /// </summary>
            /// <param name="csFileName"></param>
            public void Serialize(string csFileName)
            {
                // A null or empty name returns without writing anything.
                if (csFileName == null || csFileName.Length <= 0) return ;

                System.IO.TextWriter writer = null;
                try
                {
                    // StreamWriter creates the file or overwrites an existing one.
                    writer = new System.IO.StreamWriter(csFileName);
                    // Uses the runtime type, so an instance of a derived class is written with
                    // that class's members.
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                    serializer.Serialize(writer, this);
                }
                catch (System.Exception ex)
                {
                    // The messages are only copied into locals, so a failed write gives the caller
                    // no signal.
                    string csMsg = ex.Message;
                    if (ex.InnerException != null)
                    {
                        string csInnerMsg = ex.InnerException.Message;
                    }
                }
                finally
                {
                    // Closing flushes the buffered XML to disk; without it the file could stay
                    // incomplete.
                    if (writer != null)
                        writer.Close();
                }
            }

            /// <summary>
            /// Deserialize the xml x class file by using the sample class:
            /// </summary>
            /// <param name="csFilename"></param>
            public static CL_melbeVik_Defaults Deserialize(string csFilename)
            {
                if (string.IsNullOrEmpty(csFilename)) return null;
                try
                {
                    var xmlSerializer = new XmlSerializer(typeof(CL_melbeVik_Defaults));

                    // The outer try covers errors from building the serializer and opening the
                    // file, such as a missing file or denied access; both give null.
                    var myFileStream = new System.IO.FileStream(csFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                    try
                    {
                        // Malformed or mismatched XML throws here; the inner catch closes the
                        // stream before returning null.
                        CL_melbeVik_Defaults defaults = (CL_melbeVik_Defaults)xmlSerializer.Deserialize(myFileStream);
                        myFileStream.Close();
                        return defaults;
                    }
                    catch (System.Exception ex)
                    {
                        string csMsg = ex.Message;
                        if (ex.InnerException != null)
                        {
                            string csInnerMsg = ex.InnerException.Message;
                        }
                        if (myFileStream != null) myFileStream.Close();
                        return null;
                    }
                }
                catch (System.Exception ex)
                {
                    string csMsg = ex.Message;
                    if (ex.InnerException != null)
                    {
                        string csInnerMsg = ex.InnerException.Message;
                    }
                    return null;
                }
            }

        } // public class CL_melbeVik_Defaults

        /// <summary>
        /// A parameter set with public fields, except for the Neigung/WinkelGon pair, which is kept
        /// consistent only through the two properties below. The constructor assigns both fields
        /// directly, so they are not recomputed from each other.
        /// </summary>
        public class CL_melbeVik_BoeschParameter
        {
            public string m_csLayer;
            public int m_nFarbe;
            public bool m_bDoLinksVomPolygon;
            public bool m_bPlotPolygon;
            public bool m_bPlotHilfslinien;
            public bool m_bUseCloneOfPolygon;
            public bool m_bAbwaerts;
            public double m_dStep;
            internal double m_dNeigung;
            internal double m_dWinkel;
            public double m_dNiveau;
            public double m_dBreite;

            public CL_melbeVik_BoeschParameter ()
            {
                m_csLayer = "0";
                m_nFarbe = 0;
                m_bDoLinksVomPolygon = true;
                m_bPlotPolygon = false;
                m_bPlotHilfslinien = false;
                m_bUseCloneOfPolygon = false;
                m_bAbwaerts = true;
                m_dStep = 10;
                m_dNeigung =  1;
                m_dWinkel = 50;
                m_dNiveau =  0;
                m_dBreite = 10;
            }
            /// <summary>
            /// Copies field by field; all fields are value types or strings, so the copy shares
            /// nothing mutable. A new field must be added here too, or clones silently take the
            /// constructor default.
            /// </summary>
            public CL_melbeVik_BoeschParameter Clone()
            {
                CL_melbeVik_BoeschParameter clFert = new CL_melbeVik_BoeschParameter () ;
                clFert.m_csLayer = m_csLayer;
                clFert.m_nFarbe = m_nFarbe;
                clFert.m_bDoLinksVomPolygon = m_bDoLinksVomPolygon;
                clFert.m_bPlotPolygon = m_bPlotPolygon;
                clFert.m_bPlotHilfslinien = m_bPlotHilfslinien;
                clFert.m_bUseCloneOfPolygon = m_bUseCloneOfPolygon;
                clFert.m_bAbwaerts = m_bAbwaerts;
                clFert.m_dStep = m_dStep;
                clFert.m_dNeigung = m_dNeigung;
                clFert.m_dWinkel  = m_dWinkel;
                clFert.m_dNiveau =  m_dNiveau;
                clFert.m_dBreite = m_dBreite;
                return clFert;
            }

            public double Neigung
            {
                get { return m_dNeigung; }
                set {
                    m_dNeigung = value;
                    // Angle = atan(1 / Neigung), scaled by aldenorGeo.Rho into the unit held in
                    // m_dWinkel; for example, Neigung 1 gives atan(1) = π/4 rad before scaling.
                    // Neigung 0 gives 1/0 = +Infinity and atan(+Infinity) = π/2.
                    double dWinkelRad = System.Math.Atan ( 1.0 / m_dNeigung );
                    m_dWinkel = dWinkelRad * aldenorGeo.Rho;
                }
            }
            public double WinkelGon
            {
                get { return m_dWinkel; }
                set {
                    m_dWinkel = value;
                    // Inverse of the Neigung setter: the stored angle is divided by Rho to get
                    // radians, then Neigung = 1 / tan. An angle of 0 makes tan 0, so Neigung
                    // becomes +Infinity.
                    double dWinkelRad = m_dWinkel / aldenorGeo.Rho;
                    m_dNeigung = 1.0 / System.Math.Tan (dWinkelRad);
                }
            }
        }
    } // namespace DGM
} // namespace aldenor
