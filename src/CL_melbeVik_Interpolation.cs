/*
 * Finds which triangle of a triangulated surface holds a given plan position, interpolates height
 * or attribute values linearly from its three corners, and builds slope, line-surface intersection
 * and downhill flow tracing on top of that. The search methods scan m_clDreieck in one of three
 * ways: cyclically from a start index, alternately forward and backward from it, or over an
 * interval of m_liSortList. Each one tests containment with PunktInTriang and returns a triangle
 * index or -1. The interpolation methods take that index and weight the corner values of
 * m_clPunkte. IntLineDGM only uses triangle planes that EbenenParameterBerechnen has filled, so
 * that method must run first.
 */
using System;
using aldenor.TG;
using aldenor.GEO;

namespace aldenor.DGM
{
/// <summary>
/// Verwaltung einer DGM Instanz
/// </summary>
  public partial class CL_melbeVik  
  {
    /// <summary>
    /// 	Such folgend den Dreiecken nach einem Dreieck in dem der angegebene
    ///		Punkt liegt.
    /// </summary>
    /// <param name="clPkt">
    /// Abszisse und Ordinate müssen gesetzt sein.
    /// </param>
    /// <returns>
    /// Index in das Dreiecksarray, oder -1
    /// </returns>
    public int SucheDreieckFuerPkt_0(Point3D clPkt,
                                      int _nIndAbTriang)
    {
      int lP1;
      int lP2;
      int lP3;
      int ind;
      int indAb = _nIndAbTriang;

      if (m_clDreieck.Count == 0)
        return -1;

      // An out-of-range start index, such as -1 or Count, makes the scan begin at triangle 0
      // instead of failing.
      if (indAb < 0 || indAb >= m_clDreieck.Count)
        ind = 0;
      else
        ind = indAb;
      // indAb is set again to the index actually used, so the do-while stops after exactly one
      // full pass through the triangles.
      indAb = ind;

      //
      // Suche
      //
      do
      {
        // Triangles whose first point index is -1 are passed over without a test.
        if (m_clDreieck[ind].m_lIndPkt1 == -1)
        {
        }
        else
        {
          lP1 = m_clDreieck[ind].m_lIndPkt1;
          lP2 = m_clDreieck[ind].m_lIndPkt2;
          lP3 = m_clDreieck[ind].m_lIndPkt3;

          // Only the upper bound is checked. A corner index at or beyond the point count ends the
          // whole search with -1 instead of skipping that triangle.
          if (lP1 >= m_clPunkte.Count ||
            lP2 >= m_clPunkte.Count ||
            lP3 >= m_clPunkte.Count)
            return -1;

          if (PunktInTriang(clPkt, lP1, lP2, lP3))
            return ind;
        }
          
        // Wraps to 0 at the end. With Count 5 and start 3, the order is 3, 4, 0, 1, 2, and then
        // ind equals indAb again.
        ind++;
        if (ind == m_clDreieck.Count)
          ind = 0;
      } while (ind != indAb);

      return -1;
    }

    /// <summary>
    /// 	  Such folgend den Dreiecken nach einem Dreieck in dem der angegebene
    ///		Punkt liegt. Welcher ausgelöst wird bei Minimum- und 
    ///    Maximumüberschreitungen in Bezug des Mittelpunktes der Triangs
    /// </summary>
    /// <param name="clPkt">
    /// Abszisse und Ordinate müssen gesetzt sein.
    /// </param>
    /// <returns>
    /// Index in das Dreiecksarray, oder -1 
    /// </returns>
    public int SucheDreieckFuerPkt(Point3D clPkt,
                                    int _nIndAbTriang)
    {
      int lP1;
      int lP2;
      int lP3;
      int ind;
      // z alternates between a forward step (0) and a backward step (1), so triangles near the
      // start index in array order are tested first.
      int z = 0;
      int indAbP = 0,
          indAbM = 0;
      int indAb;

      if (m_clDreieck.Count == 0)
        return -1;

      //--------------------------
      indAb = _nIndAbTriang;

      if (indAb < 0 || indAb >= m_clDreieck.Count)
        ind = 0;
      else
        ind = indAb;

      // Both pointers start at the start index. The loop ends when the forward pointer wraps back
      // to it, so most triangles are tested twice. With Count 6 and start 2, the order is 2, 3, 1,
      // 4, 0, 5, 5, 0, 4, 1, 3, which is 2·Count−1 tests.
      indAbP = ind;
      indAbM = ind;
      indAb = ind;

      do //-----------------------------------------
      {
        if (m_clDreieck[ind].m_lIndPkt1 == -1)
        {
        }
        else
        {
          lP1 = m_clDreieck[ind].m_lIndPkt1;
          lP2 = m_clDreieck[ind].m_lIndPkt2;
          lP3 = m_clDreieck[ind].m_lIndPkt3;

          if (lP1 >= m_clPunkte.Count ||
            lP2 >= m_clPunkte.Count ||
            lP3 >= m_clPunkte.Count)
            return -1;

          if (PunktInTriang(clPkt, lP1, lP2, lP3))
            return ind;
        }

        //---------------------
        if (z == 0)
        {
          indAbP++;
          if (indAbP == m_clDreieck.Count)
            indAbP = 0;

          ind = indAbP;
          z = 1;
        }
        else
        {
          indAbM--;
          // The backward pointer wraps from -1 to the last triangle, just as the forward pointer
          // wraps from Count to 0.
          if (indAbM == -1)
            indAbM = m_clDreieck.Count - 1;

          ind = indAbM;
          z = 0;
        }
        //---------------------
      } while (ind != indAb);

      return -1;
    }

