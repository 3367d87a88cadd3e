/*
 * Fits a multiquadric height surface through a set of 3D points and evaluates it anywhere in the
 * plane. Points come in through AddPunkt, through a delimited text file (PunkteLesen) or through a
 * versioned binary file (Load). Berechnen then solves for one coefficient per point. Interpolieren
 * and CreateGridNetFile use those coefficients, and Save writes points and coefficients back in
 * the newer binary layout. File names are chosen in dialogs and derived from each other, and an
 * optional log file collects error messages between OpenErrorDatei and CloseErrorDatei. The
 * remaining classes hold option sets with defaults and Clone copies, plus grid setup for two of
 * them.
 */
namespace aldenor.DGM
{
    using aldenor.DGM.Properties;
    using aldenor.GEO;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Holds the point set, the shift G and the coefficients. The min/max extents live in the point
    /// collection, reached through the R_/H_/Z_ properties (R pairs with X, H with Y).
    /// </summary>
    public class CL_melbeVik_MULTIQUADRIC
    {
        /// <summary>
        /// Prefix shared by every version header; Load tests a file's first characters against it
        /// before reading the version number.
        /// </summary>
        private static string csDgmMTQversion = "CYNETO-MTQ V";
        private static string csDgmMTQversion1 = "CYNETO-MTQ V001.00";
        private static string csDgmMTQversion2 = "CYNETO-MTQ V002.00";
        /// <summary>
        /// Header written by Save. It has 18 characters, and the char array below adds a trailing
        /// '\0' to make the 19 characters that Load reads back.
        /// </summary>
        private static string csDgmMTQaktVersion = "CYNETO-MTQ V002.00";
        private CL_melbeVik_App m_clApp;
        private string m_csDgmMTQversion;
        private string m_csMtqPathName;
        private string m_csPktPathName;
        private string m_csPktBaseName;
        private string m_csErrorPathName;
        private StreamWriter m_ErrorDatei;
        private CL_melbeVik_Punkte m_clPunkte;
        private bool m_bKOO_modified;
        /// <summary>
        /// Shift G added to every squared horizontal distance inside the square root, in both the
        /// matrix and the evaluation. Berechnen sets it and Load reads it, so Interpolieren uses
        /// the same value the coefficients were solved with.
        /// </summary>
        private double m_dG;
        /// <summary>
        /// One coefficient per point, in the same order as m_clPunkte. Interpolieren indexes it by
        /// point position, so its length must match the point count.
        /// </summary>
        private double[] m_pdC;
        /// <summary>
        /// Written as raw chars with no length prefix, so the header always takes exactly 19
        /// characters in the file.
        /// </summary>
        private char[] cvDgmMTQaktVersion = "CYNETO-MTQ V002.00\0".ToCharArray();

        /// <summary>
        /// Creates its own app object; the overload below shares an existing one, whose culture and
        /// default path this class uses.
        /// </summary>
        public CL_melbeVik_MULTIQUADRIC()
        {
            this.m_clApp = new CL_melbeVik_App();
            this.m_clPunkte = new CL_melbeVik_Punkte();
            this.Initialize();
        }

        public CL_melbeVik_MULTIQUADRIC(CL_melbeVik_App clApp)
        {
            this.m_clApp = clApp;
            this.m_clPunkte = new CL_melbeVik_Punkte();
            this.Initialize();
        }

        /// <summary>
        /// Appends a point with the next 1-based ID and widens the stored extents. A null name
        /// becomes "P_" plus the ID, for example "P_3" for the third point. It never returns false.
        /// Adding points after Berechnen or Load leaves m_pdC shorter than the point list.
        /// </summary>
        public bool AddPunkt(string szPunktnr, Point3D NewPkt)
        {
            CL_melbeVik_Punkt item = new CL_melbeVik_Punkt();
            item.m_lID = this.m_clPunkte.Count + 1;
            if (szPunktnr == null)
            {
                item.m_csPunktNr = "P_" + item.m_lID.ToString();
            }
            else
            {
                item.m_csPunktNr = szPunktnr;
            }
            item.m_dKoord.Set(NewPkt);
            item.m_dAttribut = 0.0;
            item.m_bBeruecksichtigen = true;
            this.m_clPunkte.Add(item);
            // The first point sets min and max directly, so values left in the extents from
            // earlier data are not compared against.
            if (this.m_clPunkte.Count == 1)
            {
                this.R_min = item.m_dKoord.X;
                this.R_max = item.m_dKoord.X;
                this.H_min = item.m_dKoord.Y;
                this.H_max = item.m_dKoord.Y;
                this.Z_min = item.m_dKoord.Z;
                this.Z_max = item.m_dKoord.Z;
                return true;
            }
            this.R_min = Math.Min(this.R_min, item.m_dKoord.X);
            this.R_max = Math.Max(this.R_max, item.m_dKoord.X);
            this.H_min = Math.Min(this.H_min, item.m_dKoord.Y);
            this.H_max = Math.Max(this.H_max, item.m_dKoord.Y);
            this.Z_min = Math.Min(this.Z_min, item.m_dKoord.Z);
            this.Z_max = Math.Max(this.Z_max, item.m_dKoord.Z);
            return true;
        }

