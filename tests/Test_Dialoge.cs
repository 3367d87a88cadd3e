/*
 * Drives the program's Windows Forms dialogs without a user: each test builds a form around an app
 * object or a parameter object, sets named controls, presses OK through the shared helpers, and
 * then checks what the dialog wrote back. Ctl finds a control by name anywhere in the form's
 * control tree, Ok shows the form and clicks its OK button, and IniOrdner prepares a fresh folder
 * of copied sample files for TestHelfer.NeueApp. The defaults test writes to a settings file
 * outside the test folder, so it saves the old content first and restores or deletes it in
 * finally. The other tests read back the files the dialogs saved into their own temporary folder.
 */
using System.IO;
using System.Windows.Forms;
using aldenor.GEO;
using Microsoft.Win32;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Dialoge: Voreinstellungen (Job 2), Dateiformate (35), Interpolationsparameter (38)
    public class Test_Dialoge
    {
        /// <summary>
        /// Searches child controls recursively, so controls inside panels or group boxes are found.
        /// An unknown name gives an empty array and index 0 throws, and a control of another type
        /// fails the cast, so a renamed or retyped control fails the test at once.
        /// </summary>
        private static T Ctl<T>(Form frm, string csName) where T : Control
        {
            return (T)frm.Controls.Find(csName, true)[0];
        }

        // Formular zeigen, OK drücken, Ergebnis des Dialogs
        private static DialogResult Ok(Form frm, string csOkButton = "BUT_Ok")
        {
            // The form is shown before the click because Button.PerformClick does nothing unless
            // the button can be selected, which needs a visible form; showing also runs the form's
            // Load handling.
            frm.Show();
            Ctl<Button>(frm, csOkButton).PerformClick();
            // This is whatever the OK handler set on the form; if the handler sets nothing it
            // stays DialogResult.None, and the callers' Assert.Equal(DialogResult.OK, ...) fails.
            return frm.DialogResult;
        }

        /// <summary>
        /// Each name is copied from the app subfolder of the test data into a new empty folder
        /// under the same file name. File.Copy without overwrite throws if the same name is passed
        /// twice.
        /// </summary>
        private static string IniOrdner(params string[] vcsDateien)
        {
            string csDir = TestHelfer.NeuerOrdner();
            foreach (string csDatei in vcsDateien)
                File.Copy(TestHelfer.Daten("app/" + csDatei), Path.Combine(csDir, csDatei));
            return csDir;
        }

        [Fact]
        public void Job02_Voreinstellungen_OkSchreibtObjektUndXini()
        {
            TestHelfer.NeueApp(TestHelfer.NeuerOrdner());
            // der Dialog speichert über eine eigene App: Ini-Pfad aus der Registry, sonst Ordner der Bibliothek
            string csAsmDir = Path.GetDirectoryName(typeof(CL_melbeVik_App).Assembly.Location);
            RegistryKey clKey = Registry.CurrentUser.OpenSubKey(@"Software\CyneTo\melbeVik.net");
            // A missing key leaves clKey null and the null-conditional falls back to the assembly
            // folder; a value that is not a string falls back through the as-cast.
            string csZiel = (clKey?.GetValue("UserPath", csAsmDir) as string) ?? csAsmDir;
            string csXini = Path.Combine(csZiel, "aldenor_Dgm.xini");
            // null records that no file existed before, which the finally block uses to delete the
            // file instead of restoring it.
            string csAlt = File.Exists(csXini) ? File.ReadAllText(csXini) : null;
            try
            {
                CL_melbeVik_Defaults clDef = CL_melbeVik_App.Defaults;
                using (var frm = new FRM_melbeVik_Defaults(clDef))
                {
                    Ctl<NumericUpDown>(frm, "NUD_Fangradius").Value = 0.05m;
                    Ctl<NumericUpDown>(frm, "NUD_IsoDiffWkl").Value = 15m;
                    // Choosing RB_VonUnten is checked below as DrawIsoTextNorm becoming false.
                    Ctl<RadioButton>(frm, "RB_VonUnten").Checked = true;
                    // The surrounding spaces test trimming: the object must receive "KREIS"
                    // without them.
                    Ctl<TextBox>(frm, "EDT_Punktsymbol").Text = " KREIS ";
                    Ctl<TextBox>(frm, "EDT_SymbolKz").Text = "SYM";
                    Ctl<NumericUpDown>(frm, "NUD_PktSymFaktor").Value = 2m;
                    Assert.Equal(DialogResult.OK, Ok(frm));
                }
                // The dialog edits the object it was given, so the new values are read from clDef
                // after the form is disposed.
                Assert.Equal(0.05, clDef.FangRadius);
                Assert.Equal(15.0, clDef.IsoDiffWinkel);
                Assert.False(clDef.DrawIsoTextNorm);
                Assert.Equal("KREIS", clDef.PointSymbol);
                Assert.Equal("SYM", clDef.PointSymbolIdentifier);
                Assert.Equal(2.0, clDef.ScalePointSymbol);

                // Reading the file back shows that OK also serialized the object, not only updated
                // it in memory.
                CL_melbeVik_Defaults clGespeichert = CL_melbeVik_Defaults.Deserialize(csXini);
                Assert.Equal(0.05, clGespeichert.FangRadius);
                Assert.Equal("KREIS", clGespeichert.PointSymbol);
                Assert.False(clGespeichert.DrawIsoTextNorm);
            }
            finally
            {
                // Runs even when an assertion fails, so the settings file is not left holding test
                // values.
                if (csAlt == null) File.Delete(csXini);
                else File.WriteAllText(csXini, csAlt);
            }
        }

        [Fact]
        public void Job35_DateiFormat_FormatBearbeitenUndSpeichern()
        {
            // The app uses csDir as its folder, and Load_LastUsed later reads the saved format
            // list from the same folder.
            string csDir = IniOrdner("aldenor.ini", "aldenorSym.syt");
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            using (var frm = new FRM_melbeVik_DateiFormat(clApp, true))
            {
                // mit dem Zeigen ist das erste Format der Liste gewählt
                frm.Show();
                Assert.Equal("KOOCSV", Ctl<TextBox>(frm, "EDT_Name").Text);
                Ctl<TextBox>(frm, "EDT_Name").Text = "KOO_YX";
                // Column 3 for RW and column 2 for HW swaps the coordinate columns: in "P7 2000.5
                // 1000.5 99.5" ScanLine then takes the third token 1000.5 as X and the second
                // 2000.5 as Y, as asserted below.
                Ctl<NumericUpDown>(frm, "NUD_RW_Von").Value = 3;
                Ctl<NumericUpDown>(frm, "NUD_HW_Von").Value = 2;
                Ctl<NumericUpDown>(frm, "NUD_CountHeader").Value = 0;
                Assert.Equal(DialogResult.OK, Ok(frm));
                Assert.Equal("KOO_YX", frm.SelectedFormat.Name);
            }

            // The saved list still holds two formats, the edited one at index 0, and that format
            // keeps the PatternPolyEnd it had before editing.
            CL_melbeVik_FileFormatList clListe = CL_melbeVik_FileFormatList.Load_LastUsed(csDir);
            Assert.Equal(2, clListe.Count);
            CL_melbeVik_FileFormat clFmt = clListe[0];
            Assert.Equal("KOO_YX", clFmt.Name);
            Assert.Equal("ENDE", clFmt.PatternPolyEnd);
            Assert.True(clFmt.ScanLine("P7 2000.5 1000.5 99.5", out aldenorPointAttr clPkt, out _, out _));
            Assert.Equal(1000.5, clPkt.m_clPoint.X);
            Assert.Equal(2000.5, clPkt.m_clPoint.Y);
        }

        [Fact]
        public void Job35_DateiFormatKompakt_StandardformatMitVorschau()
        {
            string csDir = IniOrdner("aldenorSym.syt", "punkte.koo");
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            string csKoo = Path.Combine(csDir, "punkte.koo");
            string csSyt = Path.Combine(csDir, "aldenorSym.syt");
            using (var frm = new FRM_melbeVik_DateiFormatKompakt(clApp, false, csKoo, csSyt))
            {
                // The preview is filled when the form is constructed, before it is shown: the
                // sample file gives two rows, the first named P1 and the second showing SCH in
                // column 4.
                ListView lvErgebnis = Ctl<ListView>(frm, "LV_InputResult");
                Assert.Equal(2, lvErgebnis.Items.Count);
                Assert.Equal("P1", lvErgebnis.Items[0].Text);
                Assert.Equal("SCH", lvErgebnis.Items[1].SubItems[4].Text);
                Ctl<TextBox>(frm, "EDT_Layer").Text = "PUNKTE";
                Assert.Equal(DialogResult.OK, Ok(frm));

                CL_melbeVik_FileFormat clFmt = frm.SelectedFormat;
                Assert.Equal(csKoo, clFmt.InputFileName);
                Assert.Equal(csSyt, clFmt.SymbolTableFileName);
                Assert.Equal("PUNKTE", clFmt.Layer);
                // The first line of the input file is scanned with the format the dialog chose;
                // its Y must come out as 2000.25 and its symbol as BAUM.
                Assert.True(clFmt.ScanLine(File.ReadAllLines(csKoo)[0], out aldenorPointAttr clPkt, out string csSym, out _));
                Assert.Equal(2000.25, clPkt.m_clPoint.Y);
                Assert.Equal("BAUM", csSym);
            }
            // Checked after the using block: the format file must exist in the app folder once OK
            // has been pressed.
            Assert.True(File.Exists(Path.Combine(csDir, "melbeVik.fmtx")));
        }

        [Fact]
        public void Job35_LoadPktSymbol_OeffnetUndSchliesst()
        {
            CL_melbeVik_App clApp = TestHelfer.NeueApp(IniOrdner("aldenor.ini"));
            using (var frm = new FRM_melbeVik_LoadPktSymbol(clApp))
            {
                // Only the number of listed entries and the OK result are checked; nothing is read
                // back afterwards.
                Assert.Equal(2, Ctl<ListView>(frm, "LV_Formate").Items.Count);
                Assert.Equal(DialogResult.OK, Ok(frm));
            }
        }

        [Fact]
        public void Job38_InterpolPoints_SymbolmodusAufKopie()
        {
            // A fresh parameter object starts in PunktHoehe mode with an empty symbol, which the
            // last two asserts rely on.
            var clParam = new CL_melbeVik_Parameter_InterPolPoints();
            using (var frm = new FRM_melbeVik_InterpolPoints(clParam))
            {
                // Selecting the symbol mode must enable the symbol field and disable the text
                // height at once, even before the form is shown.
                Ctl<RadioButton>(frm, "RB_InsertSym").Checked = true;
                Assert.True(Ctl<TextBox>(frm, "EDT_Symbol").Enabled);
                Assert.False(Ctl<NumericUpDown>(frm, "NUD_TextHoehe").Enabled);
                Ctl<TextBox>(frm, "EDT_Symbol").Text = " KREUZ ";
                Ctl<NumericUpDown>(frm, "NUD_PktSymFaktor").Value = 2.5m;
                Assert.Equal(DialogResult.OK, Ok(frm));

                // The dialog hands back a separate object: mode, trimmed symbol and factor
                // changed, while the untouched text height keeps 10.0.
                CL_melbeVik_Parameter_InterPolPoints clNeu = frm.InterpolationsParameter;
                Assert.Equal(eInterpolieren.InsertSymbol, clNeu.m_eInterpolieren);
                Assert.Equal("KREUZ", clNeu.m_csSymbol);
                Assert.Equal(2.5, clNeu.m_dScaleSymbol);
                Assert.Equal(10.0, clNeu.m_dTextHoehe);
            }
            // das Objekt des Aufrufers bleibt unverändert
            Assert.Equal(eInterpolieren.PunktHoehe, clParam.m_eInterpolieren);
            Assert.Equal("", clParam.m_csSymbol);
        }

        [Fact]
        public void Job38_InterpolPoints_AttributOhneText()
        {
            var clParam = new CL_melbeVik_Parameter_InterPolPoints();
            using (var frm = new FRM_melbeVik_InterpolPoints(clParam))
            {
                // With attribute mode and text insertion switched off, the decimals field must be
                // disabled.
                Ctl<RadioButton>(frm, "RB_Attribut").Checked = true;
                Ctl<CheckBox>(frm, "ChkB_InsertText").Checked = false;
                Assert.False(Ctl<NumericUpDown>(frm, "NUD_Dezimal").Enabled);
                Assert.Equal(DialogResult.OK, Ok(frm));
                Assert.Equal(eInterpolieren.Attribut, frm.InterpolationsParameter.m_eInterpolieren);
                Assert.False(frm.InterpolationsParameter.m_bInsertText);
            }
        }

        [Fact]
        public void Job38_InterpolPolygon_ParameterDesAufrufersBearbeitet()
        {
            CL_melbeVik_App clApp = TestHelfer.NeueApp(TestHelfer.NeuerOrdner());
            var clParam = new CL_melbeVik_Parameter_InterPolPoly();
            using (var frm = new FRM_melbeVik_InterpolPolygon(clApp, 10.0, 20.0, clParam))
            {
                Assert.False(Ctl<NumericUpDown>(frm, "NUD_Step").Enabled);   // Standard: keine äquidistanten Punkte
                Ctl<RadioButton>(frm, "RB_AddToZ").Checked = true;
                // Choosing equidistant points enables NUD_Step, which starts disabled.
                Ctl<RadioButton>(frm, "RB_AddPntsStep").Checked = true;
                Assert.True(Ctl<NumericUpDown>(frm, "NUD_Step").Enabled);
                Ctl<NumericUpDown>(frm, "NUD_Step").Value = 12.5m;
                Ctl<NumericUpDown>(frm, "NUD_Zundef").Value = -1.5m;
                Ctl<NumericUpDown>(frm, "NUD_Z_Scale").Value = 2m;
                Ctl<CheckBox>(frm, "ChkB_DelPoly").Checked = false;
                // This dialog's OK button has its own name, so it is passed explicitly instead of
                // the default.
                Assert.Equal(DialogResult.OK, Ok(frm, "But_Ok"));
                // Unlike the point dialog, this one edits the caller's object: the returned
                // parameter is the same reference, so the values below are read from clParam.
                Assert.Same(clParam, frm.InterpolationsParameter);
            }
            Assert.Equal(eInterpolieren.AddToZ, clParam.m_eInterpolieren);
            Assert.Equal(eExtendProfilePoly.Aequidistant, clParam.m_eExtendPoints);
            Assert.Equal(12.5, clParam.m_dStep);
            Assert.Equal(-1.5, clParam.m_dZundef);
            Assert.Equal(2.0, clParam.m_dScale);
            Assert.False(clParam.m_bDeleteOrgPoly);
        }
    }
}
