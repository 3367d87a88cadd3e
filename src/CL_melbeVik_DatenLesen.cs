/*
 * Lets the user pick point, coordinate and related data files, then reads a whitespace, tab or
 * semicolon delimited point file into m_clPunkte, along with optional polygon files that share its
 * base name. The chosen path is kept in FileName_Pkt or m_csPktPathName, depending on which dialog
 * ran. ExistRndBrkFiles derives the companion file flags from the current paths, and the LoadData
 * variants use those flags to decide what else to read. Points are read first; then
 * m_clPunkte.SortPktNr must run, because LesePolygon resolves each point number through
 * IndexNrSorted, and PurgeSortPktNr follows on every exit after sorting. RemoveFiles deletes
 * companion files selected by a bit mask, and CreateKooDatei writes the points marked for use back
 * out as text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using aldenor;

#pragma warning disable 1591

namespace aldenor.DGM
{
    /// <summary>
    /// Description d'un MNT
    /// </summary>
    public partial class CL_melbeVik
    {
        #region Inline Methoden

        /// <summary>
        /// Querydialog für den Punktnamen der Ausgabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryDateinameForOutput(string csDlgTitle, string csStdFilePath)
        {
            // CheckFileExists is false so the user may type a name that does not exist yet.
            // Extension and filter come from the same IDS_EXT_31000/31001 resources as
            // QueryDateinameForInput, so both dialogs offer the same file type.
            SaveFileDialog SaveDlg = new SaveFileDialog();
            SaveDlg.Title = csDlgTitle;
            SaveDlg.CheckFileExists = false;
            SaveDlg.AddExtension = true;
            SaveDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31000;
            SaveDlg.Filter = Properties.melbeVikRes.IDS_EXT_31001;
            SaveDlg.InitialDirectory = csStdFilePath;
            // Pre-fills the name from m_csPktPathName, but the selection is stored in
            // FileName_Pkt, not back into m_csPktPathName.
            SaveDlg.FileName = m_csPktPathName;

            // On Cancel or close, FileName_Pkt keeps its previous value and the caller gets false.
            if (SaveDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            FileName_Pkt = SaveDlg.FileName;
            return true;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryDateinameForInput(string csDlgTitle, string csStdFilePath)
        {
            // Pre-filled with FileName_Dg1, but the selection is written to FileName_Pkt.
            // QueryAndLoad calls this first and continues to LoadKomplett only when it returns
            // true.
            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31000;
            OpenDlg.Filter = Properties.melbeVikRes.IDS_EXT_31001;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = FileName_Dg1;

            // Cancel leaves FileName_Pkt untouched, so a later load sees the earlier selection.
            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            FileName_Pkt = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryDateinameForInput_DG3(string csDlgTitle, string csStdFilePath)
        {
            // Same pattern as QueryDateinameForInput, with the IDS_EXT_31025/31026 extension and
            // filter and FileName_Dg3 as the proposed name. QueryAndLoad_DG3 relies on this before
            // calling LoadKomplett_DG3.
            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31025;
            OpenDlg.Filter = Properties.melbeVikRes.IDS_EXT_31026;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = FileName_Dg3;

            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // The result goes to FileName_Pkt, just as in the other input dialogs, not to
            // FileName_Dg3.
            FileName_Pkt = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryDateinameForInput_Dg4x(string csDlgTitle, string csStdFilePath)
        {
            // Same pattern with IDS_EXT_31027/31028 and FileName_Dg4x as the proposed name; the
            // chosen path again ends up in FileName_Pkt.
            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31027;
            OpenDlg.Filter = Properties.melbeVikRes.IDS_EXT_31028;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = FileName_Dg4x;

            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            FileName_Pkt = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Für den Viewer
        /// </summary>
        /// <param name="csTitel">Dialog.Titel</param>
        /// <param name="csStdFilePath">Pfad</param>
        /// <param name="csCmdName">Name des Commands</param>
        /// <param name="bOpenErrDatei">Errordatei öffnen oder nicht</param>
        /// <param name="PkteImWCS">Punkte ausgeben im WCS oder im aktuellen Balken</param>
        /// <returns></returns>
        public bool QueryAndLoad(string csTitel, string csStdFilePath, string csCmdName, bool bOpenErrDatei,
            bool PkteImWCS)
        {
            // Cancelling the dialog returns false before any error file is opened, so nothing
            // needs closing on that path.
            if (QueryDateinameForInput(csTitel, csStdFilePath))
            {
                if (bOpenErrDatei)
                {
                    // The error file is opened before loading so it exists during LoadKomplett. On
                    // success it is left open here, so the caller must close it with
                    // CloseErrorDatei.
                    OpenErrorDateiForAppend(csCmdName);
                }

                // LoadKomplett receives PkteImWCS unchanged; its result alone decides success once
                // a file was chosen.
                if (LoadKomplett(PkteImWCS))
                {
                    return true;
                }

                // The error file is closed here only when loading failed, and only if this method
                // opened it.
                if (bOpenErrDatei)
                {
                    CloseErrorDatei(csCmdName);
                }
            }

            return false;
        }

        /// <summary>
        /// Für den Viewer
        /// </summary>
        /// <param name="csTitel">Dialog.Titel</param>
        /// <param name="csStdFilePath">Pfad</param>
        /// <param name="csCmdName">Name des Commands</param>
        /// <param name="bOpenErrDatei">Errordatei öffnen oder nicht</param>
        /// <param name="PkteImWCS">Punkte ausgeben im WCS oder im aktuellen Balken</param>
        /// <returns></returns>
        public bool QueryAndLoad_DG3(string csTitel, string csStdFilePath, string csCmdName, bool bOpenErrDatei,
            bool PkteImWCS)
        {
            // Identical flow to QueryAndLoad, but it uses the DG3 dialog and LoadKomplett_DG3. The
            // same open-on-entry, close-only-on-failure handling of the error file applies.
            if (QueryDateinameForInput_DG3(csTitel, csStdFilePath))
            {
                if (bOpenErrDatei)
                {
                    OpenErrorDateiForAppend(csCmdName);
                }

                if (LoadKomplett_DG3(PkteImWCS))
                {
                    return true;
                }

                if (bOpenErrDatei)
                {
                    CloseErrorDatei(csCmdName);
                }
            }

            return false;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryKooDateinameForInput(string csDlgTitle, string csStdFilePath)
        {
            // Unlike the FileName_Pkt dialogs, this one writes the selection straight into
            // m_csPktPathName. That is the path PunkteLesen, MatBksLesen and ExistRndBrkFiles
            // derive their file names from.
            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31007;
            OpenDlg.Filter = Properties.melbeVikRes.IDS_EXT_31012;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = m_csPktPathName;

            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // Updating m_csPktPathName here changes which FileExt_ucs file ExistRndBrkFiles and
            // MatBksLesen look for.
            m_csPktPathName = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <param name="csFilename">Rückgabe des gewählten Dateinamens.</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryKooDateinameForInput(string csDlgTitle, string csStdFilePath, out string csFilename)
        {
            // Initialized first so that a cancelled dialog hands back an empty string. This
            // overload never modifies m_csPktPathName.
            csFilename = string.Empty;

            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31007;
            OpenDlg.Filter = Properties.melbeVikRes.IDS_EXT_31012;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = m_csPktPathName;

            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // Only the out parameter receives the choice; class state is unchanged, so the caller
            // decides where to store it.
            csFilename = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Allgemeiner Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <param name="csFilter">Gültige Ext-Spec (Bsp: "Data files (*.koo;*.dg1;*.dg3)|*.koo; *.dg1;*.dg3|All files
        /// (*.*)|*.*"</param>
        /// <param name="csDefaultExt">Default-Extension, falls nicht anders angegeben</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryKooDateinameForInput(string csDlgTitle, string csStdFilePath, string csFilter,
            string csDefaultExt)
        {
            // Filter must use the OpenFileDialog "description|pattern" pairs shown in the
            // parameter doc; a malformed string makes the Filter setter throw ArgumentException
            // before the dialog appears.
            OpenFileDialog OpenDlg = new OpenFileDialog();
            OpenDlg.Title = csDlgTitle;
            OpenDlg.Multiselect = false;
            OpenDlg.AddExtension = true;
            OpenDlg.DefaultExt = csDefaultExt;
            OpenDlg.Filter = csFilter;
            OpenDlg.InitialDirectory = csStdFilePath;
            OpenDlg.FileName = m_csPktPathName;

            if (OpenDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // As with the resource-based overload, the chosen file becomes the new
            // m_csPktPathName.
            m_csPktPathName = OpenDlg.FileName;
            return true;
        }

        /// <summary>
        /// Querydialog für den Punktnamen der Eingabedatei.
        /// </summary>
        /// <param name="csDlgTitle">Dialogtitel</param>
        /// <param name="csStdFilePath">Standard-Ordnername\Dateiname.Ext</param>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool QueryKooDateinameForOutput(string csDlgTitle, string csStdFilePath)
        {
            // Save variant of the coordinate dialog with the same IDS_EXT_31007/31012 resources. A
            // name that does not exist yet is accepted, and the choice replaces m_csPktPathName.
            SaveFileDialog SaveDlg = new SaveFileDialog();
            SaveDlg.Title = csDlgTitle;
            SaveDlg.CheckFileExists = false;
            SaveDlg.AddExtension = true;
            SaveDlg.DefaultExt = Properties.melbeVikRes.IDS_EXT_31007;
            SaveDlg.Filter = Properties.melbeVikRes.IDS_EXT_31012;
            SaveDlg.InitialDirectory = csStdFilePath;
            SaveDlg.FileName = m_csPktPathName;

            if (SaveDlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            m_csPktPathName = SaveDlg.FileName;
            return true;
        }

        #endregion Inline Methoden

        #region File Dialog

        /// <summary>
        /// Check, ob die Dateien BRK- und RND- existieren.
        /// <para> Der Pfad- Dateiname wurde beim Einlesen der Punkte in m_csPktPathName gepuffert!</para>
        /// </summary>
        public void ExistRndBrkFiles()
        {
            // Must run after the file names and m_csPktPathName are set and before any LoadData
            // variant, because those methods read the three flags set here.
            string tmp = "";

            #region Check Bruchkanten-/Aussenrand-Files

            // Presence of each file alone sets the flag, so an existing but empty file still turns
            // on polygon reading. An empty Rnd file later ends in error 34061 from
            // LeseRandPolygone.
            m_bMit_Bruchkanten = File.Exists(FileName_Brk);
            m_bMit_Aussenrand = File.Exists(FileName_Rnd);

            #endregion Check Bruchkanten-/Aussenrand-Files

            // When m_bNurImWCS is set, the FileExt_ucs file is ignored even if it exists, so
            // MatBksLesen is never called by the loaders.
            if (m_bNurImWCS)
            {
                m_bImBksTrianguliert = false;
            }
            else
            {
                // Path.ChangeExtension keeps folder and base name and swaps only the last
                // extension; for d:\p\site.a.koo only ".koo" is replaced. A null m_csPktPathName
                // yields null, and File.Exists(null) is false.
                tmp = Path.ChangeExtension(m_csPktPathName, Properties.melbeVikRes.FileExt_ucs);

                // Setting m_bImBksTrianguliert true makes every LoadData variant call MatBksLesen
                // first, which then reports a fatal error if the file has vanished in the
                // meantime.
                if (File.Exists(tmp))
                {
                    m_bImBksTrianguliert = true;
                }
                else
                {
                    m_bImBksTrianguliert = false;
                }
            }
        }

        #endregion File Dialog

        #region Delete Files

        /// <summary>
        /// Löscht die Data-Files eines aldenor-Messtisch-Bildersatzes mit dem gegebenen vollständigen Pfad-Dateinamen.
        /// </summary>
        /// <param name="csFilename">Pfad- Dateiname des aldenor-Messtisch-Projektes</param>
        /// <param name="nWhichFiles">Oder-Verknüpfung aller zu löschenden Dateien werden IN DGMLIB_UD.H - Konstanten
        /// angegeben</param>
        public void RemoveFiles(string csFilename, int nWhichFiles)
        {
            // Each bit of nWhichFiles selects one sibling of csFilename, obtained by replacing its
            // extension: 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 and 1024 are tested, and other bits
            // are ignored. Example: 1|4|16 = 21 removes the FileExt_koo, FileExt_brk and
            // FileExt_rnd siblings. Missing files are skipped silently, while an exception from
            // File.Delete propagates and leaves the earlier deletions in place.
            string csFile;

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.KOO - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 1) == 1)
            {
                // Path.ChangeExtension replaces only the last extension of csFilename, so any
                // extension on the passed name works as the base.
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_koo);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.KOB - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 2) == 2)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_koob);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.BRK - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 4) == 4)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_brk);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.BRB - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 8) == 8)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_brkb);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.RND - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 16) == 16)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_rnd);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.RNB - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 32) == 32)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_rndb);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.UCS - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 1024) == 1024)
            {
                // Bit 1024 is tested here, before 64 to 512; order only matters when a delete
                // throws part way through.
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_ucs);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.DG0 - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 64) == 64)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_dg0);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.DG1 - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 128) == 128)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_dg1);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.DG2 - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 256) == 256)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_dg2);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*	.DG3 - File							*/
            /*++++++++++++++++++++++++++++++++++++++++++*/

            if ((nWhichFiles & 512) == 512)
            {
                csFile = Path.ChangeExtension(csFilename, Properties.melbeVikRes.FileExt_dg3);

                if (File.Exists(csFile))
                {
                    File.Delete(csFile);
                }
            }
        }

        /// <summary>
        /// Liest alle Daten (Punkte/Polygone) ohne Prüfung auf identische Punkte und ohne Polygontests ein.
        /// </summary>
        /// <returns></returns>
        internal bool LoadDataUnModified()
        {
            #region Load Base Triangles

            // Reads everything without CheckIdentPkt, without DelDoppeltePunkte and with polygon
            // intersection tests off (false passed below). It is the raw counterpart of LoadData.
            if (m_bImBksTrianguliert)
            {
                // The FileExt_ucs data is loaded before the points, and a failure stops the load
                // before any point is read.
                if (!MatBksLesen())
                {
                    return false;
                }
            }

            #endregion Load Base Triangles

            // PunkteLesen appends to m_clPunkte, and the extents, m_BasePoint and per-point
            // transforms all come from it.
            if (!PunkteLesen())
            {
                return false;
            }

            if (m_ErrorDatei != null)
            {
                // Logs the point count through the IDS_DGMLIB_34001 format; only this variant adds
                // an empty line after it.
                m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34001, m_clPunkte.Count);
                m_ErrorDatei.WriteLine();
            }

            #region Check unbestimmte Höhen

            // This method never calls CheckIdentPkt, so the flag reflects whatever m_lAnzPktIdent
            // the point collection already holds.
            m_bKOO_modified = m_clPunkte.m_lAnzPktIdent > 0;

            if (m_bKOO_modified && ErrorDateiOpen)
            {
                ErrInfo_IdentPunkte();
            }

            #endregion Check unbestimmte Höhen

            #region Aussen und Bruchkanten einlesen

            // Sorting is needed only when polygons are read, because LesePolygon looks up point
            // numbers through IndexNrSorted on the sorted order.
            if ((m_bMit_Bruchkanten) || (m_bMit_Aussenrand))
            {
                if (!m_clPunkte.SortPktNr())
                {
                    // The sort structure is purged on every exit after SortPktNr, including this
                    // failure path.
                    m_clPunkte.PurgeSortPktNr();

                    if (m_ErrorDatei != null)
                    {
                        m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                    }

                    return false;
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Randpolygon einlesen            */
                /* Allfällige Innenpolygone             */
                /*      Checks und Kommentar            */
                /*++++++++++++++++++++++++++++++++++++++*/

                if (m_bMit_Aussenrand)
                {
                    // false turns off TestePolyKantenVSallRndBrk and PolygonAufspalten for each
                    // inner polygon.
                    if (!LeseRandPolygone(false))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Bruchkantendatei                */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Bruchkanten)
                {
                    // Read after the Rnd file, so in m_clBrks the inner polygons come before the
                    // Bruchkanten polygons.
                    if (!LeseBruchkanten(false))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                // Released only after both polygon files have been read, since both need the
                // sorted lookup.
                m_clPunkte.PurgeSortPktNr();
            }

            #endregion Aussen und Bruchkanten einlesen

            return true;
        }

        /// <summary>
        /// Liest die Daten ein (Punkte/Polygone) DREIDL for OpenGL
        /// </summary>
        /// <returns>True wenn alles OK war, sonst False.</returns>
        public bool LoadData()
        {
            #region Load Base Triangles

            // Full load: like LoadDataUnModified, plus an identical-point check, polygon
            // intersection tests and duplicate removal at the end.
            if (m_bImBksTrianguliert)
            {
                if (!MatBksLesen())
                {
                    return false;
                }
            }

            #endregion Load Base Triangles

            if (!PunkteLesen())
            {
                return false;
            }

            if (m_ErrorDatei != null)
            {
                m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34001, m_clPunkte.Count);
            }

            #region Check unbestimmte Höhen

            // CheckIdentPkt with the application's m_dPktFangRadius must succeed; on failure the
            // load stops before m_bKOO_modified is updated and before any polygon is read.
            if (!m_clPunkte.CheckIdentPkt(m_clApp.m_dPktFangRadius))
            {
                return false;
            }

            // Set when the check counted identical points; ErrInfo_IdentPunkte then writes details
            // only if an error file is open.
            m_bKOO_modified = m_clPunkte.m_lAnzPktIdent > 0;

            if (m_bKOO_modified && ErrorDateiOpen)
            {
                ErrInfo_IdentPunkte();
            }

            #endregion Check unbestimmte Höhen

            #region Aussen und Bruchkanten einlesen

            if ((m_bMit_Bruchkanten) || (m_bMit_Aussenrand))
            {
                if (!m_clPunkte.SortPktNr())
                {
                    m_clPunkte.PurgeSortPktNr();

                    if (m_ErrorDatei != null)
                    {
                        m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                    }

                    return false;
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Randpolygon einlesen            */
                /* Allfällige Innenpolygone             */
                /*      Checks und Kommentar            */
                /*++++++++++++++++++++++++++++++++++++++*/

                if (m_bMit_Aussenrand)
                {
                    // true enables the intersection test, so an inner polygon reported as crossing
                    // (-1) is split through PolygonAufspalten.
                    if (!LeseRandPolygone(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Bruchkantendatei                */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Bruchkanten)
                {
                    // With true, each Bruchkanten polygon is tested against everything already in
                    // m_clBrks, including the inner polygons just read.
                    if (!LeseBruchkanten(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                m_clPunkte.PurgeSortPktNr();
            }

            #endregion Aussen und Bruchkanten einlesen

            // DelDoppeltePunkte runs after polygons are attached. The |= lets its result only add
            // to the modified flag, never clear a true set above.
            m_bKOO_modified |= m_clPunkte.DelDoppeltePunkte();
            return true;
        }

        /// <summary>
        /// Liest die DGM - Datei ein und prepariert die Daten für die Weiterverarbeitung wie folgt:
        /// <para>(1) Entfernt doppelte Punkte</para>
        /// <para>(2) Erstellt die Base-Triangles</para>
        /// </summary>
        /// <returns></returns>
        public bool LoadAndPrepareData()
        {
            // PrepareData only runs when LoadData succeeded, so it always sees a complete point
            // and polygon set.
            if (!LoadData())
            {
                return false;
            }

            #region Load Base Triangles

            // The conditional simply returns PrepareData's own result.
            return PrepareData() ? true : false;

            #endregion Load Base Triangles
        }

        /// <summary>
        /// Liest die Daten (Punkte/Polygone) DREIDL for OpenGL (speziell für Matrix-Generierung)
        /// </summary>
        /// <returns></returns>
        public bool LoadDataRaster()
        {
            #region Load Base Triangles

            // Same as LoadData without CheckIdentPkt and without DelDoppeltePunkte, but with
            // polygon intersection tests on.
            if (m_bImBksTrianguliert)
            {
                if (!MatBksLesen())
                {
                    return false;
                }
            }

            #endregion Load Base Triangles

            if (!PunkteLesen())
            {
                return false;
            }

            if (m_ErrorDatei != null)
            {
                m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34001, m_clPunkte.Count);
            }

            #region Aussen und Bruchkanten einlesen

            if ((m_bMit_Bruchkanten) || (m_bMit_Aussenrand))
            {
                if (!m_clPunkte.SortPktNr())
                {
                    m_clPunkte.PurgeSortPktNr();

                    if (m_ErrorDatei != null)
                    {
                        m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                    }

                    return false;
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Randpolygon einlesen            */
                /* Allfällige Innenpolygone             */
                /*      Checks und Kommentar            */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Aussenrand)
                {
                    if (!LeseRandPolygone(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Bruchkantendatei                */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Bruchkanten)
                {
                    if (!LeseBruchkanten(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return false;
                    }
                }

                m_clPunkte.PurgeSortPktNr();
            }

            #endregion Aussen und Bruchkanten einlesen

            return true;
        }

        /// <summary>
        /// Methode dient speziell dem Lesen von DGM-Daten an den Kachelrändern mit Interpolation zum ersten integeren
        /// Raster
        /// <para>- Basis bildet der Punkt am anderen Rand der Kachel</para>
        /// <para>- Fehleinträge = -1</para>
        /// <para>- Ergebnis ist eine Matrix</para>
        /// </summary>
        /// <param name="clPktUl">Obere linker Endpunkt</param>
        /// <param name="clPktOr">Unterer rechter Endpunkt</param>
        /// <param name="dStepR">Kachelgrösse in Rechts-Richtung (X)</param>
        /// <param name="dStepH">Kachelgrösse in Hoch-Richtung (Y)</param>
        /// <param name="iAnzZeilen">Anzahl Zeilen der Rückgabe-Matrix</param>
        /// <param name="jAnzSpalten">Anzahl Spalten der Rückgabe-Matrix</param>
        /// <returns>Pointer auf die Point-Matrix</returns>
        public int[,] LoadDataRaster(aldenor.GEO.Point3D clPktUl, aldenor.GEO.Point3D clPktOr, double dStepR, double dStepH,
            out int iAnzZeilen, out int jAnzSpalten)
        {
            // Reads the point file into m_clPunkte and also builds a grid of point indices between
            // clPktUl and clPktOr. Cells without a point hold -1. Its delimiter set lacks the
            // comma that PunkteLesen also splits on.
            string cs_Line = "";
            string cs_Dlm = " \t;";
            char[] ac_dlm = cs_Dlm.ToCharArray();
            string[] cs_tmp;
            int lID = 0;

            iAnzZeilen = 0;
            jAnzSpalten = 0;

            #region Load Base Triangles

            if (m_bImBksTrianguliert)
            {
                if (!MatBksLesen())
                {
                    return null;
                }
            }

            #endregion Load Base Triangles

            // The grid origin becomes m_BasePoint, whereas PunkteLesen uses the minimum X/Y. No
            // RoundKoord or TransPktToUcs is applied here, so coordinates stay as read.
            m_BasePoint.X = clPktUl.X;
            m_BasePoint.Y = clPktUl.Y;

            // Example: Ul.X = 1000, Or.X = 1010, dStepR = 2.5 gives (10 / 2.5) + 1 = 5 columns,
            // indices 0 to 4. Rows follow the same rule with Y and dStepH. If Or lies more than
            // one step below Ul, the size is negative and new int[,] throws OverflowException.
            jAnzSpalten = (int)((clPktOr.X - clPktUl.X) / dStepR) + 1;
            iAnzZeilen = (int)((clPktOr.Y - clPktUl.Y) / dStepH) + 1;

            int[,] iaMat = new int[iAnzZeilen, jAnzSpalten];

            if (iaMat == null)
            {
                return null;
            }

            #region Punkte einlesen

            // Clears m_clPunkte first, unlike PunkteLesen, which appends; the file name base is
            // refreshed from m_csPktPathName.
            m_clPunkte.Clear();
            m_csBaseName = Path.GetFileNameWithoutExtension(m_csPktPathName);

            /*++++++++++++++++++++++++++++++++++++++*/
            /*      Definition des Input-Streams    */
            /*++++++++++++++++++++++++++++++++++++++*/

            StreamReader InFile_Pkt = new StreamReader(m_csPktPathName);

            if (InFile_Pkt == null)
            {
                return null;
            }

            // Every cell starts at -1 so that cells no point falls into are recognizable
            // afterwards.
            for (var i = 0; i < iAnzZeilen; i++)
            {
                for (var j = 0; j < jAnzSpalten; j++)
                {
                    iaMat[i, j] = -1;
                }
            }

            while (InFile_Pkt.Peek() > -1)
            {
                CL_melbeVik_Punkt clNewPkt = new CL_melbeVik_Punkt();

                try
                {
                    // The first split uses RemoveEmptyEntries and count 2 to give point number and
                    // rest; for "P12  1000.5 2000.25 415.0" that is "P12", X 1000.5, Y 2000.25, Z
                    // 415.0. A blank line leaves the array empty and aborts the whole read through
                    // the catch below.
                    cs_Line = InFile_Pkt.ReadLine();

                    /*++++++++++++++++++++++++++++++++++++++++++++++++++*/
                    /*      2X einlesen, 0 = PuktNr - 1 = Rest          */
                    /*++++++++++++++++++++++++++++++++++++++++++++++++++*/

                    cs_tmp = cs_Line.Split(ac_dlm, 2, StringSplitOptions.RemoveEmptyEntries);
                    clNewPkt.m_csPunktNr = cs_tmp[0].Trim();

                    cs_Line = cs_tmp[1].Trim();
                    // Later splits keep empty entries, and Trim absorbs extra spaces. A space
                    // followed by ';' before a value leaves an empty field, which Double.Parse
                    // rejects.
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.X = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    cs_Line = cs_tmp[1].Trim();
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.Y = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    cs_Line = cs_tmp[1].Trim();
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.Z = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    // With m_bMit_Attributen a fifth value is required; a line with only four
                    // values fails on cs_tmp[1] and aborts the read.
                    if (m_bMit_Attributen)
                    {
                        cs_Line = cs_tmp[1].Trim();
                        cs_tmp = cs_Line.Split(ac_dlm, 2);
                        clNewPkt.m_dAttribut = Convert.ToDouble(cs_tmp[0], m_clApp.m_IO_CultureInfo);
                    }

                    clNewPkt.m_bBeruecksichtigen = true;
                    // IDs are 1-based in file order and restart with each call.
                    clNewPkt.m_lID = ++lID;

                    m_clPunkte.Add(clNewPkt);
                }
                catch
                {
                    // Any malformed line logs warning 34047 with the text, closes the file and
                    // returns null; points added before it remain in m_clPunkte.
                    ErrorMessage(34047, Properties.melbeVikRes.IDS_DGMLIB_34047, DGM_ErrorLevel.DGM_WARNING, cs_Line);
                    InFile_Pkt.Close();
                    return null;
                }

                // Cast to int truncates toward zero. Example: X = 1004.9, Ul.X = 1000, dStepR =
                // 2.5 gives 1.96, so column 1. A point up to one step left of or below Ul also
                // truncates to 0 and lands in the first column or row.
                int jCols = (int) ((clNewPkt.m_dKoord.X - clPktUl.X) / dStepR);
                int iLins = (int) ((clNewPkt.m_dKoord.Y - clPktUl.Y) / dStepH);

                // Points outside the grid are still added to m_clPunkte and the extents; only the
                // grid entry is skipped.
                if (iLins >= 0 && iLins < iAnzZeilen && jCols >= 0 && jCols < jAnzSpalten)
                {
                    // Stores the point's index in m_clPunkte; a later point falling into the same
                    // cell overwrites the earlier one.
                    iaMat[iLins, jCols] = m_clPunkte.Count - 1;
                }

                // The first point seeds all six extents so Math.Min/Max start from real data and
                // not from stale values.
                if (m_clPunkte.Count == 1)
                {
                    R_min = clNewPkt.m_dKoord.X;
                    R_max = clNewPkt.m_dKoord.X;
                    H_min = clNewPkt.m_dKoord.Y;
                    H_max = clNewPkt.m_dKoord.Y;
                    Z_min = clNewPkt.m_dKoord.Z;
                    Z_max = clNewPkt.m_dKoord.Z;
                }
                else
                {
                    R_min = Math.Min(R_min, clNewPkt.m_dKoord.X);
                    R_max = Math.Max(R_max, clNewPkt.m_dKoord.X);
                    H_min = Math.Min(H_min, clNewPkt.m_dKoord.Y);
                    H_max = Math.Max(H_max, clNewPkt.m_dKoord.Y);
                    Z_min = Math.Min(Z_min, clNewPkt.m_dKoord.Z);
                    Z_max = Math.Max(Z_max, clNewPkt.m_dKoord.Z);
                }
            } // Ende EOF

            InFile_Pkt.Close();

            #endregion Punkte einlesen

            #region check Doppelpunkte

            // Logs the count; no identical or duplicate point check runs in this variant.
            if (m_ErrorDatei != null)
            {
                m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34001, m_clPunkte.Count);
            }

            #endregion check Doppelpunkte

            #region Aussen und Bruchkanten einlesen

            if ((m_bMit_Bruchkanten) || (m_bMit_Aussenrand))
            {
                // Same sort, read and purge sequence as the other loaders, but each failure
                // returns null instead of false and discards the grid.
                if (!m_clPunkte.SortPktNr())
                {
                    m_clPunkte.PurgeSortPktNr();

                    if (m_ErrorDatei != null)
                    {
                        m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                    }

                    return null;
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Randpolygon einlesen            */
                /* Allfällige Innenpolygone             */
                /*      Checks und Kommentar            */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Aussenrand)
                {
                    if (!LeseRandPolygone(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return null;
                    }
                }

                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Bruchkantendatei                */
                /*++++++++++++++++++++++++++++++++++++++*/
                if (m_bMit_Bruchkanten)
                {
                    if (!LeseBruchkanten(true))
                    {
                        m_clPunkte.PurgeSortPktNr();
                        return null;
                    }
                }

                m_clPunkte.PurgeSortPktNr();
            }

            #endregion Aussen und Bruchkanten einlesen

            // The row count and column count were already handed out through iAnzZeilen and
            // jAnzSpalten.
            return iaMat;
        }

        /// <summary>
        /// Lädt die UCS-Datei der Triangulationsbasis.
        /// </summary>
        /// <returns>True = OK, False = Fehler.</returns>
        private bool MatBksLesen()
        {
            // The file name is m_csPktPathName with its extension replaced by FileExt_ucs; it is
            // not ExistRndBrkFiles' earlier result.
            string csUCS_Filename = Path.ChangeExtension(m_csPktPathName, Properties.melbeVikRes.FileExt_ucs);

            #region Check UCS file

            if (!File.Exists(csUCS_Filename))
            {
                // A missing file is a fatal error here, even though ExistRndBrkFiles found it; the
                // file may have been removed between the two calls.
                ErrorMessage(34036, Properties.melbeVikRes.IDS_DGMLIB_34036, DGM_ErrorLevel.DGM_FATAL_ERROR,
                    csUCS_Filename);
                return false;
            }

            // The success of the load is whatever m_clBks.Load returns for that path.
            return m_clBks.Load(csUCS_Filename);

            #endregion Check UCS file
        }

        /// <summary>
        /// Liest alle Punkte der Punkt - Datei ein.
        /// </summary>
        public bool PunkteLesen()
        {
            #region Declaration Local Variables

            string cs_Line = "";

            // Comma is a delimiter here, so no value may use a comma as decimal separator,
            // whatever m_IO_CultureInfo is.
            char[] ac_dlm =
            {
                ' ', '\t', ';', ','
            };

            string[] cs_tmp;
            int lID = 0;

            #endregion Declaration Local Variables

            // m_csBaseName is the file name of m_csPktPathName without folder and extension.
            m_csBaseName = Path.GetFileNameWithoutExtension(m_csPktPathName);

            /*++++++++++++++++++++++++++++++++++++++*/
            /*      Definition des Input-Streams    */
            /*++++++++++++++++++++++++++++++++++++++*/
            StreamReader InFile_Pkt = new StreamReader(m_csPktPathName);

            if (InFile_Pkt == null)
            {
                return false;
            }

            #region Punkte einlesen

            // Peek drives the loop, so a final line without a newline is still read.
            while (InFile_Pkt.Peek() > -1)
            {
                CL_melbeVik_Punkt clNewPkt = new CL_melbeVik_Punkt();

                try
                {
                    // Field parsing is the same as in the grid variant: point number, X, Y, Z and
                    // optionally the attribute. A blank line or a missing field throws into the
                    // catch and fails the read.
                    cs_Line = InFile_Pkt.ReadLine();

                    /*++++++++++++++++++++++++++++++++++++++*/
                    /*    2X einlesen 0 = PuktNr - 1 = Rest */
                    /*++++++++++++++++++++++++++++++++++++++*/
                    cs_tmp = cs_Line.Split(ac_dlm, 2, StringSplitOptions.RemoveEmptyEntries);
                    clNewPkt.m_csPunktNr = cs_tmp[0].Trim();

                    cs_Line = cs_tmp[1].Trim();
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.X = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    cs_Line = cs_tmp[1].Trim();
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.Y = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    cs_Line = cs_tmp[1].Trim();
                    cs_tmp = cs_Line.Split(ac_dlm, 2);
                    clNewPkt.m_dKoord.Z = Double.Parse(cs_tmp[0], m_clApp.m_IO_CultureInfo);

                    if (m_bMit_Attributen)
                    {
                        cs_Line = cs_tmp[1].Trim();
                        cs_tmp = cs_Line.Split(ac_dlm, 2);
                        clNewPkt.m_dAttribut = Convert.ToDouble(cs_tmp[0], m_clApp.m_IO_CultureInfo);
                    }

                    clNewPkt.m_bBeruecksichtigen = true;
                    // IDs run 1, 2, 3 in file order and restart at 1 for each call, even though
                    // points are appended to any already in m_clPunkte.
                    clNewPkt.m_lID = ++lID;

                    m_clPunkte.Add(clNewPkt);
                }
                catch
                {
                    // One bad line fails the whole read after logging it as warning 34047; points
                    // added before it stay in the collection.
                    ErrorMessage(34047, Properties.melbeVikRes.IDS_DGMLIB_34047, DGM_ErrorLevel.DGM_WARNING, cs_Line);
                    InFile_Pkt.Close();
                    return false;
                }

                // Extents are seeded only when the collection holds exactly one point, that is,
                // when it was empty before this read.
                if (m_clPunkte.Count == 1)
                {
                    R_min = clNewPkt.m_dKoord.X;
                    R_max = clNewPkt.m_dKoord.X;
                    H_min = clNewPkt.m_dKoord.Y;
                    H_max = clNewPkt.m_dKoord.Y;
                    Z_min = clNewPkt.m_dKoord.Z;
                    Z_max = clNewPkt.m_dKoord.Z;
                }
                else
                {
                    R_min = Math.Min(R_min, clNewPkt.m_dKoord.X);
                    R_max = Math.Max(R_max, clNewPkt.m_dKoord.X);
                    H_min = Math.Min(H_min, clNewPkt.m_dKoord.Y);
                    H_max = Math.Max(H_max, clNewPkt.m_dKoord.Y);
                    Z_min = Math.Min(Z_min, clNewPkt.m_dKoord.Z);
                    Z_max = Math.Max(Z_max, clNewPkt.m_dKoord.Z);
                }
            } // Ende EOF

            InFile_Pkt.Close();

            // m_BasePoint must be final before the loop below, which is why the per-point
            // transform runs only after the whole file is read. Example: points at X 1000 and
            // 1200, Y 500 and 450 give a base of (1000, 450).
            m_BasePoint.X = R_min;
            m_BasePoint.Y = H_min;

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*      Punkte im UCS berechnen             */
            /*++++++++++++++++++++++++++++++++++++++++++*/
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                // RoundKoord runs before TransPktToUcs for each index, covering every entry in
                // m_clPunkte and not only the points read in this call.
                RoundKoord(i);
                TransPktToUcs(i);
            }

            #endregion Punkte einlesen

            return true;
        }

        /// <summary>
        /// Lief ein Polygon ein (Randpolygon oder Innenpolygon). Es ist immer ein einfaches Polygon (d.h. nie
        /// Selbstüberschneidend)
        /// </summary>
        /// <param name="clReader">Fileobjekt</param>
        /// <param name="ePolyTyp">Aussenrand oder Bruchkante</param>
        /// <param name="bClose">True -> das Polygon muss geschlossen sein. (Wird mit dem ersten Punkt zusammengeschlossen)</param>
        /// <param name="nErr">Fehlerrückgabe: 0 = OK, 1 = Fehler, -1 = Polygon mit weniger als zwei Punkten verworfen
        /// (wird als unkritischer Abbruch behandelt)</param>
        /// <returns>Referenz auf eingelesnes Polygonobjekt</returns>
        internal CL_melbeVik_POLYGON LesePolygon(StreamReader clReader, E_melbeVik_Poly ePolyTyp, bool bClose, out int nErr)
        {
            #region Declaration Polygon & Local Variables

            // Reads point numbers line by line until a line starting with '*' follows at least one
            // point, or until end of file. Leading blank and '*' lines are skipped, and the
            // terminating '*' line is consumed, so the next call starts after it.
            CL_melbeVik_POLYGON clNewRand = new CL_melbeVik_POLYGON();
            // Starts at 1 so that every early null return reports a hard error; it becomes 0 or -1
            // only at the end.
            nErr = 1;

            #endregion Declaration Polygon & Local Variables

            #region Check Polygon

            if (clNewRand == null)
            {
                ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return null;
            }

            #endregion Check Polygon

            #region Declaration Local Variables

            string cs_Line, cs_Line_Left;
            int lIndex, lFirstIndex, lLastIndex;
            bool bIdentical;

            #endregion Declaration Local Variables

            #region first Init

            // The type decides which error is reported for an unknown point number and which
            // modified flag a matched point sets.
            clNewRand.m_eTyp = ePolyTyp;
            lIndex = -1;
            lFirstIndex = -1;
            lLastIndex = -1;

            #endregion first Init

            /*++++++++++++++++++++++++++++++++++++++*/
            /*      Schaufeln bis Polygon Ende       */
            /*++++++++++++++++++++++++++++++++++++++*/

            while (clReader.Peek() > -1)
            {
                cs_Line = clReader.ReadLine();
                cs_Line_Left = cs_Line.Trim();

                if (cs_Line_Left.Length == 0)
                {
                    continue;
                }

                // A '*' line before any point is skipped, so several separators in a row don't
                // produce empty polygons.
                if (cs_Line_Left[0] == '*')
                {
                    if (clNewRand.Count == 0)
                    {
                        continue;
                    }

                    break;
                }

                bIdentical = false;

                /*++++++++++++++++++++++++++++++++++++++*/
                /* Index auf Punktsammlung holen - den  */
                /* ersten / letzten Punkt immer speichern*/
                /*++++++++++++++++++++++++++++++++++++++*/
                lIndex = m_clPunkte.IndexNrSorted(cs_Line_Left, out bIdentical);

                // An unknown number is fatal: error 34055 for Bruchkanten, 34056 otherwise, then
                // null with nErr still 1. The reader stays positioned after that line.
                if (lIndex < 0)
                {
                    if (ePolyTyp == E_melbeVik_Poly.BRUCHKANTE)
                    {
                        ErrorMessage(34055, Properties.melbeVikRes.IDS_DGMLIB_34055, DGM_ErrorLevel.DGM_FATAL_ERROR,
                            cs_Line_Left);
                    }
                    else
                    {
                        ErrorMessage(34056, Properties.melbeVikRes.IDS_DGMLIB_34056, DGM_ErrorLevel.DGM_FATAL_ERROR,
                            cs_Line_Left);
                    }

                    return null;
                }

                // When IndexNrSorted reports bIdentical, the matching file flag m_bBRK_modified or
                // m_bRND_modified is set; the point is still used.
                if (bIdentical) //calculated twice point 
                {
                    if (ePolyTyp == E_melbeVik_Poly.BRUCHKANTE)
                    {
                        m_bBRK_modified = true;
                    }
                    else
                    {
                        m_bRND_modified = true;
                    }
                }

                // Only directly repeated indices are dropped: A, A, B gives A, B, but A, B, A
                // keeps all three.
                if (lLastIndex == lIndex)
                {
                    continue;
                }

                clNewRand.Add(lIndex);

                if (lFirstIndex == -1)
                {
                    lFirstIndex = lIndex;
                }

                lLastIndex = lIndex;
            } // End Lesen

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /*      Ist das Polygon bereits geschlossen?*/
            /*++++++++++++++++++++++++++++++++++++++++++*/
            if (lLastIndex == lFirstIndex)
            {
                clNewRand.m_bGeschlossen = true;
            }

            /*---------------------------------------*/
            /*      Polygon ordnungsgemäss übernehmen*/
            /*---------------------------------------*/
            if (clNewRand.Count > 1)
            {
                // With bClose the first index is appended when needed, so A, B, C becomes A, B, C,
                // A, and the polygon is then marked closed.
                if (bClose)
                {
                    if (clNewRand[0] != clNewRand[clNewRand.Count - 1])
                    {
                        clNewRand.Add(clNewRand[0]);
                    }

                    clNewRand.m_bGeschlossen = true;
                }

                // Extremwerte runs on every accepted polygon with the point collection it indexes
                // into.
                clNewRand.Extremwerte(m_clPunkte);

                nErr = 0;
            }
            else
                /*++++++++++++++++++++++++++++++++++++++*/
                /*      Polygon verwerfen               */
                /*++++++++++++++++++++++++++++++++++++++*/
            {
                // A one-point polygon triggers warning 34063 with that point's number; an empty
                // one at end of file is dropped silently. Both return null with nErr -1, which
                // callers treat as skippable.
                if (clNewRand.Count == 1)
                {
                    ErrorMessage(34063, Properties.melbeVikRes.IDS_DGMLIB_34063, DGM_ErrorLevel.DGM_WARNING,
                        m_clPunkte[clNewRand[0]].m_csPunktNr);
                }

                clNewRand = null;
                nErr = -1;
            }

            return clNewRand;
        }

        /// <summary>
        /// Liest den Randpolygon der Datei Datei m_csRnd_Filename ein unnd prüft, ob ein Innenpolygon existiert. Wird
        /// beim Einlesen eine ungültige Punktnummer erkannt, wird false zurückgegeben. Mögliche Probleme: (1) Eine
        /// Randdatei ist leer. (2) Ein Punkt iwrd per Punktnummer aufgerufen und ist gar nicht vorhanden.
        /// </summary>
        /// <param name="bMitTest">Wenn True, wird ein neuglesenes Polgyon auf überschneidung mit allen anderen getestet
        /// und gegebenenfalls aufgesplittet!</param>
        /// <returns>True = OK, False = Fehler, Details aus ErrLevel und msgList.</returns>
        internal bool LeseRandPolygone(bool bMitTest)
        {
            // The first polygon in FileName_Rnd becomes the outer ring m_clRand, and every later
            // one is stored in m_clBrks, the collection LeseBruchkanten also fills. All polygons
            // are closed via bClose = true.
            CL_melbeVik_POLYGON clNewPoly;
            int nErr;

            /*++++++++++++++++++++++++++++++++++++++*/
            /*      Definition des Input-Streams    */
            /*++++++++++++++++++++++++++++++++++++++*/

            StreamReader InFile_Rad = new StreamReader(FileName_Rnd);

            if (InFile_Rad == null)
            {
                ErrorMessage(34054, Properties.melbeVikRes.IDS_DGMLIB_34054, DGM_ErrorLevel.DGM_FATAL_ERROR,
                    FileName_Rnd);
                return false;
            }

            // This snapshot of the point count tells the loop when the collection has grown, so
            // the sort used by IndexNrSorted can be rebuilt before the next lookup.
            int l_NumRead = m_clPunkte.Count;

            /*++++++++++++++++++++++++++++++++++++++*/
            /* Randpolygon einlesen                 */
            /*++++++++++++++++++++++++++++++++++++++*/
            m_clRand = LesePolygon(InFile_Rad, E_melbeVik_Poly.AUSSENRAND, true, out nErr);

            if (m_clRand != null)
            {
                /*++++++++++++++++++++++++++++++++++++++*/
                /* Richtungssinn im Gegenuhrzeigersinn  */
                /*      testen/richtigstellen           */
                /*++++++++++++++++++++++++++++++++++++++*/
                m_clRand.GegenUhrzeigersinn(m_clPunkte);
                m_bMit_Aussenrand = true;
            }
            else
            {
                // A hard error (1) stops the read. A discarded outer ring (-1) only clears
                // m_bMit_Aussenrand, and inner polygons may still follow.
                if (nErr == 1)
                {
                    InFile_Rad.Close();
                    return false;
                }

                m_bMit_Aussenrand = false;
            }

            /*++++++++++++++++++++++++++++++++++++++*/
            /* Innenpolygone einlesen               */
            /*++++++++++++++++++++++++++++++++++++++*/
            if (InFile_Rad.Peek() > -1)
            {
                if (m_clBrks == null)
                {
                    m_clBrks = new CL_melbeVik_POLYGONE();
                }
            }

            while (InFile_Rad.Peek() > -1)
            {
                /*++++++++++++++++++++++++++++++*/
                /*  Habe ich neue Punkte?       */
                /*++++++++++++++++++++++++++++++*/
                if (l_NumRead != m_clPunkte.Count)
                {
                    if (!m_clPunkte.SortPktNr())
                    {
                        if (m_ErrorDatei != null)
                        {
                            m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                        }

                        return false;
                    }

                    l_NumRead = m_clPunkte.Count;
                }

                /*++++++++++++++++++++++++++++++++++++++++*/
                /* Polygon einlesen - es darf segar ein    */
                /* einfacher Isoliertpunkt vorkommen       */
                /*++++++++++++++++++++++++++++++++++++++++*/
                clNewPoly = LesePolygon(InFile_Rad, E_melbeVik_Poly.INNENRAND, true, out nErr);

                // At end of file a null result ends the loop whatever nErr holds. Earlier in the
                // file, -1 skips the polygon and 1 stops the read with false.
                if (clNewPoly == null)
                {
                    if (InFile_Rad.Peek() < 0)
                    {
                        InFile_Rad.Close();
                        break;
                    }

                    if (nErr == -1)
                    {
                        continue;
                    }

                    InFile_Rad.Close();
                    return false;
                }

                // The polygon is added before the test, so PolygonAufspalten works on a polygon
                // already in m_clBrks.
                m_clBrks.Add(clNewPoly);

                if (bMitTest)
                {
                    // Only a -1 result from TestePolyKantenVSallRndBrk leads to splitting; a
                    // failed split aborts the whole read.
                    if (TestePolyKantenVSallRndBrk(clNewPoly) == -1)
                    {
                        if (!PolygonAufspalten(clNewPoly))
                        {
                            InFile_Rad.Close();
                            return false;
                        }
                    }
                }
            }

            InFile_Rad.Close();

            // The null check covers files that held only the outer ring, where m_clBrks was never
            // created.
            m_bMit_Innenrand = m_clBrks != null && m_clBrks.Count > 0;

            /*++++++++++++++++++++++++++++++++++++++++++*/
            /* Entweder Aussen- oder Innenpolygon       */
            /*++++++++++++++++++++++++++++++++++++++++++*/
            if ((!m_bMit_Aussenrand) && (!m_bMit_Innenrand))
            {
                ErrorMessage(34061, Properties.melbeVikRes.IDS_DGMLIB_34061, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liest Bruchkanten ein und prüft auf Polygonverschluss und unzulässigen Bruchkanten durch Aussen- und
        /// Innenpolygone - Unzulässige Kanten werden entfernt.
        /// </summary>
        /// <param name="bMitTest">Wenn True, wird ein neuglesenes Polgyon auf überschneidung mit allen anderen getestet
        /// und gegebenenfalls aufgesplittet!</param>
        /// <returns>True = OK, False = Fehler, Details aus ErrLevel und msgList.</returns>
        internal bool LeseBruchkanten(bool bMitTest)
        {
            // m_clBrks may already hold inner polygons from LeseRandPolygone; Bruchkanten are
            // appended after them in the same collection.
            if (m_clBrks == null)
            {
                m_clBrks = new CL_melbeVik_POLYGONE();
            }

            CL_melbeVik_POLYGON clNewPoly;
            int nErr;

            /*++++++++++++++++++++++++++++++++++++++*/
            /*      Definition des Input-Streams    */
            /*++++++++++++++++++++++++++++++++++++++*/

            StreamReader InFile_Brk = new StreamReader(FileName_Brk);

            if (InFile_Brk == null)
            {
                ErrorMessage(34053, Properties.melbeVikRes.IDS_DGMLIB_34053, DGM_ErrorLevel.DGM_FATAL_ERROR,
                    FileName_Brk);
                return false;
            }

            // l_NumBrk records how many polygons were present before this file, so the check at
            // the end counts only polygons added here.
            int l_NumRead = m_clPunkte.Count;
            int l_NumBrk = m_clBrks.Count;

            while (InFile_Brk.Peek() > -1)
            {
                /*++++++++++++++++++++++++++++++*/
                /*  Habe ich neue Punkte?       */
                /*++++++++++++++++++++++++++++++*/
                if (l_NumRead != m_clPunkte.Count)
                {
                    if (!m_clPunkte.SortPktNr())
                    {
                        if (m_ErrorDatei != null)
                        {
                            m_ErrorDatei.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34165);
                        }

                        return false;
                    }

                    l_NumRead = m_clPunkte.Count;
                }

                /*++++++++++++++++++++++++++++++++++++++++*/
                /* Polygon einlesen - es darf segar ein    */
                /* einfacher Isoliertpunkt vorkommen       */
                /*++++++++++++++++++++++++++++++++++++++++*/
                clNewPoly = LesePolygon(InFile_Brk, E_melbeVik_Poly.BRUCHKANTE, false, out nErr);

                if (clNewPoly == null)
                {
                    // As in LeseRandPolygone, a null result at end of file ends the loop, a -1
                    // elsewhere skips the polygon, and a 1 elsewhere fails the read.
                    if (InFile_Brk.Peek() < 0)
                    {
                        InFile_Brk.Close();
                        break;
                    }

                    if (nErr == -1)
                    {
                        continue;
                    }

                    InFile_Brk.Close();
                    return false;
                }

                m_clBrks.Add(clNewPoly);

                if (bMitTest)
                {
                    // Each Bruchkante is tested against everything already in m_clBrks and split
                    // through PolygonAufspalten when -1 is returned.
                    if (TestePolyKantenVSallRndBrk(clNewPoly) == -1)
                    {
                        if (!PolygonAufspalten(clNewPoly))
                        {
                            InFile_Brk.Close();
                            return false;
                        }
                    }
                }
            }

            InFile_Brk.Close();

            /*++++++++++++++++++++++++++++++++++++++++*/
            /*  Sind alle Abschnitte wegoptimiert     */
            /*++++++++++++++++++++++++++++++++++++++++*/

            m_bMit_Bruchkanten = m_clBrks.Count > l_NumBrk;

            if (!m_bMit_Bruchkanten)
            {
                ErrorMessage(34058, Properties.melbeVikRes.IDS_DGMLIB_34058, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Methode schreibt die berücksichtigten Punkte im WCS in die Datei csKOO_Dateiname.
        /// </summary>
        /// <param name="csKOO_Dateiname">Vollständiger Pfad- und Dateiname der KOO-Datei</param>
        /// <returns></returns>
        public bool CreateKooDatei(string csKOO_Dateiname)
        {
            // Writes one line per point whose m_bBeruecksichtigen is set, using the coordinates
            // returned by KoordWcs. The StreamWriter constructor overwrites an existing file.
            StreamWriter OutFile_Koo = new StreamWriter(csKOO_Dateiname);

            if (OutFile_Koo == null)
            {
                return false;
            }

            /*++++++++++++++++++++++++++++++++++++++*/
            /* Punkte in die Datei schreiben        */
            /*++++++++++++++++++++++++++++++++++++++*/
            for (var i = 0; i < m_clPunkte.Count; i++)
            {
                // Points marked as not to be used are left out, so line count and point count can
                // differ.
                if (!m_clPunkte[i].m_bBeruecksichtigen)
                {
                    continue;
                }

                aldenor.GEO.Point3D pkt = KoordWcs(i);
                string csOut;

                if (m_bMit_Attributen)
                {
                    // The point number is left-aligned in 15 characters and each value is
                    // right-aligned in 24 with G18 under m_IO_CultureInfo. The attribute follows
                    // after a single space, where the other columns use two. Numbers G18 prints in
                    // exponent form are accepted by Double.Parse when read back.
                    csOut = string.Format(m_clApp.m_IO_CultureInfo,
                        "{0,-15}  {1, 24:G18}  {2, 24:G18}  {3, 24:G18} {4, 24:G18}", m_clPunkte[i].m_csPunktNr,
                        pkt.X, pkt.Y, pkt.Z, m_clPunkte[i].m_dAttribut);
                }
                else
                {
                    csOut = string.Format(m_clApp.m_IO_CultureInfo, "{0,-15}  {1, 24:G18}  {2, 24:G18}  {3, 24:G18}",
                        m_clPunkte[i].m_csPunktNr, pkt.X, pkt.Y, pkt.Z);
                }

                OutFile_Koo.WriteLine(csOut);
            }

            // Close flushes the buffered lines; the file is complete only after this call.
            OutFile_Koo.Close();

            return true;
        }

        #endregion Delete Files
    }
}