        /// <summary>
        /// Solves the multiquadric system A·c = z, where A[i,j] = sqrt(d_ij² + G) and d_ij is the
        /// horizontal distance between points i and j. G = dG · d_min², where d_min is the smallest
        /// such distance. The method returns the solver's code and logs codes 2 to 4. Every point
        /// in the collection takes part, whatever its m_bBeruecksichtigen flag.
        /// </summary>
        public int Berechnen(double dG)
        {
            int num = 0;
            int num3 = 0;
            double num4;
            double num5;
            double num6;
            double num7;
            double num8;
            double[,] points = null;
            double[] numArray2 = null;
            int[] indx = null;
            int count = this.m_clPunkte.Count;
            numArray2 = this.vector_dalloc(count);
            this.m_pdC = this.vector_dalloc(count);
            points = this.matrix_dalloc(count);
            indx = new int[count];
            if (((numArray2 != null) && (this.m_pdC != null)) && ((points != null) && (indx != null)))
            {
                // -1 marks "no distance seen yet", so the first distance found becomes the
                // starting minimum.
                num6 = -1.0;
                // Only the lower triangle (j < i) is filled here, with plain distances. The second
                // loop turns them into matrix entries and mirrors them.
                for (int i = 0; i < count; i++)
                {
                    for (int j = 0; j < i; j++)
                    {
                        num4 = this.m_clPunkte[i].m_dKoord.X - this.m_clPunkte[j].m_dKoord.X;
                        num5 = this.m_clPunkte[i].m_dKoord.Y - this.m_clPunkte[j].m_dKoord.Y;
                        num8 = Math.Sqrt((num4 * num4) + (num5 * num5));
                        points[i, j] = num8;
                        if (num6 < 0.0)
                        {
                            num6 = num8;
                            continue;
                        }
                        num6 = Math.Min(num6, num8);
                    }
                }
                // Worked example: with dG = 0.6 and a closest pair 10 apart, G = 0.6 · 100 = 60,
                // and every diagonal entry is sqrt(60) ≈ 7.746. With fewer than two points no
                // distance exists, num6 stays -1, and G ends up equal to dG. Two points with the
                // same X and Y make d_min zero, so G becomes 0.
                this.m_dG = dG * num6 * num6;
                num7 = Math.Sqrt(this.m_dG);
                // The right-hand side takes the Z values, the diagonal gets sqrt(G), and each
                // lower entry d is replaced by sqrt(d² + G) and copied to the upper triangle.
                // Example: points 30 apart with G = 60 give sqrt(960) ≈ 30.98.
                for (int k = 0; k < count; k++)
                {
                    numArray2[k] = this.m_clPunkte[k].m_dKoord.Z;
                    points[k, k] = num7;
                    for (int m = 0; m < k; m++)
                    {
                        num8 = points[k, m];
                        num8 = Math.Sqrt((num8 * num8) + this.m_dG);
                        points[k, m] = num8;
                        points[m, k] = num8;
                    }
                }
                // The solver writes its result into m_pdC, and those are the coefficients
                // Interpolieren and Save use. Return codes other than 2, 3 and 4 are passed back
                // without a log entry.
                num = aldenor.Matrix.CL_aldenorMatrix.Gauss(0, count, points, points, indx, numArray2, this.m_pdC, ref num3);
                switch (num)
                {
                    case 2:
                        this.ErrorMessage(DGM_ErrorLevel.DGM_FATAL_ERROR, "zu wenig Speicherplatz\n");
                        break;

                    case 3:
                        this.ErrorMessage(DGM_ErrorLevel.DGM_FATAL_ERROR, "Matrix ist singulär\n");
                        break;

                    case 4:
                        this.ErrorMessage(DGM_ErrorLevel.DGM_FATAL_ERROR, "Matrix ist rechnerisch singulär\n");
                        break;
                }
                points = null;
                numArray2 = null;
                indx = null;
            }
            else
            {
                points = null;
                numArray2 = null;
                indx = null;
                this.m_pdC = null;
                num = 1;
            }
            return num;
        }

        public bool CheckIdentPkt(double dPktFangRadius)
        {
            return this.m_clPunkte.CheckIdentPkt(dPktFangRadius);
        }

        /// <summary>
        /// Writes one line per grid node: rows 0..Count_HY and columns 0..Count_RX, both inclusive,
        /// so (Count_RX+1)·(Count_HY+1) lines. Each Z comes from Interpolieren, so coefficients
        /// must exist first. Node names are 1-based column/row, for example column 0, row 2 gives
        /// "P0001/0003".
        /// </summary>
        public bool CreateGridNetFile(aldenorGridNet clGridNet, string csFileName)
        {
            Point3D num;
            string str2;
            // Fields are separated by semicolons, with widths 15, 15 and 10 and three decimals.
            // Invariant culture below fixes the decimal point regardless of the machine's
            // settings.
            string str3 = "{0} ; {1,15:F3} ; {2,15:F3} ; {3,10:F3}";
            StreamWriter writer = new StreamWriter(csFileName, false);
            if (writer != null)
            {
                for (int i = 0; i <= clGridNet.Count_HY; i++)
                {
                    for (int j = 0; j <= clGridNet.Count_RX; j++)
                    {
                        num = clGridNet.PunktKoordinaten(j, i);
                        num.Z = this.Interpolieren(num);
                        str2 = "P" + (j + 1).ToString("0000") + "/" + (i + 1).ToString("0000");
                        string str = string.Format(CultureInfo.InvariantCulture, str3, new object[] { str2, num.X, num.Y, num.Z });
                        writer.WriteLine(str);
                    }
                }
                writer.Close();
                return true;
            }
            return false;
        }

