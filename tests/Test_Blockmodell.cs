/*
 * Tests for the block model: they build a main block with a chained sub block and check the
 * derived block counts, the sub flags, point and centre coordinates, index lookup, exaggerated
 * heights, volume percentages, colours and traced outlines, and the structure table. The two
 * selection dialogs are also checked for the flags they write back into that table. Separate tests
 * drive the show dialog (layer, exclusive flag, Z factor), single and multi selection by double
 * click, and a rotated and dipping block. NeuesBlockmodell is the shared setup, and Steuerelement
 * reaches dialog controls by their designer names.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using aldenor.GEO;
using aldenor.Tools;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Blockmodell (CL_melbeVik_BLOCK): Haupt- und Unterblock, Teilflags, Koordinaten, Strukturtabelle
    // und die Dialoge zur Auswahl / Darstellung der Blöcke.
    public class Test_Blockmodell
    {
        // Hauptblock 100 x 50 x 20 m, Schritt 10/10/5 (10 x 5 x 4 Blöcke); Unterblock über die Blöcke
        // X 2..3, Y 1..2, Z 1..2 des Hauptblocks (halbe Schritte: 4 x 4 x 4). Liste Haupt -> Teil.
        private static CL_melbeVik_BLOCK NeuesBlockmodell(string csDir)
        {
            CL_melbeVik_BLOCK clBlk = new CL_melbeVik_BLOCK(TestHelfer.NeueApp(csDir), null);
            clBlk.Name = "Haupt";
            clBlk.PktMin = new Point3D(1000.0, 2000.0, 50.0);
            clBlk.PktMax = new Point3D(1100.0, 2050.0, 70.0);
            clBlk.Step = new Point3D(10.0, 10.0, 5.0);
            // The counts are derived from the extents and steps: 100/10 = 10, 50/10 = 5, 20/5 = 4,
            // which gives the CountBlock of 10, 5, 4 asserted below.
            clBlk.BlockGroesseErmitteln(true);

            // The block returned here ends up with Level 1 and half steps of 5, 5, 2.5, as the
            // test asserts.
            CL_melbeVik_BLOCK clSub = clBlk.CreateSubBlock();
            clSub.Name = "Teil";
            // The max indices are corner points of the main grid, so 2..4 covers main blocks 2 and
            // 3 in X.
            clSub.IndexMinMoBlk = new int[] { 2, 1, 1 };
            clSub.IndexMaxMoBlk = new int[] { 4, 3, 3 };
            // Corner points (2,1,1) and (4,3,3) are (1020, 2010, 55) and (1040, 2030, 65). Extents
            // of 20, 20, 10 over half steps give 4 x 4 x 4 sub blocks.
            clSub.PktMin = clBlk.PunktKoordinaten(2, 1, 1);
            clSub.PktMax = clBlk.PunktKoordinaten(4, 3, 3);
            clSub.BlockGroesseErmitteln(true);
            // The tests reach the sub block only through this link, and the structure table gets
            // one row per linked block.
            clBlk.NextBlock = clSub;
            return clBlk;
        }

        private static T Steuerelement<T>(Form frm, string csName) where T : Control
        {
            // Find searches nested controls too, and indexing [0] throws if no control has that
            // name.
            return (T)frm.Controls.Find(csName, true)[0];
        }

        [Fact]
        public void Unterblock_FlagsKoordinatenStrukturtabelleUndAuswahl()
        {
            CL_melbeVik_BLOCK clBlk = NeuesBlockmodell(TestHelfer.NeuerOrdner());
            CL_melbeVik_BLOCK clSub = clBlk.NextBlock;
            Assert.Equal(new int[] { 10, 5, 4 }, clBlk.CountBlock);
            Assert.Equal(new int[] { 4, 4, 4 }, clSub.CountBlock);
            Assert.Equal(1, clSub.Level);
            Assert.Equal(new double[] { 5.0, 5.0, 2.5 }, new double[] { clSub.Step.X, clSub.Step.Y, clSub.Step.Z });

            // Teilflags: genau die 2 x 2 x 2 überdeckten Blöcke des Hauptblocks
            Assert.True(clBlk.SetSubFlags());
            // Summing the flags counts the covered main blocks, which must be 2 x 2 x 2 = 8.
            int nSumme = 0;
            foreach (int n in clBlk.SubFlag) nSumme += n;
            Assert.Equal(8, nSumme);
            Assert.Equal(1, clBlk.SubFlag[2, 1, 1]);
            Assert.Equal(1, clBlk.SubFlag[3, 2, 2]);
            Assert.Equal(0, clBlk.SubFlag[4, 2, 2]);
            Assert.Equal(0, clBlk.SubFlag[3, 2, 0]);
            // The sub block's flag array has one entry per sub block: 4 * 4 * 4 = 64.
            Assert.Equal(64, clSub.SubFlag.Length);

            // Koordinaten
            Point3D pt = clBlk.PunktKoordinaten(3, 2, 1);
            // PunktKoordinaten gives the lower corner, not the centre: 1000 + 3*10, 2000 + 2*10,
            // 50 + 1*5.
            Assert.Equal(1030.0, pt.X, 9); Assert.Equal(2020.0, pt.Y, 9); Assert.Equal(55.0, pt.Z, 9);
            pt = clSub.MittelpunktKoordinaten(0, 0, 0);
            // The centre of sub block 0 is its corner (1020, 2010, 55) plus half a step (2.5, 2.5,
            // 1.25).
            Assert.Equal(1022.5, pt.X, 9); Assert.Equal(2012.5, pt.Y, 9); Assert.Equal(56.25, pt.Z, 9);
            // GetIndizes inverts PunktKoordinaten for a point inside the grid and returns true.
            Assert.True(clBlk.GetIndizes(new Point3D(1030.0, 2020.0, 55.0), out int ix, out int iy, out int iz));
            Assert.Equal(new int[] { 3, 2, 1 }, new int[] { ix, iy, iz });
            // überhöht (Faktor 2) ab Hauptblock-Unterkante: Mutter 5 m -> 10, Teil 2 x 2.5 m -> 10
            clSub.PunktKoordFaktor(pt, 0, 0, 2, 2.0);
            // PunktKoordFaktor overwrites pt in place. Z = 50 + 2 * (5 + 2 * 2.5) = 70.
            Assert.Equal(70.0, pt.Z, 9);

            // Werte zweier Blöcke unten links (halbes Blockvolumen 500 m³) und eines darüber (ganzes)
            // -> Prozente, Farben der Skala (sonst weiß), Umrandung der beiden im Uhrzeigersinn
            Assert.True(clBlk.AllocVolAtt());
            for (int i = 0; i < 2; i++)
            {
                clBlk.VOL_ATT_Values[i, 0, 0].Value = 250.0;
                clBlk.VOL_ATT_Values[i, 0, 0].Defined = true;
            }
            clBlk.VOL_ATT_Values[0, 0, 1].Value = 500.0;
            // Values become percent of one block volume, 10 * 10 * 5 = 500 m³, so 250 turns into
            // 50 and 500 turns into 100.
            clBlk.SetVolProzente();
            Assert.Equal(50.0, clBlk.VOL_ATT_Values[1, 0, 0].Value, 9);
            Assert.Equal(100.0, clBlk.VOL_ATT_Values[0, 0, 1].Value, 9);
            CL_melbeVik_ColorScale clSkala = new CL_melbeVik_ColorScale("Prozent", 0.0, 100.0, 50.0, Color.Blue, Color.Red);
            clBlk.SetFarben(true, clSkala);
            List<Point3D> clRand = new List<Point3D>();
            // The call returns the point count of the outline for layer 0, and the out colour is
            // the scale colour of the enclosed blocks.
            Assert.NotEqual(0, clBlk.GetNextRandKantenRaster(0, clRand, out Color clFarbe));
            Assert.Equal(clSkala.GetColor(clBlk.VOL_ATT_Values[1, 0, 0].Value), clFarbe);
            // Block (2,0,0) never got a value, so it stays white.
            Assert.Equal(Color.White, clBlk.VOL_ATT_Values[2, 0, 0].Color);
            // The outline is closed, with the first point repeated. It runs (1000,2000) up to
            // (1000,2010), east through the shared grid corner to (1020,2010), and back along the
            // bottom edge, keeping every intermediate corner.
            Assert.Equal(new[] { 1000.0, 1000, 1010, 1020, 1020, 1010, 1000 }, clRand.Select(p => p.X));
            Assert.Equal(new[] { 2000.0, 2010, 2010, 2010, 2000, 2000, 2000 }, clRand.Select(p => p.Y));
            // in Lage 2 ist kein Wert definiert, alles ist weiß: es gibt keinen Rand
            Assert.Equal(0, clBlk.GetNextRandKantenRaster(2, new List<Point3D>(), out clFarbe));
            // in Lage 3 berühren sich zwei rote Blöcke nur über Eck: der Rand umfährt den ersten
            clBlk.VOL_ATT_Values[1, 0, 3].Color = Color.Red;
            clBlk.VOL_ATT_Values[0, 1, 3].Color = Color.Red;
            // The list is reused, so it is emptied before the next outline.
            clRand.Clear();
            // The blocks (1,0) and (0,1) meet only at (1010,2010), so the outline closes around
            // block (1,0) alone: 5 points.
            Assert.Equal(5, clBlk.GetNextRandKantenRaster(3, clRand, out clFarbe));
            Assert.Equal(new[] { 1010.0, 1010, 1020, 1020, 1010 }, clRand.Select(p => p.X));
            Assert.Equal(new[] { 2000.0, 2010, 2010, 2000, 2000 }, clRand.Select(p => p.Y));

            // Strukturtabelle und Auswahl des Unterblocks im Dialog
            CL_aldenorTypeTable clTbl = new CL_aldenorTypeTable();
            Assert.True(clBlk.CreateStructureTbl(clTbl));
            Assert.Equal(2, clTbl.Count);
            Assert.Equal("Teil", clTbl[1].m_csBezeichnung);
            // m_lId2 of the sub block row holds 1, the same value as its Level.
            Assert.Equal(1, clTbl[1].m_lId2);
            // true opens the dialog in multiple selection mode.
            using (FRM_melbeVik_SelectBlockmodell frm = new FRM_melbeVik_SelectBlockmodell(clTbl, true))
            {
                // Show makes the form visible, which PerformClick needs, since it does nothing for
                // a button that cannot be selected.
                frm.Show();
                ListView lv = Steuerelement<ListView>(frm, "LV_Blockmodell");
                Assert.Equal("   Teil", lv.Items[1].Text);
                lv.Items[1].Selected = true;
                // OK writes each item's selection into m_bSelected of the matching table row.
                Steuerelement<Button>(frm, "BUT_Ok").PerformClick();
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Assert.False(clTbl[0].m_bSelected);
            Assert.True(clTbl[1].m_bSelected);
        }

        [Fact]
        public void ShowBlockmodell_OkSchreibtMarkenUndPlotParameter_FaktorNichtPositivWirdEins()
        {
            CL_aldenorTypeTable clTbl = new CL_aldenorTypeTable();
            NeuesBlockmodell(TestHelfer.NeuerOrdner()).CreateStructureTbl(clTbl);
            CL_melbeVik_BLOCK_PLOTPARAM clParam = new CL_melbeVik_BLOCK_PLOTPARAM();
            // The preset layer must show up in EDT_Layer when the dialog opens.
            clParam.m_szBlkLayer = "BLK_ALT";
            using (FRM_melbeVik_ShowBlockmodell frm = new FRM_melbeVik_ShowBlockmodell(clTbl, clParam))
            {
                frm.Show();
                Assert.Equal("BLK_ALT", Steuerelement<TextBox>(frm, "EDT_Layer").Text);
                ListView lv = Steuerelement<ListView>(frm, "LV_Blockmodell");
                lv.Items[0].Selected = true;
                lv.Items[1].Selected = true;
                Steuerelement<CheckBox>(frm, "ChkB_ShowExclusiv").Checked = true;
                // The surrounding blanks are trimmed on OK, leaving "BLK_NEU".
                Steuerelement<TextBox>(frm, "EDT_Layer").Text = "  BLK_NEU ";
                // The factor is formatted with the current culture so the dialog's parsing sees
                // the same decimal separator.
                Steuerelement<TextBox>(frm, "EDT_ScaleFactor").Text = (2.5).ToString();
                Steuerelement<Button>(frm, "BUT_Ok").PerformClick();
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Assert.True(clTbl[0].m_bSelected && clTbl[1].m_bSelected);
            Assert.True(clParam.ShowExklusiv);
            Assert.Equal("BLK_NEU", clParam.m_szBlkLayer);
            Assert.Equal(2.5, clParam.ScaleFactorZ);

            using (FRM_melbeVik_ShowBlockmodell frm = new FRM_melbeVik_ShowBlockmodell(clTbl, clParam))
            {
                frm.Show();
                // The factor stored by the first dialog is shown again.
                Assert.Equal((2.5).ToString(), Steuerelement<TextBox>(frm, "EDT_ScaleFactor").Text);
                // Only row 1 is selected this time, so OK clears the flag of row 0.
                Steuerelement<ListView>(frm, "LV_Blockmodell").Items[1].Selected = true;
                // A factor that is not positive is stored as 1.0.
                Steuerelement<TextBox>(frm, "EDT_ScaleFactor").Text = (-2.0).ToString();
                Steuerelement<Button>(frm, "BUT_Ok").PerformClick();
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Assert.False(clTbl[0].m_bSelected);
            Assert.True(clTbl[1].m_bSelected);
            Assert.Equal(1.0, clParam.ScaleFactorZ);
        }

        [Fact]
        public void SelectBlockmodell_EinzelauswahlPerDoppelklick_MehrfachauswahlNurMitOk()
        {
            CL_aldenorTypeTable clTbl = new CL_aldenorTypeTable();
            NeuesBlockmodell(TestHelfer.NeuerOrdner()).CreateStructureTbl(clTbl);
            // OnDoubleClick is protected and is called through reflection to raise DoubleClick
            // without a mouse.
            System.Reflection.MethodInfo miDoppelklick = typeof(Control).GetMethod("OnDoubleClick",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            using (FRM_melbeVik_SelectBlockmodell frm = new FRM_melbeVik_SelectBlockmodell(clTbl, false))
            {
                frm.Show();
                ListView lv = Steuerelement<ListView>(frm, "LV_Blockmodell");
                Assert.False(lv.MultiSelect);
                Assert.Equal("Teil", lv.Items[1].Text);
                lv.Items[1].Selected = true;
                // In single selection mode a double click accepts the selected row and closes with
                // OK.
                miDoppelklick.Invoke(lv, new object[] { System.EventArgs.Empty });
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Assert.True(clTbl[1].m_bSelected);

            using (FRM_melbeVik_SelectBlockmodell frm = new FRM_melbeVik_SelectBlockmodell(clTbl, true))
            {
                frm.Show();
                ListView lv = Steuerelement<ListView>(frm, "LV_Blockmodell");
                lv.Items[0].Selected = true;
                // In multiple selection mode a double click neither closes the dialog nor changes
                // the table, so row 1 keeps its flag from the first dialog.
                miDoppelklick.Invoke(lv, new object[] { System.EventArgs.Empty });
                Assert.NotEqual(DialogResult.OK, frm.DialogResult);
                Assert.True(clTbl[1].m_bSelected);
                Assert.False(clTbl[0].m_bSelected);
            }
        }

        [Fact]
        public void GedrehterUndGeneigterBlock_KoordinatenUndIndizes()
        {
            // Richtung 100 gon: Block-X zeigt nach -Y, Block-Y nach +X. 30 x 20 x 10 m -> 2 x 3 x 2 Blöcke
            CL_melbeVik_BLOCK clBlk = new CL_melbeVik_BLOCK(TestHelfer.NeueApp(TestHelfer.NeuerOrdner()), null);
            clBlk.PktMin = new Point3D(0.0, 0.0, 0.0);
            // Block X points to -Y, so the max corner lies at negative Y. Block X spans 20 m (2
            // blocks), block Y spans 30 m along +X (3 blocks) and Z spans 10 m (2 blocks).
            clBlk.PktMax = new Point3D(30.0, -20.0, 10.0);
            clBlk.Step = new Point3D(10.0, 10.0, 5.0);
            clBlk.Rotation = 100.0;
            clBlk.BlockGroesseErmitteln(true);
            Assert.Equal(new int[] { 2, 3, 2 }, clBlk.CountBlock);
            // Index 2 along block Y gives X = 20, index 1 along block X gives Y = -10, and Z = 5.
            Point3D pt = clBlk.PunktKoordinaten(1, 2, 1);
            Assert.Equal(20.0, pt.X, 9); Assert.Equal(-10.0, pt.Y, 9); Assert.Equal(5.0, pt.Z, 9);
            Assert.True(clBlk.GetIndizes(pt, out int ix, out int iy, out int iz));
            Assert.Equal(new int[] { 1, 2, 1 }, new int[] { ix, iy, iz });
            // außerhalb: Index auf die Blockanzahl begrenzt, false
            Assert.False(clBlk.GetIndizes(new Point3D(50.0, -5.0, 5.0), out ix, out iy, out iz));
            Assert.Equal(3, iy);
            // Positive Y lies on the negative side of block X, outside the grid.
            Assert.False(clBlk.GetIndizes(new Point3D(10.0, 5.0, 5.0), out ix, out iy, out iz));

            // Einfallen 50 gon (wirksam mit SetSinPktMax): Block-Y-Schritt 10 cos45 waagrecht, 10 sin45 abwärts
            clBlk.Rotation = 0.0;
            // 50 gon is 45 degrees of dip.
            clBlk.Einfallen = 50.0;
            clBlk.SetSinPktMax();
            // Index 2 along block Y is 20 m along the dipping axis: 20 cos45 = d horizontally and
            // 20 sin45 = d downward, d ≈ 14.142.
            double d = 20.0 * System.Math.Sqrt(0.5);
            pt = clBlk.PunktKoordinaten(0, 2, 0);
            Assert.Equal(0.0, pt.X, 9); Assert.Equal(d, pt.Y, 9); Assert.Equal(-d, pt.Z, 9);
            Assert.True(clBlk.GetIndizes(pt, out ix, out iy, out iz));
            Assert.Equal(new int[] { 0, 2, 0 }, new int[] { ix, iy, iz });
        }
    }
}
