/*
 * Loads a shared interpolation parameter object into radio buttons, numeric fields and a checkbox,
 * and shows the passed height range as text. On OK the control values are written back into that
 * same object, which the caller can read through InterpolationsParameter. Cancel closes without
 * writing anything. The step field is editable only while the equidistant option is checked, and
 * the CheckedChanged handler keeps it in sync.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using aldenor.DGM.Properties;
using System.Windows.Forms.VisualStyles;

namespace aldenor.DGM
{
    /// <summary>
    /// Dialog zum Interpolieren von Polygonwerten
    /// </summary>
    public class FRM_melbeVik_InterpolPolygon : System.Windows.Forms.Form
    {
        #region Klassenvariablen
        private CL_melbeVik_App m_clApp;
        /// <summary>
        /// Held by reference and never copied, so OK changes the caller's own instance.
        /// </summary>
        CL_melbeVik_Parameter_InterPolPoly m_clInterpolParam;
        #endregion

        #region Konstruktor(en)/Destruktoren
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="clApp"></param>
        /// <param name="dZmin"></param>
        /// <param name="dZmax"></param>
        public FRM_melbeVik_InterpolPolygon(CL_melbeVik_App clApp, double dZmin, double dZmax, CL_melbeVik_Parameter_InterPolPoly clInterpolParam)
        {
            InitializeComponent();

            //Anwendungsklasse merken
            m_clApp = clApp;

            //Anzeigen der vorhandenen Höhenwerte, Defaultanzeige setzen
            m_clInterpolParam = clInterpolParam;
            // Disabled first because setting RB_AddPntsStep.Checked below raises CheckedChanged,
            // which enables it again only when the stored mode is Aequidistant.
            NUD_Step.Enabled =  false;

            // Any value other than AddToZ or SubFromZ selects RB_IntpolZ, and OK maps that button
            // back to PunktHoehe.
            switch (m_clInterpolParam.m_eInterpolieren)
            {
                case eInterpolieren.AddToZ:
                    RB_AddToZ.Checked = true;
                    break;
                case eInterpolieren.SubFromZ:
                    RB_SubFromZ.Checked = true;
                    break;
                default:
                    RB_IntpolZ.Checked = true;
                    break;
            }

            // With no default branch, an unlisted value leaves all three buttons unchecked, and OK
            // then stores Aequidistant through its final else.
            switch (m_clInterpolParam.m_eExtendPoints)
            {
                case eExtendProfilePoly.No:
                    RB_AddNoPnts.Checked = true;
                    break;
                case eExtendProfilePoly.Standard:
                    RB_StdAddPnts.Checked = true;
                    break;
                case eExtendProfilePoly.Aequidistant:
                    RB_AddPntsStep.Checked = true;
                    break;
            }

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum. For
            // example, a stored step of 1500 exceeds NUD_Step's maximum of 1000.
            NUD_Zundef.Value = (Decimal)m_clInterpolParam.m_dZundef;
            NUD_Z_Scale.Value = (Decimal)m_clInterpolParam.m_dScale;
            NUD_Step.Value = (Decimal)m_clInterpolParam.m_dStep;
            ChkB_DelPoly.Checked = m_clInterpolParam.m_bDeleteOrgPoly;

            // F3 gives three decimals in the current culture's format, so 12.5 and 340.12345
            // appear as 12.500 and 340.123.
            LBL_ZMinMax.Text = string.Format("{0:F3} / {1:F3}", dZmin, dZmax);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Ausgabe der Interpolationsparameter
        /// </summary>
        public CL_melbeVik_Parameter_InterPolPoly InterpolationsParameter
        {
            get
            {
                // Holds the dialog's choices only after OK has run. Before that it still has the
                // constructor's values.
                return m_clInterpolParam;
            }
        }
        #endregion

        #region Event-Handler
        /// <summary>
        /// Each else branch makes sure every group writes exactly one enum value, even when no
        /// button is checked.
        /// </summary>
        private void But_Ok_Click(object sender, EventArgs e)
        {
            //Interpolationsart bestimmen
            if (RB_AddToZ.Checked)
                m_clInterpolParam.m_eInterpolieren = eInterpolieren.AddToZ;
            else if (RB_SubFromZ.Checked)
                m_clInterpolParam.m_eInterpolieren = eInterpolieren.SubFromZ;
            else
                m_clInterpolParam.m_eInterpolieren = eInterpolieren.PunktHoehe;

            //Im Polygon zusätzlich einzufügende Punkte festlegen
            if (RB_AddNoPnts.Checked)
                m_clInterpolParam.m_eExtendPoints = eExtendProfilePoly.No;
            else if (RB_StdAddPnts.Checked)
                m_clInterpolParam.m_eExtendPoints = eExtendProfilePoly.Standard;
            else
                m_clInterpolParam.m_eExtendPoints = eExtendProfilePoly.Aequidistant;

            // Values are already limited by the designer ranges: fallback ±100000 with 2 decimals,
            // scale ±10000 with 4 decimals, step 0 to 1000. The step is stored even while its
            // field is disabled.
            m_clInterpolParam.m_dZundef = (double)NUD_Zundef.Value;
            m_clInterpolParam.m_dScale = (double)NUD_Z_Scale.Value;
            m_clInterpolParam.m_dStep = (double)NUD_Step.Value;
            m_clInterpolParam.m_bDeleteOrgPoly = ChkB_DelPoly.Checked;

            //Dialog beenden
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Also reached through Escape, because the form's CancelButton is this button.
        /// </summary>
        private void But_Cancel_Click(object sender, EventArgs e)
        {
            //Dialog beenden
            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// The topic name comes from the resource class, so the help page can change without code
        /// edits.
        /// </summary>
        private void But_Help_Click(object sender, EventArgs e)
        {
            //Online-Hilfe starten
            Help.ShowHelp(this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, melbeVikRes.HELP_IntpolKooFile);
        }
        /// <summary>
        /// Runs on both checking and unchecking, so the step field follows whichever point option
        /// is active.
        /// </summary>
        private void RB_AddPntsStep_CheckedChanged(object sender, EventArgs e)
        {
            NUD_Step.Enabled = RB_AddPntsStep.Checked;
        }
        #endregion

        #region Designer generierter Code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control components and may be null if none
            // were added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GrpB_Operation = new System.Windows.Forms.GroupBox();
            this.RB_SubFromZ = new System.Windows.Forms.RadioButton();
            this.RB_AddToZ = new System.Windows.Forms.RadioButton();
            this.RB_IntpolZ = new System.Windows.Forms.RadioButton();
            this.GrpB_PolyPnts = new System.Windows.Forms.GroupBox();
            this.NUD_Step = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.RB_AddPntsStep = new System.Windows.Forms.RadioButton();
            this.RB_AddNoPnts = new System.Windows.Forms.RadioButton();
            this.RB_StdAddPnts = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.LBL_ZMinMax = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.NUD_Zundef = new System.Windows.Forms.NumericUpDown();
            this.NUD_Z_Scale = new System.Windows.Forms.NumericUpDown();
            this.But_Help = new System.Windows.Forms.Button();
            this.But_Cancel = new System.Windows.Forms.Button();
            this.But_Ok = new System.Windows.Forms.Button();
            this.ChkB_DelPoly = new System.Windows.Forms.CheckBox();
            this.GrpB_Operation.SuspendLayout();
            this.GrpB_PolyPnts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Step)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Zundef)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Z_Scale)).BeginInit();
            this.SuspendLayout();
            // 
            // GrpB_Operation
            // 
            this.GrpB_Operation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GrpB_Operation.Controls.Add(this.RB_SubFromZ);
            this.GrpB_Operation.Controls.Add(this.RB_AddToZ);
            this.GrpB_Operation.Controls.Add(this.RB_IntpolZ);
            this.GrpB_Operation.Location = new System.Drawing.Point(12, 12);
            this.GrpB_Operation.Name = "GrpB_Operation";
            this.GrpB_Operation.Size = new System.Drawing.Size(290, 108);
            this.GrpB_Operation.TabIndex = 0;
            this.GrpB_Operation.TabStop = false;
            this.GrpB_Operation.Text = "Operation";
            // 
            // RB_SubFromZ
            // 
            this.RB_SubFromZ.AutoSize = true;
            this.RB_SubFromZ.Location = new System.Drawing.Point(15, 74);
            this.RB_SubFromZ.Name = "RB_SubFromZ";
            this.RB_SubFromZ.Size = new System.Drawing.Size(233, 17);
            this.RB_SubFromZ.TabIndex = 2;
            this.RB_SubFromZ.TabStop = true;
            this.RB_SubFromZ.Text = "interp. Wert von Höhe (Z-Wert) subtrahieren";
            this.RB_SubFromZ.UseVisualStyleBackColor = true;
            // 
            // RB_AddToZ
            // 
            this.RB_AddToZ.AutoSize = true;
            this.RB_AddToZ.Location = new System.Drawing.Point(15, 51);
            this.RB_AddToZ.Name = "RB_AddToZ";
            this.RB_AddToZ.Size = new System.Drawing.Size(209, 17);
            this.RB_AddToZ.TabIndex = 1;
            this.RB_AddToZ.TabStop = true;
            this.RB_AddToZ.Text = "interp. Wert zu Höhe (Z-Wert) addieren";
            this.RB_AddToZ.UseVisualStyleBackColor = true;
            // 
            // RB_IntpolZ
            // 
            this.RB_IntpolZ.AutoSize = true;
            this.RB_IntpolZ.Location = new System.Drawing.Point(15, 28);
            this.RB_IntpolZ.Name = "RB_IntpolZ";
            this.RB_IntpolZ.Size = new System.Drawing.Size(153, 17);
            this.RB_IntpolZ.TabIndex = 0;
            this.RB_IntpolZ.TabStop = true;
            this.RB_IntpolZ.Text = "Höhe (Z-Wert) interpolieren";
            this.RB_IntpolZ.UseVisualStyleBackColor = true;
            // 
            // GrpB_PolyPnts
            // 
            this.GrpB_PolyPnts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GrpB_PolyPnts.Controls.Add(this.NUD_Step);
            this.GrpB_PolyPnts.Controls.Add(this.label5);
            this.GrpB_PolyPnts.Controls.Add(this.RB_AddPntsStep);
            this.GrpB_PolyPnts.Controls.Add(this.RB_AddNoPnts);
            this.GrpB_PolyPnts.Controls.Add(this.RB_StdAddPnts);
            this.GrpB_PolyPnts.Location = new System.Drawing.Point(12, 237);
            this.GrpB_PolyPnts.Name = "GrpB_PolyPnts";
            this.GrpB_PolyPnts.Size = new System.Drawing.Size(290, 128);
            this.GrpB_PolyPnts.TabIndex = 3;
            this.GrpB_PolyPnts.TabStop = false;
            this.GrpB_PolyPnts.Text = "Behandlung der Polygonpunkte";
            // 
            // NUD_Step
            // 
            this.NUD_Step.DecimalPlaces = 2;
            this.NUD_Step.Location = new System.Drawing.Point(126, 101);
            this.NUD_Step.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.NUD_Step.Name = "NUD_Step";
            this.NUD_Step.Size = new System.Drawing.Size(89, 20);
            this.NUD_Step.TabIndex = 10;
            this.NUD_Step.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(33, 103);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Punktabstand:";
            // 
            // RB_AddPntsStep
            // 
            this.RB_AddPntsStep.AutoSize = true;
            this.RB_AddPntsStep.Location = new System.Drawing.Point(15, 74);
            this.RB_AddPntsStep.Name = "RB_AddPntsStep";
            this.RB_AddPntsStep.Size = new System.Drawing.Size(214, 17);
            this.RB_AddPntsStep.TabIndex = 2;
            this.RB_AddPntsStep.TabStop = true;
            this.RB_AddPntsStep.Text = "Punkte mit äquidist. Abstand hinzufügen";
            this.RB_AddPntsStep.UseVisualStyleBackColor = true;
            this.RB_AddPntsStep.CheckedChanged += new System.EventHandler(this.RB_AddPntsStep_CheckedChanged);
            // 
            // RB_AddNoPnts
            // 
            this.RB_AddNoPnts.AutoSize = true;
            this.RB_AddNoPnts.Location = new System.Drawing.Point(15, 51);
            this.RB_AddNoPnts.Name = "RB_AddNoPnts";
            this.RB_AddNoPnts.Size = new System.Drawing.Size(143, 17);
            this.RB_AddNoPnts.TabIndex = 1;
            this.RB_AddNoPnts.TabStop = true;
            this.RB_AddNoPnts.Text = "keine Punkte hinzufügen";
            this.RB_AddNoPnts.UseVisualStyleBackColor = true;
            // 
            // RB_StdAddPnts
            // 
            this.RB_StdAddPnts.AutoSize = true;
            this.RB_StdAddPnts.Location = new System.Drawing.Point(15, 28);
            this.RB_StdAddPnts.Name = "RB_StdAddPnts";
            this.RB_StdAddPnts.Size = new System.Drawing.Size(229, 17);
            this.RB_StdAddPnts.TabIndex = 0;
            this.RB_StdAddPnts.TabStop = true;
            this.RB_StdAddPnts.Text = "Standard (DGM-Punkte autom. hinzufügen)";
            this.RB_StdAddPnts.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 140);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Z min/max:";
            // 
            // LBL_ZMinMax
            // 
            this.LBL_ZMinMax.AutoSize = true;
            this.LBL_ZMinMax.Location = new System.Drawing.Point(195, 140);
            this.LBL_ZMinMax.Name = "LBL_ZMinMax";
            this.LBL_ZMinMax.Size = new System.Drawing.Size(60, 13);
            this.LBL_ZMinMax.TabIndex = 5;
            this.LBL_ZMinMax.Text = "Z min/max:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 174);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(180, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Wert für nicht interpolierbare Punkte:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 202);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Skalierungsfaktor:";
            // 
            // NUD_Zundef
            // 
            this.NUD_Zundef.DecimalPlaces = 2;
            this.NUD_Zundef.Location = new System.Drawing.Point(198, 172);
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
            this.NUD_Zundef.Size = new System.Drawing.Size(104, 20);
            this.NUD_Zundef.TabIndex = 8;
            this.NUD_Zundef.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // NUD_Z_Scale
            // 
            this.NUD_Z_Scale.DecimalPlaces = 4;
            this.NUD_Z_Scale.Location = new System.Drawing.Point(198, 200);
            this.NUD_Z_Scale.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.NUD_Z_Scale.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.NUD_Z_Scale.Name = "NUD_Z_Scale";
            this.NUD_Z_Scale.Size = new System.Drawing.Size(104, 20);
            this.NUD_Z_Scale.TabIndex = 9;
            this.NUD_Z_Scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // But_Help
            // 
            this.But_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.But_Help.Location = new System.Drawing.Point(227, 406);
            this.But_Help.Name = "But_Help";
            this.But_Help.Size = new System.Drawing.Size(75, 23);
            this.But_Help.TabIndex = 12;
            this.But_Help.Text = "Hilfe";
            this.But_Help.UseVisualStyleBackColor = true;
            this.But_Help.Click += new System.EventHandler(this.But_Help_Click);
            // 
            // But_Cancel
            // 
            this.But_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.But_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.But_Cancel.Location = new System.Drawing.Point(144, 406);
            this.But_Cancel.Name = "But_Cancel";
            this.But_Cancel.Size = new System.Drawing.Size(75, 23);
            this.But_Cancel.TabIndex = 11;
            this.But_Cancel.Text = "Abbrechen";
            this.But_Cancel.UseVisualStyleBackColor = true;
            this.But_Cancel.Click += new System.EventHandler(this.But_Cancel_Click);
            // 
            // But_Ok
            // 
            this.But_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.But_Ok.Location = new System.Drawing.Point(58, 406);
            this.But_Ok.Name = "But_Ok";
            this.But_Ok.Size = new System.Drawing.Size(75, 23);
            this.But_Ok.TabIndex = 10;
            this.But_Ok.Text = "OK";
            this.But_Ok.UseVisualStyleBackColor = true;
            this.But_Ok.Click += new System.EventHandler(this.But_Ok_Click);
            // 
            // ChkB_DelPoly
            // 
            this.ChkB_DelPoly.AutoSize = true;
            this.ChkB_DelPoly.Location = new System.Drawing.Point(12, 371);
            this.ChkB_DelPoly.Name = "ChkB_DelPoly";
            this.ChkB_DelPoly.Size = new System.Drawing.Size(130, 17);
            this.ChkB_DelPoly.TabIndex = 13;
            this.ChkB_DelPoly.Text = "alte Polylinien löschen";
            this.ChkB_DelPoly.UseVisualStyleBackColor = true;
            // 
            // FRM_melbeVik_InterpolPolygon
            // 
            this.AcceptButton = this.But_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.But_Cancel;
            this.ClientSize = new System.Drawing.Size(315, 442);
            this.Controls.Add(this.ChkB_DelPoly);
            this.Controls.Add(this.But_Help);
            this.Controls.Add(this.But_Cancel);
            this.Controls.Add(this.But_Ok);
            this.Controls.Add(this.NUD_Z_Scale);
            this.Controls.Add(this.NUD_Zundef);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.LBL_ZMinMax);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.GrpB_PolyPnts);
            this.Controls.Add(this.GrpB_Operation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FRM_melbeVik_InterpolPolygon";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "melbeVik - Polygonhöhen interpolieren";
            this.GrpB_Operation.ResumeLayout(false);
            this.GrpB_Operation.PerformLayout();
            this.GrpB_PolyPnts.ResumeLayout(false);
            this.GrpB_PolyPnts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Step)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Zundef)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_Z_Scale)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Controls
        private GroupBox GrpB_Operation;
        private RadioButton RB_SubFromZ;
        private RadioButton RB_AddToZ;
        private RadioButton RB_IntpolZ;
        private GroupBox GrpB_PolyPnts;
        private Label label5;
        private RadioButton RB_AddPntsStep;
        private RadioButton RB_AddNoPnts;
        private RadioButton RB_StdAddPnts;
        private Label label1;
        private Label LBL_ZMinMax;
        private Label label3;
        private Label label4;
        private NumericUpDown NUD_Zundef;
        private NumericUpDown NUD_Z_Scale;
        /// <summary>
        /// Starts disabled in the constructor and is enabled only through
        /// RB_AddPntsStep_CheckedChanged.
        /// </summary>
        private NumericUpDown NUD_Step;
        private Button But_Help;
        private Button But_Cancel;
        private Button But_Ok;
        private CheckBox ChkB_DelPoly;
        #endregion
    }
}
