/*
 * Shows the model's highest and lowest Z and asks for a reference height, which the caller reads
 * from ReferenzHoehe after OK. The value is kept only if the text parses as a number.
 */
using System;
using System.Windows.Forms;

namespace aldenor.DGM
{
    public partial class Frm_melbeVik_Volumen : Form
    {
        private CL_melbeVik m_clDgm;
        /// <summary>
        /// Starts at 0.0 and is shown as the default entry, and it changes only on a successful OK.
        /// </summary>
        private double m_dRef_Z = 0.0;

        public Frm_melbeVik_Volumen(CL_melbeVik clDgm)
        {
            InitializeComponent();
            this.m_clDgm = clDgm;

            this.Lbl_MaxZ.Text = clDgm.Punkte.m_dZ_max.ToString();
            this.Lbl_MinZ.Text = clDgm.Punkte.m_dZ_min.ToString();
            this.Edt_Ref_Z.Text = m_dRef_Z.ToString();

        }
        public double ReferenzHoehe
        {
            get { return this.m_dRef_Z; }
        }
 
        private void But_Ok_Click(object sender, EventArgs e)
        {
            double dRefZ;
            // Surrounding blanks are trimmed before parsing, and on failure the dialog stays open
            // and the stored height keeps its previous value.
            if (!double.TryParse(this.Edt_Ref_Z.Text.Trim(), out dRefZ))
            {
                MessageBox.Show(Properties.melbeVikRes.ERR_IllegalValue, Properties.melbeVikRes.FrmHeader_Error);
                this.Edt_Ref_Z.Focus();
                return;
            }
            this.m_dRef_Z = dRefZ;

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void But_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void But_Help_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, aldenor.DGM.Properties.melbeVikRes.IDH_HLP_33522);
        }
    }
}
