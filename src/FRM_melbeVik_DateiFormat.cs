/*
 * Maintains a list of coordinate-file formats and, when the dialog is not in define-only mode,
 * also picks the format and load options for importing one file. The form works on one format
 * object, m_clAktFormat. It is either a fresh default or a reference to an entry of the loaded
 * format list. SetDlgItemsData copies that object into the controls, GetDlgItemsData copies the
 * controls back into it, and SetDlgItemsMode enables controls by mode, file type and the
 * polyline-end option. Opening a coordinate file keeps only the header lines plus ten more.
 * Fill_LV_FileData shows them under a column ruler, and Fill_LV_InputResult parses them with the
 * working format as a preview. OK writes the whole list to the user ini folder, and the caller
 * reads the result through SelectedFormat.
 */
using System;
using System.Resources;

using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using aldenor.GEO;

// <summary>
// Dateiformat für ASCII-Koordinatendateien.
// <para>04.11.2006: Export von Punktsymbolen hinzugefügt.</para>
// <para>26.02.2007: Default-Format für Export von Punktsymbolen gesetzt.</para>
// <para>15.01.2008: Event-Routine CheckedChanged() für RB_TrennDeziKomma hinzugefügt.</para>
// <para>15.01.2008: Event-Routine CheckedChanged() für ChkB_ColumnSeparator hinzugefügt.</para>
// </summary>
#region Source DGM_DateiFormat

namespace aldenor.DGM
{
	using System.Collections.Generic;

	/// ------------------------------------------------------------
	/// <summary>
	/// Dateiformat für ASCII-Koordinatendateien.
	/// </summary>
	/// <history>
	///	Sa., 4. November 2006<br/>
	///		Export von Punktsymbolen hinzugefügt.<br/>
	/// </history>
	/// ------------------------------------------------------------
	public class FRM_melbeVik_DateiFormat : Form
	{
		/// <summary>
		/// Formats loaded in the constructor and serialized on OK; each row of LV_Formate holds a
		/// reference to one entry in its Tag, so edits to the selected row change this list
		/// directly.
		/// </summary>
		private CL_melbeVik_FileFormatList	m_clFormatList;
		/// <summary>
		/// Working format. In user mode it is the same object as the selected list entry, so
		/// GetDlgItemsData edits that entry in place. In default mode it is a separate object that
		/// never enters the list.
		/// </summary>
		private CL_melbeVik_FileFormat		m_clAktFormat;
		private CL_melbeVik_App				m_clApp;
		/// <summary>
		/// True when the dialog only defines formats. SetDlgItemsMode then disables the load
		/// options group and both format radio buttons, and But_Ok_Click skips the import checks.
		/// </summary>
		private bool						m_bDefineOnly;
		/// <summary>
		/// True while the built-in default format is used. It locks the format editing controls in
		/// SetDlgItemsMode and makes separator changes update the working format and preview at
		/// once.
		/// </summary>
		private bool						m_bUseDefaultFmt;
		private System.Windows.Forms.ListView LV_Formate;
		private System.Windows.Forms.ListView LV_FileData;
		private System.Windows.Forms.ListView LV_InputResult;
		private System.Windows.Forms.GroupBox GrpB_Format;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox ChkB_FormFeed;
		private System.Windows.Forms.TextBox EDT_SymbolFileName;
		private System.Windows.Forms.TextBox EDT_Name;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button BUT_Help;
		private System.Windows.Forms.Button BUT_Cancel;
		private System.Windows.Forms.Button BUT_Ok;
		private System.Windows.Forms.NumericUpDown NUD_KzPolyEnde_Len;
		private System.Windows.Forms.NumericUpDown NUD_KzPolyEnde_Von;
		private System.Windows.Forms.NumericUpDown NUD_KzSym_Len;
		private System.Windows.Forms.NumericUpDown NUD_KzSym_Von;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown NUD_ZW_Len;
		private System.Windows.Forms.NumericUpDown NUD_ZW_Von;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown NUD_HW_Len;
		private System.Windows.Forms.NumericUpDown NUD_HW_Von;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown NUD_RW_Len;
		private System.Windows.Forms.NumericUpDown NUD_RW_Von;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown NUD_PktNr_Len;
		private System.Windows.Forms.NumericUpDown NUD_PktNr_Von;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown NUD_CountHeader;
		private System.Windows.Forms.NumericUpDown NUD_Zundef;
		private System.Windows.Forms.Button BUT_Save;
		private System.Windows.Forms.Button BUT_New;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.CheckBox ChkB_InklKoord;
		private System.Windows.Forms.TextBox EDT_Kz_PolyEnde;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox CB_FileType;
		private System.Windows.Forms.Panel PNL_TrennColumn;
		private System.Windows.Forms.CheckBox ChkB_Blank;
		private System.Windows.Forms.CheckBox ChkB_Semikolon;
		private System.Windows.Forms.CheckBox ChkB_Komma;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Panel PNL_TrennDezimal;
		private System.Windows.Forms.RadioButton RB_Punkt;
		private System.Windows.Forms.RadioButton RB_Komma;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox ChkB_Tabulator;
		private System.Windows.Forms.CheckBox ChkB_PolyEnde;
		private System.Windows.Forms.Button BUT_Delete;
		private System.Windows.Forms.TextBox EDT_StdKzSymbol;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;
		private System.Windows.Forms.CheckBox ChkB_CreatePoly;
		private System.Windows.Forms.CheckBox ChkB_ShowPktSymbol;
		private System.Windows.Forms.GroupBox GrpB_LoadOptions;
		private System.Windows.Forms.NumericUpDown NUD_Dezimal;
		private System.Windows.Forms.NumericUpDown NUD_TextHeight;
		private System.Windows.Forms.NumericUpDown NUD_Massstab;
		private System.Windows.Forms.TextBox EDT_Layer;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button BUT_SymbolDatei;
		private System.Windows.Forms.RadioButton RB_UserFormat;
		private System.Windows.Forms.RadioButton RB_StdFormat;
		private System.Windows.Forms.Button BUT_LoadFile;
		private System.Windows.Forms.TextBox EDT_InputFile;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label Lbl_Meridian;
		private System.Windows.Forms.NumericUpDown NUD_MittMerid;
		private System.Windows.Forms.CheckBox ChkB_PolarKoord;
		/// <summary>
		/// First lines of the chosen coordinate file, at most header count plus ten, read by
		/// BUT_LoadFile_Click and shared by both preview lists.
		/// </summary>
		private List<string>				m_csLines = new List<string>();
		/// <summary>
		/// Set while code itself changes controls, so ChkB_ColumnSeparator_CheckedChanged returns
		/// at once instead of reading back controls that are only half filled.
		/// </summary>
		private bool						m_bEventOff = false;
		private string						m_csInputFileName = string.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FRM_melbeVik_DateiFormat( CL_melbeVik_App clApp, bool bDefineOnly )
		{
			// Must run first, because every following statement uses the controls it creates.
			InitializeComponent();

			// Texte zuweisen
			this.Text				= (bDefineOnly ? aldenor.DGM.Properties.melbeVikRes.FrmHeader_DefineFileFormat : aldenor.DGM.Properties.melbeVikRes.FrmHeader_LdPktSym );

			// lokale Datenelemente besorgen
			m_clApp					= clApp;
			m_bDefineOnly			= bDefineOnly;
			// Import mode starts on the default format; define-only mode starts on the user list.
			m_bUseDefaultFmt		= !bDefineOnly;
			m_clFormatList			= CL_melbeVik_FileFormatList.Load_LastUsed( clApp.UserIniPath );
			m_clAktFormat			= new CL_melbeVik_FileFormat();
			// The working object starts with default values even in define-only mode, so the
			// controls get valid values before any list entry is selected.
			m_clAktFormat.SetDefault();
            m_clAktFormat.CheckSymbolFile( clApp, true, true );

            // The meridian field stays hidden until the polar coordinates box is checked;
            // ChkB_PolarKoord_CheckedChanged and SetDlgItemsMode keep it that way.
            ChkB_PolarKoord.Visible = true;
            Lbl_Meridian.Visible = false;
            NUD_MittMerid.Visible = false;

            // in der Liste aller Formate sollen die Inhalte der m_clAktFormat-Struktur angezeigt werden
            // dazu müssen folgende Spalten in der Liste eingerichtet werden
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31314, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31315, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31316, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31317, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31318, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31319, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31320, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31321, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31322, -2, HorizontalAlignment.Left );
            LV_Formate.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DLG_31323, -2, HorizontalAlignment.Left );

