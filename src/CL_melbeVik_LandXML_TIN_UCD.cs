using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using aldenor.GEO;

// kümmert sich um den Bruchkanten hinzufügen

namespace aldenor.DGM
{
  public partial class CL_melbeVik
  {
    #region für Output LandXML + TIN

    /// <summary>
    /// Ausgabe der Dreiecke im LandXML Dateiformat
    /// </summary>
    /// <returns>DGM_Result</returns>
    public DGM_Result eExportToLandXML(string csFilename)
    {
      if (string.IsNullOrEmpty(csFilename)) return DGM_Result.ERR_Filename_NullOrEmpty;
      StreamWriter clFile = new StreamWriter(csFilename, false);        // true ... anhängen; false ... löschen und schreiben
      if (clFile == null) return DGM_Result.ERR_OpeningSaveFile;
      // Landxml header
      string csWrite;
      Point3D clPt;
      CL_melbeVik_TRIANG clTri;
      int lcount = 0;

      clFile.WriteLine("<?xml version=\"1.0\"?>");
      clFile.WriteLine("<LandXML xmlns=\"http://www.landxml.org/schema/LandXML-1.1\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.landxml.org/schema/LandXML-1.1 http://www.landxml.org/schema/LandXML-1.1/LandXML-1.1.xsd\" date=\"2006-03-11\" time=\"12:03:54\" version=\"1.1\" language=\"English\" readOnly=\"false\"> ");

      clFile.WriteLine("    <CgPoints>");
      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        if (m_clPunkte[i].m_bBeruecksichtigen)
        { 
          clPt = KoordWcs(i);
          csWrite = string.Format(m_clApp.m_IO_CultureInfo,
                                  "        <CgPoint name=\"{0}\">{1} {2} {3}</CgPoint>",
                                  m_clPunkte[i].m_csPunktNr, clPt.Y, clPt.X, clPt.Z);
          clFile.WriteLine(csWrite);
        }
      }
      clFile.WriteLine("    </CgPoints>");
      clFile.WriteLine("    <Surfaces>");
      clFile.WriteLine("        <Surface name=\"{0}\">", Path.GetFileNameWithoutExtension(csFilename));
      clFile.WriteLine("            <SourceData></SourceData>");
      clFile.WriteLine("            <Definition surfType=\"TIN\">");
      clFile.WriteLine("                <Pnts>");
      string csEnd = "                    ";
      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        if (m_clPunkte[i].m_bBeruecksichtigen)
        {
          clPt = KoordWcs(i);
          csWrite = string.Format(m_clApp.m_IO_CultureInfo,
                                  "{0}<P id=\"{1}\">{2} {3} {4}</P>", csEnd, i + 1, clPt.Y, clPt.X, clPt.Z);
          clFile.WriteLine(csWrite);
        }
      }

      clFile.WriteLine("                </Pnts>");
      clFile.WriteLine("                <Faces>");
      for (int i = 0; i < m_clDreieck.Count; i++)
      {
        clTri = m_clDreieck[i];
        if (clTri.m_lIndPkt1 < 0)
        {
          continue;
        }
        lcount++;
        csWrite = string.Format("{0}<F n=\"{1}\">{2} {3} {4}</F>", csEnd, lcount, 
                                                           clTri.m_lIndPkt1 + 1, clTri.m_lIndPkt2 + 1, clTri.m_lIndPkt3 + 1);
        clFile.WriteLine(csWrite);
      }
      clFile.WriteLine("                </Faces>");
      clFile.WriteLine("            </Definition>");
      clFile.WriteLine("        </Surface>");
      clFile.WriteLine("    </Surfaces>");
      clFile.WriteLine("</LandXML>");
      clFile.Close();

