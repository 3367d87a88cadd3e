/*
 * Shows the block table as an indented multi-select list and edits a shared plot-parameter object
 * alongside it. The constructor fills the list and copies the exclusive flag, layer and Z factor
 * into the controls. OK writes the selection back as m_bSelected marks and writes the control
 * values into the same object, which the caller reads after a DialogResult of OK.
 */
using System;
using System.Windows.Forms;

namespace aldenor.DGM
{
    public partial class FRM_melbeVik_ShowBlockmodell : Form
    {
        private aldenor.Tools.CL_aldenorTypeTable m_clTblBlk;
        /// <summary>
        /// Edited in place, so changes reach the caller once OK is accepted.
        /// </summary>
        private CL_melbeVik_BLOCK_PLOTPARAM m_clPlotParam;

        public FRM_melbeVik_ShowBlockmodell(aldenor.Tools.CL_aldenorTypeTable clTblBlk, CL_melbeVik_BLOCK_PLOTPARAM clPlotParam)
        {
            InitializeComponent();

            this.m_clTblBlk = clTblBlk;
            this.m_clPlotParam = clPlotParam;

            this.LV_Blockmodell.MultiSelect = true;

            this.LV_Blockmodell.Columns.Add(Properties.melbeVikRes.TXT_Blockmodelle, -2, HorizontalAlignment.Left);
            this.LV_Blockmodell.Columns.Add(Properties.melbeVikRes.TXT_ID, -2, HorizontalAlignment.Left);

            String szHeader = String.Empty;
            ListViewItem LVitem = null;
            for (int i = 0; i < m_clTblBlk.Count; i++)
            {
                // Names are always indented here, three spaces per m_lId2 level.
                szHeader = new String(' ', 3 * m_clTblBlk[i].m_lId2) + m_clTblBlk[i].m_csBezeichnung;
                LVitem = new ListViewItem(szHeader);
                LVitem.SubItems.Add(m_clTblBlk[i].m_lId.ToString());
                this.LV_Blockmodell.Items.Add(LVitem);
            }
            for (int a = 0; a < this.LV_Blockmodell.Columns.Count; a++)
                this.LV_Blockmodell.Columns[a].Width = -2;

            this.ChkB_ShowExclusiv.Checked = m_clPlotParam.m_bExklusiv;
            this.EDT_Layer.Text = m_clPlotParam.m_szBlkLayer;
            // ToString and the later TryParse both use the current culture, so the shown factor
            // parses back to the same value.
            this.EDT_ScaleFactor.Text = m_clPlotParam.m_dFaktorZ.ToString();
        }

        private void BUT_Ok_Click(object sender, EventArgs e)
        {
            int iItem = 0;

            if (this.LV_Blockmodell.SelectedIndices.Count <= 0)
            {
                MessageBox.Show(Properties.melbeVikRes.ERR_NoBlockSelected, Properties.melbeVikRes.FrmHeader_Error);
                return;
            }

            // The factor is checked before the selection, the exclusive flag and the trimmed layer
            // are stored, so nothing is written if the factor is refused.
            double dFaktorZ;

            // A factor that does not parse keeps the dialog open with the focus on the factor box.
            if (!Double.TryParse(this.EDT_ScaleFactor.Text, out dFaktorZ))
            {
                MessageBox.Show(Properties.melbeVikRes.ERR_IllegalValue, Properties.melbeVikRes.FrmHeader_Error);
                this.EDT_ScaleFactor.Focus();
                return;
            }
            else
            {
                // A zero or negative factor becomes 1.0, so entering -2 stores 1.0.
                if (dFaktorZ <= 0.0)
                    dFaktorZ = 1.0;
            }

            m_clTblBlk.MarkNothing();

            for (int i = 0; i < this.LV_Blockmodell.SelectedIndices.Count; i++)
            {
                iItem = this.LV_Blockmodell.SelectedIndices[i];
                m_clTblBlk[iItem].m_bSelected = true;
            }

            m_clPlotParam.m_bExklusiv = this.ChkB_ShowExclusiv.Checked;
            m_clPlotParam.m_szBlkLayer = this.EDT_Layer.Text.Trim();
            m_clPlotParam.m_dFaktorZ = dFaktorZ;

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void BUT_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void BUT_Help_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, CL_melbeVik_App.HelpFile, HelpNavigator.Topic, aldenor.DGM.Properties.melbeVikRes.HELP_ShowBlockmodell);
        }
    }
}