        public bool DelDoppeltePunkte()
        {
            return this.m_clPunkte.DelDoppeltePunkte();
        }

        /// <summary>
        /// Writes one formatted line to the open log. Warnings and other levels use different
        /// resource formats. A null text is written as a single space, and nothing is written when
        /// no log is open.
        /// </summary>
        internal void ErrorMessage(int nError, string csError, DGM_ErrorLevel nError_level, string csText)
        {
            if (this.m_ErrorDatei != null)
            {
                string str;
                if (nError_level == DGM_ErrorLevel.DGM_WARNING)
                {
                    str = melbeVikRes.IDS_DGMLIB_34067;
                }
                else
                {
                    str = melbeVikRes.IDS_DGMLIB_34068;
                }
                string str2 = " ";
                if (csText != null)
                {
                    str2 = csText;
                }
                this.m_ErrorDatei.WriteLine(str, nError, csError, str2);
            }
        }

        /// <summary>
        /// Short form: error number 0, the text in the message slot, and an empty extra field.
        /// </summary>
        internal void ErrorMessage(DGM_ErrorLevel nError_level, string csText)
        {
            if (this.m_ErrorDatei != null)
            {
                string str;
                if (nError_level == DGM_ErrorLevel.DGM_WARNING)
                {
                    str = melbeVikRes.IDS_DGMLIB_34067;
                }
                else
                {
                    str = melbeVikRes.IDS_DGMLIB_34068;
                }
                this.m_ErrorDatei.WriteLine(str, 0, csText, "");
            }
        }

        /// <summary>
        /// Writes the closing line with command name and time, then closes the log. Setting it to
        /// null makes later ErrorMessage calls no-ops until a log is opened again.
        /// </summary>
        public void CloseErrorDatei(string csAktCommandName)
        {
            if (this.m_ErrorDatei != null)
            {
                this.m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34035, csAktCommandName, DateTime.Now.ToString());
                this.m_ErrorDatei.Close();
                this.m_ErrorDatei = null;
            }
        }

