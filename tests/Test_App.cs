/*
 * Checks the application context and the settings it persists. Each test builds a fresh folder
 * through TestHelfer, optionally copies sample files into it, creates the app or a settings
 * container, and asserts the values read back. The app tests depend on order: environment, color
 * scale and contour files are written under the assembly-derived stem before TestHelfer.NeueApp
 * runs, and the assertions expect the app to have picked them up while it was being created.
 * Defaults are reached through the static CL_melbeVik_App.Defaults, so every app construction
 * rewrites state that all tests share. The remaining tests cover file formats and line scanning,
 * point symbol tables, color scales and contour styles, most of them with a Serialize/Deserialize
 * round trip.
 */
using System.Drawing;
using System.IO;
using aldenor.GEO;
using Xunit;

namespace aldenor.DGM.Tests
{
    // Anwendungskontext (Job 1), Dateiformate (35), Punktsymbole (36), Farbskalen/Umgebungen/Konturstile (37)
    public class Test_App
    {
        // Ini-Ordner mit Kopien der Testdaten
        private static string IniOrdner(params string[] vcsDateien)
        {
            // Each file is copied from the app subfolder of the test data under its bare name.
            // File.Copy throws if the same name is passed twice, because the target file already
            // exists by then.
            string csDir = TestHelfer.NeuerOrdner();
            foreach (string csDatei in vcsDateien)
                File.Copy(TestHelfer.Daten("app/" + csDatei), Path.Combine(csDir, csDatei));
            return csDir;
        }

        // Stammname der Umgebungs-, Farb- und Konturdateien, wie die App ihn bildet
        private static string Stammname(string csDir)
        {
            // The stem is the test folder combined with the file name, without extension, of the
            // assembly that holds CL_melbeVik_App. The tests append .enx, .fsx or .isx to it, so
            // renaming that assembly changes every expected path.
            return Path.Combine(csDir, Path.GetFileNameWithoutExtension(typeof(CL_melbeVik_App).Assembly.Location));
        }

        [Fact]
        public void Job01_App_LaedtAlteIniUmgebungFarbenKonturen()
        {
            string csDir = IniOrdner("aldenor.ini");
            // These three files must exist before the app is created, because the assertions
            // further down expect the app to have loaded them while it was being constructed.
            var clEnv = new CL_melbeVik_Enviroment();
            // The single entry points at the test folder, and the later check on DefaultDataPath
            // expects exactly this path back.
            clEnv.Add(new CL_melbeVik_EnvItem { Name = "Projekt", Path = csDir });
            clEnv.Serialize(Path.ChangeExtension(Stammname(csDir), ".enx"));
            var clFarben = new CL_melbeVik_ColorScaleContainer();
            // Bounds 0 and 100 with step 50. After startup the app must report this scale,
            // "Hoehe", as ColorScaleToUse.
            clFarben.CreateNew("Hoehe", true, 0.0, 100.0, 50.0, Color.Black, Color.White);
            clFarben.Serialize(Path.ChangeExtension(Stammname(csDir), ".fsx"));
            // Step 2.5 is checked again on clApp.Contours after startup, which shows that the app
            // read this .isx file.
            var clIso = new CL_melbeVik_Contours { Step = 2.5 };
            clIso.Serialize(Path.ChangeExtension(Stammname(csDir), ".isx"));

            // The folder holds the old aldenor.ini and no .xini yet. Creating the app must fill
            // the static Defaults from the ini and write aldenor_Dgm.xini, as the asserts below
            // check.
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);

