/*
 * Reads a text file of points, each line holding a name and two coordinates, asks the loaded
 * terrain model for each point's height and writes one fixed-width line per point. The three
 * picker buttons set the input path, the output path and load a model into the shared object; OK
 * uses whatever they left and runs the whole conversion synchronously, updating a progress bar
 * from the reader's byte position. Line and point counters build up in fields and are read through
 * the read-only properties after the dialog closes. Points the model cannot interpolate get the
 * height from the undefined-height box, which loading a model presets to the middle of its height
 * range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using aldenor.DGM.Properties;
using aldenor.GEO;


namespace aldenor.DGM
{
    public class FRM_melbeVik_InterpolKoordFile : Form
    {
        private CL_melbeVik m_clDgm;

        private string m_csInputFile  = string.Empty;
        private string m_csOutputFile = string.Empty;

        /// <summary>
        /// Counts every line read, including lines skipped for too few fields or bad numbers, so it
        /// can exceed CountInterpoliert plus CountNotInterpoliert.
        /// </summary>
        private int m_CountLines       = 0;
        private int m_CountNoIntPol    = 0;
        private int m_CountIntPol      = 0;

        private bool m_bDgmGeladen     = false;

        private Button BUT_Input;
        private Button BUT_Output;
        private Button BUT_DGM;
        private Button BUT_Help;
        private Button BUT_Cancel;
        private Button BUT_Ok;
        private Label LBL_Input;
        private Label LBL_Output;
        private Label LBL_DGM;
        private Label label1;
        private NumericUpDown NUD_UndefHoehe;
        private ProgressBar m_ProgressBar;
        private Label label2;
        private NumericUpDown NUD_Dezimal;

        private IContainer components = null;


        public int CountLines
        {
            get
            {
                return m_CountLines;
            }
        }

        public int CountNotInterpoliert
        {
            get
            {
                return m_CountNoIntPol;
            }
        }

        public int CountInterpoliert
        {
            get
            {
                return m_CountIntPol;
            }
        }

        public FRM_melbeVik_InterpolKoordFile( CL_melbeVik clDgm )
        {
            InitializeComponent();

            m_clDgm = clDgm;

            LBL_Input.Text  = string.Empty;
            LBL_Output.Text = string.Empty;
            LBL_DGM.Text    = string.Empty;

            m_ProgressBar.Visible = false;
        }

        private void BUT_Ok_Click( object sender, EventArgs e )
        {
            // RemoveEmptyEntries merges runs of separators, so "P1;  100.5\t200.25" splits into
            // exactly three fields.
            char[] saTrenner = new Char[] { ' ', '\t', ';' };

            var csPktName = string.Empty;

            double X;
            double Y;
            double undefHoehe = (double)NUD_UndefHoehe.Value;

            var clPunkt = new Point3D();

            // Passed by ref to InterpolPktHoehe and kept across lines, so each call receives
            // whatever value the previous call left; it starts at -1.
            int row = -1;

            // NUD_Dezimal ranges from 0 to 10, inside the 0 to 15 digits Math.Round accepts.
            int Dezimal = (int)NUD_Dezimal.Value;

            // The name is left-aligned in 15 characters and each coordinate right-aligned in 24;
            // the Replace turns every ":F}" into a fixed digit count, e.g. with 3 decimals "{1,
            // 24:F3}".
            var FormatOut = "{0,-15}  {1, 24:F}  {2, 24:F}  {3, 24:F}";

            FormatOut = FormatOut.Replace( ":F}", ":F" + Dezimal.ToString() + "}" );


            if( string.IsNullOrEmpty( m_csInputFile ) || string.IsNullOrEmpty( m_csOutputFile ) )
            {
                return;
            }

            // Initialisieren und öffnen des Input-Files
            var clSR = new StreamReader( m_csInputFile );

            if( clSR == null )
            {
                return;
            }


            StreamWriter clSW = null;
            try
            {
                // Initialisieren und öffnen des Output-Files
                clSW = new StreamWriter( m_csOutputFile, false );

                if(clSW == null)
                {
                    return;
                }

                // All buttons, Cancel included, are disabled for the run and never re-enabled, since
                // the form closes when the loop ends.
                m_ProgressBar.Visible = true;

                BUT_Input.Enabled   = false;
                BUT_Output.Enabled  = false;
                BUT_DGM.Enabled     = false;
                BUT_Ok.Enabled      = false;
                BUT_Cancel.Enabled  = false;
                BUT_Help.Enabled    = false;

                m_ProgressBar.Minimum   = 0;
                m_ProgressBar.Maximum   = 100;
                m_ProgressBar.Value     = 0;

                // read, split and convert the Inputfile
                while( !clSR.EndOfStream )
                {
                    var line = clSR.ReadLine();

                    m_CountLines += 1;

                    // Zeile aufsplitten
                    var words = line.Split( saTrenner, StringSplitOptions.RemoveEmptyEntries );

                    // Zeilen mit zu wenigen Einträgen überspringen
                    if( words.Length < 3 )
                    {
                        continue;
                    }

                    // Pktname einlesen
                    csPktName = words[ 0 ].Trim();

                    // X-Wert convertieren
                    if( !double.TryParse( words[ 1 ], NumberStyles.Number, m_clDgm.Application.m_IO_CultureInfo, out X ) )
                    {
                        // falsch belegt oder leer oder keine gültige Zahl
                        continue;
                    }

                    // Y-wert convertieren
                    if( !double.TryParse( words[ 2 ], NumberStyles.Number, m_clDgm.Application.m_IO_CultureInfo, out Y ) )
                    {
                        // nicht belegt oder leer oder keine gültige Zahl
                        continue;
                    }

                    // Punktkoordinaten runden
                    clPunkt.Set( System.Math.Round( X, Dezimal ), System.Math.Round( Y, Dezimal ), 0.0 );

                    // Höhe interpolieren
                    if( !m_clDgm.InterpolPktHoehe( clPunkt, ref row ) )
                    {
                        // bei nicht erfolgreicher Interpolation Höhe auf anzugebenden
                        // Dummy-Wert setzen
                        clPunkt.Z = undefHoehe;

                        // Zähler für nicht interpolierte Punkte inkrementieren
                        m_CountNoIntPol += 1;
                    }
                    else
                    {
                        // Zähler für interpolierte Punkte inkrementieren
                        m_CountIntPol += 1;
                    }

                    // Also rounds the undefined height. Math.Round rounds halves to even: 2.125 with 2
                    // decimals gives 2.12.
                    clPunkt.Z = System.Math.Round( clPunkt.Z, Dezimal );

                    // einzulesende Daten aufbereiten
                    var csOutput = string.Format( m_clDgm.Application.m_IO_CultureInfo,
                                                  FormatOut,
                                                  csPktName,
                                                  clPunkt.X,
                                                  clPunkt.Y,
                                                  clPunkt.Z );

                    clSW.WriteLine( csOutput );

                    // Percentage of bytes consumed, e.g. Position 5120 of Length 20480 gives 25. The
                    // reader buffers ahead, so this can lead the lines actually written.
                    m_ProgressBar.Value = (int)( clSR.BaseStream.Position / (double)clSR.BaseStream.Length * 100.0 );
                }

            }
            finally
            {
                // Input-File schließen
                clSR.Close();

                // Output-File schließen
                if( clSW != null )
                {
                    clSW.Close();
                }
            }

            // Close this form with OK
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
            Help.ShowHelp( this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, melbeVikRes.HELP_IntpolKooFile );
        }

        private void BUT_Input_Click( object sender, EventArgs e )
        {
            // benutzerdefinierte Auswahl des Pkt-Listen-Input-Files
            var clODlg              = new OpenFileDialog();

            clODlg.Title            = melbeVikRes.IDS_DGM_30914;
            clODlg.Multiselect      = false;
            clODlg.AddExtension     = true;
            clODlg.DefaultExt       = melbeVikRes.IDS_EXT_31007;
            clODlg.Filter           = melbeVikRes.IDS_EXT_31012;
            clODlg.InitialDirectory = m_clDgm.Application.DefaultDataPath;
            // Input and output pickers both start from the model's FileName_Pkt and the
            // application's default data folder.
            clODlg.FileName         = m_clDgm.FileName_Pkt;

            if( clODlg.ShowDialog() != DialogResult.OK )
            {
                return;
            }

            m_csInputFile = clODlg.FileName;
            LBL_Input.Text = m_csInputFile;

        }

        private void BUT_Output_Click( object sender, EventArgs e )
        {
            // benutzerdefinierte Auswahl des Pkt-Listen-Output-Files
            var clODlg                  = new SaveFileDialog();

            clODlg.Title                = melbeVikRes.IDS_DGM_30955;
            clODlg.CheckFileExists      = false;
            clODlg.AddExtension         = true;
            clODlg.DefaultExt           = melbeVikRes.IDS_EXT_31007;
            clODlg.Filter               = melbeVikRes.IDS_EXT_31012;
            clODlg.InitialDirectory     = m_clDgm.Application.DefaultDataPath;
            clODlg.FileName             = m_clDgm.FileName_Pkt;

            if( clODlg.ShowDialog() != DialogResult.OK )
            {
                return;
            }

            m_csOutputFile = clODlg.FileName;
            LBL_Output.Text = m_csOutputFile;
        }

        private void BUT_DGM_Click( object sender, EventArgs e )
        {
            // The model asks for a file name first and only then loads it with
            // LoadKomplett(false); a cancelled choice leaves the previous state and label
            // untouched.
            if( m_clDgm.QueryDateinameForInput( melbeVikRes.IDS_DGM_30900, m_clDgm.Application.DefaultDataPath ) )
            {
                if( m_clDgm.LoadKomplett( false ) )
                {
                    m_bDgmGeladen = true;
                    LBL_DGM.Text = m_clDgm.FileName_Dg1;

                    // Presets the undefined height to the middle of the model's range, e.g. Z_min
                    // 120.0 and Z_max 180.0 give 150.0. NumericUpDown throws
                    // ArgumentOutOfRangeException if the value falls outside its range of -100000
                    // to 100000.
                    NUD_UndefHoehe.Value = (decimal)( ( m_clDgm.Z_min + m_clDgm.Z_max ) * 0.5 );
                }
                else
                {
                    m_bDgmGeladen = false;
                }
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
            this.BUT_Input = new Button();
            this.BUT_Output = new Button();
            this.BUT_DGM = new Button();
            this.BUT_Help = new Button();
            this.BUT_Cancel = new Button();
            this.BUT_Ok = new Button();
            this.LBL_Input = new Label();
            this.LBL_Output = new Label();
            this.LBL_DGM = new Label();
            this.label1 = new Label();
            this.NUD_UndefHoehe = new NumericUpDown();
            this.m_ProgressBar = new ProgressBar();
            this.label2 = new Label();
            this.NUD_Dezimal = new NumericUpDown();
            ( (ISupportInitialize)( this.NUD_UndefHoehe ) ).BeginInit();
            ( (ISupportInitialize)( this.NUD_Dezimal ) ).BeginInit();
            this.SuspendLayout();
            // 
            // BUT_Input
            // 
            this.BUT_Input.Location = new Point( 12, 12 );
            this.BUT_Input.Name = "BUT_Input";
            this.BUT_Input.Size = new Size( 108, 23 );
            this.BUT_Input.TabIndex = 0;
            this.BUT_Input.Text = "Eingabedatei";
            this.BUT_Input.UseVisualStyleBackColor = true;
            this.BUT_Input.Click += new EventHandler( this.BUT_Input_Click );
            // 
            // BUT_Output
            // 
            this.BUT_Output.Location = new Point( 12, 50 );
            this.BUT_Output.Name = "BUT_Output";
            this.BUT_Output.Size = new Size( 108, 23 );
            this.BUT_Output.TabIndex = 1;
            this.BUT_Output.Text = "Ausgabedatei";
            this.BUT_Output.UseVisualStyleBackColor = true;
            this.BUT_Output.Click += new EventHandler( this.BUT_Output_Click );
            // 
            // BUT_DGM
            // 
            this.BUT_DGM.Location = new Point( 12, 88 );
            this.BUT_DGM.Name = "BUT_DGM";
            this.BUT_DGM.Size = new Size( 108, 23 );
            this.BUT_DGM.TabIndex = 2;
            this.BUT_DGM.Text = "DGM";
            this.BUT_DGM.UseVisualStyleBackColor = true;
            this.BUT_DGM.Click += new EventHandler( this.BUT_DGM_Click );
            // 
            // BUT_Help
            // 
            this.BUT_Help.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Help.Location = new Point( 347, 196 );
            this.BUT_Help.Name = "BUT_Help";
            this.BUT_Help.Size = new Size( 75, 23 );
            this.BUT_Help.TabIndex = 9;
            this.BUT_Help.Text = "Hilfe";
            this.BUT_Help.UseVisualStyleBackColor = true;
            this.BUT_Help.Click += new EventHandler( this.BUT_Help_Click );
            // 
            // BUT_Cancel
            // 
            this.BUT_Cancel.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Cancel.DialogResult = DialogResult.Cancel;
            this.BUT_Cancel.Location = new Point( 264, 196 );
            this.BUT_Cancel.Name = "BUT_Cancel";
            this.BUT_Cancel.Size = new Size( 75, 23 );
            this.BUT_Cancel.TabIndex = 8;
            this.BUT_Cancel.Text = "Abbrechen";
            this.BUT_Cancel.UseVisualStyleBackColor = true;
            this.BUT_Cancel.Click += new EventHandler( this.BUT_Cancel_Click );
            // 
            // BUT_Ok
            // 
            this.BUT_Ok.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.BUT_Ok.Location = new Point( 178, 196 );
            this.BUT_Ok.Name = "BUT_Ok";
            this.BUT_Ok.Size = new Size( 75, 23 );
            this.BUT_Ok.TabIndex = 7;
            this.BUT_Ok.Text = "OK";
            this.BUT_Ok.UseVisualStyleBackColor = true;
            this.BUT_Ok.Click += new EventHandler( this.BUT_Ok_Click );
            // 
            // LBL_Input
            // 
            this.LBL_Input.AutoSize = true;
            this.LBL_Input.Location = new Point( 135, 17 );
            this.LBL_Input.Name = "LBL_Input";
            this.LBL_Input.Size = new Size( 35, 13 );
            this.LBL_Input.TabIndex = 10;
            this.LBL_Input.Text = "label1";
            // 
            // LBL_Output
            // 
            this.LBL_Output.AutoSize = true;
            this.LBL_Output.Location = new Point( 135, 55 );
            this.LBL_Output.Name = "LBL_Output";
            this.LBL_Output.Size = new Size( 35, 13 );
            this.LBL_Output.TabIndex = 11;
            this.LBL_Output.Text = "label1";
            // 
            // LBL_DGM
            // 
            this.LBL_DGM.AutoSize = true;
            this.LBL_DGM.Location = new Point( 135, 93 );
            this.LBL_DGM.Name = "LBL_DGM";
            this.LBL_DGM.Size = new Size( 35, 13 );
            this.LBL_DGM.TabIndex = 12;
            this.LBL_DGM.Text = "label1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point( 12, 129 );
            this.label1.Name = "label1";
            this.label1.Size = new Size( 183, 13 );
            this.label1.TabIndex = 13;
            this.label1.Text = "Höhe für nicht interpolierbare Punkte:";
            // 
            // NUD_UndefHoehe
            // 
            this.NUD_UndefHoehe.DecimalPlaces = 3;
            this.NUD_UndefHoehe.Location = new Point( 210, 127 );
            this.NUD_UndefHoehe.Maximum = new decimal( new int[] { 100000, 0, 0, 0 } );
            this.NUD_UndefHoehe.Minimum = new decimal( new int[] { 100000, 0, 0, int.MinValue } );
            this.NUD_UndefHoehe.Name = "NUD_UndefHoehe";
            this.NUD_UndefHoehe.Size = new Size( 87, 20 );
            this.NUD_UndefHoehe.TabIndex = 14;
            this.NUD_UndefHoehe.TextAlign = HorizontalAlignment.Right;
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Location = new Point( 138, 53 );
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new Size( 284, 20 );
            this.m_ProgressBar.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point( 12, 153 );
            this.label2.Name = "label2";
            this.label2.Size = new Size( 109, 13 );
            this.label2.TabIndex = 16;
            this.label2.Text = "Anzahl Dezimalstellen";
            // 
            // NUD_Dezimal
            // 
            this.NUD_Dezimal.Location = new Point( 210, 151 );
            this.NUD_Dezimal.Maximum = new decimal( new int[] { 10, 0, 0, 0 } );
            this.NUD_Dezimal.Name = "NUD_Dezimal";
            this.NUD_Dezimal.Size = new Size( 87, 20 );
            this.NUD_Dezimal.TabIndex = 17;
            this.NUD_Dezimal.TextAlign = HorizontalAlignment.Right;
            this.NUD_Dezimal.Value = new decimal( new int[] { 3, 0, 0, 0 } );
            // 
            // FRM_InterpolKoordFile
            // 
            this.AcceptButton = this.BUT_Ok;
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.BUT_Cancel;
            this.ClientSize = new Size( 434, 231 );
            this.Controls.Add( this.NUD_Dezimal );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.m_ProgressBar );
            this.Controls.Add( this.NUD_UndefHoehe );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.LBL_DGM );
            this.Controls.Add( this.LBL_Output );
            this.Controls.Add( this.LBL_Input );
            this.Controls.Add( this.BUT_Help );
            this.Controls.Add( this.BUT_Cancel );
            this.Controls.Add( this.BUT_Ok );
            this.Controls.Add( this.BUT_DGM );
            this.Controls.Add( this.BUT_Output );
            this.Controls.Add( this.BUT_Input );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FRM_InterpolKoordFile";
            this.Text = "melbeVik - Interpolation von Punktkoordinaten";
            ( (ISupportInitialize)( this.NUD_UndefHoehe ) ).EndInit();
            ( (ISupportInitialize)( this.NUD_Dezimal ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