        /// <summary>
        /// Writes to the path in m_csMtqPathName, which a dialog or the FileName_Pkt setter must
        /// have filled.
        /// </summary>
        public bool Save()
        {
            FileStream output = new FileStream(this.m_csMtqPathName, FileMode.OpenOrCreate, FileAccess.Write);
            if (output != null)
            {
                BinaryWriter clWriter = new BinaryWriter(output);
                if (clWriter != null)
                {
                    return this.Save(clWriter);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the 19-character header and takes the three digits after the 12-character prefix
        /// as the version. For example "CYNETO-MTQ V002.00" gives Substring(12,3) = "002", which is
        /// 2. Files without the prefix, or with a version below 1, return false. A version with no
        /// reader below also returns false.
        /// </summary>
        public bool Load()
        {
            int num = 0;
            FileStream input = new FileStream(this.m_csMtqPathName, FileMode.Open, FileAccess.Read);
            if (input != null)
            {
                string str;
                BinaryReader clReader = new BinaryReader(input);
                if (clReader != null)
                {
                    str = "";
                    char[] buffer = clReader.ReadChars(0x13);
                    str = new string(buffer);
                    if (str.StartsWith(csDgmMTQversion))
                    {
                        num = int.Parse(str.Substring(12, 3));
                    }
                    if (num < 1)
                    {
                        clReader.Close();
                        return false;
                    }
                    bool flag = false;
                    switch (num)
                    {
                        case 1:
                            flag = this.Load_V1(clReader);
                            break;

                        case 2:
                            flag = this.Load_V2(clReader);
                            break;
                    }
                    clReader.Close();
                    return flag;
                }
            }
            return false;
        }

        /// <summary>
        /// Older layout: the G value, a count, then per point an 11-character name padded with
        /// '\0', X, Y, Z and the coefficient. Points are appended to m_clPunkte as it stands; only
        /// Initialize clears it.
        /// </summary>
        public bool Load_V1(BinaryReader clReader)
        {
            this.m_dG = clReader.ReadDouble();
            int num = clReader.ReadInt32();
            this.m_pdC = new double[num];
            if (this.m_pdC == null)
            {
                return false;
            }
            for (int i = 0; i < num; i++)
            {
                CL_melbeVik_Punkt item = new CL_melbeVik_Punkt();
                item.m_csPunktNr = new string(clReader.ReadChars(11));
                // The name is cut at its first '\0', so "P12" followed by eight null characters
                // becomes "P12".
                int index = item.m_csPunktNr.IndexOf('\0');
                if (index >= 0)
                {
                    item.m_csPunktNr = item.m_csPunktNr.Remove(index);
                }
                item.m_dKoord.X = clReader.ReadDouble();
                item.m_dKoord.Y = clReader.ReadDouble();
                item.m_dKoord.Z = clReader.ReadDouble();
                this.m_pdC[i] = clReader.ReadDouble();
                item.m_bBeruecksichtigen = true;
                item.m_lID = i + 1;
                this.m_clPunkte.Add(item);
                // The first record read sets the extents directly; the following ones widen them.
                if (i == 0)
                {
                    this.R_min = item.m_dKoord.X;
                    this.R_max = item.m_dKoord.X;
                    this.H_min = item.m_dKoord.Y;
                    this.H_max = item.m_dKoord.Y;
                    this.Z_min = item.m_dKoord.Z;
                    this.Z_max = item.m_dKoord.Z;
                    continue;
                }
                this.R_min = Math.Min(this.R_min, item.m_dKoord.X);
                this.R_max = Math.Max(this.R_max, item.m_dKoord.X);
                this.H_min = Math.Min(this.H_min, item.m_dKoord.Y);
                this.H_max = Math.Max(this.H_max, item.m_dKoord.Y);
                this.Z_min = Math.Min(this.Z_min, item.m_dKoord.Z);
                this.Z_max = Math.Max(this.Z_max, item.m_dKoord.Z);
            }
            return true;
        }

        /// <summary>
        /// Same as Load_V1, except that names are length-prefixed strings as written by
        /// BinaryWriter.Write(string), so they are not limited to 11 characters.
        /// </summary>
        public bool Load_V2(BinaryReader clReader)
        {
            this.m_dG = clReader.ReadDouble();
            int num = clReader.ReadInt32();
            this.m_pdC = new double[num];
            if (this.m_pdC == null)
            {
                return false;
            }
            for (int i = 0; i < num; i++)
            {
                CL_melbeVik_Punkt item = new CL_melbeVik_Punkt();
                item.m_csPunktNr = clReader.ReadString();
                item.m_dKoord.X = clReader.ReadDouble();
                item.m_dKoord.Y = clReader.ReadDouble();
                item.m_dKoord.Z = clReader.ReadDouble();
                this.m_pdC[i] = clReader.ReadDouble();
                item.m_bBeruecksichtigen = true;
                item.m_lID = i + 1;
                this.m_clPunkte.Add(item);
                if (i == 0)
                {
                    this.R_min = item.m_dKoord.X;
                    this.R_max = item.m_dKoord.X;
                    this.H_min = item.m_dKoord.Y;
                    this.H_max = item.m_dKoord.Y;
                    this.Z_min = item.m_dKoord.Z;
                    this.Z_max = item.m_dKoord.Z;
                    continue;
                }
                this.R_min = Math.Min(this.R_min, item.m_dKoord.X);
                this.R_max = Math.Max(this.R_max, item.m_dKoord.X);
                this.H_min = Math.Min(this.H_min, item.m_dKoord.Y);
                this.H_max = Math.Max(this.H_max, item.m_dKoord.Y);
                this.Z_min = Math.Min(this.Z_min, item.m_dKoord.Z);
                this.Z_max = Math.Max(this.Z_max, item.m_dKoord.Z);
            }
            return true;
        }

        /// <summary>
        /// Opens the log next to the MTQ file and overwrites any earlier log; the variant below
        /// appends instead. Both write a header line with command name and time.
        /// </summary>
        public bool OpenErrorDatei(string csAktCommandName)
        {
            this.m_ErrorDatei = new StreamWriter(this.FileName_Err, false);
            if (this.m_ErrorDatei == null)
            {
                return false;
            }
            this.m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, DateTime.Now.ToString());
            return true;
        }

        public bool OpenErrorDateiForAppend(string csAktCommandName)
        {
            this.m_ErrorDatei = new StreamWriter(this.FileName_Err, true);
            if (this.m_ErrorDatei == null)
            {
                return false;
            }
            this.m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, DateTime.Now.ToString());
            return true;
        }

        /// <summary>
        /// Reads a text point file line by line. Fields are split on space, tab or ';', and lines
        /// with fewer than four non-empty fields are skipped. The first four fields are name, X, Y
        /// and Z, and anything after Z is ignored. Numbers are parsed with the app's I/O culture.
        /// IDs count only the accepted lines, starting at 1.
        /// </summary>
        public bool PunkteLesen()
        {
            string str = "";
            char[] chArray = " \t;".ToCharArray();
            this.m_csPktBaseName = Path.GetFileNameWithoutExtension(this.m_csPktPathName);
            StreamReader reader = new StreamReader(this.m_csPktPathName);
            if (reader == null)
            {
                return false;
            }
            int m_lID = 0;
            while (reader.Peek() > -1)
            {
                CL_melbeVik_Punkt item = new CL_melbeVik_Punkt();
                str = reader.ReadLine();
                if (str.Split(chArray, StringSplitOptions.RemoveEmptyEntries).Length < 4)
                {
                    continue;
                }
                // Each Split with a limit of 2 peels off one field and keeps the rest for the next
                // step. For example "P1;100.0;200.0;50.0" gives "P1", then 100.0, 200.0 and 50.0.
                string[] strArray = str.Split(chArray, 2);
                item.m_csPunktNr = strArray[0].Trim();
                str = strArray[1].Trim();
                strArray = str.Split(chArray, 2);
                item.m_dKoord.X = double.Parse(strArray[0], this.m_clApp.m_IO_CultureInfo);
                str = strArray[1].Trim();
                strArray = str.Split(chArray, 2);
                item.m_dKoord.Y = double.Parse(strArray[0], this.m_clApp.m_IO_CultureInfo);
                str = strArray[1].Trim();
                strArray = str.Split(chArray, 2);
                item.m_dKoord.Z = double.Parse(strArray[0], this.m_clApp.m_IO_CultureInfo);
                item.m_bBeruecksichtigen = true;
                m_lID++;
                item.m_lID = m_lID;
                this.m_clPunkte.Add(item);
                if (this.m_clPunkte.Count == 1)
                {
                    this.R_min = item.m_dKoord.X;
                    this.R_max = item.m_dKoord.X;
                    this.H_min = item.m_dKoord.Y;
                    this.H_max = item.m_dKoord.Y;
                    this.Z_min = item.m_dKoord.Z;
                    this.Z_max = item.m_dKoord.Z;
                }
                else
                {
                    this.R_min = Math.Min(this.R_min, item.m_dKoord.X);
                    this.R_max = Math.Max(this.R_max, item.m_dKoord.X);
                    this.H_min = Math.Min(this.H_min, item.m_dKoord.Y);
                    this.H_max = Math.Max(this.H_max, item.m_dKoord.Y);
                    this.Z_min = Math.Min(this.Z_min, item.m_dKoord.Z);
                    this.Z_max = Math.Max(this.Z_max, item.m_dKoord.Z);
                }
            }
            reader.Close();
            return true;
        }

        /// <summary>
        /// Asks for an MTQ file and loads it. When bOpenErrDatei is set, the log is opened in
        /// append mode first. On success it stays open for the caller to close; on a failed load it
        /// is closed here.
        /// </summary>
        public bool QueryAndLoad(string csTitel, string csStdFilePath, string csCmdName, bool bOpenErrDatei)
        {
            if (this.QueryDateinameForInput(csTitel, csStdFilePath))
            {
                if (bOpenErrDatei)
                {
                    this.OpenErrorDateiForAppend(csCmdName);
                }
                if (this.Load())
                {
                    return true;
                }
                if (bOpenErrDatei)
                {
                    this.CloseErrorDatei(csCmdName);
                }
            }
            return false;
        }

        /// <summary>
        /// Proposes the current point file name and stores the choice only in m_csMtqPathName. The
        /// point path and base name stay unchanged.
        /// </summary>
        public bool QueryDateinameForInput(string csDlgTitle, string csStdFilePath)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = csDlgTitle;
            dialog.Multiselect = false;
            dialog.AddExtension = true;
            dialog.DefaultExt = melbeVikRes.FileExt_mtq;
            dialog.Filter = melbeVikRes.FileFilter_mtq;
            dialog.InitialDirectory = csStdFilePath;
            dialog.FileName = this.m_csPktPathName;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            this.m_csMtqPathName = dialog.FileName;
            return true;
        }

