namespace aldenor.DGM
{
    public class FRM_melbeVik_Import_LandXML : System.Windows.Forms.Form
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CL_melbeVik m_clDgm = null;
        private string m_csAktEnvPath = string.Empty;
        private bool m_bSaveToFile = true;

        /// <summary>
        /// Die Klasse für die allgemeinen Import Daten
        /// </summary>
        /// <param name="clDgm">Zeiger auf gemeinsame Daten</param>
        /// <param name="csAktEnvPath">Das auf der Zeichnung aktive Verzeichnis</param>
        /// <param name="bSaveToFile">DGM zusätzlich in eine Datei speichern</param>
        public FRM_melbeVik_Import_LandXML(CL_melbeVik clDgm, string csAktEnvPath, bool bSaveToFile)
        {
            InitializeComponent();
            m_clDgm = clDgm;
            m_csAktEnvPath = csAktEnvPath;
            m_bSaveToFile = bSaveToFile;
            //
            EDT_Input_XML.Text = string.Empty;
            EDT_DGM.Text = string.Empty;
            //
            if (!m_bSaveToFile)
            {
                // Parameter für die Dateiausgabebehandlung
                BUT_DGM.Visible = false;
                EDT_DGM.Visible = false;
            }
        }
        /// <summary>
        /// Name der LandXML-Datei; beim Setzen werden die enthaltenen Oberflächen gelistet
        /// </summary>
        public string LandXML_FileName
        {
            get { return EDT_Input_XML.Text.Trim(); }
            set {
                EDT_Input_XML.Text = value;
                m_clDgm.FileName_Pkt = value;
                EDT_DGM.Text = System.IO.Path.ChangeExtension(value, Properties.melbeVikRes.FileExt_dg1);
                // vorhandene Oberflächenmodelle anzeigen u. ggf. Auswahl für alle DAten im liste
                System.Collections.Generic.List<string> lstOberflaechen = LandXmlParser.Load_ListOfSurfaces(value);
                //
                CB_Surfaces.Items.Clear();
                for (int i = 0; i < lstOberflaechen.Count; i++)
                    CB_Surfaces.Items.Add(lstOberflaechen[i]);
                //
                if (lstOberflaechen.Count > 0)
                    CB_Surfaces.SelectedItem = CB_Surfaces.Items[0];
            }
        }
        /// <summary>
        /// Nach der Abfrage der Ein- und Ausgabedaten alle Dateien einlesen und verarbeiten
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Ok_Click(object sender, System.EventArgs e)
        {
            string xmlFilename = EDT_Input_XML.Text.Trim();
            int iSurface = CB_Surfaces.SelectedIndex;

            if(string.IsNullOrEmpty(xmlFilename))
            {
                //
                System.Windows.Forms.MessageBox.Show(this, Properties.melbeVikRes.IDS_DGM_32190, Properties.melbeVikRes.FrmHeader_Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                //
                EDT_Input_XML.Focus();
            }
            else
            {
                //
                if (m_clDgm.Load_LandXML(xmlFilename, iSurface))
                {
                    //
                    if (m_bSaveToFile && !string.IsNullOrEmpty(EDT_DGM.Text.Trim()))
                    {
                        m_clDgm.FileName_Pkt = EDT_DGM.Text.Trim();
                        m_clDgm.SaveDgmToFile();
                    }
                    //
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this, xmlFilename, Properties.melbeVikRes.FrmHeader_Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    EDT_Input_XML.Focus();
                }
            }
        }
        /// <summary>
        /// Close the window
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Cancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Inline Help für Interaktive Dialoge
        /// </summary>
        private void BUT_Help_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, CL_melbeVik_App.HelpFile, System.Windows.Forms.HelpNavigator.Topic, aldenor.DGM.Properties.melbeVikRes.HELP_ImportLandXML);
        }
        /// <summary>
        /// Anmeldung der Punktdatei für den Import in die Zeichnung
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_Input_XML_Click(object sender, System.EventArgs e)
        {
            //
            System.Windows.Forms.OpenFileDialog dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
            //
            dlgOpenFile.Title = Properties.melbeVikRes.IDS_DGM_309014;
            dlgOpenFile.Multiselect = false;
            dlgOpenFile.AddExtension = true;
            dlgOpenFile.DefaultExt = Properties.melbeVikRes.IDS_EXT_31008_XML;
            dlgOpenFile.Filter = Properties.melbeVikRes.IDS_EXT_31009;
            dlgOpenFile.InitialDirectory = m_csAktEnvPath;
            dlgOpenFile.FilterIndex = 2;
            //
            if (dlgOpenFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //
                EDT_Input_XML.Text = dlgOpenFile.FileName;
                //
                if (string.IsNullOrEmpty(EDT_DGM.Text.Trim()))
                {
                    m_clDgm.FileName_Pkt = dlgOpenFile.FileName;
                    EDT_DGM.Text = System.IO.Path.ChangeExtension(dlgOpenFile.FileName, Properties.melbeVikRes.FileExt_dg1);
                }

                // vorhandene Oberflächenmodelle anzeigen u. ggf. Auswahl für alle DAten im liste
                System.Collections.Generic.List<string> lstOberflaechen = LandXmlParser.Load_ListOfSurfaces(dlgOpenFile.FileName);
                //
                CB_Surfaces.Items.Clear();
                for (int i = 0; i < lstOberflaechen.Count; i++)
                    CB_Surfaces.Items.Add(lstOberflaechen[i]);
                //
                if(lstOberflaechen.Count > 0)
                    CB_Surfaces.SelectedItem = CB_Surfaces.Items[0];
            }
            dlgOpenFile.Dispose();
        }
        /// <summary>
        /// Anmeldung der DGM-Datei
        /// </summary>
        /// <param name="sender">Objekt des Signals</param>
        /// <param name="e">Eventargument</param>
        private void BUT_DGM_Click(object sender, System.EventArgs e)
        {
            //
            if (m_clDgm.QueryDateinameForOutput(Properties.melbeVikRes.IDS_DGM_30951, m_csAktEnvPath))
            {
                EDT_DGM.Text = m_clDgm.FileName_Dg1;
            }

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
            this.EDT_DGM = new System.Windows.Forms.TextBox();
            this.EDT_Input_XML = new System.Windows.Forms.TextBox();
            this.BUT_Help = new System.Windows.Forms.Button();
            this.BUT_Cancel = new System.Windows.Forms.Button();
            this.BUT_Ok = new System.Windows.Forms.Button();
            this.BUT_DGM = new System.Windows.Forms.Button();
            this.BUT_Input_XML = new System.Windows.Forms.Button();
            this.CB_Surfaces = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // EDT_DGM
            // 
            this.EDT_DGM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EDT_DGM.Location = new System.Drawing.Point(146, 93);
            this.EDT_DGM.Name = "EDT_DGM";
            this.EDT_DGM.Size = new System.Drawing.Size(314, 20);
            this.EDT_DGM.TabIndex = 41;
            // 
            // EDT_Input_XML
            // 
            this.EDT_Input_XML.Location = new System.Drawing.Point(146, 14);
            this.EDT_Input_XML.Name = "EDT_Input_XML";
            this.EDT_Input_XML.ReadOnly = true;
            this.EDT_Input_XML.Size = new System.Drawing.Size(314, 20);
            this.EDT_Input_XML.TabIndex = 38;
            // 
            // BUT_Help
            // 
            this.BUT_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Help.Location = new System.Drawing.Point(385, 139);
            this.BUT_Help.Name = "BUT_Help";
            this.BUT_Help.Size = new System.Drawing.Size(75, 23);
            this.BUT_Help.TabIndex = 37;
            this.BUT_Help.Text = "Hilfe";
            this.BUT_Help.UseVisualStyleBackColor = true;
            this.BUT_Help.Click += new System.EventHandler(this.BUT_Help_Click);
            // 
            // BUT_Cancel
            // 
            this.BUT_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BUT_Cancel.Location = new System.Drawing.Point(302, 139);
            this.BUT_Cancel.Name = "BUT_Cancel";
            this.BUT_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BUT_Cancel.TabIndex = 36;
            this.BUT_Cancel.Text = "Abbrechen";
            this.BUT_Cancel.UseVisualStyleBackColor = true;
            this.BUT_Cancel.Click += new System.EventHandler(this.BUT_Cancel_Click);
            // 
            // BUT_Ok
            // 
            this.BUT_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Ok.Location = new System.Drawing.Point(216, 139);
            this.BUT_Ok.Name = "BUT_Ok";
            this.BUT_Ok.Size = new System.Drawing.Size(75, 23);
            this.BUT_Ok.TabIndex = 35;
            this.BUT_Ok.Text = "OK";
            this.BUT_Ok.UseVisualStyleBackColor = true;
            this.BUT_Ok.Click += new System.EventHandler(this.BUT_Ok_Click);
            // 
            // BUT_DGM
            // 
            this.BUT_DGM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BUT_DGM.Location = new System.Drawing.Point(12, 91);
            this.BUT_DGM.Name = "BUT_DGM";
            this.BUT_DGM.Size = new System.Drawing.Size(108, 23);
            this.BUT_DGM.TabIndex = 34;
            this.BUT_DGM.Text = "DGM";
            this.BUT_DGM.UseVisualStyleBackColor = true;
            this.BUT_DGM.Click += new System.EventHandler(this.BUT_DGM_Click);
            // 
            // BUT_Input_XML
            // 
            this.BUT_Input_XML.Location = new System.Drawing.Point(12, 12);
            this.BUT_Input_XML.Name = "BUT_Input_XML";
            this.BUT_Input_XML.Size = new System.Drawing.Size(108, 23);
            this.BUT_Input_XML.TabIndex = 31;
            this.BUT_Input_XML.Text = "LandXML-Datei";
            this.BUT_Input_XML.UseVisualStyleBackColor = true;
            this.BUT_Input_XML.Click += new System.EventHandler(this.BUT_Input_XML_Click);
            // 
            // CB_Surfaces
            // 
            this.CB_Surfaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Surfaces.FormattingEnabled = true;
            this.CB_Surfaces.Location = new System.Drawing.Point(146, 40);
            this.CB_Surfaces.Name = "CB_Surfaces";
            this.CB_Surfaces.Size = new System.Drawing.Size(314, 21);
            this.CB_Surfaces.TabIndex = 42;
            // 
            // FRM_melbeVik_Import_LandXML
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 174);
            this.Controls.Add(this.CB_Surfaces);
            this.Controls.Add(this.EDT_DGM);
            this.Controls.Add(this.EDT_Input_XML);
            this.Controls.Add(this.BUT_Help);
            this.Controls.Add(this.BUT_Cancel);
            this.Controls.Add(this.BUT_Ok);
            this.Controls.Add(this.BUT_DGM);
            this.Controls.Add(this.BUT_Input_XML);
            this.Name = "FRM_melbeVik_Import_LandXML";
            this.Text = "Import LandXML-Dateien";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox EDT_DGM;
        private System.Windows.Forms.TextBox EDT_Input_XML;
        private System.Windows.Forms.Button BUT_Help;
        private System.Windows.Forms.Button BUT_Cancel;
        private System.Windows.Forms.Button BUT_Ok;
        private System.Windows.Forms.Button BUT_DGM;
        private System.Windows.Forms.Button BUT_Input_XML;
        private System.Windows.Forms.ComboBox CB_Surfaces;
    }
}