            // auf dem Datentab muss der Header auch eingerichtet werden
            LV_FileData.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32270, -2, HorizontalAlignment.Left );

            // ebenso auf dem Resultattab
            LV_InputResult.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32271, -2, HorizontalAlignment.Left );
            // Point number, X, Y, Z and symbol code, in the order Fill_LV_InputResult adds its
            // cells.
            LV_InputResult.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32272, -2, HorizontalAlignment.Left );
            LV_InputResult.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32273, -2, HorizontalAlignment.Left );
            LV_InputResult.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32274, -2, HorizontalAlignment.Left );
            LV_InputResult.Columns.Add( aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32275, -2, HorizontalAlignment.Left );

            // es müssen die möglichen Typen in der Combobox CB_FileType aufgebaut werden
            CB_FileType.Items.Add( aldenor.DGM.Properties.melbeVikRes.KooFileType_csv );
            CB_FileType.Items.Add( aldenor.DGM.Properties.melbeVikRes.KooFileType_ColumnLength );
            CB_FileType.Items.Add( aldenor.DGM.Properties.melbeVikRes.KooFileType_xls );
            CB_FileType.Text = aldenor.DGM.Properties.melbeVikRes.KooFileType_csv;

			// alle Datenelemente des Dialog-Fensters mit Tabelleninhalten verträglich machen
			Fill_LV_Formate();
			// In define mode with stored formats, selecting the first row raises
			// LV_Formate_SelectedIndexChanged, which makes that entry the working format and fills
			// the controls. In every other case the controls show the default object set up above.
			if( m_clFormatList.Count > 0 & bDefineOnly )	LV_Formate.Items[0].Selected = true;
			else
			{
				SetDlgItemsData();
				SetDlgItemsMode();
			}
			// At this point m_csLines is empty, so only the two ruler rows appear.
			Fill_LV_FileData();

			if( bDefineOnly )
				RB_UserFormat.Checked = true;
			else
			{
				// Checking this button raises RB_StdFormat_CheckedChanged, which replaces the
				// working format with a fresh default and refreshes preview, controls and enabled
				// states. The load options below are then copied from that new object.
				RB_StdFormat.Checked		= true;
				m_clAktFormat.m_csInputFileName		= EDT_InputFile.Text;
				ChkB_ShowPktSymbol.Checked			= m_clAktFormat.m_bShowSymbols;
				ChkB_CreatePoly.Checked				= m_clAktFormat.m_bCreatePolyline;
				EDT_Layer.Text						= m_clAktFormat.m_csLayer;
				// A NumericUpDown throws if the value lies outside its Minimum and Maximum, so the
				// format's defaults must stay within the ranges set in InitializeComponent.
				NUD_Massstab.Value					= (decimal) m_clAktFormat.m_dMassstab;
				NUD_TextHeight.Value				= (decimal) m_clAktFormat.m_dTextHeight;
				NUD_Dezimal.Value					= (decimal)	m_clAktFormat.m_nDezimal;
			}
		}

		#region Property SelectedFormat

		/// <summary>
		/// Das/die aktuell gewählte Format
		/// </summary>
		public CL_melbeVik_FileFormat		SelectedFormat
		{
			get
			{
				// Returns the same object the dialog edited. After OK in import mode it also
				// carries the load options and input file name. When the default format was used,
				// it is not part of the saved list.
				return m_clAktFormat;
			}
		}

		#endregion // Property SelectedFormat

		#region Event-Prozeduren

		/// ------------------------------------------------------------
		/// <summary>
		/// Besorgen der Daten ohne Änderung der Konstruktorüberladung.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void But_Ok_Click( object sender, EventArgs e )
		{
			// Reads the controls into the working format first; this may show a message and
			// uncheck the comma separator. Every early return below leaves the dialog open for
			// correction.
			GetDlgItemsData();
			// hier kommt nur das Ok-Event, wenn ein gültiges Format gewählt worden ist
			if( !m_bDefineOnly )
			{
				m_clAktFormat.m_bShowSymbols		= ChkB_ShowPktSymbol.Checked;
				m_clAktFormat.m_bCreatePolyline		= ChkB_CreatePoly.Checked;
				m_clAktFormat.m_csLayer				= EDT_Layer.Text.Trim();
				m_clAktFormat.m_dMassstab			= (double) NUD_Massstab.Value;
				m_clAktFormat.m_dTextHeight			= (double) NUD_TextHeight.Value;
				m_clAktFormat.m_nDezimal			= (int) NUD_Dezimal.Value;
				m_clAktFormat.m_csInputFileName		= EDT_InputFile.Text.Trim();
				// The path is trimmed first; an empty field also fails this test and shows the
				// message.
				if( !File.Exists( m_clAktFormat.m_csInputFileName ) )
				{
					MessageBox.Show( this, aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32190, aldenor.DGM.Properties.melbeVikRes.FrmHeader_Error,
									 MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
				m_clAktFormat.m_szSymbolTableFile	= EDT_SymbolFileName.Text.Trim();
				if( m_clAktFormat.m_bShowSymbols )
				{
					// Symbols are only checked when they are to be shown. A failed check keeps the
					// dialog open.
					if( !m_clAktFormat.CheckSymbolFile( m_clApp, true, true ) ) return;
				}
				// das Pattern für das Polygon-Ende darf nicht leer sein!
				if( m_clAktFormat.UseKzPolyEnd && string.IsNullOrEmpty( m_clAktFormat.PatternPolyEnd ) )
				{
					// Shown when a polyline-end marker is enabled but its pattern is empty, since
					// no line could be matched as a polyline end.
					MessageBox.Show( this, aldenor.DGM.Properties.melbeVikRes.IDS_DGM_32246, aldenor.DGM.Properties.melbeVikRes.FrmHeader_Error,
									 MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
			}

			// in jedem Fall muß die Liste in Datei geschrieben werden
			string		szFileName = Path.Combine( m_clApp.UserIniPath, aldenor.DGM.Properties.melbeVikRes.File_melbeVik_FMTX );
			// Runs in both modes and before closing, so New, Delete and Save changes, and edits
			// made through list references, reach the file only on OK.
			m_clFormatList.Serialize( szFileName );

			// Setting DialogResult on a modal form already ends it; Close does the same for a form
			// shown without ShowDialog.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Abbrechen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void But_Cancel_Click(object sender, EventArgs e)
		{
			// Nothing is serialized here, so list changes made in this session are not written to
			// the file.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Hilfe.
		/// </summary>
		/// <history>
		///	Sa., 4. November 2006<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void But_Help_Click( object sender, EventArgs e )
		{
			// Opens the application help file at the topic named in the resources.
			Help.ShowHelp( this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, aldenor.DGM.Properties.melbeVikRes.HELP_LdPktSymbols );
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Neuen Dateityp anlegen..
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void BUT_New_Click(object sender, System.EventArgs e)
		{
			// The new entry is built with the constructor only, without SetDefault. Selecting the
			// last row works because Fill_LV_Formate adds one row per entry in list order, and the
			// selection event then loads the entry into the controls.
			m_clAktFormat			= new CL_melbeVik_FileFormat();
			m_clFormatList.Add( m_clAktFormat );
			Fill_LV_Formate();
			LV_Formate.Items[m_clFormatList.Count - 1].Selected = true;
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Eintrag löschen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		///	Fr., 2. September 2011<br/>
		///		Aufräumen.<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void BUT_Delete_Click(object sender, EventArgs e)
		{
			// Requires at least two formats, so the list is never emptied. The entry is removed
			// through the reference in the row's Tag, and selecting row 0 afterwards makes a
			// remaining entry the working format.
			if( m_clFormatList.Count > 1 && LV_Formate.SelectedItems.Count > 0)
			{
				m_clFormatList.Remove( (CL_melbeVik_FileFormat) LV_Formate.SelectedItems[0].Tag );
				Fill_LV_Formate();
				LV_Formate.Items[0].Selected = true;
			}
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Übernehmen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void BUT_Save_Click(object sender, System.EventArgs e)
		{
			// The index is saved before the refill because Fill_LV_Formate clears all rows and
			// with them the selection. Reselecting raises the selection event, which reloads
			// controls and preview. Without a selection only the preview is rebuilt.
			int		nIndex = (LV_Formate.SelectedItems.Count > 0 ? LV_Formate.SelectedIndices[0] : -1);
			GetDlgItemsData();
			Fill_LV_Formate();
			if( nIndex >= 0 )	LV_Formate.Items[nIndex].Selected = true;
			else				Fill_LV_InputResult();
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Verzeichnis für die Input-Symboldatei abfragen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void BUT_SymbolDatei_Click(object sender, EventArgs e)
		{
			// Picks the symbol table file and offers the user ini folder as the starting point.
			dlgOpenFile.Title = aldenor.DGM.Properties.melbeVikRes.IDS_DGM_30905;
			dlgOpenFile.Multiselect			= false;
			dlgOpenFile.AddExtension		= true;
			dlgOpenFile.DefaultExt			= aldenor.DGM.Properties.melbeVikRes.IDS_EXT_31013;
			dlgOpenFile.Filter				= aldenor.DGM.Properties.melbeVikRes.IDS_EXT_31014;
			dlgOpenFile.InitialDirectory	= m_clApp.UserIniPath;
			if( dlgOpenFile.ShowDialog() != DialogResult.OK ) return;
			EDT_SymbolFileName.Text			= dlgOpenFile.FileName;
			// A file lying directly in the user ini folder is stored by name only, any other by
			// full path. The folders are compared as exact strings, so a different spelling of the
			// same folder keeps the full path.
			if( Path.GetDirectoryName( dlgOpenFile.FileName ).Equals( m_clApp.UserIniPath ) )
				EDT_SymbolFileName.Text		= Path.GetFileName( dlgOpenFile.FileName );
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Input-File abfragen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void BUT_LoadFile_Click(object sender, System.EventArgs e)
		{
			// Runs first so that m_nKopfzeilen matches NUD_CountHeader before it limits how many
			// lines are read below.
			GetDlgItemsData();
			dlgOpenFile.Title = aldenor.DGM.Properties.melbeVikRes.IDS_DGM_30904;
            dlgOpenFile.Multiselect = false;
            dlgOpenFile.AddExtension = true;
            dlgOpenFile.DefaultExt = aldenor.DGM.Properties.melbeVikRes.IDS_EXT_31007;
            dlgOpenFile.Filter = aldenor.DGM.Properties.melbeVikRes.File_Filter_KooXls;
            dlgOpenFile.InitialDirectory = m_clApp.DefaultDataPath;
			// Starts the dialog on the file named in the text field.
			dlgOpenFile.FileName = EDT_InputFile.Text;
			if( dlgOpenFile.ShowDialog() != DialogResult.OK ) return;

			// ale Zeilen lesen
			StreamReader		clFile = new StreamReader( dlgOpenFile.FileName );
			if( clFile == null ) return;
			EDT_InputFile.Text = dlgOpenFile.FileName;
			
			// Bei mehrseitigen Projekten (Kopfzeilen mehr als 1 Zeilen ) wird das nicht funktioniern!!!
			m_csLines.Clear();
			// Reads until end of file or header count plus ten lines. For example, 2 header lines
			// allow up to 12 lines, of which at most 10 reach the result preview.
			while( !clFile.EndOfStream && m_csLines.Count < m_clAktFormat.m_nKopfzeilen+10 )
			{
				string szLine = clFile.ReadLine();
				m_csLines.Add( szLine );
			}
			clFile.Close();
			// The raw view is filled before the parsed preview, both from the same m_csLines.
			Fill_LV_FileData();
			Fill_LV_InputResult();
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// SelectedIndexChanged-Event für Combobox CB_FileType.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void CB_FileType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only enabled states change here; the type is written into the format by
			// GetDlgItemsData.
			SetDlgItemsMode();
		}

		/// ------------------------------------------------------------
        /// <summary>
        /// ChkB_PolyEnde Changed-Event.
        /// </summary>
		/// <history>
		///	Mi., 11. November 2020<br/>
		///		Neuerstellung<br/>
		/// </history>
        /// ------------------------------------------------------------
        private void ChkB_PolyEnde_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the polyline-end fields without changing the stored format.
            SetDlgItemsMode();
        }

		/// ------------------------------------------------------------
		/// <summary>
		/// Ereignis im Listview Formate.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void LV_Formate_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A change of selection can raise this event while nothing is selected; that case is
			// ignored and the working format is kept. Otherwise the selected entry becomes the
			// working format by reference, so later edits change that list entry.
			if( LV_Formate.SelectedItems.Count > 0 )
			{
				m_clAktFormat	= (CL_melbeVik_FileFormat) LV_Formate.SelectedItems[0].Tag;
				SetDlgItemsData();
				SetDlgItemsMode();
                Fill_LV_InputResult();
			}
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Ereignis im Raido-Button RB_StdFormat.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void RB_StdFormat_CheckedChanged(object sender, EventArgs e)
		{
			// Raised both when this button is checked and when it is unchecked because the
			// user-format button was chosen. The preview is built from the new working format
			// before the controls are refilled and re-enabled.
			m_bUseDefaultFmt	= RB_StdFormat.Checked;
			if( m_bUseDefaultFmt )
			{
				m_clAktFormat	= new CL_melbeVik_FileFormat();
				// A fresh default object on each switch, so edits made in default mode never reach
				// a list entry.
				m_clAktFormat.SetDefault();
			}
			else if( LV_Formate.SelectedItems.Count > 0 )
			{
				// If no row is selected, the previous working object stays in use.
				m_clAktFormat	= (CL_melbeVik_FileFormat) LV_Formate.SelectedItems[0].Tag;
			}
			Fill_LV_InputResult();
			SetDlgItemsData();
			SetDlgItemsMode();
		}

		/// ------------------------------------------------------------
        /// <summary>
        /// ChkB_PolarKoord_CheckedChanged
        /// </summary>
		/// <history>
		///	Do., 24. September 2020<br/>
		///		Neuerstellung<br/>
		/// </history>
        /// ------------------------------------------------------------
        private void ChkB_PolarKoord_CheckedChanged(object sender, EventArgs e)
        {
            // Shows the meridian field only for polar coordinates; the value itself is read in
            // GetDlgItemsData.
            Lbl_Meridian.Visible = ChkB_PolarKoord.Checked;
            NUD_MittMerid.Visible = ChkB_PolarKoord.Checked;
        }

	    /// ------------------------------------------------------------
	    /// <summary>
	    /// Trennzeichen für Dezimalstellen umschalten.
	    /// Änderungen sollen nach links und rechts aktualisiert werden.
	    /// </summary>
	    /// <history>
	    ///	Di., 15. Januar 2008<br/>
	    ///		Neuerstellung<br/>
	    /// </history>
	    /// ------------------------------------------------------------
	    private void RB_TrennDeziKomma_CheckedChanged(object sender, EventArgs e)
	    {
	        // Switching between RB_Komma and RB_Punkt raises this handler for both buttons, so the
	        // preview is rebuilt twice. In user mode the change waits for Save, Load or OK.
	        if( m_bEventOff ) return;
	        if( m_bUseDefaultFmt )
	        {
	            GetDlgItemsData();      // Änderungen nach linksher (Panel -> Daten) durchführen
	            Fill_LV_InputResult();  // Änderungen nach rechtsher (Daten -> Ergebnisliste) visualisieren
	        }
	    }

	    /// ------------------------------------------------------------
	    /// <summary>
	    /// Trennzeichen für Column-Separator umschalten.
	    /// Änderungen sollen nach links und rechts aktualisiert werden.
	    /// </summary>
	    /// <history>
	    ///	Di., 15. Januar 2008<br/>
	    ///		Neuerstellung<br/>
	    /// </history>
	    /// ------------------------------------------------------------
        private void ChkB_ColumnSeparator_CheckedChanged(object sender, EventArgs e)
        {
            // SetDlgItemsData sets the four separator boxes one after another. Without this guard,
            // the first change would call GetDlgItemsData and write controls not yet filled back
            // into the working format.
            if (m_bEventOff) return;
            if (m_bUseDefaultFmt)
            {
                GetDlgItemsData();      // Änderungen nach linksher (Panel -> Daten) durchführen
                Fill_LV_InputResult();  // Änderungen nach rechtsher (Daten -> Ergebnisliste) visualisieren
            }
	    }

		#endregion // Event-Prozeduren

		#region Methoden

		/// ------------------------------------------------------------
		/// <summary>
		/// Alle Formate in die Liste eintragen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void Fill_LV_Formate()
		{
			// Clearing also drops the selection, so callers reselect a row if they need one.
			LV_Formate.Items.Clear();

			ListViewItem			itemX = null;
			CL_melbeVik_FileFormat	clFormat = null;
			for( int i = 0; i < m_clFormatList.Count; i++ )
			{
				clFormat		= (CL_melbeVik_FileFormat) m_clFormatList[i];
				itemX			= new ListViewItem( clFormat.m_szName );
				// The row keeps a reference, not a copy, which LV_Formate_SelectedIndexChanged and
				// BUT_Delete_Click rely on.
				itemX.Tag		= clFormat;					// speichern der Struktur zu Auswertung und Editierung
				itemX.SubItems.Add( clFormat.m_szSymbolTableFile );
				// Only the two ASCII types get a type label.
				switch( clFormat.m_eTyp )
				{
					case eDGM_KooFileType.ASCII_csv:
						itemX.SubItems.Add( aldenor.DGM.Properties.melbeVikRes.KooFileType_csv );
						break;
					case eDGM_KooFileType.ASCII_ColumnLength:
						itemX.SubItems.Add( aldenor.DGM.Properties.melbeVikRes.KooFileType_ColumnLength );
						break;
				}
				itemX.SubItems.Add( clFormat.m_nSpPktNr.ToString() );
				itemX.SubItems.Add( clFormat.m_nSpX.ToString() );
				itemX.SubItems.Add( clFormat.m_nSpY.ToString() );
				itemX.SubItems.Add( clFormat.m_nSpZ.ToString() );
				itemX.SubItems.Add( clFormat.m_nSpKzSymbol.ToString() );
				// Marks formats with form feed by an X, otherwise an empty cell.
				itemX.SubItems.Add( clFormat.m_bMitFormFeed ? "X" : "" );
				itemX.SubItems.Add( clFormat.m_nKopfzeilen.ToString() );
				LV_Formate.Items.Add( itemX );
			}

			// alle Spalten auf Maximum einstellen
			for( int i = 0; i < LV_Formate.Columns.Count; i++ )	LV_Formate.Columns[i].Width = -2;
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Zeilen der Datei in die Liste eintragen.
		/// <para>Die ersten beiden Zeilen sind für die Messung der Spaltenanzahl!</para>
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void Fill_LV_FileData()
		{
			// Rebuilt in full on each call, so the ruler rows are always the first two.
			LV_FileData.Items.Clear();

			ListViewItem			itemX = null;
			// Together with the next row this forms a column ruler, shown in the monospaced font
			// set in InitializeComponent. The upper row has the tens digit at every tenth position
			// and the lower row the units digit. A character under 3 above and 5 below is at
			// position 35, which helps when entering start and length values for fixed-width
			// files.
			itemX					= new ListViewItem( "         1         2         3         4         5         6         7         8" );
			itemX.ForeColor			= Color.DarkOrange;
			LV_FileData.Items.Add( itemX );
			itemX					= new ListViewItem( "12345678901234567890123456789012345678901234567890123456789012345678901234567890" );
			itemX.ForeColor			= Color.DarkOrange;
			LV_FileData.Items.Add( itemX );
			for( int i = 0; i < m_csLines.Count; i++ )
			{
				itemX				= new ListViewItem( m_csLines[i] );
				LV_FileData.Items.Add( itemX );
			}
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Fill_LV_InputResult().<br/>
		/// Tabelle der umgesetzten Punkte besorgen.
		/// </summary>
		/// <history>
		///	Sa., 11. November 2006<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void Fill_LV_InputResult()
		{
			// Cleared first, so on an early return the preview stays empty instead of showing
			// stale rows.
			LV_InputResult.Items.Clear();

			ListViewItem			itemX = null;
			if( m_clAktFormat == null ) return;
			// No preview without a valid symbol file; then a new symbol container is loaded from
			// that file on every call and replaces the format's SymbolTable.
			if( !m_clAktFormat.CheckSymbolFile( m_clApp, true, true ) ) return;
			m_clAktFormat.SymbolTable			= new CL_melbeVik_PointSymbolContainer();
            m_clAktFormat.SymbolTable.LoadFromSytFile( m_clAktFormat.SymbolTableFileName );

			aldenorPointAttr		pAttr = null;
			string				szKzSymbol = string.Empty;
			string				szKzPolyEnd = string.Empty;
			int					nSymbolId = -1;
			string				szSymbol = string.Empty;
			CL_melbeVik_PointSymbol		data	= new CL_melbeVik_PointSymbol();
			for( int i = m_clAktFormat.m_nKopfzeilen; i < m_csLines.Count; i++ )
			{
				// ScanLine splits the line by the working format's settings; its result decides
				// between a data row and an error row.
				if( m_clAktFormat.ScanLine( m_csLines[i], out pAttr, out szKzSymbol, out szKzPolyEnd ) )
				{
					itemX						= new ListViewItem( pAttr.m_csPunktnr );
					// Coordinates are shown with three decimals in the current culture's number
					// format.
					itemX.SubItems.Add( pAttr.m_clPoint.X.ToString( "F3" ) );
					itemX.SubItems.Add( pAttr.m_clPoint.Y.ToString( "F3" ) );
					itemX.SubItems.Add( pAttr.m_clPoint.Z.ToString( "F3" ) );
					itemX.SubItems.Add( szKzSymbol );
					itemX.UseItemStyleForSubItems	= false;
					// das Symbol besorgen, bzw das Vorgabesymbol eintragen
					if( !m_clAktFormat.GetActualPointSymbol( m_clApp, szKzSymbol, ref nSymbolId, ref data, ref szSymbol ) )
						itemX.SubItems[itemX.SubItems.Count-1].ForeColor = Color.Red;
				}
				else
				{
					// Marks a line that could not be parsed, so the row count still matches the
					// data lines read.
					itemX					= new ListViewItem( "*ERR*" );
				}
				LV_InputResult.Items.Add( itemX );
			}

			// alle Spalten auf Maximum einstellen
			for( int i = 0; i < LV_InputResult.Columns.Count; i++ )	LV_InputResult.Columns[i].Width = -2;
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Set_DlgItemsData().<br/>
		/// Die Informationen aus den Datenelementen entfernen und in
		/// die Dialogelemente einsetzen.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void SetDlgItemsData()
		{
			// Turns off the separator-box handler while the controls are filled; it is turned back
			// on at the end.
			m_bEventOff				= true;
			EDT_Name.Text			= m_clAktFormat.m_szName;
			EDT_SymbolFileName.Text	= m_clAktFormat.m_szSymbolTableFile;
			// nur, wenn im Benutzerschlüssel für Symbole gesucht wird
			if( Path.GetDirectoryName( m_clAktFormat.m_szSymbolTableFile ).Equals( m_clApp.UserIniPath ) )
				EDT_SymbolFileName.Text = Path.GetFileName( m_clAktFormat.m_szSymbolTableFile );
			EDT_StdKzSymbol.Text	= m_clAktFormat.m_csStdKzSymbol;

			// Only the two ASCII types set the combo box; for any other type it keeps its current
			// text.
			switch( m_clAktFormat.m_eTyp )
			{
				case eDGM_KooFileType.ASCII_ColumnLength:
					CB_FileType.Text	= aldenor.DGM.Properties.melbeVikRes.KooFileType_ColumnLength;
					break;
				case eDGM_KooFileType.ASCII_csv:
					CB_FileType.Text	= aldenor.DGM.Properties.melbeVikRes.KooFileType_csv;
					break;
			}
			RB_Komma.Checked		= m_clAktFormat.m_bTrennDeziKomma;
			RB_Punkt.Checked		= !m_clAktFormat.m_bTrennDeziKomma;
			// Each separator box is checked if its character occurs anywhere in the stored string.
			// For example, ";\t" checks Semikolon and Tabulator.
			ChkB_Komma.Checked		= (m_clAktFormat.m_csTrennColumn.IndexOf( "," ) >= 0);
			ChkB_Blank.Checked		= (m_clAktFormat.m_csTrennColumn.IndexOf( " " ) >= 0);
			ChkB_Semikolon.Checked	= (m_clAktFormat.m_csTrennColumn.IndexOf( ";" ) >= 0);
			ChkB_Tabulator.Checked	= (m_clAktFormat.m_csTrennColumn.IndexOf( "\t" ) >= 0);
			ChkB_FormFeed.Checked	= m_clAktFormat.m_bMitFormFeed;
			// These NumericUpDown controls keep the default range of 0 to 100, and a stored value
			// outside that range makes the setter throw.
			NUD_CountHeader.Value	= m_clAktFormat.m_nKopfzeilen;
			NUD_PktNr_Von.Value		= m_clAktFormat.m_nSpPktNr;
			NUD_PktNr_Len.Value		= m_clAktFormat.m_nLenPktNr;
			NUD_RW_Von.Value		= m_clAktFormat.m_nSpX;
			NUD_RW_Len.Value		= m_clAktFormat.m_nLenX;
			NUD_HW_Von.Value		= m_clAktFormat.m_nSpY;
			NUD_HW_Len.Value		= m_clAktFormat.m_nLenY;
			NUD_ZW_Von.Value		= m_clAktFormat.m_nSpZ;
			NUD_ZW_Len.Value		= m_clAktFormat.m_nLenZ;
			NUD_KzSym_Von.Value		= m_clAktFormat.m_nSpKzSymbol;
			NUD_KzSym_Len.Value		= m_clAktFormat.m_nLenKzSymbol;
			NUD_KzPolyEnde_Von.Value	= m_clAktFormat.m_nSpKzPoly;
			NUD_KzPolyEnde_Len.Value	= m_clAktFormat.m_nLenKzPoly;
			NUD_Zundef.Value		= (decimal) m_clAktFormat.m_dZundef;
			// Setting this box raises ChkB_PolyEnde_CheckedChanged, which only changes enabled
			// states.
			ChkB_PolyEnde.Checked	= m_clAktFormat.m_bMitKzPolyline;
			ChkB_InklKoord.Checked	= m_clAktFormat.m_bKzInclKoordinaten;
			EDT_Kz_PolyEnde.Text	= m_clAktFormat.m_szKzNewLine;
            // A change here raises ChkB_PolarKoord_CheckedChanged and so shows or hides the
            // meridian field.
            ChkB_PolarKoord.Checked = m_clAktFormat.m_bTransformPolarKoordinaten;
            NUD_MittMerid.Value     = (decimal) m_clAktFormat.m_dMittlMeridian;
			m_bEventOff				= false;
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Set_DlgItemsMode().<br/>
		/// Anpassung der Dialogelemente aufgrund der Auswahl
		/// des Format.
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void SetDlgItemsMode()
		{
			// Load options and the choice between default and user format exist only in import
			// mode.
			GrpB_LoadOptions.Enabled	= !m_bDefineOnly;
			RB_StdFormat.Enabled		= !m_bDefineOnly;
			RB_UserFormat.Enabled		= !m_bDefineOnly;
			// In default mode the list and the main editing fields are locked, so the fresh
			// default object is only viewed, apart from the separator and load options.
			LV_Formate.Enabled			= !m_bUseDefaultFmt;
			EDT_Name.Enabled			= !m_bUseDefaultFmt;
			BUT_New.Enabled				= !m_bUseDefaultFmt;
			BUT_Delete.Enabled			= !m_bUseDefaultFmt;
			BUT_Save.Enabled			= !m_bUseDefaultFmt;
			CB_FileType.Enabled			= !m_bUseDefaultFmt;
			NUD_CountHeader.Enabled		= !m_bUseDefaultFmt;
			NUD_PktNr_Von.Enabled		= !m_bUseDefaultFmt;
			NUD_RW_Von.Enabled			= !m_bUseDefaultFmt;
			NUD_HW_Von.Enabled			= !m_bUseDefaultFmt;
			NUD_ZW_Von.Enabled			= !m_bUseDefaultFmt;
			NUD_KzSym_Von.Enabled		= !m_bUseDefaultFmt;
			EDT_StdKzSymbol.Enabled		= !m_bUseDefaultFmt;
			ChkB_PolyEnde.Enabled		= !m_bUseDefaultFmt;

			// Decimal and column separators apply only to the delimited type.
			bool	bIsCsv = CB_FileType.Text == aldenor.DGM.Properties.melbeVikRes.KooFileType_csv;
			RB_Komma.Enabled			= bIsCsv;
			RB_Punkt.Enabled			= bIsCsv;
			ChkB_Komma.Enabled			= bIsCsv;
			ChkB_Blank.Enabled			= bIsCsv;
			ChkB_Semikolon.Enabled		= bIsCsv;
			ChkB_Tabulator.Enabled		= bIsCsv;

			// Form feed and point-number length are used by every type except the spreadsheet, and
			// are editable only for user formats.
			bIsCsv = CB_FileType.Text != aldenor.DGM.Properties.melbeVikRes.KooFileType_xls;
			ChkB_FormFeed.Enabled		= bIsCsv && !m_bUseDefaultFmt;
			NUD_PktNr_Len.Enabled		= bIsCsv && !m_bUseDefaultFmt;

			// Field lengths apply only to fixed-width files. The polyline-end start column depends
			// only on its checkbox, its length also on the fixed-width type.
			bIsCsv = CB_FileType.Text == aldenor.DGM.Properties.melbeVikRes.KooFileType_ColumnLength;
			NUD_RW_Len.Enabled			= bIsCsv;
			NUD_HW_Len.Enabled			= bIsCsv;
			NUD_ZW_Len.Enabled			= bIsCsv;
			NUD_KzSym_Len.Enabled		= bIsCsv;
			NUD_KzPolyEnde_Von.Enabled	= ChkB_PolyEnde.Checked;
			NUD_KzPolyEnde_Len.Enabled	= bIsCsv && ChkB_PolyEnde.Checked;
			ChkB_InklKoord.Enabled		= ChkB_PolyEnde.Checked;
			EDT_Kz_PolyEnde.Enabled		= ChkB_PolyEnde.Checked && !m_bUseDefaultFmt;

            // Repeated here because SetDlgItemsData raises no change event when the polar box
            // keeps its value.
            Lbl_Meridian.Visible = ChkB_PolarKoord.Checked;
            NUD_MittMerid.Visible = ChkB_PolarKoord.Checked;


		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Get_DlgItemsData().<br/>
		/// Die Daten aus den Dialogelementen entfernen und in
		/// eine entsprechende Datenstruktur einsetzen..
		/// </summary>
		/// <history>
		///	Di., 19. Oktober 2004<br/>
		///		Neuerstellung<br/>
		///	Mi., 4. Januar 2006<br/>
		///		Änderungen hier machen auch die eigentliche Datenliste geändert werden.<br/>
		///	Fr., 15. Januar 2008<br/>
		///		Umgezogen von ...Checked()-Event auf Get_DlgItemsData(), weil es hier zentral ist.<br/>
		/// </history>
		/// ------------------------------------------------------------
		private void GetDlgItemsData()
		{
			// A comma cannot be both decimal and column separator. The message is shown and the
			// box unchecked with the guard set, so the separator handler does not re-enter this
			// method.
			if( RB_Komma.Checked && ChkB_Komma.Checked )
			{
				MessageBox.Show( this, aldenor.DGM.Properties.melbeVikRes.ERR_KommaSpacing, aldenor.DGM.Properties.melbeVikRes.FrmHeader_Error,
								 MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				m_bEventOff				= true;
				ChkB_Komma.Checked		= false;
				m_bEventOff				= false;
			}

			// Daten aktualisieren
			m_clAktFormat.m_szName		= EDT_Name.Text.Trim();
			m_clAktFormat.m_szSymbolTableFile	= EDT_SymbolFileName.Text.Trim();
			m_clAktFormat.m_csStdKzSymbol	= EDT_StdKzSymbol.Text.Trim();
			// Any selection other than the fixed-width entry, including the spreadsheet entry, is
			// stored as ASCII_csv.
			m_clAktFormat.m_eTyp		= eDGM_KooFileType.ASCII_csv;
			if( CB_FileType.Text.Equals( aldenor.DGM.Properties.melbeVikRes.KooFileType_ColumnLength ) )	m_clAktFormat.m_eTyp = eDGM_KooFileType.ASCII_ColumnLength;
			m_clAktFormat.m_bTrennDeziKomma	= RB_Komma.Checked;
			// Rebuilt in a fixed order of semicolon, comma, blank and tab. For example, Komma and
			// Tabulator give ",\t".
			m_clAktFormat.m_csTrennColumn = "";
			if( ChkB_Semikolon.Checked )	m_clAktFormat.m_csTrennColumn += ";";
			if( ChkB_Komma.Checked )		m_clAktFormat.m_csTrennColumn += ",";
			if( ChkB_Blank.Checked )		m_clAktFormat.m_csTrennColumn += " ";
			if( ChkB_Tabulator.Checked )	m_clAktFormat.m_csTrennColumn += "\t";
			m_clAktFormat.m_bMitFormFeed	= ChkB_FormFeed.Checked;
			// Casting the decimal values to int cuts off any fraction.
			m_clAktFormat.m_nKopfzeilen		= (int) NUD_CountHeader.Value;
			m_clAktFormat.m_nSpPktNr		= (int) NUD_PktNr_Von.Value;
			m_clAktFormat.m_nLenPktNr		= (int) NUD_PktNr_Len.Value;
			m_clAktFormat.m_nSpX			= (int) NUD_RW_Von.Value;
			m_clAktFormat.m_nLenX			= (int) NUD_RW_Len.Value;
			m_clAktFormat.m_nSpY			= (int) NUD_HW_Von.Value;
			m_clAktFormat.m_nLenY			= (int) NUD_HW_Len.Value;
			m_clAktFormat.m_nSpZ			= (int) NUD_ZW_Von.Value;
			m_clAktFormat.m_nLenZ			= (int) NUD_ZW_Len.Value;
			m_clAktFormat.m_nSpKzSymbol		= (int) NUD_KzSym_Von.Value;
			m_clAktFormat.m_nLenKzSymbol	= (int) NUD_KzSym_Len.Value;
			m_clAktFormat.m_nSpKzPoly		= (int) NUD_KzPolyEnde_Von.Value;
			m_clAktFormat.m_nLenKzPoly		= (int) NUD_KzPolyEnde_Len.Value;
			m_clAktFormat.m_dZundef			= (double) NUD_Zundef.Value;
			m_clAktFormat.m_bMitKzPolyline	= ChkB_PolyEnde.Checked;
			m_clAktFormat.m_bKzInclKoordinaten	= ChkB_InklKoord.Checked;
			// Unlike the other text fields this one is not trimmed, so leading and trailing blanks
			// stay part of the marker.
			m_clAktFormat.m_szKzNewLine		= EDT_Kz_PolyEnde.Text;
            m_clAktFormat.m_bTransformPolarKoordinaten = ChkB_PolarKoord.Checked;
            m_clAktFormat.m_dMittlMeridian  = (int) NUD_MittMerid.Value;
            
		}

		#endregion // Methoden

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's component container; the base call disposes the child
			// controls.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LV_Formate = new System.Windows.Forms.ListView();
			this.LV_FileData = new System.Windows.Forms.ListView();
			this.LV_InputResult = new System.Windows.Forms.ListView();
			this.GrpB_Format = new System.Windows.Forms.GroupBox();
			this.Lbl_Meridian = new System.Windows.Forms.Label();
			this.NUD_MittMerid = new System.Windows.Forms.NumericUpDown();
			this.ChkB_PolarKoord = new System.Windows.Forms.CheckBox();
			this.BUT_LoadFile = new System.Windows.Forms.Button();
			this.EDT_InputFile = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.BUT_SymbolDatei = new System.Windows.Forms.Button();
			this.RB_UserFormat = new System.Windows.Forms.RadioButton();
			this.RB_StdFormat = new System.Windows.Forms.RadioButton();
			this.EDT_StdKzSymbol = new System.Windows.Forms.TextBox();
			this.BUT_Delete = new System.Windows.Forms.Button();
			this.ChkB_PolyEnde = new System.Windows.Forms.CheckBox();
			this.PNL_TrennColumn = new System.Windows.Forms.Panel();
			this.ChkB_Tabulator = new System.Windows.Forms.CheckBox();
			this.ChkB_Blank = new System.Windows.Forms.CheckBox();
			this.ChkB_Semikolon = new System.Windows.Forms.CheckBox();
			this.ChkB_Komma = new System.Windows.Forms.CheckBox();
			this.label12 = new System.Windows.Forms.Label();
			this.PNL_TrennDezimal = new System.Windows.Forms.Panel();
			this.RB_Punkt = new System.Windows.Forms.RadioButton();
			this.RB_Komma = new System.Windows.Forms.RadioButton();
			this.label13 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.CB_FileType = new System.Windows.Forms.ComboBox();
			this.EDT_Kz_PolyEnde = new System.Windows.Forms.TextBox();
			this.BUT_Save = new System.Windows.Forms.Button();
			this.BUT_New = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.ChkB_InklKoord = new System.Windows.Forms.CheckBox();
			this.NUD_Zundef = new System.Windows.Forms.NumericUpDown();
			this.NUD_KzPolyEnde_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_KzPolyEnde_Von = new System.Windows.Forms.NumericUpDown();
			this.NUD_KzSym_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_KzSym_Von = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.NUD_ZW_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_ZW_Von = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.NUD_HW_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_HW_Von = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.NUD_RW_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_RW_Von = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.NUD_PktNr_Len = new System.Windows.Forms.NumericUpDown();
			this.NUD_PktNr_Von = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.NUD_CountHeader = new System.Windows.Forms.NumericUpDown();
			this.label9 = new System.Windows.Forms.Label();
			this.ChkB_FormFeed = new System.Windows.Forms.CheckBox();
			this.EDT_SymbolFileName = new System.Windows.Forms.TextBox();
			this.EDT_Name = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.ChkB_CreatePoly = new System.Windows.Forms.CheckBox();
			this.ChkB_ShowPktSymbol = new System.Windows.Forms.CheckBox();
			this.BUT_Help = new System.Windows.Forms.Button();
			this.BUT_Cancel = new System.Windows.Forms.Button();
			this.BUT_Ok = new System.Windows.Forms.Button();
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.GrpB_LoadOptions = new System.Windows.Forms.GroupBox();
			this.NUD_Dezimal = new System.Windows.Forms.NumericUpDown();
			this.NUD_TextHeight = new System.Windows.Forms.NumericUpDown();
			this.NUD_Massstab = new System.Windows.Forms.NumericUpDown();
			this.EDT_Layer = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.GrpB_Format.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_MittMerid)).BeginInit();
			this.PNL_TrennColumn.SuspendLayout();
			this.PNL_TrennDezimal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Zundef)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzPolyEnde_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzPolyEnde_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzSym_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzSym_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ZW_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ZW_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_HW_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_HW_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_RW_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_RW_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_PktNr_Len)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_PktNr_Von)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_CountHeader)).BeginInit();
			this.GrpB_LoadOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Dezimal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_TextHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Massstab)).BeginInit();
			this.SuspendLayout();
			// 
			// LV_Formate
			// 
			this.LV_Formate.FullRowSelect = true;
			this.LV_Formate.GridLines = true;
			this.LV_Formate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LV_Formate.HideSelection = false;
			this.LV_Formate.Location = new System.Drawing.Point(12, 12);
			this.LV_Formate.MultiSelect = false;
			this.LV_Formate.Name = "LV_Formate";
			this.LV_Formate.Size = new System.Drawing.Size(595, 207);
			this.LV_Formate.TabIndex = 0;
			this.LV_Formate.UseCompatibleStateImageBehavior = false;
			this.LV_Formate.View = System.Windows.Forms.View.Details;
			this.LV_Formate.SelectedIndexChanged += new System.EventHandler(this.LV_Formate_SelectedIndexChanged);
			// 
			// LV_FileData
			// 
			this.LV_FileData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LV_FileData.FullRowSelect = true;
			this.LV_FileData.GridLines = true;
			this.LV_FileData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LV_FileData.HideSelection = false;
			this.LV_FileData.Location = new System.Drawing.Point(12, 225);
			this.LV_FileData.MultiSelect = false;
			this.LV_FileData.Name = "LV_FileData";
			this.LV_FileData.Size = new System.Drawing.Size(595, 125);
			this.LV_FileData.TabIndex = 1;
			this.LV_FileData.UseCompatibleStateImageBehavior = false;
			this.LV_FileData.View = System.Windows.Forms.View.Details;
			// 
			// LV_InputResult
			// 
			this.LV_InputResult.FullRowSelect = true;
			this.LV_InputResult.GridLines = true;
			this.LV_InputResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LV_InputResult.HideSelection = false;
			this.LV_InputResult.Location = new System.Drawing.Point(12, 356);
			this.LV_InputResult.MultiSelect = false;
			this.LV_InputResult.Name = "LV_InputResult";
			this.LV_InputResult.Size = new System.Drawing.Size(595, 133);
			this.LV_InputResult.TabIndex = 2;
			this.LV_InputResult.UseCompatibleStateImageBehavior = false;
			this.LV_InputResult.View = System.Windows.Forms.View.Details;
			// 
			// GrpB_Format
			// 
			this.GrpB_Format.Controls.Add(this.Lbl_Meridian);
			this.GrpB_Format.Controls.Add(this.NUD_MittMerid);
			this.GrpB_Format.Controls.Add(this.ChkB_PolarKoord);
			this.GrpB_Format.Controls.Add(this.BUT_LoadFile);
			this.GrpB_Format.Controls.Add(this.EDT_InputFile);
			this.GrpB_Format.Controls.Add(this.label14);
			this.GrpB_Format.Controls.Add(this.BUT_SymbolDatei);
			this.GrpB_Format.Controls.Add(this.RB_UserFormat);
			this.GrpB_Format.Controls.Add(this.RB_StdFormat);
			this.GrpB_Format.Controls.Add(this.EDT_StdKzSymbol);
			this.GrpB_Format.Controls.Add(this.BUT_Delete);
			this.GrpB_Format.Controls.Add(this.ChkB_PolyEnde);
			this.GrpB_Format.Controls.Add(this.PNL_TrennColumn);
			this.GrpB_Format.Controls.Add(this.label12);
			this.GrpB_Format.Controls.Add(this.PNL_TrennDezimal);
			this.GrpB_Format.Controls.Add(this.label13);
			this.GrpB_Format.Controls.Add(this.label3);
			this.GrpB_Format.Controls.Add(this.CB_FileType);
			this.GrpB_Format.Controls.Add(this.EDT_Kz_PolyEnde);
			this.GrpB_Format.Controls.Add(this.BUT_Save);
			this.GrpB_Format.Controls.Add(this.BUT_New);
			this.GrpB_Format.Controls.Add(this.label11);
			this.GrpB_Format.Controls.Add(this.label10);
			this.GrpB_Format.Controls.Add(this.ChkB_InklKoord);
			this.GrpB_Format.Controls.Add(this.NUD_Zundef);
			this.GrpB_Format.Controls.Add(this.NUD_KzPolyEnde_Len);
			this.GrpB_Format.Controls.Add(this.NUD_KzPolyEnde_Von);
			this.GrpB_Format.Controls.Add(this.NUD_KzSym_Len);
			this.GrpB_Format.Controls.Add(this.NUD_KzSym_Von);
			this.GrpB_Format.Controls.Add(this.label8);
			this.GrpB_Format.Controls.Add(this.NUD_ZW_Len);
			this.GrpB_Format.Controls.Add(this.NUD_ZW_Von);
			this.GrpB_Format.Controls.Add(this.label7);
			this.GrpB_Format.Controls.Add(this.NUD_HW_Len);
			this.GrpB_Format.Controls.Add(this.NUD_HW_Von);
			this.GrpB_Format.Controls.Add(this.label6);
			this.GrpB_Format.Controls.Add(this.NUD_RW_Len);
			this.GrpB_Format.Controls.Add(this.NUD_RW_Von);
			this.GrpB_Format.Controls.Add(this.label5);
			this.GrpB_Format.Controls.Add(this.NUD_PktNr_Len);
			this.GrpB_Format.Controls.Add(this.NUD_PktNr_Von);
			this.GrpB_Format.Controls.Add(this.label4);
			this.GrpB_Format.Controls.Add(this.NUD_CountHeader);
			this.GrpB_Format.Controls.Add(this.label9);
			this.GrpB_Format.Controls.Add(this.ChkB_FormFeed);
			this.GrpB_Format.Controls.Add(this.EDT_SymbolFileName);
			this.GrpB_Format.Controls.Add(this.EDT_Name);
			this.GrpB_Format.Controls.Add(this.label2);
			this.GrpB_Format.Controls.Add(this.label1);
			this.GrpB_Format.Location = new System.Drawing.Point(627, 12);
			this.GrpB_Format.Name = "GrpB_Format";
			this.GrpB_Format.Size = new System.Drawing.Size(347, 548);
			this.GrpB_Format.TabIndex = 3;
			this.GrpB_Format.TabStop = false;
			this.GrpB_Format.Text = "Einstellungen";
			// 
			// Lbl_Meridian
			// 
			this.Lbl_Meridian.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Lbl_Meridian.AutoSize = true;
			this.Lbl_Meridian.Location = new System.Drawing.Point(235, 389);
			this.Lbl_Meridian.Name = "Lbl_Meridian";
			this.Lbl_Meridian.Size = new System.Drawing.Size(50, 13);
			this.Lbl_Meridian.TabIndex = 50;
			this.Lbl_Meridian.Text = "Meridian:";
			// 
			// NUD_MittMerid
			// 
			this.NUD_MittMerid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_MittMerid.Increment = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.NUD_MittMerid.Location = new System.Drawing.Point(291, 387);
			this.NUD_MittMerid.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.NUD_MittMerid.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.NUD_MittMerid.Name = "NUD_MittMerid";
			this.NUD_MittMerid.Size = new System.Drawing.Size(39, 20);
			this.NUD_MittMerid.TabIndex = 49;
			this.NUD_MittMerid.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NUD_MittMerid.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			// 
			// ChkB_PolarKoord
			// 
			this.ChkB_PolarKoord.AutoSize = true;
			this.ChkB_PolarKoord.Location = new System.Drawing.Point(234, 362);
			this.ChkB_PolarKoord.Name = "ChkB_PolarKoord";
			this.ChkB_PolarKoord.Size = new System.Drawing.Size(106, 17);
			this.ChkB_PolarKoord.TabIndex = 48;
			this.ChkB_PolarKoord.Text = "Polarkoordinaten";
			this.ChkB_PolarKoord.UseVisualStyleBackColor = true;
			this.ChkB_PolarKoord.CheckedChanged += new System.EventHandler(this.ChkB_PolarKoord_CheckedChanged);
			// 
			// BUT_LoadFile
			// 
			this.BUT_LoadFile.Location = new System.Drawing.Point(283, 110);
			this.BUT_LoadFile.Name = "BUT_LoadFile";
			this.BUT_LoadFile.Size = new System.Drawing.Size(41, 23);
			this.BUT_LoadFile.TabIndex = 47;
			this.BUT_LoadFile.Text = "...";
			this.BUT_LoadFile.UseVisualStyleBackColor = true;
			this.BUT_LoadFile.Click += new System.EventHandler(this.BUT_LoadFile_Click);
			// 
			// EDT_InputFile
			// 
			this.EDT_InputFile.Location = new System.Drawing.Point(120, 112);
			this.EDT_InputFile.Name = "EDT_InputFile";
			this.EDT_InputFile.Size = new System.Drawing.Size(157, 20);
			this.EDT_InputFile.TabIndex = 46;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(6, 115);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(90, 13);
			this.label14.TabIndex = 45;
			this.label14.Text = "Koordinatendatei:";
			// 
			// BUT_SymbolDatei
			// 
			this.BUT_SymbolDatei.Location = new System.Drawing.Point(283, 84);
			this.BUT_SymbolDatei.Name = "BUT_SymbolDatei";
			this.BUT_SymbolDatei.Size = new System.Drawing.Size(41, 23);
			this.BUT_SymbolDatei.TabIndex = 44;
			this.BUT_SymbolDatei.Text = "...";
			this.BUT_SymbolDatei.UseVisualStyleBackColor = true;
			this.BUT_SymbolDatei.Click += new System.EventHandler(this.BUT_SymbolDatei_Click);
			// 
			// RB_UserFormat
			// 
			this.RB_UserFormat.AutoSize = true;
			this.RB_UserFormat.Location = new System.Drawing.Point(121, 28);
			this.RB_UserFormat.Name = "RB_UserFormat";
			this.RB_UserFormat.Size = new System.Drawing.Size(96, 17);
			this.RB_UserFormat.TabIndex = 3;
			this.RB_UserFormat.TabStop = true;
			this.RB_UserFormat.Text = "Benutzerformat";
			this.RB_UserFormat.UseVisualStyleBackColor = true;
			// 
			// RB_StdFormat
			// 
			this.RB_StdFormat.AutoSize = true;
			this.RB_StdFormat.Location = new System.Drawing.Point(9, 28);
			this.RB_StdFormat.Name = "RB_StdFormat";
			this.RB_StdFormat.Size = new System.Drawing.Size(97, 17);
			this.RB_StdFormat.TabIndex = 2;
			this.RB_StdFormat.TabStop = true;
			this.RB_StdFormat.Text = "Standardformat";
			this.RB_StdFormat.UseVisualStyleBackColor = true;
			this.RB_StdFormat.CheckedChanged += new System.EventHandler(this.RB_StdFormat_CheckedChanged);
			// 
			// EDT_StdKzSymbol
			// 
			this.EDT_StdKzSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.EDT_StdKzSymbol.Location = new System.Drawing.Point(234, 438);
			this.EDT_StdKzSymbol.Name = "EDT_StdKzSymbol";
			this.EDT_StdKzSymbol.Size = new System.Drawing.Size(96, 20);
			this.EDT_StdKzSymbol.TabIndex = 43;
			// 
			// BUT_Delete
			// 
			this.BUT_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_Delete.Location = new System.Drawing.Point(101, 519);
			this.BUT_Delete.Name = "BUT_Delete";
			this.BUT_Delete.Size = new System.Drawing.Size(85, 23);
			this.BUT_Delete.TabIndex = 42;
			this.BUT_Delete.Text = "Löschen";
			this.BUT_Delete.UseVisualStyleBackColor = true;
			this.BUT_Delete.Click += new System.EventHandler(this.BUT_Delete_Click);
			// 
			// ChkB_PolyEnde
			// 
			this.ChkB_PolyEnde.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ChkB_PolyEnde.AutoSize = true;
			this.ChkB_PolyEnde.Location = new System.Drawing.Point(9, 466);
			this.ChkB_PolyEnde.Name = "ChkB_PolyEnde";
			this.ChkB_PolyEnde.Size = new System.Drawing.Size(109, 17);
			this.ChkB_PolyEnde.TabIndex = 41;
			this.ChkB_PolyEnde.Text = "Kz. Polygonende:";
			this.ChkB_PolyEnde.UseVisualStyleBackColor = true;
			this.ChkB_PolyEnde.CheckedChanged += new System.EventHandler(this.ChkB_PolyEnde_CheckedChanged);
			// 
			// PNL_TrennColumn
			// 
			this.PNL_TrennColumn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PNL_TrennColumn.Controls.Add(this.ChkB_Tabulator);
			this.PNL_TrennColumn.Controls.Add(this.ChkB_Blank);
			this.PNL_TrennColumn.Controls.Add(this.ChkB_Semikolon);
			this.PNL_TrennColumn.Controls.Add(this.ChkB_Komma);
			this.PNL_TrennColumn.Location = new System.Drawing.Point(120, 202);
			this.PNL_TrennColumn.Name = "PNL_TrennColumn";
			this.PNL_TrennColumn.Size = new System.Drawing.Size(204, 52);
			this.PNL_TrennColumn.TabIndex = 40;
			// 
			// ChkB_Tabulator
			// 
			this.ChkB_Tabulator.AutoSize = true;
			this.ChkB_Tabulator.Location = new System.Drawing.Point(94, 29);
			this.ChkB_Tabulator.Name = "ChkB_Tabulator";
			this.ChkB_Tabulator.Size = new System.Drawing.Size(71, 17);
			this.ChkB_Tabulator.TabIndex = 3;
			this.ChkB_Tabulator.Text = "Tabulator";
			this.ChkB_Tabulator.UseVisualStyleBackColor = true;
			this.ChkB_Tabulator.CheckedChanged += new System.EventHandler(this.ChkB_ColumnSeparator_CheckedChanged);
			// 
			// ChkB_Blank
			// 
			this.ChkB_Blank.AutoSize = true;
			this.ChkB_Blank.Location = new System.Drawing.Point(3, 29);
			this.ChkB_Blank.Name = "ChkB_Blank";
			this.ChkB_Blank.Size = new System.Drawing.Size(84, 17);
			this.ChkB_Blank.TabIndex = 2;
			this.ChkB_Blank.Text = "Leerzeichen";
			this.ChkB_Blank.UseVisualStyleBackColor = true;
			this.ChkB_Blank.CheckedChanged += new System.EventHandler(this.ChkB_ColumnSeparator_CheckedChanged);
			// 
			// ChkB_Semikolon
			// 
			this.ChkB_Semikolon.AutoSize = true;
			this.ChkB_Semikolon.Location = new System.Drawing.Point(94, 6);
			this.ChkB_Semikolon.Name = "ChkB_Semikolon";
			this.ChkB_Semikolon.Size = new System.Drawing.Size(75, 17);
			this.ChkB_Semikolon.TabIndex = 1;
			this.ChkB_Semikolon.Text = "Semikolon";
			this.ChkB_Semikolon.UseVisualStyleBackColor = true;
			this.ChkB_Semikolon.CheckedChanged += new System.EventHandler(this.ChkB_ColumnSeparator_CheckedChanged);
			// 
			// ChkB_Komma
			// 
			this.ChkB_Komma.AutoSize = true;
			this.ChkB_Komma.Location = new System.Drawing.Point(3, 6);
			this.ChkB_Komma.Name = "ChkB_Komma";
			this.ChkB_Komma.Size = new System.Drawing.Size(61, 17);
			this.ChkB_Komma.TabIndex = 0;
			this.ChkB_Komma.Text = "Komma";
			this.ChkB_Komma.UseVisualStyleBackColor = true;
			this.ChkB_Komma.CheckedChanged += new System.EventHandler(this.ChkB_ColumnSeparator_CheckedChanged);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(6, 209);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(107, 13);
			this.label12.TabIndex = 39;
			this.label12.Text = "Spaltentrennzeichen:";
			// 
			// PNL_TrennDezimal
			// 
			this.PNL_TrennDezimal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PNL_TrennDezimal.Controls.Add(this.RB_Punkt);
			this.PNL_TrennDezimal.Controls.Add(this.RB_Komma);
			this.PNL_TrennDezimal.Location = new System.Drawing.Point(120, 168);
			this.PNL_TrennDezimal.Name = "PNL_TrennDezimal";
			this.PNL_TrennDezimal.Size = new System.Drawing.Size(204, 28);
			this.PNL_TrennDezimal.TabIndex = 38;
			// 
			// RB_Punkt
			// 
			this.RB_Punkt.AutoSize = true;
			this.RB_Punkt.Location = new System.Drawing.Point(94, 4);
			this.RB_Punkt.Name = "RB_Punkt";
			this.RB_Punkt.Size = new System.Drawing.Size(53, 17);
			this.RB_Punkt.TabIndex = 1;
			this.RB_Punkt.TabStop = true;
			this.RB_Punkt.Text = "Punkt";
			this.RB_Punkt.UseVisualStyleBackColor = true;
			this.RB_Punkt.CheckedChanged += new System.EventHandler(this.RB_TrennDeziKomma_CheckedChanged);
			// 
			// RB_Komma
			// 
			this.RB_Komma.AutoSize = true;
			this.RB_Komma.Location = new System.Drawing.Point(3, 4);
			this.RB_Komma.Name = "RB_Komma";
			this.RB_Komma.Size = new System.Drawing.Size(60, 17);
			this.RB_Komma.TabIndex = 0;
			this.RB_Komma.TabStop = true;
			this.RB_Komma.Text = "Komma";
			this.RB_Komma.UseVisualStyleBackColor = true;
			this.RB_Komma.CheckedChanged += new System.EventHandler(this.RB_TrennDeziKomma_CheckedChanged);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(6, 175);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(108, 13);
			this.label13.TabIndex = 37;
			this.label13.Text = "Dezimaltrennzeichen:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 144);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(49, 13);
			this.label3.TabIndex = 36;
			this.label3.Text = "Dateityp:";
			// 
			// CB_FileType
			// 
			this.CB_FileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_FileType.FormattingEnabled = true;
			this.CB_FileType.Location = new System.Drawing.Point(120, 141);
			this.CB_FileType.Name = "CB_FileType";
			this.CB_FileType.Size = new System.Drawing.Size(204, 21);
			this.CB_FileType.TabIndex = 35;
			this.CB_FileType.SelectedIndexChanged += new System.EventHandler(this.CB_FileType_SelectedIndexChanged);
			// 
			// EDT_Kz_PolyEnde
			// 
			this.EDT_Kz_PolyEnde.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.EDT_Kz_PolyEnde.Location = new System.Drawing.Point(234, 464);
			this.EDT_Kz_PolyEnde.Name = "EDT_Kz_PolyEnde";
			this.EDT_Kz_PolyEnde.Size = new System.Drawing.Size(96, 20);
			this.EDT_Kz_PolyEnde.TabIndex = 34;
			// 
			// BUT_Save
			// 
			this.BUT_Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_Save.Location = new System.Drawing.Point(246, 519);
			this.BUT_Save.Name = "BUT_Save";
			this.BUT_Save.Size = new System.Drawing.Size(85, 23);
			this.BUT_Save.TabIndex = 33;
			this.BUT_Save.Text = "Übernehmen";
			this.BUT_Save.UseVisualStyleBackColor = true;
			this.BUT_Save.Click += new System.EventHandler(this.BUT_Save_Click);
			// 
			// BUT_New
			// 
			this.BUT_New.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_New.Location = new System.Drawing.Point(10, 519);
			this.BUT_New.Name = "BUT_New";
			this.BUT_New.Size = new System.Drawing.Size(85, 23);
			this.BUT_New.TabIndex = 32;
			this.BUT_New.Text = "Neu";
			this.BUT_New.UseVisualStyleBackColor = true;
			this.BUT_New.Click += new System.EventHandler(this.BUT_New_Click);
			// 
			// label11
			// 
			this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(174, 319);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(37, 13);
			this.label11.TabIndex = 31;
			this.label11.Text = "Länge";
			// 
			// label10
			// 
			this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(117, 319);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(25, 13);
			this.label10.TabIndex = 30;
			this.label10.Text = "von";
			// 
			// ChkB_InklKoord
			// 
			this.ChkB_InklKoord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ChkB_InklKoord.AutoSize = true;
			this.ChkB_InklKoord.Location = new System.Drawing.Point(120, 491);
			this.ChkB_InklKoord.Name = "ChkB_InklKoord";
			this.ChkB_InklKoord.Size = new System.Drawing.Size(105, 17);
			this.ChkB_InklKoord.TabIndex = 29;
			this.ChkB_InklKoord.Text = "inkl. Koordinaten";
			this.ChkB_InklKoord.UseVisualStyleBackColor = true;
			// 
			// NUD_Zundef
			// 
			this.NUD_Zundef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_Zundef.DecimalPlaces = 2;
			this.NUD_Zundef.Location = new System.Drawing.Point(234, 413);
			this.NUD_Zundef.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.NUD_Zundef.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.NUD_Zundef.Name = "NUD_Zundef";
			this.NUD_Zundef.Size = new System.Drawing.Size(96, 20);
			this.NUD_Zundef.TabIndex = 27;
			this.NUD_Zundef.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_KzPolyEnde_Len
			// 
			this.NUD_KzPolyEnde_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_KzPolyEnde_Len.Location = new System.Drawing.Point(177, 465);
			this.NUD_KzPolyEnde_Len.Name = "NUD_KzPolyEnde_Len";
			this.NUD_KzPolyEnde_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_KzPolyEnde_Len.TabIndex = 25;
			this.NUD_KzPolyEnde_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_KzPolyEnde_Von
			// 
			this.NUD_KzPolyEnde_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_KzPolyEnde_Von.Location = new System.Drawing.Point(120, 465);
			this.NUD_KzPolyEnde_Von.Name = "NUD_KzPolyEnde_Von";
			this.NUD_KzPolyEnde_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_KzPolyEnde_Von.TabIndex = 24;
			this.NUD_KzPolyEnde_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_KzSym_Len
			// 
			this.NUD_KzSym_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_KzSym_Len.Location = new System.Drawing.Point(177, 439);
			this.NUD_KzSym_Len.Name = "NUD_KzSym_Len";
			this.NUD_KzSym_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_KzSym_Len.TabIndex = 22;
			this.NUD_KzSym_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_KzSym_Von
			// 
			this.NUD_KzSym_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_KzSym_Von.Location = new System.Drawing.Point(120, 439);
			this.NUD_KzSym_Von.Name = "NUD_KzSym_Von";
			this.NUD_KzSym_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_KzSym_Von.TabIndex = 21;
			this.NUD_KzSym_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 446);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(107, 13);
			this.label8.TabIndex = 20;
			this.label8.Text = "Kz. Symbol / Default:";
			// 
			// NUD_ZW_Len
			// 
			this.NUD_ZW_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_ZW_Len.Location = new System.Drawing.Point(177, 413);
			this.NUD_ZW_Len.Name = "NUD_ZW_Len";
			this.NUD_ZW_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_ZW_Len.TabIndex = 19;
			this.NUD_ZW_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_ZW_Von
			// 
			this.NUD_ZW_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_ZW_Von.Location = new System.Drawing.Point(120, 413);
			this.NUD_ZW_Von.Name = "NUD_ZW_Von";
			this.NUD_ZW_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_ZW_Von.TabIndex = 18;
			this.NUD_ZW_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 420);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(77, 13);
			this.label7.TabIndex = 17;
			this.label7.Text = "Höhe / undef.:";
			// 
			// NUD_HW_Len
			// 
			this.NUD_HW_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_HW_Len.Location = new System.Drawing.Point(177, 387);
			this.NUD_HW_Len.Name = "NUD_HW_Len";
			this.NUD_HW_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_HW_Len.TabIndex = 16;
			this.NUD_HW_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_HW_Von
			// 
			this.NUD_HW_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_HW_Von.Location = new System.Drawing.Point(120, 387);
			this.NUD_HW_Von.Name = "NUD_HW_Von";
			this.NUD_HW_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_HW_Von.TabIndex = 15;
			this.NUD_HW_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 394);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 13);
			this.label6.TabIndex = 14;
			this.label6.Text = "Hochwert:";
			// 
			// NUD_RW_Len
			// 
			this.NUD_RW_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_RW_Len.Location = new System.Drawing.Point(177, 361);
			this.NUD_RW_Len.Name = "NUD_RW_Len";
			this.NUD_RW_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_RW_Len.TabIndex = 13;
			this.NUD_RW_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_RW_Von
			// 
			this.NUD_RW_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_RW_Von.Location = new System.Drawing.Point(120, 361);
			this.NUD_RW_Von.Name = "NUD_RW_Von";
			this.NUD_RW_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_RW_Von.TabIndex = 12;
			this.NUD_RW_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 368);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 13);
			this.label5.TabIndex = 11;
			this.label5.Text = "Rechtswert:";
			// 
			// NUD_PktNr_Len
			// 
			this.NUD_PktNr_Len.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_PktNr_Len.Location = new System.Drawing.Point(177, 335);
			this.NUD_PktNr_Len.Name = "NUD_PktNr_Len";
			this.NUD_PktNr_Len.Size = new System.Drawing.Size(51, 20);
			this.NUD_PktNr_Len.TabIndex = 10;
			this.NUD_PktNr_Len.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_PktNr_Von
			// 
			this.NUD_PktNr_Von.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_PktNr_Von.Location = new System.Drawing.Point(120, 335);
			this.NUD_PktNr_Von.Name = "NUD_PktNr_Von";
			this.NUD_PktNr_Von.Size = new System.Drawing.Size(51, 20);
			this.NUD_PktNr_Von.TabIndex = 9;
			this.NUD_PktNr_Von.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 342);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(55, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Punkt-Nr.:";
			// 
			// NUD_CountHeader
			// 
			this.NUD_CountHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUD_CountHeader.Location = new System.Drawing.Point(120, 286);
			this.NUD_CountHeader.Name = "NUD_CountHeader";
			this.NUD_CountHeader.Size = new System.Drawing.Size(51, 20);
			this.NUD_CountHeader.TabIndex = 7;
			this.NUD_CountHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label9
			// 
			this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 288);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(83, 13);
			this.label9.TabIndex = 6;
			this.label9.Text = "Anz. Kopfzeilen:";
			// 
			// ChkB_FormFeed
			// 
			this.ChkB_FormFeed.AutoSize = true;
			this.ChkB_FormFeed.Location = new System.Drawing.Point(10, 260);
			this.ChkB_FormFeed.Name = "ChkB_FormFeed";
			this.ChkB_FormFeed.Size = new System.Drawing.Size(116, 17);
			this.ChkB_FormFeed.TabIndex = 5;
			this.ChkB_FormFeed.Text = "mit Seitenvorschub";
			this.ChkB_FormFeed.UseVisualStyleBackColor = true;
			// 
			// EDT_SymbolFileName
			// 
			this.EDT_SymbolFileName.Location = new System.Drawing.Point(120, 86);
			this.EDT_SymbolFileName.Name = "EDT_SymbolFileName";
			this.EDT_SymbolFileName.Size = new System.Drawing.Size(157, 20);
			this.EDT_SymbolFileName.TabIndex = 3;
			// 
			// EDT_Name
			// 
			this.EDT_Name.Location = new System.Drawing.Point(121, 60);
			this.EDT_Name.Name = "EDT_Name";
			this.EDT_Name.Size = new System.Drawing.Size(204, 20);
			this.EDT_Name.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 89);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(67, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Symboldatei:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Bezeichnung:";
			// 
			// ChkB_CreatePoly
			// 
			this.ChkB_CreatePoly.AutoSize = true;
			this.ChkB_CreatePoly.Location = new System.Drawing.Point(203, 19);
			this.ChkB_CreatePoly.Name = "ChkB_CreatePoly";
			this.ChkB_CreatePoly.Size = new System.Drawing.Size(165, 17);
			this.ChkB_CreatePoly.TabIndex = 45;
			this.ChkB_CreatePoly.Text = "Punkte zu Polylinie verbinden";
			this.ChkB_CreatePoly.UseVisualStyleBackColor = true;
			// 
			// ChkB_ShowPktSymbol
			// 
			this.ChkB_ShowPktSymbol.AutoSize = true;
			this.ChkB_ShowPktSymbol.Location = new System.Drawing.Point(15, 19);
			this.ChkB_ShowPktSymbol.Name = "ChkB_ShowPktSymbol";
			this.ChkB_ShowPktSymbol.Size = new System.Drawing.Size(140, 17);
			this.ChkB_ShowPktSymbol.TabIndex = 44;
			this.ChkB_ShowPktSymbol.Text = "Punktsymbole darstellen";
			this.ChkB_ShowPktSymbol.UseVisualStyleBackColor = true;
			// 
			// BUT_Help
			// 
			this.BUT_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_Help.Location = new System.Drawing.Point(899, 578);
			this.BUT_Help.Name = "BUT_Help";
			this.BUT_Help.Size = new System.Drawing.Size(75, 23);
			this.BUT_Help.TabIndex = 15;
			this.BUT_Help.Text = "Hilfe";
			this.BUT_Help.UseVisualStyleBackColor = true;
			this.BUT_Help.Click += new System.EventHandler(this.But_Help_Click);
			// 
			// BUT_Cancel
			// 
			this.BUT_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BUT_Cancel.Location = new System.Drawing.Point(818, 578);
			this.BUT_Cancel.Name = "BUT_Cancel";
			this.BUT_Cancel.Size = new System.Drawing.Size(75, 23);
			this.BUT_Cancel.TabIndex = 14;
			this.BUT_Cancel.Text = "Abbrechen";
			this.BUT_Cancel.UseVisualStyleBackColor = true;
			this.BUT_Cancel.Click += new System.EventHandler(this.But_Cancel_Click);
			// 
			// BUT_Ok
			// 
			this.BUT_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BUT_Ok.Location = new System.Drawing.Point(732, 578);
			this.BUT_Ok.Name = "BUT_Ok";
			this.BUT_Ok.Size = new System.Drawing.Size(75, 23);
			this.BUT_Ok.TabIndex = 13;
			this.BUT_Ok.Text = "OK";
			this.BUT_Ok.UseVisualStyleBackColor = true;
			this.BUT_Ok.Click += new System.EventHandler(this.But_Ok_Click);
			// 
			// dlgOpenFile
			// 
			this.dlgOpenFile.FileName = "openFileDialog1";
			// 
			// GrpB_LoadOptions
			// 
			this.GrpB_LoadOptions.Controls.Add(this.NUD_Dezimal);
			this.GrpB_LoadOptions.Controls.Add(this.NUD_TextHeight);
			this.GrpB_LoadOptions.Controls.Add(this.ChkB_CreatePoly);
			this.GrpB_LoadOptions.Controls.Add(this.NUD_Massstab);
			this.GrpB_LoadOptions.Controls.Add(this.ChkB_ShowPktSymbol);
			this.GrpB_LoadOptions.Controls.Add(this.EDT_Layer);
			this.GrpB_LoadOptions.Controls.Add(this.label16);
			this.GrpB_LoadOptions.Controls.Add(this.label18);
			this.GrpB_LoadOptions.Location = new System.Drawing.Point(12, 495);
			this.GrpB_LoadOptions.Name = "GrpB_LoadOptions";
			this.GrpB_LoadOptions.Size = new System.Drawing.Size(595, 106);
			this.GrpB_LoadOptions.TabIndex = 36;
			this.GrpB_LoadOptions.TabStop = false;
			// 
			// NUD_Dezimal
			// 
			this.NUD_Dezimal.Location = new System.Drawing.Point(407, 71);
			this.NUD_Dezimal.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.NUD_Dezimal.Name = "NUD_Dezimal";
			this.NUD_Dezimal.Size = new System.Drawing.Size(96, 20);
			this.NUD_Dezimal.TabIndex = 31;
			this.NUD_Dezimal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// NUD_TextHeight
			// 
			this.NUD_TextHeight.DecimalPlaces = 2;
			this.NUD_TextHeight.Location = new System.Drawing.Point(305, 71);
			this.NUD_TextHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.NUD_TextHeight.Name = "NUD_TextHeight";
			this.NUD_TextHeight.Size = new System.Drawing.Size(96, 20);
			this.NUD_TextHeight.TabIndex = 30;
			this.NUD_TextHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NUD_TextHeight.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// NUD_Massstab
			// 
			this.NUD_Massstab.DecimalPlaces = 2;
			this.NUD_Massstab.Location = new System.Drawing.Point(203, 71);
			this.NUD_Massstab.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.NUD_Massstab.Name = "NUD_Massstab";
			this.NUD_Massstab.Size = new System.Drawing.Size(96, 20);
			this.NUD_Massstab.TabIndex = 29;
			this.NUD_Massstab.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NUD_Massstab.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// EDT_Layer
			// 
			this.EDT_Layer.Location = new System.Drawing.Point(203, 45);
			this.EDT_Layer.Name = "EDT_Layer";
			this.EDT_Layer.Size = new System.Drawing.Size(300, 20);
			this.EDT_Layer.TabIndex = 9;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(12, 73);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(185, 13);
			this.label16.TabIndex = 7;
			this.label16.Text = "Maßstab / Texthöhe / Dezimalstellen:";
			this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(12, 48);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(123, 13);
			this.label18.TabIndex = 5;
			this.label18.Text = "Layer (MELBEVIK_PL_...)";
			this.label18.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// FRM_melbeVik_DateiFormat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(993, 613);
			this.Controls.Add(this.GrpB_LoadOptions);
			this.Controls.Add(this.BUT_Help);
			this.Controls.Add(this.BUT_Cancel);
			this.Controls.Add(this.BUT_Ok);
			this.Controls.Add(this.GrpB_Format);
			this.Controls.Add(this.LV_InputResult);
			this.Controls.Add(this.LV_FileData);
			this.Controls.Add(this.LV_Formate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FRM_melbeVik_DateiFormat";
			this.Text = "melbeVik - Dateiformate definieren";
			this.GrpB_Format.ResumeLayout(false);
			this.GrpB_Format.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_MittMerid)).EndInit();
			this.PNL_TrennColumn.ResumeLayout(false);
			this.PNL_TrennColumn.PerformLayout();
			this.PNL_TrennDezimal.ResumeLayout(false);
			this.PNL_TrennDezimal.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Zundef)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzPolyEnde_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzPolyEnde_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzSym_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_KzSym_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ZW_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ZW_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_HW_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_HW_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_RW_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_RW_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_PktNr_Len)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_PktNr_Von)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_CountHeader)).EndInit();
			this.GrpB_LoadOptions.ResumeLayout(false);
			this.GrpB_LoadOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Dezimal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_TextHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_Massstab)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
    }
}
#endregion // Source DGM_DateiFormat