            // Defaults is static, so these checks see whatever the most recently constructed app
            // loaded.
            CL_melbeVik_Defaults clDef = CL_melbeVik_App.Defaults;
            Assert.Equal(0.25, clDef.FangRadius);
            Assert.Equal(33.0, clDef.IsoDiffWinkel);
            Assert.False(clDef.DrawIsoTextNorm);
            Assert.Equal("H*", clDef.PointSymbolPattern);
            Assert.Equal("KREUZ", clDef.PointSymbol);
            // die App selbst arbeitet mit den geladenen Werten (Fangradius der Triangulation)
            Assert.Equal(0.25, clApp.m_dPktFangRadius);
            Assert.Equal("KREUZ", clApp.m_csPktSymbol);
            // die Ini wurde ins XML-Format übernommen
            CL_melbeVik_Defaults clXini = CL_melbeVik_Defaults.Deserialize(Path.Combine(csDir, "aldenor_Dgm.xini"));
            Assert.Equal(0.25, clXini.FangRadius);
            Assert.Equal("KREUZ", clXini.PointSymbol);

            Assert.Equal(csDir, clApp.DefaultDataPath);
            Assert.Equal("Hoehe", clApp.ColorScales.ColorScaleToUse.Name);
            Assert.Equal(2.5, clApp.Contours.Step);
        }

        [Fact]
        public void Job01_Defaults_SpeichernUndLaden()
        {
            // An empty folder with neither ini nor xini, so the app has to start from built-in
            // values.
            string csDir = TestHelfer.NeuerOrdner();
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            // ohne Ini: Standardwerte, die xini wird angelegt
            Assert.Equal(0.1, CL_melbeVik_App.Defaults.FangRadius);
            Assert.True(File.Exists(Path.Combine(csDir, "aldenor_Dgm.xini")));

            CL_melbeVik_App.Defaults.FangRadius = 0.02;
            CL_melbeVik_App.Defaults.PointSymbol = "DREIECK";
            CL_melbeVik_App.Defaults.DgmColorIndex = 7;
            clApp.Save_Defaults();
            // The static Defaults is replaced by a fresh instance after saving. Load_Defaults
            // therefore has to read 0.02, DREIECK and 7 back from the file and cannot simply keep
            // the modified object.
            CL_melbeVik_App.Defaults = new CL_melbeVik_Defaults();

            // Load_Defaults must also copy the loaded values into the app's own fields, which are
            // checked here for radius, symbol and color index.
            clApp.Load_Defaults();
            Assert.Equal(0.02, CL_melbeVik_App.Defaults.FangRadius);
            Assert.Equal(0.02, clApp.m_dPktFangRadius);
            Assert.Equal("DREIECK", clApp.m_csPktSymbol);
            Assert.Equal(7, clApp.m_nDgmColorIndex);

            // eine neue App liest die xini (die alte Ini wird nicht mehr gebraucht)
            CL_melbeVik_App clApp2 = TestHelfer.NeueApp(csDir);
            // No ini was ever copied into this folder, so a second app that sees 0.02 can only
            // have taken it from the xini.
            Assert.Equal(0.02, clApp2.m_dPktFangRadius);
        }

        [Fact]
        public void Job01_DefekteXini_FaelltAufAlteIniZurueck()
        {
            string csDir = IniOrdner("aldenor.ini");
            // The xini is deliberately unreadable. The app must ignore it and take 0.25 from the
            // valid ini next to it.
            File.WriteAllText(Path.Combine(csDir, "aldenor_Dgm.xini"), "kein XML");

            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);

