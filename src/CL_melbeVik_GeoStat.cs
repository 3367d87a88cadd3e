/*
 * Runs geostatistical interpolation and simulation over two point sets: known points with values
 * (m_clPunkte) and points whose values are to be computed (m_clGesPunkte). The points are read
 * from text files or imported. A polynomial trend can be fitted with Trend_Sch or Trend_Opti and
 * stored in a .trd file. GEO_Korr builds an empirical correlation table and fits the
 * correlation-function parameters to it. CalcSub, reached through Calculate, takes the known
 * values through trend removal and either normalization or a Hermite-polynomial transform,
 * estimates each target from at most 50 neighbors by solving a correlation system, undoes the
 * transform and the trend, and copies the results back into the target points. State is shared
 * through the m_lGeoStatus bit flags, the file paths derived from FileName_Pkt, and static
 * random-generator and search-radius fields that every instance uses; messages are written only
 * while an error file is open.
 */
using System;
using System.Windows.Forms;
using System.IO;
using aldenor.GEO;

namespace aldenor.DGM
{
    //====================================================================
    //
    //        class  C L _ g t c D G M _ G e o S t a t 
    //
    //====================================================================
    public class CL_melbeVik_GeoStat
    {
        //references
        internal CL_melbeVik_App m_clApp = null;

        //private values
        internal string m_csBaseName = "";
        /// <summary>
        /// Path of the known-point file. Its setter also derives m_csBaseName and
        /// m_csErrorPathName, and the .trd, .a_trd, .a_gdt and .k_korr_log files are named from it.
        /// </summary>
        internal string m_csPktPathName = "";
        /// <summary>
        /// Path of the target-point file read by GesPunkteLesen; Clc_write derives the .clc output
        /// path from it.
        /// </summary>
        internal string m_csGesPktPathName = "";
        /// <summary>
        /// Error file path, filled by the FileName_Pkt setter and used by both OpenErrorDatei
        /// variants.
        /// </summary>
        internal string m_csErrorPathName = "";
        /// <summary>
        /// Writer that is open between OpenErrorDatei or OpenErrorDateiForAppend and
        /// CloseErrorDatei. While it is null, every message method returns without output.
        /// </summary>
        internal StreamWriter m_ErrorDatei = null;
        /// <summary>
        /// Bit flags read and set across the class. Bit 1 is set after BvMuS. 0x0002 marks a
        /// computed or loaded trend. 0x0004 marks a finished Trend_Opti. 0x0008 is tested by
        /// GDT_Exist, which returns false when it is set. 0x0010 marks a successful CalcSub.
        /// </summary>
        internal Int64 m_lGeoStatus = 0;

        ///<summary>mean of values</summary>
        internal double m_dMittel = 0.0;
        ///<summary>standard deviation of values</summary>
        internal double m_dStdabw = 0.0;
        ///<summary>mean of trend</summary>
        internal double m_dMittelTrd = 0.0;
        ///<summary>standard deviation of trend</summary>
        internal double m_dStdabwTrd = 0.0;

        /// <summary>
        /// Known points with values. CountPoints excludes the m_lAnzPktIdent entries that
        /// ErrInfo_IdentPunkte reads from the end of this list.
        /// </summary>
        internal CL_melbeVik_Punkte m_clPunkte = null;
        /// <summary>
        /// Points to compute. CalcSub writes their Z and m_bBeruecksichtigen through Clc_result.
        /// </summary>
        internal CL_melbeVik_Punkte m_clGesPunkte = null;
        /// <summary>
        /// Trend coefficients m_vdA[0..9] in the order constant, y, x, y², yx, x², y³, y²x, yx²,
        /// x³, where y is Koord.Y and x is Koord.X, as Trend_Sub and Trend_Add evaluate them.
        /// </summary>
        internal CL_melbeVik_GeoStatTrend m_clTrend = null;
        /// <summary>
        /// Interpolation parameters: the method m_nVerf, the search radius m_dSrad, and up to four
        /// correlation structures (type, amplitude in percent, largest range, smallest range,
        /// direction). Kalc_Sgs edits the structures in place.
        /// </summary>
        internal CL_melbeVik_GeoStatPARAMETER m_clParam = null;
        /// <summary>
        /// Grid block. CalcVar_srad uses its step and count fields, and GDT_save_A writes all of
        /// its fields to .a_gdt.
        /// </summary>
        internal CL_melbeVik_GeoStatGDT m_clGs = null;
        ///<summary>polynom of the back transform, fitted by GEO_trafo(.., 0)</summary>
        internal double[] m_dTrafoPoly2 = new double[nGEOSTAT_HERMIT_MAX];

        //constants for source code
        internal const int nGEO_DAT_ID = 1996;
        /// <summary>
        /// Tolerance for the variance check in CalcSub, the clamping in Calc_kv and the direction
        /// test in GEO_ftools_rho_sub.
        /// </summary>
        internal const double dGEO_EPS = 1.0E-08;
        /// <summary>
        /// Below this number of targets CalcSub normalizes with mean and variance; at or above it
        /// the Hermite transform GEO_trafo is used.
        /// </summary>
        internal const int nGEO_TRANS_MIN = 20;
        /// <summary>
        /// Maximum number of neighbors per equation system in CalcPunkte. It is also the count of
        /// finished targets from which CalcVar_srad switches to the density-based radius.
        /// </summary>
        internal const int nGEO_GLSYST_MAX = 50;
        /// <summary>
        /// Number of polynomial terms in both transform fits. Data with fewer distinct values get a
        /// lower order.
        /// </summary>
        internal const int nGEOSTAT_HERMIT_MAX = 20;
        /// <summary>
        /// Two points whose Y and X each differ by less than this are treated as the same location
        /// in CalcInput.
        /// </summary>
        internal const double dGEO_ZWEI_PUNKTE = 0.01;
        /// <summary>
        /// GEO_LDL_decomp reports error 2 when a pivot's magnitude falls below this.
        /// </summary>
        internal const double dTNNearlyZero = 1.0E-20;
        /// <summary>
        /// Side length of the fixed work matrices: 50 neighbors plus one weight-constraint row. It
        /// also has room for the ten trend terms.
        /// </summary>
        internal const int nTNArraySize = nGEO_GLSYST_MAX + 1;



        //====================================================================
        //
        //                 constructors and destructors
        //
        //====================================================================
        public CL_melbeVik_GeoStat()
        {
            // Creates its own application object, which supplies the I/O culture and the default
            // path.
            m_clApp = new CL_melbeVik_App();
            m_clPunkte = new CL_melbeVik_Punkte();
            m_clGesPunkte = new CL_melbeVik_Punkte();
            m_clTrend = new CL_melbeVik_GeoStatTrend();
            m_clParam = new CL_melbeVik_GeoStatPARAMETER();
            m_clGs = new CL_melbeVik_GeoStatGDT();
            Initialize();
        }
        public CL_melbeVik_GeoStat(CL_melbeVik_App clApp)
        {
            // Shares the caller's application object, so culture and default path follow the
            // caller.
            m_clApp = clApp;
            m_clPunkte = new CL_melbeVik_Punkte();
            m_clGesPunkte = new CL_melbeVik_Punkte();
            m_clTrend = new CL_melbeVik_GeoStatTrend();
            m_clParam = new CL_melbeVik_GeoStatPARAMETER();
            m_clGs = new CL_melbeVik_GeoStatGDT();
            Initialize();
        }
        public void Initialize()
        {
            // Resets all paths and the writer reference, then Clear resets the values. No file is
            // opened or read here.
            m_csBaseName = "";
            m_csPktPathName = "";
            m_csGesPktPathName = "";
            m_csErrorPathName = "";
            m_ErrorDatei = null;
            Clear();
        }
        public void Clear()
        {
            // Clears every status flag, so trend, GDT and success state must be set again
            // afterwards.
            m_lGeoStatus = 0;
            m_dMittel = 0.0;
            m_dStdabw = 0.0;
            m_dMittelTrd = 0.0;
            m_dStdabwTrd = 0.0;

            // Empties both point lists and reinitializes the trend, parameter and grid objects.
            m_clPunkte.Clear();
            m_clGesPunkte.Clear();
            m_clTrend.Init();
            m_clParam.Init();
            m_clGs.Init();
        }



        //====================================================================
        //
        //                              Properties
        //
        //====================================================================

        public CL_melbeVik_App Application
        {
            get { return m_clApp; }
            set { m_clApp = value; }
        }
        public CL_melbeVik_Punkte Punkte
        {
            // Live list, not a copy; changes made through it affect later calculations.
            get { return m_clPunkte; }
        }
        public CL_melbeVik_Punkte GesPunkte
        {
            get { return m_clGesPunkte; }
        }

       ///<summary>Number of data points except ident-points</summary>
        public int CountPoints
        {
            // Ident points are excluded: 10 points of which 2 are ident give 8.
            get { return (m_clPunkte.Count - m_clPunkte.m_lAnzPktIdent); }
        }
        ///<summary>Number of data points which are to be calculated</summary>
        public int CountGesPoints
        {
            get { return (m_clGesPunkte.Count); }
        }
        public Int64 GeoStatus
        {
            get { return m_lGeoStatus; }
            set { m_lGeoStatus = value; }
        }
        ///<summary>TRUE = computation ok, FALSE = computation fault or not yet made</summary>
        public bool GeoStatus_CalculationOk
        {
            get
            {
                // Bit 0x0010 is cleared at the start of CalcSub and set at its end, so a
                // calculation that returned early reads false.
                bool bFlag = (m_lGeoStatus & 0x0010) == 0x0010;
                return bFlag;
            }
        }
        public double R_min
        {
            // The extents are stored in the point list; PunkteLesen widens them while it reads.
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
        public double Medium
        {
            // Filled by BvMuS or BvMuS_Calculate.
            get { return m_dMittel; }
            set { m_dMittel = value; }
        }
        public double StdDeviation
        {
            // Holds the value from GEO_Varianz, which is the variance of Z.
            get { return m_dStdabw; }
            set { m_dStdabw = value; }
        }
        public double MediumTrend
        {
            // Filled by the public Trend_BvMuS from the residuals after the trend.
            get { return m_dMittelTrd; }
            set { m_dMittelTrd = value; }
        }
        public double StdDeviationTrend
        {
            get { return m_dStdabwTrd; }
            set { m_dStdabwTrd = value; }
        }
        public CL_melbeVik_GeoStatTrend Trend
        {
            get { return m_clTrend; }
            set { m_clTrend = value; }
        }
        public CL_melbeVik_GeoStatPARAMETER Parameter
        {
            get { return m_clParam; }
            set { m_clParam = value; }
        }
        public string BaseName
        {
            get { return m_csBaseName; }
        }
       ///<summary>path to the file with known points [permitted file types: *.koo, *.dat]</summary>
        public string FileName_Pkt
        {
            get { return m_csPktPathName; }
            set
            {
                // Any extension in the assigned value is replaced by the FileExt_koo resource. The
                // error path is built from the assigned value with the FileExt_dge extension.
                m_csPktPathName = Path.ChangeExtension(value, aldenor.DGM.Properties.melbeVikRes.FileExt_koo);
                m_csBaseName = Path.GetFileNameWithoutExtension(m_csPktPathName);
                m_csErrorPathName = Path.ChangeExtension(value, aldenor.DGM.Properties.melbeVikRes.FileExt_dge);
                // The application's default path follows the point file.
                m_clApp.SetDefaultPath(m_csPktPathName);
            }
        }
       ///<summary>path to the file with unknown points [permitted file types: *.koo, *.dat]</summary>
        public string FileName_GesPkt
        {
            get { return m_csGesPktPathName; }
            set { m_csGesPktPathName = value; }
        }
       ///<summary>path to the file with error messages [file type: *.dge]</summary>
        public string FileName_Err
        {
            // Swaps only the extension of the stored point path, so it yields the same path as
            // m_csErrorPathName once the setter has run.
            get { return Path.ChangeExtension(m_csPktPathName, aldenor.DGM.Properties.melbeVikRes.FileExt_dge); }
        }


        public void SetGeoStatus_CalculationOk(bool bOk)
        {
            // Only bit 0x0010 changes; all other flags keep their values.
            if (bOk) m_lGeoStatus |= 0x0010; else m_lGeoStatus &= ~(0x0010);
        }


        //====================================================================
        //
        //                  F u n c t i o n s 
        //
        //====================================================================

        //--------------------------------------------------------------------
        // Error Message and Output functions
        //--------------------------------------------------------------------

        public bool OpenErrorDatei(string csAktCommandName)
        {
            // Passing false overwrites any existing file. The header line takes the command name
            // and the current time.
            m_ErrorDatei = new StreamWriter(m_csErrorPathName, false);
            if (m_ErrorDatei == null) return false;
            m_ErrorDatei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, DateTime.Now.ToString());
            return true;
        }
        public bool OpenErrorDateiForAppend(string csAktCommandName)
        {
            // Writes the same header as OpenErrorDatei, but appends it to the existing file.
            m_ErrorDatei = new StreamWriter(m_csErrorPathName, true);
            if (m_ErrorDatei == null) return false;
            m_ErrorDatei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, DateTime.Now.ToString());
            return true;
        }
        public void CloseErrorDatei(string csAktCommandName)
        {
            if (m_ErrorDatei == null) return;
            // Writes a footer with the same arguments as the header, then closes and releases the
            // writer so later messages are dropped.
            m_ErrorDatei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34035, csAktCommandName, DateTime.Now.ToString());
            m_ErrorDatei.Close();
            m_ErrorDatei = null;
        }
        private bool ErrorDateiOpen { get { return (m_ErrorDatei != null); } }

        internal void ErrorMessage(int nError, string csError, DGM_ErrorLevel nError_level, string csText)
        {
            if (m_ErrorDatei == null) return;
            string csErr;
            // Warnings and errors use different format resources. Both get the number, the error
            // text and the extra text.
            if (nError_level == DGM_ErrorLevel.DGM_WARNING)
                csErr = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34067;
            else
                csErr = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34068;
            string csTxt;
            // A null extra text becomes a single space, so the format still receives three
            // arguments.
            if (csText == null) csTxt = " "; else csTxt = csText;
            m_ErrorDatei.WriteLine(csErr, nError, csError, csTxt);
        }
        public void PrintMessage(string csText)
        {
            if (m_ErrorDatei == null) return;
            m_ErrorDatei.WriteLine(csText);
        }
        //formatierte Ausgabe der sResult-Message
        public void PrintMessage(string csFmt, string csText)
        {
            // The first argument is a format string that receives csText as its only argument.
            if (m_ErrorDatei == null) return;
            m_ErrorDatei.WriteLine(string.Format(csFmt, csText));
        }

        private void ErrInfo_IdentPunkte()
        {
            CL_melbeVik_Punkt p1, p2;
            string csPunktNr;

            // Ident points occupy the last m_lAnzPktIdent entries, so the loop walks that tail
            // backwards. With Count 10 and 2 ident points it visits indices 9 and 8.
            for (int i = (m_clPunkte.Count - 1); i >= (m_clPunkte.Count - m_clPunkte.m_lAnzPktIdent); i--)
            {
                p1 = m_clPunkte[i];
                // A negative m_lIndexIdent means the point has no partner, so nothing is reported
                // for it.
                if (p1.m_lIndexIdent < 0) continue;
                p2 = m_clPunkte[(int)(p1.m_lIndexIdent)];
                csPunktNr = p1.m_csPunktNr + " = " + p2.m_csPunktNr;
                ErrorMessage(34048, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34048,
                    DGM_ErrorLevel.DGM_WARNING, csPunktNr);
            }
            if (m_ErrorDatei != null)
            {
                // Summary line with the count of ident points. It is written even when none of
                // them had a partner.
                m_ErrorDatei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34002, m_clPunkte.m_lAnzPktIdent);
                m_ErrorDatei.WriteLine();
            }
        }


        public bool PunkteLesen()
        {
            string csZeile = "";
            string csTRENNER = " \t;";
            char[] TRENNER = csTRENNER.ToCharArray();
            string[] p;
            int i = 0;

            // Refreshes the base name from the current path before reading.
            m_csBaseName = Path.GetFileNameWithoutExtension(m_csPktPathName);

            StreamReader PktCsv = new StreamReader(m_csPktPathName);
            if (PktCsv == null) return false;

            while (PktCsv.Peek() > -1)
            {
                CL_melbeVik_Punkt src = new CL_melbeVik_Punkt();

                csZeile = PktCsv.ReadLine();
                // Lines with fewer than four tokens, separated by space, tab or semicolon, are
                // skipped. Tokens after the fourth are ignored because the rest string left after
                // Z is discarded.
                if (csZeile.Split(TRENNER, StringSplitOptions.RemoveEmptyEntries).Length < 4) continue;
                // Split with a count of 2 peels off one token at a time. For "A7;100.5;200;3.2",
                // p[0] is "A7" and p[1] is "100.5;200;3.2", which the next steps trim and split
                // again.
                p = csZeile.Split(TRENNER, 2);
                src.m_csPunktNr = p[0].Trim();

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                // Parsed with the application's culture, so the decimal separator in the file must
                // match it; double.Parse throws on text it cannot read.
                src.m_dKoord.X = double.Parse(p[0], m_clApp.m_IO_CultureInfo);

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                src.m_dKoord.Y = double.Parse(p[0], m_clApp.m_IO_CultureInfo);

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                src.m_dKoord.Z = double.Parse(p[0], m_clApp.m_IO_CultureInfo);
                // Every point read starts as included; CreateKooDatei writes only included points.
                src.m_bBeruecksichtigen = true;
                i++;
                // IDs count the accepted lines from 1 within this call, not the file lines.
                src.m_lID = i;

                m_clPunkte.Add(src);

                // The first point in the list sets the extents and later points widen them. If the
                // list already held points, the existing extents are widened instead of reset.
                if (m_clPunkte.Count == 1)
                {
                    R_min = src.m_dKoord.X;
                    R_max = src.m_dKoord.X;
                    H_min = src.m_dKoord.Y;
                    H_max = src.m_dKoord.Y;
                    Z_min = src.m_dKoord.Z;
                    Z_max = src.m_dKoord.Z;
                }
                else
                {
                    R_min = Math.Min(R_min, src.m_dKoord.X);
                    R_max = Math.Max(R_max, src.m_dKoord.X);
                    H_min = Math.Min(H_min, src.m_dKoord.Y);
                    H_max = Math.Max(H_max, src.m_dKoord.Y);
                    Z_min = Math.Min(Z_min, src.m_dKoord.Z);
                    Z_max = Math.Max(Z_max, src.m_dKoord.Z);
                }
            }
            PktCsv.Close();

            return true;
        }

        ///Adds a new point without checking for doubletts
        public bool AddPunkt(Point3D clNewPoint, string csPunktNr)
        {
            Int32 ll;
            // The index returned through ll is not used.
            return m_clPunkte.AddNewPunkt(clNewPoint, csPunktNr, out ll);
        }


        public bool GesPunkteLesen()
        {
            string csZeile = "";
            string csTRENNER = " \t;";
            char[] TRENNER = csTRENNER.ToCharArray();
            string[] p;
            int i = 0;

            // Same line format as PunkteLesen, but no extents are tracked. The Z read here is
            // replaced by Clc_result whenever a calculation matches the point.
            StreamReader GesPktCsv = new StreamReader(m_csGesPktPathName);
            if (GesPktCsv == null) return false;

            while (GesPktCsv.Peek() > -1)
            {
                CL_melbeVik_Punkt src = new CL_melbeVik_Punkt();

                csZeile = GesPktCsv.ReadLine();
                if (csZeile.Split(TRENNER, StringSplitOptions.RemoveEmptyEntries).Length < 4) continue;
                p = csZeile.Split(TRENNER, 2);
                src.m_csPunktNr = p[0].Trim();

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                src.m_dKoord.X = double.Parse(p[0], m_clApp.m_IO_CultureInfo);

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                src.m_dKoord.Y = double.Parse(p[0], m_clApp.m_IO_CultureInfo);

                csZeile = p[1].Trim();
                p = csZeile.Split(TRENNER, 2);
                src.m_dKoord.Z = double.Parse(p[0], m_clApp.m_IO_CultureInfo);
                src.m_bBeruecksichtigen = true;
                i++;
                src.m_lID = i;

                m_clGesPunkte.Add(src);
            }
            GesPktCsv.Close();

            return true;
        }

        ///Adds a new point without checking for doubletts
        public bool AddGesPunkt(Point3D clNewPoint, string csPunktNr)
        {
            Int32 ll;
            return m_clGesPunkte.AddNewPunkt(clNewPoint, csPunktNr, out ll);
        }

        public bool ImportPunkte(CL_melbeVik_Punkte clPunkte)
        {
            Int32 i, ll;

            m_clPunkte.Clear();
            // The list is cleared before the empty check, so importing an empty list leaves no
            // points and returns false.
            if (clPunkte.Count == 0) return false;

            for (i = 0; i < clPunkte.Count; i++)
                m_clPunkte.AddNewPunkt(clPunkte[i].Koordinaten, clPunkte[i].m_csPunktNr, out ll);

            return true;
        }
        public bool ImportGesPkt(CL_melbeVik_Punkte clPunkte)
        {
            int i, ll;

            m_clGesPunkte.Clear();
            // Same behavior as ImportPunkte, applied to the target list.
            if (clPunkte.Count == 0) return false;

            for (i = 0; i < clPunkte.Count; i++)
                m_clGesPunkte.AddNewPunkt(clPunkte[i].Koordinaten, clPunkte[i].m_csPunktNr, out ll);

            return true;
        }



        public bool CreateKooDatei(string csKOO_Dateiname)
        {
            int i;
            Point3D clPoint;
            StreamWriter PktCsv;
            string csZeile;

            // Creates or overwrites the file at the given path; the extension is not changed.
            PktCsv = new StreamWriter(csKOO_Dateiname);

            if (PktCsv == null) return false;

            for (i = 0; i < m_clPunkte.Count; i++)
            {
                // Points flagged as excluded are left out.
                if (m_clPunkte[i].m_bBeruecksichtigen)
                {
                    clPoint = m_clPunkte[i].Koordinaten;

                    // Point number left-aligned in 15 characters, then each coordinate
                    // right-aligned in 24 characters with up to 18 significant digits, formatted
                    // with the application's culture.
                    csZeile = string.Format(m_clApp.m_IO_CultureInfo,
                        "{0,-15}  {1, 24:G18}  {2, 24:G18}  {3, 24:G18}",
                        m_clPunkte[i].m_csPunktNr, clPoint.X, clPoint.Y, clPoint.Z);

                    PktCsv.WriteLine(csZeile);
                }
            }
            PktCsv.Close();

            return true;
        }
        public bool CreateKooGesDatei(string csKOO_Dateiname)
        {
            int i;
            Point3D clPoint;
            StreamWriter PktCsv;
            string csZeile;

            PktCsv = new StreamWriter(csKOO_Dateiname);

            if (PktCsv == null) return false;

            for (i = 0; i < m_clGesPunkte.Count; i++)
            {
                // Targets whose calculation failed were flagged excluded by Clc_result, so they
                // are not written.
                if (m_clGesPunkte[i].m_bBeruecksichtigen)
                {
                    clPoint = m_clGesPunkte[i].Koordinaten;

                    csZeile = string.Format(m_clApp.m_IO_CultureInfo,
                        "{0,-15}  {1, 24:G18}  {2, 24:G18}  {3, 24:G18}",
                        m_clGesPunkte[i].m_csPunktNr, clPoint.X, clPoint.Y, clPoint.Z);

                    PktCsv.WriteLine(csZeile);
                }
            }
            PktCsv.Close();

            return true;
        }
        public bool ExportGesPkt(CL_melbeVik_Punkte clPunkte)
        {
            int i, ll;

            // With no targets the destination list is left untouched and false is returned.
            if (m_clGesPunkte.Count == 0) return false;
            clPunkte.Clear();

            for (i = 0; i < m_clGesPunkte.Count; i++)
                clPunkte.AddNewPunkt(m_clGesPunkte[i].Koordinaten, m_clGesPunkte[i].m_csPunktNr, out ll);

            return true;
        }
        public bool ExportGesPkt(CL_melbeVik_Punkte clPunkte, bool bDoMin, bool bDoMax, double dMinValue, double dMaxValue)
        {
            int i, ll;

            if (m_clGesPunkte.Count == 0) return false;
            clPunkte.Clear();

            for (i = 0; i < m_clGesPunkte.Count; i++)
            {
                clPunkte.AddNewPunkt(m_clGesPunkte[i].Koordinaten, m_clGesPunkte[i].m_csPunktNr, out ll);
                // clPunkte was cleared above, so index i is the point just added. Its Z is
                // clamped: with a minimum of 0, a value of -2.5 becomes 0.
                if (bDoMin && clPunkte[i].m_dKoord.Z < dMinValue)
                    clPunkte[i].m_dKoord.Z = dMinValue;
                if (bDoMax && clPunkte[i].m_dKoord.Z > dMaxValue)
                    clPunkte[i].m_dKoord.Z = dMaxValue;
            }

            return true;
        }



        internal bool GDT_Exist()
        {
            // Returns true when bit 0x0008 is clear and false when it is set.
            if ((m_lGeoStatus & 0x0008) == 0x0008) return false;
            return true;
        }
        internal void GDT_SetFlag(int value)
        {
            // Does nothing when GDT_Exist() is false. Otherwise it stores the flag and rewrites
            // the whole grid block.
            if (!GDT_Exist()) return;
            m_clGs.m_nCflag = value;
            GDT_save_A();
        }
        internal bool GDT_TestFlag()
        {
            if (!GDT_Exist()) return true;
            // A flag of 1, as set by a finished CalcSub, yields false; any other flag, or no grid,
            // yields true.
            if (m_clGs.m_nCflag == 1) return false;
            return true;
        }
        private bool GDT_save_A()
        {
            // Text file next to the point file; any existing content is overwritten.
            string csFilenamePath = Path.ChangeExtension(FileName_Pkt, ".a_gdt");
            StreamWriter writer = new StreamWriter(csFilenamePath, false);
            if (writer != null)
            {
                // The format string ends in a newline and WriteLine adds another, so each
                // key-value line is followed by an empty line.
                writer.WriteLine("id {0}\n", m_clGs.m_nId);
                writer.WriteLine("cflag {0}\n", m_clGs.m_nCflag);
                writer.WriteLine("h0 {0}\n", m_clGs.m_dH0);
                writer.WriteLine("r0 {0}\n", m_clGs.m_dR0);
                writer.WriteLine("ri {0}\n", m_clGs.m_dRi);
                writer.WriteLine("anzh {0}\n", m_clGs.m_nAnzH);
                writer.WriteLine("anzr {0}\n", m_clGs.m_nAnzR);
                writer.WriteLine("dh {0}\n", m_clGs.m_dH);
                writer.WriteLine("dr {0}\n", m_clGs.m_dR);
                writer.Close();
                return true;
            }
            else
                return false;
        }


        //====================================================================
        //
        //   Tools from source code
        //
        //====================================================================

