/*
 * Collects up to three input paths and an optional output path, then on OK passes the inputs to
 * the shared model object's Load_REBfile and, if saving is enabled and an output name is present,
 * writes the model out. The constructor stores the model object, the start folder for file pickers
 * and the save flag, and hides the output row when saving is off. The first-input picker and the
 * REB_FileName setter both set the model's FileName_Pkt and propose an output name made from the
 * first input path. The dialog always closes with OK from the OK button, even when loading fails,
 * and with Cancel from Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using aldenor.DGM.Properties;


namespace aldenor.DGM
{
    public class FRM_melbeVik_Import_REB : Form
    {
        private Button BUT_Input_DA58;
        private Button BUT_Input_DA49;
        private Button BUT_Input_DA45;
        private Button BUT_DGM;
        private Button BUT_Help;
        private Button BUT_Cancel;
        private Button BUT_Ok;

        private TextBox EDT_Input_DA45;
        private TextBox EDT_Input_DA49;
        private TextBox EDT_Input_DA58;
        private TextBox EDT_DGM;

        /// <summary>
        /// Owned by the caller; the dialog loads data into it and changes its FileName_Pkt, so the
        /// caller reads the result from this object after the dialog closes.
        /// </summary>
        private CL_melbeVik m_clDgm           = null;
        private string    m_csAktEnvPath    = string.Empty;
        /// <summary>
        /// When false the output button and box are hidden and OK never calls SaveDgmToFile.
        /// </summary>
        private bool      m_bSaveToFile     = true;

        private IContainer components = null;
        

        public FRM_melbeVik_Import_REB( CL_melbeVik clDgm, string csAktEnvPath, bool bSaveToFile )
        {
            InitializeComponent();

            m_clDgm         = clDgm;
            m_csAktEnvPath  = csAktEnvPath;
            m_bSaveToFile   = bSaveToFile;

            EDT_Input_DA45.Text = string.Empty;
            EDT_Input_DA49.Text = string.Empty;
            EDT_Input_DA58.Text = string.Empty;

            EDT_DGM.Text       = string.Empty;

            if( !m_bSaveToFile )
            {
                BUT_DGM.Visible = false;
                EDT_DGM.Visible = false;
            }
        }

        /// <summary>
        /// The getter returns the trimmed first-input path. The setter also writes FileName_Pkt and
        /// always overwrites the output box with the same path, its extension replaced by
        /// FileExt_dg1.
        /// </summary>
        public string REB_FileName
        {
            get
            {
                return EDT_Input_DA45.Text.Trim();
            }
            set
            {
                EDT_Input_DA45.Text = value;
                m_clDgm.FileName_Pkt = value;
                EDT_DGM.Text = Path.ChangeExtension( value, melbeVikRes.FileExt_dg1 );
            }
        }

        private void BUT_Ok_Click( object sender, EventArgs e )
        {
            var csFileName_DA45 = EDT_Input_DA45.Text.Trim();
            var csFileName_DA49 = EDT_Input_DA49.Text.Trim();
            var csFileName_DA58 = EDT_Input_DA58.Text.Trim();

            // Only the DA45 input is required; empty DA49 or DA58 paths are passed on as empty
            // strings.
            if( string.IsNullOrEmpty( csFileName_DA45 ) )
            {
                MessageBox.Show( this,
                                 melbeVikRes.IDS_DGM_32190,
                                 melbeVikRes.FrmHeader_Error,
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Warning );
                EDT_Input_DA45.Focus();
                return;
            }

            if( m_clDgm.Load_REBfile( csFileName_DA45, csFileName_DA49, csFileName_DA58 ) )
            {
                if( m_bSaveToFile )
                {
                    if( !string.IsNullOrEmpty( EDT_DGM.Text.Trim() ) )
                    {
                        // SaveDgmToFile takes no path, so the output name reaches it through
                        // FileName_Pkt, which must be set first.
                        m_clDgm.FileName_Pkt = EDT_DGM.Text.Trim();
                        m_clDgm.SaveDgmToFile();
                    }
                }
            }

            // Also reached when Load_REBfile returns false, so the caller gets OK in both cases.
            DialogResult = DialogResult.OK;

            Close();
        }

        private void BUT_Cancel_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;

            Close();
        }

        private void BUT_Help_Click( object sender, EventArgs e )
        {
            Help.ShowHelp( this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, melbeVikRes.HELP_ImportREB );
        }

        private void BUT_Input_DA45_Click( object sender, EventArgs e )
        {
            // benutzerdefinierte Auswahl des Pkt-Listen-Input-Files
            var clODlg              = new OpenFileDialog();

            clODlg.Title            = melbeVikRes.IDS_DGM_309011;
            clODlg.Multiselect      = false;
            clODlg.AddExtension     = true;
            clODlg.DefaultExt       = melbeVikRes.IDS_EXT_31007;
            clODlg.Filter           = melbeVikRes.IDS_EXT_31012;
            clODlg.InitialDirectory = m_csAktEnvPath;
            // FilterIndex is 1-based, so 2 preselects the second entry of the filter string.
            clODlg.FilterIndex      = 2;

            if( clODlg.ShowDialog() != DialogResult.OK )
            {
                return;
            }

            EDT_Input_DA45.Text = clODlg.FileName;
            // The output name is proposed only while its box is empty, so a name already typed or
            // chosen is kept; the REB_FileName setter overwrites it instead.
            if( string.IsNullOrEmpty( EDT_DGM.Text.Trim() ) )
            {
                m_clDgm.FileName_Pkt = clODlg.FileName;
                EDT_DGM.Text = Path.ChangeExtension( clODlg.FileName, melbeVikRes.FileExt_dg1 );
            }
        }

        private void BUT_Input_DA49_Click( object sender, EventArgs e )
        {
            // benutzerdefinierte Auswahl des Pkt-Listen-Input-Files
            var clODlg              = new OpenFileDialog();

            clODlg.Title            = melbeVikRes.IDS_DGM_309012;
            clODlg.Multiselect      = false;
            clODlg.AddExtension     = true;
            clODlg.DefaultExt       = melbeVikRes.IDS_EXT_31007;
            clODlg.Filter           = melbeVikRes.IDS_EXT_31012;
            clODlg.InitialDirectory = m_csAktEnvPath;
            clODlg.FilterIndex      = 2;

            if( clODlg.ShowDialog() != DialogResult.OK )
            {
                return;
            }

            EDT_Input_DA49.Text = clODlg.FileName;
        }

        private void BUT_Input_DA58_Click( object sender, EventArgs e )
        {
            // benutzerdefinierte Auswahl des Pkt-Listen-Input-Files
            var clODlg              = new OpenFileDialog();

            clODlg.Title            = melbeVikRes.IDS_DGM_309013;
            clODlg.Multiselect      = false;
            clODlg.AddExtension     = true;
            clODlg.DefaultExt       = melbeVikRes.IDS_EXT_31007;
            clODlg.Filter           = melbeVikRes.IDS_EXT_31012;
            clODlg.InitialDirectory = m_csAktEnvPath;
            clODlg.FilterIndex      = 2;

            if( clODlg.ShowDialog() != DialogResult.OK )
            {
                return;
            }

            EDT_Input_DA58.Text = clODlg.FileName;
        }

        private void BUT_DGM_Click( object sender, EventArgs e )
        {
            // On true the chosen name is read back from the model's FileName_Dg1; on false the box
            // is left unchanged.
            if( m_clDgm.QueryDateinameForOutput( melbeVikRes.IDS_DGM_30951, m_csAktEnvPath ) )
            {
                EDT_DGM.Text = m_clDgm.FileName_Dg1;
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.BUT_Input_DA58 = new Button();
            this.BUT_Input_DA49 = new Button();
            this.BUT_Input_DA45 = new Button();
            this.BUT_DGM = new Button();
            this.BUT_Help = new Button();
            this.BUT_Cancel = new Button();
            this.BUT_Ok = new Button();
            this.EDT_Input_DA45 = new TextBox();
            this.EDT_Input_DA49 = new TextBox();
            this.EDT_Input_DA58 = new TextBox();
            this.EDT_DGM = new TextBox();
            this.SuspendLayout();
            // 
            // BUT_Input_DA58
            // 
            this.BUT_Input_DA58.Location = new Point( 12, 88 );
            this.BUT_Input_DA58.Name = "BUT_Input_DA58";
            this.BUT_Input_DA58.Size = new Size( 108, 23 );
            this.BUT_Input_DA58.TabIndex = 18;
            this.BUT_Input_DA58.Text = "DA 58-Datei";
            this.BUT_Input_DA58.UseVisualStyleBackColor = true;
            this.BUT_Input_DA58.Click += new EventHandler( this.BUT_Input_DA58_Click );
            // 
            // BUT_Input_DA49
            // 
            this.BUT_Input_DA49.Location = new Point( 12, 50 );
            this.BUT_Input_DA49.Name = "BUT_Input_DA49";
            this.BUT_Input_DA49.Size = new Size( 108, 23 );
            this.BUT_Input_DA49.TabIndex = 17;
            this.BUT_Input_DA49.Text = "DA 49-Datei";
            this.BUT_Input_DA49.UseVisualStyleBackColor = true;
            this.BUT_Input_DA49.Click += new EventHandler( this.BUT_Input_DA49_Click );
            // 
            // BUT_Input_DA45
            // 
            this.BUT_Input_DA45.Location = new Point( 12, 12 );
            this.BUT_Input_DA45.Name = "BUT_Input_DA45";
            this.BUT_Input_DA45.Size = new Size( 108, 23 );
            this.BUT_Input_DA45.TabIndex = 16;
            this.BUT_Input_DA45.Text = "DA 45-Datei";
            this.BUT_Input_DA45.UseVisualStyleBackColor = true;
            this.BUT_Input_DA45.Click += new EventHandler( this.BUT_Input_DA45_Click );
            // 
            // BUT_DGM
            // 
            this.BUT_DGM.Location = new Point( 12, 133 );
            this.BUT_DGM.Name = "BUT_DGM";
            this.BUT_DGM.Size = new Size( 108, 23 );
            this.BUT_DGM.TabIndex = 22;
            this.BUT_DGM.Text = "DGM";
            this.BUT_DGM.UseVisualStyleBackColor = true;
            this.BUT_DGM.Click += new EventHandler( this.BUT_DGM_Click );
            // 
            // BUT_Help
            // 
            this.BUT_Help.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Help.Location = new Point( 385, 181 );
            this.BUT_Help.Name = "BUT_Help";
            this.BUT_Help.Size = new Size( 75, 23 );
            this.BUT_Help.TabIndex = 26;
            this.BUT_Help.Text = "Hilfe";
            this.BUT_Help.UseVisualStyleBackColor = true;
            this.BUT_Help.Click += new EventHandler( this.BUT_Help_Click );
            // 
            // BUT_Cancel
            // 
            this.BUT_Cancel.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Cancel.DialogResult = DialogResult.Cancel;
            this.BUT_Cancel.Location = new Point( 302, 181 );
            this.BUT_Cancel.Name = "BUT_Cancel";
            this.BUT_Cancel.Size = new Size( 75, 23 );
            this.BUT_Cancel.TabIndex = 25;
            this.BUT_Cancel.Text = "Abbrechen";
            this.BUT_Cancel.UseVisualStyleBackColor = true;
            this.BUT_Cancel.Click += new EventHandler( this.BUT_Cancel_Click );
            // 
            // BUT_Ok
            // 
            this.BUT_Ok.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Ok.Location = new Point( 216, 181 );
            this.BUT_Ok.Name = "BUT_Ok";
            this.BUT_Ok.Size = new Size( 75, 23 );
            this.BUT_Ok.TabIndex = 24;
            this.BUT_Ok.Text = "OK";
            this.BUT_Ok.UseVisualStyleBackColor = true;
            this.BUT_Ok.Click += new EventHandler( this.BUT_Ok_Click );
            // 
            // EDT_Input_DA45
            // 
            this.EDT_Input_DA45.Location = new Point( 146, 14 );
            this.EDT_Input_DA45.Name = "EDT_Input_DA45";
            this.EDT_Input_DA45.ReadOnly = true;
            this.EDT_Input_DA45.Size = new Size( 314, 20 );
            this.EDT_Input_DA45.TabIndex = 27;
            // 
            // EDT_Input_DA49
            // 
            this.EDT_Input_DA49.Location = new Point( 146, 52 );
            this.EDT_Input_DA49.Name = "EDT_Input_DA49";
            this.EDT_Input_DA49.ReadOnly = true;
            this.EDT_Input_DA49.Size = new Size( 314, 20 );
            this.EDT_Input_DA49.TabIndex = 28;
            // 
            // EDT_Input_DA58
            // 
            this.EDT_Input_DA58.Location = new Point( 146, 90 );
            this.EDT_Input_DA58.Name = "EDT_Input_DA58";
            this.EDT_Input_DA58.ReadOnly = true;
            this.EDT_Input_DA58.Size = new Size( 314, 20 );
            this.EDT_Input_DA58.TabIndex = 29;
            // 
            // EDT_DGM
            // 
            this.EDT_DGM.Location = new Point( 146, 135 );
            this.EDT_DGM.Name = "EDT_DGM";
            this.EDT_DGM.Size = new Size( 314, 20 );
            this.EDT_DGM.TabIndex = 30;
            // 
            // FRM_melbeVik_Import_REB
            // 
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size( 472, 216 );
            this.Controls.Add( this.EDT_DGM );
            this.Controls.Add( this.EDT_Input_DA58 );
            this.Controls.Add( this.EDT_Input_DA49 );
            this.Controls.Add( this.EDT_Input_DA45 );
            this.Controls.Add( this.BUT_Help );
            this.Controls.Add( this.BUT_Cancel );
            this.Controls.Add( this.BUT_Ok );
            this.Controls.Add( this.BUT_DGM );
            this.Controls.Add( this.BUT_Input_DA58 );
            this.Controls.Add( this.BUT_Input_DA49 );
            this.Controls.Add( this.BUT_Input_DA45 );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FRM_melbeVik_Import_REB";
            this.Text = "Import REB-Dateien";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
