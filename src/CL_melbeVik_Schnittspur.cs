/*
 * Compares two triangulated terrain models and extends section traces with the crossings of their
 * edges. Massenbilanz pairs each triangle of this model with every triangle of clDgm2 whose 2D box
 * overlaps it. Massendifferenz turns each pair into fill and cut figures, and Massenbilanz sums
 * them and writes a listing, a REB file, a PDF and a text report. SchnittspurErweitern inserts the
 * trace's crossings with the model's edges, taking each height by linear interpolation along the
 * crossed edge. SchnittspurInterpolieren then fills in terrain heights for the trace's original
 * points only. Both extend methods call BoxTestKanten2D with the trace's extent before scanning,
 * skip edges whose m_bTempIgnore is set, and call ClearIgnoreFlagKanten on each exit after that
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;

using aldenor.GEO.XLS;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
  public partial class CL_melbeVik
  {
    /// <summary>
    /// Returns false in two cases: a raster was requested but has no columns, or the user breaks
    /// off. Otherwise it returns true, even when writing the text report throws. On a break, the
    /// out values hold the sums gathered up to that triangle, because they are zeroed first and
    /// then added to per pair.
    /// </summary>
    public bool Massenbilanz(CL_melbeVik clDgm2, CL_melbeVik_Parameter_Massen clParamMassen, ref CL_melbeVik_AufAbtragRaster clAufAbtragRaster,
                              out double dAuftrag, out double dAbtrag, out double dGrundflaecheAuftrag, out double dGrundflaecheAbtrag)
    {
      // clDGM goes into every Massendifferenz call, and afterwards it is saved as DG3 and exported
      // to REB. It is created with clDgm2's Application.
      CL_melbeVik clDGM = new CL_melbeVik(clDgm2.Application);
      // Both triangle holders are refilled with Set for each triangle, so no object is allocated
      // per pair.
      CL_melbeVik_VolTriang clDrgVol1 = new CL_melbeVik_VolTriang();
      CL_melbeVik_VolTriang clDrgVol2 = new CL_melbeVik_VolTriang();

      // Varibalen fuer Massenbilanz
      int nInd1, nInd2, nInd3;
      // The Kap1 values of a pair go into the four out totals. The Kap3 and Kap4 values go only
      // into the end sums, which are used for the listing and the PDF.
      double dAuftragKap1, dAbtragKap1, dGrdflchAufKap1, dGrdflchAbKap1;
      double dAbtragKap3 = 0.0;
      double dGrdflchZenKap3 = 0.0;
      double dAuftragKap4 = 0.0;
      double dGrdflchZenKap4 = 0.0;
      String csTemp = String.Empty;
      bool bIstErsterEintrag = true;
      String csSpV = String.Empty;

      // Initialisieren
      dAuftrag = 0.0;
      dAbtrag = 0.0;
      dGrundflaecheAuftrag = 0.0;
      dGrundflaecheAbtrag = 0.0;
      // dEndsummeAu_K_4 collects dAbtragKap3, dEndsummeZu_K_3 collects dGrdflchZenKap3,
      // dEndsummeAb_K_1 collects dAuftragKap4 and dEndsummeZe_K_2 collects dGrdflchZenKap4. The
      // Endsumme line and the PDF use them in that order.
      double dEndsummeAu_K_4 = 0.0;
      double dEndsummeZu_K_3 = 0.0;
      double dEndsummeAb_K_1 = 0.0;
      double dEndsummeZe_K_2 = 0.0;

      // Rasterflaechen fuer die Aufschuettung und den Abtrag
      if (clParamMassen.m_bMitRaster)
      {
        // The caller's raster is replaced by one sized from the grid net. With m_bMitRaster off,
        // the raster passed in goes to Massendifferenz unchanged.
        clAufAbtragRaster = new CL_melbeVik_AufAbtragRaster(clParamMassen.m_clGridNet.Count_RX, clParamMassen.m_clGridNet.Count_HY);
        // This return comes before georoundoff is changed and before any file is deleted, so
        // nothing has to be restored.
        if (clAufAbtragRaster.CountRX == 0)
          return false;
      }

      // Dateien loeschen
      if (File.Exists(clDgm2.FileName_Dg3))
        File.Delete(clDgm2.FileName_Dg3);

      // Deleting up front means that a result file whose option is off in this run does not
      // survive from an earlier run.
      if (File.Exists(clDgm2.FileName_Dgr))
        File.Delete(clDgm2.FileName_Dgr);

      if (File.Exists(clDgm2.FileName_REB22))
        File.Delete(clDgm2.FileName_REB22);

      if (File.Exists(clDgm2.FileName_REB22_Lst))
        File.Delete(clDgm2.FileName_REB22_Lst);

      if (File.Exists(clDgm2.FileName_REB22_ResultPDF))
        File.Delete(clDgm2.FileName_REB22_ResultPDF);

      // georoundoff is a static setting of CLgtcTG, so the tightened value of 1e-13 is seen by
      // every user of that class. The old value is put back on user break and again after the
      // listing is closed.
      double dEpsilon = CLgtcTG.georoundoff;
      CLgtcTG.georoundoff = 1.0E-13;

      // Listing Datei oeffnen und ueberschreiben
      if (clParamMassen.m_bCreateREB22)
      {
        // The listing writer is kept in clParamMassen so that the pair loop and the final total
        // can both write to it. A null writer turns off only the listing output.
        clParamMassen.m_clWriterREB22ResultListe = clDgm2.StartExportToREB_MassenberechnungResultListing(clDgm2.FileName_REB22_Lst, this);
        if (clParamMassen.m_clWriterREB22ResultListe != null)
        {
          String csTemp1 = "             Abtragsbereich                                      Auftragsbereich";
          String csTemp2 = "Dreiecksnr.  Grundfläche   Oberfläche   Oberfläche     Volumen   Grundfläche   Oberfläche   Oberfläche     Volumen";
          String csTemp3 = "             Überdeckung   Hor. 1       Hor. 2                   Überdeckung   Hor. 1       Hor. 2 ";
          clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp1);
          clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp2);
          clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp3);
        }
      }

      // nIndDrg1 also appears 1-based as the triangle number in the listing header.
      for (int nIndDrg1 = 0; nIndDrg1 < this.m_clDreieck.Count; nIndDrg1++)
      {
        // The break check runs once per triangle of this model, not once per pair.
        if (CheckUserBreak())
        {
          CLgtcTG.georoundoff = dEpsilon;
          return false;
        }

        nInd1 = this.m_clDreieck[nIndDrg1].m_lIndPkt1;
        nInd2 = this.m_clDreieck[nIndDrg1].m_lIndPkt2;
        nInd3 = this.m_clDreieck[nIndDrg1].m_lIndPkt3;
        bIstErsterEintrag = true;

        clDrgVol1.Set(this.m_clPunkte[nInd1].m_dKoord, this.m_clPunkte[nInd2].m_dKoord, this.m_clPunkte[nInd3].m_dKoord); 

        for (int nIndDrg2 = 0; nIndDrg2 < clDgm2.m_clDreieck.Count; nIndDrg2++)
        {
          // nInd1 to nInd3 are reused here for clDgm2's point indices.
          nInd1 = clDgm2.m_clDreieck[nIndDrg2].m_lIndPkt1;
          nInd2 = clDgm2.m_clDreieck[nIndDrg2].m_lIndPkt2;
          nInd3 = clDgm2.m_clDreieck[nIndDrg2].m_lIndPkt3;

          // The strict comparisons below skip pairs whose boxes only touch. For example, a
          // triangle with Xmax 10 and one with Xmin 10 never reach Massendifferenz.
          clDrgVol2.Set(clDgm2.m_clPunkte[nInd1].m_dKoord, clDgm2.m_clPunkte[nInd2].m_dKoord, clDgm2.m_clPunkte[nInd3].m_dKoord);

          // Test auf gemeinsamen bounding box Bedingung
          if (clDrgVol1.m_dXmin >= clDrgVol2.m_dXmax || clDrgVol1.m_dXmax <= clDrgVol2.m_dXmin ||
            clDrgVol1.m_dYmin >= clDrgVol2.m_dYmax || clDrgVol1.m_dYmax <= clDrgVol2.m_dYmin)
            continue;

          // Differenzvolumen berechnen
          this.Massendifferenz(clDgm2, clDrgVol1, clDrgVol2, clParamMassen.m_bMitRaster, clParamMassen.m_clGridNet, clAufAbtragRaster,
                                out dAuftragKap1, out dAbtragKap1, out dGrdflchAufKap1, out dGrdflchAbKap1, out dAbtragKap3, out dGrdflchZenKap3, out dAuftragKap4, out dGrdflchZenKap4, clDGM);

          // These four out parameters are running sums over every pair that passes the box test.
          dAuftrag += dAuftragKap1;
          dAbtrag += dAbtragKap1;
          dGrundflaecheAuftrag += dGrdflchAufKap1;
          dGrundflaecheAbtrag += dGrdflchAbKap1;

          // Endsummenberechnung
          dEndsummeAu_K_4 += dAbtragKap3;
          dEndsummeZu_K_3 += dGrdflchZenKap3;
          dEndsummeAb_K_1 += dAuftragKap4;
          dEndsummeZe_K_2 += dGrdflchZenKap4;

          // Listingsausgabe (old school)
          if (dAuftragKap1 != 0.0 || dAbtragKap1 != 0.0)
          {
            // A listing line is written only for pairs with nonzero fill or cut. The first such
            // pair of a triangle writes a header: "10" followed by the 1-based triangle number
            // right-aligned in 8 places, so triangle 3 gives "10       3". The header is followed
            // by "mit", and the pair's own line is prefixed with "20". Later pairs of the same
            // triangle are prefixed with two spaces.
            if (clParamMassen.m_bCreateREB22 && clParamMassen.m_clWriterREB22ResultListe != null)
            {
              if (bIstErsterEintrag)
              {
                csSpV = "20";

                csTemp = String.Format("10{0, 8:D}", nIndDrg1 + 1);
                clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp);
                csTemp = String.Format("mit");
                clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp);

                bIstErsterEintrag = false;
              }
              else
                csSpV = "  ";

              // The value columns come in the same order as in the Endsumme line further down, and
              // clDgm2's triangle number is written 1-based.
              csTemp = String.Format("{0}{1, 8:D}   {2, 11:F3}   {3, 10:F3}   {4, 10:F3}  {5, 10:F3}    {6, 10:F3}   {7, 10:F3}   {8, 10:F3}  {9, 10:F3}", csSpV, nIndDrg2 + 1,
                                                                                 dGrdflchAbKap1, dGrdflchZenKap3, dGrdflchZenKap4, dAbtragKap1, dGrdflchAufKap1, dAbtragKap3, dAuftragKap4, dAuftragKap1);

              clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp);
            }
          }
        }

        // A blank line closes a triangle's block only when that triangle wrote a header.
        if (clParamMassen.m_bCreateREB22 && clParamMassen.m_clWriterREB22ResultListe != null && !bIstErsterEintrag)
          clParamMassen.m_clWriterREB22ResultListe.WriteLine();
      }

      if (clDGM != null)
      {
        // clDGM takes clDgm2's point file name. When DG3 output or drawing is requested and that
        // name is empty, a random file name in the local application data folder is made and also
        // assigned to clDgm2, so the caller sees the new name.
        clDGM.FileName_Pkt = clDgm2.FileName_Pkt;
        if (clParamMassen.m_bCreateDG3 || clParamMassen.m_bDrawAufAbtrag)
        {
          if (String.IsNullOrEmpty(clDgm2.FileName_Pkt))
          {
            clDgm2.FileName_Pkt = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.GetRandomFileName());
            clDGM.FileName_Pkt = clDgm2.FileName_Pkt;
          }
          clDGM.SaveDgmToFileAsDG3();
        }

        if (clParamMassen.m_bCreateREB22)
        {
          clParamMassen.m_clWriterREB22 = clDGM.StartExportToREBfile_Massenberechnung(clDgm2.FileName_REB22);
          clDGM.ExportToREBfile_Massenberechnung_DG3(clParamMassen.m_clWriterREB22);
          // This writer is closed and cleared right after the export, so the later null check does
          // not close it a second time.
          clParamMassen.m_clWriterREB22.Close();
          clParamMassen.m_clWriterREB22 = null;
          // The PDF is given the totals only after every pair has been summed.
          this.ExportREB_ResultPDF("OBMENO-Volumenberechnung", m_csProjektName, this.BaseName, clDgm2.BaseName, clDgm2.FileName_REB22_ResultPDF,
                                    dAuftrag, dAbtrag, dGrundflaecheAuftrag, dGrundflaecheAbtrag, dEndsummeAu_K_4, dEndsummeZu_K_3, dEndsummeAb_K_1, dEndsummeZe_K_2);
        }
      }

      if (clParamMassen.m_bCreateREB22)
      {
        if (clParamMassen.m_clWriterREB22ResultListe != null)
        {
          // The separator is 12 spaces and 103 dashes, placed under the value columns.
          csTemp = new String(' ', 12) + new String('-', 103);
          clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp);
          csTemp = String.Format("Endsumme:    {0, 11:F3}   {1, 10:F3}   {2, 10:F3}  {3, 10:F3}    {4, 10:F3}   {5, 10:F3}   {6, 10:F3}  {7, 10:F3}", dGrundflaecheAbtrag, dEndsummeZu_K_3, dEndsummeZe_K_2,
                                                                                   dAbtrag, dGrundflaecheAuftrag, dEndsummeAu_K_4, dEndsummeAb_K_1, dAuftrag);

          clParamMassen.m_clWriterREB22ResultListe.WriteLine(csTemp);
        }

        if (clParamMassen.m_clWriterREB22 != null)
          clParamMassen.m_clWriterREB22.Close();

        if (clParamMassen.m_clWriterREB22ResultListe != null)
          clParamMassen.m_clWriterREB22ResultListe.Close();

      }

      // The tolerance is restored before the text report is written, because the report needs no
      // geometry.
      CLgtcTG.georoundoff = dEpsilon;

      // The .Dgr text report is written only with m_bCreateDG3. Any exception while writing it is
      // swallowed, and the method still returns true.
      if (clParamMassen.m_bCreateDG3)
      {
        try
        {
          StreamWriter clWriter = new StreamWriter(clDgm2.FileName_Dgr);
          if (clWriter == null)
            return true;
          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34100);
          // The timestamp is formatted as dd.MM.yyyy HH:mm:ss into the resource format string.
          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34101, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34102, this.BaseName);
          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34103, clDgm2.BaseName);

          if (clParamMassen.m_bMitRaster)
          {
            clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34104, clParamMassen.m_clGridNet.Point_BottomLeft.X, clParamMassen.m_clGridNet.Point_BottomLeft.Y);
            clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34105, clParamMassen.m_clGridNet.Step_RX);
            clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34106, clParamMassen.m_clGridNet.Count_RX, clParamMassen.m_clGridNet.Count_HY);
          }

          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34107, dAuftrag);
          clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34108, dAbtrag);

          if (clParamMassen.m_bMitRaster)
          {
            double dSumAufRaster = 0.0;
            double dSumAbRaster = 0.0;
            String csFmt = Properties.melbeVikRes.IDS_DGMLIB_34109;

            // Cells are written row by row, with HY outer and RX inner and 1-based indices. The
            // raster sums are gathered alongside for the closing total line.
            for (int nIndEN = 0; nIndEN < clParamMassen.m_clGridNet.Count_HY; nIndEN++)
            {
              for (int nIndNR = 0; nIndNR < clParamMassen.m_clGridNet.Count_RX; nIndNR++)
              {
                dSumAufRaster += clAufAbtragRaster.Auftrag(nIndNR, nIndEN);
                dSumAbRaster += clAufAbtragRaster.Abtrag(nIndNR, nIndEN);
                clWriter.WriteLine(csFmt, nIndNR + 1, nIndEN + 1, clAufAbtragRaster.Auftrag(nIndNR, nIndEN), clAufAbtragRaster.Abtrag(nIndNR, nIndEN));
              }
            }
            clWriter.WriteLine();
            clWriter.WriteLine(Properties.melbeVikRes.IDS_DGMLIB_34110, dSumAufRaster, dSumAbRaster);
          }

          clWriter.Close();
        }
        catch
        { }
      }

      return true;
    }

    /// <summary>
    /// Finds the first edge of this model that crosses the segment clPkt1-clPkt2 strictly inside
    /// it, and returns true with the crossing point and its height taken along that edge. bNurBrks
    /// limits the search to breaklines.
    /// </summary>
    public bool KantenSchnitt(Point3D clPkt1, Point3D clPkt2, out Point3D clIntersectionPoint, bool bNurBrks)
    {
      int a, e, b, nRC = 0;
      double dMinX, dMaxX, dMinY, dMaxY, dTempMinX, dTempMinY, dTempMaxX, dTempMaxY, dHoehenDiff, dXinterp, dLageDiff;
      LINE_2D a2SchnittLinie = new LINE_2D();
      LINE_2D a2TempGeraden = new LINE_2D();
      Point3D a3IntersecPkt = new Point3D();

      // A null point together with false means that no edge qualified.
      clIntersectionPoint = null;

      a2SchnittLinie.p1.Set(clPkt1);
      a2SchnittLinie.p2.Set(clPkt2);

      // The segment's box serves both the quick rejection of edges and the strict interior test.
      dMinX = Math.Min(clPkt1.X, clPkt2.X);
      dMaxX = Math.Max(clPkt1.X, clPkt2.X);
      dMinY = Math.Min(clPkt1.Y, clPkt2.Y);
      dMaxY = Math.Max(clPkt1.Y, clPkt2.Y);

      for (a = 0; a < m_clPunkte.Count; a++)
      {
        // Edges are stored per start point in m_clKanten, and points without edges are skipped.
        if (!(m_clPunkte[a].AnzKanten > 0))
          continue;

        for (e = 0; e < m_clPunkte[a].AnzKanten; e++)
        {
          if ((m_clPunkte[a].m_clKanten[e].m_bTempIgnore))
            continue;

          b = m_clPunkte[a].m_clKanten[e].m_lIndPkt2;

          dTempMinX = Math.Min(m_clPunkte[a].m_dKoord.X, m_clPunkte[b].m_dKoord.X);
          dTempMaxX = Math.Max(m_clPunkte[a].m_dKoord.X, m_clPunkte[b].m_dKoord.X);
          dTempMinY = Math.Min(m_clPunkte[a].m_dKoord.Y, m_clPunkte[b].m_dKoord.Y);
          dTempMaxY = Math.Max(m_clPunkte[a].m_dKoord.Y, m_clPunkte[b].m_dKoord.Y);

          //Test2DeepOverlapBoundingBox
          if (dMinX > dTempMaxX || dMaxX < dTempMinX ||
              dMinY > dTempMaxY || dMaxY < dTempMinY)
            continue;

          // The breakline filter is applied only after the cheaper box test.
          if (bNurBrks && m_clPunkte[a].m_clKanten[e].m_eBruchkante == E_melbeVik_Poly.KEINE_KANTE)
            continue;

          a2TempGeraden.p1.Set(m_clPunkte[a].m_dKoord);
          a2TempGeraden.p2.Set(m_clPunkte[b].m_dKoord);

          // A crossing counts only when intersect_ls_where returns true and leaves nRC at 0.
          if (!aldenor.TG.CLgtcTG.intersect_ls_where(a2SchnittLinie, a2TempGeraden, a3IntersecPkt, ref nRC))
            continue;

          if (nRC != 0)
            continue;

          // ist der schnittpunkt gleich einem der beiden punkte der LINE_2D-strukttur
          if ((Math.Abs(a3IntersecPkt.X - clPkt1.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - clPkt1.Y) < 0.000000001) ||
              (Math.Abs(a3IntersecPkt.X - clPkt2.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - clPkt2.Y) < 0.000000001))
            continue;

          // Ermittel den Schnittpunkt ,der sich nicht auf einer Dreieckseite befindet
          if ((a3IntersecPkt.X > dMinX && a3IntersecPkt.X < dMaxX &&
               a3IntersecPkt.Y > dMinY && a3IntersecPkt.Y < dMaxY) ||
              ((dMinY == dMaxY && a3IntersecPkt.X > dMinX && a3IntersecPkt.X < dMaxX)) ||
               (dMinX == dMaxX && a3IntersecPkt.Y > dMinY && a3IntersecPkt.Y < dMaxY))
          {
            // Both coordinates must lie strictly inside the segment's box. For a segment parallel
            // to an axis the box has no width in one axis, so only the other coordinate is tested.
            clIntersectionPoint = new Point3D(a3IntersecPkt);
            // X und Y sind nicht null, da die schnittkante nicht senkrecht zur xAxe steht
            dLageDiff = m_clPunkte[b].m_dKoord.X - m_clPunkte[a].m_dKoord.X;
            // The height is interpolated along the edge using the X offset, or the Y offset when
            // the edge has no X extent.
            dXinterp = clIntersectionPoint.X - m_clPunkte[a].m_dKoord.X;

            if (dLageDiff == 0.0)
            {
              dLageDiff = m_clPunkte[b].m_dKoord.Y - m_clPunkte[a].m_dKoord.Y;
              dXinterp = clIntersectionPoint.Y - m_clPunkte[a].m_dKoord.Y;
            }

            dHoehenDiff = m_clPunkte[b].m_dKoord.Z - m_clPunkte[a].m_dKoord.Z;
            // Example: a = (0,0,10) and b = (4,0,18) with a crossing at x = 1 give Z = 10 + 1·8/4
            // = 12.
            clIntersectionPoint.Z = m_clPunkte[a].m_dKoord.Z + (dXinterp * dHoehenDiff / dLageDiff);

            // The search stops at the first qualifying edge in scan order, which need not be the
            // one nearest clPkt1.
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Gathers every qualifying crossing of clPkt1-clPkt2 into ListNewPkt in order of 2D distance
    /// from clPkt1, and always returns true. The list is not cleared here, so entries already in it
    /// take part in the ordering.
    /// </summary>
    public bool KantenSchnitt(Point3D clPkt1, Point3D clPkt2, List<Point3D> ListNewPkt, bool bNurBrks)
    {
      int a, e, b, nRC = 0;
      int i, nInsert;
      double dMinX, dMaxX, dMinY, dMaxY, dTempMinX, dTempMinY, dTempMaxX, dTempMaxY, dHoehenDiff, dXinterp, dLageDiff, dDist1, dDist2;
      LINE_2D a2SchnittLinie = new LINE_2D();
      LINE_2D a2TempGeraden = new LINE_2D();
      Point3D a3IntersecPkt = new Point3D();

      a2SchnittLinie.p1.Set(clPkt1);
      a2SchnittLinie.p2.Set(clPkt2);

      dMinX = Math.Min(clPkt1.X, clPkt2.X);
      dMaxX = Math.Max(clPkt1.X, clPkt2.X);
      dMinY = Math.Min(clPkt1.Y, clPkt2.Y);
      dMaxY = Math.Max(clPkt1.Y, clPkt2.Y);

      for (a = 0; a < m_clPunkte.Count; a++)
      {
        if (!(m_clPunkte[a].AnzKanten > 0))
          continue;

        for (e = 0; e < m_clPunkte[a].AnzKanten; e++)
        {
          if ((m_clPunkte[a].m_clKanten[e].m_bTempIgnore))
            continue;

          b = m_clPunkte[a].m_clKanten[e].m_lIndPkt2;

          dTempMinX = Math.Min(m_clPunkte[a].m_dKoord.X, m_clPunkte[b].m_dKoord.X);
          dTempMaxX = Math.Max(m_clPunkte[a].m_dKoord.X, m_clPunkte[b].m_dKoord.X);
          dTempMinY = Math.Min(m_clPunkte[a].m_dKoord.Y, m_clPunkte[b].m_dKoord.Y);
          dTempMaxY = Math.Max(m_clPunkte[a].m_dKoord.Y, m_clPunkte[b].m_dKoord.Y);

          //Test2DeepOverlapBoundingBox
          if (dMinX > dTempMaxX || dMaxX < dTempMinX ||
              dMinY > dTempMaxY || dMaxY < dTempMinY)
            continue;

          if (bNurBrks && m_clPunkte[a].m_clKanten[e].m_eBruchkante == E_melbeVik_Poly.KEINE_KANTE)
            continue;

          a2TempGeraden.p1.Set(m_clPunkte[a].m_dKoord);
          a2TempGeraden.p2.Set(m_clPunkte[b].m_dKoord);

          if (!aldenor.TG.CLgtcTG.intersect_ls_where(a2SchnittLinie, a2TempGeraden, a3IntersecPkt, ref nRC))
            continue;

          if (nRC != 0)
            continue;

          // ist der schnittpunkt gleich einem der beiden punkte der LINE_2D-strukttur
          if ((Math.Abs(a3IntersecPkt.X - clPkt1.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - clPkt1.Y) < 0.000000001) ||
              (Math.Abs(a3IntersecPkt.X - clPkt2.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - clPkt2.Y) < 0.000000001))
            continue;

          // Ermittel den Schnittpunkt ,der sich nicht auf einer Dreieckseite befindet
          if ((a3IntersecPkt.X > dMinX && a3IntersecPkt.X < dMaxX &&
               a3IntersecPkt.Y > dMinY && a3IntersecPkt.Y < dMaxY) ||
              ((dMinY == dMaxY && a3IntersecPkt.X > dMinX && a3IntersecPkt.X < dMaxX)) ||
               (dMinX == dMaxX && a3IntersecPkt.Y > dMinY && a3IntersecPkt.Y < dMaxY))
          {
            // The new point goes before the first entry that lies farther from clPkt1. Example:
            // with distances 2 and 5 in the list, 3 is inserted at index 1 and 7 is appended. An
            // equal distance is placed after the existing entry.
            i = 0;
            if (ListNewPkt.Count > 0)
            {
              i = ListNewPkt.Count;
              dDist2 = a3IntersecPkt.Distance2D(clPkt1);
              for (nInsert=0; nInsert< ListNewPkt.Count; nInsert++)
              {
                dDist1 = ListNewPkt[nInsert].Distance2D(clPkt1);
                if (dDist2 < dDist1)
                {
                  i = nInsert;
                  break;
                }
              }
            }

            // X und Y sind nicht null, da die schnittkante nicht senkrecht zur xAxe steht
            aldenor.GEO.Point3D _Pkt3 = new Point3D(a3IntersecPkt);
            if (i < ListNewPkt.Count)
              ListNewPkt.Insert(i, _Pkt3);
            else
              ListNewPkt.Add(_Pkt3);

            dLageDiff = m_clPunkte[b].m_dKoord.X - m_clPunkte[a].m_dKoord.X;
            dXinterp = _Pkt3.X - m_clPunkte[a].m_dKoord.X;

            if (dLageDiff == 0.0)
            {
              dLageDiff = m_clPunkte[b].m_dKoord.Y - m_clPunkte[a].m_dKoord.Y;
              dXinterp = _Pkt3.Y - m_clPunkte[a].m_dKoord.Y;
            }

            dHoehenDiff = m_clPunkte[b].m_dKoord.Z - m_clPunkte[a].m_dKoord.Z;
            // The height is set after insertion. The list holds this same object, so the stored
            // point gets the height.
            _Pkt3.Z = m_clPunkte[a].m_dKoord.Z + (dXinterp * dHoehenDiff / dLageDiff);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// ermittelt alle schnitte der eingabeline mit den kanten der topologie
    /// </summary>
    internal bool iSchnittspurErweitern(CL_aldenorProfilePoly clSpur, bool bNurBrks)
    {

      int i, j, k;
      Point3D _Point, _Point2, _Point3;
      List<Point3D> ListDistInter = new List<Point3D>();

      // A trace needs at least one segment.
      if (clSpur.Count < 2)
        return false;

      //Box Test
      Point3D _XYMin, _XYMax;
      // The whole trace's extent is handed to BoxTestKanten2D once, before any segment is scanned.
      clSpur.Extrema(out _XYMin, out _XYMax);
      this.m_clPunkte.BoxTestKanten2D(_XYMin, _XYMax);

      _Point = new Point3D(clSpur[0].m_clPoint);
      _Point2 = new Point3D();
      k = 0;

      // i always points at the end vertex of the current segment, and _Point holds its start.
      // Example: with [P0,P1] and crossings C1 and C2, C1 goes to index 1 and C2 to index 2,
      // giving [P0,C1,C2,P1]. After the inserts i is 3, the next start becomes P1, and i moves to
      // 4, which ends the loop.
      for (i = 1; i < clSpur.Count; )
      {
        if (CheckUserBreak())
        {
          // The ignore flags are cleared before every return that follows the box test.
          this.m_clPunkte.ClearIgnoreFlagKanten();
          return false;
        }

        _Point2.Set(clSpur[i].m_clPoint);


        if (!this.KantenSchnitt(_Point, _Point2, ListDistInter, bNurBrks))
        {
          // testende aller tempdreiecke
          this.m_clPunkte.ClearIgnoreFlagKanten();
          return false;
        }

        if (ListDistInter.Count == 0)
        {
          // With no crossing, the end vertex becomes the start of the next segment.
          _Point.Set(clSpur[i].m_clPoint);
          i++;
          ListDistInter.Clear();
          continue;
        }

        else
        {
          for (j = 0; j < ListDistInter.Count; j++)
          {
            // k counts across all segments, so the names CUT_1, CUT_2 and so on do not repeat
            // within one call.
            k++;
            aldenorPointCut3D _Pkt = new aldenorPointCut3D(ListDistInter[j], ListDistInter[j].Z, false);
            _Pkt.m_csPunktnr = "CUT_" + k.ToString();
            // Each crossing is inserted before the end vertex, and i moves on so that the next one
            // follows it and clSpur[i] stays the end vertex. Inserted points carry the edge height
            // and m_bOrgPkt false.
            clSpur.Insert(i, _Pkt);
            i++;
          }
          ListDistInter.Clear();
          _Point.Set(clSpur[i].m_clPoint);
          i++;
        }
      }

      //	testende aller tempdreiecke
      this.m_clPunkte.ClearIgnoreFlagKanten();

      return true;
    }

    /// <summary>
    /// fuegt auf einer Geraden alle Schnittpunkte mit den Topologiekanten ein, Schnittpunkte sind nach aufsteigender Distanz zum Startpunkt sortiert
    /// </summary>
    public bool GeradeSchnittspurErweitern(CL_aldenorProfilePoly clSpur, bool bNurBrks)
    {
      // Handles a trace of exactly two points. Every edge of the model that is not set to be
      // ignored is tested against the whole line, and no box test is made per edge. The crossings
      // end up sorted by distance from clSpur[0], and a crossing on a border edge can replace an
      // end point.
      int nRC = 0;
      int i;
      int a, b, e;
      Point3D _Point, _Point2, _Point3, _BoundMin, _BoundMax, __Point2;
      double dMinX, dMaxX, dMinY, dMaxY, dTempMinX, dTempMinY, dTempMaxX, dTempMaxY, dHoehenDiff, dXinterp, dLageDiff;
      LINE_2D a2SchnittLinie = new LINE_2D();
      LINE_2D a2TempGeraden = new LINE_2D();
      Point3D a3IntersecPkt = new Point3D();
      aldenorPointAttr _Pkt;
      List<aldenorPointAttr> ListTemp = new List<aldenorPointAttr>();

      if (clSpur.Count < 2)
        return false;

      // Box Test
      clSpur.Extrema(out _BoundMin, out _BoundMax);
      this.m_clPunkte.BoxTestKanten2D(_BoundMin, _BoundMax);

      // Only clSpur[0] and clSpur[1] are used.
      _Point = new Point3D(clSpur[0].m_clPoint);
      _Point2 = new Point3D(clSpur[1].m_clPoint);

      dMinX = Math.Min(_Point.X, _Point2.X);
      dMaxX = Math.Max(_Point.X, _Point2.X);
      dMinY = Math.Min(_Point.Y, _Point2.Y);
      dMaxY = Math.Max(_Point.Y, _Point2.Y);

      a2SchnittLinie.p1.Set(clSpur[0].m_clPoint);
      a2SchnittLinie.p2.Set(clSpur[1].m_clPoint);

      //		sweep
      for (a = 0; a < this.m_clPunkte.Count; a++)
      {
        CL_melbeVik_Punkt Pkt_1 = this.m_clPunkte[a];
        __Point2 = Pkt_1.Koordinaten;

        for (i = 0; i < Pkt_1.AnzKanten; i++)
        {
          CL_melbeVik_Kante Kante_12 = Pkt_1.Kanten[i];

          if ((Kante_12.m_bTempIgnore))
            continue;

          b = Kante_12.m_lIndPkt2;

          if (bNurBrks && Kante_12.m_eBruchkante == E_melbeVik_Poly.KEINE_KANTE)
            continue;

          _Point3 = new Point3D(this.m_clPunkte[b].Koordinaten);

          a2TempGeraden.p1.Set(__Point2);
          a2TempGeraden.p2.Set(_Point3);

          if (!aldenor.TG.CLgtcTG.intersect_ls_where(a2SchnittLinie, a2TempGeraden, a3IntersecPkt, ref nRC))
            continue;

          if (nRC != 0)
            continue;


          // ist der schnittpunkt gleich einem der beiden punkte der LINE_2D-strukttur
          if ((Math.Abs(a3IntersecPkt.X - _Point.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - _Point.Y) < 0.000000001) ||
          (Math.Abs(a3IntersecPkt.X - _Point2.X) < 0.000000001 && Math.Abs(a3IntersecPkt.Y - _Point2.Y) < 0.000000001))
            continue;


          // m_dAttribut holds the 2D distance from the start, which is the sort key.
          _Pkt = new aldenorPointAttr(a3IntersecPkt);
          _Pkt.m_dAttribut = _Pkt.m_clPoint.Distance2D(_Point);
          // m_nFlag 2 marks a border edge: either an outer-boundary breakline or an edge with no
          // second triangle.
          if ((Kante_12.m_eBruchkante == E_melbeVik_Poly.AUSSENRAND) ||
            Kante_12.Dreieck2 == null)
            _Pkt.m_nFlag = 2;

          // X und Y sind nicht null, da die schnittkante nicht senkrecht zur xAxe steht
          dLageDiff = _Point3.X - __Point2.X;
          dXinterp = _Pkt.m_clPoint.X - __Point2.X;

          if (dLageDiff == 0.0)
          {
            dLageDiff = _Point3.Y - __Point2.Y;
            dXinterp = _Pkt.m_clPoint.Y - __Point2.Y;
          }

          dHoehenDiff = _Point3.Z - __Point2.Z;
          // The height is interpolated as in KantenSchnitt, by X offset or, on edges with no X
          // extent, by Y offset.
          _Pkt.m_clPoint.Z = __Point2.Z + (dXinterp * dHoehenDiff / dLageDiff);

          ListTemp.Add(_Pkt);
        }
      }

      if (ListTemp.Count > 0)
      {
        if (ListTemp.Count > 1)
          ListTemp.Sort(new CL_aldenorPointAttr_Comparer());

        // A single crossing that lies on the border replaces one end point instead of being
        // inserted.
        if (ListTemp.Count == 1 && ListTemp[0].m_nFlag > 0)
        {
          //Problem, geradlinige Profiltopologie endet nicht am Rand des Dreieckenetzes
          //Hier stimmt die Umgrenzung nicht

          int nIndex = this.m_clDreieck.IndexFirstTriang();
          nIndex = this.SucheDreieckFuerPkt(clSpur[0].m_clPoint, nIndex);
          // Example: if the start lies in no triangle, the search gives a negative index and
          // clSpur[0] is moved onto the border crossing. Otherwise clSpur[1] is moved there.
          int nIndex1 = nIndex < 0 ? 0 : 1; //Wenn nIndex <0 => es wurde kein Dreieck gefunden
          clSpur[nIndex1].m_clPoint.Set(ListTemp[0].m_clPoint);
          clSpur[nIndex1].m_bOrgPkt = false;
          clSpur[nIndex1].m_dZinterpoliert = ListTemp[0].m_clPoint.Z;
        }
        else
        {
          int iStart = 0;
          int iEnd = ListTemp.Count;
          // The nearest crossing moves the start if it is on the border. The farthest crossing
          // moves the end if it is on the border. Each moved end point gets m_bOrgPkt false and
          // the edge height.
          if (ListTemp[iStart].m_nFlag > 0)
          {
            clSpur[0].m_clPoint.Set(ListTemp[iStart].m_clPoint);
            clSpur[0].m_bOrgPkt = false;
            clSpur[0].m_dZinterpoliert = ListTemp[iStart].m_clPoint.Z;

            ++iStart;
          }
          if (ListTemp[iEnd - 1].m_nFlag > 0)
          {
            clSpur[1].m_clPoint.Set(ListTemp[iEnd - 1].m_clPoint);
            clSpur[1].m_bOrgPkt = false;
            clSpur[1].m_dZinterpoliert = ListTemp[iEnd - 1].m_clPoint.Z;

            --iEnd;
          }

          // Inserting each remaining crossing before the last element keeps the trace in ascending
          // distance from the start. If both ends were moved onto the only two crossings, nothing
          // is inserted.
          for (i = iStart; i < iEnd; i++)
          {
            clSpur.Insert(clSpur.Count - 1, new aldenorPointCut3D(ListTemp[i].m_clPoint, ListTemp[i].m_clPoint.Z, false));
          }
        }
      }

      this.m_clPunkte.ClearIgnoreFlagKanten();
      return true;
    }

    /// <summary>
    /// A trace of more than two points goes to the polyline version, and a trace of two or fewer
    /// goes to the straight-line version. Both return false below two points.
    /// </summary>
    public bool SchnittspurErweitern(CL_aldenorProfilePoly clSpur, bool bNurBrks)
    {
      if (clSpur.Count > 2)
        return this.iSchnittspurErweitern(clSpur, bNurBrks);
      else
        return this.GeradeSchnittspurErweitern(clSpur, bNurBrks);
    }

    /// <summary>
    /// Sets m_dZinterpoliert only for original trace points, using this model's triangles, and
    /// always returns true. Inserted crossing points keep their edge heights. Points that cannot be
    /// interpolated get dNotInterpoliert.
    /// </summary>
    public bool SchnittspurInterpolieren(CL_aldenorProfilePoly clSpur, double dNotInterpoliert)
    {
      int i;
      Point3D _Pkt = new Point3D();

      for (i = 0; i < clSpur.Count; i++)
      {
        if (clSpur[i].m_bOrgPkt)
        {
          _Pkt.Set(clSpur[i].m_clPoint);
          // m_nIndTriang_Cut is an instance field passed by ref, so its value carries over from
          // point to point and from call to call.
          if (!this.InterpolPktHoehe(_Pkt, ref m_nIndTriang_Cut))
            clSpur[i].m_dZinterpoliert = dNotInterpoliert;
          else
            clSpur[i].m_dZinterpoliert = _Pkt.Z;
        }
      }
      return true;
    }

    /// <summary>
    /// Works like the other overload but interpolates within clSubsetTriang. Its triangle index
    /// starts at -1 on every call and is not kept on the instance.
    /// </summary>
    public bool SchnittspurInterpolieren(CL_aldenorProfilePoly clSpur, double dNotInterpoliert, CL_melbeVik_TRIANGS clSubsetTriang)
    {
      int i;
      int nInd = -1;
      Point3D _Pkt = new Point3D();

      for (i = 0; i < clSpur.Count; i++)
      {
        if (clSpur[i].m_bOrgPkt)
        {
          _Pkt.Set(clSpur[i].m_clPoint);
          if (!clSubsetTriang.InterpolPktHoehe(_Pkt, m_clPunkte, ref nInd))
            clSpur[i].m_dZinterpoliert = dNotInterpoliert;
          else
            clSpur[i].m_dZinterpoliert = _Pkt.Z;
        }
      }
      return true;
    }

  }
}
