/*
 * Edits a copy of the point-interpolation parameters in a modal dialog. The constructor clones the
 * caller's object and shows its mode and values. The radio-button and checkbox handlers write the
 * mode and text flag into the copy at once, and they enable only the controls that apply to that
 * mode. OK copies the numeric fields and the trimmed symbol name into the copy, then closes with
 * DialogResult.OK. Cancel closes with DialogResult.Cancel, and callers read the result through
 * InterpolationsParameter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using aldenor.DGM.Properties;

namespace aldenor.DGM
{
	public class FRM_melbeVik_InterpolPoints : System.Windows.Forms.Form
	{
      /// <summary>
      /// Working copy of the parameters; only the parameterized constructor sets it, so it stays
      /// null after the parameterless one.
      /// </summary>
      protected CL_melbeVik_Parameter_InterPolPoints m_clInterpolParam;
      private System.Windows.Forms.Button BUT_Help;
      private System.Windows.Forms.Button BUT_Cancel;
      private System.Windows.Forms.Button BUT_Ok;
      private System.Windows.Forms.RadioButton RB_PktHoehe;
      private System.Windows.Forms.RadioButton RB_Attribut;
      private System.Windows.Forms.RadioButton RB_InsertSym;
      private System.Windows.Forms.CheckBox ChkB_InsertText;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.NumericUpDown NUD_TextHoehe;
      private System.Windows.Forms.NumericUpDown NUD_Dezimal;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      protected System.Windows.Forms.TextBox EDT_Symbol;
      private System.Windows.Forms.Label label11;
      private System.Windows.Forms.NumericUpDown NUD_PktSymFaktor;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FRM_melbeVik_InterpolPoints()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

		}

      public FRM_melbeVik_InterpolPoints(CL_melbeVik_Parameter_InterPolPoints clInterpolParam)
      {
         InitializeComponent();

         // Cloned so the caller's object is untouched; every edit goes into this copy.
         m_clInterpolParam = clInterpolParam.Clone();

         // Setting Checked raises the matching CheckedChanged handler, which also sets the enabled
         // state of the dependent controls; an enum value matching no case leaves all buttons
         // unchecked and the designer's enabled states in place.
         switch (m_clInterpolParam.m_eInterpolieren)
         {
            case eInterpolieren.PunktHoehe:
               RB_PktHoehe.Checked = true;
               break;
            case  eInterpolieren.Attribut: 
               RB_Attribut.Checked = true;
               break;
            case eInterpolieren.InsertSymbol:
               RB_InsertSym.Checked = true;
               break;
         }
         ChkB_InsertText.Checked = m_clInterpolParam.m_bInsertText;
         // NumericUpDown throws ArgumentOutOfRangeException for values outside its range, here
         // 0.001 to 100 for text height and 0 to 10 for decimals.
         NUD_TextHoehe.Value = (decimal)m_clInterpolParam.m_dTextHoehe;
         NUD_Dezimal.Value = (decimal) m_clInterpolParam.m_nDezimal;

         EDT_Symbol.Text = m_clInterpolParam.m_csSymbol;
         // The scale control accepts 0.01 to 100; a stored scale outside that range throws the
         // same way.
         NUD_PktSymFaktor.Value = (decimal)m_clInterpolParam.m_dScaleSymbol;

      }

      /// <summary>
      /// Returns the working copy whatever the dialog result, including mode and text-flag changes
      /// made before Cancel.
      /// </summary>
      public CL_melbeVik_Parameter_InterPolPoints InterpolationsParameter
      {
         get{ return m_clInterpolParam;}
      }


      private void BUT_Ok_Click(object sender, System.EventArgs e)
      {
         // Mode and m_bInsertText are already stored by the handlers; only these four fields are
         // copied here, even from controls that are disabled.
         m_clInterpolParam.m_dTextHoehe = (double)NUD_TextHoehe.Value;
         m_clInterpolParam.m_nDezimal = (int)NUD_Dezimal.Value;

         // Trim removes surrounding blanks, so a name of only spaces becomes empty.
         m_clInterpolParam.m_csSymbol = EDT_Symbol.Text.Trim();
         m_clInterpolParam.m_dScaleSymbol = (double)NUD_PktSymFaktor.Value;

         DialogResult = DialogResult.OK;
         Close();
      }

      private void BUT_Cancel_Click(object sender, System.EventArgs e)
      {
         DialogResult = DialogResult.Cancel;
         Close();
      }

      private void BUT_Help_Click(object sender, System.EventArgs e)
      {

         Help.ShowHelp(this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, aldenor.DGM.Properties.melbeVikRes.HELP_IntpolKooFile);
      }

      /// <summary>
      /// Runs on uncheck as well as on check and does not test Checked, so the stored mode is that
      /// of the last handler to run.
      /// </summary>
      private void RB_PktHoehe_CheckedChanged(object sender, System.EventArgs e)
      {
         m_clInterpolParam.m_eInterpolieren = eInterpolieren.PunktHoehe;
         ChkB_InsertText.Enabled = true;
         // Text height and decimals are editable only while the text checkbox is ticked.
         NUD_TextHoehe.Enabled = ChkB_InsertText.Checked;
         NUD_Dezimal.Enabled = ChkB_InsertText.Checked;
         EDT_Symbol.Enabled = false;
         NUD_PktSymFaktor.Enabled = false;
      }

      private void RB_Attribut_CheckedChanged(object sender, System.EventArgs e)
      {
         m_clInterpolParam.m_eInterpolieren = eInterpolieren.Attribut;
         ChkB_InsertText.Enabled = true;
         NUD_TextHoehe.Enabled = ChkB_InsertText.Checked;
         NUD_Dezimal.Enabled = ChkB_InsertText.Checked;
         EDT_Symbol.Enabled = false;
         NUD_PktSymFaktor.Enabled = false;

      }

      /// <summary>
      /// Symbol mode disables the text options and enables only the symbol name and scale.
      /// </summary>
      private void RB_InsertSym_CheckedChanged(object sender, System.EventArgs e)
      {
         m_clInterpolParam.m_eInterpolieren = eInterpolieren.InsertSymbol;

         ChkB_InsertText.Enabled = false;
         NUD_TextHoehe.Enabled = false;
         NUD_Dezimal.Enabled = false;
         EDT_Symbol.Enabled = true;
         NUD_PktSymFaktor.Enabled = true;

      }

      private void ChkB_InsertText_CheckedChanged(object sender, System.EventArgs e)
      {
         // Written into the copy immediately rather than at OK.
         m_clInterpolParam.m_bInsertText = ChkB_InsertText.Checked;
         NUD_TextHoehe.Enabled = ChkB_InsertText.Checked && ChkB_InsertText.Enabled;
         NUD_Dezimal.Enabled = ChkB_InsertText.Checked && ChkB_InsertText.Enabled;
      }



		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only explicit disposal releases the designer components; the finalizer path skips
			// them.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
         this.RB_PktHoehe = new System.Windows.Forms.RadioButton();
         this.RB_Attribut = new System.Windows.Forms.RadioButton();
         this.RB_InsertSym = new System.Windows.Forms.RadioButton();
         this.ChkB_InsertText = new System.Windows.Forms.CheckBox();
         this.label1 = new System.Windows.Forms.Label();
         this.NUD_TextHoehe = new System.Windows.Forms.NumericUpDown();
         this.NUD_Dezimal = new System.Windows.Forms.NumericUpDown();
         this.label2 = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.EDT_Symbol = new System.Windows.Forms.TextBox();
         this.label11 = new System.Windows.Forms.Label();
         this.NUD_PktSymFaktor = new System.Windows.Forms.NumericUpDown();
         ((System.ComponentModel.ISupportInitialize)(this.NUD_TextHoehe)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.NUD_Dezimal)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.NUD_PktSymFaktor)).BeginInit();
         this.SuspendLayout();
         // 
         // BUT_Help
         // 
         this.BUT_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.BUT_Help.Location = new System.Drawing.Point(308, 199);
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
         this.BUT_Cancel.Location = new System.Drawing.Point(225, 199);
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
         this.BUT_Ok.Location = new System.Drawing.Point(139, 199);
         this.BUT_Ok.Name = "BUT_Ok";
         this.BUT_Ok.Size = new System.Drawing.Size(75, 23);
         this.BUT_Ok.TabIndex = 10;
         this.BUT_Ok.Text = "OK";
         this.BUT_Ok.UseVisualStyleBackColor = true;
         this.BUT_Ok.Click += new System.EventHandler(this.BUT_Ok_Click);
         // 
         // RB_PktHoehe
         // 
         this.RB_PktHoehe.AutoSize = true;
         this.RB_PktHoehe.Location = new System.Drawing.Point(12, 25);
         this.RB_PktHoehe.Name = "RB_PktHoehe";
         this.RB_PktHoehe.Size = new System.Drawing.Size(143, 17);
         this.RB_PktHoehe.TabIndex = 13;
         this.RB_PktHoehe.TabStop = true;
         this.RB_PktHoehe.Text = "Punkthöhen interpolieren";
         this.RB_PktHoehe.UseVisualStyleBackColor = true;
         this.RB_PktHoehe.CheckedChanged += new System.EventHandler(this.RB_PktHoehe_CheckedChanged);
         // 
         // RB_Attribut
         // 
         this.RB_Attribut.AutoSize = true;
         this.RB_Attribut.Location = new System.Drawing.Point(12, 48);
         this.RB_Attribut.Name = "RB_Attribut";
         this.RB_Attribut.Size = new System.Drawing.Size(118, 17);
         this.RB_Attribut.TabIndex = 14;
         this.RB_Attribut.TabStop = true;
         this.RB_Attribut.Text = "Attribut interpolieren";
         this.RB_Attribut.UseVisualStyleBackColor = true;
         this.RB_Attribut.CheckedChanged += new System.EventHandler(this.RB_Attribut_CheckedChanged);
         // 
         // RB_InsertSym
         // 
         this.RB_InsertSym.AutoSize = true;
         this.RB_InsertSym.Location = new System.Drawing.Point(12, 123);
         this.RB_InsertSym.Name = "RB_InsertSym";
         this.RB_InsertSym.Size = new System.Drawing.Size(135, 17);
         this.RB_InsertSym.TabIndex = 15;
         this.RB_InsertSym.TabStop = true;
         this.RB_InsertSym.Text = "Punktsymbole einfügen";
         this.RB_InsertSym.UseVisualStyleBackColor = true;
         this.RB_InsertSym.CheckedChanged += new System.EventHandler(this.RB_InsertSym_CheckedChanged);
         // 
         // ChkB_InsertText
         // 
         this.ChkB_InsertText.AutoSize = true;
         this.ChkB_InsertText.Location = new System.Drawing.Point(181, 26);
         this.ChkB_InsertText.Name = "ChkB_InsertText";
         this.ChkB_InsertText.Size = new System.Drawing.Size(204, 17);
         this.ChkB_InsertText.TabIndex = 16;
         this.ChkB_InsertText.Text = "Höhen/Werte in Zeichnung eintragen";
         this.ChkB_InsertText.UseVisualStyleBackColor = true;
         this.ChkB_InsertText.CheckedChanged += new System.EventHandler(this.ChkB_InsertText_CheckedChanged);
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(178, 51);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(55, 13);
         this.label1.TabIndex = 17;
         this.label1.Text = "Texthöhe:";
         // 
         // NUD_TextHoehe
         // 
         this.NUD_TextHoehe.DecimalPlaces = 3;
         this.NUD_TextHoehe.Location = new System.Drawing.Point(254, 49);
         this.NUD_TextHoehe.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
         this.NUD_TextHoehe.Name = "NUD_TextHoehe";
         this.NUD_TextHoehe.Size = new System.Drawing.Size(100, 20);
         this.NUD_TextHoehe.TabIndex = 18;
         this.NUD_TextHoehe.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.NUD_TextHoehe.Value = new decimal(new int[] {
            1,
            0,
            0,
            196608});
         // 
         // NUD_Dezimal
         // 
         this.NUD_Dezimal.Location = new System.Drawing.Point(312, 75);
         this.NUD_Dezimal.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
         this.NUD_Dezimal.Name = "NUD_Dezimal";
         this.NUD_Dezimal.Size = new System.Drawing.Size(43, 20);
         this.NUD_Dezimal.TabIndex = 20;
         this.NUD_Dezimal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.NUD_Dezimal.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(178, 77);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(109, 13);
         this.label2.TabIndex = 19;
         this.label2.Text = "Anzahl Dezimalstellen";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(178, 125);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(70, 13);
         this.label3.TabIndex = 21;
         this.label3.Text = "Punktsymbol:";
         // 
         // EDT_Symbol
         // 
         this.EDT_Symbol.Location = new System.Drawing.Point(254, 122);
         this.EDT_Symbol.Name = "EDT_Symbol";
         this.EDT_Symbol.Size = new System.Drawing.Size(100, 20);
         this.EDT_Symbol.TabIndex = 22;
         // 
         // label11
         // 
         this.label11.AutoSize = true;
         this.label11.Location = new System.Drawing.Point(178, 150);
         this.label11.Name = "label11";
         this.label11.Size = new System.Drawing.Size(51, 13);
         this.label11.TabIndex = 36;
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
         this.NUD_PktSymFaktor.Location = new System.Drawing.Point(254, 148);
         this.NUD_PktSymFaktor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
         this.NUD_PktSymFaktor.Name = "NUD_PktSymFaktor";
         this.NUD_PktSymFaktor.Size = new System.Drawing.Size(101, 20);
         this.NUD_PktSymFaktor.TabIndex = 37;
         this.NUD_PktSymFaktor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.NUD_PktSymFaktor.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
         // 
         // FRM_melbeVik_InterpolPoints
         // 
         this.AcceptButton = this.BUT_Ok;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.BUT_Cancel;
         this.ClientSize = new System.Drawing.Size(395, 234);
         this.Controls.Add(this.label11);
         this.Controls.Add(this.NUD_PktSymFaktor);
         this.Controls.Add(this.EDT_Symbol);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.NUD_Dezimal);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.NUD_TextHoehe);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.ChkB_InsertText);
         this.Controls.Add(this.RB_InsertSym);
         this.Controls.Add(this.RB_Attribut);
         this.Controls.Add(this.RB_PktHoehe);
         this.Controls.Add(this.BUT_Help);
         this.Controls.Add(this.BUT_Cancel);
         this.Controls.Add(this.BUT_Ok);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FRM_melbeVik_InterpolPoints";
         this.Text = "melbeVik - Interpolieren";
         ((System.ComponentModel.ISupportInitialize)(this.NUD_TextHoehe)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.NUD_Dezimal)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.NUD_PktSymFaktor)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

		}
		#endregion
	}
}
