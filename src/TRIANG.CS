using System;
using System.Collections;
using System.Collections.Generic;

using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
  {
  public class CL_melbeVik_TRIANG
    {
    #region Attribut(e)
    public int m_lIndPkt1;
    public int m_lIndPkt2;
    public int m_lIndPkt3;
    public int m_lFlag;
    public double dDistMin;
    public double dDistMax;
    public CL_melbeVik_PAREBENE m_clEbene;
    #endregion

    #region Konstruktor

    public CL_melbeVik_TRIANG()
      {
      m_lIndPkt1 = -1;
      m_lIndPkt2 = -1;
      m_lIndPkt3 = -1;
      m_lFlag = 0;
      dDistMin = 0.0;
      dDistMax = 0.0;
      m_clEbene = null;
      }

    public CL_melbeVik_TRIANG(int lIndPkt1, int lIndPkt2, int lIndPkt3)
      {
      m_lIndPkt1 = lIndPkt1;
      m_lIndPkt2 = lIndPkt2;
      m_lIndPkt3 = lIndPkt3;
      m_lFlag = 0;
      dDistMin = 0.0;
      dDistMax = 0.0;
      m_clEbene = null;
      }
    

    #endregion

    #region Methoden

    #region Public

    /// <summary>
    /// Clone() - 
    /// </summary>
    /// <returns></returns>
    public CL_melbeVik_TRIANG Clone()
      {
      CL_melbeVik_TRIANG clone = new CL_melbeVik_TRIANG();
      clone.m_lIndPkt1 = this.m_lIndPkt1;
      clone.m_lIndPkt2 = this.m_lIndPkt2;
      clone.m_lIndPkt3 = this.m_lIndPkt3;
      clone.m_lFlag = this.m_lFlag;
      clone.dDistMin = this.dDistMin;
      clone.dDistMax = this.dDistMax;
      if (this.m_clEbene != null)
        clone.m_clEbene = this.m_clEbene.Clone();

      return clone;
      }

    /// <summary>
    /// Index3() -
    /// ermitteln des 3. Index eines Dreiecks bei Vorgabe der beiden anderen
    /// </summary>
    /// <param name="nInd1">Index Punkt1</param>
    /// <param name="nInd2">Index Punkt2</param>
    /// <returns>3. Index</returns>
    public int Index3(int nInd1, int nInd2)

      {
      int nInd3 = m_lIndPkt1;
      if (nInd3 == nInd1 || nInd3 == nInd2)
        {
        nInd3 = m_lIndPkt2;
        if (nInd3 == nInd1 || nInd3 == nInd2)
          nInd3 = m_lIndPkt3;
        }
      return nInd3;
      }


    public int Index3EX(int nInd1, int nInd2)

      {
      if ((m_lIndPkt1 == nInd1 && m_lIndPkt2 == nInd2) || 
        (m_lIndPkt1 == nInd2 && m_lIndPkt2 == nInd1))
        return m_lIndPkt3;

      if ((m_lIndPkt2 == nInd1 && m_lIndPkt3 == nInd2) ||
        (m_lIndPkt2 == nInd2 && m_lIndPkt3 == nInd1))
        return m_lIndPkt1;

      if ((m_lIndPkt1 == nInd1 && m_lIndPkt3 == nInd2) ||
        (m_lIndPkt1 == nInd2 && m_lIndPkt3 == nInd1))
        return m_lIndPkt2;

      return -1;
      }


    /// <summary>
    /// Equals()
    /// stellt fest, ob das vorgegebene Dreieck zu diesem aktuellen Dreieck, unabhängig
    /// von der Reihenfolge der Dreieckseckpunkte, identisch ist 
    /// </summary>
    /// <param name="clTriang2">vorgegebenes Dreieck</param>
    /// <returns>true, bei Identität</returns>
    public bool Equals(CL_melbeVik_TRIANG clTriang2)
      {
      int ind3 = clTriang2.Index3EX(m_lIndPkt1, m_lIndPkt2);
      return ind3 == m_lIndPkt3;
      }

    /// <summary>
    /// CheckCounterClock() - tauscht die ersten beiden Eckpunkte, falls das Dreieck im Uhrzeigersinn orientiert ist
    /// </summary>
    /// <param name="clPunkte"></param>
    internal void CheckCounterClock(CL_melbeVik_Punkte clPunkte)
      {
      int ind1 = m_lIndPkt1;
      int ind2 = m_lIndPkt2;
      int ind3 = m_lIndPkt3;
      if (clPunkte.SIDE(ind1, ind2, ind3) < 0.0)
        {
        m_lIndPkt1 = ind2;
        m_lIndPkt2 = ind1;
        }
      }

    /// <summary>
    /// DistMinMax() - ermittelt den Abstand des inneren Dreieckspunktes vom Punkt mit der kleinsten Koordinaten
    /// innerhalb CL_melbeVik_TRIANGS wird nach diesem Wert sortiert, damit ist der Breitensuchalgorithmus möglich,
    /// wie auch evtl. bei der Punktinterpolation
    /// </summary>
    /// <param name="clPunkte"></param>
    internal void DistMinMax(CL_melbeVik_Punkte clPunkte)
      {
      if (this.m_lIndPkt1 < 0)
        {
        dDistMin = double.MaxValue;
        dDistMax = double.MaxValue;
        return;
        }
      try
        {
        double dx, dy, ds;
          dx = clPunkte.m_dXmin - clPunkte[m_lIndPkt1].m_dKoord.X;
          dy = clPunkte.m_dYmin - clPunkte[m_lIndPkt1].m_dKoord.Y;
          dDistMin = dDistMax = Math.Sqrt(dx * dx + dy * dy);

          dx = clPunkte.m_dXmin - clPunkte[m_lIndPkt2].m_dKoord.X;
          dy = clPunkte.m_dYmin - clPunkte[m_lIndPkt2].m_dKoord.Y;
          ds = Math.Sqrt(dx * dx + dy * dy);
          dDistMin = Math.Min(dDistMin, ds);
          dDistMax = Math.Max(dDistMax, ds);

          dx = clPunkte.m_dXmin - clPunkte[m_lIndPkt3].m_dKoord.X;
          dy = clPunkte.m_dYmin - clPunkte[m_lIndPkt3].m_dKoord.Y;
          ds = Math.Sqrt(dx * dx + dy * dy);
          dDistMin = Math.Min(dDistMin, ds);
          dDistMax = Math.Max(dDistMax, ds);
          }
        catch (Exception)
          {
          }

      }
    #endregion


    #region Oberflächen-Berechnungen


    /// <summary>
    /// Flaechen - berechnet Grund- und Oberfläche
    /// </summary>
    /// <param name="clPkt1"></param>
    /// <param name="clPkt2"></param>
    /// <param name="clPkt3"></param>
    /// <param name="dGrundFlaeche"></param>
    /// <param name="dOberFlaeche"></param>
    public static void Flaechen(Point3D clPkt1, Point3D clPkt2, Point3D clPkt3, out double dGrundFlaeche, out double dOberFlaeche)
      {
      dGrundFlaeche = 0.0;
      dOberFlaeche = 0.0;

      double dGFx = clPkt1.X * (clPkt2.Y - clPkt3.Y) + clPkt2.X * (clPkt3.Y - clPkt1.Y) + clPkt3.X * (clPkt1.Y - clPkt2.Y);
      dGFx = Math.Abs(dGFx) * 0.5; // 1/2 Paralleltrapez
      double dGFy = clPkt1.Y * (clPkt2.Z - clPkt3.Z) + clPkt2.Y * (clPkt3.Z - clPkt1.Z) + clPkt3.Y * (clPkt1.Z - clPkt2.Z);
      dGFy = Math.Abs(dGFy) * 0.5; // 1/2 Paralleltrapez
      double dGFz = clPkt1.Z * (clPkt2.X - clPkt3.X) + clPkt2.Z * (clPkt3.X - clPkt1.X) + clPkt3.Z * (clPkt1.X - clPkt2.X);
      dGFz = Math.Abs(dGFz) * 0.5; // 1/2 Paralleltrapez

      double dGF = dGFx;
      dGrundFlaeche = dGF;
      dOberFlaeche = Math.Sqrt(dGFx * dGFx + dGFy * dGFy + dGFz * dGFz);

      return;
      }

    /// <summary>
    /// Flaechen - berechnet vom Dreieck beim Index Grund- und Oberfläche 
    /// </summary>
    /// <param name="clPunkte"></param>
    /// <param name="dGrundFlaeche"></param>
    /// <param name="dOberFlaeche"></param>
    public void Flaechen(CL_melbeVik_Punkte clPunkte, out double dGrundFlaeche, out double dOberFlaeche)
      {
      dGrundFlaeche = 0.0;
      dOberFlaeche = 0.0;
      if (m_lIndPkt1 < 0)
        return;

      Flaechen(clPunkte[m_lIndPkt1].Koordinaten,
        clPunkte[m_lIndPkt2].Koordinaten,
        clPunkte[m_lIndPkt3].Koordinaten,
        out dGrundFlaeche, out dOberFlaeche);

      return;
      }


    /// <summary>
    /// DeltaVolumen_DG3()
    /// vorzeichenbehaftetes Volumen für ein Dreieck zwischen einer Dreiecksfläche
    /// und einer horizontalen Referenzebene ermitteln
    /// </summary>
    /// <param name="dGrundFlaeche"></param>
    /// <param name="dOberFlaeche1">Oberfläche mit DGM-Z-Wert</param>
    /// <param name="dOberFlaeche2">Oberfläche mit anderem Attribut z.B. zweitletzer Erfassung als Z-Wert Substitut</param>
    /// <param name="clPunkte">Container - CL_melbeVik_Punkte</param>
    /// <param name="dZReferenz">Referenzebene</param>
    /// <returns></returns>
    public double DeltaVolumen_DG3(
    CL_melbeVik_Punkte clPunkte,
    Double dZReferenz,
    out double dGrundFlaeche, out double dOberFlaeche1, out double dOberFlaeche2)
      {
      CL_melbeVik_Punkt clPunkt;

      clPunkt = clPunkte[m_lIndPkt1];
      Point3D clPkt1 = new Point3D(clPunkt.Koordinaten);
      double d1a = clPunkt.Attribut;
      clPunkt = clPunkte[m_lIndPkt2];
      Point3D clPkt2 = new Point3D(clPunkt.Koordinaten);
      double d2a = clPunkt.Attribut;
      clPunkt = clPunkte[m_lIndPkt3];
      Point3D clPkt3 = new Point3D(clPunkt.Koordinaten);
      double d3a = clPunkt.Attribut;

      dGrundFlaeche = 0.0;
      dOberFlaeche1 = 0.0;
      dOberFlaeche2 = 0.0;
      aldenor.DGM.CL_melbeVik_TRIANG.Flaechen(clPkt1, clPkt2, clPkt3, out dGrundFlaeche, out dOberFlaeche1);

      clPkt1.Z = d1a;
      clPkt2.Z = d2a;
      clPkt3.Z = d3a;
      aldenor.DGM.CL_melbeVik_TRIANG.Flaechen(clPkt1, clPkt2, clPkt3, out dGrundFlaeche, out dOberFlaeche2);

      double d1Z = dZReferenz - (clPunkte[m_lIndPkt1].Koordinaten.Z +
                                 clPunkte[m_lIndPkt2].Koordinaten.Z +
                                 clPunkte[m_lIndPkt3].Koordinaten.Z) / 3.0;
      double d1Z_Alt = dZReferenz - (d1a + d2a + d3a) / 3.0;

      double dVol1 = dGrundFlaeche * d1Z;
      double dVol2 = dGrundFlaeche * d1Z_Alt;

      return Math.Round(dVol1 - dVol2, 6);
      }

    #endregion

    #endregion
    }

  internal class CL_melbeVik_TRIANG_Comparer : IComparer<CL_melbeVik_TRIANG>
    {
    public int Compare(CL_melbeVik_TRIANG clTriang1, CL_melbeVik_TRIANG clTriang2)
      {
      if (clTriang1.dDistMin < clTriang2.dDistMin)
        return -1;
      else
        if (clTriang1.dDistMin > clTriang2.dDistMin)
        return 1;
      else
        if (clTriang1.dDistMax < clTriang2.dDistMax)
        return -1;
      else
          if (clTriang1.dDistMax > clTriang2.dDistMax)
        return 1;
      else
        return 0;
      }
    }
  }
