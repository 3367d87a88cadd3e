// Discovery declarations (grid and attributed points) for the missing namespace aldenor.GEO.
using System;
using System.Collections.Generic;

namespace aldenor.GEO
{
    /// <summary>Point with attribute value / flag / point number (profile/intersection points).</summary>
    public class aldenorPointAttr
    {
        public Point3D m_clPoint;
        public string m_csPunktnr;
        public double m_dAttribut;
        public int m_nFlag;
        public aldenorPointAttr() => throw new NotImplementedException();
        public aldenorPointAttr(Point3D pt) => throw new NotImplementedException();
    }

    /// <summary>Intersection (cut) point of a profile trace.</summary>
    public class aldenorPointCut3D
    {
        public Point3D m_clPoint;
        public string m_csPunktnr;
        public bool m_bOrgPkt;
        public double m_dZinterpoliert;
        public aldenorPointCut3D(Point3D pt, double dZinterpoliert, bool bOrgPkt) => throw new NotImplementedException();
    }

    /// <summary>Sorts aldenorPointAttr (by m_dAttribut = distance from the start point).</summary>
    public class CL_aldenorPointAttr_Comparer : IComparer<aldenorPointAttr>
    {
        public int Compare(aldenorPointAttr a, aldenorPointAttr b) => throw new NotImplementedException();
    }

    /// <summary>Profile trace: list of cut points.</summary>
    public class CL_aldenorProfilePoly : List<aldenorPointCut3D>
    {
        public void Extrema(out Point3D ptMin, out Point3D ptMax) => throw new NotImplementedException();
    }

    /// <summary>Regular 2-D grid (raster) in R/X and H/Y.</summary>
    public class aldenorGridNet
    {
        public aldenorGridNet() => throw new NotImplementedException();
        public int Count_RX => throw new NotImplementedException();
        public int Count_HY => throw new NotImplementedException();
        public double Step_RX { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public double Step_HY { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public double Rotation { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public double NullValue { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public double ScaleZ { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Point3D Point_BottomLeft => throw new NotImplementedException();
        public aldenorGridNet Clone() => throw new NotImplementedException();
        public void ElementeErmitteln() => throw new NotImplementedException();
        public void GkToRaster(Point3D ptRaster, Point3D ptGk) => throw new NotImplementedException();
        public Point3D PunktKoordinaten(int iX, int iY) => throw new NotImplementedException();
        public void PunktKoordinaten(Point3D pt, int iX, int iY) => throw new NotImplementedException();
        public void Set_PointUL(double x, double y, double z) => throw new NotImplementedException();
        public void Set_PointOR(double x, double y, double z) => throw new NotImplementedException();
    }

    /// <summary>Cell of an extended grid: value plus "defined" flag. (Its real name is not visible in src/;
    /// "aldenorGridValue" is a placeholder.)</summary>
    public struct aldenorGridValue
    {
        public double Value;
        public bool Defined;
    }

    /// <summary>Grid with per-node data (used by the dynamic DGM).</summary>
    public class aldenorGridNetExtended : aldenorGridNet
    {
        public aldenorGridNetExtended() => throw new NotImplementedException();
        public aldenorGridValue[][] Data => throw new NotImplementedException();
        public aldenorGridValue[][] ValueZ => throw new NotImplementedException();
        public double Einfallen { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public double OffsetZ { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool YReversed { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool With_Z_Extension { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Point3D Point_TopRight => throw new NotImplementedException();

        public static aldenorGridNetExtended Deserialize(string csFileName) => throw new NotImplementedException();
        public bool Serialize(string csFileName) => throw new NotImplementedException();
        public void InitData() => throw new NotImplementedException();
        public void ClearData() => throw new NotImplementedException();
        public void Init_ValueZ() => throw new NotImplementedException();
        public void Clear_ValueZ() => throw new NotImplementedException();
        public void Update_NaN() => throw new NotImplementedException();
        public void Set_PointUL(Point3D pt) => throw new NotImplementedException();
        public void Set_PointOR(Point3D pt) => throw new NotImplementedException();
        public void GkToRasterIndex(ref int nIndexRX, ref int nIndexHY, Point3D pt) => throw new NotImplementedException();
        public bool Get_IntersectionPoint_Data(Point3D p1, Point3D p2, ref Point3D pIntersection) => throw new NotImplementedException();
        public double Interpoliere_Data(Point3D pt) => throw new NotImplementedException();
        public double Interpoliere_Data(Point3D pt, double dNullValue) => throw new NotImplementedException();
        public bool PunktUnterhalbVomRaster_Data(Point3D pt, ref double dHeightOnRaster) => throw new NotImplementedException();
        public bool PunktUnterhalbVomOderAufRaster_Data(Point3D pt, ref double dHeightOnRaster) => throw new NotImplementedException();
        public bool SchnittspurErweitern_Data(CL_aldenorProfilePoly clSpur, double dNotInterpoliert) => throw new NotImplementedException();
        public bool SchnittspurInterpolieren_Data(CL_aldenorProfilePoly clSpur, double dNotInterpoliert) => throw new NotImplementedException();
    }

}