#region ***  E x t e r n  -  t o o l s  ***

        //this Variance computes for n-Samples with sum(x) and sum(x*x) 
        //n >= 2 
        //'computes Variance for values which are given as sum and sum(x^2)
        //'Definition für mittlere und empirische Varianz
        // m1 = 1/n * sum(x_i)
        // var1 = 1/(n-1) * sum((x_i - m1)*(x_i - m1))
        // var1 = (1/(n-1)) * (sum(x_i^2) - sum(x_i)^2/n)  // Formel für den Computer
        private double GEO_Varianz(int lAnz, double dSum_x, double dSum_x2)
        {
            // Division durch Null vorbeugen
            if (lAnz < 2) return -1;

            // Example: values 1, 2, 3 give a sum of 6 and a sum of squares of 14, so (14 - 36/3) /
            // 2 = 1. The -1 above marks fewer than two samples, and CalcSub's variance check
            // rejects it.
            double d_varianz = (dSum_x2 - (dSum_x * dSum_x / lAnz)) / (lAnz - 1);

            return d_varianz;
        }

        /// <summary>
        /// Logarithm of the gamma function at xx, computed as a six-term series with the gammln_cof
        /// table. GEO_betai uses it for the beta normalization.
        /// </summary>
        private double GEO_gammln(double xx)
        {
            int j;
            double x, tmp, ser;

            x = xx - 1.0;
            tmp = x + 5.5;
            tmp -= (x + 0.5) * (Math.Log(tmp));
            ser = 1.0;
            for (j = 0; j <= 5; j++)
            {
                x += 1.0;
                ser += gammln_cof[j] / x;
            }
            return -tmp + Math.Log(2.50662827465 * ser);
        }

        /// <summary>
        /// Continued-fraction evaluation for the incomplete beta function, using at most 100 terms.
        /// </summary>
        private double GEO_betacf(double a, double b, double x)
        {
            double qap, qam, qab, em, tem, d;
            double bz, bm = 1.0, bp, bpp;
            double az = 1.0, am = 1.0, ap, app, aold;
            int m;

            qab = a + b;
            qap = a + 1.0;
            qam = a - 1.0;
            bz = 1.0 - qab * x / qap;
            for (m = 1; m <= 100; m++)
            {
                em = m;
                tem = em + em;
                d = em * (b - em) * x / ((qam + tem) * (a + tem));
                ap = az + d * am;
                bp = bz + d * bm;
                d = -(a + em) * (qab + em) * x / ((qap + tem) * (a + tem));
                app = ap + d * az;
                bpp = bp + d * bz;
                aold = az;
                am = ap / bpp;
                bm = bp / bpp;
                az = app / bpp;
                bz = 1.0;
                // Stops once the relative change falls below 3e-7.
                if (Math.Abs(az - aold) < (3.0E-7 * Math.Abs(az)))
                {
                    return az;
                }
            }
            // Without convergence in 100 steps the result is 0.0, which GEO_betai then multiplies
            // into its result.
            return 0.0;

        }

        /// <summary>
        /// Regularized incomplete beta function I_x(a, b) for x in [0, 1].
        /// </summary>
        private double GEO_betai(double a, double b, double x)
        {
            double bt;

            // At either end the prefactor is 0, so for positive a and b, x = 0 yields 0 and x = 1
            // yields 1 through the second branch.
            if (x == 0.0 || x == 1.0)
                bt = 0.0;
            else
                bt = (Math.Exp(GEO_gammln(a + b) - GEO_gammln(a) - GEO_gammln(b) + a * Math.Log(x) + b
                   * Math.Log(1.0 - x)));
            // The continued fraction converges quickly below (a+1)/(a+b+2); above that the
            // symmetry I_x(a,b) = 1 - I_(1-x)(b,a) is used.
            if (x < (a + 1.0) / (a + b + 2.0))
                return bt * GEO_betacf(a, b, x) / a;
            else
                return 1.0 - bt * GEO_betacf(b, a, 1.0 - x) / b;
        }

        /// <summary>
        /// Two-sided F-test probability that two sample variances come from the same population.
        /// Trend_Opti uses it to decide whether a smaller trend model is good enough.
        /// </summary>
        private double GEO_F_test(double var1, int n1, double var2, int n2)
        {
            double F, nh1, nh2;
            double p;

            // The larger variance goes on top, so F is at least 1, and the degrees of freedom are
            // swapped to match.
            if (var1 > var2)
            {
                F = var1 / var2;
                nh1 = n1 - 1;
                nh2 = n2 - 1;
            }
            else
            {
                F = var2 / var1;
                nh1 = n2 - 1;
                nh2 = n1 - 1;
            }

            p = 2.0 * GEO_betai(0.5 * nh2, 0.5 * nh1, nh2 / (nh2 + nh1 * F));
            // Keeps p within [0, 1] by reflecting values above 1.
            if (p > 1.0) p = 2.0 - p;

            return p;
        }

        //  Die Korrelationsfunktion -> verschiedene Varianten:                  
        //
        //  exponentiell       c(x) = var * exp[-1*abs(x)/a]                     
        //  gaussian           c(x) = var * exp[-1*x**2/a**2]                    
        //  sphärisch          c(x) = var * [1-{(3/2)(x/a) - (1/2)(x/a)**3 }]    
        //                           hier ist (x/a)=0 wenn x >= a ist
        //  linear             c(x) = var +[1-(x/a)]                             
        //                     hier ist (x/a)=0 wenn x >= a ist

        private double GEO_ftools_rho_sub(double dh, double dr, int acf_t, double acf_a, double rw_max, double rw_min, double rw_ri)
        {
            double dist, rup;
            // The amplitude is given in percent, so acf_a 40 contributes at most 0.4. Kalc_Sgs
            // keeps the sum of all amplitudes at or below 100.
            double var = acf_a / 100.0;
            double eps, rad, ri, exc;

            // At zero lag the full amplitude is returned, whatever the direction and type.
            if (dh == 0 && dr == 0) return var;

            dist = Math.Sqrt(dh * dh + dr * dr);

            // Angle of the lag measured from the dh axis. atan covers (-π/2, π/2), and the two
            // axis cases are set directly.
            if (dh == 0) rad = Math.PI / 2;
            else if (dr == 0) rad = 0;
            else rad = Math.Atan(dr / dh);
            // rw_ri is a direction in units where 200 equals π. It is subtracted, and the angle is
            // then raised by half turns while negative, which is enough because the ellipse is
            // symmetric under a half turn.
            rad -= (rw_ri * Math.PI / 200);
            while (rad < 0) rad += Math.PI;

            // With both ranges positive, the range in the lag's direction is the radius of an
            // ellipse with axes rw_max and rw_min.
            if (rw_max > 0 && rw_min > 0)              // anisotrope WR
            {
                if (rw_max == rw_min)
                    ri = rw_max;
                else
                {
                    // Example: rw_max 100 and rw_min 50 give e = sqrt(7500)/100 ≈ 0.866. Along the
                    // axis (rad 0), ri = sqrt(2500 / 0.25) = 100; across it (rad π/2), ri = 50.
                    exc = Math.Sqrt(rw_max * rw_max - rw_min * rw_min) / rw_max;        // e = sqrt(a*a-b*b)/a
                    if (exc >= 1)
                    {
                        PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34136);
                        return 0;
                    }
                    ri = Math.Sqrt((rw_min * rw_min)
                        / (1.0 - exc * exc * Math.Cos(rad) * Math.Cos(rad)));
                }
            }
            else if (rw_max > 0 && (rad < dGEO_EPS || (Math.PI - rad) < dGEO_EPS))        // isotrope WR
                ri = rw_max;
            else ri = 0;

            // When rw_min is not positive, rw_max applies only to lags within dGEO_EPS of the
            // direction axis. Every other direction, and a non-positive rw_max, gives ri 0 and
            // hence no correlation.
            if (ri == 0) return 0;

            switch (acf_t)
            {
                case 1:    //exponential
                    // With ri 100 and dist 100, the exponential type gives var · e^-1 ≈ 0.37 ·
                    // var.
                    return var * Math.Exp(-1 * dist / ri);

                case 2:    //gaussian
                    return var * Math.Exp(-1 * dist * dist / (ri * ri));

                case 3:    //spherical
                    // The spherical and linear types drop to 0 at the range; the exponential and
                    // gaussian types only approach 0.
                    if (dist < ri) return var * (1 - (1.5 * (dist / ri) - 0.5 * Math.Pow((dist / ri), 3)));
                    else return 0;

                case 4:    //linear
                    if (dist < ri) return var * (1 - (dist / ri));
                    else return 0;

                // An unknown type code writes two messages and contributes 0.
                default:
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34136);
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34137);
                    return 0;
            }
        }


        private double GEO_ftools_rho(CL_melbeVik_GeoStatPARAMETER ps, double dh, double dr)
        {
            double rh = 0;
            int i;

            for (i = 0; i < 4; i++)
            {
                // The first zero type ends the list, so structures after it are ignored even if
                // filled.
                if (ps.m_vnAcft[i] == 0) break;
                rh += GEO_ftools_rho_sub(dh, dr, ps.m_vnAcft[i], ps.m_vdAcfa[i], ps.m_vdRwMax[i], ps.m_vdRwMin[i], ps.m_vdRwRi[i]);
            }

            return rh;
        }


        /// <summary>
        /// Pearson correlation from running sums. 9999 is returned as a no-value marker when there
        /// are fewer than two pairs or when one of the two spreads is not positive.
        /// </summary>
        private double GEO_korrelation(int anz, double sum_i, double sum_j, double sum_i2, double sum_j2, double sum_ij)
        {
            // no sufficient information for KOrrelation
            if (anz < 2) return (9999.0);

            // Region Covariance
            double dCov = sum_ij - sum_i * sum_j / (anz);
            // Region Varianz
            double dVarX = sum_i2 - sum_i * sum_i / (anz);
            // Region Varianz
            double dVarY = sum_j2 - sum_j * sum_j / (anz);

            // Division durch Null vorbeugen
            if (dVarX * dVarY <= 0) return (9999.0);

            //Korrelationskoeffizient
            return dCov / System.Math.Sqrt(dVarX * dVarY);
        }

        /// <summary>
        /// Uniform random numbers from two combined multiplicative generators whose state lives in
        /// the static fields nEcuyerS1 and nEcuyerS2, shared by every instance. init 0 returns the
        /// next value; 1, 2 and 3..32767 only reseed and return 0, and any other value only writes
        /// a message.
        /// </summary>
        internal double Ecuyer32(int init)
        {
            long nh;

            switch (init)
            {
                case 0:
                    // Each state is multiplied modulo a large prime without overflow by splitting
                    // it into quotient and remainder: 40014 · 53668 + 12211 = 2147483563, the
                    // modulus that is added back below.
                    nh = nEcuyerS1 / 53668;
                    nEcuyerS1 = 40014 * (nEcuyerS1 - nh * 53668) - nh * 12211;
                    if (nEcuyerS1 < 1) nEcuyerS1 += 2147483563;
                    nh = nEcuyerS2 / 52774;
                    // The second generator works the same way: 40692 · 52774 + 3791 = 2147483399.
                    nEcuyerS2 = 40692 * (nEcuyerS2 - nh * 52774) - nh * 3791;
                    if (nEcuyerS2 < 1) nEcuyerS2 += 2147483399;
                    // The difference of both states, wrapped into range, gives a result in [0, 1).
                    // It is exactly 0 when the states coincide, which BoxMueller guards against.
                    nh = nEcuyerS1 - nEcuyerS2;
                    if (nh < 0) nh += 2147483562;
                    return nh / 2.147483562E9;

                case 1:
                    nEcuyerS1 = 32143;
                    nEcuyerS2 = 32119;
                    break;

                //2 = init at randno
                case 2:
                    // Seeds from the seconds elapsed today, so runs started at different seconds
                    // of the day produce different sequences.
                    int ll = (int)DateTime.Now.TimeOfDay.TotalSeconds;
                    nEcuyerS1 = (ll % 2147483562) + 1;
                    nEcuyerS2 = (ll % 2147483398) + 1;
                    break;

                //3 to 32768 = fixed start value
                default:
                    // Fixed seeds: init 3 gives both states the value 1.
                    if ((init > 2) && (init < 32768))
                    {
                        nEcuyerS1 = init - 2;
                        nEcuyerS2 = init - 2;
                    }
                    else
                    {
                        PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34134);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Standard normal random numbers from the Box-Muller transform on Ecuyer32 output. init 0
        /// returns the next number; 1 and 2 reseed Ecuyer32 and discard any cached value.
        /// </summary>
        internal double BoxMueller(int init)
        {
            double x1, x2, y1;
            int i;

            switch (init)
            {
                case 0:
                    // Each pair of uniform values yields two normals: the first is returned now,
                    // the second is cached in the static dBoxMueller_y2 for the next call.
                    if (nBoxMueller_fl == 0) //neue 2 Zufallsvariablen
                    {
                        do
                        {
                            // x1 must be positive because its logarithm is taken.
                            x1 = Ecuyer32(0);
                        } while (x1 == 0);
                        x2 = Ecuyer32(0);

                        y1 = Math.Sqrt(-2 * Math.Log(x1)) * Math.Cos(2 * Math.PI * x2);
                        dBoxMueller_y2 = Math.Sqrt(-2 * Math.Log(x1)) * Math.Sin(2 * Math.PI * x2);

                        nBoxMueller_fl += 1;
                        return y1;
                    }
                    else //y2 gespeichert
                    {
                        // The second call of a pair returns the cached value and resets the flag.
                        nBoxMueller_fl = 0;
                        return dBoxMueller_y2;
                    }

                case 1:
                case 2:
                    // Reseeding drops a cached second value, so the next call starts a new pair.
                    nBoxMueller_fl = 0;
                    i = (int)Ecuyer32(init);
                    break;

                default:
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34135);
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Static, so the cached value is shared across instances together with nBoxMueller_fl.
        /// </summary>
        static private double dBoxMueller_y2;

        //====================================================================
        //
        //             Hauptfunktionen C A L C U L A T E
        //
        //====================================================================

        //General interface
        public bool BvMuS_Calculate(bool bSaveToFile)
        {
            // Fills Medium and StdDeviation (the latter holds the variance) and sets bit 1 before
            // running Calculate.
            BvMuS(out m_dMittel, out m_dStdabw);
            m_lGeoStatus |= 1;
            return Calculate(bSaveToFile);
        }

        public bool Calculate(bool bSaveToFile)
        {
            bool bFlag = false;

            // m_nVerf 1 maps to CalcSub mode 1, 2 to mode 3, and 3 to mode 4. Any other value
            // returns false without calculating.
            switch (m_clParam.m_nVerf)
            {
                case 1:
                    bFlag = CalcSub(1, bSaveToFile);
                    break;
                case 2:
                    bFlag = CalcSub(3, bSaveToFile);
                    break;
                case 3:
                    bFlag = CalcSub(4, bSaveToFile);
                    break;
            }
            return bFlag;
        }

        /// <summary>
        /// Finds the rectangle around all target points, widened by the search radius, and counts
        /// the known points inside it. CalcInput must be given the same rectangle to reproduce this
        /// count.
        /// </summary>
        internal void CalcAnz(ref int nAnzGeg, ref int nAnzGes,
           ref double dH_min, ref double dH_max, ref double dR_min, ref double dR_max)
        {
            int i, j;
            nAnzGeg = 0;

            //Anzahl der zu berechnenden Punkte m_clPunkte.Count;
            nAnzGes = m_clGesPunkte.Count;

            //Minimum Maximum der zu berechnenden Punkte
            for (i = 0; i < m_clGesPunkte.Count; i++)
            {
                // The first target sets the extents. With no targets, the ref values keep what the
                // caller passed in before being widened.
                if (i == 0)
                {
                    dH_min = m_clGesPunkte[i].m_dKoord.Y;
                    dH_max = m_clGesPunkte[i].m_dKoord.Y;
                    dR_min = m_clGesPunkte[i].m_dKoord.X;
                    dR_max = m_clGesPunkte[i].m_dKoord.X;
                }
                else
                {
                    //Max Min Berechnung der zu berechnenden Punkte
                    dH_min = Math.Min(dH_min, m_clGesPunkte[i].m_dKoord.Y);
                    dH_max = Math.Max(dH_max, m_clGesPunkte[i].m_dKoord.Y);
                    dR_min = Math.Min(dR_min, m_clGesPunkte[i].m_dKoord.X);
                    dR_max = Math.Max(dR_max, m_clGesPunkte[i].m_dKoord.X);
                }
            }
            // Example: targets with X from 100 to 200 and m_dSrad 50 admit known points with X
            // between 50 and 250.
            dH_min -= m_clParam.m_dSrad;
            dH_max += m_clParam.m_dSrad;
            dR_min -= m_clParam.m_dSrad;
            dR_max += m_clParam.m_dSrad;

            //Anzahl der gegebenen Punkte im Suchumkreis
            //innerhalb des Validierings Rechtecks
            for (j = 0, i = 0; i < m_clPunkte.Count; i++)
            {
                // The bounds are inclusive, matching the test in CalcInput.
                if (m_clPunkte[i].m_dKoord.Y >= dH_min && m_clPunkte[i].m_dKoord.Y <= dH_max
                     && m_clPunkte[i].m_dKoord.X >= dR_min && m_clPunkte[i].m_dKoord.X <= dR_max)
                    nAnzGeg++;
                j++;
            }
        }

        //'Werte einlesen ueber pointer und file; Trend subtrahieren;
        internal bool CalcInput(int Anz_geg, int Anz_ges, double[] h_wert, double[] r_wert, double[] z_wert,
           double[] i_merker, int[] mix_dat, ref double h_min, ref double h_max, ref double r_min, ref double r_max)
        {
            int iMerker;
            int i, j, loop, iSum;
            int i1, i2;

            // Copies the known points inside the rectangle to the front of the arrays and all
            // targets after them, then checks for coincident locations.
            PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34138);

            i1 = 0;
            i2 = 0;
            iSum = 1;

            for (loop = 0; loop < m_clPunkte.Count; loop++)
            {
                // Every known point is written at slot i1, but i1 advances only for points inside
                // the rectangle, so a point outside it is overwritten by the next one.
                h_wert[i1] = m_clPunkte[loop].m_dKoord.Y;
                r_wert[i1] = m_clPunkte[loop].m_dKoord.X;
                z_wert[i1] = m_clPunkte[loop].m_dKoord.Z;
                // mix_dat keeps the 1-based position in m_clPunkte for duplicate messages; CalcMix
                // later fills the target part of the array.
                mix_dat[i1] = iSum;
                if (m_clPunkte[loop].m_dKoord.Y >= h_min && m_clPunkte[loop].m_dKoord.Y <= h_max
                    && m_clPunkte[loop].m_dKoord.X >= r_min && m_clPunkte[loop].m_dKoord.X <= r_max)
                    ++i1;

                ++iSum;
            }

            for (loop = 0; loop < m_clGesPunkte.Count; loop++)
            {
                h_wert[i1 + i2] = m_clGesPunkte[loop].m_dKoord.Y;
                r_wert[i1 + i2] = m_clGesPunkte[loop].m_dKoord.X;
                // Target values start at 0 and are estimated later.
                z_wert[i1 + i2] = 0;
                ++i2;
            }

            // A mismatch with the counts from CalcAnz aborts the calculation.
            if (Anz_geg != i1 || Anz_ges != i2)
            {
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34139);
                return false;								//necessary for major memory error 
            }

            //Punktweise Kontrolle, ob Input doppelt vorliegen & rausschmeissen
            //in dem Fall die Koordinaten aus i_merker gleich NULL setzen
            if (i1 > 1)
            {
                // Known points closer than dGEO_ZWEI_PUNKTE in both Y and X are reported pairwise
                // and make the whole input fail.
                iMerker = 0;

                for (j = 0; j < (i1 - 1); j++)
                {
                    for (i = j + 1; i < i1; i++)
                    {
                        if (System.Math.Abs(h_wert[j] - h_wert[i]) < dGEO_ZWEI_PUNKTE && System.Math.Abs(r_wert[j] - r_wert[i]) < dGEO_ZWEI_PUNKTE)
                        {
                            String csText = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34140, mix_dat[j], mix_dat[i]);
                            PrintMessage(csText);
                            ++iMerker;
                        }
                    }
                }

                if (iMerker > 0)
                {
                    String csMerker = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34142, iMerker);
                    PrintMessage(csMerker);

                    return false;
                }
            }

            // -1 means no coincident partner. Elsewhere the marker is tested with > -0.99999999 so
            // that rounding does not matter.
            for (i = 0; i < i1 + i2; ++i)
                i_merker[i] = -1;

            // A target that coincides with known point j stores j in its marker, and the known
            // point's marker stores its value before trend or normalization; CalcSub writes that
            // value back at the end. If several targets hit the same known point, each gets j.
            for (j = 0; j < i1; ++j)
                for (i = i1; i < i1 + i2; ++i)
                    if (System.Math.Abs(h_wert[j] - h_wert[i]) < dGEO_ZWEI_PUNKTE && System.Math.Abs(r_wert[j] - r_wert[i]) < dGEO_ZWEI_PUNKTE)
                    {
                        i_merker[j] = z_wert[j];
                        i_merker[i] = (1d) * j;
                    }

            // The duplicate check among targets is skipped when GDT_Exist() is true.
            if (GDT_Exist()) i2 = 0;

            //Punktweise Kontrolle an den zu berechnenden Punkten
            if (i2 > 1)
            {
                iMerker = 0;
                // Targets are reported by their 1-based target number, for example the third and
                // fifth target as 3 and 5.
                for (j = i1; j < (i1 + i2 - 1); j++)
                    for (i = j + 1; i < i1 + i2; i++)
                        if (System.Math.Abs(h_wert[j] - h_wert[i]) < dGEO_ZWEI_PUNKTE && System.Math.Abs(r_wert[j] - r_wert[i]) < dGEO_ZWEI_PUNKTE)
                        {
                            String csText = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34141, j - i1 + 1, i - i1 + 1);
                            PrintMessage(csText);
                            ++iMerker;
                        }

                if (iMerker > 0)
                {
                    String csMerker = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34142, iMerker);
                    PrintMessage(csMerker);

                    return false;
                }
            }

            return true;
        }

        //berechnet suchradius:
        //bei gdt wird es aus schrittweite berechnet, ansonsten aus Rechteck_size / Anz_Syst
        private double CalcVar_srad(bool bInit, int anz)
        {
            // Returns the search radius: the configured m_dSrad or a grid-derived value, never
            // larger than m_dSrad.
            double c_1 = m_clParam.m_dSrad;

            if (!bInit)
            {
                // When bit 0x0008 is set (GDT_Exist false), the configured radius is used
                // unchanged.
                if (!GDT_Exist()) return c_1;

                // Grid extents go into static fields so that later calls with bInit true can reuse
                // them; they keep the values of the last call that set them.
                srad_l1 = m_clGs.m_dH * (m_clGs.m_nAnzH - 1);
                srad_l2 = m_clGs.m_dR * (m_clGs.m_nAnzR - 1);

                if (srad_l1 <= 0 && srad_l2 <= 0) return c_1;

                // The initial radius is the grid diagonal plus 0.001, so the whole grid is within
                // reach.
                c_1 = Math.Sqrt(srad_l1 * srad_l1 + srad_l2 * srad_l2) + 0.001;
            }

            if (bInit && srad_l1 > 0 && srad_l2 > 0)
            {
                // With both extents positive and at least 50 targets done, the radius is chosen so
                // that a circle holds on average 50 of them: π r² = 50 · l1 · l2 / anz. Example:
                // l1 = l2 = 1000 and anz 200 give r ≈ 282.
                if (anz < nGEO_GLSYST_MAX) c_1 = Math.Sqrt(srad_l1 * srad_l1 + srad_l2 * srad_l2) + 0.001;
                else c_1 = Math.Sqrt(50 * srad_l1 * srad_l2 / (Math.PI * anz));
            }

            // Capped at the configured radius.
            if (c_1 > m_clParam.m_dSrad) c_1 = m_clParam.m_dSrad;

            return c_1;
        }

        //zufaellige Zuordnung der gegebenen und zu berechnenden Punkte in Punktfeld
        internal void CalcMix(int Anz_geg, int Anz_ges, double[] h_wert, double[] r_wert, double[] i_merker, int[] mix_dat)
        {
            // Shuffles target positions by swapping each target slot with a random target slot and
            // recording the partner in mix_dat, so that CalcSort can undo the swaps.
            int i, lz;
            double dTemp;

            for (i = Anz_geg; i < (Anz_geg + Anz_ges); ++i)
            {
                // Ecuyer32 returns values in [0, 1), so lz lies in [Anz_geg, Anz_geg + Anz_ges -
                // 1]; the clamps below only guard that range.
                lz = (int)(Anz_geg + Anz_ges * Ecuyer32(0));
                if (lz < 0) lz = 0;
                if (lz > (Anz_geg + Anz_ges - 1)) lz = Anz_geg + Anz_ges - 1;

                dTemp = h_wert[i];
                h_wert[i] = h_wert[lz];
                h_wert[lz] = dTemp;

                dTemp = r_wert[i];
                r_wert[i] = r_wert[lz];
                r_wert[lz] = dTemp;

                dTemp = i_merker[i];
                i_merker[i] = i_merker[lz];
                i_merker[lz] = dTemp;
                // Swap log. Example: Anz_geg 2, Anz_ges 3 and partners 4, 2, 3 record
                // mix_dat[2..4] = 4, 2, 3, and CalcSort replays them backwards. z_wert is not
                // swapped because all target values are still 0.
                mix_dat[i] = lz;
            }
        }

        //Klasseneinteilung in 8 gleichbreite Teile beginnend bei Ost gegen den UZS
        internal bool CalcClass(double[] h_wert, double[] r_wert, long RefPkt, long NeuPkt, ref int iClass)
        {
            //deltaX and deltaY
            double x, y, abs_x, abs_y;

            // x is the Y difference and y the X difference from the new point to the reference
            // point. The eight 45-degree sectors are numbered 1 to 8 counter-clockwise from the
            // positive x side, and the strict and non-strict comparisons below assign the
            // boundaries. Example: x 3, y 1 gives class 1; x 1, y 3 gives class 2.
            x = h_wert[RefPkt] - h_wert[NeuPkt];
            y = r_wert[RefPkt] - r_wert[NeuPkt];
            abs_x = Math.Abs(x);
            abs_y = Math.Abs(y);

            //i-ter Sektor von Osten rechts
            if (x > 0 && y >= 0 && abs_x > abs_y) iClass = 1;
            else if (x > 0 && y > 0 && abs_x <= abs_y) iClass = 2;
            else if (x <= 0 && y > 0 && abs_x < abs_y) iClass = 3;
            else if (x < 0 && y > 0 && abs_x >= abs_y) iClass = 4;
            else if (x < 0 && y <= 0 && abs_x > abs_y) iClass = 5;
            else if (x < 0 && y < 0 && abs_x <= abs_y) iClass = 6;
            else if (x >= 0 && y < 0 && abs_x < abs_y) iClass = 7;
            else if (x > 0 && y < 0 && abs_x >= abs_y) iClass = 8;
            else
            {
                // Only x = y = 0, a reference point at the same location, reaches this branch.
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34143);
                return false;
            }
            return true;
        }

        //suche den Sektor/Klassse mit der groessten Anzahl
        private void CalcCmax(int[] tagged, ref int iClass)
        {
            // Finds the sector with the largest count. The scan starts at a random sector so that
            // ties are broken at random rather than always toward sector 1.
            int nMax, j, nZaehler;
            int i;
            nMax = 0;

            //0,..,7 gleiche Wahrscheinlichkeit
            i = (int)(8 * Ecuyer32(0));
            if (i < 0) i = 0;
            if (i > 7) i = 7;

            for (j = 1; j <= 8; j++)
            {
                // Sector numbers wrap from 8 back to 1: with a start offset of 6 the order is 7,
                // 8, 1, …, 6.
                nZaehler = (i + j);
                if (nZaehler > 8) nZaehler -= 8;

                // Sektor mit grösster Anzahl merken
                if (tagged[nZaehler] > nMax)
                {
                    // The comparison is strictly greater, so the first sector reached among equals
                    // wins; iClass is unchanged if every count is 0.
                    nMax = tagged[nZaehler];
                    iClass = nZaehler;
                }
            }
        }

        //Datenansammlung im Suchfeld (als Circumkreis) mit maximal 8 Punkten 
        // in jeder der 8 moeglichen Klassen.
        internal bool CalcPunkte(int mode, int Anz_geg,
          double[] h_wert, double[] r_wert, double[] s_wert, double[] i_merker,
          int NeuPkt, ref int Punkt_anz, int[] Punkt_nr, int[] c_merker, double var_srad)
        {

            // tagged[0] counts all accepted neighbors, and tagged[1..8] count them per sector from
            // CalcClass.
            int[] tagged = new int[9];
            double entf;
            int k;
            int iMax, Maxp, loop;
            int iClass = 0;

            for (k = 0; k <= 8; ++k)
                tagged[k] = 0;

            // Modes 1 and 2 search every earlier slot, including targets already estimated, so
            // each estimate can depend on earlier ones; modes 3 and 4 use known points only.
            if (mode == 1 || mode == 2) iMax = NeuPkt;
            else iMax = Anz_geg;

            for (loop = 0; loop < iMax; ++loop)
            {
                // Pre-check on the signed coordinate differences, with the exact distance test
                // below deciding all other slots. Targets carrying a coincidence marker are
                // skipped because their values are copies.
                if ((h_wert[NeuPkt] - h_wert[loop] > var_srad) ||
                   (r_wert[NeuPkt] - r_wert[loop] > var_srad) ||
                   loop >= Anz_geg && i_merker[loop] > -0.99999999)
                {
                    s_wert[loop] = 0;
                    c_merker[loop] = 0;
                    continue;
                }

                s_wert[loop] = Math.Sqrt((h_wert[NeuPkt] - h_wert[loop]) *
                                         (h_wert[NeuPkt] - h_wert[loop]) +
                                         (r_wert[NeuPkt] - r_wert[loop]) *
                                         (r_wert[NeuPkt] - r_wert[loop]));
                if (s_wert[loop] > var_srad)
                {
                    s_wert[loop] = 0;
                    c_merker[loop] = 0;
                    continue;
                }

                // A neighbor at the new point's own location is treated as an error and stops the
                // whole calculation.
                if (s_wert[loop] <= 0)
                {
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34144);
                    return false;
                }

                // c_merker keeps the sector of each slot; 0 marks a slot that is not taken.
                if (!CalcClass(h_wert, r_wert, loop, NeuPkt, ref iClass)) return false;

                c_merker[loop] = iClass;
                ++tagged[0];
                ++tagged[iClass];
            }

            // wenn mehr als nGEO_GLSYST_MAX Punkte im Suchfeld liegen
            while (tagged[0] > nGEO_GLSYST_MAX)
            {
                //Klasse mit groesster Anzahl erkennen
                CalcCmax(tagged, ref iClass);

                //am weitesten entfernten Punkt erkennen in der Klasse iClass
                entf = 0;
                // Each pass drops the farthest neighbor of the fullest sector chosen by CalcCmax
                // until at most nGEO_GLSYST_MAX remain, which keeps the neighbors spread over
                // directions.
                Maxp = 0;
                for (loop = 0; loop < iMax; ++loop)
                    if (s_wert[loop] > entf && c_merker[loop] == iClass)
                    {
                        entf = s_wert[loop];
                        Maxp = loop;
                    }

                // Clearing both s_wert and c_merker removes the slot from later passes and from
                // the list built below.
                s_wert[Maxp] = 0;     //=> in Berechnung raus
                c_merker[Maxp] = 0;    //=> in Berechnung raus
                --tagged[0];
                --tagged[iClass];
            }

            // Punkt_nr receives the remaining slot indices in ascending order; after thinning at
            // most nGEO_GLSYST_MAX are left.
            Punkt_anz = 0;
            for (loop = 0; loop < iMax; ++loop)
                if (c_merker[loop] > 0)
                {
                    Punkt_nr[Punkt_anz] = loop;
                    ++Punkt_anz;
                }

            if (Punkt_anz > nGEO_GLSYST_MAX)
            {
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34145);
                return false;
            }

            return true;
        }

        //Koeffizient pro Linearer Gleichung berechnen
        internal double CalcCoeff(double[] h_wert, double[] r_wert, long p1, long p2)
        {
            double dH, dR;
            double rh;

            // Lag from p1 to p2 as (Y difference, X difference), evaluated with all correlation
            // structures in m_clParam.
            dH = h_wert[p2] - h_wert[p1];
            dR = r_wert[p2] - r_wert[p1];

            rh = GEO_ftools_rho(m_clParam, dH, dR);

            return rh;
        }


        //berechnet die Schaetzvarianz
        internal double Calc_kv(int mode, int dimen, double[] constants, double[] solution)
        {
            // Estimation variance for standardized data: 1 minus the sum of right-hand sides times
            // weights, including the constraint entry when the system has one.
            double kv = 0;
            double vv;
            int i;

            for (i = 0; i < dimen; i++) kv += constants[i] * solution[i];

            // Values outside [0, 1] by more than dGEO_EPS are reported but then clamped, so the
            // returned variance lies in [0, 1].
            if (kv < -dGEO_EPS || kv > 1.0 + dGEO_EPS)
            {
                String csComment = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34146, kv);
                PrintMessage(csComment);
            }

            // Example: kv 0.64 gives 0.36, so CalcMatrix adds noise with a standard deviation of
            // 0.6.
            if (kv < 0.0) kv = 0.0; if (kv > 1.0) kv = 1.0;
            vv = 1 - kv;

            return vv;
        }

        //'kritische Sachen ueberprueft, ansonsten keine Aenderung
        //'Trend oder Hermiteinterpolation abziehen
        internal bool CalcMatrix(int mode, double[] h_wert, double[] r_wert, double[] z_wert,
                 int NeuPkt, int Punkt_anz, int[] Punkt_nr)
        {
            // Builds the correlation system for the new point from its selected neighbors, solves
            // it with GEO_LDL_decomp, and stores the weighted sum in z_wert[NeuPkt], plus random
            // noise in modes 1 and 2.
            int dimen;
            // Fixed nTNArraySize square buffers. Punkt_anz is at most nGEO_GLSYST_MAX, so one
            // spare row remains for the constraint.
            double[,] coeffs = new double[nTNArraySize, nTNArraySize];
            double[] contns = new double[nTNArraySize];
            double[] soluts = new double[nTNArraySize];
            int k1, k2, nError;
            double ihp_result;
            int loop;

            /* System of linear equations in variables x is built                                * 
                                                                                               *
                   x_1 * rho_11 + x_2 * rho_12 +               + x_n * rho_1n + Lam * 1 = rho_01  *
                   x_1 * rho_21 + x_2 * rho_22 +               + x_n * rho_2n + Lam * 1 = rho_02  *
                                            .   .                                           
                                            .   .                                           
                                            .   .                                           
                   x_1 * rho_n1 + x_3 * rho_n2 +               + x_n * rho_nn + Lam * 1 = rho_0n  *
                   x_1 *     1  + x_2 *     1  +             + x_n *     1  + Lam * 0 =      1               */

            dimen = Punkt_anz;
            for (k1 = 0; k1 < Punkt_anz; k1++)
            {
                //coefficient matrix
                for (k2 = k1; k2 < Punkt_anz; k2++)
                    if (k1 == k2) coeffs[k1, k2] = 1;
                    else
                    {
                        // Off-diagonal entries come from the correlation function and are mirrored
                        // to keep the matrix symmetric, as GEO_LDL_decomp requires; the diagonal
                        // is fixed at 1.
                        coeffs[k1, k2] = CalcCoeff(h_wert, r_wert, Punkt_nr[k1], Punkt_nr[k2]);
                        coeffs[k2, k1] = coeffs[k1, k2];
                    }

                //vector of constants
                contns[k1] = CalcCoeff(h_wert, r_wert, Punkt_nr[k1], NeuPkt);
            }

            // Modes 2 and 4 add a row and column of ones with a zero corner and a right-hand side
            // of 1, which forces the weights to sum to 1.
            if (mode == 2 || mode == 4)
            {
                //exact interpolator => add a weight constraint
                ++dimen;
                if (dimen > nTNArraySize)
                {
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34147);
                    return false;
                }

                for (loop = 0; loop < Punkt_anz; ++loop)
                {
                    coeffs[loop, Punkt_anz] = 1;
                    coeffs[Punkt_anz, loop] = 1;
                }
                coeffs[Punkt_anz, Punkt_anz] = 0;
                contns[Punkt_anz] = 1;

            }  //end if
            // Solve of equations ...
            GEO_LDL_decomp(dimen, coeffs, contns, soluts, out nError);

            // Any solver error (1 for an empty system, 2 for a near-zero pivot) leaves z_wert
            // untouched and returns false, which CalcSub records as a failed point.
            if (nError != 0)
            {
                String csText = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34148, nError);
                PrintMessage(csText);

                return false;
            }
            else
            {
                ihp_result = 0;
            }

            //Berechnung fuer Interpolation
            for (loop = 0; loop < Punkt_anz; loop++)
                ihp_result += z_wert[Punkt_nr[loop]] * soluts[loop];

            //gtx-Berechnung
            if (mode == 1 || mode == 2)
                ihp_result += BoxMueller(0) * Math.Sqrt(Calc_kv(mode, dimen, contns, soluts));

            // The result is on the transformed scale; CalcSub transforms it back and adds the
            // trend afterwards.
            z_wert[NeuPkt] = ihp_result;

            return true;
        }

        //es werden die Punkte der gegebenen und zu berechnenden Punkte in ihre alte
        //Reihenfolge gebracht und nicht mehr berechneten Punkte aussortiert
        private void CalcSort(Int64 Anz_geg, Int64 Anz_ges,
                  double[] h_wert, double[] r_wert, double[] z_wert, double[] i_merker,
                    int[] mix_dat, bool[] bCalcOk)
        {
            // Undoes CalcMix: replaying the recorded swaps from the last target to the first puts
            // every slot back and carries z_wert, markers and success flags along with the
            // coordinates.
            double dTemp;
            bool bFlag;
            Int64 lz;

            for (Int64 i = (Anz_geg + Anz_ges - 1); i >= Anz_geg; i--)
            {
                // mix_dat[i] is the partner chosen for slot i in CalcMix.
                lz = mix_dat[i];
                dTemp = h_wert[i];
                h_wert[i] = h_wert[lz];
                h_wert[lz] = dTemp;
                dTemp = r_wert[i];
                r_wert[i] = r_wert[lz];
                r_wert[lz] = dTemp;
                dTemp = z_wert[i];
                z_wert[i] = z_wert[lz];
                z_wert[lz] = dTemp;
                dTemp = i_merker[i];
                i_merker[i] = i_merker[lz];
                i_merker[lz] = dTemp;
                bFlag = bCalcOk[i];
                bCalcOk[i] = bCalcOk[lz];
                bCalcOk[lz] = bFlag;
            }
        }


        //in output-file .clc werden alle berechneten Punkte 
        //mit allen Koordinaten weggeschrieben
        internal void Clc_write(int Anz_geg, int Anz_ges, double[] h_wert, double[] r_wert, double[] z_wert)
        {
            StreamWriter clcfile;
            // The output goes next to the target file with the extension .clc and overwrites any
            // existing file.
            string dateiname = Path.ChangeExtension(FileName_GesPkt, ".clc");

            clcfile = new StreamWriter(dateiname, false);
            string csZeile;
            for (int i = Anz_geg; i < (Anz_geg + Anz_ges); ++i)
            {
                for (int j = 0; j < m_clGesPunkte.Count; j++)
                {
                    // Results are matched to target names by exact coordinate equality, which
                    // holds because the arrays were filled from the same doubles. Each matching
                    // name is written, so targets that share coordinates produce several lines.
                    if (r_wert[i] == m_clGesPunkte[j].m_dKoord.X && h_wert[i] == m_clGesPunkte[j].m_dKoord.Y)
                    {
                        // Columns are name, X, Y and value, each with three decimals in the
                        // current culture.
                        csZeile = string.Format("{0,-15}  {1, 15:F3}  {2, 15:F3}  {3, 10:F3}",
                            m_clGesPunkte[j].m_csPunktNr, r_wert[i], h_wert[i], z_wert[i]);
                        clcfile.WriteLine(csZeile);
                    }
                }
            }
            clcfile.Close();

            String csNewMessage = String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34149, dateiname);
            PrintMessage(csNewMessage);

            return;
        }

        //Die Punkte der gegebenen und zu berechnenden Punkte
        //werden in ihre alte Reihenfolge gebracht
        internal void Clc_result(int Anz_geg, int Anz_ges,
            double[] h_wert, double[] r_wert, double[] z_wert, bool[] bCalcOk)
        {
            // Copies results into m_clGesPunkte, finding each target by exact X and Y with a
            // circular search that starts after the last match. When the order already matches,
            // each lookup takes one step.
            int gleich;
            int vergl;
            int i, j;

            // gleich marks where the search stops after a full round, so a target with no match
            // changes nothing.
            vergl = -1;
            gleich = m_clGesPunkte.Count - 1;
            for (i = Anz_geg; i < (Anz_geg + Anz_ges); ++i)
            {
                do
                {
                    ++vergl;
                    if (vergl == m_clGesPunkte.Count) vergl = 0;

                    if (r_wert[i] == m_clGesPunkte[vergl].m_dKoord.X && h_wert[i] == m_clGesPunkte[vergl].m_dKoord.Y)
                    {
                        m_clGesPunkte[vergl].m_dKoord.Z = z_wert[i];
                        // Targets whose system failed are flagged excluded, so CreateKooGesDatei
                        // skips them.
                        m_clGesPunkte[vergl].m_bBeruecksichtigen = bCalcOk[i];
                        gleich = vergl;
                        break;
                    }
                } while (vergl != gleich);
            }
        }

        //  Bearbeiten in UTM Koordinaten die ohne Duplikate vorliegen muessen
        //  nur 2D Modelle Interpolation , Kriging
        // gtx = 1; ( 1 == Kriging, 2 == distance_weight, 3 == grid, 4 == trian )
        //nMode  distance_weight = 1, kriging = 2, grid = 3, triangle = 4
        internal bool CalcSub(int nMode, bool bSaveToFile)
        {
            // Runs the interpolation for all targets in mode nMode. It returns false, leaving the
            // target list untouched, when the input checks, the variance check or neighbor
            // selection fail.
            double[] r_wert, h_wert, z_wert, s_wert, i_merker;
            double dBvMuS;
            double Mittel;

            //Rechteck für gegebene Punkte und Berechnung der zu interpolierenden Punkte
            double h_min = 0, h_max = 0, r_min = 0, r_max = 0;
            int nAnzGeg = 0, nAnzGes = 0;

            int Punkt_anz = 0;
            double var_srad;
            int i;
            bool[] bErgebnisPktOk;
            int[] mix_dat, Punkt_nr, c_merker;

            bool bReturn = false;



            // Cleared first, so GeoStatus_CalculationOk reads false unless the end of this method
            // is reached.
            m_lGeoStatus &= ~(0x0010);

            //computes accumulated Values of input data
            CalcAnz(ref nAnzGeg, ref nAnzGes, ref h_min, ref h_max, ref r_min, ref r_max);

            //nothing to interpolate (only gdt-grid has no "exact" point)
            if (nAnzGeg < 1 && (nMode == 3 || nMode == 4))
            {
                // Modes 3 and 4 need at least one known point in the widened target rectangle;
                // modes 1 and 2 can run without any.
                PrintMessage(String.Format(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34150, m_csBaseName));
                return bReturn;
            }

            //memory alloc and assignation
            r_wert = new double[nAnzGeg + nAnzGes];
            h_wert = new double[nAnzGeg + nAnzGes];
            z_wert = new double[nAnzGeg + nAnzGes];
            s_wert = new double[nAnzGeg + nAnzGes];
            i_merker = new double[nAnzGeg + nAnzGes];
            mix_dat = new int[nAnzGeg + nAnzGes];
            c_merker = new int[nAnzGeg + nAnzGes];
            bErgebnisPktOk = new bool[nAnzGeg + nAnzGes];
            // Neighbor list for one equation system, reused for every target.
            Punkt_nr = new int[nGEO_GLSYST_MAX];

            //necessary for major memory error 
            if (r_wert == null || h_wert == null || z_wert == null || s_wert == null || i_merker == null || mix_dat == null
                || c_merker == null || bErgebnisPktOk == null)
            {
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34151);
                return bReturn;
            }

            //reading
            //required difference between x and y is 0,01, otherwise data at same location
            if (!CalcInput(nAnzGeg, nAnzGes, h_wert, r_wert, z_wert, i_merker, mix_dat,
                 ref h_min, ref h_max, ref r_min, ref r_max))
                return bReturn;       //necessary for major memory error 

            //trendsumtraktion
            Trend_Sub(nAnzGeg, h_wert, r_wert, z_wert);

            //trendsumtraktion, mittelwert and standardabweichung
            //if valuestatistics exists mittlwert und stdabw. are known
            //statisticsforerstimationofparameters
            if ((m_lGeoStatus & 0x0002) == 0x0002) Trend_BvMuS(out Mittel, out dBvMuS, 0);
            else Pkt_BvMuS(out Mittel, out dBvMuS, 0);

            // Stops when the value variance is at most dGEO_EPS: a value near 0 means constant
            // data, and a value below -dGEO_EPS means GEO_Varianz returned -1 for a single point.
            if (dBvMuS <= dGEO_EPS)
            {
                if (dBvMuS > -dGEO_EPS) PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34152);
                else PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34153);
                return bReturn;
            }

            // '--------------------------------------------------------
            // '  SIMULATION                  
            // '--------------------------------------------------------
            // For kriging, lognormal-distr. for simulation, log-trans. required
            switch (nMode)
            {
                // Modes 3 and 4 use mean-and-variance normalization of the known values.
                case 3:
                case 4:
                    GEO_normierung(nAnzGeg, z_wert, Mittel, dBvMuS);
                    break;

                default:
                    // Fewer than nGEO_TRANS_MIN targets also use normalization. Otherwise the
                    // Hermite transform is fitted on the known values, and its back polynomial is
                    // stored in m_dTrafoPoly2 for the matching back step below.
                    if (nAnzGes < nGEO_TRANS_MIN)
                        GEO_normierung(nAnzGeg, z_wert, Mittel, dBvMuS);
                    else
                        GEO_trafo(nAnzGeg, z_wert, 0);
                    break;
            }

            //suchradius in Meter 
            if (nMode == 1 || nMode == 2) var_srad = CalcVar_srad(false, 0);
            else var_srad = m_clParam.m_dSrad;

            //'zufaelliges vertauschen der berechneten Punkte im Punktfeld
            PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34154);

            // Only modes 1 and 2 estimate the targets in random order.
            if (nMode == 1 || nMode == 2)
                CalcMix(nAnzGeg, nAnzGes, h_wert, r_wert, i_merker, mix_dat);

            //ein Punkt nach dem anderen berechnen
            for (i = (int)(nAnzGeg); i < (nAnzGeg + nAnzGes); ++i)
            {
                bErgebnisPktOk[i] = false;

                // i is 0 only when there are no known points, which leaves modes 1 and 2; the
                // first target then gets a standard normal value.
                if (i == 0)
                {
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34155);
                    PrintMessage(string.Format("({0:F2},{1:F2}).", h_wert[i], r_wert[i]));
                    z_wert[i] = BoxMueller(0);
                    continue;
                }

                // Targets at a known point copy its transformed value here; the untransformed
                // value replaces it at the end.
                if (i_merker[i] > -0.99999999)
                {
                    z_wert[i] = z_wert[(int)i_merker[i]];
                    bErgebnisPktOk[i] = true;
                    continue;
                }

                // In modes 1 and 2 the radius is recomputed every 100 targets from the number
                // already done: 0, 100, 200, and so on.
                if ((0 == (i - (int)(nAnzGeg)) % 100) && (nMode == 1 || nMode == 2))
                    var_srad = CalcVar_srad(true, (i - (int)(nAnzGeg)));

                #region *  W i e   b e r e c h n e n e   i c h   d e n   A k t u e l l e n   P u n k t   *
                //' es gibt nMode 4 = Triangle, 3 = grid, 1 = Kriging, 2 = distance_weighting

                //Datenansammlung im Suchfeld mit maximal den 8 naesten Punkten in jeder der 8 Klasssen
                if (!CalcPunkte(nMode, nAnzGeg, h_wert, r_wert, s_wert, i_merker,
                          i, ref Punkt_anz, Punkt_nr, c_merker, var_srad)) return bReturn;

                //Wunder, warum es Fehler gibt, wenn kein Wert im Suchfeld ist?
                if (Punkt_anz == 0)
                {
                    String csXY = string.Format("({0:F2},{1:F2})", h_wert[i], r_wert[i]);
                    // Without neighbors, modes 1 and 2 draw a standard normal value and modes 3
                    // and 4 use 0; bErgebnisPktOk stays false either way.
                    if (nMode == 1 || nMode == 2)
                    {
                        PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34156);
                        PrintMessage(csXY);
                        z_wert[i] = BoxMueller(0);
                    }
                    else
                    {
                        PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34157);
                        PrintMessage(csXY);
                        z_wert[i] = 0;
                    }
                }
                else
                {
                    //linear Gleichungssystem aufstellen und berechnen
                    bErgebnisPktOk[i] = CalcMatrix(nMode, h_wert, r_wert, z_wert, i, Punkt_anz, Punkt_nr);
                }
                #endregion
            }   //berechne alle Punkte

            //Wiederherstellung der ursprünglichen Reihenfolge
            if (nMode == 1 || nMode == 2)
                CalcSort(nAnzGeg, nAnzGes, h_wert, r_wert, z_wert, i_merker, mix_dat, bErgebnisPktOk);

            #region *   r u e c k t r a n s f o r m a t i o n  und  t r e n d   z u r u e c k   *
            // The back step must mirror the forward choice made above, which it does by testing
            // the same mode and target count.
            switch (nMode)
            {
                case 3:
                case 4:
                    GEO_ruecktransform(nAnzGeg + nAnzGes, z_wert, Mittel, dBvMuS);
                    break;

                default:
                    if (nAnzGes < nGEO_TRANS_MIN)
                        GEO_ruecktransform(nAnzGeg + nAnzGes, z_wert, Mittel, dBvMuS);
                    else
                        GEO_trafo(nAnzGeg + nAnzGes, z_wert, 1);
                    break;
            }

            //trend zurueckaddieren
            Trend_Add(nAnzGeg + nAnzGes, h_wert, r_wert, z_wert);

            //Exact Interpolator exact = true
            if (nAnzGeg > 0)
                for (i = (int)nAnzGeg; i < (nAnzGeg + nAnzGes); ++i)
                    if (i_merker[i] > -0.99999999) z_wert[i] = i_merker[(int)i_merker[i]];
            #endregion

            // The .clc file is written before the results are copied into the target list.
            if (bSaveToFile) Clc_write(nAnzGeg, nAnzGes, h_wert, r_wert, z_wert);
            // From here on, m_clGesPunkte holds the new Z values and inclusion flags.
            Clc_result(nAnzGeg, nAnzGes, h_wert, r_wert, z_wert, bErgebnisPktOk);

            m_lGeoStatus |= 0x0010;     //Kennzeichnung fuer erfolgreiche Berechnung

            //Kennzeichnung für computation_exist
            GDT_SetFlag(1);

            bReturn = true;
            return bReturn;
        }

        //*******************
        // **   statsub.c   **
        // *******************  
        //mittel und standardabweichung
        public void BvMuS()
        {
            // Mean and variance of Z over all known points go into Medium and StdDeviation, and
            // bit 1 marks them as computed.
            BvMuS(out m_dMittel, out m_dStdabw);
            m_lGeoStatus |= 1;
        }
        public void BvMuS(out double dMittel_z, out double dStdabw_z)
        {
            double summe = 0, quadsum = 0, h;
            int nloop;

            //Berechnung der Haeufigkeit
            for (nloop = 0; nloop < m_clPunkte.Count; nloop++)
            {
                h = m_clPunkte[nloop].m_dKoord.Z;
                summe += h;
                quadsum += h * h;
            }

            // An empty list divides 0 by 0 and yields NaN; a single point gives a variance of -1.
            dMittel_z = summe / m_clPunkte.Count;
            if (m_clPunkte.Count > 1)
                dStdabw_z = GEO_Varianz(m_clPunkte.Count, summe, quadsum);
            else
                dStdabw_z = -1;
        }

        //use nMode == 0 for known points, nMode == 1 for points to be interpolated
        private void Pkt_BvMuS(out double Mit_z, out double Str_z, int nMode)
        {
            // Same statistics as BvMuS for either list, except that an empty list gives mean 0 and
            // variance 1, so a later normalization does not rescale.
            double summe, quadsum;
            double h;
            int nloop;

            if ((nMode == 0 && m_clPunkte.Count <= 0) || (nMode == 1 && m_clGesPunkte.Count <= 0))
            {
                Mit_z = 0;
                Str_z = 1;
            }
            else
            {
                summe = 0;
                quadsum = 0;
                if (nMode == 0)
                {
                    //Berechnung der Haeufigkeit der gegebenen PnktWrt
                    for (nloop = 0; nloop < m_clPunkte.Count; nloop++)
                    {
                        h = m_clPunkte[nloop].m_dKoord.Z;
                        summe += h;
                        quadsum += h * h;
                    }
                    Mit_z = summe / m_clPunkte.Count;
                    if (m_clPunkte.Count > 1)
                        Str_z = GEO_Varianz(m_clPunkte.Count, summe, quadsum);
                    else
                        Str_z = -1;
                }
                else
                {
                    //Berechnung der Haeufigkeit der zu berechn. PnktWrt
                    for (nloop = 0; nloop < m_clGesPunkte.Count; nloop++)
                    {
                        h = m_clGesPunkte[nloop].m_dKoord.Z;
                        summe += h;
                        quadsum += h * h;
                    }
                    Mit_z = summe / m_clGesPunkte.Count;
                    if (m_clGesPunkte.Count > 1)
                        Str_z = GEO_Varianz(m_clGesPunkte.Count, summe, quadsum);
                    else
                        Str_z = -1;
                }
            }
        }

        //*********************
        // ** equationsystems **
        // *********************
        internal void GEO_LDL_decomp(int nDimen, double[,] Coefficients, double[] Constants, double[] Solution, out int nError)
        {
            // Solves a symmetric system by L·D·Lᵀ decomposition without pivoting. Work2 holds the
            // unit lower factor L, Work3 the diagonal D, Work4 the forward solution and Work5 its
            // scaled form. nError is 0 on success, 1 for nDimen below 1, and 2 for a near-zero
            // pivot.
            int i, j, k, t;
            double dTemp;
            // The work arrays are sized nTNArraySize, so nDimen must not exceed 51.
            double[,] Work1 = new double[nTNArraySize, nTNArraySize];
            double[,] Work2 = new double[nTNArraySize, nTNArraySize];
            double[] Work3 = new double[nTNArraySize];
            double[] Work4 = new double[nTNArraySize];
            double[] Work5 = new double[nTNArraySize];
            nError = 0;

            //wrong input for dimen
            if (nDimen < 1)
            {
                nError = 1;
            }

            //if only one equation is asigned to the system
            else if (nDimen == 1)
            {
                //not solveable
                if (Math.Abs(Coefficients[0, 0]) < dTNNearlyZero)
                    nError = 2;
                else
                    Solution[0] = Constants[0] / Coefficients[0, 0];
            }

            //at least 2 equations
            /* Codings */
            else
            {
                /* Copy of input coefficients into algorythm's work area */
                for (i = 0; i < nDimen; ++i)
                    for (j = 0; j < nDimen; ++j)
                        Work1[i, j] = Coefficients[i, j];

                /* Decomposition above diagonal of Coefficients for all rows */
                for (i = 0; i < nDimen; i++)
                {

                    /* row coefficients for columns below diag-element */
                    for (j = 0; j < i; j++)
                    {
                        // Only entries on and below the diagonal of Coefficients are read; the
                        // callers fill both halves anyway.
                        dTemp = Work1[i, j];
                        // L(i,j) = a(i,j) / D(j); the row is then reduced for the remaining
                        // columns up to the diagonal.
                        Work2[i, j] = dTemp / Work3[j];
                        for (k = (j + 1); k <= i; k++)
                            Work1[i, k] -= dTemp * Work2[k, j];
                    }

                    /* Diagonal value of row if zero not solveable */
                    Work3[i] = Work1[i, i];
                    // Example 2×2 matrix [[4,2],[2,3]]: D1 = 4, L21 = 0.5, D2 = 3 - 2·0.5 = 2. A
                    // pivot below dTNNearlyZero aborts with error 2 and leaves Solution unchanged.
                    if (Math.Abs(Work3[i]) < dTNNearlyZero)
                    {
                        nError = 2;
                        return;
                    }
                }

                /* Equivalence solve */
                for (i = 0; i < nDimen; i++)
                {
                    // Forward solve of L·y = b: for b = (2, 1) in the example, y = (2, 0).
                    Work4[i] = Constants[i];
                    for (j = 0; j < i; j++) Work4[i] -= Work2[i, j] * Work4[j];
                }

                /*** Zerlegung fertig, Reverse Elimination ***/

                /* Gleichungen normieren */
                for (i = 0; i < nDimen; i++) Work5[i] = Work4[i] / Work3[i];

                /* Backward solve */
                for (i = 0; i < nDimen; i++)
                {
                    // Backward solve of Lᵀ·x = y/D from the last unknown: (0.5, 0) in the example,
                    // which satisfies 4·0.5 = 2 and 2·0.5 = 1.
                    t = nDimen - 1 - i;
                    Solution[t] = Work5[t];
                    for (j = t + 1; j < nDimen; j++) Solution[t] -= Work2[j, t] * Solution[j];
                }
            }
        }


        //*****************************
        //   *  d d v _ t r a f o  *   
        //*****************************
        internal void GEO_normierung(int Anzahl, double[] Vektor, double Miwe, double Streu)
        {
            // Standardizes in place: subtracts the mean and divides by the square root of Streu,
            // which callers pass as a variance. With mean 10 and variance 4, a value of 14 becomes
            // 2.
            for (int i = 0; i < Anzahl; i++)
            {
                Vektor[i] -= Miwe;
                if (Vektor[i] != 0 && Streu > 0) Vektor[i] = Vektor[i] * Math.Sqrt(1 / Streu);
            }
        }

        private void GEO_ruecktransform(int Anzahl, double[] Vektor, double Miwe, double Streu)
        {
            for (long i = 0; i < Anzahl; i++)
            {
                // Inverse of GEO_normierung: 2 becomes 2·2 + 10 = 14.
                if (Vektor[i] != 0 && Streu > 0) Vektor[i] = Vektor[i] * Math.Sqrt(Streu);
                Vektor[i] += Miwe;
            }
        }

        /// <summary>
        /// Standard normal density, which GEO_trafo_calc integrates in steps of 0.001.
        /// </summary>
        private double GEO_gauss_dichte(double x)
        {
            return (Math.Exp((x * x) / (-2)) / Math.Sqrt(2 * Math.PI));
        }

        /// <summary>
        /// Builds the empirical distribution of Vektor: a sorted copy, the distinct values as
        /// classes 1..k with cumulative probabilities, and two sentinel classes at 0 and k+1.
        /// Returns false with null outputs when there are fewer than two distinct values.
        /// </summary>
        public bool GEO_trafo_poly_1(int Anzahl, double[] Vektor, ref int lKlas,
            ref double[] ppVektor, ref double[] ppKl_x, ref double[] ppKl_y)
        {
            ppVektor = null;
            ppKl_x = null;
            ppKl_y = null;
            lKlas = 0;

            int i, j, k;
            double dTemp;
            double[] pTempVektor = new double[Anzahl];
            if (pTempVektor == null) return false;
            for (i = 0; i < Anzahl; i++) pTempVektor[i] = Vektor[i];

            // Ascending bubble sort that stops after a pass with no swap.
            for (i = 1; i < Anzahl; i++)
            {
                int mi = 0;
                for (j = 0; j < (Anzahl - i); j++)
                {
                    if (pTempVektor[j] > pTempVektor[j + 1])
                    {
                        dTemp = pTempVektor[j];
                        pTempVektor[j] = pTempVektor[j + 1];
                        pTempVektor[j + 1] = dTemp;
                        mi = 1;
                    }
                }
                if (mi == 0 || i == (Anzahl - 1)) break;
            }

            // k counts distinct values: each equal neighbor in the sorted copy removes one.
            k = Anzahl;
            for (i = 0; i < Anzahl - 1; i++)
                if (pTempVektor[i] == pTempVektor[i + 1]) k--;

            double[] pTempKl_x = new double[k + 2];
            double[] pTempKl_y = new double[k + 2];
            if (pTempKl_x == null || pTempKl_y == null)
            {
                pTempVektor = null;
                pTempKl_x = null;
                pTempKl_y = null;
                return false;
            }

            // Slots 1..k receive each distinct value and its relative frequency; a repeated value
            // adds 1/n to the class just filled.
            j = 1;
            for (i = 0; i < Anzahl; i++)
            {
                if (i == 0)
                {
                    pTempKl_x[j] = pTempVektor[i];
                    pTempKl_y[j] = (1.0) / (1.0 * Anzahl);
                    j++;
                }
                else
                {
                    if (pTempVektor[i] == pTempVektor[i - 1])
                        pTempKl_y[j - 1] += (1.0) / (1.0 * Anzahl);
                    else
                    {
                        pTempKl_x[j] = pTempVektor[i];
                        pTempKl_y[j] = (1.0) / (1.0 * Anzahl);
                        j++;
                    }
                }
            }

            // j ends at k + 1 when the class count matches the distinct count.
            if (j != (k + 1))
            {
                pTempVektor = null;
                pTempKl_x = null;
                pTempKl_y = null;
                return false;
            }
            if (k > 1)
            {
                // The sentinels lie half a class spacing beyond the ends, with probabilities 0 and
                // 1.
                pTempKl_x[0] = pTempKl_x[1] - ((pTempKl_x[2] - pTempKl_x[1]) / 2);
                pTempKl_y[0] = 0.0;
                pTempKl_x[k + 1] = pTempKl_x[k] + ((pTempKl_x[k] - pTempKl_x[k - 1]) / 2);
                pTempKl_y[k + 1] = 1.0;
            }
            else
            {
                pTempVektor = null;
                pTempKl_x = null;
                pTempKl_y = null;
                return false;
            }

            // Cumulative probability shifted down by half a step, 1/(2n). Example: values 1, 2, 2,
            // 4 give classes 1, 2, 4 with frequencies 0.25, 0.5, 0.25, which become 0.125, 0.625,
            // 0.875, with sentinels at 0.5 (probability 0) and 5 (probability 1).
            dTemp = ((-1.0) / (2.0 * Anzahl));
            for (i = 1; i <= k; i++)
            {
                dTemp += pTempKl_y[i];
                pTempKl_y[i] = dTemp;
            }

            ppVektor = pTempVektor;
            ppKl_x = pTempKl_x;
            ppKl_y = pTempKl_y;
            lKlas = k;
            return true;
        }


        //*****************************
        //   *  g e o _ t r a f o  *   
        //*****************************
        internal bool GEO_trafo_poly(int Anzahl, double[] Vektor, double[] poly1, double[] poly2)
        {
            // Fits two polynomials from the empirical distribution. poly1 is a series in
            // Hermite-type functions of the value that gives the cumulative probability; poly2 is
            // a power series in the cumulative probability that gives the value back. Both are
            // least-squares fits over the k + 2 classes.
            int order;
            double[,] coeffs = new double[nTNArraySize, nTNArraySize];
            double[] contns = new double[nTNArraySize];
            double[] soluts = new double[nTNArraySize];
            int i, j, k;
            int nKlassen = 0;
            double dZaehler;
            double[] pVektor = null, pKl_x = null, pKl_y = null;
            double[] pRt1 = null, pRt2 = null;
            double[] pTemp = null, poly = null;
            int ll, hh;
            double[] hermit = new double[nGEOSTAT_HERMIT_MAX];

            // Fails when the data have fewer than two distinct values.
            if (!GEO_trafo_poly_1(Anzahl, Vektor, ref nKlassen, ref pVektor, ref pKl_x, ref pKl_y)) return false;

            //trafo _ 1
            order = nGEOSTAT_HERMIT_MAX;
            // The order is limited by the class count: 7 distinct values allow 7 terms instead of
            // 20.
            if (order > nKlassen) order = nKlassen;
            for (i = 0; i < order; i++)
            {
                for (j = i; j < order; j++) coeffs[i, j] = 0;
                contns[i] = 0;
            }

            for (i = 0; i <= nKlassen + 1; i++)
            {
                hermit[0] = 1;
                hermit[1] = -pKl_x[i];
                // Three-term recurrence with argument -x, the same one GEO_trafo_calc evaluates,
                // so the fitted coefficients apply there.
                for (j = 2; j < order; j++)
                    hermit[j] = (-pKl_x[i] * hermit[j - 1]) / (Math.Sqrt(1.0 * j)) - (Math.Sqrt((1.0 * j - 1) / (1.0 * j)) * hermit[j - 2]);
                for (j = 0; j < order; j++)
                {
                    for (k = j; k < order; k++)
                        coeffs[j, k] += hermit[j] * hermit[k];
                    // Normal equations: coeffs accumulates products of basis values, and contns
                    // accumulates the basis values weighted by the cumulative probability.
                    contns[j] += pKl_y[i] * hermit[j];
                }
            }

            for (j = 0; j < order; j++)
                for (k = j; k < order; k++)
                    if (k > j) coeffs[k, j] = coeffs[j, k];

            // If the system is singular, the order is reduced one step at a time until it solves
            // or only one term remains; unused coefficients are set to 0.
            ll = order + 1;
            do
            {
                --ll;
                GEO_LDL_decomp(ll, coeffs, contns, soluts, out hh);
            } while ((hh == 2) && (ll > 1));

            if (hh != 0)
            {
                return false;
            }

            for (i = 0; i < ll; i++) poly1[i] = soluts[i];
            for (i = ll; i < nGEOSTAT_HERMIT_MAX; i++) poly1[i] = 0;


            //trafo _ 1 ende

            pRt1 = pKl_x;
            // The second fit swaps roles: the class probabilities become the argument and the
            // class values the target.
            pRt2 = pKl_y;
            order = nGEOSTAT_HERMIT_MAX;
            if (order > nKlassen) order = nKlassen;
            pTemp = new double[2 * order - 1];
            poly = new double[order];
            if (pTemp == null || poly == null) return false;
            for (i = 0; i < (2 * order - 1); i++) pTemp[i] = 0;
            for (i = 0; i < order; i++) poly[i] = 0;
            // pTemp[j] sums y^j up to 2·order - 2, and poly[j] sums x·y^j, giving the Hankel
            // normal matrix of a power-series fit.
            for (i = 0; i <= nKlassen + 1; i++)
            {
                dZaehler = 1;
                for (j = 0; j < (2 * order - 1); j++)
                {
                    pTemp[j] += dZaehler;
                    if (j < order) poly[j] += dZaehler * pRt1[i];
                    dZaehler *= pRt2[i];
                }
            }
            for (j = 0; j < order; j++)
            {
                for (k = j; k < order; k++)
                {
                    coeffs[j, k] = pTemp[j + k];
                    if (k > j) coeffs[k, j] = coeffs[j, k];
                }
                contns[j] = poly[j];
            }

            // Same order reduction as for poly1. When called from GEO_trafo, poly2 is the array
            // m_dTrafoPoly2 itself.
            ll = order + 1;
            do
            {
                --ll;
                GEO_LDL_decomp(ll, coeffs, contns, soluts, out hh);
            } while (hh == 2 && ll > 1);

            if (hh != 0)
            {
                return false;
            }

            for (i = 0; i < ll; i++) poly2[i] = soluts[i];
            for (i = ll; i < nGEOSTAT_HERMIT_MAX; i++) poly2[i] = 0;

            return true;
        }


        /// <summary>
        /// Applies a fitted transform in place. Dir 0 maps values to standard normal scores through
        /// the Hermite series; any other Dir maps normal scores back to values through the power
        /// series.
        /// </summary>
        internal void GEO_trafo_calc(int Anzahl, double[] Vektor, double[] polynom, int Dir)
        {
            int m;
            double potenz, summe, differenz, randwert;
            double[] hermit = new double[nGEOSTAT_HERMIT_MAX];

            // Number of input and output values is equal

            for (int i = 0; i < Anzahl; i++)
            {
                if (Dir == 0)
                {
                    //  being output is in [0,1]
                    hermit[0] = 1;
                    // Evaluates the Hermite series at the value and clamps it to [0, 1] as a
                    // cumulative probability.
                    hermit[1] = -Vektor[i];
                    for (m = 2; m < nGEOSTAT_HERMIT_MAX; m++)
                        hermit[m] = (-Vektor[i] * hermit[m - 1] / Math.Sqrt(1.0 * m))
                            - (Math.Sqrt((1.0 * m - 1) / (1.0 * m)) * hermit[m - 2]);
                    summe = 0;
                    for (m = 0; m < nGEOSTAT_HERMIT_MAX; m++)
                        summe += polynom[m] * hermit[m];
                    if (summe < 0) summe = 0;                     //neu
                    if (summe > 1) summe = 1;                     //neu
                    Vektor[i] = summe;                            //neu
                    // The normal score is found by integrating the density from 0 in steps of
                    // 0.001 (midpoint rule) until the upper-half probability is reached. A
                    // probability of 0.999 or more, or 0.001 or less after mirroring, maps to ±3.
                    randwert = Vektor[i];
                    if (randwert < .5) randwert = 1 - randwert;
                    if (randwert >= .999) summe = 3;
                    else
                    {
                        summe = .5;
                        differenz = 0;
                        while (summe < randwert)
                        {
                            differenz += .001;
                            summe += GEO_gauss_dichte(differenz - .0005) / 1000;
                        }
                        summe = differenz;
                    }
                    // Mirroring: a probability below 0.5 gives the negative of the score found for
                    // 1 - p.
                    if (Vektor[i] < .5) summe = -1 * summe;
                    Vektor[i] = summe;
                }  //START
                else
                {

                    // Back direction: the normal cumulative probability of the score is found by
                    // the same integration, with |score| ≥ 3 mapping to 0.999, and is then
                    // mirrored for negative scores.
                    randwert = Math.Abs(Vektor[i]);
                    if (randwert >= 3) summe = .999;
                    else
                    {
                        summe = .5;
                        differenz = 0;
                        while (differenz < randwert)
                        {
                            differenz += .001;
                            summe += GEO_gauss_dichte(differenz - .0005) / 1000;
                        }
                    }
                    if (Vektor[i] < 0) summe = 1 - summe;
                    Vektor[i] = summe;

                    // Power series in the probability with the 20 poly2 coefficients, which are
                    // zero beyond the fitted order.
                    potenz = 1;
                    summe = 0;
                    for (m = 0; m < nGEOSTAT_HERMIT_MAX; m++)
                    {
                        summe += polynom[m] * potenz;
                        potenz *= Vektor[i];
                    }
                    Vektor[i] = summe;
                }  //END      

                //1.Abschn. transformier. gemessenen Werte in Nullverteilte Normalverteilung
                //2.Abschn. transformier. Ergebnis von interpolier. Punkt in gemessenen Wert
            }
        }

        /// <summary>
        /// Dir 0 fits both polynomials on the given values and turns them into normal scores. Later
        /// calls with another Dir transform back with the stored m_dTrafoPoly2, so a Dir 0 call
        /// must come first.
        /// </summary>
        internal void GEO_trafo(int Anzahl, double[] Vektor, int Dir)
        {
            double[] poly1 = new double[nGEOSTAT_HERMIT_MAX];
            // poly2 refers to the member array itself, so the fit writes straight into
            // m_dTrafoPoly2.
            double[] poly2 = m_dTrafoPoly2;

            //START Bearbeitung von gegebenen Werten
            if (Dir == 0)
            {
                //Anpassung an Nullverteilung, entspricht der Berechnung
                GEO_trafo_poly(Anzahl, Vektor, poly1, poly2);
                //Anpassung der zu untersuchenden Werte an die Anpassung der bekannten Punkte
                GEO_trafo_calc(Anzahl, Vektor, poly1, Dir);
            }

            //END interpolierte Ergebnis in nichtganzzalige Werte transformieren
            else GEO_trafo_calc(Anzahl, Vektor, poly2, Dir);

        }



        //==> gdtload.c

        //-----------------------------------------------
        //calcs correlation table of points from cls-file
        //assumed contents of input file 
        //	   - X and Y-Coordinates correxpond to pos. corner of grid 
        //	   - value at position zero correspont to interpolation result
        //                                            
        //input verf		bTrend, bTrans, bCutoff_yn, aclass, 
        //				korr_min, breite, cutoff
        //output values		full, klass_ist, Anz, suma, sumq, rho, 
        //				vergl0[0], vergl0[1], m_clParam.m_nCount

        //untere Funktionen benutzen h_wert[], r_wert[], z_wert[], 
        //the name for verf are differing(source code):
        // 1 == exact 				VarianceofKlasses(method=1)
        // 2 == exact_two 			ValueOneatKlasses(method=2)
        // 3 == exact_three			ValueZeroatKlasses(method=3)
        // 4 == var_1 				VarianceofKlasses(method=4)
        // 5 == var_2 				ValueOneatKlasses(method=5)
        // 6 == var_3				ValueZeroatKlasses(method=6)
        public int GEO_Korr(int verf, bool bTrend, bool bTrans, bool bCutoff_yn, int aclass, int korr_min,
                 double breite, double cutoff)
        {
            // Returns 0 without data points, -1 when an allocation check fails, and 1 after the
            // table and the parameter fit.
            if (CountPoints <= 0) return 0;

            int full = 0, loop;
            int klass_ist = 0;
            int[,] anz = null;
            // Works on copies of the first CountPoints entries, so the ident points at the end of
            // the list are left out and the stored points are not changed by trend, transform or
            // cutoff.
            double[] h_wert = new double[CountPoints];
            double[] r_wert = new double[CountPoints];
            double[] z_wert = new double[CountPoints];
            double[,] sumi = null;
            double[,] sumj = null;
            double[,] sumi2 = null;
            double[,] sumj2 = null;
            double[,] sumij = null;
            double[,] rho = null;
            if (h_wert == null || r_wert == null || z_wert == null) return (-1);
            for (loop = 0; loop < CountPoints; loop++)
            {
                r_wert[loop] = m_clPunkte[loop].Koordinaten.X;
                h_wert[loop] = m_clPunkte[loop].Koordinaten.Y;
                z_wert[loop] = m_clPunkte[loop].Koordinaten.Z;
            }
            // verf 1-3 use one column of distance classes. verf 4-6 use aclass rows (X-offset
            // classes) by 2·aclass - 1 columns (signed Y-offset classes centered at aclass - 1).
            int nAlloc = (verf > 3) ? 2 * aclass - 1 : 1;
            anz = new int[aclass, nAlloc];
            sumi = new double[aclass, nAlloc];
            sumj = new double[aclass, nAlloc];
            sumi2 = new double[aclass, nAlloc];
            sumj2 = new double[aclass, nAlloc];
            sumij = new double[aclass, nAlloc];
            rho = new double[aclass, nAlloc];
            if (anz == null || sumi == null || sumj == null || sumi2 == null || sumj2 == null ||
                sumij == null || rho == null) return (-1);

            // Trend_Sub acts only when the trend bit 0x0002 is set.
            if (bTrend) Trend_Sub(CountPoints, h_wert, r_wert, z_wert);
            if (bTrans) GEO_trafo(CountPoints, z_wert, 0);
            // The cutoff turns values into an indicator: 1 at or below the cutoff, 0 above it.
            if (bCutoff_yn) Kalc_Cutoff(CountPoints, cutoff, z_wert);

            // trend is passed as 2 or 1 for the log text. Kalc_Rho fills the class table and
            // writes the log.
            Kalc_Rho(verf, (bTrend) ? 2 : 1, bTrans, bCutoff_yn, ref full, aclass, CountPoints, korr_min,
                        ref klass_ist, anz, breite, cutoff, h_wert, r_wert, z_wert, sumi, sumj, sumi2, sumj2, sumij, rho);

            // Fits the correlation-structure parameters in m_clParam to the table.
            Kalc_Sgs(verf, full, klass_ist, aclass, breite, rho);
            return (1);
        }

        //==> gdtman.c

        //nCount is bit-coded indicator of constants
        //    n0------ coefficient of linear terms e.g. 1, g, h   for 1st order
        //    n1-----    -"-   of quadratic terms   e.g. g^2, gh, h^2   2nd order
        //    n2----     -"-   of cubic terms       e.g. g^3, g^2h, gh^2 3rd order
        internal int Trend_Ordn()
        {
            // The order is the highest group with a nonzero coefficient: cubic a[6..9] gives 3,
            // quadratic a[3..5] 2, linear a[1..2] 1, otherwise 0. If only a[0] and a[5] are
            // nonzero, the result is 2.
            int i;
            double[] a = m_clTrend.m_vdA;

            i = 3;
            if (a[9] == 0 && a[8] == 0 && a[7] == 0 && a[6] == 0)
            {
                --i;
                if (a[5] == 0 && a[4] == 0 && a[3] == 0)
                {
                    --i;
                    if (a[2] == 0 && a[1] == 0) --i;
                }
            }
            m_clTrend.m_nOrdnung = i;
            return i;
        }

        public void Trend_BvMuS()
        {
            // Stores the residual statistics in MediumTrend and StdDeviationTrend.
            Trend_BvMuS(out m_dMittelTrd, out m_dStdabwTrd, 0);
        }
        //use nMode == 0 for known points, nMode == 1 for points to be interpolated 
        internal void Trend_BvMuS(out double Mit_z, out double Str_z, int nMode)
        {
            double summe, quadsum;
            double d_x, d_y, h;
            int nloop;

            // Also returns mean 0 and variance 1 when Trend_Exist() is true, that is when bit
            // 0x0002 is clear, so without a trend the statistics are neutral.
            if ((nMode == 0 && m_clPunkte.Count <= 0) || (nMode == 1 && m_clGesPunkte.Count <= 0) ||
                 Trend_Exist())
            {
                Mit_z = 0;
                Str_z = 1;
            }
            else
            {
                summe = 0;
                quadsum = 0;
                if (nMode == 0)
                {
                    //Berechnung der Haeufigkeit der gegebenen PnktWrt
                    for (nloop = 0; nloop < m_clPunkte.Count; nloop++)
                    {
                        d_x = m_clPunkte[nloop].m_dKoord.X;
                        d_y = m_clPunkte[nloop].m_dKoord.Y;
                        h = m_clPunkte[nloop].m_dKoord.Z;
                        // Residual after subtracting the trend polynomial, in the coefficient
                        // order of Trend_Sub.
                        h = h
                              - (m_clTrend.m_vdA[0])
                              - (d_y * m_clTrend.m_vdA[1])
                              - (d_x * m_clTrend.m_vdA[2])
                              - (d_y * d_y * m_clTrend.m_vdA[3])
                              - (d_y * d_x * m_clTrend.m_vdA[4])
                              - (d_x * d_x * m_clTrend.m_vdA[5])
                              - (d_y * d_y * d_y * m_clTrend.m_vdA[6])
                              - (d_y * d_y * d_x * m_clTrend.m_vdA[7])
                              - (d_y * d_x * d_x * m_clTrend.m_vdA[8])
                              - (d_x * d_x * d_x * m_clTrend.m_vdA[9]);

                        summe += h;
                        quadsum += h * h;
                    }
                    Mit_z = summe / m_clPunkte.Count;
                    if (m_clPunkte.Count > 1)
                        Str_z = GEO_Varianz(m_clPunkte.Count, summe, quadsum);
                    else
                        Str_z = -1;
                }
                else
                {
                    //Berechnung der Haeufigkeit der zu berechn. PnktWrt
                    for (nloop = 0; nloop < m_clGesPunkte.Count; nloop++)
                    {
                        d_x = m_clGesPunkte[nloop].m_dKoord.X;
                        d_y = m_clGesPunkte[nloop].m_dKoord.Y;
                        h = m_clGesPunkte[nloop].m_dKoord.Z;
                        h = h
                              - (m_clTrend.m_vdA[0])
                              - (d_y * m_clTrend.m_vdA[1])
                              - (d_x * m_clTrend.m_vdA[2])
                              - (d_y * d_y * m_clTrend.m_vdA[3])
                              - (d_y * d_x * m_clTrend.m_vdA[4])
                              - (d_x * d_x * m_clTrend.m_vdA[5])
                              - (d_y * d_y * d_y * m_clTrend.m_vdA[6])
                              - (d_y * d_y * d_x * m_clTrend.m_vdA[7])
                              - (d_y * d_x * d_x * m_clTrend.m_vdA[8])
                              - (d_x * d_x * d_x * m_clTrend.m_vdA[9]);

                        summe += h;
                        quadsum += h * h;
                    }
                    Mit_z = summe / m_clGesPunkte.Count;
                    if (m_clGesPunkte.Count > 1)
                        Str_z = GEO_Varianz(m_clGesPunkte.Count, summe, quadsum);
                    else
                        Str_z = -1;

                }
            }
        }

        /*
         * This function determines the coefficients of trend equation if trend
         * equation does not exist. The trend parameters are the arithmetic
         * mean for the attribute z (here > if (m_eKind==1) z_wert[i]).       */
        //berechnet die Trendwerte
        public bool Trend_Sch()
        {
            // Least-squares trend of the configured order. Term selection is coded in a 10-bit
            // mask in which 512 stands for a[0], 256 for a[1], and so on down to 1 for a[9].
            double[,] coeffs = new double[nTNArraySize, nTNArraySize];
            double[,] work = new double[nTNArraySize, nTNArraySize];
            double[] contns = new double[nTNArraySize];
            double[] solut1 = new double[nTNArraySize];
            double[] soluts = new double[nTNArraySize];
            int nError;
            int i, j, k, nDimen;
            int[] save_r = new int[10], save_i = new int[10];
            int bit_count, mask;
            int index;
            double d_h, d_x, d_xx, d_hh;
            double[] d_x1 = new double[10];

            // Order 0 keeps a[0] (512); order 1 keeps a[0..2] (512 + 256 + 128 = 896); order 2
            // keeps a[0..5] (1008); anything else keeps all ten terms (1023).
            switch (m_clTrend.m_nOrdnung)
            {
                case 0:
                    mask = 512;     //1000000000;
                    break;
                case 1:
                    mask = 896;     //1110000000;
                    break;
                case 2:
                    mask = 1008;    //1111110000;
                    break;
                default:
                    mask = 1023;    //1111111111;
                    break;
            }
            /*---------------------*\
            |   Rechengroessen    |
            \*---------------------*/
            for (i = 0; i < 10; ++i)
            {
                for (j = 0; j < 10; ++j) coeffs[i, j] = 0;
                contns[i] = 0;
            }

            // The normal equations for all ten terms are built once, and each trial takes its
            // subset from them.
            for (j = 0; j < m_clPunkte.Count; j++)
            {
                d_x = m_clPunkte[j].m_dKoord.X;
                d_h = m_clPunkte[j].m_dKoord.Y;
                d_xx = d_x * d_x;
                d_hh = d_h * d_h;
                d_x1[0] = 1;
                d_x1[1] = d_h;
                d_x1[2] = d_x;
                d_x1[3] = d_hh;
                d_x1[4] = d_h * d_x;
                d_x1[5] = d_xx;
                d_x1[6] = d_hh * d_h;
                d_x1[7] = d_hh * d_x;
                d_x1[8] = d_xx * d_h;
                d_x1[9] = d_xx * d_x;

                for (i = 0; i < 10; i++)
                {
                    for (index = i; index < 10; ++index)
                    {
                        coeffs[i, index] += d_x1[i] * d_x1[index];
                        if (index > i) coeffs[index, i] = coeffs[i, index];
                    }
                    contns[i] += (m_clPunkte[j].m_dKoord.Z * d_x1[i]);

                }
            }

            /*---------------------*\
            | Löse Gleichungssystem |
            \*---------------------*/
            for (index = mask; index >= 0; index -= 1024 - mask)
            {
                // index steps down by 1024 - mask, the lowest bit of the mask, so it visits every
                // subset of the allowed terms in descending order: for 896 the trials are 896,
                // 768, 640, …, 128, 0.
                nDimen = 0;
                j = index;
                bit_count = 512; //1000000000;
                for (i = 0; i < 10; ++i) save_r[i] = 0;

                // Bits are read from 512 downward, and each set bit adds its term. Example: 640 =
                // 512 + 128 selects a[0] and a[2].
                for (i = 0; i < 10; i++)
                {
                    if ((j - bit_count) >= 0)
                    {
                        j -= bit_count;
                        save_r[i] = 1;
                        save_i[nDimen] = i;
                        ++nDimen;
                    }
                    if (j == 0) break;
                    bit_count /= 2;
                }  /* for (i=0; i<10; i++) */

                for (j = 0; j < nDimen; j++)
                {
                    for (k = j; k < nDimen; k++)
                    {
                        work[j, k] = coeffs[save_i[j], save_i[k]];
                        if (k > j) work[k, j] = work[j, k];
                    }
                    solut1[j] = contns[save_i[j]];

                }

                GEO_LDL_decomp(nDimen, work, solut1, soluts, out nError);
                // The first solvable subset is taken. Index 0 (no terms) is accepted even with an
                // error, giving all-zero coefficients. Setting index to -1 ends the loop.
                if (nError == 0 || index == 0)
                {
                    for (i = 0; i < 10; i++) m_clTrend.m_vdA[i] = 0;
                    for (i = 0; i < nDimen; i++) m_clTrend.m_vdA[save_i[i]] = soluts[i];
                    m_clTrend.m_nMaske = index;
                    index = -1;
                }
            } /* Ende for (Array_index = maske;...) */
            m_clTrend.m_dAlpha = 0;
            Trend_Ordn();
            // Marks the trend as present, so Trend_Exist() now returns false and Trend_Sub and
            // Trend_Add apply it; Trend_Save then writes the coefficients to the .trd file.
            m_lGeoStatus |= 0x02;    //TREND_BIT = 2;
            Trend_Save();
            if (!GDT_Exist()) GDT_SetFlag(0); //Kennzeichnung fuer kein Computation_exist
            return true;
        }

        //Sammelt Informationen zu verschiedene Ordnungen
        // (bit_count) und waehlt die Beste aus
        public bool Trend_Opti()
        {
            // Snapshot of the best candidate found so far, which is copied back into m_clTrend at
            // the end.
            CL_melbeVik_GeoStatTrend clTrend = new CL_melbeVik_GeoStatTrend();	 //globale Trend_Parameter
            double[,] coeffs = new double[nTNArraySize, nTNArraySize];
            double[,] work = new double[nTNArraySize, nTNArraySize];
            double[] contns = new double[nTNArraySize];
            double[] solut1 = new double[nTNArraySize];
            double[] soluts = new double[nTNArraySize];
            int index;
            bool summ = false;			//flag for counting
            int minFlag = 0;			//flag for minimum	
            double var_value = 0;			//variance for minimum F-Test
            double min_var = 0, var_2;			//variance for comparision
            int nError;
            int i, j, k, nDimen, Max_Wert;
            int[] save_r = new int[10], save_i = new int[10];
            int bit_count, mask;
            double d_h, d_x, d_xx, d_hh, alpha, summe, quadsum;
            double[] d_x1 = new double[10];

            // The completion bit is cleared up front, so a failed optimization leaves it off.
            m_lGeoStatus &= ~(0x0004);  //TREND_OPTI_COMPLETE = 4;     
            // Requires a trend order of at least 1, taken from m_nOrdnung as Trend_Ordn or
            // Trend_Load leave it.
            if (m_clTrend.m_nOrdnung < 1) return false;
            switch (m_clTrend.m_nOrdnung)
            {
                case 1:
                    Max_Wert = 896;
                    break;
                case 2:
                    Max_Wert = 1008;
                    break;
                default:
                    Max_Wert = 1023;
                    break;
            }

            // A stored mask limits the candidate terms. Otherwise the mask is built from the
            // nonzero coefficients, with 512 for a[0] downward.
            if ((m_clTrend.m_nMaske >= 0))                      //adopt user defined
                mask = m_clTrend.m_nMaske;
            else                                               //mask system
            {
                mask = 0;
                bit_count = 1024;                               //2^10
                for (i = 0; i < 10; ++i)
                {
                    bit_count /= 2;
                    if (m_clTrend.m_vdA[i] != 0) mask += bit_count;
                }
            }

            if (m_clPunkte.Count < 2) return false;
            /*---------------------*\
            |   Rechengroessen    |
            \*---------------------*/
            for (i = 0; i < 10; ++i)
            {
                for (j = 0; j < 10; ++j) coeffs[i, j] = 0;
                contns[i] = 0;
            }

            for (j = 0; j < m_clPunkte.Count; j++)
            {
                d_x = m_clPunkte[j].m_dKoord.X;
                d_h = m_clPunkte[j].m_dKoord.Y;
                d_xx = d_x * d_x;
                d_hh = d_h * d_h;
                d_x1[0] = 1;
                d_x1[1] = d_h;
                d_x1[2] = d_x;
                d_x1[3] = d_hh;
                d_x1[4] = d_h * d_x;
                d_x1[5] = d_xx;
                d_x1[6] = d_hh * d_h;
                d_x1[7] = d_hh * d_x;
                d_x1[8] = d_xx * d_h;
                d_x1[9] = d_xx * d_x;

                for (i = 0; i < 10; i++)
                {
                    for (index = i; index < 10; ++index)
                    {
                        coeffs[i, index] += d_x1[i] * d_x1[index];
                        if (index != i) coeffs[index, i] = coeffs[i, index];
                    }
                    contns[i] += (m_clPunkte[j].m_dKoord.Z * d_x1[i]);
                }
            }

            /*---------------------*\
            |   Loesen des Gl.Sys   |
            \*---------------------*/
            for (index = Max_Wert; index >= 0; index -= 1024 - Max_Wert)
            {
                nDimen = 0;
                // Each trial takes the subset of allowed terms given by index & mask. The first
                // trial, index Max_Wert, is the full allowed model and serves as the reference.
                j = index & mask;
                bit_count = 512;//1000000000;
                for (i = 0; i < 10; ++i) save_r[i] = 0;
                for (i = 0; i < 10; i++)
                {
                    if ((j - bit_count) >= 0)
                    {
                        j -= bit_count;
                        save_r[i] = 1;
                        save_i[nDimen] = i;
                        nDimen++;
                    }
                    if (j == 0) break;
                    bit_count /= 2;
                }

                for (j = 0; j < nDimen; j++)
                {
                    for (k = j; k < nDimen; k++)
                    {
                        work[j, k] = coeffs[save_i[j], save_i[k]];
                        if (k > j) work[k, j] = work[j, k];
                    }
                    solut1[j] = contns[save_i[j]];
                }

                GEO_LDL_decomp(nDimen, work, solut1, soluts, out nError);
                // If the reference model cannot be solved, the optimization stops.
                if (nError != 0 && index == Max_Wert)
                {
                    PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34158);
                    return false;
                }

                if (nError == 0 || index == 0)
                {
                    for (i = 0; i < 10; i++) m_clTrend.m_vdA[i] = 0;
                    for (i = 0; i < nDimen; i++) m_clTrend.m_vdA[save_i[i]] = soluts[i];

                    /* Berechne Varianz der reduzierten Menge */
                    summe = 0;
                    quadsum = 0;

                    for (j = 0; j < m_clPunkte.Count; j++)
                    {
                        d_x = m_clPunkte[j].m_dKoord.X;
                        d_h = m_clPunkte[j].m_dKoord.Y;
                        d_xx = d_x * d_x;
                        d_hh = d_h * d_h;
                        alpha = m_clPunkte[j].m_dKoord.Z
                            - (m_clTrend.m_vdA[0])
                            - (d_h * m_clTrend.m_vdA[1])
                            - (d_x * m_clTrend.m_vdA[2])
                            - (d_hh * m_clTrend.m_vdA[3])
                            - (d_h * d_x * m_clTrend.m_vdA[4])
                            - (d_xx * m_clTrend.m_vdA[5])
                            - (d_hh * d_h * m_clTrend.m_vdA[6])
                            - (d_hh * d_x * m_clTrend.m_vdA[7])
                            - (d_h * d_xx * m_clTrend.m_vdA[8])
                            - (d_xx * d_x * m_clTrend.m_vdA[9]);

                        summe += alpha;
                        quadsum += (alpha * alpha);
                    }
                    // Residual variance of this candidate over all known points.
                    var_2 = GEO_Varianz(m_clPunkte.Count, summe, quadsum);

                    String csText;		//emergency line for error output
                    // The reference candidate sets min_var for the F-tests and becomes the first
                    // best result.
                    if (index == Max_Wert)
                    {
                        min_var = var_2;
                        var_value = var_2;
                        minFlag = nDimen;
                        m_clTrend.Copy(clTrend);
                        clTrend.m_nMaske = index & mask;
                        summ = true;

                        csText = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34159;
                        String csResult;
                        if (var_2 >= 0.0001 || var_2 == 0.0) csResult = var_2.ToString("= F4");
                        else if (var_2 > 0.0) csResult = "< 0.0001"; else csResult = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34160;
                        csText += csResult;
                        PrintMessage(csText);

                        /* Trendflaeche mit SILL == 0 kommt aus, Index wird auf -1 gesetzt */
                        if (var_2 <= 0)
                        {
                            // A reference fit with no residual variance is final: alpha is set to
                            // 0, the trend is saved and the search ends.
                            clTrend.m_dAlpha = 0.0;
                            index = -1;
                            clTrend.Copy(m_clTrend);
                            Trend_Save();
                        }
                    }  //Ende if (Array_index[t] == maske)
                    else
                    {	/* variance of actual case zero => to maskoutput */
                        // Any later candidate with a variance of 0 or less is taken and ends the
                        // search.
                        if (var_2 <= 0)
                        {
                            m_clTrend.Copy(clTrend);
                            clTrend.m_nMaske = index & mask;
                            summ = true;
                            csText = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34161;
                            String csResult;
                            if (var_2 == 0.0) csResult = "< 0.0000"; else csResult = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34160;
                            csText += csResult;
                            PrintMessage(csText);
                            index = -1;
                        }
                        else if ((nDimen < minFlag && (1 - (m_clTrend.m_dAlpha / 100)) <= 
                           GEO_F_test(min_var, m_clPunkte.Count, var_2, m_clPunkte.Count))
                          || (nDimen == minFlag && var_2 < var_value))
                        {
                            // Reached when a model with fewer terms passes the F-test against the
                            // reference with p ≥ 1 - m_dAlpha/100 (m_dAlpha 5 needs p ≥ 0.95), or
                            // when a model with the same number of terms has a lower variance.
                            var_value = var_2;
                            minFlag = nDimen;
                            m_clTrend.Copy(clTrend);
                            clTrend.m_nMaske = index & mask;
                            summ = true;
                            csText = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34161;

                            String csResult;
                            if (var_2 >= 0.0001 || var_2 == 0.0) csResult = var_2.ToString("= F4");
                            else if (var_2 > 0.0) csResult = "< 0.0001"; else csResult = aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34160;
                            csText += csResult;
                            PrintMessage(csText);
                        }
                    }
                }
            }

            // summ is set whenever a candidate was stored, so the else branch means none was.
            if (summ)
            {
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34162);
                clTrend.Copy(m_clTrend);
                Trend_Save();

                //Kennzeichnung fuer kein Computation_exist
                if (!GDT_Exist()) GDT_SetFlag(0);
            }
            else
            {
                PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34163);
                return false;
            }
            m_lGeoStatus |= 0x04;    //TREND_OPTI_COMPLETE = 4;	//Kennzeichnung fuer erfolgreiche Berechnung
            return true;
        }
        /// <summary>
        /// Returns true when bit 0x0002 is clear and false once a trend has been computed or
        /// loaded; Trend_Sub, Trend_Add and Trend_BvMuS apply the trend only when this returns
        /// false.
        /// </summary>
        public bool Trend_Exist()
        {
            //if not TREND_OPTI_COMPLETE or TREND_COMPUTATION_EXIST
            if (!((m_lGeoStatus & 0x02) == 0x02))
                return true;
            else
                return false;
        }

        //saving values ext.trd
        private bool Trend_Save()
        {
            // Binary file next to the point file, replaced on each save.
            string dateipfad = Path.ChangeExtension(FileName_Pkt, ".trd");

            FileStream ausgabe_datei = new FileStream(dateipfad, System.IO.FileMode.Create);
            BinaryWriter writer = new BinaryWriter(ausgabe_datei);
            m_clTrend.m_nId = nGEO_DAT_ID;
            if (ausgabe_datei != null)
            {
                // Layout: id, mask and order, then ten coefficients and alpha. Trend_Load reads
                // three Int32 values and eleven doubles in this order, so the field order and
                // sizes must stay in step.
                writer.Write(m_clTrend.m_nId);
                writer.Write(m_clTrend.m_nMaske);
                writer.Write(m_clTrend.m_nOrdnung);
                for (int i = 0; i < 10; i++)
                    writer.Write(m_clTrend.m_vdA[i]);
                writer.Write(m_clTrend.m_dAlpha);
                writer.Close();
            }

            return true;
        }

        //saving trend values file.a_trd
        private bool Trend_Save_A()
        {
            string dateipfad = Path.ChangeExtension(FileName_Pkt, ".a_trd");

            StreamWriter ausgabe_datei = new StreamWriter(dateipfad, false);
            m_clTrend.m_nId = nGEO_DAT_ID;
            if (ausgabe_datei != null)
            {
                // Same fields as Trend_Save, one per text line, formatted in the current culture.
                ausgabe_datei.WriteLine("{0}", m_clTrend.m_nId);
                ausgabe_datei.WriteLine("{0}", m_clTrend.m_nMaske);
                ausgabe_datei.WriteLine("{0}", m_clTrend.m_nOrdnung);
                for (int i = 0; i < 10; i++)
                    ausgabe_datei.WriteLine("{0}", m_clTrend.m_vdA[i]);
                ausgabe_datei.WriteLine("{0}", m_clTrend.m_dAlpha);
                ausgabe_datei.Close();
            }

            return true;
        }

        //reading trend values = existing trend values?
        public bool Trend_Load()
        {
            // Without a .trd file the status is left unchanged and false is returned.
            string dateipfad = Path.ChangeExtension(FileName_Pkt, ".trd");
            if (!File.Exists(dateipfad)) return false;

            FileStream eingabe_datei = new FileStream(dateipfad, System.IO.FileMode.Open);
            BinaryReader reader = new BinaryReader(eingabe_datei);
            // The trend bit is cleared before reading and set again only after a complete read, so
            // a truncated file leaves no trend active.
            m_lGeoStatus &= ~(0x02);
            if (eingabe_datei != null)
            {
                try
                {
                    m_clTrend.m_nId = reader.ReadInt32();
                    m_clTrend.m_nMaske = reader.ReadInt32();
                    m_clTrend.m_nOrdnung = reader.ReadInt32();
                    for (int i = 0; i < 10; i++)
                        m_clTrend.m_vdA[i] = reader.ReadDouble();
                    m_clTrend.m_dAlpha = reader.ReadDouble();
                }
                catch (EndOfStreamException)
                {
                    // A short file returns false; the finally block still closes the reader.
                    return false;
                }
                finally
                {
                    reader.Close();
                }

                m_lGeoStatus |= 0x02;
            }
            return true;
        }

        //substracts the trend, trend parameter can't be changed afterwards 
        //if trend calculation already exist neither Trend_Opti nor Trend_sch is able to overwrite it
        internal void Trend_Sub(int lAnzPkt, double[] h_wert, double[] r_wert, double[] z_wert)
        {
            // Works on the arrays in place and returns without change when bit 0x0002 is clear. Y
            // pairs with a[1] and X with a[2].
            if (Trend_Exist()) return;
            for (long i = 0; i < lAnzPkt; i++)
            {
                double dy = h_wert[i];
                double dx = r_wert[i];
                double h = z_wert[i];
                // Example with a[0] 5, a[1] 0.1 and all others 0: Y 100 and value 20 give 20 - 5 -
                // 10 = 5.
                z_wert[i] = h
                    - m_clTrend.m_vdA[0]
                    - dy * m_clTrend.m_vdA[1]
                    - dx * m_clTrend.m_vdA[2]
                    - dy * dy * m_clTrend.m_vdA[3]
                    - dy * dx * m_clTrend.m_vdA[4]
                    - dx * dx * m_clTrend.m_vdA[5]
                    - dy * dy * dy * m_clTrend.m_vdA[6]
                    - dy * dy * dx * m_clTrend.m_vdA[7]
                    - dy * dx * dx * m_clTrend.m_vdA[8]
                    - dx * dx * dx * m_clTrend.m_vdA[9];
            }
            return;
        }

        //adding the trend, trend parameter can't be changed afterwards 
        //if trend calculation already exist neither Trend_Opti nor Trend_sch is able to overwrite it
        internal void Trend_Add(long lAnzPkt, double[] h_wert, double[] r_wert, double[] z_wert)
        {
            // Exact inverse of Trend_Sub over the first lAnzPkt entries: the same example gives 5
            // + 5 + 10 = 20.
            if (Trend_Exist()) return;

            for (long i = 0; i < lAnzPkt; i++)
            {
                double dy = h_wert[i];
                double dx = r_wert[i];
                double h = z_wert[i];

                z_wert[i] = h
                    + m_clTrend.m_vdA[0]
                    + dy * m_clTrend.m_vdA[1]
                    + dx * m_clTrend.m_vdA[2]
                    + dy * dy * m_clTrend.m_vdA[3]
                    + dy * dx * m_clTrend.m_vdA[4]
                    + dx * dx * m_clTrend.m_vdA[5]
                    + dy * dy * dy * m_clTrend.m_vdA[6]
                    + dy * dy * dx * m_clTrend.m_vdA[7]
                    + dy * dx * dx * m_clTrend.m_vdA[8]
                    + dx * dx * dx * m_clTrend.m_vdA[9];
            }
            return;
        }

        //sorts the known points into klasses also defines point from klasses of table
        internal bool Kalc_Class(int verf, int i, int j, int aclass, ref int hwc, ref int rwc, double breite,
                  double[] h_wert, double[] r_wert)
        {
            // Returns false when the pair falls into a table cell and sets its row rwc and column
            // hwc; true means the pair lies outside the table and is not counted.
            double entf;

            if (verf <= 3)
            {
                hwc = 0;
                entf = Math.Sqrt((r_wert[i] - r_wert[j]) * (r_wert[i] - r_wert[j]) +
                                         (h_wert[i] - h_wert[j]) * (h_wert[i] - h_wert[j]));
                // Distance classes are rounded: with breite 10, a distance of 14 goes to class 1,
                // 15 to class 2, and anything below 5 to class 0.
                rwc = (int)((entf / breite) + 0.5);
                if (rwc >= 0 && rwc < aclass) return false;
            }
            else
            {
                // Row from the X distance and column from the Y distance, each rounded to classes.
                entf = Math.Sqrt((r_wert[i] - r_wert[j]) * (r_wert[i] - r_wert[j]));
                rwc = (int)((entf / breite) + 0.5);
                entf = Math.Sqrt((h_wert[i] - h_wert[j]) * (h_wert[i] - h_wert[j]));
                int hwert = (int)((entf / breite) + 0.5);
                // Opposite signs of the X and Y differences, or row 0, put the pair left of the
                // center column aclass - 1; otherwise it goes to the right. Example: aclass 3,
                // breite 10, X difference 12 and Y difference -21 give row 1 and column 2 - 2 = 0.
                if ((r_wert[i] - r_wert[j] > 0 && h_wert[i] - h_wert[j] < 0) ||
                    (r_wert[i] - r_wert[j] < 0 && h_wert[i] - h_wert[j] > 0) || rwc == 0) hwc = aclass - 1 - hwert;
                else hwc = aclass - 1 + hwert;
                // Row 0 accepts only the left half without the center column, so each zero-row lag
                // is counted once and the origin is excluded; Kalc_Rho fills the mirror.
                if (rwc > 0 && rwc < aclass && hwc >= 0 && hwc < (2 * aclass - 1)
                     || rwc == 0 && hwc >= 0 && hwc < aclass - 1) return false;
            }
            return true;
        }

        internal void Kalc_Cutoff(int anz_geg, double cutoff, double[] z_wert)
        {
            for (int i = 0; i < anz_geg; i++)
            {
                // With cutoff 3, values 2 and 3 become 1 and 4 becomes 0.
                if (z_wert[i] <= cutoff) z_wert[i] = 1.0;
                else z_wert[i] = 0.0;
            }
        }

        //variance of values
        internal double Kalc_Varianz0(int anz_geg, double[] z_wert)
        {
            // Variance of all values via GEO_Varianz; the result is -1 for fewer than two values.
            int n = 0;
            double sumx = 0.0, sumxx = 0.0;

            for (int i = 0; i < anz_geg; i++)
            {
                n++;
                sumx += z_wert[i];
                sumxx += z_wert[i] * z_wert[i];
            }
            return GEO_Varianz(n, sumx, sumxx);
        }

        internal void Kalc_Rho_Sub(int verf, int i, int j, int[,] anz, double[,] sumi, double[,] sumj,
                double[,] sumi2, double[,] sumj2, double[,] sumij, double[,] rho, double varianz0)
        {
            //now we use correct proceeding in method 3 and 6 : group variance
            //advantage: group mean value need not be constant
            // 
            //if the method is correlation, only the correlation coefficient
            //is to be calculated 
            if (verf == 3 || verf == 6)
            {
                // Half the variance of the pair differences. A class with a single pair gets 0.5 ·
                // (-1) = -0.5 from GEO_Varianz's marker.
                rho[i, j] = 0.5 * GEO_Varianz((int)anz[i, j], sumi[i, j], sumi2[i, j]);
                return;
            }

            // Group spreads of the first and second values. The correlation is computed only if
            // both are positive; otherwise rho keeps its no-value marker.
            double dTemp1 = sumi2[i, j] - ((sumi[i, j] * sumi[i, j]) / (double)anz[i, j]);
            double dTemp2 = sumj2[i, j] - ((sumj[i, j] * sumj[i, j]) / (double)anz[i, j]);
            if (dTemp1 > 0.0 && dTemp2 > 0.0)
            {
                rho[i, j] = GEO_korrelation(anz[i, j], sumi[i, j], sumj[i, j],
                                            sumi2[i, j], sumj2[i, j], sumij[i, j]);
                // Methods 1 and 4 scale the correlation by the overall variance, turning it into a
                // covariance.
                if (verf == 1 || verf == 4) rho[i, j] *= varianz0;
            }
        }

        /// <summary>
        /// Fills the class table from all point pairs, computes a value per class with enough
        /// pairs, writes a log file, and reports through full whether every cell of the lag grid
        /// received a value.
        /// </summary>
        internal void Kalc_Rho(int verf, int trend, bool bTrans, bool bCutoff_yn, ref int full, int aclass, int anz_geg, int korr_min,
                 ref int klass_ist, int[,] anz, double breite, double cutoff, double[] h_wert, double[] r_wert,
                 double[] z_wert, double[,] sumi, double[,] sumj, double[,] sumi2, double[,] sumj2,
                 double[,] sumij, double[,] rho)
        {
            int i2 = 0, anz_gem = 0, anz_sum = 0;
            int i1 = 0, min, max;
            double varianz0 = 0.0;

            // -99999999 marks cells without a value; Kalc_Sgs_QSumme skips them.
            if (verf <= 3)
            {
                i2 = 0;
                min = 0;
                while (min < aclass)
                {
                    anz[min, i2] = 0;
                    sumi[min, i2] = 0.0;
                    sumj[min, i2] = 0.0;
                    sumi2[min, i2] = 0.0;
                    sumj2[min, i2] = 0.0;
                    sumij[min, i2] = 0.0;
                    rho[min, i2] = -99999999.0;
                    min++;
                }
            }
            else
            {
                min = 0;
                while (min < aclass)
                {
                    i2 = 0;
                    while (i2 <= (2 * aclass - 2))
                    {
                        anz[min, i2] = 0;
                        sumi[min, i2] = 0.0;
                        sumj[min, i2] = 0.0;
                        sumi2[min, i2] = 0.0;
                        sumj2[min, i2] = 0.0;
                        sumij[min, i2] = 0.0;
                        rho[min, i2] = -99999999.0;
                        i2++;
                    }
                    min++;
                }
            }

            int mont = 0, montan = 0;
            klass_ist = 0;

            // Number of cells in the full lag grid. verf 4-6 count both signs of both offsets:
            // aclass 3 gives 5 · 5 = 25.
            max = (verf > 3) ? (2 * aclass - 1) * (2 * aclass - 1) : aclass;

            /* ------------------------------------------------------*\
            |    Klasseneinteilung, Summe und Summe der Quadrate    |
            |    fuer die bereits gerechneten Punkte bestimmen       |
            \*------------------------------------------------------*/

            for (i1 = 0; i1 < (anz_geg - 1); i1++)
            {
                // Every unordered pair is visited once. anz_gem counts all n·(n-1)/2 pairs,
                // whether or not they fall in the table.
                for (i2 = i1 + 1; i2 < anz_geg; i2++)
                {
                    // montan receives the column and mont the row.
                    if (!Kalc_Class(verf, i1, i2, aclass, ref montan, ref mont, breite, h_wert, r_wert))
                    {
                        anz[mont, montan]++;

                        if (verf != 3 && verf != 6)
                        {
                            sumi[mont, montan] += z_wert[i1];
                            sumj[mont, montan] += z_wert[i2];
                            sumi2[mont, montan] += z_wert[i1] * z_wert[i1];
                            sumj2[mont, montan] += z_wert[i2] * z_wert[i2];
                            sumij[mont, montan] += z_wert[i1] * z_wert[i2];
                        }
                        else
                        {
                            // Methods 3 and 6 sum differences instead of values, for the
                            // semivariance.
                            sumi[mont, montan] += (z_wert[i1] - z_wert[i2]);
                            sumi2[mont, montan] += (z_wert[i1] - z_wert[i2]) * (z_wert[i1] - z_wert[i2]);
                        }
                    }
                    anz_gem++;
                }  /* for(i2=i1+1; i2<anz_geg; i2++) */
            }  /* for(i1=0; i1<anz_geg; i1++) */

            if (verf == 1 || verf == 4) varianz0 = Kalc_Varianz0(anz_geg, z_wert);

            /* ------------------------------------------------------*\
            |    Variance, Kovarianz und/oder Korrelation berechnen |
            |    Die Koordinaten der Klassen in die Arrays uebernehmen.
            \*------------------------------------------------------*/

            if (verf <= 3)
            {
                i1 = 0;
                for (i2 = 1; i2 < aclass; i2++)
                {
                    if (anz[i2, i1] >= korr_min)
                    {
                        Kalc_Rho_Sub(verf, i2, i1, anz, sumi, sumj, sumi2, sumj2, sumij, rho, varianz0);
                        anz_sum += anz[i2, i1];
                        klass_ist++;
                    }
                }

                // Distance class 0 gets the method's fixed value regardless of korr_min and counts
                // as one class.
                if (verf == 1) rho[0, 0] = varianz0;
                else if (verf == 2) rho[0, 0] = 1.0;
                else if (verf == 3) rho[0, 0] = 0.0;
                anz_sum += anz[0, 0];
                klass_ist++;
            }
            else
            {
                // Each filled cell in rows 1 and up counts twice in klass_ist, because its mirror
                // with negated lag has the same value.
                for (i2 = 1; i2 < aclass; i2++)
                    for (i1 = 0; i1 <= (2 * aclass - 2); i1++)
                    {
                        if (anz[i2, i1] >= korr_min)
                        {
                            Kalc_Rho_Sub(verf, i2, i1, anz, sumi, sumj, sumi2, sumj2, sumij, rho, varianz0);
                            anz_sum += anz[i2, i1];
                            klass_ist += 2;
                        }
                    }
                for (i2 = 0, i1 = 0; i1 <= (aclass - 2); i1++)
                {
                    if (anz[i2, i1] >= korr_min)
                    {
                        Kalc_Rho_Sub(verf, i2, i1, anz, sumi, sumj, sumi2, sumj2, sumij, rho, varianz0);
                        // The left half of row 0 is mirrored onto its right half.
                        rho[i2, (2 * aclass - 2) - i1] = rho[i2, i1];
                        anz_sum += anz[i2, i1];
                        klass_ist += 2;
                    }
                }

                // The center cell gets the fixed value. With the doubled counts the full grid is
                // (2·aclass - 1)²: for aclass 2, 2·1·3 + 2·1 + 1 = 9.
                if (verf == 4) rho[0, (aclass - 1)] = varianz0;
                else if (verf == 5) rho[0, (aclass - 1)] = 1.0;
                else if (verf == 6) rho[0, (aclass - 1)] = 0.0;
                anz_sum += anz[0, (aclass - 1)];
                klass_ist++;
            }

            double weit;
            // Log file next to the point file, overwritten on each call.
            string dateipfad = Path.ChangeExtension(FileName_Pkt, ".k_korr_log");
            StreamWriter ausgabe_datei = new StreamWriter(dateipfad, false);
            if (ausgabe_datei != null)
            {
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34112, BaseName);
                switch (verf)
                {
                    case 1: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34128); break;
                    case 2: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34129); break;
                    case 3: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34130); break;
                    case 4: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34131); break;
                    case 5: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34132); break;
                    case 6: ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34113, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34133); break;
                }
                if (verf > 3) ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34114, (2 * aclass - 1) * (2 * aclass - 1));
                else ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34114, aclass);
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34115, breite);
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34116, korr_min);
                if (trend == 0) ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34117);
                else if (trend == 1) ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34118);
                else ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34119);
                if (!bTrans)
                    ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34120);
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34121);
                if (!bCutoff_yn)
                    ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34122);
                else
                    ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34123, cutoff);

                weit = (100.0 * anz_sum) / anz_gem;
                // A share that would round to 100 while some pairs fall outside is shown as 99:
                // 999 of 1000 pairs (99.9) prints 99.
                if (weit >= 99.5 && anz_sum != anz_gem) weit = 99.0;
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34124, anz_sum, anz_gem, weit);

                weit = (100.0 * klass_ist) / max;
                if (weit >= 99.5 && klass_ist != max) weit = 99.0;
                ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34125, klass_ist, max, korr_min, weit);

                if (klass_ist == max)
                    ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34126);
                else
                    ausgabe_datei.WriteLine(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34127);

                ausgabe_datei.Close();
            }

            // full is 1 only when every cell of the grid received a value.
            if (klass_ist == max) full = 1; else full = 0;

            PrintMessage(aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34164);
        }

        //Parameter der theoretischen Korrelationsfkt. bestimmen
        //Amplituden und Reichweiten (verf 4-6 auch kleinste Reichweite und Richtung) der Funktionen in
        //m_vnAcft werden ab den bisherigen Werten so geaendert, dass die Quadratsumme der Abweichungen von
        //den Klassenwerten kleiner wird (Mustersuche, die Schrittweite wird halbiert wenn nichts mehr hilft);
        //Schritt 1 verschiebt groesste und kleinste Reichweite gemeinsam, wird die kleinste groesser
        //als die groesste, werden die Achsen getauscht
        internal void Kalc_Sgs(int verf, int full, int klass_ist, int aclass, double breite, double[,] rho)
        {
            // Pattern search over m_clParam. par holds references to the parameter arrays, so
            // every trial change is made directly in m_clParam, where Kalc_Sgs_QSumme reads it.
            CL_melbeVik_GeoStatPARAMETER ps = m_clParam;
            double[][] par = new double[][] { ps.m_vdAcfa, ps.m_vdRwMax, ps.m_vdRwMin, ps.m_vdRwRi };
            // Initial steps: 10 percent for the amplitude, one class width for each range, and 25
            // direction units (200 units are a half turn in GEO_ftools_rho_sub).
            double[] schritt = new double[] { 10.0, breite, breite, 25.0 };     //%, m, m, gon
            // verf 1-3 vary only the amplitude and the largest range; verf 4-6 also vary the
            // smallest range and the direction.
            int nPar = (verf > 3) ? 4 : 2;
            int acf, i, j, k, n, halb = 0, lauf = 0;
            double[] alt = new double[4];
            double tausch, summe_a = 0, qsum, qsum_min;
            bool besser;

            for (acf = 0; acf < 4 && ps.m_vnAcft[acf] != 0; acf++)
            {
                summe_a += ps.m_vdAcfa[acf];
                // Isotropic methods start with both ranges equal. Moving the largest range moves
                // the smallest with it, so they stay equal.
                if (verf <= 3) ps.m_vdRwMin[acf] = ps.m_vdRwMax[acf];        //isotrop
            }
            // With no structures, or fewer than two filled classes, the parameters are left
            // unchanged.
            if (acf == 0 || klass_ist < 2) return;

            qsum_min = Kalc_Sgs_QSumme(verf, aclass, breite, rho);
            // Stops after 30 halvings of the steps or 10000 trials.
            while (halb < 30 && lauf < 10000)
            {
                besser = false;
                for (i = 0; i < acf; i++)
                    for (j = 0; j < nPar; j++)
                        for (k = -1; k <= 1; k += 2, lauf++)
                        {
                            // Each trial saves all four parameters of structure i, so a rejected
                            // step, including an axis swap, is fully undone.
                            for (n = 0; n < 4; n++) alt[n] = par[n][i];
                            par[j][i] += k * schritt[j];
                            if (j == 1) ps.m_vdRwMin[i] += k * schritt[j];
                            if (ps.m_vdRwMin[i] > ps.m_vdRwMax[i])           //Achsen tauschen
                            {
                                tausch = ps.m_vdRwMin[i];
                                ps.m_vdRwMin[i] = ps.m_vdRwMax[i];
                                ps.m_vdRwMax[i] = tausch;
                                // Swapping the axes turns the direction by 100 units, a quarter
                                // turn, so the ellipse keeps its shape.
                                ps.m_vdRwRi[i] += 100.0;
                            }
                            // Trials with a negative amplitude, a total amplitude above 100 or a
                            // non-positive smallest range are rejected without evaluation.
                            if (ps.m_vdAcfa[i] < 0 || summe_a + ps.m_vdAcfa[i] - alt[0] > 100.0 || ps.m_vdRwMin[i] <= 0)
                                qsum = qsum_min;
                            else
                                qsum = Kalc_Sgs_QSumme(verf, aclass, breite, rho);
                            if (qsum < qsum_min)
                            {
                                qsum_min = qsum;
                                summe_a += ps.m_vdAcfa[i] - alt[0];
                                besser = true;
                            }
                            else
                                for (n = 0; n < 4; n++) par[n][i] = alt[n];
                        }
                // A full sweep without improvement halves all steps.
                if (!besser)
                {
                    for (j = 0; j < 4; j++) schritt[j] /= 2;
                    halb++;
                }
            }
            for (i = 0; i < acf; i++)
            {
                // The direction is reduced into [0, 200), which covers every orientation of the
                // symmetric ellipse.
                ps.m_vdRwRi[i] %= 200.0;
                if (ps.m_vdRwRi[i] < 0) ps.m_vdRwRi[i] += 200.0;
            }
        }

        //Quadratsumme der Abweichungen der theoretischen Werte in den Klassenmitten von den Klassenwerten,
        //skaliert wie in Kalc_Rho: Kovarianz mit der Varianz, Semivarianz mit der am besten passenden Schwelle
        private double Kalc_Sgs_QSumme(int verf, int aclass, double breite, double[,] rho)
        {
            int i1, i2;
            // Table shape as in GEO_Korr: one column for verf 1-3, otherwise 2·aclass - 1 columns
            // with the zero-offset column in the middle.
            int spalten = (verf > 3) ? 2 * aclass - 1 : 1;
            int null_spalte = (verf > 3) ? aclass - 1 : 0;          //Klasse Abstand 0
            double theo, skal = 1.0, see = 0, seg = 0, sgg = 0;

            for (i1 = 0; i1 < aclass; i1++)
                for (i2 = 0; i2 < spalten; i2++)
                {
                    // Empty cells and the origin cell are left out of the sum.
                    if (rho[i1, i2] == -99999999.0 || (i1 == 0 && i2 == null_spalte)) continue;
                    // Theoretical value at the cell center, with the Y offset taken from the
                    // column and the X offset from the row.
                    theo = GEO_ftools_rho(m_clParam, (i2 - null_spalte) * breite, i1 * breite);
                    // Covariance methods scale by the variance stored in the origin cell;
                    // semivariance methods use 1 minus the correlation.
                    if (verf == 1 || verf == 4) theo *= rho[0, null_spalte];
                    else if (verf == 3 || verf == 6) theo = 1.0 - theo;
                    see += rho[i1, i2] * rho[i1, i2];
                    seg += rho[i1, i2] * theo;
                    sgg += theo * theo;
                }
            // For semivariance the sill is the least-squares scale seg/sgg. The return value is
            // the sum of (rho - skal·theo)², expanded into the three sums.
            if ((verf == 3 || verf == 6) && sgg > 0) skal = seg / sgg;
            return see - 2 * skal * seg + skal * skal * sgg;
        }

        /// <summary>
        /// Coefficient table for GEO_gammln.
        /// </summary>
        private static double[] gammln_cof = new double[] { 76.18009173, -86.50532033, 24.01409822, -1.231739516, 0.00120858003, -5.36382e-06 };
        /// <summary>
        /// Generator state for Ecuyer32, static and shared by every instance; the start values are
        /// the same ones Ecuyer32(1) sets.
        /// </summary>
        private static long nEcuyerS1 = 32143;
        private static long nEcuyerS2 = 32119;
        /// <summary>
        /// 1 while BoxMueller holds a cached second value.
        /// </summary>
        private static int nBoxMueller_fl = 0;
        /// <summary>
        /// Grid extents kept between CalcVar_srad calls.
        /// </summary>
        private static double srad_l1 = 0.0;
        private static double srad_l2 = 0.0;
#endregion
    }
}
