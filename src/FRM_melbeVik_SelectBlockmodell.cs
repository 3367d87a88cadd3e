/*
 * Lets the user pick block models from a two-column list of name and ID, then marks the chosen
 * rows in the same table for the caller to read after the dialog closes with OK. The constructor
 * flag sets the mode: with it, several rows can be picked and names are indented by level; without
 * it, only one row can be picked and a double-click also confirms. OK and double-click run the
 * same steps: reset the marks, refuse an empty selection, mark each selected index, then close
 * with OK.
 */
using System;
using System.Windows.Forms;

namespace aldenor.DGM
{
    public partial class FRM_melbeVik_SelectBlockmodell : Form
    {
        /// <summary>
        /// Shared with the caller, and the result is written into its rows' m_bSelected flags.
        /// </summary>
        private aldenor.Tools.CL_aldenorTypeTable m_clTblBlk;
        private bool m_bSelSubBlk;
        private bool m_bOnlyOne;

        public FRM_melbeVik_SelectBlockmodell(aldenor.Tools.CL_aldenorTypeTable clTblBlk, bool bSelSubBlk)
        {
            InitializeComponent();

            this.m_clTblBlk = clTblBlk;
            m_bOnlyOne = !bSelSubBlk;
            this.m_bSelSubBlk = bSelSubBlk;

            this.LV_Blockmodell.MultiSelect = bSelSubBlk;

            // Width -2 sizes a column to fit its header, and the widths are set again after
            // filling so they also fit the added texts.
            this.LV_Blockmodell.Columns.Add(Properties.melbeVikRes.TXT_Blockmodelle, -2, HorizontalAlignment.Left);
            this.LV_Blockmodell.Columns.Add(Properties.melbeVikRes.TXT_ID, -2, HorizontalAlignment.Left);

            String szHeader = String.Empty;
            ListViewItem clLvItem = null;
            for (int i = 0; i < m_clTblBlk.Count; i++)
            {
                szHeader = m_clTblBlk[i].m_csBezeichnung;
                // In multi-select mode each name is indented three spaces per m_lId2 level, so
                // m_lId2 = 2 gives six leading spaces.
                if (m_bSelSubBlk)
                    szHeader = new String(' ', 3 * m_clTblBlk[i].m_lId2) + szHeader;

                // One row is added per table entry in table order, so a list index equals a table
                // index, which both confirm handlers rely on.
                clLvItem = new ListViewItem(szHeader);
                clLvItem.SubItems.Add(m_clTblBlk[i].m_lId.ToString());
                this.LV_Blockmodell.Items.Add(clLvItem);
            }
            for (int a = 0; a < this.LV_Blockmodell.Columns.Count; a++)
                this.LV_Blockmodell.Columns[a].Width = -2;
        }

        private void BUT_Ok_Click(object sender, EventArgs e)
        {
            int iItem = 0;

            // MarkNothing runs before the empty check, so it takes effect even when the click is
            // refused and the dialog stays open.
            m_clTblBlk.MarkNothing();

            if (this.LV_Blockmodell.SelectedIndices.Count <= 0)
            {
                MessageBox.Show(Properties.melbeVikRes.ERR_NoBlockSelected, Properties.melbeVikRes.FrmHeader_Error);
                return;
            }

            for (int i = 0; i < this.LV_Blockmodell.SelectedIndices.Count; i++)
            {
                iItem = this.LV_Blockmodell.SelectedIndices[i];
                m_clTblBlk[iItem].m_bSelected = true;
            }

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
        }
        private void LV_Blockmodell_DoubleClick(object sender, EventArgs e)
        {
            // In multi-select mode a double-click does nothing, and only OK confirms.
            if (m_bSelSubBlk)
                return;

            int iItem = 0;

            m_clTblBlk.MarkNothing();

            if (this.LV_Blockmodell.SelectedIndices.Count <= 0)
            {
                MessageBox.Show(Properties.melbeVikRes.ERR_NoBlockSelected, Properties.melbeVikRes.FrmHeader_Error);
                return;
            }

            for (int i = 0; i < this.LV_Blockmodell.SelectedIndices.Count; i++)
            {
                iItem = this.LV_Blockmodell.SelectedIndices[i];
                m_clTblBlk[iItem].m_bSelected = true;
            }

            this.DialogResult = DialogResult.OK;
            Close();
            
        }
    }
}