        /// <summary>
        /// Unlike the MTQ dialog, the choice goes through the FileName_Pkt setter, which also
        /// derives the MTQ and log paths and updates the app's default path.
        /// </summary>
        public bool QueryKooDateinameForInput(string csDlgTitle, string csStdFilePath)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = csDlgTitle;
            dialog.Multiselect = false;
            dialog.AddExtension = true;
            dialog.DefaultExt = melbeVikRes.IDS_EXT_31007;
            dialog.Filter = melbeVikRes.IDS_EXT_31012;
            dialog.InitialDirectory = csStdFilePath;
            dialog.FileName = this.m_csPktPathName;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            this.FileName_Pkt = dialog.FileName;
            return true;
        }

        public bool QueryKooDateinameForOutput(string csDlgTitle, string csStdFilePath)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = csDlgTitle;
            dialog.CheckFileExists = false;
            dialog.AddExtension = true;
            dialog.DefaultExt = melbeVikRes.IDS_EXT_31007;
            dialog.Filter = melbeVikRes.IDS_EXT_31018;
            dialog.InitialDirectory = csStdFilePath;
            dialog.FileName = this.m_csPktPathName;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            this.FileName_Pkt = dialog.FileName;
            return true;
        }

        /// <summary>
        /// Always writes the newer layout: the header chars, G, the point count, then per point a
        /// length-prefixed name, X, Y, Z and coefficient. m_pdC must hold a value for every point.
        /// Closing the writer also closes the file stream it wraps.
        /// </summary>
        public bool Save(BinaryWriter clWriter)
        {
            clWriter.Write(this.cvDgmMTQaktVersion);
            clWriter.Write(this.m_dG);
            clWriter.Write(this.m_clPunkte.Count);
            for (int i = 0; i < this.m_clPunkte.Count; i++)
            {
                clWriter.Write(this.m_clPunkte[i].m_csPunktNr);
                clWriter.Write(this.m_clPunkte[i].m_dKoord.X);
                clWriter.Write(this.m_clPunkte[i].m_dKoord.Y);
                clWriter.Write(this.m_clPunkte[i].m_dKoord.Z);
                clWriter.Write(this.m_pdC[i]);
            }
            clWriter.Close();
            return true;
        }

        /// <summary>
        /// Same as Save, but writes to the given file name instead of m_csMtqPathName.
        /// </summary>
        public bool SaveAs(string csFileName)
        {
            FileStream output = new FileStream(csFileName, FileMode.OpenOrCreate, FileAccess.Write);
            if (output != null)
            {
                BinaryWriter clWriter = new BinaryWriter(output);
                if (clWriter != null)
                {
                    return this.Save(clWriter);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an nAnzPkt × nAnzPkt array with every entry 0.0; Berechnen fills it as the
        /// system matrix.
        /// </summary>
        private double[,] matrix_dalloc(int nAnzPkt)
        {
            double[,] numArray = new double[nAnzPkt, nAnzPkt];
            if (numArray != null)
            {
                for (int i = 0; i < nAnzPkt; i++)
                {
                    for (int j = 0; j < nAnzPkt; j++)
                    {
                        numArray[i, j] = 0.0;
                    }
                }
            }
            return numArray;
        }

        /// <summary>
        /// Resets paths, log and flags, clears the points and drops the coefficients, so
        /// Interpolieren needs a new Berechnen or Load afterwards. The extents in the point
        /// collection are not reset here; the next point added sets them.
        /// </summary>
        public void Initialize()
        {
            this.m_csDgmMTQversion = csDgmMTQaktVersion;
            this.m_csMtqPathName = "";
            this.m_csPktPathName = "";
            this.m_csPktBaseName = "";
            this.m_csErrorPathName = "";
            this.m_ErrorDatei = null;
            this.m_clPunkte.Clear();
            this.m_bKOO_modified = false;
            this.m_dG = 0.6;
            this.m_pdC = null;
        }

        /// <summary>
        /// Evaluates f(x,y) = Σ c_i · sqrt(dx_i² + dy_i² + G) over all stored points, using the Z
        /// of none of them directly. At a stored point, with coefficients from Berechnen, the sum
        /// gives back that point's Z up to solver precision.
        /// </summary>
        public double Interpolieren(Point3D Pkt)
        {
            double num;
            double num2;
            double num3 = 0.0;
            for (int i = 0; i < this.m_clPunkte.Count; i++)
            {
                num = Pkt.X - this.m_clPunkte[i].m_dKoord.X;
                num2 = Pkt.Y - this.m_clPunkte[i].m_dKoord.Y;
                num3 += this.m_pdC[i] * Math.Sqrt(((num * num) + (num2 * num2)) + this.m_dG);
            }
            return num3;
        }

        /// <summary>
        /// Returns a zero-filled vector of nAnzPkt entries, used for the right-hand side and the
        /// coefficients.
        /// </summary>
        private double[] vector_dalloc(int nAnzPkt)
        {
            double[] numArray = new double[nAnzPkt];
            if (numArray != null)
            {
                for (int i = 0; i < nAnzPkt; i++)
                {
                    numArray[i] = 0.0;
                }
            }
            return numArray;
        }

        /// <summary>
        /// Setting the point path also derives the base name, the MTQ path and the error path from
        /// it by swapping the extension, and passes the path to the app as its default.
        /// </summary>
        public string FileName_Pkt
        {
            get
            {
                return this.m_csPktPathName;
            }
            set
            {
                this.m_csPktPathName = value;
                this.m_csPktBaseName = Path.GetFileNameWithoutExtension(this.m_csPktPathName);
                this.m_csMtqPathName = Path.ChangeExtension(value, melbeVikRes.FileExt_mtq);
                this.m_csErrorPathName = Path.ChangeExtension(value, melbeVikRes.FileExt_dge);
                this.m_clApp.SetDefaultPath(this.m_csPktPathName);
            }
        }

        public double H_max
        {
            get
            {
                return this.m_clPunkte.m_dH_max;
            }
            set
            {
                this.m_clPunkte.m_dH_max = value;
            }
        }

        public double H_min
        {
            get
            {
                return this.m_clPunkte.m_dH_min;
            }
            set
            {
                this.m_clPunkte.m_dH_min = value;
            }
        }

        /// <summary>
        /// Derived from the MTQ path, not from the point path, so QueryDateinameForInput alone is
        /// enough to place the log beside the chosen MTQ file.
        /// </summary>
        public string FileName_Err
        {
            get
            {
                return Path.ChangeExtension(this.m_csMtqPathName, melbeVikRes.FileExt_dge);
            }
        }

        /// <summary>
        /// Total points minus the collection's m_lAnzPktIdent counter.
        /// </summary>
        public int CountPoints
        {
            get
            {
                return (this.m_clPunkte.Count - this.m_clPunkte.m_lAnzPktIdent);
            }
        }

        public string BaseName
        {
            get
            {
                return this.m_csPktBaseName;
            }
        }

        public double R_min
        {
            get
            {
                return this.m_clPunkte.m_dR_min;
            }
            set
            {
                this.m_clPunkte.m_dR_min = value;
            }
        }

        public double Z_max
        {
            get
            {
                return this.m_clPunkte.m_dZ_max;
            }
            set
            {
                this.m_clPunkte.m_dZ_max = value;
            }
        }

        public double Z_min
        {
            get
            {
                return this.m_clPunkte.m_dZ_min;
            }
            set
            {
                this.m_clPunkte.m_dZ_min = value;
            }
        }

        public double R_max
        {
            get
            {
                return this.m_clPunkte.m_dR_max;
            }
            set
            {
                this.m_clPunkte.m_dR_max = value;
            }
        }

        public CL_melbeVik_Punkte Punkte
        {
            get
            {
                return this.m_clPunkte;
            }
        }
    }

    /// <summary>
    /// Options for point interpolation: interpolation mode, text insertion and height, decimals,
    /// symbol name and scale, with the defaults set below.
    /// </summary>
    public class CL_melbeVik_Parameter_InterPolPoints
    {
        public bool m_bInsertText;
        public double m_dScaleSymbol;
        public double m_dTextHoehe;
        public eInterpolieren m_eInterpolieren;
        public string m_csSymbol;
        public int m_nDezimal;

        public CL_melbeVik_Parameter_InterPolPoints()
        {
            this.m_eInterpolieren = eInterpolieren.PunktHoehe;
            this.m_bInsertText = true;
            this.m_dTextHoehe = 10.0;
            this.m_nDezimal = 2;
            this.m_csSymbol = "";
            this.m_dScaleSymbol = 1.0;
        }

        /// <summary>
        /// Field-by-field copy; the symbol string is shared, and since strings are immutable that
        /// makes no difference.
        /// </summary>
        public CL_melbeVik_Parameter_InterPolPoints Clone()
        {
            return new CL_melbeVik_Parameter_InterPolPoints { m_eInterpolieren = this.m_eInterpolieren, m_bInsertText = this.m_bInsertText, m_dTextHoehe = this.m_dTextHoehe, m_nDezimal = this.m_nDezimal, m_csSymbol = this.m_csSymbol, m_dScaleSymbol = this.m_dScaleSymbol };
        }
    }

    /// <summary>
    /// Options for polyline interpolation: mode, point extension, Z value for undefined heights,
    /// scale, step width and whether the original polyline is deleted.
    /// </summary>
    public class CL_melbeVik_Parameter_InterPolPoly
    {
        public bool m_bDeleteOrgPoly;
        public double m_dScale;
        public double m_dStep;
        public double m_dZundef;
        public eExtendProfilePoly m_eExtendPoints;
        public eInterpolieren m_eInterpolieren;

        public CL_melbeVik_Parameter_InterPolPoly()
        {
            this.m_eInterpolieren = eInterpolieren.PunktHoehe;
            this.m_eExtendPoints = eExtendProfilePoly.Standard;
            this.m_dZundef = 0.0;
            this.m_dScale = 1.0;
            this.m_dStep = 25.0;
            this.m_bDeleteOrgPoly = true;
        }

        public CL_melbeVik_Parameter_InterPolPoly Clone()
        {
            return new CL_melbeVik_Parameter_InterPolPoly { m_eInterpolieren = this.m_eInterpolieren, m_eExtendPoints = this.m_eExtendPoints, m_dZundef = this.m_dZundef, m_dScale = this.m_dScale, m_dStep = this.m_dStep, m_bDeleteOrgPoly = this.m_bDeleteOrgPoly };
        }
    }

    /// <summary>
    /// Options for volume runs: grid, text height, drawing and output switches, and two writers
    /// held for the caller.
    /// </summary>
    public class CL_melbeVik_Parameter_Massen
    {
        public bool m_bCreateDG3;
        public bool m_bCreateREB22;
        public bool m_bDrawAufAbtrag;
        public bool m_bDrawRaster;
        public bool m_bMitRaster;
        public double m_dTextHoehe;
        public aldenorGridNet m_clGridNet;
        public StreamWriter m_clWriterREB22;
        public StreamWriter m_clWriterREB22ResultListe;

        public CL_melbeVik_Parameter_Massen()
        {
            this.m_clGridNet = new aldenorGridNet();
            this.m_dTextHoehe = 2.0;
            this.m_bMitRaster = true;
            this.m_bDrawAufAbtrag = false;
            this.m_bDrawRaster = true;
            this.m_bCreateDG3 = true;
            this.m_bCreateREB22 = false;
            this.m_clWriterREB22 = null;
            this.m_clWriterREB22ResultListe = null;
        }

        /// <summary>
        /// The grid is cloned, but both StreamWriter references are shared, so the copy writes to
        /// the same open files as the original.
        /// </summary>
        public CL_melbeVik_Parameter_Massen Clone()
        {
            return new CL_melbeVik_Parameter_Massen { m_clGridNet = this.m_clGridNet.Clone(), m_dTextHoehe = this.m_dTextHoehe, m_bMitRaster = this.m_bMitRaster, m_bDrawAufAbtrag = this.m_bDrawAufAbtrag, m_bDrawRaster = this.m_bDrawRaster, m_bCreateDG3 = this.m_bCreateDG3, m_bCreateREB22 = this.m_bCreateREB22, m_clWriterREB22 = this.m_clWriterREB22, m_clWriterREB22ResultListe = this.m_clWriterREB22ResultListe };
        }

        /// <summary>
        /// Grid over the combined extents of both models, with 25-unit steps and no rotation.
        /// Corner Z is 0. ElementeErmitteln is called last, after corners, steps and rotation are
        /// set.
        /// </summary>
        public void DefineDefaultGrid(CL_melbeVik clDgm1, CL_melbeVik clDgm2)
        {
            this.m_clGridNet.Set_PointUL(Math.Min(clDgm1.R_min, clDgm2.R_min), Math.Min(clDgm1.H_min, clDgm2.H_min), 0.0);
            this.m_clGridNet.Set_PointOR(Math.Max(clDgm1.R_max, clDgm2.R_max), Math.Max(clDgm1.H_max, clDgm2.H_max), 0.0);
            this.m_clGridNet.Step_RX = 25.0;
            this.m_clGridNet.Step_HY = 25.0;
            this.m_clGridNet.Rotation = 0.0;
            this.m_clGridNet.ElementeErmitteln();
        }

        /// <summary>
        /// Grid over one model's extents with the given step widths and no rotation.
        /// </summary>
        public void DefineDefaultGrid(CL_melbeVik clDgm, double dStepRX, double dStepHY)
        {
            this.m_clGridNet.Set_PointUL(clDgm.R_min, clDgm.H_min, 0.0);
            this.m_clGridNet.Set_PointOR(clDgm.R_max, clDgm.H_max, 0.0);
            this.m_clGridNet.Step_RX = dStepRX;
            this.m_clGridNet.Step_HY = dStepHY;
            this.m_clGridNet.Rotation = 0.0;
            this.m_clGridNet.ElementeErmitteln();
        }

        /// <summary>
        /// Like the two-model overload above, but with caller-given step widths.
        /// </summary>
        public void DefineDefaultGrid(CL_melbeVik clDgm1, CL_melbeVik clDgm2, double dStepRX, double dStepHY)
        {
            this.m_clGridNet.Set_PointUL(Math.Min(clDgm1.R_min, clDgm2.R_min), Math.Min(clDgm1.H_min, clDgm2.H_min), 0.0);
            this.m_clGridNet.Set_PointOR(Math.Max(clDgm1.R_max, clDgm2.R_max), Math.Max(clDgm1.H_max, clDgm2.H_max), 0.0);
            this.m_clGridNet.Step_RX = dStepRX;
            this.m_clGridNet.Step_HY = dStepHY;
            this.m_clGridNet.Rotation = 0.0;
            this.m_clGridNet.ElementeErmitteln();
        }

        /// <summary>
        /// Uses only X and Y of the given corners; Z is set to 0 and rotation to 0.
        /// </summary>
        public void DefineGrid(Point3D clPointUL, Point3D clPointOR, double dStepRX, double dStepHY)
        {
            this.m_clGridNet.Set_PointUL(clPointUL.X, clPointUL.Y, 0.0);
            this.m_clGridNet.Set_PointOR(clPointOR.X, clPointOR.Y, 0.0);
            this.m_clGridNet.Step_RX = dStepRX;
            this.m_clGridNet.Step_HY = dStepHY;
            this.m_clGridNet.Rotation = 0.0;
            this.m_clGridNet.ElementeErmitteln();
        }
    }

    /// <summary>
    /// Options for water-flow runs: grid, text height, arrows and their scale, colour number,
    /// display switches and a capture radius of 10 by default.
    /// </summary>
    public class CL_melbeVik_Parameter_Wasser
    {
        public bool m_bDoArea;
        public bool m_bMarkSumPoints;
        public bool m_bMitPfeilen;
        public bool m_bMitRaster;
        public bool m_bShowVerlauf;
        public double m_dFangradius;
        public double m_dScalePfeilen;
        public double m_dTextHoehe;
        public int m_nColor;
        public aldenorGridNet m_clGridNet;

        public CL_melbeVik_Parameter_Wasser()
        {
            this.m_clGridNet = new aldenorGridNet();
            this.m_dTextHoehe = 2.0;
            this.m_bMitRaster = true;
            this.m_bMitPfeilen = true;
            this.m_dScalePfeilen = 1.0;
            this.m_nColor = 5;
            this.m_bShowVerlauf = true;
            this.m_bDoArea = true;
            this.m_bMarkSumPoints = true;
            this.m_dFangradius = 10.0;
        }

        /// <summary>
        /// Copies every option and clones the grid, so changing the copy's grid does not alter the
        /// original.
        /// </summary>
        public CL_melbeVik_Parameter_Wasser Clone()
        {
            return new CL_melbeVik_Parameter_Wasser { m_clGridNet = this.m_clGridNet.Clone(), m_dTextHoehe = this.m_dTextHoehe, m_bMitRaster = this.m_bMitRaster, m_bMitPfeilen = this.m_bMitPfeilen, m_dScalePfeilen = this.m_dScalePfeilen, m_nColor = this.m_nColor, m_bShowVerlauf = this.m_bShowVerlauf, m_bDoArea = this.m_bDoArea, m_bMarkSumPoints = this.m_bMarkSumPoints, m_dFangradius = this.m_dFangradius };
        }
    }

    /// <summary>
    /// Result record for a target point: its coordinates, a count, an area sum and a used flag. All
    /// of these start empty or zero.
    /// </summary>
    public class CL_melbeVik_ZielPunktWasser
    {
        public bool bUsed;
        public double dFlaeche;
        public int nCount;
        public Point3D clKoord;

        public CL_melbeVik_ZielPunktWasser()
        {
            this.clKoord = new Point3D();
            this.nCount = 0;
            this.dFlaeche = 0.0;
            this.bUsed = false;
        }
    }
}