    /// <summary>
    /// 	  Such folgend den Dreiecken nach einem Dreieck in dem der angegebene
    ///		Punkt liegt.
    /// </summary>
    /// <param name="clPkt">
    /// Abszisse und Ordinate müssen gesetzt sein.
    /// </param>
    /// <returns>
    /// Index in das Dreiecksarray, oder -1
    /// </returns>
    public int SucheDreieckFuerPkt(Point3D clPkt,
                                    int nIndexMin, int nIndexMax)
    {
      int lP1;
      int lP2;
      int lP3;
      CL_melbeVik_TRIANG clTriang = null;

      //
      // Suche
      //
      for (int k = nIndexMin; k < nIndexMax; k++)
      {
        // k is a position in the sort list, and the triangle index is read from its entry. k is
        // not range-checked here, so [nIndexMin, nIndexMax) must lie inside m_liSortList. If
        // nIndexMin >= nIndexMax, no triangle is tested.
        clTriang = m_clDreieck[m_clDreieck.m_liSortList[k].m_lTriang];

        if (clTriang.m_lIndPkt1 == -1)
        {
        }
        else
        {
          lP1 = clTriang.m_lIndPkt1;
          lP2 = clTriang.m_lIndPkt2;
          lP3 = clTriang.m_lIndPkt3;

          if (lP1 >= m_clPunkte.Count ||
              lP2 >= m_clPunkte.Count ||
              lP3 >= m_clPunkte.Count)
            return -1;

          // Returns the triangle index stored in the sort entry, not the position k.
          if (PunktInTriang(clPkt, lP1, lP2, lP3))
            return m_clDreieck.m_liSortList[k].m_lTriang;
        }
      }
      return -1;
    }

    /// <summary>
    /// Interpolation der Z-Koordinate zu einem Punkt innnerhalb eines Dreiecks.
    /// Das Dreieck/Triang in dem der Punkt liegt muß übergeben werden
    /// </summary>
        internal double InterpoliereDreieck(Point3D koord,
                                            CL_melbeVik_TRIANG clTriang)
        {
            // Nothing here checks that koord lies in the triangle. A point outside receives a
            // linear extrapolation, because some weights become negative.
            int m = clTriang.m_lIndPkt1;
            int n = clTriang.m_lIndPkt2;
            int o = clTriang.m_lIndPkt3;

            // The names are swapped: the y values hold X differences and the x values hold Y
            // differences. The swap is consistent throughout, so the ratios below are unaffected.
            double y1 = m_clPunkte[m].m_dKoord.X - koord.X;
            double y2 = m_clPunkte[n].m_dKoord.X - koord.X;
            double y3 = m_clPunkte[o].m_dKoord.X - koord.X;
            double x1 = m_clPunkte[m].m_dKoord.Y - koord.Y;
            double x2 = m_clPunkte[n].m_dKoord.Y - koord.Y;
            double x3 = m_clPunkte[o].m_dKoord.Y - koord.Y;
            double y12 = m_clPunkte[n].m_dKoord.X - m_clPunkte[m].m_dKoord.X;
            double y23 = m_clPunkte[o].m_dKoord.X - m_clPunkte[n].m_dKoord.X;
            double y31 = m_clPunkte[m].m_dKoord.X - m_clPunkte[o].m_dKoord.X;
            double x12 = m_clPunkte[n].m_dKoord.Y - m_clPunkte[m].m_dKoord.Y;
            double x23 = m_clPunkte[o].m_dKoord.Y - m_clPunkte[n].m_dKoord.Y;
            double x31 = m_clPunkte[m].m_dKoord.Y - m_clPunkte[o].m_dKoord.Y;

            // Each weight is the signed area of the sub-triangle formed by koord and the opposite
            // edge, divided by the signed area of the whole triangle. The three weights sum to 1.
            // Example: P1=(0,0,10), P2=(4,0,20), P3=(0,4,30) and koord=(1,1) give f1=8/16=0.5,
            // f2=4/16=0.25 and f3=4/16=0.25. Collinear corners give a zero denominator, and the
            // division then yields infinity or NaN.
            double f1 = (y2 * x23 - x2 * y23) / (y12 * x23 - x12 * y23);
            double f2 = (y3 * x31 - x3 * y31) / (y23 * x31 - x23 * y31);
            double f3 = (y1 * x12 - x1 * y12) / (y31 * x12 - x31 * y12);

            // In the example, 0.5·10 + 0.25·20 + 0.25·30 = 17.5, which matches the plane z = 10 +
            // 2.5X + 5Y at (1,1).
            double fz = f1 * m_clPunkte[m].m_dKoord.Z +
                        f2 * m_clPunkte[n].m_dKoord.Z +
                        f3 * m_clPunkte[o].m_dKoord.Z;

            return fz;
        }
        internal double InterpoliereDreieck(Point3D koord, int ind_triag)
        {
            // The index is used directly, so it must be a valid triangle position such as a search
            // result that is ≥ 0.
            return InterpoliereDreieck(koord, m_clDreieck[ind_triag]);
        }
    /// <summary>
    /// Interpolation der Attribut-Koordinate zu einem Punkt innnerhalb eines
    /// Dreiecks.
    /// Das Dreieck/Triang in dem der Punkt liegt muß übergeben werden
    /// </summary>
        internal double InterpoliereDreieckAttribut(Point3D koord, 
                                                    int ind_triag)
        {
            // Uses the same weights as InterpoliereDreieck but applies them to m_dAttribut instead
            // of Z.
            int m = m_clDreieck[ind_triag].m_lIndPkt1;
            int n = m_clDreieck[ind_triag].m_lIndPkt2;
            int o = m_clDreieck[ind_triag].m_lIndPkt3;

            double y1 = m_clPunkte[m].m_dKoord.X - koord.X;
            double y2 = m_clPunkte[n].m_dKoord.X - koord.X;
            double y3 = m_clPunkte[o].m_dKoord.X - koord.X;
            double x1 = m_clPunkte[m].m_dKoord.Y - koord.Y;
            double x2 = m_clPunkte[n].m_dKoord.Y - koord.Y;
            double x3 = m_clPunkte[o].m_dKoord.Y - koord.Y;
            double y12 = m_clPunkte[n].m_dKoord.X - m_clPunkte[m].m_dKoord.X;
            double y23 = m_clPunkte[o].m_dKoord.X - m_clPunkte[n].m_dKoord.X;
            double y31 = m_clPunkte[m].m_dKoord.X - m_clPunkte[o].m_dKoord.X;
            double x12 = m_clPunkte[n].m_dKoord.Y - m_clPunkte[m].m_dKoord.Y;
            double x23 = m_clPunkte[o].m_dKoord.Y - m_clPunkte[n].m_dKoord.Y;
            double x31 = m_clPunkte[m].m_dKoord.Y - m_clPunkte[o].m_dKoord.Y;

            double f1 = (y2 * x23 - x2 * y23) / (y12 * x23 - x12 * y23);
            double f2 = (y3 * x31 - x3 * y31) / (y23 * x31 - x23 * y31);
            double f3 = (y1 * x12 - x1 * y12) / (y31 * x12 - x31 * y12);

            double fz = f1 * m_clPunkte[m].m_dAttribut +
                        f2 * m_clPunkte[n].m_dAttribut +
                        f3 * m_clPunkte[o].m_dAttribut;

            return fz;
        }

