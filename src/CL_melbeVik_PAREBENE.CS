using System;
using aldenor;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
  {
  /// <summary>
  /// zB.: von aldenor.DGM.CL_melbeVik_TRIANG
  /// </summary>
  public class CL_melbeVik_PAREBENE
    {
    #region Attribute

    internal bool m_bDefined;
    internal double m_dA;
    internal double m_dB;
    internal double m_dC;
    internal double m_dD;

    #endregion

    #region Konstruktor

    public CL_melbeVik_PAREBENE()
      {
      m_bDefined = false;
      m_dA = 0.0;
      m_dB = 0.0;
      m_dC = 0.0;
      m_dD = 0.0;

      }

    #endregion

    #region Methoden

    #region Public

    /// <summary>
    /// Clone() -
    /// </summary>
    /// <returns></returns>
    public CL_melbeVik_PAREBENE Clone()
      {
      CL_melbeVik_PAREBENE clone = new CL_melbeVik_PAREBENE();
      clone.m_bDefined = this.m_bDefined;
      clone.m_dA = this.m_dA;
      clone.m_dB = this.m_dB;
      clone.m_dC = this.m_dC;
      clone.m_dD = this.m_dD;
      return clone;
      }

    /// <summary>
    /// Ebene3P() -  
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="point3"></param>
    public void Ebene3P(Point3D point1, Point3D point2, Point3D point3)
      {
      m_bDefined = false;

      double dx1 = point2.X - point1.X;
      double dy1 = point2.Y - point1.Y;
      double dz1 = point2.Z - point1.Z;
      double dx2 = point3.X - point1.X;
      double dy2 = point3.Y - point1.Y;
      double dz2 = point3.Z - point1.Z;
      double dx3 = point3.X - point2.X;
      double dy3 = point3.Y - point2.Y;
      double dz3 = point3.Z - point2.Z;
      if (CLgtcTG.PARMZERO(dx1) && CLgtcTG.PARMZERO(dy1) && CLgtcTG.PARMZERO(dz1) ||
          CLgtcTG.PARMZERO(dx2) && CLgtcTG.PARMZERO(dy2) && CLgtcTG.PARMZERO(dz2) ||
          CLgtcTG.PARMZERO(dx3) && CLgtcTG.PARMZERO(dy3) && CLgtcTG.PARMZERO(dz3))
        return;

      m_dA = dy1 * dz2 - dz1 * dy2;
      m_dB = dz1 * dx2 - dx1 * dz2;
      m_dC = dx1 * dy2 - dy1 * dx2;
      m_dD = -(point2.X * m_dA + point2.Y * m_dB + point2.Z * m_dC);

      double dLength = m_dA * m_dA + m_dB * m_dB + m_dC * m_dC;
      if (CLgtcTG.PARMNOTZERO(dLength))
        {
        double dF = 1.0 / Math.Sqrt(dLength);
        m_dA *= dF;
        m_dB *= dF;
        m_dC *= dF;
        m_dD *= dF;
        m_bDefined = true;
        }
      }

    /// <summary>
    /// CutLine() -
    /// wo die gerade die Ebene spricht returniert point3
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="point3"></param>
    /// <returns></returns>
    public bool CutLine(Point3D point1, Point3D point2, Point3D point3)
      {
      double dvx = point2.X - point1.X;
      double dvy = point2.Y - point1.Y;
      double dvz = point2.Z - point1.Z;
      double ds = dvx * m_dA + dvy * m_dB + dvz * m_dC;
      if (CLgtcTG.PARMZERO(ds))
        return false;

      double dvs = (point1.X * m_dA + point1.Y * m_dB + point1.Z * m_dC + m_dD);
      double dk = -dvs/ds;
        if (dk < 0.0 || dk > 1.0)
          return false;
      else
        {
        point3.X = point1.X + dvx * dk;
        point3.Y = point1.Y + dvy * dk;
        point3.Z = point1.Z + dvz * dk;
        return true;
        }
      }

    #endregion
    #endregion

    }
  }
