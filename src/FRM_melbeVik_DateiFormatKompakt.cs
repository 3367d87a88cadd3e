/*
 * Runs a dialog that picks or edits a text coordinate format, previews a file with it and returns
 * the chosen format with its import options. The constructor loads the saved format list, fills
 * the three list views and sets the standard or user mode. From then on m_clAktFormat is the one
 * object everything reads and writes. SetDlgItemsData copies it into the controls, GetDlgItemsData
 * copies the controls back, and Fill_LV_InputResult parses the cached file lines with it. In user
 * mode it is the same object as the selected list row's Tag, so edits change the list entry that
 * OK later serializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using aldenor.GEO;
using System.IO;

namespace aldenor.DGM
{
	public partial class FRM_melbeVik_DateiFormatKompakt: Form
	{
		private CL_melbeVik_FileFormatList	m_clFormatList;
		/// <summary>
		/// In user mode this is the list entry itself; in standard mode it is a separate default
		/// object that is never added to m_clFormatList.
		/// </summary>
		private CL_melbeVik_FileFormat			m_clAktFormat;
		private CL_melbeVik_App						m_clApp;
		/// <summary>
		/// True when only formats are edited: the load options and the mode radio buttons are then
		/// disabled.
		/// </summary>
		private bool										m_bDefineOnly;
		private bool										m_bUseDefaultFmt;

		/// <summary>
		/// Cached preview lines from the input file, at most header count plus ten of them.
		/// </summary>
		private List<String>	m_csLines = new List<string>();

		/// <summary>
		/// Raised while control values are written from code and lowered afterwards.
		/// </summary>
		private bool	m_bEventOff = false;

		/// <summary>
		/// A symbol file passed in by the caller; when set, it overrides every format's symbol file
		/// and cannot be browsed.
		/// </summary>
		private string						m_csSymbolFileName = null;


		public FRM_melbeVik_DateiFormatKompakt(CL_melbeVik_App clApp, bool bDefineOnly, string csInputFileName, string csSymbolFileName)
		{
			this.InitializeComponent();

			this.Text = bDefineOnly ? DGM.Properties.melbeVikRes.FrmHeader_DefineFileFormat : DGM.Properties.melbeVikRes.FrmHeader_LdPktSym;
			m_clApp = clApp;
			m_bDefineOnly = bDefineOnly;
			m_csSymbolFileName = csSymbolFileName;

			// Starts in standard mode only when importing; define mode always works on user
			// formats.
			m_bUseDefaultFmt = !bDefineOnly;

			m_clFormatList = CL_melbeVik_FileFormatList.Load_LastUsed(clApp.UserIniPath);

			m_clAktFormat = new CL_melbeVik_FileFormat();
			m_clAktFormat.SetDefault();

			if (!String.IsNullOrEmpty(m_csSymbolFileName))
			{
				this.BUT_SymbolDatei.Visible = false;
				this.EDT_SymbolFileName.ReadOnly = true;
				m_clAktFormat.m_szSymbolTableFile = m_csSymbolFileName;
			}

			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31314, -2, HorizontalAlignment.Left);				//	Bezeichnung
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31315, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31316, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31317, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31318, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31319, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31320, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31321, -2, HorizontalAlignment.Left);
			LV_Formate.Columns.Add(DGM.Properties.melbeVikRes.IDS_DLG_31323, -2, HorizontalAlignment.Left);				// Anz. Kopfzeilen

			LV_FileData.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32270, -2, HorizontalAlignment.Left); 
			LV_InputResult.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32271, -2, HorizontalAlignment.Left);		// Punktnr
			LV_InputResult.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32272, -2, HorizontalAlignment.Left);		// X
			LV_InputResult.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32273, -2, HorizontalAlignment.Left);		// Y
			LV_InputResult.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32274, -2, HorizontalAlignment.Left);		// Z
			LV_InputResult.Columns.Add(DGM.Properties.melbeVikRes.IDS_DGM_32275, -2, HorizontalAlignment.Left);		// Symbol

			Fill_LV_Formate();


			if (LV_Formate.Items.Count > 0 && bDefineOnly)
				LV_Formate.Items[0].Selected = true;
			else
			{
				SetDlgItemsData();
				SetDlgItemsMode();
			}


			// Shows only the column ruler here, because m_csLines is still empty.
			Fill_LV_FileData();

			if (bDefineOnly)
				this.RB_UserFormat.Checked = true;
			else
			{
				// Checking this raises RB_StdFormat_CheckedChanged, which replaces m_clAktFormat
				// with a fresh default. The load options below are then read from that object.
				this.RB_StdFormat.Checked = true;

				m_clAktFormat.m_csInputFileName	= EDT_InputFile.Text;
				this.ChkB_ShowPktSymbol.Checked	= m_clAktFormat.m_bShowSymbols;
				this.ChkB_CreatePoly.Checked		= m_clAktFormat.m_bCreatePolyline;
				this.EDT_Layer.Text							= m_clAktFormat.m_csLayer;
				// NumericUpDown throws when Value lies outside Minimum..Maximum, so stored values
				// must fit the designer ranges (scale and text height at least 0.01, decimals 0 to
				// 10).
				this.NUD_Massstab.Value				= (decimal) m_clAktFormat.m_dMassstab;
				this.NUD_TextHeight.Value			= (decimal) m_clAktFormat.m_dTextHeight;
				this.NUD_Dezimal.Value				= (decimal) m_clAktFormat.m_nDezimal;
			}

			if (!String.IsNullOrEmpty(csInputFileName))
			{
				// An existing file locks the path: the browse button is hidden and the box is
				// read-only. A missing file keeps both usable, and LoadKoordinatenFile then
				// returns without loading.
				this.BUT_LoadFile.Visible							= !File.Exists(csInputFileName);
				this.EDT_InputFile.ReadOnly						= File.Exists(csInputFileName);
				this.LoadKoordinatenFile(csInputFileName);
			}
		}

		/// <summary>
		/// Read by the caller after OK; it holds the format together with the import options copied
		/// in But_Ok_Click.
		/// </summary>
		public CL_melbeVik_FileFormat SelectedFormat
		{
			get { return m_clAktFormat; }
		}

		//	LV_Formate
		//
		private void Fill_LV_Formate()
		{
			LV_Formate.Items.Clear();

			ListViewItem se_clLVItem = null;
			CL_melbeVik_FileFormat		se_clFmt = null;

			// Only ASCII_csv formats become rows. Each row's Tag keeps the format object, so a
			// selection maps back to it without an index lookup.
			for(int i=0; i<m_clFormatList.Count; i++)
			{
				se_clFmt = m_clFormatList[i];
				if (se_clFmt.FileType != eDGM_KooFileType.ASCII_csv)
					continue;
				
				se_clLVItem					= new ListViewItem(se_clFmt.m_szName);
				se_clLVItem.Tag			= se_clFmt;

				se_clLVItem.SubItems.Add(se_clFmt.m_szSymbolTableFile);
				switch(se_clFmt.m_eTyp)
				{
					case eDGM_KooFileType.ASCII_csv						:	se_clLVItem.SubItems.Add(DGM.Properties.melbeVikRes.KooFileType_csv);				break;
					case eDGM_KooFileType.ASCII_ColumnLength	:	se_clLVItem.SubItems.Add(DGM.Properties.melbeVikRes.KooFileType_ColumnLength);	break;
				}
				se_clLVItem.SubItems.Add(se_clFmt.m_nSpPktNr.ToString());
				se_clLVItem.SubItems.Add(se_clFmt.m_nSpX.ToString());
				se_clLVItem.SubItems.Add(se_clFmt.m_nSpY.ToString());
				se_clLVItem.SubItems.Add(se_clFmt.m_nSpZ.ToString());
				se_clLVItem.SubItems.Add(se_clFmt.m_nSpKzSymbol.ToString());

				se_clLVItem.SubItems.Add(se_clFmt.m_nKopfzeilen.ToString());

				LV_Formate.Items.Add(se_clLVItem);
			}

			// A width of -2 resizes each column to fit its header text.
			for(int i=0; i<LV_Formate.Columns.Count; i++)
				LV_Formate.Columns[i].Width = -2;
		}


		//	LV_FileData
		//
		private void Fill_LV_FileData()
		{
			LV_FileData.Items.Clear();

			// Two orange ruler rows mark column positions 1 to 80 above the file lines. The
			// designer's monospaced font keeps them aligned, so a value starting under the "2" of
			// the first row and the "1" of the second begins at column 21.
			ListViewItem se_clLVItem = new ListViewItem("         1         2         3         4         5         6         7         8");
			se_clLVItem.ForeColor = System.Drawing.Color.DarkOrange;
			LV_FileData.Items.Add(se_clLVItem);
			se_clLVItem = new ListViewItem("12345678901234567890123456789012345678901234567890123456789012345678901234567890");
			se_clLVItem.ForeColor = System.Drawing.Color.DarkOrange;
			LV_FileData.Items.Add(se_clLVItem);

			for(int i=0; i<m_csLines.Count; i++)
			{
				se_clLVItem = new ListViewItem(m_csLines[i]);


				LV_FileData.Items.Add(se_clLVItem);
			}
		}

		private void Fill_LV_InputResult()
		{
			LV_InputResult.Items.Clear();

			ListViewItem					se_clLVItem = null;
			if (this.m_clAktFormat == null)
				return;

			aldenorPointAttr	se_clPt = null;
			string				se_csSym = string.Empty;
			string				se_csErr = string.Empty;

			for(int i=this.m_clAktFormat.m_nKopfzeilen; i<this.m_csLines.Count; i++)
			{
				if (m_clAktFormat.ScanLine(this.m_csLines[i], out se_clPt, out se_csSym, out se_csErr))
				{
					se_clLVItem = new ListViewItem(se_clPt.m_csPunktnr);
					// F3 rounds to three decimals using the current culture, e.g. 4512.34567 shows
					// as 4512.346.
					se_clLVItem.SubItems.Add(se_clPt.m_clPoint.X.ToString("F3"));
					se_clLVItem.SubItems.Add(se_clPt.m_clPoint.Y.ToString("F3"));
					se_clLVItem.SubItems.Add(se_clPt.m_clPoint.Z.ToString("F3"));
					se_clLVItem.SubItems.Add(se_csSym);
				}
				else
				{
					// A line that ScanLine rejects shows as a row with no sub-items; its error
					// text is not displayed.
					se_clLVItem = new ListViewItem("*ERR*");
				}
				LV_InputResult.Items.Add(se_clLVItem);
			}

			for(int i=0; i<LV_InputResult.Columns.Count; i++)
				LV_InputResult.Columns[i].Width = -2;
		}

		private void SetDlgItemsData()
		{
			this.m_bEventOff = true;

			EDT_Name.Text						= m_clAktFormat.m_szName;
			EDT_SymbolFileName.Text	= m_clAktFormat.m_szSymbolTableFile;
			// A caller-supplied symbol file wins over the one stored in the format.
			if (!String.IsNullOrEmpty(this.m_csSymbolFileName))
				EDT_SymbolFileName.Text = this.m_csSymbolFileName;

			RB_Komma.Checked						= m_clAktFormat.m_bTrennDeziKomma;
			RB_Punkt.Checked						= !m_clAktFormat.m_bTrennDeziKomma;

			// The separator string is tested by membership, e.g. ";\t" checks Semikolon and
			// Tabulator. Each Checked assignment raises the CheckedChanged handlers below, which
			// in standard mode read all controls back through GetDlgItemsData.
			ChkB_Komma.Checked					= (m_clAktFormat.m_csTrennColumn.IndexOf(",")>=0);
			ChkB_Blank.Checked					= (m_clAktFormat.m_csTrennColumn.IndexOf(" ")>=0);
			ChkB_Semikolon.Checked			= (m_clAktFormat.m_csTrennColumn.IndexOf(";")>=0);
			ChkB_Tabulator.Checked			= (m_clAktFormat.m_csTrennColumn.IndexOf("\t")>=0);

			// The column fields keep the NumericUpDown default range of 0 to 100; a stored value
			// outside it throws.
			NUD_CountHeader.Value				= m_clAktFormat.m_nKopfzeilen;
			NUD_PktNr_Von.Value					= m_clAktFormat.m_nSpPktNr;
			NUD_RW_Von.Value						= m_clAktFormat.m_nSpX;
			NUD_HW_Von.Value						= m_clAktFormat.m_nSpY;
			NUD_ZW_Von.Value						= m_clAktFormat.m_nSpZ;
			NUD_KzSym_Von.Value					= m_clAktFormat.m_nSpKzSymbol;

			m_bEventOff = false;
		}

		private void SetDlgItemsMode()
		{
			// Define mode disables the load options and the mode switch.
			GrpB_LoadOptions.Enabled		= !m_bDefineOnly;
			RB_StdFormat.Enabled				= !m_bDefineOnly;
			RB_UserFormat.Enabled				= !m_bDefineOnly;

			// In standard mode the format list, name, buttons and column positions are locked.
			LV_Formate.Enabled					= !m_bUseDefaultFmt;
			EDT_Name.Enabled						= !m_bUseDefaultFmt;
			BUT_New.Enabled							= !m_bUseDefaultFmt;
			BUT_Delete.Enabled					= !m_bUseDefaultFmt;
			BUT_Save.Enabled						= !m_bUseDefaultFmt;

			NUD_CountHeader.Enabled			= !m_bUseDefaultFmt;
			NUD_PktNr_Von.Enabled				= !m_bUseDefaultFmt;
			NUD_RW_Von.Enabled					= !m_bUseDefaultFmt;
			NUD_HW_Von.Enabled					= !m_bUseDefaultFmt;
			NUD_ZW_Von.Enabled					= !m_bUseDefaultFmt;
			NUD_KzSym_Von.Enabled				= !m_bUseDefaultFmt;

			// The decimal and column separators stay editable in both modes, so the standard
			// format's separators can still be changed with a live preview.
			RB_Komma.Enabled						= true;
			RB_Punkt.Enabled						= true;

			ChkB_Komma.Enabled					= true;
			ChkB_Blank.Enabled					= true;
			ChkB_Semikolon.Enabled			= true;
			ChkB_Tabulator.Enabled			= true;
		}

		private void GetDlgItemsData()
		{

			// A comma cannot be both the decimal mark and a column separator. The column comma is
			// then unchecked and the decimal choice kept.
			if (RB_Komma.Checked && ChkB_Komma.Checked)
			{
				MessageBox.Show(this, DGM.Properties.melbeVikRes.ERR_KommaSpacing, DGM.Properties.melbeVikRes.FrmHeader_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.m_bEventOff						= true;
				this.ChkB_Komma.Checked			= false;
				this.m_bEventOff						= false;
			}

			m_clAktFormat.m_szName						= EDT_Name.Text.Trim();
			m_clAktFormat.m_szSymbolTableFile	= EDT_SymbolFileName.Text.Trim();

			m_clAktFormat.m_eTyp							= eDGM_KooFileType.ASCII_csv;

			m_clAktFormat.m_bTrennDeziKomma		= RB_Komma.Checked;

			// Rebuilt in a fixed order: semicolon, comma, blank, tab. For example, Tabulator plus
			// Semikolon gives ";\t".
			m_clAktFormat.m_csTrennColumn			= "";
			if (ChkB_Semikolon.Checked)
				m_clAktFormat.m_csTrennColumn += ";";
			if (ChkB_Komma.Checked)
				m_clAktFormat.m_csTrennColumn += ",";
			if (ChkB_Blank.Checked)
				m_clAktFormat.m_csTrennColumn += " ";
			if (ChkB_Tabulator.Checked)
				m_clAktFormat.m_csTrennColumn += "\t";

			m_clAktFormat.m_bMitFormFeed			= false;

			m_clAktFormat.m_nKopfzeilen				= (int) NUD_CountHeader.Value;
			m_clAktFormat.m_nSpPktNr					= (int) NUD_PktNr_Von.Value;
			m_clAktFormat.m_nSpX							= (int) NUD_RW_Von.Value;
			m_clAktFormat.m_nSpY							= (int) NUD_HW_Von.Value;
			m_clAktFormat.m_nSpZ							= (int) NUD_ZW_Von.Value;
			m_clAktFormat.m_nSpKzSymbol				= (int) NUD_KzSym_Von.Value;
		}

		/// <summary>
		/// Validation failures return without closing, so the user can correct input. The list is
		/// saved only after all checks pass.
		/// </summary>
		private void But_Ok_Click(object sender, EventArgs e)
		{
			this.GetDlgItemsData();
			if (!this.m_bDefineOnly)
			{
				this.m_clAktFormat.m_bShowSymbols			= this.ChkB_ShowPktSymbol.Checked;
				this.m_clAktFormat.m_bCreatePolyline	= this.ChkB_CreatePoly.Checked;
				this.m_clAktFormat.m_csLayer					= this.EDT_Layer.Text.Trim();
				this.m_clAktFormat.m_dMassstab				= (double) this.NUD_Massstab.Value;
				this.m_clAktFormat.m_dTextHeight			= (double) this.NUD_TextHeight.Value;
				this.m_clAktFormat.m_nDezimal					= (int) this.NUD_Dezimal.Value;
				this.m_clAktFormat.m_csInputFileName	= this.EDT_InputFile.Text.Trim();

				// Import mode requires an existing input file.
				if (!File.Exists(this.m_clAktFormat.m_csInputFileName))
				{
					MessageBox.Show(this, DGM.Properties.melbeVikRes.IDS_DGM_32190, DGM.Properties.melbeVikRes.FrmHeader_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				m_clAktFormat.m_szSymbolTableFile					= EDT_SymbolFileName.Text.Trim();
				if (this.m_clAktFormat.m_bShowSymbols)
				{
					if (!this.m_clAktFormat.CheckSymbolFile(this.m_clApp, true, true))
						return;
				}

				// An active polyline end marker requires a non-empty pattern.
				if (this.m_clAktFormat.UseKzPolyEnd && String.IsNullOrEmpty(this.m_clAktFormat.PatternPolyEnd))
				{
					MessageBox.Show(this, DGM.Properties.melbeVikRes.IDS_DGM_32246, DGM.Properties.melbeVikRes.FrmHeader_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// The whole format list is written, define mode included, with every edit made to list
			// entries. A standard-mode format is not in the list, so its separator changes leave
			// only through SelectedFormat.
			String se_csFmtNames	= Path.Combine(this.m_clApp.UserIniPath, DGM.Properties.melbeVikRes.File_melbeVik_FMTX);
			m_clFormatList.Serialize(se_csFmtNames);

			DialogResult	= DialogResult.OK;
			Close();
		}

		private void But_Cancel_Click(object sender, EventArgs e)
		{
			DialogResult	= DialogResult.Cancel;
			Close();
		}
		private void But_Help_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, DGM.Properties.melbeVikRes.HELP_LdPktSymbols);
		}
		private void BUT_New_Click(object sender, EventArgs e)
		{
			m_clAktFormat						= new CL_melbeVik_FileFormat();
			// Created without SetDefault, so its fields keep their constructor values until edited
			// and applied.
			m_clFormatList.Add(m_clAktFormat);
			Fill_LV_Formate();

			// Selecting the last row raises LV_Formate_SelectedIndexChanged, which loads the new
			// entry into the controls and preview.
			this.LV_Formate.Items[this.LV_Formate.Items.Count-1].Selected = true;
		}

		private void BUT_Delete_Click(object sender, EventArgs e)
		{
			// At least one format always remains; with a single entry the click does nothing.
			if (this.m_clFormatList.Count > 1 && this.LV_Formate.SelectedItems.Count > 0)
			{
				this.m_clFormatList.Remove(((CL_melbeVik_FileFormat) this.LV_Formate.SelectedItems[0].Tag));
				Fill_LV_Formate();

				this.LV_Formate.Items[0].Selected = true;
			}
		}

		private void BUT_Save_Click(object sender, EventArgs e)
		{
			// Fill_LV_Formate clears the rows and their selection, so the index is taken first.
			int	se_nIdx	= this.LV_Formate.SelectedItems.Count > 0 ? this.LV_Formate.SelectedIndices[0] : -1;

			GetDlgItemsData();
			Fill_LV_Formate();

			// Reselecting raises LV_Formate_SelectedIndexChanged, which refreshes the controls and
			// preview. Without a selection only the preview is refreshed.
			if (se_nIdx >=0)
				this.LV_Formate.Items[se_nIdx].Selected = true;
			else
				Fill_LV_InputResult();
		}

		private void BUT_SymbolDatei_Click(object sender, EventArgs e)
		{
			
			dlgOpenFile.Title							= DGM.Properties.melbeVikRes.IDS_DGM_30905;
			dlgOpenFile.Multiselect				= false;
			dlgOpenFile.AddExtension			= true;
			dlgOpenFile.DefaultExt				= DGM.Properties.melbeVikRes.IDS_EXT_31013;
			dlgOpenFile.Filter						= DGM.Properties.melbeVikRes.IDS_EXT_31014;
			dlgOpenFile.InitialDirectory	= this.m_clApp.UserIniPath;

			if (dlgOpenFile.ShowDialog() != DialogResult.OK)
				return;

			// A file is accepted only if it lies directly in UserIniPath, and then only its bare
			// name is stored. The string comparison is exact and case-sensitive, and any other
			// choice is ignored without a message.
			if (Path.GetDirectoryName(dlgOpenFile.FileName).Equals(m_clApp.UserIniPath))
			{
				EDT_SymbolFileName.Text = Path.GetFileName(dlgOpenFile.FileName);
			}
		}

		private void LoadKoordinatenFile(String csFilename)
		{
			if (!File.Exists(csFilename))
				return;

			StreamReader	se_clReader = new StreamReader(csFilename);
			if (se_clReader == null)
				return;

			this.EDT_InputFile.Text = csFilename;

			m_csLines.Clear();
			// Reads at most header count plus ten lines: with 3 header lines, up to 13. A later
			// change of the header count does not reread the file.
			while(!se_clReader.EndOfStream && m_csLines.Count < m_clAktFormat.m_nKopfzeilen+10)
			{
				String	se_csLine	= se_clReader.ReadLine();
				m_csLines.Add(se_csLine);
			}
			se_clReader.Close();

			Fill_LV_FileData();
			Fill_LV_InputResult();
		}

		private void BUT_LoadFile_Click(object sender, EventArgs e)
		{
			// Reads the controls first, so the header count shown in the dialog sets how many
			// lines are cached.
			this.GetDlgItemsData();

			dlgOpenFile.Title							= DGM.Properties.melbeVikRes.IDS_DGM_30904;
			dlgOpenFile.Multiselect				= false;
			dlgOpenFile.AddExtension			= true;
			dlgOpenFile.DefaultExt				= DGM.Properties.melbeVikRes.IDS_EXT_31007;
			dlgOpenFile.Filter						= DGM.Properties.melbeVikRes.File_Filter_KooXls;
			dlgOpenFile.InitialDirectory	= this.m_clApp.DefaultDataPath;
			dlgOpenFile.FileName					= EDT_InputFile.Text;

			if (dlgOpenFile.ShowDialog() != DialogResult.OK)
				return;

			LoadKoordinatenFile(dlgOpenFile.FileName);
		}

		private void LV_Formate_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The event also fires when the selection is cleared, with no selected item, which
			// leaves the current format unchanged.
			if (LV_Formate.SelectedItems.Count > 0)
			{
				m_clAktFormat = (CL_melbeVik_FileFormat) LV_Formate.SelectedItems[0].Tag;
				SetDlgItemsData();
				SetDlgItemsMode();
				Fill_LV_InputResult();
			}
		}

		/// <summary>
		/// Fires for both checking and unchecking. Leaving standard mode takes the selected list
		/// entry, or keeps the current default if nothing is selected.
		/// </summary>
		private void RB_StdFormat_CheckedChanged(object sender, EventArgs e)
		{
			m_bUseDefaultFmt	= this.RB_StdFormat.Checked;
			if (m_bUseDefaultFmt)
			{
				this.m_clAktFormat = new CL_melbeVik_FileFormat();
				this.m_clAktFormat.SetDefault();
				if (!String.IsNullOrEmpty(this.m_csSymbolFileName))
					this.m_clAktFormat.m_szSymbolTableFile	= this.m_csSymbolFileName;
			}
			else
			{
				if (this.LV_Formate.SelectedItems.Count > 0)
					this.m_clAktFormat = (CL_melbeVik_FileFormat) this.LV_Formate.SelectedItems[0].Tag;
			}
			Fill_LV_InputResult();
			SetDlgItemsData();
			SetDlgItemsMode();
		}
		
		private void RB_TrennDeziKomma_CheckedChanged(object sender, EventArgs e)
		{
			// Only standard mode previews immediately. In user mode, changes take effect on
			// Übernehmen or OK. One toggle raises this twice, once for each radio button.
			if (this.m_bUseDefaultFmt && !this.m_bEventOff)
			{
				GetDlgItemsData();
				Fill_LV_InputResult();
			}
		}

		private void ChkB_ColumnSeparator_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bUseDefaultFmt && !this.m_bEventOff)
			{
				GetDlgItemsData();
				Fill_LV_InputResult();
			}
		}

	}
}
