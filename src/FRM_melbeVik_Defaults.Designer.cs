using System;
namespace aldenor.DGM
{
    public class FRM_melbeVik_Defaults : System.Windows.Forms.Form
    {
        private CL_melbeVik_Defaults m_clDefaults;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialisierung mit den aktuell verwendeten Voreinstellungen
        /// </summary>
        /// <param name="clDefaults"></param>
        public FRM_melbeVik_Defaults(CL_melbeVik_Defaults clDefaults)
        {
            InitializeComponent();
            m_clDefaults = clDefaults;
            //
            NUD_Fangradius.Value = (decimal)m_clDefaults.m_dPktFangRadius;
            NUD_IsoDiffWkl.Value = (decimal)m_clDefaults.m_dIsoDiffWinkel;
            RB_IsoNorm.Checked = m_clDefaults.m_bIsoNormBeschriftung;
            RB_VonUnten.Checked = !m_clDefaults.m_bIsoNormBeschriftung;
            //
            EDT_Punktsymbol.Text = m_clDefaults.m_csPktSymbol;
            EDT_PktPattern.Text = m_clDefaults.m_csDGMMatchPS;
            EDT_SymbolKz.Text = m_clDefaults.m_csPktSymbolKz;
            EDT_SymbolTable.Text = m_clDefaults.m_csPktSymbolTable;
            NUD_PktSymFaktor.Value = (decimal)m_clDefaults.m_dPktMasstab;
            //
        }
        /// <summary>
        /// Die Voreinstellungen in die xdata-Datei des Users schreiben und die
        /// Dialogbox schliessen.
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Ok_Click(object sender, EventArgs e)
        {
            CL_melbeVik_App clApp = new CL_melbeVik_App();
            //
            // vermerkte User-Werte ggf. zurëcksetzen
            clApp.Load_Ini_LastUsed();
            //
            m_clDefaults.m_dPktFangRadius = (double)NUD_Fangradius.Value;
            m_clDefaults.m_dIsoDiffWinkel = (double)NUD_IsoDiffWkl.Value;
            m_clDefaults.m_bIsoNormBeschriftung = RB_IsoNorm.Checked;
            m_clDefaults.m_csPktSymbol = EDT_Punktsymbol.Text.Trim();
            m_clDefaults.m_csDGMMatchPS = EDT_PktPattern.Text.Trim();
            m_clDefaults.m_csPktSymbolKz = EDT_SymbolKz.Text.Trim();
            m_clDefaults.m_csPktSymbolTable = EDT_SymbolTable.Text.Trim();
            m_clDefaults.m_dPktMasstab = (double)NUD_PktSymFaktor.Value;
            // aktuelle Daten in Zwischenablage
            clApp.CopyDefaults(m_clDefaults);
            // User-Defaults speichern
            String xDataFile = clApp.FileNameAtUserIniPath(Properties.melbeVikRes.DGM_XINI);
            m_clDefaults.Serialize(xDataFile);
            //
            // und beenden...
            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// Close the window
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Inline Help für Interaktive DGM Verwaltung
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Help_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, CL_melbeVik_App.HelpFile, System.Windows.Forms.HelpNavigator.Topic, Properties.melbeVikRes.HELP_FileFormat);
        }
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True ist verwaltete Ressourcen sollten gelöscht werden; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.BUT_Help = new System.Windows.Forms.Button();
            this.BUT_Cancel = new System.Windows.Forms.Button();
            this.BUT_Ok = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.NUD_Fangradius = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.NUD_Round = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.NUD_MaxInnenWkl = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.EDT_PktPattern = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.EDT_Punktsymbol = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.NUD_IsoDiffWkl = new System.Windows.Forms.NumericUpDown();
            this.RB_IsoNorm = new System.Windows.Forms.RadioButton();
            this.RB_VonUnten = new System.Windows.Forms.RadioButton();
            this.GrpB_Isolinien = new System.Windows.Forms.GroupBox();
            this.GrpB_Punktsymbol = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.NUD_PktSymFaktor = new System.Windows.Forms.NumericUpDown();
            this.EDT_SymbolTable = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.GrpB_DGM = new System.Windows.Forms.GroupBox();
            this.EDT_SymbolKz = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Fangradius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Round)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_MaxInnenWkl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_IsoDiffWkl)).BeginInit();
            this.GrpB_Isolinien.SuspendLayout();
            this.GrpB_Punktsymbol.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_PktSymFaktor)).BeginInit();
            this.GrpB_DGM.SuspendLayout();
            this.SuspendLayout();
            // 
            // BUT_Help
            // 
            this.BUT_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Help.Location = new System.Drawing.Point(503, 313);
            this.BUT_Help.Name = "BUT_Help";
            this.BUT_Help.Size = new System.Drawing.Size(75, 23);
            this.BUT_Help.TabIndex = 12;
            this.BUT_Help.Text = "Hilfe";
            this.BUT_Help.UseVisualStyleBackColor = true;
            this.BUT_Help.Click += new System.EventHandler(this.BUT_Help_Click);
            // 
            // BUT_Cancel
            // 
            this.BUT_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BUT_Cancel.Location = new System.Drawing.Point(420, 313);
            this.BUT_Cancel.Name = "BUT_Cancel";
            this.BUT_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BUT_Cancel.TabIndex = 11;
            this.BUT_Cancel.Text = "Abbrechen";
            this.BUT_Cancel.UseVisualStyleBackColor = true;
            this.BUT_Cancel.Click += new System.EventHandler(this.BUT_Cancel_Click);
            // 
            // BUT_Ok
            // 
            this.BUT_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Ok.Location = new System.Drawing.Point(334, 313);
            this.BUT_Ok.Name = "BUT_Ok";
            this.BUT_Ok.Size = new System.Drawing.Size(75, 23);
            this.BUT_Ok.TabIndex = 10;
            this.BUT_Ok.Text = "OK";
            this.BUT_Ok.UseVisualStyleBackColor = true;
            this.BUT_Ok.Click += new System.EventHandler(this.BUT_Ok_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Fangradius:";
            // 
            // NUD_Fangradius
            // 
            this.NUD_Fangradius.DecimalPlaces = 2;
            this.NUD_Fangradius.Location = new System.Drawing.Point(127, 19);
            this.NUD_Fangradius.Name = "NUD_Fangradius";
            this.NUD_Fangradius.Size = new System.Drawing.Size(89, 20);
            this.NUD_Fangradius.TabIndex = 14;
            this.NUD_Fangradius.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Rundungsgenauigkeit:";
            // 
            // NUD_Round
            // 
            this.NUD_Round.Location = new System.Drawing.Point(127, 45);
            this.NUD_Round.Name = "NUD_Round";
            this.NUD_Round.Size = new System.Drawing.Size(89, 20);
            this.NUD_Round.TabIndex = 16;
            this.NUD_Round.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(92, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "max. Innenwinkel:";
            // 
            // NUD_MaxInnenWkl
            // 
            this.NUD_MaxInnenWkl.DecimalPlaces = 2;
            this.NUD_MaxInnenWkl.Location = new System.Drawing.Point(127, 71);
            this.NUD_MaxInnenWkl.Maximum = new decimal(new int[] {
            199,
            0,
            0,
            0});
            this.NUD_MaxInnenWkl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NUD_MaxInnenWkl.Name = "NUD_MaxInnenWkl";
            this.NUD_MaxInnenWkl.Size = new System.Drawing.Size(89, 20);
            this.NUD_MaxInnenWkl.TabIndex = 18;
            this.NUD_MaxInnenWkl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NUD_MaxInnenWkl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 82);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(102, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Muster bei Auswahl:";
            // 
            // EDT_PktPattern
            // 
            this.EDT_PktPattern.Location = new System.Drawing.Point(127, 79);
            this.EDT_PktPattern.Name = "EDT_PktPattern";
            this.EDT_PktPattern.Size = new System.Drawing.Size(174, 20);
            this.EDT_PktPattern.TabIndex = 22;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 23;
            this.label6.Text = "Standard:";
            // 
            // EDT_Punktsymbol
            // 
            this.EDT_Punktsymbol.Location = new System.Drawing.Point(127, 27);
            this.EDT_Punktsymbol.Name = "EDT_Punktsymbol";
            this.EDT_Punktsymbol.Size = new System.Drawing.Size(174, 20);
            this.EDT_Punktsymbol.TabIndex = 24;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "Winkeldifferenz:";
            // 
            // NUD_IsoDiffWkl
            // 
            this.NUD_IsoDiffWkl.DecimalPlaces = 2;
            this.NUD_IsoDiffWkl.Location = new System.Drawing.Point(120, 24);
            this.NUD_IsoDiffWkl.Name = "NUD_IsoDiffWkl";
            this.NUD_IsoDiffWkl.Size = new System.Drawing.Size(89, 20);
            this.NUD_IsoDiffWkl.TabIndex = 26;
            this.NUD_IsoDiffWkl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // RB_IsoNorm
            // 
            this.RB_IsoNorm.AutoSize = true;
            this.RB_IsoNorm.Location = new System.Drawing.Point(21, 49);
            this.RB_IsoNorm.Name = "RB_IsoNorm";
            this.RB_IsoNorm.Size = new System.Drawing.Size(112, 17);
            this.RB_IsoNorm.TabIndex = 29;
            this.RB_IsoNorm.TabStop = true;
            this.RB_IsoNorm.Text = "Norm-Beschriftung";
            this.RB_IsoNorm.UseVisualStyleBackColor = true;
            // 
            // RB_VonUnten
            // 
            this.RB_VonUnten.AutoSize = true;
            this.RB_VonUnten.Location = new System.Drawing.Point(21, 72);
            this.RB_VonUnten.Name = "RB_VonUnten";
            this.RB_VonUnten.Size = new System.Drawing.Size(166, 17);
            this.RB_VonUnten.TabIndex = 30;
            this.RB_VonUnten.TabStop = true;
            this.RB_VonUnten.Text = "Beschriftung von unten lesbar";
            this.RB_VonUnten.UseVisualStyleBackColor = true;
            // 
            // GrpB_Isolinien
            // 
            this.GrpB_Isolinien.Controls.Add(this.RB_IsoNorm);
            this.GrpB_Isolinien.Controls.Add(this.NUD_IsoDiffWkl);
            this.GrpB_Isolinien.Controls.Add(this.RB_VonUnten);
            this.GrpB_Isolinien.Controls.Add(this.label7);
            this.GrpB_Isolinien.Location = new System.Drawing.Point(349, 12);
            this.GrpB_Isolinien.Name = "GrpB_Isolinien";
            this.GrpB_Isolinien.Size = new System.Drawing.Size(227, 100);
            this.GrpB_Isolinien.TabIndex = 31;
            this.GrpB_Isolinien.TabStop = false;
            this.GrpB_Isolinien.Text = "Isolinienbeschriftung";
            // 
            // GrpB_Punktsymbol
            // 
            this.GrpB_Punktsymbol.Controls.Add(this.EDT_SymbolKz);
            this.GrpB_Punktsymbol.Controls.Add(this.label8);
            this.GrpB_Punktsymbol.Controls.Add(this.label11);
            this.GrpB_Punktsymbol.Controls.Add(this.NUD_PktSymFaktor);
            this.GrpB_Punktsymbol.Controls.Add(this.EDT_SymbolTable);
            this.GrpB_Punktsymbol.Controls.Add(this.label4);
            this.GrpB_Punktsymbol.Controls.Add(this.label5);
            this.GrpB_Punktsymbol.Controls.Add(this.EDT_PktPattern);
            this.GrpB_Punktsymbol.Controls.Add(this.EDT_Punktsymbol);
            this.GrpB_Punktsymbol.Controls.Add(this.label6);
            this.GrpB_Punktsymbol.Location = new System.Drawing.Point(12, 128);
            this.GrpB_Punktsymbol.Name = "GrpB_Punktsymbol";
            this.GrpB_Punktsymbol.Size = new System.Drawing.Size(307, 164);
            this.GrpB_Punktsymbol.TabIndex = 32;
            this.GrpB_Punktsymbol.TabStop = false;
            this.GrpB_Punktsymbol.Text = "Punktsymbol";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 55);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(51, 13);
            this.label11.TabIndex = 34;
            this.label11.Text = "Maßstab:";
            // 
            // NUD_PktSymFaktor
            // 
            this.NUD_PktSymFaktor.DecimalPlaces = 2;
            this.NUD_PktSymFaktor.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.NUD_PktSymFaktor.Location = new System.Drawing.Point(127, 53);
            this.NUD_PktSymFaktor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.NUD_PktSymFaktor.Name = "NUD_PktSymFaktor";
            this.NUD_PktSymFaktor.Size = new System.Drawing.Size(70, 20);
            this.NUD_PktSymFaktor.TabIndex = 35;
            this.NUD_PktSymFaktor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NUD_PktSymFaktor.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // EDT_SymbolTable
            // 
            this.EDT_SymbolTable.Location = new System.Drawing.Point(127, 105);
            this.EDT_SymbolTable.Name = "EDT_SymbolTable";
            this.EDT_SymbolTable.Size = new System.Drawing.Size(174, 20);
            this.EDT_SymbolTable.TabIndex = 26;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 108);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Symboltabelle:";
            // 
            // GrpB_DGM
            // 
            this.GrpB_DGM.Controls.Add(this.NUD_Fangradius);
            this.GrpB_DGM.Controls.Add(this.label1);
            this.GrpB_DGM.Controls.Add(this.label2);
            this.GrpB_DGM.Controls.Add(this.label3);
            this.GrpB_DGM.Controls.Add(this.NUD_MaxInnenWkl);
            this.GrpB_DGM.Controls.Add(this.NUD_Round);
            this.GrpB_DGM.Location = new System.Drawing.Point(12, 12);
            this.GrpB_DGM.Name = "GrpB_DGM";
            this.GrpB_DGM.Size = new System.Drawing.Size(307, 100);
            this.GrpB_DGM.TabIndex = 33;
            this.GrpB_DGM.TabStop = false;
            this.GrpB_DGM.Text = "Triangulation";
            // 
            // EDT_SymbolKz
            // 
            this.EDT_SymbolKz.Location = new System.Drawing.Point(127, 131);
            this.EDT_SymbolKz.Name = "EDT_SymbolKz";
            this.EDT_SymbolKz.Size = new System.Drawing.Size(174, 20);
            this.EDT_SymbolKz.TabIndex = 37;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(108, 13);
            this.label8.TabIndex = 36;
            this.label8.Text = "Standard Symbol-Kz.:";
            // 
            // FRM_melbeVik_Defaults
            // 
            this.AcceptButton = this.BUT_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BUT_Cancel;
            this.ClientSize = new System.Drawing.Size(590, 348);
            this.Controls.Add(this.GrpB_DGM);
            this.Controls.Add(this.GrpB_Punktsymbol);
            this.Controls.Add(this.GrpB_Isolinien);
            this.Controls.Add(this.BUT_Help);
            this.Controls.Add(this.BUT_Cancel);
            this.Controls.Add(this.BUT_Ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FRM_melbeVik_Defaults";
            this.Text = "melbeVik - Berarbeitung der Initialisierungsdaten";
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Fangradius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Round)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_MaxInnenWkl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_IsoDiffWkl)).EndInit();
            this.GrpB_Isolinien.ResumeLayout(false);
            this.GrpB_Isolinien.PerformLayout();
            this.GrpB_Punktsymbol.ResumeLayout(false);
            this.GrpB_Punktsymbol.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_PktSymFaktor)).EndInit();
            this.GrpB_DGM.ResumeLayout(false);
            this.GrpB_DGM.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button BUT_Help;
        private System.Windows.Forms.Button BUT_Cancel;
        private System.Windows.Forms.Button BUT_Ok;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown NUD_Fangradius;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown NUD_Round;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown NUD_MaxInnenWkl;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox EDT_PktPattern;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox EDT_Punktsymbol;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown NUD_IsoDiffWkl;
        private System.Windows.Forms.RadioButton RB_IsoNorm;
        private System.Windows.Forms.RadioButton RB_VonUnten;
        private System.Windows.Forms.GroupBox GrpB_Isolinien;
        private System.Windows.Forms.GroupBox GrpB_Punktsymbol;
        private System.Windows.Forms.GroupBox GrpB_DGM;
        private System.Windows.Forms.TextBox EDT_SymbolTable;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown NUD_PktSymFaktor;
        private System.Windows.Forms.TextBox EDT_SymbolKz;
        private System.Windows.Forms.Label label8;
    }
}
