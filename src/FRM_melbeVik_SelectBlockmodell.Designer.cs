namespace aldenor.DGM
{
    partial class FRM_melbeVik_SelectBlockmodell
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LV_Blockmodell = new System.Windows.Forms.ListView();
            this.BUT_Help = new System.Windows.Forms.Button();
            this.BUT_Cancel = new System.Windows.Forms.Button();
            this.BUT_Ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LV_Blockmodell
            // 
            this.LV_Blockmodell.FullRowSelect = true;
            this.LV_Blockmodell.GridLines = true;
            this.LV_Blockmodell.HideSelection = false;
            this.LV_Blockmodell.Location = new System.Drawing.Point(12, 12);
            this.LV_Blockmodell.Name = "LV_Blockmodell";
            this.LV_Blockmodell.Size = new System.Drawing.Size(342, 185);
            this.LV_Blockmodell.TabIndex = 0;
            this.LV_Blockmodell.UseCompatibleStateImageBehavior = false;
            this.LV_Blockmodell.View = System.Windows.Forms.View.Details;
            this.LV_Blockmodell.DoubleClick += new System.EventHandler(this.LV_Blockmodell_DoubleClick);
            // 
            // BUT_Help
            // 
            this.BUT_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Help.Location = new System.Drawing.Point(279, 211);
            this.BUT_Help.Name = "BUT_Help";
            this.BUT_Help.Size = new System.Drawing.Size(75, 23);
            this.BUT_Help.TabIndex = 15;
            this.BUT_Help.Text = "Hilfe";
            this.BUT_Help.UseVisualStyleBackColor = true;
            this.BUT_Help.Click += new System.EventHandler(this.BUT_Help_Click);
            // 
            // BUT_Cancel
            // 
            this.BUT_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BUT_Cancel.Location = new System.Drawing.Point(196, 211);
            this.BUT_Cancel.Name = "BUT_Cancel";
            this.BUT_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BUT_Cancel.TabIndex = 14;
            this.BUT_Cancel.Text = "Abbrechen";
            this.BUT_Cancel.UseVisualStyleBackColor = true;
            this.BUT_Cancel.Click += new System.EventHandler(this.BUT_Cancel_Click);
            // 
            // BUT_Ok
            // 
            this.BUT_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BUT_Ok.Location = new System.Drawing.Point(110, 211);
            this.BUT_Ok.Name = "BUT_Ok";
            this.BUT_Ok.Size = new System.Drawing.Size(75, 23);
            this.BUT_Ok.TabIndex = 13;
            this.BUT_Ok.Text = "OK";
            this.BUT_Ok.UseVisualStyleBackColor = true;
            this.BUT_Ok.Click += new System.EventHandler(this.BUT_Ok_Click);
            // 
            // FRM_melbeVik_SelectBlockmodell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(366, 246);
            this.Controls.Add(this.BUT_Help);
            this.Controls.Add(this.BUT_Cancel);
            this.Controls.Add(this.BUT_Ok);
            this.Controls.Add(this.LV_Blockmodell);
            this.Name = "FRM_melbeVik_SelectBlockmodell";
            this.Text = "FRM_melbeVik_SelectBlockmodell";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView LV_Blockmodell;
        private System.Windows.Forms.Button BUT_Help;
        private System.Windows.Forms.Button BUT_Cancel;
        private System.Windows.Forms.Button BUT_Ok;
    }
}
