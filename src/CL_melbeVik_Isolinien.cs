using System;
using System.Collections.Generic;
using aldenor.ERR;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
  /// <summary>
  /// Module-class que contiene todos las clases implementadas y la funcionalidad que ofrece el Lib.
  /// </summary>
  public partial class CL_melbeVik
  {
    /// <summary>
    /// Encuentra los frentes que intervienen en la interpoladion a nivel Z, partiendo de los triángulos.
    /// </summary>
    /// <param name="dZaktuell">Z para interpolación.</param>
    /// <returns></returns>
    internal int IsoGetKanten(double dZaktuell)
    {
      int lIndPkt1, lIndPkt2, lIndPkt3;
      Line3D pLine;
      int i = 0;
      for (; i < m_clDreieck.Count; ++i)
      {
        lIndPkt1 = m_clDreieck[i].m_lIndPkt1;
        lIndPkt2 = m_clDreieck[i].m_lIndPkt2;
        lIndPkt3 = m_clDreieck[i].m_lIndPkt3;
        pLine = IsoDreieck(lIndPkt1, lIndPkt2, lIndPkt3, dZaktuell);
        if (pLine != null)
          m_clContourLines.Add(pLine);
      }

      return (m_clContourLines.Count);
    }
    /// <summary>
    /// Encuentra los frentes que intervienen en la interpolación a nivel Z para el conjunto de triángulos.
    /// </summary>
    /// <param name="dZaktuell">Z para interpolación.</param>
    /// <returns></returns>
    public int IsolinienBerechnen(double dZaktuell)
    {
      m_clContourLines.Clear();
      IsoGetKanten(dZaktuell);

      m_clContourLines.Sort();

      return (m_clContourLines.Count);
    }

    /// <summary>
    /// Establece los niveles inferior y superior Z donde debe interpolar, verifica que estén en los l&iacute;mites del modelo.
    /// </summary>
    public void SetDefaultMinMaxContourLines()
    {
      Application.Contours.MinContour = Application.Contours.MinLineFitted(Punkte.m_dZ_min);
      Application.Contours.MaxContour = Application.Contours.MaxLineFitted(Punkte.m_dZ_max);
    }

    /// <summary>
    /// Cierra sobre el borde la polyPoly pasada si no está cerrada. Solo cierra sobre un borde exterior.
    /// </summary>
    /// <param name="dZaktuell"></param>
    /// <param name="clAktPoly"></param>
    /// <returns>retorna true, si ya está cerrada o si se completó el cierre; sino retorna false.</returns>
    public bool CloseOverBorder(double dZaktuell, PolyLine3D clAktPoly)
    {
      if (clAktPoly.CheckClosed())
        return true;

      int nCnt = clAktPoly.Count;
      if (nCnt <= 1)
        return false;

      LINE_2D lineTmp = new LINE_2D();
      Boolean bFound = false;
      Boolean bFoundLast = false;
      int iIndFirst = -1;
      int iIndLast = -1;
      int iInd0 = 0;
      int iInd1 = 0;
      int iDir = 1;
      int i = 0;

      Point3D pt0 = new Point3D(clAktPoly[0].X, clAktPoly[0].Y, 0.0);
      Point3D ptL = new Point3D(clAktPoly[nCnt - 1].X, clAktPoly[nCnt - 1].Y, 0.0);

      for (i = 0; i < m_clRand.Count - 1; ++i)
      {
        iInd0 = m_clRand[i];
        iInd1 = m_clRand[i + 1];
        if (!bFound)
        {
          lineTmp.Set(m_clPunkte[iInd0].m_dKoord, m_clPunkte[iInd1].m_dKoord);
          bFound = CLgtcTG.pointonline(lineTmp, pt0);
          if (!bFound)
          {
            lineTmp.Set(m_clPunkte[iInd1].m_dKoord, m_clPunkte[iInd0].m_dKoord);
            bFound = CLgtcTG.pointonline(lineTmp, pt0);
          }
          if (bFound)
            iIndFirst = i;
        }

        if (!bFoundLast)
        {
          lineTmp.Set(m_clPunkte[iInd0].m_dKoord, m_clPunkte[iInd1].m_dKoord);
          bFoundLast = CLgtcTG.pointonline(lineTmp, ptL);
          if (!bFoundLast)
          {
            lineTmp.Set(m_clPunkte[iInd1].m_dKoord, m_clPunkte[iInd0].m_dKoord);
            bFoundLast = CLgtcTG.pointonline(lineTmp, ptL);
          }
          if (bFoundLast)
            iIndLast = i;
        }
        if (bFound && bFoundLast)
          break;
      }

      if (!bFound || !bFoundLast)
        return false;

      iInd0 = m_clRand[iIndLast];
      iInd1 = m_clRand[iIndLast + 1];

      if (m_clPunkte[iInd0].m_dKoord.Z > dZaktuell || m_clPunkte[iInd1].m_dKoord.Z < dZaktuell)
        iDir = -1;

      int indStart = iIndLast + 1;
      int indEnde = iIndFirst + 1;
      if (iDir == -1)
      {
        indStart = iIndLast;
        indEnde = iIndFirst;
      }
      i = indStart;

      for (; ;)
      {
        iInd0 = m_clRand[i];
        clAktPoly.Add(new Point3D(m_clPunkte[iInd0].m_dKoord));

        i += iDir;
        if (i < 0)
          i = m_clRand.Count - 2;
        if (i >= m_clRand.Count)
          i = 1;

        if (i == indEnde)
          break;
      }
      clAktPoly.Closed = true;
      return true;
    }


    /// <summary>
    /// Retorna una lista con las curvas de nivel interpoladas, conforme a los parámetros de entrada. 
    /// </summary>
    /// <param name="dZaktuell"></param>
    /// <param name="bDoSpline"></param>
    /// <param name="dStepSpline"></param>
    /// <returns></returns>
    public List<PolyLine3D> GetContourLines(double dZaktuell, bool bDoSpline, double dStepSpline)
    {
      List<PolyLine3D> clPolylines3D = new List<PolyLine3D>();

      int cnt = IsolinienBerechnen(dZaktuell);
      if (cnt < 1)
        return clPolylines3D;

      PolyLine3D pktnTemp = null;
      Point3D[] pktnArray = null;
      int nNbrOfPoints = 0;
      int intCount = 0;
      int j = 0;
      if (ContourLines.Count == 1)
      {
        pktnTemp = new PolyLine3D();
        pktnTemp.Add(new Point3D(ContourLines[0].Pkt0));
        pktnTemp.Add(new Point3D(ContourLines[0].Pkt1));
        CloseOverBorder(dZaktuell, pktnTemp);
        clPolylines3D.Add(pktnTemp);
        return clPolylines3D;
      }

      do
      {
        intCount = j;
        j++;
        if (j < ContourLines.Count)
        {
          while (ContourLines[j].Pkt0.IDENT_2D(ContourLines[j - 1].Pkt1))
          {
            j++;
            if (j == ContourLines.Count)
              break;
          }
        }

        nNbrOfPoints = (j - intCount) + 1;
        pktnArray = new Point3D[nNbrOfPoints];
        pktnArray[0] = new Point3D(ContourLines[intCount].Pkt0);
        for (int i = intCount; i < j; ++i)
          pktnArray[i - intCount + 1] = new Point3D(ContourLines[i].Pkt1);

        if (bDoSpline && dStepSpline > 0.0)
        {
          CL_aldenorGeo_Spline clSpline = new CL_aldenorGeo_Spline();
          Point3D[] pktnArray1 = null;
          int nNbrOfPoints1 = 0;
          if (clSpline.CubicSpline(pktnArray, nNbrOfPoints, ref pktnArray1,
              ref nNbrOfPoints1, false, dStepSpline))
          {
            pktnArray = pktnArray1;
            nNbrOfPoints = nNbrOfPoints1;
          }
        }
        pktnTemp = new PolyLine3D();
        for (int i = 0; i < nNbrOfPoints; ++i)
          pktnTemp.Add(new Point3D(pktnArray[i]));

        pktnTemp.CheckClosed();
        CloseOverBorder(dZaktuell, pktnTemp);

        clPolylines3D.Add(pktnTemp);

        pktnArray = null;
        nNbrOfPoints = 0;
      } while (j < ContourLines.Count);

      return clPolylines3D;
    }

    /// <summary>
    /// Inserta como líneas de ruptura las curvas interpoladas a un nivel Z.
    /// </summary>
    /// <param name="dZaktuell">Nivel de curvas a interpolar.</param>
    /// <returns></returns>
    public bool InsertIsolinien(double dZaktuell)
    {
      CL_melbeVik_POLYGON pTEIL;
      int intCount = 0;
      int j = 0;
      Point3D[] pktnArray = null;
      int nNbrOfPoints = 0;
      do
      {
        intCount = j;
        j++;
        if (j < ContourLines.Count)
        {
          while (ContourLines[j].Pkt0.IDENT_2D(ContourLines[j - 1].Pkt1))
          {
            j++;
            if (j == ContourLines.Count)
              break;
          }
        }
        nNbrOfPoints = (j - intCount) + 1;
        pktnArray = new Point3D[nNbrOfPoints];
        pktnArray[0] = new Point3D(ContourLines[intCount].Pkt0);
        bool bClosed = false;

        if (pktnArray == null)
          continue;

        for (int i = intCount; i < j; ++i)
          pktnArray[i - intCount + 1] = new Point3D(ContourLines[i].Pkt1);
        for (int i = 0; i < nNbrOfPoints; ++i)
          pktnArray[i].Z = dZaktuell;
        bClosed = pktnArray[0].IDENT_2D(pktnArray[nNbrOfPoints - 1]);
        this.InsertBrk(pktnArray, nNbrOfPoints, bClosed, false, out pTEIL);

      } while (j < ContourLines.Count);

      return true; // ok
    }

    /// <summary>
    /// Inserta curvas interpoladas pertenecientes al intervalo de Start, End, y Step especificados.
    /// </summary>
    /// <returns></returns>
    public bool InsertAllIsolinien(CL_melbeVik_Contours clContourLieDefs)
    {
      double dZ = clContourLieDefs.MinContour;

      for (; dZ <= clContourLieDefs.MaxContour; dZ += clContourLieDefs.Step)
      {
        if (CheckUserBreak())
        {

          this.ErrorMessage(34046, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
          break;
        }

        int intCount = IsolinienBerechnen(dZ);
        if (intCount == 0)
          continue;
        if (!InsertIsolinien(dZ))
          break;
      }
      return true;
    }

    /// <summary>
    /// Marca para eliminar los triangulos que no están entre la menor y mayor Z suministradas.
    /// </summary>
    /// <param name="dLessThenZ">Z de corte inferior.</param>
    /// <param name="dGreaterThenZ">Z de corte superior.</param>
    /// <returns></returns>
    public bool DeleteTriangs(double dLessThenZ, double dGreaterThenZ)
    {
      Dreiecke.ClearFlags();
      this.PurgeRand();
      this.PurgeAllBrk();
      m_bMit_Aussenrand = false;
      m_bMit_Bruchkanten = false;
      m_bMit_Innenrand = false;
      int lIndPkt1;
      int lIndPkt2;
      int lIndPkt3;
      for (int i = Dreiecke.Count - 1; i >= 0; --i)
      {
        lIndPkt1 = Dreiecke[i].m_lIndPkt1;
        if (lIndPkt1 < 0)
          continue;
        lIndPkt2 = Dreiecke[i].m_lIndPkt2;
        lIndPkt3 = Dreiecke[i].m_lIndPkt3;
        if (Punkte[lIndPkt1].Koordinaten.Z <= dGreaterThenZ
          && Punkte[lIndPkt1].Koordinaten.Z >= dLessThenZ
          && Punkte[lIndPkt2].Koordinaten.Z <= dGreaterThenZ
          && Punkte[lIndPkt2].Koordinaten.Z >= dLessThenZ
          && Punkte[lIndPkt3].Koordinaten.Z <= dGreaterThenZ
          && Punkte[lIndPkt3].Koordinaten.Z >= dLessThenZ)
        {
        }
        else
        {
          Dreiecke[i].m_lFlag = 1;
        }
      }
      return true;
    }

    //  Durchsuche den Rand nach den 2 Randpunkten, die mit dem Punkt iP1
    //  zusammen den kleinsten bzw. den größten Winkel zur x-Achse bilden (Gröÿe untersuchen Protokoll S.57)
    //  und setze lRstart, lRendeS auf diese Punkte.
    //  Dies können die Punkte mit dem kleinsten bzw. dem größten Abstand zu iP1 sein, dann wird
    //  Punkt[iP1] mit jedem Punkt des Randes vernetzt.
    private void FindeSichtbarePunkte_1(int iP1, CL_dgmBORDER[] pRand, int lCountR, out int lRstart)
    {
      int i, j, k, iSt, iEnd;
      double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4;
      double  dErg1, dErg2, dErg3, dL1min, dL2min, dwmin, dwmax;
      double dTOLS = 1e-06;

      dL1min = dL2min = dwmax = 0.0;

      dx1 = m_clPunkte[iP1].m_dKoord.X;
      dy1 = m_clPunkte[iP1].m_dKoord.Y;
      // Start = kleinsten Abstand finden
      j = pRand[0].lIndP1;
      iEnd = 0;
      dx3 = m_clPunkte[j].m_dKoord.X - dx1;
      dy3 = m_clPunkte[j].m_dKoord.Y - dy1;
      dL1min = aldenor.GEO.aldenorGeo.DIST_2_DXDY(dx3, dy3);
      dErg1 = dL1min * dTOLS;
      iSt = 0;
      dx2 = dx3;
      dy2 = dy3;
      dx4 = dx3;
      dy4 = dy3;
      dwmax = dL1min;
      dwmin = dL1min;
      dErg3 = dErg1;
      // Alle übrigen Randpunkte durchgehen
      for (j = 1; j < lCountR; j++)
      {
        i = pRand[j].lIndP1;
        dx3 = m_clPunkte[i].m_dKoord.X - dx1;
        dy3 = m_clPunkte[i].m_dKoord.Y - dy1;

        //  W = (y2 – y1 ) zx + (x1 – x2 ) zy
        dErg2 = (dy3 * dx2 - dx3 * dy2);
        if (dErg2 <= dErg1)
        {
          // Lı abstand
          dL2min = aldenor.GEO.aldenorGeo.DIST_2_DXDY(dx3, dy3);

          // uhr zeiger
          if (dErg2 < -dErg1 || dL2min < dwmin)
          {
            // Punkt ok, ok. Neuer startpunkt
            iSt = j;
            dx2 = dx3;
            dy2 = dy3;
            dwmin = dL2min;
            dErg1 = dwmin * dTOLS;
          }
        }
        // Winkelberechnung zu letztem Endpunkt inkl 0-Test
        dErg2 = (dy3 * dx4 - dx3 * dy4);
        if (dErg2 < -dErg3)
          continue;

        dL2min = aldenor.GEO.aldenorGeo.DIST_2_DXDY(dx3, dy3);
        if (dErg2 <= dErg3)
        {
          // gegen uhrzeigersinn
          if (dL2min >= dwmax)
            continue;  //  Punkt im Bogen
        }
        // neuer endpunkt
        iEnd = j;
        dx4 = dx3;
        dy4 = dy3;
        dwmax = dL2min;
        dErg3 = dwmax * dTOLS;
      }
      if (iEnd < iSt)
        iEnd += lCountR;
      if (iSt > 0)
      {
        // Randkoordinaten umsortieren
        for (j = 0; j < iSt; j++)
        {
          k = j + lCountR;
          pRand[k].lIndP1 = pRand[j].lIndP1;
          pRand[k].lIndP2 = pRand[j].lIndP2;
          pRand[k].clTriag = pRand[j].clTriag;
        }
        for (j = 0; j < lCountR; j++)
        {
          k = j + iSt;
          pRand[j].lIndP1 = pRand[k].lIndP1;
          pRand[j].lIndP2 = pRand[k].lIndP2;
          pRand[j].clTriag = pRand[k].clTriag;
        }
        iEnd -= iSt;
      }
      lRstart = iEnd;
    }

    //  Durchsuche den Rand nach den 2 Randpunkten, die mit dem Punkt iP1
    //  zusammen einen kleinsten inneren Winkel dazwischen haben (Gröÿe untersuchen Protokoll S.52)
    //  und setze lRstart, lRendeS auf diese Punkte.
    private void FindeSichtbarePunkte_2(int iP1, CL_dgmBORDER[] pRand, int lCountR, out int lRstart)
    {
      int i, j, k, iEnd, iSt, iMin;
      double  dx0, dy0, dx1, dy1, dL1, dL2;
      double dw;

      // Waagrecht zum nächsten Punkt vernetzen
      // Punktkoordinaten holen
      dx0 = m_clPunkte[iP1].m_dKoord.X;
      dy0 = m_clPunkte[iP1].m_dKoord.Y;
      iSt = 0;
      iMin = pRand[iSt].lIndP1;
      dx1 = m_clPunkte[iMin].m_dKoord.X - dx0;
      dy1 = m_clPunkte[iMin].m_dKoord.Y - dy0;
      dL1 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(dx1, dy1);
      for (i = 1; i < lCountR; i++)
      {
        j = pRand[i].lIndP1;
        dx1 = m_clPunkte[j].m_dKoord.X - dx0;
        dy1 = m_clPunkte[j].m_dKoord.Y - dy0;
        dL2 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(dx1, dy1);
        if (dL2 < dL1)
        {
          // Neuer Startindex
          iSt = i;
          dL1 = dL2;
        }
      }
      // Nach  km-Winkel  suchen ( <  200.00 = 180° )
      i = iSt;
      j = iEnd = iSt;
      for (; ; )
      {
        j = iEnd;
        iEnd = j + 1;
        if (iEnd >= lCountR)
          iEnd = 0;
        if (iEnd == iSt)
          break;
        dw = aldenor.GEO.aldenorGeo.Brechungswinkel(m_clPunkte[pRand[j].lIndP1].m_dKoord,
          m_clPunkte[iP1].m_dKoord, m_clPunkte[pRand[iEnd].lIndP1].m_dKoord);
        if (dw <= 0.0 || dw >= (2.0 * 100.0))
          break;
      }
      for (; ; )
      {
        iSt = i;
        i = iSt - 1;
        if (i < 0)
          i = lCountR - 1;
        if (i == j)
          break;
        dw = aldenor.GEO.aldenorGeo.Brechungswinkel(m_clPunkte[pRand[i].lIndP1].m_dKoord,
          m_clPunkte[iP1].m_dKoord, m_clPunkte[pRand[iSt].lIndP1].m_dKoord);
        if (dw <= 0.0 || dw >= (2.0 * 100.0))
          break;
      }
      // Ergebnisse sichern
      iEnd = j;
      if (iEnd > 0)
      {
        // Neue Randkoordinaten umsortieren
        for (i = 0; i < iEnd; i++)
        {
          k = i + lCountR;
          pRand[k].lIndP1 = pRand[i].lIndP1;
          pRand[k].lIndP2 = pRand[i].lIndP2;
          pRand[k].clTriag = pRand[i].clTriag;
        }
        for (i = 0; i < lCountR; i++)
        {
          k = i + iEnd;
          pRand[i].lIndP1 = pRand[k].lIndP1;
          pRand[i].lIndP2 = pRand[k].lIndP2;
          pRand[i].clTriag = pRand[k].clTriag;
        }
        iSt -= iEnd;
        if (iSt < 0)
          iSt += lCountR;
      }
      lRstart = iSt;
    }

    //  Stimmen Dreieck (p1, p2, p3) und (p4, p3, p2)?  ( 1 :  ja
    //  p1, p4 gŸltig, 0 : nein )
    internal bool TauschenAkima(int nInd1, int nInd2, int nInd3, int nInd4)
    {
      bool bReturn = false;
      double zr4, zr3, dZr1, dZr2;
      double x1 = m_clPunkte[nInd1].m_dKoord.X;
      double x2, x3, x4;
      double y1 = m_clPunkte[nInd1].m_dKoord.Y;
      x2 = m_clPunkte[nInd2].m_dKoord.X;
      double y2 = m_clPunkte[nInd2].m_dKoord.Y;
      x3 = m_clPunkte[nInd3].m_dKoord.X;
      double y3 = m_clPunkte[nInd3].m_dKoord.Y;
      x4 = m_clPunkte[nInd4].m_dKoord.X;
      double y4 = m_clPunkte[nInd4].m_dKoord.Y;

      bReturn = false;

      dZr1 = aldenor.GEO.aldenorGeo.SIDE(x3, y3, x1, y1, x2, y2);
      dZr2 = aldenor.GEO.aldenorGeo.SIDE(x4, y4, x2, y2, x1, y1);

      if ((dZr1 * dZr2) <= 0.0)
        return bReturn;

      zr3 = aldenor.GEO.aldenorGeo.SIDE(x1, y1, x4, y4, x3, y3);
      zr4 = aldenor.GEO.aldenorGeo.SIDE(x2, y2, x3, y3, x4, y4);

      double dxy13, dxy42;

      double dxy12, dxy41, dxy32, dxy43;

      dxy13 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x1 - x3, y1 - y3);

      dxy42 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x4 - x2, y4 - y2);

      dxy12 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x2 - x1, y2 - y1);

      dxy41 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x1 - x4, y1 - y4);

      dxy32 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x3 - x2, y3 - y2);

      dxy43 = aldenor.GEO.aldenorGeo.DIST_2_DXDY(x4 - x3, y4 - y3);

      double e1, e2, e3, e4;

      e1 = (zr3 * zr3) / (dxy43 * System.Math.Max(dxy13, dxy41));
      e2 = (zr4 * zr4) / (dxy43 * System.Math.Max(dxy42, dxy32));
      e3 = (dZr1 * dZr1) / (dxy12 * System.Math.Max(dxy32, dxy13));
      e4 = (dZr2 * dZr2) / (dxy12 * System.Math.Max(dxy41, dxy42));

      if (System.Math.Min(e1, e2) < System.Math.Min(e3, e4))
        bReturn = true;

      return bReturn;
    }

    /// <summary>
    /// Verifica todas las kuantes, si es posible intercambiar de acuerdo con los angulos recumplidos, Tauschen Akima Mehrmals. 
    /// </summary>
    /// <returns></returns>
    public bool CheckSwapAkima(int nMaxLoops)
    {
      //  Für alle Kanten zwischen Dreiecken prüfen, ob sich Vertauschung empfiehlt
      //  Werden alle Kanten erfaÿt? (Kanten am Rand nicht!!)  
      CL_melbeVik_TRIANG pTeilDR1;
      CL_melbeVik_TRIANG pTeilDR2;
      
      int intInd1;
      int intInd2;
      int intInd3;
      int intInd4; 
      int intCount0 = 0;
      bool bChanges = false;
      do
      {
        intCount0 = intCount0 + 1;
        bChanges = false;
        for (int i = 0; i < Punkte.Count; ++i)
        {
          intInd1 = i;
          for (int j = 0; j < Punkte[i].Kanten.Count; ++j)
          {
            if (Punkte[i].Kanten[j].m_eBruchkante != E_melbeVik_Poly.KEINE_KANTE)
              continue;
            pTeilDR1 = Punkte[i].Kanten[j].Dreieck1;
            pTeilDR2 = Punkte[i].Kanten[j].Dreieck2;
            if (pTeilDR1 == null || pTeilDR2 == null)
              continue;
            intInd2 = Punkte[i].Kanten[j].IndexPkt2;
            intInd3 = pTeilDR1.Index3(intInd1, intInd2);
            intInd4 = pTeilDR2.Index3(intInd1, intInd2);
            if (!TauschenAkima(intInd3, intInd4, intInd1, intInd2))
              continue;
            if (!TauscheDreiecke(pTeilDR1, pTeilDR2, intInd1, intInd2, intInd3, intInd4))
              return false;
            bChanges = true;
          }
        }
      } while (bChanges && intCount0 < nMaxLoops);

      return true;
    }

    //  1. Einfaches Verfahren:
    //  Wenn nIndex1 - nIndex3 die Randkanten sind, gehe von vorletztem Dreieck aus.
    //  Punkte, die vom Vorgängerdreieck gehen und vom neuen Dreieck aus sichtbar sind,
    //  verbinden. Vorgänger bilden dann die Dreiecke 1-4.
    //  2. Verfahren:
    //  Winkel zu den einzelnen Randkanten ermitteln. Zuerst die Punkte mit kleinstem
    //  Winkel, die sichtbar sind, vonnnen.
    internal bool TriangAddPunkt_Aussen(int iP1, CL_dgmBORDER[] pRand,
      ref int plCountR, CL_dgmFLAG[] pFlag, bool bVerVisibleKonvex)
    {
      int i, j, k, p0, p1, p2, p3, p4;
      int lTauschen = 100, lFlag, l;
      int lRstart, lRend;	// Erzeugung von Start- und Endindex
      int lIndR1, lIndR2;
      int plCountRtemp = -1;
      CL_melbeVik_TRIANG pTeilDRalt = null;
      CL_melbeVik_TRIANG pTeilDRneu = null;
      CL_melbeVik_TRIANG[] Dr34 = new CL_melbeVik_TRIANG[2];

      j = plCountR; // Anzahl Punkte im Rand (3 => 1 Dreieck, Anzahl-2 ...)
      lRend = j;

      if (bVerVisibleKonvex)
        this.FindeSichtbarePunkte_1(iP1, pRand, j, out lRstart);
      else
        this.FindeSichtbarePunkte_2(iP1, pRand, j, out lRstart);

      lFlag = 0;
      for (i = lRstart; i < lRend; ++i)
      {
        p1 = pRand[i].lIndP1;
        p2 = pRand[i].lIndP2;
        pTeilDRalt = pRand[i].clTriag;
        pTeilDRneu = new CL_melbeVik_TRIANG(p2, p1, iP1);
        Dreiecke.Add(pTeilDRneu);

        // Punktstruktur an iP1 hängen
        if (!m_clPunkte.SaveDreieckskanten(p2, p1, iP1, pTeilDRneu))
          return false;
        if (i == lRstart)
        {
          pRand[i].lIndP2 = iP1;
          pRand[i].clTriag = Dreiecke[Dreiecke.Count - 1];
        }
        if (i == (lRend - 1))
        {
          plCountRtemp = lRstart + 1;
          pRand[plCountRtemp].lIndP1 = iP1;
          pRand[plCountRtemp].lIndP2 = pRand[0].lIndP1;
          pRand[plCountRtemp].clTriag = Dreiecke[Dreiecke.Count - 1];
        }
        p3 = pTeilDRalt.Index3(p1, p2);
        if (!this.TauschenAkima(iP1, p3, p1, p2))
          continue;
        // Punktstruktur an iP1 hängen
        m_clPunkte.LoescheKante(p1, p2, pTeilDRalt);
        m_clPunkte.LoescheKante(p1, p3, pTeilDRalt);
        m_clPunkte.LoescheKante(p2, p3, pTeilDRalt);
        m_clPunkte.LoescheKante(p1, p2, pTeilDRneu);
        m_clPunkte.LoescheKante(p1, iP1, pTeilDRneu);
        m_clPunkte.LoescheKante(p2, iP1, pTeilDRneu);

        pTeilDRalt.m_lIndPkt1 = p3;
        pTeilDRalt.m_lIndPkt2 = p1;
        pTeilDRalt.m_lIndPkt3 = iP1;
        pTeilDRneu.m_lIndPkt1 = p2;
        pTeilDRneu.m_lIndPkt2 = p3;
        pTeilDRneu.m_lIndPkt3 = iP1;

        if (!m_clPunkte.SaveDreieckskanten(p1, p3, iP1, pTeilDRalt))
          return false;
        if (!m_clPunkte.SaveDreieckskanten(p2, p3, iP1, pTeilDRneu))
          return false;

        // Randkoordinaten und Pointer auf veränder Dreiecke umsetzen
        if (i == lRstart)
          pRand[i].clTriag = pTeilDRalt; // alt vorne

        if (i == (lRend - 1))
        {
          if (pRand[0].clTriag == pTeilDRalt)
            pRand[0].clTriag = pTeilDRneu;
        }
        // Kanten auf Flagliste
        pFlag[lFlag].lIndP1 = p1;
        pFlag[lFlag].lIndP2 = p3;
        ++lFlag;
        pFlag[lFlag].lIndP1 = p3;
        pFlag[lFlag].lIndP2 = p2;
        ++lFlag;
      }
      lRend = plCountRtemp + 1;
      plCountR = lRend;
      if (lFlag == 0)
        return true;	// Nix FlagŠndern Kanten am Rand vorhanden

      // Kanten der Startdreiecke auf ggfls. Vertauschbarkeit prüfen,
      // Kanten der Dreiecke, falls das Dreieck vertauscht, auf neue Liste bringen

      p0 = lFlag;
      k = 1;
      for (; k <= (lTauschen); k++)
      {
        i = 0;
        while (i < p0)
        {
          p1 = pFlag[i].lIndP1;
          p2 = pFlag[i].lIndP2;
          j = 0;
          Dr34[0] = m_clPunkte.Dreieck1(p1, p2);
          if (Dr34[0] != null)
          {
            ++j;
            Dr34[1] = m_clPunkte.Dreieck2(Dr34[0], p1, p2);
            if (Dr34[1] != null)
              ++j;
          }

          // Test, ob 4 Punkte vorhanden:
          if (j < 2)
          {
            ++i;
            continue;
          }
          pTeilDRalt = Dr34[0];
          p3 = pTeilDRalt.Index3(p1, p2);
          pTeilDRneu = Dr34[1];
          p4 = pTeilDRneu.Index3(p1, p2);
          if (!this.TauschenAkima(p3, p4, p1, p2))
          {
            ++i;
            continue;
          }
          // Punktstruktur  ändern
          m_clPunkte.LoescheKante(p1, p2, pTeilDRalt);
          m_clPunkte.LoescheKante(p1, p3, pTeilDRalt);
          m_clPunkte.LoescheKante(p2, p3, pTeilDRalt);
          m_clPunkte.LoescheKante(p1, p2, pTeilDRneu);
          m_clPunkte.LoescheKante(p1, p4, pTeilDRneu);
          m_clPunkte.LoescheKante(p2, p4, pTeilDRneu);

          pTeilDRalt.m_lIndPkt1 = p3;
          pTeilDRalt.m_lIndPkt2 = p4;
          pTeilDRalt.m_lIndPkt3 = p1;

          pTeilDRneu.m_lIndPkt1 = p4;
          pTeilDRneu.m_lIndPkt2 = p3;
          pTeilDRneu.m_lIndPkt3 = p2;

          if (!m_clPunkte.SaveDreieckskanten(p3, p4, p1, pTeilDRalt))
            return false;
          if (!m_clPunkte.SaveDreieckskanten(p3, p4, p2, pTeilDRneu))
            return false;
          // Randkoordinaten und Pointer auf veränder Dreiecke setzen
          for (l = 0; l < lRend; ++l)
          {
            lIndR1 = pRand[l].lIndP1;
            lIndR2 = pRand[l].lIndP2;

            if (
              (lIndR1 == p1 && lIndR2 == p4) ||
              (lIndR2 == p1 && lIndR1 == p4)
            ) pRand[l].clTriag = Dr34[0];

            if ((lIndR1 == p2 && lIndR2 == p3) ||
              (lIndR2 == p2 && lIndR1 == p3)
            ) pRand[l].clTriag = Dr34[1];
          }
          // Kanten auf Flagliste
          pFlag[lFlag].lIndP1 = p1;
          pFlag[lFlag].lIndP2 = p3;
          ++lFlag;
          pFlag[lFlag].lIndP1 = p3;
          pFlag[lFlag].lIndP2 = p2;
          ++lFlag;
          pFlag[lFlag].lIndP1 = p2;
          pFlag[lFlag].lIndP2 = p4;
          ++lFlag;
          pFlag[lFlag].lIndP1 = p4;
          pFlag[lFlag].lIndP2 = p1;
          ++lFlag;
          ++i;
        }
        if (p0 == lFlag)
          break; // Kanten am Rand vorhanden

        p3 = lFlag;
        lFlag = 0;
        for (j = p0; j < p3; j++)
        {
          pFlag[lFlag].lIndP1 = pFlag[j].lIndP1;
          pFlag[lFlag].lIndP2 = pFlag[j].lIndP2;
          ++lFlag;
        }
        p0 = lFlag;
      }
      plCountR = lRend;
      return true;
    }//TriangAddPunkt_Aussen

    /// <summary>
    /// Actualiza el borde si cambia la kuanta.
    /// </summary>
    /// <param name="pRand"></param>
    /// <param name="lCountR"></param>
    /// <param name="lIndPkt1"></param>
    /// <param name="lIndPkt2"></param>
    /// <param name="clTriang"></param>
    private void AkimaUpdateRand(CL_dgmBORDER[] pRand, int lCountR,
      int lIndPkt1, int lIndPkt2, CL_melbeVik_TRIANG clTriang)
    {
      int i, j;

      for (i = 0; i < lCountR; ++i)
      {
        j = pRand[i].lIndP1;

        if ((j == lIndPkt1 && pRand[i].lIndP2 == lIndPkt2) ||
          (pRand[i].lIndP2 == lIndPkt1 && j == lIndPkt2)
        )
        {
          pRand[i].clTriag = clTriang;
          break;  // for i
        }
      }
      return;
    }//AkimaUpdateRand
  }//melbeVik
}