            Assert.Equal(0.25, CL_melbeVik_App.Defaults.FangRadius);
            Assert.Equal(0.25, clApp.m_dPktFangRadius);
            // Afterwards the broken xini has been overwritten with readable XML that carries the
            // ini values.
            Assert.Equal(0.25, CL_melbeVik_Defaults.Deserialize(Path.Combine(csDir, "aldenor_Dgm.xini")).FangRadius);
        }

        [Fact]
        public void Job35_Dateiformate_AusIniLadenSpeichernUndZeilenLesen()
        {
            string csDir = IniOrdner("aldenor.ini");
            TestHelfer.NeueApp(csDir);

            // On the first Load_LastUsed the only source is the ini, and the call must write
            // melbeVik.fmtx. The second call reads that XML, so the asserts that follow check the
            // converted formats and not the ini parse.
            CL_melbeVik_FileFormatList clListe = CL_melbeVik_FileFormatList.Load_LastUsed(csDir);
            Assert.True(File.Exists(Path.Combine(csDir, "melbeVik.fmtx")));
            // zweites Laden aus der geschriebenen XML-Datei
            clListe = CL_melbeVik_FileFormatList.Load_LastUsed(csDir);
            // The ini is expected to define two formats: a delimited one named KOOCSV and a
            // fixed-column one.
            Assert.Equal(2, clListe.Count);

            CL_melbeVik_FileFormat clCsv = clListe[0];
            Assert.Equal("KOOCSV", clCsv.Name);
            Assert.Equal(eDGM_KooFileType.ASCII_csv, clCsv.FileType);
            Assert.Equal(1, clCsv.CountHeaderLines);
            Assert.Equal(-999.0, clCsv.Z_ValueUndef);
            Assert.True(clCsv.UseKzPolyEnd);
            Assert.True(clCsv.KzPolyEndWithKoordinates);
            Assert.Equal("ENDE", clCsv.PatternPolyEnd);
            // Six fields: number, X, Y, Z, symbol and the poly-end marker.
            // KzPolyEndWithKoordinates is set, so the marker line still returns its coordinates
            // together with "ENDE".
            Assert.True(clCsv.ScanLine("P2;1000.5;2000.25;100.125;BAUM;ENDE", out aldenorPointAttr clPkt, out string csSym, out string csPoly));
            Assert.Equal("P2", clPkt.m_csPunktnr);
            Assert.Equal(1000.5, clPkt.m_clPoint.X);
            Assert.Equal(2000.25, clPkt.m_clPoint.Y);
            Assert.Equal(100.125, clPkt.m_clPoint.Z);
            Assert.Equal("BAUM", csSym);
            Assert.Equal("ENDE", csPoly);

            CL_melbeVik_FileFormat clFest = clListe[1];
            Assert.Equal(eDGM_KooFileType.ASCII_ColumnLength, clFest.FileType);
            // The line is built from fixed-width pieces: a 6-character number, 2 blanks, two
            // 10-character coordinates, an 8-character Z and then the symbol. It must fit the
            // column layout loaded for the second format.
            Assert.True(clFest.ScanLine("P0001 " + "  " + "  1000.500" + "  2000.250" + " 100.125" + "BAUM", out clPkt, out csSym, out csPoly));
            Assert.Equal("P0001", clPkt.m_csPunktnr);
            Assert.Equal(1000.5, clPkt.m_clPoint.X);
            Assert.Equal(2000.25, clPkt.m_clPoint.Y);
            Assert.Equal(100.125, clPkt.m_clPoint.Z);
            Assert.Equal("BAUM", csSym);
        }

        [Fact]
        public void Job35_ScanLine_StandardDezimalkommaUndFehlzeilen()
        {
            // The app is created in an empty folder. Every format below is configured in code, so
            // no ini values are involved.
            TestHelfer.NeueApp(TestHelfer.NeuerOrdner());
            var clStd = new CL_melbeVik_FileFormat();
            clStd.SetDefault();
            // After SetDefault, a line that mixes tab, blank and semicolon as separators still
            // parses. The missing symbol column yields the default "PKT".
            Assert.True(clStd.ScanLine("P1\t1000.5 2000.25;100.125", out aldenorPointAttr clPkt, out string csSym, out _));
            Assert.Equal(100.125, clPkt.m_clPoint.Z);
            Assert.Equal("PKT", csSym);          // Standard-Symbolkennzeichen
            // A line with only number, X and Y is rejected.
            Assert.False(clStd.ScanLine("P1 1000.5 2000.25", out _, out _, out _));

            var clKomma = new CL_melbeVik_FileFormat { DezimalKomma = true, Delimiter = ";" };
            // With DezimalKomma and a semicolon delimiter, "2000,25" reads as 2000.25.
            Assert.True(clKomma.ScanLine("P3;1000,5;2000,25;100,125", out clPkt, out _, out _));
            Assert.Equal(2000.25, clPkt.m_clPoint.Y);

            // Columns count from 1: number 1–6, X 7–16, Y 17–26, Z 27–34. The pieces of the test
            // string below fall exactly on these ranges.
            var clFest = new CL_melbeVik_FileFormat { FileType = eDGM_KooFileType.ASCII_ColumnLength,
                ColumnPointNo = 1, LengthPointNo = 6, ColumnX_Value = 7, LengthX_Value = 10,
                ColumnY_Value = 17, LengthY_Value = 10, ColumnZ_Value = 27, LengthZ_Value = 8 };
            // letztes Feld kürzer als seine Länge (Leerzeichen am Ende abgeschnitten): der Punkt wird gelesen
            Assert.True(clFest.ScanLine("P0001 " + "  1000.500" + "  2000.250" + " 100.1", out clPkt, out _, out _));
            // The Z field " 100.1" covers only columns 27–32, two short of its length of 8, and is
            // still read as 100.1.
            Assert.Equal(100.1, clPkt.m_clPoint.Z);

            // Polylinienende-Kennzeichen ohne Koordinaten: nur die Kennzeichenzeile kommt ohne Koordinaten zurück,
            // eine Punktzeile (auch eine, die vor der Kennzeichenspalte endet) wird gelesen
            var clKz = new CL_melbeVik_FileFormat { Delimiter = ";", UseKzPolyEnd = true, ColumnKzPolyEnd = 5, PatternPolyEnd = "ENDE" };
            Assert.True(clKz.ScanLine("P4;1000.5;2000.25;100.125", out clPkt, out _, out string csPoly));
            Assert.Equal(1000.5, clPkt.m_clPoint.X);
            Assert.True(clKz.ScanLine("P5;1000.5;2000.25;100.125;ENDE", out clPkt, out _, out csPoly));
            Assert.Equal("ENDE", csPoly);
            // This format does not set KzPolyEndWithKoordinates, so the marker line comes back
            // with X 0.0. In the KOOCSV case above the coordinates are kept.
            Assert.Equal(0.0, clPkt.m_clPoint.X);
            clFest.UseKzPolyEnd = true;
            // csFest is 6 + 10 + 10 + 8 = 34 characters long, so column 40 lies past its end and
            // csFest alone is a plain point line. Five blanks pad it to 39 characters, so "ENDE"
            // fills columns 40–43.
            clFest.ColumnKzPolyEnd = 40;
            clFest.LengthKzPolyEnd = 4;
            clFest.PatternPolyEnd = "ENDE";
            string csFest = "P0001 " + "  1000.500" + "  2000.250" + " 100.125";
            Assert.True(clFest.ScanLine(csFest, out clPkt, out _, out _));
            Assert.Equal(2000.25, clPkt.m_clPoint.Y);
            Assert.True(clFest.ScanLine(csFest + "     ENDE", out clPkt, out _, out csPoly));
            Assert.Equal("ENDE", csPoly);
            Assert.Equal(0.0, clPkt.m_clPoint.Y);
        }

        [Fact]
        public void Job36_Punktsymbole_AusSytLadenUndSerialisieren()
        {
            string csDir = IniOrdner("aldenorSym.syt");
            var clSyt = new CL_melbeVik_PointSymbolContainer();
            clSyt.LoadFromSytFile(Path.Combine(csDir, "aldenorSym.syt"));

            Assert.Equal(3, clSyt.Count);        // Kommentar und zu kurze Zeile übergangen
            // IndexOfSymbol returns the list position for a symbol key and -1 for an unknown key;
            // "SCH" is the second entry.
            Assert.Equal(1, clSyt.IndexOfSymbol("SCH"));
            Assert.Equal(-1, clSyt.IndexOfSymbol("LAT"));
            CL_melbeVik_PointSymbol clBaum = clSyt[0];
            Assert.Equal("BAUM_SYM", clBaum.InternalSymbolName);
            Assert.Equal("VEGETATION", clBaum.Layer);
            Assert.Equal(eDGM_PntSymAttrPosition.UR, clBaum.PositionPointNo);
            Assert.Equal(eDGM_PntSymAttrPosition.OL, clBaum.PositionAttribute);
            Assert.Equal(0.5, clBaum.Xminus);
            Assert.Equal(2.0, clBaum.Yplus);
            Assert.Equal(eDGM_PntSymAttrPosition.A2, clSyt[1].PositionPointNo);
            Assert.Equal(eDGM_PntSymAttrPosition.A1, clSyt[1].PositionAttribute);
            // An entry without positions or offsets gets None and 0.0, as the third entry shows.
            Assert.Equal(eDGM_PntSymAttrPosition.None, clSyt[2].PositionPointNo);
            Assert.Equal(0.0, clSyt[2].Xminus);

            string csXml = Path.Combine(csDir, "symbole.xml");
            // The XML round trip must keep layers, positions and offsets. Xplus 1.5 of the first
            // entry is only checked after reloading.
            clSyt.Serialize(csXml);
            CL_melbeVik_PointSymbolContainer clNeu = CL_melbeVik_PointSymbolContainer.Deserialize(csXml);
            Assert.Equal(3, clNeu.Count);
            Assert.Equal("KANAL", clNeu[1].Layer);
            Assert.Equal(eDGM_PntSymAttrPosition.A2, clNeu[1].PositionPointNo);
            Assert.Equal(1.5, clNeu[0].Xplus);
        }

        [Fact]
        public void Job36_Punktsymbole_LoadLastUsedLiestSyt()
        {
            string csDir = IniOrdner("aldenor.ini", "aldenorSym.syt");
            // Only the folder is passed. With the ini and the syt both copied there, Load_LastUsed
            // must yield the same three entries as the direct load above.
            CL_melbeVik_PointSymbolContainer clSyt = CL_melbeVik_PointSymbolContainer.Load_LastUsed(csDir);
            Assert.Equal(3, clSyt.Count);
            Assert.Equal("HYDRANT", clSyt[2].InternalSymbolName);
        }

        [Fact]
        public void Job36_Symboldateien_ImIniOrdnerGefunden()
        {
            string csDir = IniOrdner("aldenorSym.syt");
            CL_melbeVik_App clApp = TestHelfer.NeueApp(csDir);
            var clFmt = new CL_melbeVik_FileFormat();
            // nur Dateiname: wird im Ini-Ordner gesucht
            Assert.True(clFmt.CheckSymbolFile(clApp, false, false));
            // On success CheckSymbolFile rewrites SymbolTableFileName to the full path inside the
            // folder.
            Assert.Equal(Path.Combine(csDir, "aldenorSym.syt"), clFmt.SymbolTableFileName);
            // fehlende Tabelle: ohne Vorgabe false, mit Vorgabe die Standardtabelle
            clFmt.SymbolTableFileName = "fehlt.syt";
            Assert.False(clFmt.CheckSymbolFile(clApp, false, false));
            // With the second argument true, a missing table is replaced by the standard table,
            // which here resolves to aldenorSym.syt in the folder.
            Assert.True(clFmt.CheckSymbolFile(clApp, true, false));
            Assert.Equal(Path.Combine(csDir, "aldenorSym.syt"), clFmt.SymbolTableFileName);

            // An empty file named BAUM_SYM.dxf is enough for the lookup to succeed and return its
            // full path. SCHACHT has no such file and fails.
            File.WriteAllText(Path.Combine(csDir, "BAUM_SYM.dxf"), "");
            Assert.True(clFmt.CheckFilePunktsymbol(csDir, "BAUM_SYM", out string csSymDatei));
            Assert.Equal(Path.Combine(csDir, "BAUM_SYM.dxf"), csSymDatei);
            Assert.False(clFmt.CheckFilePunktsymbol(csDir, "SCHACHT", out csSymDatei));
        }

        [Fact]
        public void Job37_Farbskala_FarbenUndSerialisieren()
        {
            var clFarben = new CL_melbeVik_ColorScaleContainer();
            Assert.True(clFarben.CreateOrUpdate("Hoehe", true, 0.0, 100.0, 50.0, Color.Black, Color.White));
            // Stufen 0 (schwarz), 50 (127er Grau), 100 (weiß) und das >=-Element bei 100
            Assert.Equal(4, clFarben[0].Count);
            // 25 lies a quarter of the way through the 0..100 range and halfway between black and
            // the 127 grey at 50. The expected 63 per channel shows that fractions are dropped and
            // not rounded.
            Assert.Equal(Color.FromArgb(63, 63, 63).ToArgb(), clFarben.GetColor(25.0).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), clFarben.GetColor(-5.0).ToArgb());
            // Values outside the range clamp to the end colors: -5 gives black and 150 gives
            // white.
            Assert.Equal(Color.White.ToArgb(), clFarben.GetColor(150.0).ToArgb());

            string csDatei = Path.Combine(TestHelfer.NeuerOrdner(), "farben.fsx");
            clFarben.Serialize(csDatei);
            CL_melbeVik_ColorScaleContainer clNeu = CL_melbeVik_ColorScaleContainer.Deserialize(csDatei);
            Assert.Equal("Hoehe", clNeu.ColorScaleToUse.Name);
            Assert.Equal(Color.FromArgb(63, 63, 63).ToArgb(), clNeu.GetColor(25.0).ToArgb());
            // Index 3 is the fourth element, the >= entry at 100, and its flag survives
            // serialization.
            Assert.True(clNeu[0][3].IsGreaterEqualItem);

            // gleiche Grenzen ergeben eine Farbe; auch mit Alpha; die zuletzt aktive Skala bleibt nach dem Laden aktiv
            Assert.True(clFarben.CreateOrUpdate("Flach", true, 5.0, 5.0, 0.0, Color.Black, Color.White));
            Assert.Equal(Color.Black.ToArgb(), clFarben.GetColor(5.0).ToArgb());
            // clFarben[0] is still the "Hoehe" scale, so 150 clamps to white, and the overload
            // with 128 applies that alpha to it.
            Assert.Equal(Color.FromArgb(128, Color.White).ToArgb(), clFarben[0].GetColor(150.0, 128).ToArgb());
            clFarben.Serialize(csDatei);
            // Serializing after the switch must store "Flach" as the active scale.
            Assert.Equal("Flach", CL_melbeVik_ColorScaleContainer.Deserialize(csDatei).ColorScaleToUse.Name);
        }

        [Fact]
        public void Job37_Konturstile_AlteDateiLadenStilWaehlenSerialisieren()
        {
            var clIso = new CL_melbeVik_Contours();
            // The old text format is expected to give two styles. Index 1 is the 10-step style
            // with Z, spline, text, layer suffix L10 and text distance 200.
            Assert.True(clIso.Load_OldVersion(TestHelfer.Daten("app/iso_alt.txt")));
            Assert.Equal(2, clIso.Count);
            Assert.Equal(100.0, clIso.MinContour);
            Assert.Equal(500.0, clIso.MaxContour);
            Assert.True(clIso.FitMin);
            Assert.False(clIso.FitMax);
            CL_melbeVik_ContourStyle clZehn = clIso[1];
            Assert.Equal(10.0, clZehn.Step);
            Assert.Equal(3, clZehn.Color.ColorIndex);
            Assert.True(clZehn.Add_Z && clZehn.DoSpline && clZehn.WithText);
            Assert.Equal("L10", clZehn.LayerExtension);
            Assert.Equal(200.0, clZehn.DistanceText);

            // relativ: größter Stil, dessen Schritt den Wert teilt
            Assert.Same(clZehn, clIso.GetStyle(120.0));
            // 120 is divisible by 10 and gets the 10-step style. 115 is not divisible by 10, so
            // the style at index 0 applies. 112 matches no step and gives null.
            Assert.Same(clIso[0], clIso.GetStyle(115.0));
            Assert.Null(clIso.GetStyle(112.0));

            string csDatei = Path.Combine(TestHelfer.NeuerOrdner(), "iso.isx");
            clIso.Serialize(csDatei);
            CL_melbeVik_Contours clNeu = CL_melbeVik_Contours.Deserialize(csDatei);
            Assert.Equal(2, clNeu.Count);
            // The reloaded set still resolves 120 to L10, so style order and steps survive the
            // round trip.
            Assert.Equal("L10", clNeu.GetStyle(120.0).LayerExtension);
            Assert.Equal(500.0, clNeu.MaxContour);
        }

        [Fact]
        public void Job37_Konturstile_LetzterStilUndVerlauf()
        {
            // In Absolut mode a style applies only at its own value. 107, between 105 and 110,
            // therefore gets null.
            var clIso = new CL_melbeVik_Contours { ContourDefinitionType = E_ContourDefType.Absolut };
            clIso.Add(new CL_melbeVik_ContourStyle(100.0, 1, "A", 1.0));
            clIso.Add(new CL_melbeVik_ContourStyle(105.0, 2, "B", 1.0));
            clIso.Add(new CL_melbeVik_ContourStyle(110.0, 3, "C", 1.0));
            Assert.Equal("B", clIso.GetStyle(105.0).LayerExtension);
            Assert.Equal("C", clIso.GetStyle(110.0).LayerExtension);
            Assert.Null(clIso.GetStyle(107.0));

            // relativ: der letzte negative Stil (-5) gilt für -5, der Stil 0 (als letzter) für 0
            var clNeg = new CL_melbeVik_Contours();
            clNeg.Add(new CL_melbeVik_ContourStyle(-10.0, 1, "M10", 1.0));
            clNeg.Add(new CL_melbeVik_ContourStyle(-5.0, 2, "M5", 1.0));
            // -20 is a multiple of both -10 and -5 and gets M10, the step with the larger
            // magnitude. -5 is a multiple of -5 only and gets M5.
            Assert.Equal("M10", clNeg.GetStyle(-20.0).LayerExtension);
            Assert.Equal("M5", clNeg.GetStyle(-5.0).LayerExtension);
            clNeg.Add(new CL_melbeVik_ContourStyle(0.0, 3, "N", 1.0));
            Assert.Equal("N", clNeg.GetStyle(0.0).LayerExtension);

            // Verlauf: Farbe zwischen zwei Stilen linear, über dem letzten nichts
            var clVerlauf = new CL_melbeVik_Contours { ContourDefinitionType = E_ContourDefType.Gradient };
            clVerlauf.Add(new CL_melbeVik_ContourStyle(0.0, Color.Black, "V", 2.0));
            clVerlauf.Add(new CL_melbeVik_ContourStyle(10.0, Color.White, "V", 2.0));
            CL_melbeVik_ContourStyle clMitte = clVerlauf.GetStyle(5.0);
            // 5 is halfway between black at 0 and white at 10. 255 × 0.5 = 127.5 is expected as
            // 127 per channel.
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), clMitte.Color.Argb);
            Assert.Equal(1.0, clMitte.LineWidth);
            // Above the last style or below the first, the gradient returns null instead of
            // clamping, which differs from the color scale above.
            Assert.Null(clVerlauf.GetStyle(15.0));
            Assert.Null(clVerlauf.GetStyle(-1.0));
        }
    }
}