    /// <summary>
    /// Interpolieren einer Höhe zu einem Punkt innerhalb eines
    /// DGM-Dreiecks. 
    /// </summary>
    public bool InterpolPktHoehe(Point3D clPkt, CL_melbeVik_TRIANG clTriang)
    {
      // Only null is checked, not containment. The result is written into the caller's clPkt.Z.
      if (clTriang != null)
      {
        clPkt.Z = InterpoliereDreieck(clPkt, clTriang);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Interpolieren einer Höhe zu einem Punkt innerhalb eines
    /// DGM-Dreiecks. 
    /// </summary>
    /// <param name="clPkt">
    /// der zu interpolierende Punkt
    /// </param>
    /// <param name="nIndTriang">
    /// Startindex für die Dreieckssuche
    /// nIndTriang = -1 kein Start
    /// </param>
    public bool InterpolPktHoehe(Point3D clPkt, ref int nIndTriang)
    {
      // -1 is replaced by IndexFirstTriang. Any other out-of-range value is mapped to 0 inside the
      // search.
      if (nIndTriang == -1)
        nIndTriang = m_clDreieck.IndexFirstTriang();

      // The start hint is overwritten with the result. After a miss the caller holds -1, which the
      // next call turns back into the first triangle. clPkt.Z is left unchanged on a miss.
      nIndTriang = SucheDreieckFuerPkt(clPkt, nIndTriang);

      if (nIndTriang >= 0)
      {
        clPkt.Z = InterpoliereDreieck(clPkt, nIndTriang);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Interpolieren einer Höhe zu einem Punkt innerhalb eines
    /// DGM-Dreiecks. 
    /// </summary>
    /// <param name="clPkt">
    /// der zu interpolierende Punkt
    /// </param>
    /// <param name="nIndTriang">
    /// Index des gefundenen Dreiecks
    /// </param>
    public bool InterpolPktHoehe_1(Point3D clPkt, ref int nIndTriang)
    {
      int nIndexMin,
          nIndexMax;

      // The sort list is built on first use from the current points. This method never rebuilds it
      // once it exists.
      if(m_clDreieck.m_liSortList == null)
        m_clDreieck.Create_SortList(m_clPunkte);

      // The incoming nIndTriang is ignored. It only receives the index found within the narrowed
      // interval.
      m_clDreieck.GetSearchInterval(clPkt, out nIndexMin, out nIndexMax);

      nIndTriang = SucheDreieckFuerPkt(clPkt, nIndexMin, nIndexMax);

      if (nIndTriang >= 0)
      {
        clPkt.Z = InterpoliereDreieck(clPkt, nIndTriang);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Interpolieren einer Attribut zu einem Punkt innerhalb eines
    /// DGM-Dreiecks. 
    /// </summary>
    /// <param name="clPkt">
    /// der zu interpolierende Punkt
    /// </param>
    /// <param name="nIndTriang">
    /// Startindex für die Dreieckssuche
    /// nIndTriang=-1 kein Start
    /// </param>
    /// <param name="dAtrribut">
    /// interpoliertes Attribut zum gegebenen Punkt
    /// </param>
    public bool InterpolPktAttribut(Point3D clPkt, 
                                      ref int nIndTriang,
                                      out double dAtrribut)
    {
      // Set first so that a miss returns 0 alongside false.
      dAtrribut = 0;

      if (nIndTriang == -1)
        nIndTriang = m_clDreieck.IndexFirstTriang();

      nIndTriang = SucheDreieckFuerPkt(clPkt, nIndTriang);

      if (nIndTriang >= 0)
      {
        dAtrribut = InterpoliereDreieckAttribut(clPkt, nIndTriang);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Prüft ob ein Koordinatenpunkt unterhalb einer virtuellen bzw.
    /// interpolierten Höhe eines DGM's liegt.
    /// </summary>
    /// <param name="clPkt">
    /// der zu interpolierende Punkt
    /// </param>
    /// <param name="dZ">
    /// zu interpolierende Höhe im Koordinatenpunkt
    /// </param>
    /// <returns>
    /// true == Koordiantenpunkt ist unterhalb des virtuellen DGM
    /// </returns>
    public bool PunktUnterhalbVomDGM( Point3D clPkt, out double dZ)
    {
      // Always starts at the first triangle, with no caller hint. Outside the surface, the result
      // is false with dZ 0, the same return value as a point above the surface.
      int ind = m_clDreieck.IndexFirstTriang();

      dZ = 0.0;

      ind = SucheDreieckFuerPkt(clPkt, ind);

      if (ind >= 0)
      {
        dZ = InterpoliereDreieck(clPkt, ind);
        return (clPkt.Z < dZ);
      }
      else
      {
        return false;
      }
    }

    public bool PunktUnterhalbVomOderAufDGM(Point3D clPkt, out double dZ)
    {
      int ind = m_clDreieck.IndexFirstTriang();

      dZ = 0.0;

      ind = SucheDreieckFuerPkt(clPkt, ind);

      if (ind >= 0)
      {
        dZ = InterpoliereDreieck(clPkt, ind);
        // Unlike PunktUnterhalbVomDGM, a point exactly at the interpolated height counts here.
        return (clPkt.Z <= dZ);
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Sucht im DGM den Datenpunkt, der den geringsten 2D-Abstand vom
    /// übergebenen Punkt hat.
    /// </summary>
    public bool GetNearestPoint(Point3D clPkt, Point3D clNearestKoord)
    {
      double d, min;

      // With no points the method returns false, and clNearestKoord keeps its old values.
      if (m_clPunkte.Count < 1)
        return false;

      // A linear scan over all points by plan distance only. Because the comparison uses a strict
      // <, a tie keeps the earlier point.
      min = clPkt.Distance2D(m_clPunkte[0].m_dKoord);
      clNearestKoord.Set(m_clPunkte[0].m_dKoord);

      for (int k = 1; k < m_clPunkte.Count; k++)
      {
        d = clPkt.Distance2D(m_clPunkte[k].m_dKoord);
        if (d < min)
        {
          min = d;
          clNearestKoord.Set(m_clPunkte[k].m_dKoord);
        }
      }
      return true;
    }

    ///<summary>
    /// Interpolieren oder Extrapolieren der Höhe zu einem Punkt innerhalb eines
    /// DGM-Dreiecks. 
    ///</summary>
    ///<param name="clPkt">der zu interpolierende Punkt </param>
    ///<param name="nIndTriang">
    /// * Startindex für die Dreieckssuche
    /// * nIndTriang=-1 kein Start
    /// </param>
    public bool IntExtrapolPktHoehe(Point3D clPkt, 
                                    ref int nIndTriang,
                                    int nMode)
    {
      // Receives the coordinates of the nearest data point when the extrapolation fallback is
      // used.
      Point3D nearestPoint = new Point3D();

      if (nIndTriang == -1)
        nIndTriang = m_clDreieck.IndexFirstTriang();

      nIndTriang = SucheDreieckFuerPkt(clPkt, nIndTriang);

      if (nIndTriang >= 0)
      {
        clPkt.Z = InterpoliereDreieck(clPkt, nIndTriang);
        return true;
      }
      else
      {
        // With nMode 1, a point outside every triangle takes the height of the nearest data point,
        // and true is returned while nIndTriang stays -1. Any other mode just returns false.
        if (nMode == 1)
        {
          if (GetNearestPoint(clPkt, nearestPoint) == true)
          {
            clPkt.Z = nearestPoint.Z;
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// 	bestimmt die Neigung in Richtung dRichtung im Punkte clPkt
    /// </summary>
    public double NeigungInRichtung(Point3D clPkt, double dRichtung,
                                    eAldenorUnitAngle eUnitAngles)
    {
      // NaN signals either that no triangle was found or that the triangle has a negative corner
      // index.
      double dNeigung = double.NaN;
      int nIndTriang = m_clDreieck.IndexFirstTriang();

      nIndTriang = SucheDreieckFuerPkt(clPkt, nIndTriang);

      if (nIndTriang >= 0)
      {
        Point3D clKoord1,
                clKoord2,
                clKoord3;

        int m = Dreiecke[nIndTriang].m_lIndPkt1;
        int n = Dreiecke[nIndTriang].m_lIndPkt2;
        int o = Dreiecke[nIndTriang].m_lIndPkt3;

        if (m >= 0 && n >= 0 && o >= 0)
        {
          clKoord1 = Punkte[m].Koordinaten;
          clKoord2 = Punkte[n].Koordinaten;
          clKoord3 = Punkte[o].Koordinaten;

          // The plane is built fresh from the three corners on each call. The stored m_clEbene of
          // the triangle is not used.
          Ebene cl_Ebene = new Ebene(clKoord1, clKoord2, clKoord3);

          dNeigung = cl_Ebene.NeigungInRichtung(clPkt, dRichtung, eUnitAngles);


        }
      }
      return dNeigung;
    }


    /// <summary>
    /// Methode zur Berechnung der Ebenenparameter zu einem Dreieck
    /// </summary>
    public bool EbenenParameterBerechnen()
    {
      int lPkt1,
          lPkt2,
          lPkt3;
      int k = 0;
      Point3D clKoord1,
              clKoord2,
              clKoord3;

      // Gives every triangle a plane object. Triangles with any negative corner index are marked
      // undefined, so IntLineDGM skips them. The method always returns true.
      while (k < Dreiecke.Count)
      {
        lPkt1 = Dreiecke[k].m_lIndPkt1;
        lPkt2 = Dreiecke[k].m_lIndPkt2;
        lPkt3 = Dreiecke[k].m_lIndPkt3;

        if (Dreiecke[k].m_clEbene == null)
          Dreiecke[k].m_clEbene = new CL_melbeVik_PAREBENE();

        if (lPkt1 >= 0 && lPkt2 >= 0 && lPkt3 >= 0)
        {
          clKoord1 = Punkte[lPkt1].Koordinaten;
          clKoord2 = Punkte[lPkt2].Koordinaten;
          clKoord3 = Punkte[lPkt3].Koordinaten;
          Dreiecke[k].m_clEbene.Ebene3P(clKoord1, clKoord2, clKoord3);
        }
        else
          Dreiecke[k].m_clEbene.m_bDefined = false;

        k++;
      }
      return true;
    }

    /// <summary>
    /// Methode zur Berechnung der Schnittpunkte zu einer Ebene
    /// </summary>
    public bool IntLineDGM(Point3D point1,
                            Point3D point2,
                            Point3D point3,
                            bool bContinue)
    {
      int nIndPkt1,
          nIndPkt2,
          nIndPkt3;
      // bFirstRun stays true until this call records its first hit in point3.
      bool bFirstRun;
      double dDist, dDistMin = double.MaxValue;
      Point3D clPkt = new Point3D();

      // With bContinue, point3 already holds an earlier hit. Its distance from point1 becomes the
      // value to beat, so point3 is replaced only by a strictly closer hit.
      if (bContinue)
      {
        bFirstRun = false;
        dDistMin = point1.Distance3D(point3);
      }
      else
        bFirstRun = true;

      int k = 0;
      // Every triangle is tested, so the cost grows linearly with the triangle count. Triangles
      // without a plane, or with an undefined plane, are skipped.
      while (k < m_clDreieck.Count)
      {
        //---------
        if (m_clDreieck[k].m_clEbene == null)
        {
          k++;
          continue;
        }

        if (!m_clDreieck[k].m_clEbene.m_bDefined)
        {
          k++;
          continue;
        }
        //---------

        if (m_clDreieck[k].m_clEbene.CutLine(point1, point2, clPkt))
        {
          nIndPkt1 = m_clDreieck[k].m_lIndPkt1;
          nIndPkt2 = m_clDreieck[k].m_lIndPkt2;
          nIndPkt3 = m_clDreieck[k].m_lIndPkt3;

          // The plane hit counts only if it lies inside the triangle itself, because the plane
          // extends beyond the triangle edges.
          if (PunktInTriang(clPkt, nIndPkt1, nIndPkt2, nIndPkt3))
          {
            // The distance is measured in 3D from point1. Among all valid hits, the nearest one is
            // kept.
            dDist = point1.Distance3D(clPkt);

            if (bFirstRun)
            {
              point3.Set(clPkt);
              dDistMin = dDist;
              bFirstRun = false;
            }
            else
            {
              if (dDist < dDistMin)
              {
                point3.Set(clPkt);
                dDistMin = dDist;
              }
            }
          }
        }
        k++;
      }

      // Returns false only when no hit was found and bContinue was false. With bContinue true the
      // result is true even without a new hit, so the earlier point3 remains valid.
      if (bFirstRun)
        return false;

      return true;
    }


    /// <summary>
    /// Internal method.
    /// </summary>
    private bool iGet_IntersectionPoint(Point3D clPoint1,
                                          Point3D clPoint2,
                                          double dWklRad,
                                          out Point3D clPoint3)
    {
      bool bSuccess = false;
      // Dividing by Rho gives the radians that Sin and Cos need. X takes Sin and Y takes Cos, so
      // the angle is measured from the Y axis.
      double dRichtung = clPoint1.Richtungswinkel(clPoint2) / aldenorGeo.Rho;
      double dR = R_max - R_min;
      double dH = H_max - H_min;
      double dZ = Z_max - Z_min;
      // Five times the diagonal of the R/H/Z extent, so the probe end lies far beyond the surface.
      // Example: spans 100, 200 and 20 give √50400 ≈ 224.5 and dLen ≈ 1122.5.
      double dLen = Math.Sqrt(dR * dR + dH * dH + dZ * dZ) * 5;
      Point3D clPoint4 = new Point3D();

      clPoint3 = new Point3D();


      clPoint4.X = clPoint1.X + dLen * Math.Sin(dRichtung);
      clPoint4.Y = clPoint1.Y + dLen * Math.Cos(dRichtung);
      // The first probe rises by the tangent of the angle over dLen.
      clPoint4.Z = clPoint1.Z + dLen * Math.Tan(dWklRad);

      bSuccess = IntLineDGM(clPoint1, clPoint4, clPoint3, false);


      // The second probe uses the mirrored slope. Passing bSuccess as bContinue means clPoint3
      // ends as the nearer hit of the two probes.
      clPoint4.Z = clPoint1.Z - dLen * Math.Tan(dWklRad);

      bSuccess = IntLineDGM(clPoint1, clPoint4, clPoint3, bSuccess);

      return bSuccess;
    }

    /// <summary>
    /// Bestimmung des Schnittpunktes zwischen einer Geraden und dem DGM.
    /// Es wird der Schnittpunkt mit dem geringsten Abstand zum 1. Punkt zurückgegeben.
    /// </summary>
    /// <param name="clPoint1">1. Punkt auf der Geraden</param>
    /// <param name="clPoint2">2. Punkt auf der Geraden</param>
    /// <param name="clPoint3">Der gefundene Schnittpunkt</param>
    /// <returns>true=ein Punkt wurde gefunden; false=kein Schnittpunkt gefunden.</returns>
    public bool Get_IntersectionPoint(Point3D clPoint1,
                                        Point3D clPoint2,
                                        double dWkl,
                                        out Point3D clPoint3)
    {
      // The angle is converted with Rho before it is passed on, as for the direction angle.
      double dWklZ = dWkl / aldenorGeo.Rho;

      return iGet_IntersectionPoint( clPoint1, clPoint2, dWklZ, out clPoint3);
    }
    public bool Get_IntersectionPoint(Point3D clPoint1,
                                        Point3D clPoint2,
                                        out Point3D clPoint3)
    {
      // The slope angle is the height difference over the plan distance. Points at the same X and
      // Y give a division by zero. clPoint2 only fixes the direction and slope, and the mirrored
      // slope is probed as well.
      double dWklZ = Math.Atan((clPoint2.Z - clPoint1.Z) / clPoint1.Distance2D(clPoint2));

      return iGet_IntersectionPoint(clPoint1, clPoint2, dWklZ, out clPoint3);
    }

    /// <summary>
    /// Methode dient zur Ermittlung des Fließverhaltens für die 
    /// Fließbewegung auf der Wasseroberfläche
    /// </summary>
    public int FliessrichtungPkt(Point3D clKoord,
                                    Point3D clKoordNeu,
                                    ref CL_melbeVik_TRIANG clAktTriang,
                                    ref int npIndP1,
                                    ref int npIndP2)
    {
      // rc receives the status from intersect_ls_where; it is not the value this method returns.
      // The method returns 0 for no move, 1 for a move into a neighbour triangle or to another
      // vertex, and 2 for a slide along the current edge to a lower corner.
      int rc = 0;
      bool bEinfallen;                          //-- Flächeneinfallen
      int ind,
          lP1, lP2, lP3,
          li,
          npStart;
      int npKante1 = -1,
          npKante2 = -1;
      bool bIdent1, bIdent2, bIdentk;
      double dRichtKanteLot = 0,
             dRichtKanteMin = 0,
             dDifRichtung = 0,
             dRichtKante = 0,
             dRichtLot = 0;
      double dDiffAKante;
      Point3D clKoordAkt = new Point3D();
      LINE_2D line11 = new LINE_2D(),
              line21 = new LINE_2D();
      Point3D clpKant = new Point3D();
      CL_melbeVik_TRIANG clTriangWeiter = null;
      CL_melbeVik_TRIANG clTriangAlt = clAktTriang;


      // Equal indices mean the flow point sits on data point npIndP1. Otherwise it lies on edge
      // npIndP1–npIndP2 of clAktTriang. If both indices are -1, the edge branch runs with none of
      // its edge flags set.
      if (npIndP1 == npIndP2 && npIndP1 >= 0)
      {
        npStart = npIndP1;
        li = -1;
        dDiffAKante = 0.0;

        // Every triangle is scanned, and those that do not contain the current vertex are skipped.
        for (ind = 0; ind < m_clDreieck.Count; ind++)
        {
          if (m_clDreieck[ind].m_lIndPkt1 == -1)
            continue;

          if ((m_clDreieck[ind].m_lIndPkt1 != npIndP1) &&
              (m_clDreieck[ind].m_lIndPkt2 != npIndP1) &&
              (m_clDreieck[ind].m_lIndPkt3 != npIndP1))
            continue;

          if (TriangIdentZ(ind))
            continue;

          // Rotates the corners so that lP1 is the current vertex while the cyclic order is kept.
          // Example: triangle (7, 3, 9) at vertex 3 gives lP1=3, lP2=9, lP3=7.
          if (m_clDreieck[ind].m_lIndPkt1 == npIndP1)
          {
            lP1 = m_clDreieck[ind].m_lIndPkt1;
            lP2 = m_clDreieck[ind].m_lIndPkt2;
            lP3 = m_clDreieck[ind].m_lIndPkt3;
          }
          else if (m_clDreieck[ind].m_lIndPkt2 == npIndP1)
          {
            lP1 = m_clDreieck[ind].m_lIndPkt2;
            lP2 = m_clDreieck[ind].m_lIndPkt3;
            lP3 = m_clDreieck[ind].m_lIndPkt1;
          }
          else
          {
            lP1 = m_clDreieck[ind].m_lIndPkt3;
            lP2 = m_clDreieck[ind].m_lIndPkt1;
            lP3 = m_clDreieck[ind].m_lIndPkt2;
          }

          // A face is considered for descent only if at least one of the other corners lies lower
          // than the vertex.
          if (m_clPunkte[lP2].Koordinaten.Z < m_clPunkte[lP1].Koordinaten.Z ||
              m_clPunkte[lP3].Koordinaten.Z < m_clPunkte[lP1].Koordinaten.Z)
          {
            bEinfallen = m_clPunkte.Einfallen(lP1, lP2, lP3, true, ref dRichtKanteLot, ref dRichtKante, 
                                                                  ref dRichtLot);

            if (bEinfallen)
            {
              // Turns the edge direction around and wraps it below 400. Example: 120 becomes 380,
              // and 50 becomes 450 and then 50.
              dRichtKante = 500.0 - dRichtKante;
              if (dRichtKante >= 400.0)
                dRichtKante -= 400.0;

              // Builds a 100-unit ray from clKoord in that direction, which is then intersected
              // with the opposite edge lP2–lP3.
              clKoordAkt.X = clKoord.X + 100.0 * Math.Sin(dRichtKante / aldenorGeo.Rho);
              clKoordAkt.Y = clKoord.Y + 100.0 * Math.Cos(dRichtKante / aldenorGeo.Rho);

              line11.p1.Set(clKoord);
              line11.p2.Set(clKoordAkt);

              line21.p1.Set(m_clPunkte[lP2].Koordinaten);
              line21.p2.Set(m_clPunkte[lP3].Koordinaten);

              if (CLgtcTG.intersect_ls_where(line11, line21, clKoordAkt, ref rc))
              {
                // Only status 0 or 6 from intersect_ls_where is accepted as a valid crossing.
                if (rc == 0 || rc == 6)
                {
                  // Keeps the face with the largest dRichtLot. The running maximum starts at 0, so
                  // values ≤ 0 never win. clKoordNeu ends holding the crossing of the best face.
                  if (dRichtLot > dDiffAKante)
                  {
                    li = ind;
                    dDiffAKante = dRichtLot;

                    clKoordNeu.X = clKoordAkt.X;
                    clKoordNeu.Y = clKoordAkt.Y;
                    clAktTriang = m_clDreieck[ind];
                    InterpolPktHoehe(clKoordNeu, clAktTriang);

                    // Finds the neighbour across edge lP2–lP3. Without a neighbour, the face
                    // itself is kept.
                    clTriangWeiter = m_clPunkte.Dreieck2(clAktTriang, lP2, lP3);

                    if (clTriangWeiter == null)
                      clTriangWeiter = m_clDreieck[ind];

                    npKante1 = lP2;
                    npKante2 = lP3;

                    // Skips the edge comparison below for a face that has just become the best
                    // candidate.
                    continue;
                  }
                }
              }
            }
          }

          //----
          int npiHigh = -1;
          double dWkl2 = 0,
                 dWkl3 = 0,
                 dLenTan;

          // For each edge that falls away from the vertex, computes Atan(drop / plan length)
          // scaled by Rho. Example: a drop of 3 over a length of 4 gives Atan(0.75)·Rho.
          dDifRichtung = 0;
          if (m_clPunkte[lP2].Koordinaten.Z < m_clPunkte[lP1].Koordinaten.Z)
          {
            dLenTan = m_clPunkte[lP1].Koordinaten.Z - m_clPunkte[lP2].Koordinaten.Z;
            dRichtKanteMin = CLgtcTG.distance(m_clPunkte[lP1].Koordinaten, m_clPunkte[lP2].Koordinaten);
            dWkl2 = Math.Atan(Math.Abs(dLenTan) / dRichtKanteMin) * aldenorGeo.Rho;
          }
          if (m_clPunkte[lP3].Koordinaten.Z < m_clPunkte[lP1].Koordinaten.Z)
          {
            dLenTan = m_clPunkte[lP1].Koordinaten.Z - m_clPunkte[lP3].Koordinaten.Z;
            dRichtKanteMin = CLgtcTG.distance(m_clPunkte[lP1].Koordinaten, m_clPunkte[lP3].Koordinaten);
            dWkl3 = Math.Atan(Math.Abs(dLenTan) / dRichtKanteMin) * aldenorGeo.Rho;
          }

          npiHigh = lP2;
          dDifRichtung = dWkl2;
          if (dWkl3 > dWkl2)
          {
            npiHigh = lP3;
            dDifRichtung = dWkl3;
          }

          // Edge candidates and face candidates share the running maximum dDiffAKante. A steeper
          // edge resets li to -1, so the move to that edge's vertex wins over earlier faces.
          if (dDifRichtung > dDiffAKante)
          {
            npStart = npiHigh;
            dDiffAKante = dDifRichtung;
            li = -1;
          }
        }

        // A face won, so the point moves onto edge lP2–lP3, and the triangle becomes the neighbour
        // across it. If that is missing, the triangle at entry is used.
        if (li >= 0)
        {
          clAktTriang = clTriangWeiter;

          if (clAktTriang == null)
            clAktTriang = clTriangAlt;

          npIndP1 = npKante1;
          npIndP2 = npKante2;

          return 1;
        }
        else
        {
          // An edge won, so the point jumps to the lower vertex and both indices name that vertex.
          // If npStart is still the current vertex, nothing descends, and the method falls through
          // to return 0 with clKoordNeu unchanged.
          if (npStart != npIndP1)
          {
            clKoordNeu.Set(m_clPunkte[npStart].Koordinaten);
            npIndP1 = npStart;
            npIndP2 = npStart;
            return 1;
          }
        }
      }
      else
      {
        //
        // wird der Punkt im Kantenvorlauf verlassen?
        //
        lP1 = clAktTriang.m_lIndPkt1;
        // The three flags record which edge of clAktTriang the point already lies on, in either
        // orientation.
        lP2 = clAktTriang.m_lIndPkt2;
        lP3 = clAktTriang.m_lIndPkt3;

        bIdent1 = npIndP1 == lP1 && npIndP2 == lP2 ||
                  npIndP1 == lP2 && npIndP2 == lP1;
        bIdent2 = npIndP1 == lP1 && npIndP2 == lP3 ||
                  npIndP1 == lP3 && npIndP2 == lP1;
        bIdentk = npIndP1 == lP2 && npIndP2 == lP3 ||
                  npIndP1 == lP3 && npIndP2 == lP2;

        if (TriangIdentZ(clAktTriang))
          return 0;

        bEinfallen = m_clPunkte.Einfallen(lP1, lP2,
                                    lP3, true, ref dRichtKanteLot, ref dRichtKante, 
                                      ref dRichtLot);

        if (bEinfallen)
        {
          dRichtKante = 500.0 - dRichtKante;
          if (dRichtKante >= 400.0)
            dRichtKante -= 400.0;

          clKoordAkt.X = clKoord.X + 100.0 * Math.Sin(dRichtKante / aldenorGeo.Rho);
          clKoordAkt.Y = clKoord.Y + 100.0 * Math.Cos(dRichtKante / aldenorGeo.Rho);

          // A zero dRichtLot stops the flow with 0.
          if (dRichtLot == 0.0)
            return 0;

          line11.p1.Set(clKoord);
          line11.p2.Set(clKoordAkt);

          // The edges are tried in the order lP1–lP2, lP1–lP3, lP2–lP3. The edge the point sits on
          // is skipped, so the flow cannot leave through the edge it entered by.
          if (bIdent1 == false)
          {
            line21.p1.Set(m_clPunkte[lP1].Koordinaten);
            line21.p2.Set(m_clPunkte[lP2].Koordinaten);

            if (CLgtcTG.intersect_ls_where(line11, line21, clpKant, ref rc))
            {
              if (rc == 0 || rc == 6)
              {
                dRichtKanteMin = aldenorGeo.Richtungswinkel(clpKant.X - clKoord.X, clpKant.Y - clKoord.Y);

                // The crossing is accepted only if its direction from clKoord agrees with the flow
                // direction within 0.5. This rejects crossings behind the point.
                if (aldenorGeo.MinAbsDiffWinkel(dRichtKanteMin, dRichtKante) < 0.5)
                {
                  clKoordNeu.X = clpKant.X;
                  clKoordNeu.Y = clpKant.Y;
                  InterpolPktHoehe(clKoordNeu, clAktTriang);
                  // Steps into the neighbour across the crossed edge. If there is none, the
                  // triangle held at entry is used.
                  clAktTriang = m_clPunkte.Dreieck2(clAktTriang, lP1, lP2);

                  if (clAktTriang == null)
                    clAktTriang = clTriangAlt;

                  npIndP1 = lP1;
                  npIndP2 = lP2;

                  return 1;
                }
              }
            }
          }

          if (bIdent2 == false)
          {
            line21.p1.Set(m_clPunkte[lP1].Koordinaten);
            line21.p2.Set(m_clPunkte[lP3].Koordinaten);

            if (CLgtcTG.intersect_ls_where(line11, line21, clpKant, ref rc))
            {
              if (rc == 0 || rc == 6)
              {
                dRichtKanteMin=aldenorGeo.Richtungswinkel(clpKant.X-clKoord.X,
                                                      clpKant.Y-clKoord.Y);

                if (aldenorGeo.MinAbsDiffWinkel(dRichtKanteMin,dRichtKante) < 0.5)
                {
                  {
                    clKoordNeu.X = clpKant.X;
                    clKoordNeu.Y = clpKant.Y;
                    InterpolPktHoehe(clKoordNeu, clAktTriang);

                    clAktTriang = m_clPunkte.Dreieck2(clAktTriang, lP1, lP3);
                    if (clAktTriang == null)
                      clAktTriang = clTriangAlt;
                    npIndP1 = lP1;
                    npIndP2 = lP3;

                    return 1;
                  }
                }
              }
            }
          }
          if (bIdentk == false)
          {
            line21.p1.Set(m_clPunkte[lP2].Koordinaten);
            line21.p2.Set(m_clPunkte[lP3].Koordinaten);

            if (CLgtcTG.intersect_ls_where(line11, line21, clpKant, ref rc))
            {
              if (rc == 0 || rc == 6)
              {
                dRichtKanteMin = aldenorGeo.Richtungswinkel(clpKant.X - clKoord.X,
                                                        clpKant.Y - clKoord.Y);

                if (aldenorGeo.MinAbsDiffWinkel(dRichtKanteMin, dRichtKante) < 0.5)
                {
                  {
                    clKoordNeu.X = clpKant.X;
                    clKoordNeu.Y = clpKant.Y;
                    InterpolPktHoehe(clKoordNeu, clAktTriang);

                    clAktTriang = m_clPunkte.Dreieck2(clAktTriang, lP2, lP3);
                    if (clAktTriang == null)
                      clAktTriang = clTriangAlt;


                    npIndP1 = lP2;
                    npIndP2 = lP3;

                    return 1;
                  }
                }
              }
            }
          }
        }

        // Used when no face exit applies. The point slides along its edge to a corner lower than
        // clKoord. The first corner checked that is lower wins, not necessarily the lowest one.
        if (bIdent1)
        {
          if (m_clPunkte[lP1].Koordinaten.Z < clKoord.Z)
          {
            clKoordNeu.Set(m_clPunkte[lP1].Koordinaten);
            npIndP1 = lP1;
            npIndP2 = lP1;
            return 2;
          }
          if (m_clPunkte[lP2].Koordinaten.Z < clKoord.Z)
          {
            clKoordNeu.Set(m_clPunkte[lP2].Koordinaten);
            npIndP1 = lP2;
            npIndP2 = lP2;
            return 2;
          }
        }

        if (bIdent2)
        {
          if (m_clPunkte[lP1].Koordinaten.Z < clKoord.Z)
          {
            clKoordNeu.Set(m_clPunkte[lP1].Koordinaten);
            npIndP1 = lP1;
            npIndP2 = lP1;
            return 2;
          }
          if (m_clPunkte[lP3].Koordinaten.Z < clKoord.Z)

          {
            clKoordNeu.Set(m_clPunkte[lP3].Koordinaten);
            npIndP1 = lP3;
            npIndP2 = lP3;
            return 2;
          }
        }

        if (bIdentk)
        {
          if (m_clPunkte[lP2].Koordinaten.Z < clKoord.Z)
          {
            clKoordNeu.Set(m_clPunkte[lP2].Koordinaten);
            npIndP1 = lP2;
            npIndP2 = lP2;
            return 2;
          }
          if (m_clPunkte[lP3].Koordinaten.Z < clKoord.Z)
          {
            clKoordNeu.Set(m_clPunkte[lP3].Koordinaten);
            npIndP1 = lP3;
            npIndP2 = lP3;
            return 2;
          }
        }
      }

      // No downhill move was found.
      return 0;
    }


    /// <summary>
    /// kommt der eigentlichen Berechnung der neuen 
    /// Fließordinaten vor
    /// </summary>
    /// <param name="lAktPunkt"> der Ausgangspunkt</param>
    /// <param name="lAktKante">Kante vom Ausgangspunkt</param>
    /// <param name="clKoord">die Koordinate des Ausgangspunktes</param>
    public CL_melbeVik_TRIANG InWelcheRichtung(int lAktPunkt, 
                                             int lAktKante,
                                             Point3D clKoord)
    {
      int rc1, rc2;
      CL_melbeVik_TRIANG clTriang1, clTriang2;
      int npiP1, npiP2;
      double dDist1, dDist2;
      Point3D clKoord1 = new Point3D(),
              clKoord2 = new Point3D();

      //
      // Kante am Außenrand vom Gemeindenetz?
      // Ist der Punkt am äußersten Rand im Netz 
      // dann ziehe Richtung Punkt2
      //

      if (m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag2 == null)
        return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag1;


      //
      // Kante liegt zwischen beiden Gemeindegrenzen.
      // Bestimme Position wo der Ball fallen wird.
      // Berechne neuen Punkt.
      //

      //
      // Dreieck links von der Kante 
      //
      clTriang1 = m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag1;

      //
      // Dreieck rechts von der Kante 
      //
      clTriang2 = m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag2;

      // The indices are reset before each call because FliessrichtungPkt rewrites them. Each side
      // writes its own result point, clKoord1 or clKoord2.
      npiP1 = lAktPunkt;
      npiP2 = m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_lIndPkt2;
      rc1 = FliessrichtungPkt(clKoord, clKoord1,
                              ref clTriang1,
                              ref npiP1, ref npiP2);
      npiP1 = lAktPunkt;
      npiP2 = m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_lIndPkt2;
      rc2 = FliessrichtungPkt(clKoord, clKoord2,
                        ref clTriang2,
                        ref npiP1, ref npiP2);

      // Neither side can move, so there is no flow direction.
      if (rc1 == 0 && rc2 == 0)
      {
        return null;
      }

      // A side counts as not moving if its result point equals clKoord in 3D or its code is 0. The
      // other side's triangle is then returned if that side moves.
      if (clKoord.IDENT_3D(clKoord1) || rc1 == 0)
      {
        if (rc2 == 0)
        {
          //
          // Weitergabe der Richtung auf das Dreieck,
          // dessen Fließlinie nicht das Dreieck verläßt
          //
          return null;
        }
        else
        {
          //
          // Kante liegt im Dreieck clTriang1
          //
          return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag2;
        }
      }
      else if (clKoord.IDENT_3D(clKoord2) || rc2 == 0)
      {
        if (rc1 == 0)
        {
          //
          // Weitergabe der Richtung auf das Dreieck,
          // dessen Fließlinie nicht das Dreieck verläßt
          //
          return null;
        }
        else
        {
          //
          // Kante liegt im Dreieck clTriang1
          //
          return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag1;
        }
      }


      // A side that crosses its face (code 1) is preferred over one that only slides to a vertex
      // (code 2).
      if (rc1 == 1 && rc2 == 2)
        return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag1;
      else if (rc1 == 2 && rc2 == 1)
        return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag2;
      else
      {
        dDist1 = CLgtcTG.distance(clKoord, clKoord1);
        dDist2 = CLgtcTG.distance(clKoord, clKoord2);
        // Otherwise the steeper side wins, measured as drop divided by distance, and a tie goes to
        // triangle 1. Example: a drop of 2 over 4 (0.5) beats a drop of 3 over 10 (0.3), so
        // triangle 1 is returned.
        if (((clKoord.Z - clKoord1.Z) / dDist1) >= ((clKoord.Z - clKoord2.Z) / dDist2))
          return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag1;
        else
          return m_clPunkte[lAktPunkt].m_clKanten[lAktKante].m_clTriag2;
      }
    }


    /// <summary>
    /// vPktIndex maps a point index of this net to its index in the sub-net. A negative entry means
    /// that point has not been copied yet, so entries must start negative.
    /// </summary>
    private CL_melbeVik_Punkt AddPointToSubNet(CL_melbeVik clSubNetDgm, 
                                              CL_melbeVik_Punkt clCurrentPnt,
                                              int nCurrentIndex, int[] vPktIndex)
    {
      if (vPktIndex[nCurrentIndex] >= 0)
      {
        // A point already copied is returned as the existing object, so no point is added twice.
        return clSubNetDgm.m_clPunkte[vPktIndex[nCurrentIndex]];
      }
      else
      {
        CL_melbeVik_Punkt clNewPnt = new CL_melbeVik_Punkt();

        clNewPnt.m_lID = clCurrentPnt.m_lID;
        clNewPnt.m_csPunktNr = clCurrentPnt.PunktNr;
        // The coordinates get their own Point3D. The copy starts with an empty edge list and reset
        // identity, distance and ignore fields.
        clNewPnt.m_dKoord = new Point3D(clCurrentPnt.m_dKoord);
        clNewPnt.m_dAttribut = clCurrentPnt.m_dAttribut;
        clNewPnt.m_bBeruecksichtigen = clCurrentPnt.m_bBeruecksichtigen;
        clNewPnt.m_lIndexIdent = -1;
        clNewPnt.m_dAbstand = 0.0;
        clNewPnt.m_clKanten = new CL_melbeVik_Kanten();
        clNewPnt.m_bTempIgnore = false;

        clSubNetDgm.m_clPunkte.Add( clNewPnt);

        // Records the new sub-net index so later calls for this point reuse the copy.
        vPktIndex[nCurrentIndex] = clSubNetDgm.m_clPunkte.Count - 1;

        return clNewPnt;
      }
    } // endprocedure; AddPointToSubNet
  }
}