      return DGM_Result.OK;
    }

    /// <summary>
    /// Ausgabe der Dreiecke im LandXML Dateiformat
    /// </summary>
    /// <returns>true bei Erfolg, sonst false</returns>
    public bool ExportToLandXML(string csFilename)
    {
      return eExportToLandXML(csFilename) == DGM_Result.OK;
    }

    /// <summary>
    /// Einlesen der Dreiecke im TIN-Dateiformat
    /// </summary>
    /// <returns>DGM_Result</returns>
    public DGM_Result eLoad_TIN_File(string csFilename)
    {
      if (string.IsNullOrEmpty(csFilename)) return DGM_Result.ERR_Filename_NullOrEmpty;
      CultureInfo cul = new CultureInfo("en-US");
      string csLine = string.Empty;
      string[] lisTokenTable = null;
      char[] DelimiterChars = { ' ', '\t' };
      bool bGotData = false;
      int lGetInd = 0;
      try
      {
        using (var clFile = new StreamReader(csFilename))
        {
          if (clFile == null) return DGM_Result.ERR_OpeningInputFile;
          while ((!csLine.StartsWith("TIN")) && (bGotData = clFile.Peek() > -1))
            csLine = clFile.ReadLine();
          if (!bGotData) return DGM_Result.ERR_ReadingFile;

          while ((!csLine.StartsWith("BEGT")) && (bGotData = clFile.Peek() > -1))
            csLine = clFile.ReadLine();
          if (!bGotData) return DGM_Result.ERR_ReadingFile;

          while ((!csLine.StartsWith("VERT") && (bGotData = clFile.Peek() > -1)))
          {
            csLine = clFile.ReadLine();
            if (csLine.StartsWith("TNAM"))
            {
              lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
              this.FileName_Pkt = lisTokenTable[1] + ".koo";
            }
          }
          if (!bGotData) return DGM_Result.ERR_ReadingFile;

          lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
          int lPktAnz = int.Parse(lisTokenTable[1]);

          for (int i = 0; i < lPktAnz; i++)
          {
            if (!bGotData) return DGM_Result.ERR_ReadingFile;
            csLine = clFile.ReadLine();

            lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
            double dX = double.Parse(lisTokenTable[0], cul);
            double dY = double.Parse(lisTokenTable[1], cul);
            double dZ = double.Parse(lisTokenTable[2], cul);
            bool bBeruecksichtigen = true;
            if (lisTokenTable.Length > 3)
            {
              int typ = int.Parse(lisTokenTable[3]);
              bBeruecksichtigen = typ == 0;
            }

            m_clPunkte.AddNewPunkt(new Point3D(dX, dY, dZ), null, out lGetInd);
            m_clPunkte[lGetInd].Beruecksichtigen = bBeruecksichtigen;
          }
          m_clPunkte.DefineMinMax();
          if (m_clPunkte.Count < 3) return DGM_Result.ERR_LessThan3Points;

          if (!bGotData) return DGM_Result.ERR_ReadingFile;
          while ((!csLine.StartsWith("TRI") && !csLine.StartsWith("ENDT")) && (bGotData = clFile.Peek() > -1))
            csLine = clFile.ReadLine();  // read till line "TRI" or "ENDT"

          if (csLine.StartsWith("TRI"))
          {
            lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
            int lDrAnz = int.Parse(lisTokenTable[1]);

            for (int i = 0; i < lDrAnz; i++)
            {
              if (!bGotData) return DGM_Result.ERR_ReadingFile;
              csLine = clFile.ReadLine();
              lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
              /*
               * Punkt-Nummern sind entweder im Bereich 0..N oder im Bereich 1..N+1
               * mit grosser Wahrscheinlichkeit ist das 1 basiert, da es in Land-XMl so besser ginge
               */
              int i1 = int.Parse(lisTokenTable[0]) - 1;
              int i2 = int.Parse(lisTokenTable[1]) - 1;
              int i3 = int.Parse(lisTokenTable[2]) - 1;
              AddDreieck(i1, i2, i3);
            }
          }
        }
      }
      catch (Exception)
      {
        return DGM_Result.ERR_ReadingFile;
      }
      return DGM_Result.OK;
    }
    /// <summary>
    /// Einlesen der Dreiecke im TIN-Dateiformat
    /// </summary>
    /// <returns>true bei Erfolg, sonst false</returns>
    public bool Load_TIN_File(string csFilename)
    {
      return eLoad_TIN_File(csFilename) == DGM_Result.OK;
    }

    /// <summary>
    /// Ausgabe der Dreiecke als TIN-Datei mit dem Daten
    /// </summary>
    /// <returns>DGM_Result</returns>
    public DGM_Result ExportToTINfile(string csFilename)
    {
      if (string.IsNullOrEmpty(csFilename)) return DGM_Result.ERR_Filename_NullOrEmpty;
      CultureInfo cul = new CultureInfo("en-US");
      StreamWriter clFile = new StreamWriter(csFilename, false);        // true ... anhängen; false ... löschen und schreiben
      if (clFile == null) return DGM_Result.ERR_OpeningSaveFile;
      string csWrite;
      Point3D clPt;
      CL_melbeVik_TRIANG clTri;
      clFile.WriteLine("TIN");
      clFile.WriteLine("BEGT");
      clFile.WriteLine("TNAM " + BaseName);
      csWrite = string.Format("VERT {0}", m_clPunkte.Count);
      clFile.WriteLine(csWrite);

      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        clPt = KoordWcs(i);
        csWrite = string.Format(cul, "{0:F6} {1:F6} {2:F6} {3}", clPt.X, clPt.Y, clPt.Z, m_clPunkte[i].Beruecksichtigen ? 0 : 1);
        clFile.WriteLine(csWrite);
      }
      int lDrAnz = 0;
      for (int i = 0; i < m_clDreieck.Count; i++) if (m_clDreieck[i].m_lIndPkt1 >= 0) lDrAnz++;
      csWrite = string.Format("TRI {0}", lDrAnz);
      clFile.WriteLine(csWrite);
      for (int i = 0; i < m_clDreieck.Count; i++)
      {
        clTri = m_clDreieck[i];
        if (clTri.m_lIndPkt1 < 0)
        {
          continue;
        }
        csWrite = string.Format("{0} {1} {2}", clTri.m_lIndPkt1 + 1, clTri.m_lIndPkt2 + 1, clTri.m_lIndPkt3 + 1);
        clFile.WriteLine(csWrite);
      }
      clFile.WriteLine("ENDT");
      clFile.Close();
      return DGM_Result.OK;
    }

    /// <summary>
    /// Einlesen der Dreiecke im UCD-Dateiformat
    /// # Vertices        num
    /// # Triangles       num
    /// # Normals         num
    /// # Boundaries      num
    /// vertex format: index x y z
    /// normals format: index x y z
    /// boundary format: index indexVertex1 TYPE [indexVertex2 [indexVertex3]] { normal_indices }
    /// TYPE = { SEGMENT | TRIANGLE }
    /// normal_indices = [ N1 [ N2 [ N3 ] ] ]
    /// </summary>
    /// <param name="csFilename"></param>
    /// <returns>DGM_Result</returns>
    public DGM_Result eLoad_UCD_File(string csFilename)
    {
      if (string.IsNullOrEmpty(csFilename)) return DGM_Result.ERR_Filename_NullOrEmpty;
      CultureInfo cul = new CultureInfo("en-US");
      string csLine = string.Empty;
      string[] lisTokenTable = null;
      char[] DelimiterChars = { ' ', '\t' };
      bool bGotData = true;
      int ind;
      FileName_Pkt = Path.ChangeExtension(csFilename, ".koo");
      try
      {
        using (var clFile = new StreamReader(csFilename))
        {
          if (clFile == null) return DGM_Result.ERR_OpeningInputFile;
          csLine = clFile.ReadLine();      // reading data from file
          while ((csLine.StartsWith(@"#")) && (bGotData = clFile.Peek() > -1))
            csLine = clFile.ReadLine();
          if (!bGotData) return DGM_Result.ERR_ReadingFile;

          lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
          int lPktAnz = int.Parse(lisTokenTable[0]);
          int lTriAnz = int.Parse(lisTokenTable[1]);
          for (int i = 0; i < lPktAnz; i++)     // Punkte einlesen
          {
            if (clFile.EndOfStream) return DGM_Result.ERR_ReadingFile;
            csLine = clFile.ReadLine();

            lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
            string csPktNr = lisTokenTable[0];
            double dX = double.Parse(lisTokenTable[1], cul);
            double dY = double.Parse(lisTokenTable[2], cul);
            double dZ = double.Parse(lisTokenTable[3], cul);
            m_clPunkte.AddNewPunkt(new Point3D(dX, dY, dZ), csPktNr, out ind);
            m_clPunkte[ind].Beruecksichtigen = true;
          }
          m_clPunkte.DefineMinMax();
          if (m_clPunkte.Count < 3) return DGM_Result.ERR_LessThan3Points;

          if (!bGotData) return DGM_Result.ERR_ReadingFile;
          int lAktLineNr = -1;
          CL_melbeVik_POLYGON clPoly = null;
          while ((!csLine.StartsWith("VERT")) && (bGotData = clFile.Peek() > -1))
          {
            csLine = clFile.ReadLine();
            lisTokenTable = csLine.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
            if (csLine.Contains("line"))
            {
              int lgInd = int.Parse(lisTokenTable[1]);
              bool bNr = false;
              int lInd1 = m_clPunkte.IndexNrSorted(lisTokenTable[3], out bNr);
              int lInd2 = m_clPunkte.IndexNrSorted(lisTokenTable[4], out bNr);

              if (lgInd != lAktLineNr)  // neue Linie
              {
                if (clPoly != null)
                { 
                  clPoly.CheckUpClosed();
                  m_clBrks.Add(clPoly);
                }
                clPoly = new CL_melbeVik_POLYGON();
                clPoly.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
               
                clPoly.Add(lInd1);
                clPoly.Add(lInd2);
                lAktLineNr = lgInd;
              }
              else
              {
                clPoly.Add(lInd2);                
              }

            }
            else if (csLine.Contains("tri"))
            {
              bool bNr = false;
              int lInd1 = m_clPunkte.IndexNrSorted(lisTokenTable[3], out bNr);
              int lInd2 = m_clPunkte.IndexNrSorted(lisTokenTable[4], out bNr);
              int lInd3 = m_clPunkte.IndexNrSorted(lisTokenTable[5], out bNr);
              if (lInd1 >= 0 && lInd2 >= 0 && lInd3 >= 0)
              {
                AddDreieck(lInd1, lInd2, lInd3);
              }
            }
          }
          if (clPoly != null)
          {
            clPoly.CheckUpClosed();
            m_clBrks.Add(clPoly);
          }
          MitBruchkanten = m_clBrks.Count > 0;
        }
      }
      catch (Exception)
      {
        return DGM_Result.ERR_ReadingFile;
      }
      return DGM_Result.OK;
    }

    /// <summary>
    /// Einlesen der Dreiecke im UCD-Dateiformat
    /// </summary>
    /// <returns>true bei Erfolg, sonst false</returns>
    public bool Load_UCD_File(string csFilename)
    {
      return eLoad_UCD_File(csFilename) == DGM_Result.OK;
    }

    /// <summary>
    /// Ausgabe der Dreiecke als UCD-Datei mit dem Punkten
    /// </summary>
    /// <returns>DGM_Result</returns>
    public DGM_Result ExportToUCDfile(string csFilename)
    {
      if (string.IsNullOrEmpty(csFilename)) return DGM_Result.ERR_Filename_NullOrEmpty;
      string csWrite;
      CultureInfo cul = new CultureInfo("en-US");
      Point3D clPt;
      CL_melbeVik_TRIANG clTri;

      StreamWriter clFile = new StreamWriter(csFilename, false);        // true ... anhängen; false ... löschen und schreiben
      if (clFile == null) return DGM_Result.ERR_OpeningSaveFile;
      clFile.WriteLine("# generated by melbeVik");
      clFile.WriteLine(string.Format(cul, "# {0:ddd MMM dd HH:mm:ss CEST yyyy}", DateTime.Now));
      clFile.WriteLine("# " + BaseName);
      int lLines = 0;
      for (int i = 0; i < m_clBrks.Count; i++) lLines += m_clBrks[i].Count - 1;
      for (int i = 0; i < m_clDreieck.Count; i++) if (m_clDreieck[i].m_lIndPkt1 >= 0) lLines++;
      clFile.WriteLine(string.Format(cul, "{0} {1} 0 0 0", m_clPunkte.Count, lLines));
      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        clPt = KoordWcs(i);
        csWrite = string.Format(cul, "{0} {1:F6} {2:F6} {3:F6}",
                                i + 1, clPt.X, clPt.Y, clPt.Z);
        clFile.WriteLine(csWrite);
      }
      int ind = 0;
      for (int i = 0; i < m_clBrks.Count; i++)
      {
        for (int t = 0; t < m_clBrks[i].Count - 1; t++)
        {
          ind++;
          csWrite = string.Format(cul, "{0} {1} line {2} {3}", ind, i + 1, m_clBrks[i][t] + 1, m_clBrks[i][t + 1] + 1);
          clFile.WriteLine(csWrite);
        }
      }
      for (int i = 0; i < m_clDreieck.Count; i++)
      {
        clTri = m_clDreieck[i];
        if (clTri.m_lIndPkt1 < 0)
        {
          continue;
        }
        ind++;
        csWrite = string.Format("{0} 1 tri {1} {2} {3}", ind, clTri.m_lIndPkt1 + 1, clTri.m_lIndPkt2 + 1, clTri.m_lIndPkt3 + 1);
        clFile.WriteLine(csWrite);
      }
      clFile.Close();
      return DGM_Result.OK;
    }

    /// <summary>
    /// Definition der Schreibstile für Migradoc.Document-Datei
    /// </summary>
    /// <param name="document"></param>
    public static void DefineStyles(ref MigraDoc.DocumentObjectModel.Document document)
    {
      MigraDoc.DocumentObjectModel.Style style = document.Styles["Normal"];
      // Because all styles are derived from Normal, the next line changes the 
      // font of the whole document. Or, more exactly, it would change the font of
      // all styles and paragraphs that do not redefine the font.
      style.Font.Name = "Arial";

      style = document.Styles["Heading1"];
      style.Font.Size = 18;
      style.Font.Bold = true;
      style.ParagraphFormat.PageBreakBefore = true;
      style.ParagraphFormat.SpaceAfter = 6;

      style = document.Styles["Heading2"];

      style.Font.Size = 12;
      style.Font.Bold = false;
      style.Font.Italic = false;
      style.ParagraphFormat.LineSpacingRule = MigraDoc.DocumentObjectModel.LineSpacingRule.OnePtFive;
      style.ParagraphFormat.SpaceBefore = 3;
      style.ParagraphFormat.SpaceAfter = 3;
      style.ParagraphFormat.PageBreakBefore = false;

      style = document.Styles["Heading3"];
      style.Font.Size = 12;
      style.Font.Bold = false;
      style.Font.Italic = false;
      style.ParagraphFormat.SpaceBefore = 6;
      style.ParagraphFormat.SpaceAfter = 3;
      style.ParagraphFormat.PageBreakBefore = false;
      style.ParagraphFormat.AddTabStop("1,5cm", MigraDoc.DocumentObjectModel.TabAlignment.Left);
      style.ParagraphFormat.AddTabStop("3,0cm", MigraDoc.DocumentObjectModel.TabAlignment.Left);
      style.ParagraphFormat.AddTabStop("9,0cm", MigraDoc.DocumentObjectModel.TabAlignment.Left);
      style = document.Styles["Footer"];
      style.ParagraphFormat.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
    }

    private static void Migradoc_AddTab(MigraDoc.DocumentObjectModel.Paragraph _clParagraph, int _n = 1)
    {
      for (int i = 0; i < _n; i++)
      {
        _clParagraph.AddTab();
      }
    }


    #endregion

    #region für Input List

    /// <summary>
    /// Kopiert die Vektorliste der Punkte in die Datenstruktur der "DGM-Library"
    /// </summary>
    /// <param name="liPunkte">Liste vom Type List(aldenorPointAttr) mit allen Punkten</param>
    /// <returns>True, wenn erfolg</returns>
    internal bool PunktVektorLaden(List<aldenorPointAttr> liPunkte)
    {
      int ind = -1;
      m_bMit_Attributen = false;// ab hier gibt es das nicht mehr
      for (int i = 0; i < liPunkte.Count; i++)
        m_clPunkte.AddNewPunkt(liPunkte[i].m_clPoint, liPunkte[i].m_csPunktnr, out ind);
      m_bPktImBks = m_bImBksTrianguliert;

      m_BasePoint.X = R_min;
      m_BasePoint.Y = H_min;
      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        RoundKoord(i);
        TransPktToUcs(i);
      }
      return true;
    }
    internal bool PunktVektorLaden(List<Point3D> liPunkte)
    {
      int ind = -1;
      m_bMit_Attributen = false;// ab hier gibt es das nicht mehr
      for (int i = 0; i < liPunkte.Count; i++) m_clPunkte.AddNewPunkt(liPunkte[i], null, out ind);
      m_bPktImBks = m_bImBksTrianguliert;

      m_BasePoint.X = R_min;
      m_BasePoint.Y = H_min;
      for (int i = 0; i < m_clPunkte.Count; i++)
      {
        RoundKoord(i);
        TransPktToUcs(i);
      }
      return true;
    }

    internal CL_melbeVik_POLYGON LadePolygonVektor(List<string> liBrk, ref int lAktIndex, E_melbeVik_Poly eParPolyTyp, bool bSchliessen, ref int nErr)
    {
      CL_melbeVik_POLYGON clPoly = new CL_melbeVik_POLYGON();
      nErr = 1;
      clPoly.m_eTyp = eParPolyTyp;
      int i = -1, i1 = -1, i2 = -1;
      while (lAktIndex < liBrk.Count - 1)
      {
        lAktIndex++;
        if (liBrk[lAktIndex].StartsWith(@"*"))
        {
          if (clPoly.Count == 0) continue;
          break;
        }
        int lSeqInd;
        i = m_clPunkte.SeqIndex(liBrk[lAktIndex], out lSeqInd);
        if (i < 0 || lSeqInd == 2)
        {
          if (eParPolyTyp == E_melbeVik_Poly.BRUCHKANTE)
            ErrorMessage(34055, DGM.Properties.melbeVikRes.IDS_DGMLIB_34055, DGM_ErrorLevel.DGM_FATAL_ERROR, liBrk[lAktIndex]);
          else
            ErrorMessage(34056, DGM.Properties.melbeVikRes.IDS_DGMLIB_34056, DGM_ErrorLevel.DGM_FATAL_ERROR, liBrk[lAktIndex]);
          return null;
        }
        if (lSeqInd == 1)
        {
          if (eParPolyTyp == E_melbeVik_Poly.BRUCHKANTE) m_bBRK_modified = true; else m_bRND_modified = true;
        }
        if (i == i2) continue;// selber Punkt, nächster Punkt in der Liste
        clPoly.Add(i);
        if (i1 == -1) i1 = i; // erster Punkt im Polygon
        i2 = i;               // letzter Punkt im Polygon
      }
      if (i2 == i1) clPoly.Closed = true;
      if (clPoly.Count > 1)
      {
        if (bSchliessen)
        {
          if (clPoly[0] != clPoly[clPoly.Count - 1]) clPoly.Add(clPoly[0]);
          clPoly.Closed = true;
        }
        clPoly.Extremwerte(m_clPunkte);
        nErr = 0;
      }
      else
      {
        if (clPoly.Count == 1)
          ErrorMessage(34063, DGM.Properties.melbeVikRes.IDS_DGMLIB_34063, DGM_ErrorLevel.DGM_FATAL_ERROR, m_clPunkte[clPoly[0]].m_csPunktNr);
        clPoly = null;
        nErr = -1;
      }
      return clPoly;
    }

    public bool LadeRandPolygoneVektor(List<string> liRnd, bool bMitTest)
    {
      CL_melbeVik_POLYGON clBrk;
      int nErr = 0;
      int AktIndex = -1;
      if (liRnd == null || liRnd.Count <= 0) { m_bMit_Aussenrand = false; m_bMit_Innenrand = false; return true; } // kein Rand vorgegeben

      m_clRand = LadePolygonVektor(liRnd, ref AktIndex, E_melbeVik_Poly.AUSSENRAND, true, ref nErr);
      if (m_clRand != null)
      {
        m_clRand.GegenUhrzeigersinn(m_clPunkte);
        m_bMit_Aussenrand = true;
      }
      else m_bMit_Aussenrand = false;

      if (AktIndex < liRnd.Count - 1)
      { // Bruchkanten, falls vorhanden
        if (m_clBrks == null)
        {
          m_clBrks = new CL_melbeVik_POLYGONE();
          if (m_clBrks == null) return false;
        }
      }
      while (AktIndex < liRnd.Count - 1)
      {
        clBrk = LadePolygonVektor(liRnd, ref AktIndex, E_melbeVik_Poly.INNENRAND, true, ref nErr);
        if (clBrk == null)
        {
          // geht es weiter mit einem gültigen Polygon, wenn nicht, dann Abbruch
          if (AktIndex == liRnd.Count)
            break;
          if (nErr == -1)
            continue;// ein Polygon, das es nicht gibt ist verreckt, aber es gibt noch andere

          return false;
        }
        m_clBrks.Add(clBrk);

        if (bMitTest)
        {
          if (TestePolyKantenVSallRndBrk(clBrk) == -1)
          { // Polygon mit sich selbst schneidend
            if (!PolygonAufspalten(clBrk)) return false;
          }
        }
      }
      m_bMit_Innenrand = m_clBrks.Count > 0;

      if (!m_bMit_Aussenrand && !m_bMit_Innenrand)
      {
        ErrorMessage(34061, DGM.Properties.melbeVikRes.IDS_DGMLIB_34061, DGM_ErrorLevel.DGM_FATAL_ERROR, null);// kein Aussen- oder Innenrand angegeben
        return false;
      }
      return true;
    }
    public bool LadeBruchkantenVektor(List<string> liBrk, bool bMitTest)
    {
      CL_melbeVik_POLYGON clBrk;
      int nErr = 0;
      int AktIndex = -1;
      if (liBrk == null || liBrk.Count <= 0) { m_bMit_Bruchkanten = false; return true; } // keine Bruchkanten vorgegeben

      if (m_clBrks == null)
      {
        m_clBrks = new CL_melbeVik_POLYGONE();
        if (m_clBrks == null) return false;
      }
      while (AktIndex < liBrk.Count - 1)
      {
        clBrk = LadePolygonVektor(liBrk, ref AktIndex, E_melbeVik_Poly.BRUCHKANTE, false, ref nErr);
        if (clBrk == null)
        {
          // geht es weiter mit einem gültigen Polygon, wenn nicht, dann Abbruch
          if (AktIndex == liBrk.Count)
            break;
          if (nErr == -1)
            continue;// ein Polygon, das es nicht gibt ist verreckt, aber es gibt noch andere

          return false;
        }
        m_clBrks.Add(clBrk);

        if (bMitTest)
        {
          if (TestePolyKantenVSallRndBrk(clBrk) == -1)
          { // Polygon mit sich selbst schneidend
            if (!PolygonAufspalten(clBrk)) return false;
          }
        }
      }

      if (m_clBrks.Count == 0)
      {
        ErrorMessage(34058, DGM.Properties.melbeVikRes.IDS_DGMLIB_34058, DGM_ErrorLevel.DGM_FATAL_ERROR, null);// keine Bruchkanten angegeben
        m_bMit_Bruchkanten = false;
        return false;
      }
      else
      {
        m_bMit_Bruchkanten = true;
        return true;
      }
    }
    #endregion

    #region für Input Polygone

    /// <summary>
    /// Einlesen eines Polygons aus einem PolylinienObjekt + einstellen der Lagerungsparameter
    /// </summary>
    /// <param name="clPolyLine">PolylinienObjekt mit allen Punkten einer Polylinie</param>
    /// <returns>true, wenn erfolg</returns>
    public bool PolygonLaden(PolyLine3D clPolyLine)
    {
      clPolyLine.CheckClosed();
      CL_melbeVik_POLYGON clPoly = new CL_melbeVik_POLYGON(clPolyLine, E_melbeVik_Poly.BRUCHKANTE, Punkte, m_clApp.m_dPktFangRadius);
      Bruchkanten.Add(clPoly);
      MitBruchkanten = Bruchkanten.Count > 0;
      return true;
    }

    public bool RandpolygonLaden(PolyLine3D clPolyLine)
    {
      clPolyLine.CheckClosed();
      if (!clPolyLine.Closed) return false;
      CL_melbeVik_POLYGON clPoly = new CL_melbeVik_POLYGON(clPolyLine, E_melbeVik_Poly.AUSSENRAND, Punkte, m_clApp.m_dPktFangRadius);
      Rand = clPoly;
      MitAussenrand = Rand.Count > 3 && Rand.Closed;

      return true;
    }
    #endregion

    #region für Iso-Linien

    /// <summary>
    /// Berechnung des Schnittpunktes einer Strecke mit zwei Punkten (Indizies) in der Linie auf der Höhe dZaktuell
    /// </summary>
    /// <param name="clPkt">Schnittpunkt im Punkteformat</param>
    /// <param name="lInd1">Index des 1. Punktes</param>
    /// <param name="lInd2">Index des 2. Punktes</param>
    /// <param name="dZaktuell">Höhe des Schnittpunktes</param>
    /// <returns>Vollzogen</returns>
    internal bool IsoSchnittpunkt(Point3D clPkt, int lInd1, int lInd2, double dZaktuell)
    {
      double dZ, d;
      double dHmin = Math.Min(m_clPunkte[lInd1].m_dKoord.Z, m_clPunkte[lInd2].m_dKoord.Z);
      double dHmax = Math.Max(m_clPunkte[lInd1].m_dKoord.Z, m_clPunkte[lInd2].m_dKoord.Z);
      if ((dHmin > dZaktuell) || (dHmax < dZaktuell))
        return false;

      double dRes;
      // um eine Linie an den rechten Punkten "oben rechts" oder "rechts unten", aber nicht links anzulegen
      int i1 = lInd1, i2 = lInd2;

      if (m_clPunkte[i1].m_dKoord.X > m_clPunkte[i2].m_dKoord.X)
      {
        i1 = lInd2; i2 = lInd1;
      }
      else
      if (m_clPunkte[i1].m_dKoord.X == m_clPunkte[i2].m_dKoord.X)
      {
        if (m_clPunkte[i1].m_dKoord.Y > m_clPunkte[i2].m_dKoord.Y)
        {
          i1 = lInd2; i2 = lInd1;
        }
      }
      dZ = m_clPunkte[i2].m_dKoord.Z - m_clPunkte[i1].m_dKoord.Z;
      d = dZaktuell - m_clPunkte[i1].m_dKoord.Z;
      dRes = d / dZ;
      dZ = m_clPunkte[i2].m_dKoord.X - m_clPunkte[i1].m_dKoord.X;
      clPkt.X = m_clPunkte[i1].m_dKoord.X + dZ * dRes;

      dZ = m_clPunkte[i2].m_dKoord.Y - m_clPunkte[i1].m_dKoord.Y;
      clPkt.Y = m_clPunkte[i1].m_dKoord.Y + dZ * dRes;
      clPkt.Z = dZaktuell;
      return true;
    }

    /// <summary>
    /// Berechnung des Schnittpunktes eines Dreiecks mit drei Punkten (Indizies) auf der Höhe dZaktuell
    /// </summary>
    /// <param name="lInd1">Index des 1. Punktes</param>
    /// <param name="lInd2">Index des 2. Punktes</param>
    /// <param name="lInd3">Index des 3.Punktes</param>
    /// <param name="dZaktuell">Höhe des Schnittpunktes</param>
    /// <returns>Isolinie als Strecke mit 2 Punkten, sonst null</returns>
    private Line3D IsoDreieck(int lInd1, int lInd2, int lInd3, double dZaktuell)
    {
      Point3D Pkt = new Point3D();

      if (lInd1 < 0 || lInd2 < 0 || lInd3 < 0)
        return null;

      double dHmin = Math.Min(m_clPunkte[lInd1].m_dKoord.Z, m_clPunkte[lInd2].m_dKoord.Z);
      dHmin = Math.Min(m_clPunkte[lInd3].m_dKoord.Z, dHmin);
      double dHmax = Math.Max(m_clPunkte[lInd1].m_dKoord.Z, m_clPunkte[lInd2].m_dKoord.Z);
      dHmax = Math.Max(m_clPunkte[lInd3].m_dKoord.Z, dHmax);

      if (dHmin > dZaktuell || dHmax < dZaktuell || dHmin == dHmax)
        return null;

      int lInd = -1, lIndNext = -1, lIndOther = -1;

      Line3D clIso = new Line3D();
      lInd = -1;
      lIndNext = -1;
      lIndOther = -1;
      // bestimmen der SCHNITTPUNKTE der Isolinie mit dem Dreieck
      // woher kommt die Isolinie => die Strecke im Dreieck, die einen Isolinien-Endpunkt besitzt LINIENPUNKTE der Isolinie

      if (m_clPunkte[lInd1].m_dKoord.Z == dZaktuell)
      {
        lInd = lInd1;
        lIndNext = lInd2;
        lIndOther = lInd3;
      }
      else if (m_clPunkte[lInd2].m_dKoord.Z == dZaktuell)
      {
        lInd = lInd2;
        lIndNext = lInd3;
        lIndOther = lInd1;
      }
      else if (m_clPunkte[lInd3].m_dKoord.Z == dZaktuell)
      {
        lInd = lInd3;
        lIndNext = lInd1;
        lIndOther = lInd2;
      }
      if (lInd >= 0)// einer der Dreieckspunkte liegt auf der Isolinie
      { // 1. Schnittpunkt Isolinien-Endpunkt: der erste
        clIso.Pkt0.Set(m_clPunkte[lInd].m_dKoord);
        if (m_clPunkte[lIndNext].m_dKoord.Z == dZaktuell)
        {       // 2. Schnittpunkt Isolinien-Endpunkt: Dreieckspunkt auf der gleichen Höhenlinie
          if (m_clPunkte[lIndOther].m_dKoord.Z < dZaktuell)
          {    // um eine Linie an den rechten Punkten "oben rechts" oder "rechts unten", aber nicht links anzulegen
            clIso.Pkt1.Set(clIso.Pkt0);
            clIso.Pkt0.Set(m_clPunkte[lIndNext].m_dKoord);
          }
          else
            clIso.Pkt1.Set(m_clPunkte[lIndNext].m_dKoord);
          return clIso;
        }
        else if (m_clPunkte[lIndOther].m_dKoord.Z == dZaktuell)
        {  // 2. Schnittpunkt Isolinien-Endpunkt: Dreieckspunkt auf der gleichen Höhenlinie
          if (m_clPunkte[lIndNext].m_dKoord.Z > dZaktuell)
          {
            // um eine Linie an den rechten Punkten "oben rechts" oder "rechts unten", aber nicht links anzulegen
            clIso.Pkt1.Set(clIso.Pkt0);
            clIso.Pkt0.Set(m_clPunkte[lIndOther].m_dKoord);
          }
          else
             clIso.Pkt1.Set(m_clPunkte[lIndOther].m_dKoord);
          return clIso;
        }
        else
        {
          if (!IsoSchnittpunkt(Pkt, lIndNext, lIndOther, dZaktuell)) return null;  // sollte nimmer vorkommen, da bereits abgeprüft
          if (m_clPunkte[lIndNext].m_dKoord.Z > dZaktuell)
          {// um eine Linie an den rechten Punkten "oben rechts" oder "rechts unten", aber nicht links anzulegen
            clIso.Pkt1.Set(clIso.Pkt0);
            clIso.Pkt0.Set(Pkt);
          }
          else
            clIso.Pkt1.Set(Pkt);
          return clIso;
        }
      }
      else
      {
        if (IsoSchnittpunkt(clIso.Pkt0, lInd1, lInd2, dZaktuell))
        { // 2. Schnittpunkt Punkt 2,3
          if (!IsoSchnittpunkt(clIso.Pkt1, lInd2, lInd3, dZaktuell))
          { // dann Punkt 1-3
            if (!IsoSchnittpunkt(clIso.Pkt1, lInd1, lInd3, dZaktuell))
              return null;  // sollte nimmer vorkommen, da bereits abgeprüft
            if (m_clPunkte[lInd1].m_dKoord.Z < dZaktuell)
            {
              Pkt.Set(clIso.Pkt0);
              clIso.Pkt0.Set(clIso.Pkt1);
              clIso.Pkt1.Set(Pkt);
            }
          }
          else
          {
            if (m_clPunkte[lInd2].m_dKoord.Z > dZaktuell)
            {
              Pkt.Set(clIso.Pkt0);
              clIso.Pkt0.Set(clIso.Pkt1);
              clIso.Pkt1.Set(Pkt);
            }
          }
        }
        else
        {
          // 2. Schnittpunkt gegenüber Punkt 1
          if (!IsoSchnittpunkt(clIso.Pkt0, lInd2, lInd3, dZaktuell))
            return null; // sollte nimmer vorkommen, da bereits abgeprüft

          if (!IsoSchnittpunkt(clIso.Pkt1, lInd1, lInd3, dZaktuell))
            return null; // sollte nimmer vorkommen, da bereits abgeprüft

          if (m_clPunkte[lInd3].m_dKoord.Z > dZaktuell)
          {
            Pkt.Set(clIso.Pkt0);
            clIso.Pkt0.Set(clIso.Pkt1);
            clIso.Pkt1.Set(Pkt);
          }
        }
        return clIso;
      }
    }
    #endregion

  }

}
