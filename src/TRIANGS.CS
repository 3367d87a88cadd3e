using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
  {
  public class CL_melbeVik_TRIANGS
    {
    #region Attribut(e)
    private List<CL_melbeVik_TRIANG> m_alTriangs = new List<CL_melbeVik_TRIANG>();
    internal CL_melbeVik_TRIANGS_SORTLIST m_liSortList = null;
    #endregion


    #region Konstruktor
    public CL_melbeVik_TRIANGS()
      {
      }
    #endregion

    #region Methoden

    #region Public

    /// <summary>
    /// Clone() - 
    /// </summary>
    /// <returns></returns>
    public CL_melbeVik_TRIANGS Clone()
      {
      CL_melbeVik_TRIANGS clone = new CL_melbeVik_TRIANGS();
      // Einträge
      for (int i = 0; i < this.m_alTriangs.Count; i++)
        clone.m_alTriangs.Add(this.m_alTriangs[i].Clone());
      return clone;
      }

    /// <summary>
    /// Typisierte Indexer-Methode für gefilterte Liste 
    /// </summary>
    public CL_melbeVik_TRIANG this[int index]
      {
      get
        {
        return m_alTriangs[index];
        }
      }

    public int Count
      {
      get
        {
        return m_alTriangs.Count;
        }
      }

    public int SuccTriang(int nIndTriang)
      {
      int nIndTriang2 = nIndTriang;
      while (true)
        {
        nIndTriang2++;
        if (nIndTriang2 == m_alTriangs.Count)
          nIndTriang2 = 0;
        if (this[nIndTriang2].m_lIndPkt1 != -1)
          return nIndTriang2;
        if (nIndTriang2 == nIndTriang)
          break;
        }
      return -1;
      }


    internal int IndexOf(CL_melbeVik_TRIANG clItem)
      {
      return m_alTriangs.IndexOf(clItem);
      }

    internal int IndexFirstTriang()
      {
      for (int i = 0; i < m_alTriangs.Count; i++)
        {
        if (this[i].m_lIndPkt1 != -1)
          return i;
        }
      return -1;
      }

    public void Clear()
      {
      m_alTriangs.Clear();
      }

    internal void ClearFlags()
      {
      for (int i = 0; i < m_alTriangs.Count; i++)
        this[i].m_lFlag = 0;
      }
    public void Add(CL_melbeVik_TRIANG clNewTriang)
      {
      m_alTriangs.Add(clNewTriang);
      }


    internal void DreieckLoeschen(CL_melbeVik_TRIANG clTriang, CL_melbeVik_Punkte clPunkte)
      {
      int ind1 = clTriang.m_lIndPkt1;
      int ind2 = clTriang.m_lIndPkt2;
      int ind3 = clTriang.m_lIndPkt3;
      clPunkte.LoescheKante(ind1, ind2, clTriang);
      clPunkte.LoescheKante(ind2, ind3, clTriang);
      clPunkte.LoescheKante(ind1, ind3, clTriang);
      m_alTriangs.Remove(clTriang);
      if (!clPunkte.ExistPktKanten(ind1))
        clPunkte[ind1].Beruecksichtigen = false;
      if (!clPunkte.ExistPktKanten(ind2))
        clPunkte[ind2].Beruecksichtigen = false;
      if (!clPunkte.ExistPktKanten(ind3))
        clPunkte[ind3].Beruecksichtigen = false;
      }

    internal bool ExistTriangleWithPointIndex(int lIndPkt)
      {
      int j = 0;
      while (j < m_alTriangs.Count)
        {
        if (this[j].m_lIndPkt1 < 0)
          { j++; continue; }
        if ((this[j].m_lIndPkt1 == lIndPkt) ||
            (this[j].m_lIndPkt2 == lIndPkt) ||
            (this[j].m_lIndPkt3 == lIndPkt))
          {
          return true;
          }
        j++;
        }
      return false;
      }

    internal void DelDreieckeZuPkt(int lIndPkt, CL_melbeVik_Punkte clPunkte)
      {
      int j = 0;
      while (j < m_alTriangs.Count)
        {
        if (this[j].m_lIndPkt1 < 0)
          { j++; continue; }
        if ((this[j].m_lIndPkt1 == lIndPkt) ||
            (this[j].m_lIndPkt2 == lIndPkt) ||
            (this[j].m_lIndPkt3 == lIndPkt))
          {
          DreieckLoeschen(this[j], clPunkte);
          j--;
          }
        j++;
        }
      }


    internal void ChangePktIndex(int IndPktOld, int IndPktNew)
      {
      int i = 0;
      while (i < m_alTriangs.Count)
        {

        if (this[i].m_lIndPkt1 < 0)
          { i++; continue; }

        if (this[i].m_lIndPkt1 == IndPktOld)
          this[i].m_lIndPkt1 = IndPktNew;
        else
          if (this[i].m_lIndPkt2 == IndPktOld)
          this[i].m_lIndPkt2 = IndPktNew;
        else
            if (this[i].m_lIndPkt3 == IndPktOld)
          this[i].m_lIndPkt3 = IndPktNew;
        i++;
        }
      }

    /// <summary>
    /// CheckIdentTriangs() - 
    /// </summary>
    /// <returns>bool, ob identische Dreiecke gelöscht wurden</returns>
    public bool CheckIdentTriangs()
      {
      int nCountErased = 0;
      int i = 0; int j;
      while (i < m_alTriangs.Count - 1)
        {
        if (this[i] == null)
          { i++; continue; }
        if (this[i].m_lIndPkt1 == -1)
          { i++; continue; }

        j = i + 1;
        while (j < m_alTriangs.Count)
          {
          if (this[j] == null)
            { j++; continue; }
          if (this[j].m_lIndPkt1 == -1)
            { j++; continue; }
          if (this[i].Equals(this[j]))
            {
            this[i].m_lIndPkt1 = -1;
            nCountErased++;
            break;
            }
          j++;
          }
        i++;
        }
        return nCountErased > 0;
      }

    /// <summary>
    /// Komprimieren() - entfernt gelöschte Dreiecke aus der Liste
    /// </summary>
    internal bool Komprimieren()
      {
        {
        int ind = 0;
        int dreiecke = m_alTriangs.Count;
        while (ind < m_alTriangs.Count)
          {
          if (this[ind] == null)
            m_alTriangs.RemoveAt(ind);
          else
            if (this[ind].m_lIndPkt1 == -1)
            m_alTriangs.RemoveAt(ind);
          else
            ind++;
          }
        return dreiecke != m_alTriangs.Count;
        }
      }

    /// <summary>
    /// DistMinMax() - ermitteln des Abstands vom innerem Punkt zum Punkt mit den kleinsten Koordinaten
    /// </summary>
    /// <param name="clPunkte"></param>
    internal void DistMinMax(CL_melbeVik_Punkte clPunkte)
      {
      for (int n = 0; n < m_alTriangs.Count; n++)
        this[n].DistMinMax(clPunkte);
      return;
      }

    /// <summary>
    /// Sort() - sortieren nach dem Abstand vom innerem Punkt des Dreiecks zum Punkt mit den kleinsten Koordinaten
    /// </summary>
    /// <param name="clPunkte"></param>
    internal void Sort(CL_melbeVik_Punkte clPunkte)
      {
      clPunkte.MinPkt();
      DistMinMax(clPunkte);

      m_alTriangs.Sort(new CL_melbeVik_TRIANG_Comparer());
      }

    internal void Create_SortList(
      CL_melbeVik_Punkte clPunkte)
      {
      if (m_liSortList == null)
        m_liSortList = new CL_melbeVik_TRIANGS_SORTLIST();
      else
        m_liSortList.ClearAll();

      m_liSortList.MinPkt(clPunkte);

      for (int lTriang = 0; lTriang < m_alTriangs.Count; lTriang++)
        {
        CL_melbeVik_TRIANG clTriang = m_alTriangs[lTriang];
        CL_melbeVik_TRIANG_SORTITEM clItemNew = new CL_melbeVik_TRIANG_SORTITEM();
        clItemNew.m_lTriang = lTriang;
        if (clTriang.m_lIndPkt1 < 0)
          {
          clItemNew.dDistMin = double.MaxValue;
          clItemNew.dDistMax = double.MaxValue;
          clItemNew.dAngleMin = double.MaxValue;
          clItemNew.dAngleMax = double.MaxValue;
          m_liSortList.Add(clItemNew);
          continue;
          }

        try
          {
          double dx, dy, ds,
            dRiWkl_MinLiLe;

          dx = clPunkte[clTriang.m_lIndPkt1].m_dKoord.X - m_liSortList.m_clMinPoint_LowerLeft.X;
          dy = clPunkte[clTriang.m_lIndPkt1].m_dKoord.Y - m_liSortList.m_clMinPoint_LowerLeft.Y;
          dRiWkl_MinLiLe = aldenorGeo.Richtungswinkel(m_liSortList.m_clMinPoint_LowerLeft, clPunkte[clTriang.m_lIndPkt1].m_dKoord);
          clItemNew.dDistMin = Math.Sqrt(dx * dx + dy * dy);
          clItemNew.dDistMax = clItemNew.dDistMin;
          clItemNew.dAngleMin = dRiWkl_MinLiLe;
          clItemNew.dAngleMax = dRiWkl_MinLiLe;

          dx = clPunkte[clTriang.m_lIndPkt2].m_dKoord.X - m_liSortList.m_clMinPoint_LowerLeft.X;
          dy = clPunkte[clTriang.m_lIndPkt2].m_dKoord.Y - m_liSortList.m_clMinPoint_LowerLeft.Y;
          dRiWkl_MinLiLe = aldenorGeo.Richtungswinkel(m_liSortList.m_clMinPoint_LowerLeft, clPunkte[clTriang.m_lIndPkt2].m_dKoord);
          ds = Math.Sqrt(dx * dx + dy * dy);
          // dDistMin über die Kanten: der nächste Punkt des Dreiecks kann auf einer Kante liegen
          clItemNew.dDistMin = Math.Min(clItemNew.dDistMin, AbstandKante(clPunkte, clTriang.m_lIndPkt1, clTriang.m_lIndPkt2));
          clItemNew.dDistMax = Math.Max(clItemNew.dDistMax, ds);
          clItemNew.dAngleMin = Math.Min(clItemNew.dAngleMin, dRiWkl_MinLiLe);
          clItemNew.dAngleMax = Math.Max(clItemNew.dAngleMax, dRiWkl_MinLiLe);

          dx = clPunkte[clTriang.m_lIndPkt3].m_dKoord.X - m_liSortList.m_clMinPoint_LowerLeft.X;
          dy = clPunkte[clTriang.m_lIndPkt3].m_dKoord.Y - m_liSortList.m_clMinPoint_LowerLeft.Y;
          dRiWkl_MinLiLe = aldenorGeo.Richtungswinkel(m_liSortList.m_clMinPoint_LowerLeft, clPunkte[clTriang.m_lIndPkt3].m_dKoord);
          ds = Math.Sqrt(dx * dx + dy * dy);
          clItemNew.dDistMin = Math.Min(clItemNew.dDistMin, AbstandKante(clPunkte, clTriang.m_lIndPkt2, clTriang.m_lIndPkt3));
          clItemNew.dDistMin = Math.Min(clItemNew.dDistMin, AbstandKante(clPunkte, clTriang.m_lIndPkt3, clTriang.m_lIndPkt1));
          clItemNew.dDistMax = Math.Max(clItemNew.dDistMax, ds);
          clItemNew.dAngleMin = Math.Min(clItemNew.dAngleMin, dRiWkl_MinLiLe);
          clItemNew.dAngleMax = Math.Max(clItemNew.dAngleMax, dRiWkl_MinLiLe);

          m_liSortList.Add(clItemNew);
          }
        catch (Exception)
          {
          }
        }
      }


    /// <summary>
    /// AbstandKante() - Abstand des Punktes mit den kleinsten Koordinaten von der Dreieckskante nInd1-nInd2
    /// </summary>
    private double AbstandKante(CL_melbeVik_Punkte clPunkte, int nInd1, int nInd2)
      {
      Point3D clA = clPunkte[nInd1].m_dKoord, clB = clPunkte[nInd2].m_dKoord, clPkt = m_liSortList.m_clMinPoint_LowerLeft;
      double dx = clB.X - clA.X, dy = clB.Y - clA.Y, dL2 = dx * dx + dy * dy;
      double dT = dL2 > 0.0 ? Math.Max(0.0, Math.Min(1.0, ((clPkt.X - clA.X) * dx + (clPkt.Y - clA.Y) * dy) / dL2)) : 0.0;
      return aldenorGeo.DIST_2_DXDY(clA.X + dT * dx - clPkt.X, clA.Y + dT * dy - clPkt.Y);
      }

    internal void GetSearchInterval(Point3D clPunkt, out int nIndexMin, out int nIndexMax)
      {
      nIndexMin = 0;
      nIndexMax = Count;

      double dx = clPunkt.X - m_liSortList.m_clMinPoint_LowerLeft.X;
      double dy = clPunkt.Y - m_liSortList.m_clMinPoint_LowerLeft.Y;
      double dDist = Math.Sqrt(dx * dx + dy * dy);
      double dRiWkl = aldenorGeo.Richtungswinkel(m_liSortList.m_clMinPoint_LowerLeft, clPunkt);

      m_liSortList.Sort(new CL_melbeVik_TRIANG_MaxDistComparer());
      int nIndFound = m_liSortList.FindLastIndex(x => x.dDistMax < dDist);
      if (nIndFound >= 0)
        nIndexMin = nIndFound;

      m_liSortList.Sort(nIndexMin, nIndexMax - nIndexMin, new CL_melbeVik_TRIANG_MinDistComparer());
      nIndFound = m_liSortList.FindIndex(nIndexMin, nIndexMax - nIndexMin, x => x.dDistMin >= dDist);
      if (nIndFound >= 0)
        nIndexMax = nIndFound + 1;

      m_liSortList.Sort(nIndexMin, nIndexMax - nIndexMin, new CL_melbeVik_TRIANG_MaxAngleComparer());
      nIndFound = m_liSortList.FindLastIndex(nIndexMax - 1, nIndexMax - nIndexMin, x => x.dAngleMax < dRiWkl);
      if (nIndFound >= 0)
        nIndexMin = nIndFound;

      m_liSortList.Sort(nIndexMin, nIndexMax - nIndexMin, new CL_melbeVik_TRIANG_MinAngleComparer());
      nIndFound = m_liSortList.FindIndex(nIndexMin, nIndexMax - nIndexMin, x => x.dAngleMin >= dRiWkl);
      if (nIndFound >= 0)
        nIndexMax = nIndFound + 1;
      }
    #endregion


    #region Interpolationen

    /// <summary>
    /// PunktInTriang() -
    /// </summary>
    /// <param name="point"></param>
    /// <param name="clPkt1"></param>
    /// <param name="clPkt2"></param>
    /// <param name="clPkt3"></param>
    /// <returns></returns>
    internal bool PunktInTriang(Point3D point,
      Point3D clPkt1,
      Point3D clPkt2,
      Point3D clPkt3)
      {
      int sg;
      double minP_x, maxP_x, minP_y, maxP_y;
      LINE_2D clLine12 = new LINE_2D();

      minP_x = Math.Min(clPkt1.X, clPkt2.X);
      minP_x = Math.Min(clPkt3.X, minP_x);

      maxP_x = Math.Max(clPkt1.X, clPkt2.X);
      maxP_x = Math.Max(clPkt3.X, maxP_x);

      minP_y = Math.Min(clPkt1.Y, clPkt2.Y);
      minP_y = Math.Min(clPkt3.Y, minP_y);

      maxP_y = Math.Max(clPkt1.Y, clPkt2.Y);
      maxP_y = Math.Max(clPkt3.Y, maxP_y);

      if (point.X < minP_x ||
          point.X > maxP_x ||
          point.Y < minP_y ||
          point.Y > maxP_y) return false;



      // sg. Aussage, ob der Punkt P.ref im Triangle liegt
      // Punkt im Dreieck, rechnerisch...

      sg = aldenorGeo.Cross(point, clPkt1, clPkt2);

      sg += aldenorGeo.Cross(point, clPkt2, clPkt3);
      sg += aldenorGeo.Cross(point, clPkt3, clPkt1);
      sg %= 2;
      if (sg == 1) return true;

      // falls der Punkt genau auf einer Kante liegt...
      clLine12.Set(clPkt1, clPkt2);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;
      clLine12.Set(clPkt2, clPkt1);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;
      clLine12.Set(clPkt1, clPkt3);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;
      clLine12.Set(clPkt3, clPkt1);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;

      // falls der Punkt genau auf einer Kante liegt...
      clLine12.Set(clPkt2, clPkt3);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;
      clLine12.Set(clPkt3, clPkt2);
      if (CLgtcTG.pointonline(clLine12, point))
        return true;

      return false;
      }


    /// <summary>
    /// SucheDreieckFuerPkt() zeilenorientiert, alle Triangs
    /// Return: Dreiecksindex, in welchem der Punkt liegt, -1 falls nicht vorhanden / gefunden
    /// Dreiecke müssen ebene Grundflächen haben
    /// </summary>
    /// <param name="clPkt"></param>
    /// <param name="clPunkte"></param>
    /// <param name="nIndAbTriang"></param>
    /// <returns></returns>
    public int SucheDreieckFuerPkt_0(
      Point3D clPkt,
      CL_melbeVik_Punkte clPunkte,
      int nIndAbTriang) // statt 0 kann man setzen, ab wo gesucht werden soll
      {
      int ind1, ind2, ind3;
      int j = nIndAbTriang;

      while (true)
        {
        if (this[j].m_lIndPkt1 != -1)
          {
          ind1 = this[j].m_lIndPkt1;
          ind2 = this[j].m_lIndPkt2;
          ind3 = this[j].m_lIndPkt3;
          // prüfen ob ind1, ind2, ind3 zulässig sind!
          if (ind1 >= clPunkte.Count || ind2 >= clPunkte.Count || ind3 >= clPunkte.Count)
            return -1;

          if (PunktInTriang(clPkt, clPunkte[ind1].m_dKoord, clPunkte[ind2].m_dKoord, clPunkte[ind3].m_dKoord))
            return j;
          }
        j++;
        if (j == Count)
          j = 0;
        if (j == nIndAbTriang)
          return -1;
        }
      }


    /// <summary>
    /// SucheDreieckFuerPkt() zentroidorientiert, 
    /// Return: Dreiecksindex, in welchem der Punkt liegt, -1 falls nicht vorhanden / gefunden
    /// Dreiecke müssen ebene Grundflächen haben
    /// </summary>
    /// <param name="clPkt"></param>
    /// <param name="clPunkte"></param>
    /// <param name="nIndAbTriang"></param>
    /// <returns></returns>
    public int SucheDreieckFuerPkt(
      Point3D clPkt,
      CL_melbeVik_Punkte clPunkte,
      int nIndAbTriang) // statt 0 kann man setzen, ab wo gesucht werden soll
      {
      int ind1, ind2, ind3;
      int isuch = 0;
      if (Count == 0)
        return -1;
      int nIndFirst;
      if (nIndAbTriang < 0 || nIndAbTriang >= Count)
        nIndFirst = 0;
      else
        nIndFirst = nIndAbTriang;

      int i = nIndFirst;
      int k = nIndFirst;
      int j = nIndFirst;
      while (true)
        {
        if (this[i].m_lIndPkt1 != -1)
          {
          ind1 = this[i].m_lIndPkt1;
          ind2 = this[i].m_lIndPkt2;
          ind3 = this[i].m_lIndPkt3;
          // prüfen ob ind1, ind2, ind3 zulässig sind!
          if (ind1 >= clPunkte.Count || ind2 >= clPunkte.Count || ind3 >= clPunkte.Count)
            return -1;

          if (PunktInTriang(clPkt, clPunkte[ind1].m_dKoord, clPunkte[ind2].m_dKoord, clPunkte[ind3].m_dKoord))
            return i;
          }
        if (isuch == 0)
          {
          k++;
          if (k == Count)
            k = 0;
          i = k;
          isuch = 1;
          }
        else
          {
          j--;
          if (j == -1)
            j = Count - 1;
          i = j;
          isuch = 0;
          }
        if (i == nIndFirst)
          return -1;
        }
      }


    /// <summary>
    /// InterpoliereDreieck() -
    /// </summary>
    /// <param name="koord"></param>
    /// <param name="pkt1"></param>
    /// <param name="pkt2"></param>
    /// <param name="pkt3"></param>
    /// <returns></returns>
    internal double InterpoliereDreieck(Point3D koord,
      Point3D clPkt1,
      Point3D clPkt2,
      Point3D clPkt3)
      {
      double d1x = clPkt1.X - koord.X;
      double d2x = clPkt2.X - koord.X;
      double d3x = clPkt3.X - koord.X;
      double d1y = clPkt1.Y - koord.Y;
      double d2y = clPkt2.Y - koord.Y;
      double d3y = clPkt3.Y - koord.Y;
      double d1dx = clPkt2.X - clPkt1.X;
      double d1dy = clPkt2.Y - clPkt1.Y;
      double d2dx = clPkt3.X - clPkt2.X;
      double d2dy = clPkt3.Y - clPkt2.Y;
      double d3dx = clPkt1.X - clPkt3.X;
      double d3dy = clPkt1.Y - clPkt3.Y;

      double d1Ret, dRet;
      dRet = (d2x * d2dy - d2y * d2dx) / (d1dx * d2dy - d1dy * d2dx);
      d1Ret = dRet * clPkt1.Z;

      dRet = (d3x * d3dy - d3y * d3dx) / (d2dx * d3dy - d2dy * d3dx);
      d1Ret += dRet * clPkt2.Z;

      dRet = (d1x * d1dy - d1y * d1dx) / (d3dx * d1dy - d3dy * d1dx);
      d1Ret += dRet * clPkt3.Z;

      return d1Ret;
      }

    /// <summary>
    /// InterpoliereDreieck() - interpoliert den Z-Wert des gefundenen Dreiecks an der Stelle clPkt
    /// </summary>
    /// <param name="point"></param>
    /// <param name="clPunkte"></param>
    /// <param name="clTriang2"></param>
    /// <returns></returns>
    internal double InterpoliereDreieck(Point3D clPkt, CL_melbeVik_Punkte clPunkte,
      CL_melbeVik_TRIANG clTriang)
      {
      Point3D clPkt1 = clPunkte[clTriang.m_lIndPkt1].m_dKoord;
      Point3D clPkt2 = clPunkte[clTriang.m_lIndPkt2].m_dKoord;
      Point3D clPkt3 = clPunkte[clTriang.m_lIndPkt3].m_dKoord;
      return InterpoliereDreieck(clPkt, clPkt1, clPkt2, clPkt3);
      }

    /// <summary>
    /// InterpoliereDreieck() - interpoliert den Z-Wert des gefundenen Dreiecks (nIndTriang) an der Stelle clPkt
    /// </summary>
    /// <param name="clPkt"></param>
    /// <param name="clPunkte"></param>
    /// <param name="nIndTriang"></param>
    /// <returns></returns>
    internal double InterpoliereDreieck(Point3D clPkt, CL_melbeVik_Punkte clPunkte,
      int nIndTriang)
      {
      return InterpoliereDreieck(clPkt, clPunkte, this[nIndTriang]);
      }

    /// <summary>
    /// InterpolPktHoehe() - interpoliert den Z-Wert
    /// </summary>
    /// <param name="clPkt"></param>
    /// <param name="clTriang"></param>
    /// <param name="clPunkte"></param>
    /// <returns></returns>
    public bool InterpolPktHoehe(
      Point3D clPkt,
      CL_melbeVik_TRIANG clTriang, // gefundenes Dreieck
      CL_melbeVik_Punkte clPunkte)
      {
      if (clTriang != null)
        {
        clPkt.Z = InterpoliereDreieck(clPkt, clPunkte, clTriang);
        return true;
        }
      return false;
      }

    /// <summary>
    /// InterpolPktHoehe() - interpoliert den Z-Wert des Dreiecks des übergebenen Punkts
    /// </summary>
    /// <param name="clPkt"></param>
    /// <param name="clPunkte"></param>
    /// <returns></returns>
    public bool InterpolPktHoehe(
      Point3D clPkt,
      CL_melbeVik_Punkte clPunkte,
      ref int nIndTriang)
      {

      if (nIndTriang == -1)
        nIndTriang = IndexFirstTriang();

      nIndTriang = SucheDreieckFuerPkt(clPkt, clPunkte, nIndTriang);

      if (nIndTriang >= 0)
        {
        clPkt.Z = InterpoliereDreieck(clPkt, clPunkte, nIndTriang);
        return true;
        }

      return false;
      }


    #endregion

    #endregion
    }


public class CL_melbeVik_TRIANG_SORTITEM
  {
  public int m_lTriang;
  public int m_lFlag;
  public double dDistMin;
  public double dDistMax;
  public double dAngleMin;
  public double dAngleMax;
  public CL_melbeVik_PAREBENE m_clEbene;

  public CL_melbeVik_TRIANG_SORTITEM()
    {
    m_lTriang = -1;
    m_lFlag = 0;
    dDistMin = 0.0;
    dDistMax = 0.0;
    dAngleMin = 0.0;
    dAngleMax = 0.0;
    }
  }

  class CL_melbeVik_TRIANG_MinDistComparer : IComparer<CL_melbeVik_TRIANG_SORTITEM>
    {
    public int Compare(CL_melbeVik_TRIANG_SORTITEM clTriang1, CL_melbeVik_TRIANG_SORTITEM clTriang2)
      {
      if (clTriang1.dDistMin < clTriang2.dDistMin)
        return -1;
      else
        if (clTriang1.dDistMin > clTriang2.dDistMin)
        return 1;
      else
        return 0;
      }
    }

  class CL_melbeVik_TRIANG_MaxDistComparer : IComparer<CL_melbeVik_TRIANG_SORTITEM>
    {
    public int Compare(CL_melbeVik_TRIANG_SORTITEM clTriang1, CL_melbeVik_TRIANG_SORTITEM clTriang2)
      {
      if (clTriang1.dDistMax < clTriang2.dDistMax)
        return -1;
      else
        if (clTriang1.dDistMax > clTriang2.dDistMax)
        return 1;
      else
        return 0;
      }
    }

  class CL_melbeVik_TRIANG_MinAngleComparer : IComparer<CL_melbeVik_TRIANG_SORTITEM>
    {
    public int Compare(CL_melbeVik_TRIANG_SORTITEM clTriang1, CL_melbeVik_TRIANG_SORTITEM clTriang2)
      {
      if (clTriang1.dAngleMin < clTriang2.dAngleMin)
        return -1;
      else
        if (clTriang1.dAngleMin > clTriang2.dAngleMin)
        return 1;
      else
        return 0;
      }
    }
  }
