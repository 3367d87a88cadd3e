// Stand-in for the maker's library aldenor.GEO (grid and attributed points), written from the callers in src/.
// Angles in gon, bearings clockwise from +Y (X = Rechtswert, Y = Hochwert).
using System;
using System.Collections.Generic;
using System.IO;

namespace aldenor.GEO
{
    /// <summary>Punkt mit Punktnummer, Attribut und Flag (Scan einer Koordinatenzeile, Schnittpunkt).</summary>
    public class aldenorPointAttr
    {
        public Point3D m_clPoint;
        public string m_csPunktnr = string.Empty;
        public double m_dAttribut;
        public int m_nFlag;

        public aldenorPointAttr() { m_clPoint = new Point3D(); }
        public aldenorPointAttr(Point3D pt) { m_clPoint = new Point3D(pt); }
    }

    /// <summary>Punkt einer Schnittspur.</summary>
    public class aldenorPointCut3D
    {
        public Point3D m_clPoint;
        public string m_csPunktnr = string.Empty;
        public bool m_bOrgPkt;
        public double m_dZinterpoliert;

        public aldenorPointCut3D(Point3D pt, double dZinterpoliert, bool bOrgPkt)
        {
            m_clPoint = new Point3D(pt);
            m_dZinterpoliert = dZinterpoliert;
            m_bOrgPkt = bOrgPkt;
        }
    }

    /// <summary>Sortiert nach m_dAttribut aufsteigend (Distanz zum Startpunkt, CL_melbeVik_Schnittspur.cs GeradeSchnittspurErweitern).</summary>
    public class CL_aldenorPointAttr_Comparer : IComparer<aldenorPointAttr>
    {
        public int Compare(aldenorPointAttr a, aldenorPointAttr b) { return a.m_dAttribut.CompareTo(b.m_dAttribut); }
    }

    /// <summary>Schnittspur: Liste von Schnittpunkten.</summary>
    public class CL_aldenorProfilePoly : List<aldenorPointCut3D>
    {
        public void Extrema(out Point3D ptMin, out Point3D ptMax)
        {
            ptMin = new Point3D();
            ptMax = new Point3D();
            for (int i = 0; i < Count; i++)
            {
                Point3D pt = this[i].m_clPoint;
                if (i == 0) { ptMin.Set(pt); ptMax.Set(pt); continue; }
                ptMin.X = Math.Min(ptMin.X, pt.X); ptMin.Y = Math.Min(ptMin.Y, pt.Y); ptMin.Z = Math.Min(ptMin.Z, pt.Z);
                ptMax.X = Math.Max(ptMax.X, pt.X); ptMax.Y = Math.Max(ptMax.Y, pt.Y); ptMax.Z = Math.Max(ptMax.Z, pt.Z);
            }
        }
    }

    /// <summary>Regelmaessiges Raster zwischen Ecke unten links (UL) und oben rechts (OR), um UL gedreht um Rotation [gon]
    /// (R-Achse hat den Richtungswinkel 100 + Rotation). Count_RX/Count_HY = Anzahl Rasterzellen, Knoten 0..Count
    /// (CL_melbeVik_LadenSpeichern.cs CreateGridNetFile, CL_melbeVik_Massendifferenz.cs RasterMassendifferenz, CL_melbeVik_Schnittspur.cs Massenbilanz).</summary>
    public class aldenorGridNet
    {
        protected Point3D m_ptUL = new Point3D();
        protected Point3D m_ptOR = new Point3D();
        protected int m_nCountRX, m_nCountHY;

        public aldenorGridNet() { ScaleZ = 1.0; }

        public int Count_RX { get { return m_nCountRX; } }
        public int Count_HY { get { return m_nCountHY; } }
        public double Step_RX { get; set; }
        public double Step_HY { get; set; }
        public double Rotation { get; set; }
        public double NullValue { get; set; }
        public double ScaleZ { get; set; }
        public Point3D Point_BottomLeft { get { return m_ptUL; } }

        public aldenorGridNet Clone()
        {
            aldenorGridNet clNeu = (aldenorGridNet)MemberwiseClone();
            clNeu.m_ptUL = new Point3D(m_ptUL);
            clNeu.m_ptOR = new Point3D(m_ptOR);
            return clNeu;
        }

        /// <summary>Zellenanzahl aus Ecken und Schrittweiten (angebrochene Zellen zaehlen voll), OR auf die letzte Rasterecke setzen.</summary>
        public virtual void ElementeErmitteln()
        {
            Point3D ptUL = new Point3D(), ptOR = new Point3D();
            GkToRaster(ptUL, m_ptUL);
            GkToRaster(ptOR, m_ptOR);
            m_nCountRX = Step_RX > 0.0 ? Math.Max(0, (int)Math.Ceiling((ptOR.X - ptUL.X) / Step_RX - 1e-6)) : 0;
            m_nCountHY = Step_HY > 0.0 ? Math.Max(0, (int)Math.Ceiling((ptOR.Y - ptUL.Y) / Step_HY - 1e-6)) : 0;
            double dZ = m_ptOR.Z;
            PunktKoordinaten(m_ptOR, m_nCountRX, m_nCountHY);
            m_ptOR.Z = dZ;
        }

        /// <summary>Weltpunkt in das Rastersystem drehen (um den Ursprung; Z bleibt). Der Aufrufer zieht das Bild von UL ab.</summary>
        public void GkToRaster(Point3D ptRaster, Point3D ptGk)
        {
            double dWi = Rotation * Math.PI / 200.0;
            double dX = ptGk.X, dY = ptGk.Y, dZ = ptGk.Z;
            ptRaster.X = dX * Math.Cos(dWi) - dY * Math.Sin(dWi);
            ptRaster.Y = dX * Math.Sin(dWi) + dY * Math.Cos(dWi);
            ptRaster.Z = dZ;
        }

        public Point3D PunktKoordinaten(int iX, int iY)
        {
            Point3D pt = new Point3D();
            PunktKoordinaten(pt, iX, iY);
            return pt;
        }

        /// <summary>Weltkoordinaten des Knotens (iX, iY); Z = Hoehe von UL.</summary>
        public void PunktKoordinaten(Point3D pt, int iX, int iY)
        {
            double dWi = Rotation * Math.PI / 200.0;
            double dR = iX * Step_RX, dH = iY * Step_HY;
            pt.X = m_ptUL.X + dR * Math.Cos(dWi) + dH * Math.Sin(dWi);
            pt.Y = m_ptUL.Y - dR * Math.Sin(dWi) + dH * Math.Cos(dWi);
            pt.Z = m_ptUL.Z;
        }

        public void Set_PointUL(double x, double y, double z) { m_ptUL.Set(x, y, z); }
        public void Set_PointOR(double x, double y, double z) { m_ptOR.Set(x, y, z); }

        /// <summary>Lage von pt im Raster relativ zu UL in Schrittweiten.</summary>
        protected void RasterLage(Point3D pt, out double dU, out double dV)
        {
            Point3D ptR = new Point3D(), ptUL = new Point3D();
            GkToRaster(ptR, pt);
            GkToRaster(ptUL, m_ptUL);
            dU = (ptR.X - ptUL.X) / Step_RX;
            dV = (ptR.Y - ptUL.Y) / Step_HY;
        }
    }

    /// <summary>Knotenwert eines erweiterten Rasters. (Der echte Name ist in src/ nicht sichtbar; "aldenorGridValue" ist ein Platzhalter.)</summary>
    public struct aldenorGridValue
    {
        public double Value;
        public bool Defined;
    }

    /// <summary>Raster mit Knotenwerten (dynamisches DGM, .dg4x). Hier ist Count_RX/Count_HY die Anzahl Knoten (Zellen + 1),
    /// Data/ValueZ[0..Count_RX-1][0..Count_HY-1] (CL_melbeVik_DynDGM_Init.cs DynDGM_Init, CL_melbeVik_DynDGM_Sequenz.cs DynDGM_CheckRangeOfGrid).</summary>
    public class aldenorGridNetExtended : aldenorGridNet
    {
        private const string csKENNUNG = "DG4X";
        private aldenorGridValue[][] m_vData;
        private aldenorGridValue[][] m_vValueZ;

        public aldenorGridNetExtended() { m_vData = NeuesFeld(); m_vValueZ = NeuesFeld(); }

        public aldenorGridValue[][] Data { get { return m_vData; } }        // Arbeitshoehen
        public aldenorGridValue[][] ValueZ { get { return m_vValueZ; } }    // Ursprungshoehen
        public double Einfallen { get; set; }
        public double OffsetZ { get; set; }
        public bool YReversed { get; set; }
        public bool With_Z_Extension { get; set; }
        public Point3D Point_TopRight { get { return m_ptOR; } }

        public override void ElementeErmitteln()
        {
            base.ElementeErmitteln();
            if (m_nCountRX > 0 && m_nCountHY > 0) { m_nCountRX++; m_nCountHY++; }
            else { m_nCountRX = 0; m_nCountHY = 0; }
        }

        private aldenorGridValue[][] NeuesFeld()
        {
            aldenorGridValue[][] vFeld = new aldenorGridValue[m_nCountRX][];
            for (int i = 0; i < m_nCountRX; i++)
            {
                vFeld[i] = new aldenorGridValue[m_nCountHY];
                for (int j = 0; j < m_nCountHY; j++) vFeld[i][j].Value = NullValue;
            }
            return vFeld;
        }

        private bool PasstFeld(aldenorGridValue[][] vFeld)
        {
            return vFeld != null && vFeld.Length == m_nCountRX && (m_nCountRX == 0 || vFeld[0].Length == m_nCountHY);
        }

        /// <summary>Data auf die Ursprungshoehen ValueZ setzen (ohne passende ValueZ: alle Knoten undefiniert).</summary>
        public void InitData()
        {
            m_vData = NeuesFeld();
            if (!PasstFeld(m_vValueZ)) return;
            for (int i = 0; i < m_nCountRX; i++) Array.Copy(m_vValueZ[i], m_vData[i], m_nCountHY);
        }

        public void ClearData() { m_vData = NeuesFeld(); }
        public void Init_ValueZ() { m_vValueZ = NeuesFeld(); }
        public void Clear_ValueZ() { m_vValueZ = NeuesFeld(); }

        /// <summary>Nach dem Laden: NaN-Knoten auf NullValue / undefiniert.</summary>
        public void Update_NaN()
        {
            foreach (aldenorGridValue[][] vFeld in new[] { m_vData, m_vValueZ })
                for (int i = 0; i < vFeld.Length; i++)
                    for (int j = 0; j < vFeld[i].Length; j++)
                        if (double.IsNaN(vFeld[i][j].Value)) { vFeld[i][j].Value = NullValue; vFeld[i][j].Defined = false; }
        }

        public void Set_PointUL(Point3D pt) { m_ptUL.Set(pt); }
        public void Set_PointOR(Point3D pt) { m_ptOR.Set(pt); }

        /// <summary>Indizes des Knotens links unten der Zelle, in der pt liegt (auf das Raster begrenzt).</summary>
        public void GkToRasterIndex(ref int nIndexRX, ref int nIndexHY, Point3D pt)
        {
            double dU, dV;
            RasterLage(pt, out dU, out dV);
            nIndexRX = Math.Max(0, Math.Min(m_nCountRX - 1, (int)Math.Floor(dU + 1e-9)));
            nIndexHY = Math.Max(0, Math.Min(m_nCountHY - 1, (int)Math.Floor(dV + 1e-9)));
        }

        /// <summary>Bilineare Hoehe aus Data; NaN ausserhalb oder wenn ein beteiligter Knoten undefiniert ist.</summary>
        public double Interpoliere_Data(Point3D pt)
        {
            if (m_nCountRX < 2 || m_nCountHY < 2 || !PasstFeld(m_vData)) return double.NaN;
            double dU, dV;
            RasterLage(pt, out dU, out dV);
            if (dU < -1e-9 || dV < -1e-9 || dU > m_nCountRX - 1 + 1e-9 || dV > m_nCountHY - 1 + 1e-9) return double.NaN;

            int i = Math.Max(0, Math.Min(m_nCountRX - 2, (int)Math.Floor(dU)));
            int j = Math.Max(0, Math.Min(m_nCountHY - 2, (int)Math.Floor(dV)));
            double dFu = Math.Max(0.0, Math.Min(1.0, dU - i)), dFv = Math.Max(0.0, Math.Min(1.0, dV - j));
            double dZ = 0.0;
            for (int k = 0; k < 4; k++)
            {
                int di = k & 1, dj = k >> 1;
                double dGew = (di == 1 ? dFu : 1.0 - dFu) * (dj == 1 ? dFv : 1.0 - dFv);
                if (dGew <= 0.0) continue;
                if (!m_vData[i + di][j + dj].Defined) return double.NaN;
                dZ += dGew * m_vData[i + di][j + dj].Value;
            }
            return dZ;
        }

        public double Interpoliere_Data(Point3D pt, double dNullValue)
        {
            double dZ = Interpoliere_Data(pt);
            return double.IsNaN(dZ) ? dNullValue : dZ;
        }

        // wie CL_melbeVik.PunktUnterhalbVomDGM / PunktUnterhalbVomOderAufDGM: ausserhalb false und Hoehe 0
        public bool PunktUnterhalbVomRaster_Data(Point3D pt, ref double dHeightOnRaster)
        {
            dHeightOnRaster = Interpoliere_Data(pt, double.NaN);
            if (double.IsNaN(dHeightOnRaster)) { dHeightOnRaster = 0.0; return false; }
            return pt.Z < dHeightOnRaster;
        }

        public bool PunktUnterhalbVomOderAufRaster_Data(Point3D pt, ref double dHeightOnRaster)
        {
            dHeightOnRaster = Interpoliere_Data(pt, double.NaN);
            if (double.IsNaN(dHeightOnRaster)) { dHeightOnRaster = 0.0; return false; }
            return pt.Z <= dHeightOnRaster;
        }

        /// <summary>Erster Durchstosspunkt der Strecke p1-p2 durch die Data-Flaeche (Vorzeichenwechsel von Z - Hoehe).</summary>
        public bool Get_IntersectionPoint_Data(Point3D p1, Point3D p2, ref Point3D pIntersection)
        {
            double dSchritt = Math.Min(Step_RX, Step_HY) / 4.0;
            int nAnz = dSchritt > 0.0 ? Math.Max(1, Math.Min(100000, (int)Math.Ceiling(p1.Distance2D(p2) / dSchritt))) : 1;
            double dT0 = 0.0, dF0 = Abstand(p1, p2, 0.0), dT = dF0 == 0.0 ? 0.0 : double.NaN;
            for (int n = 1; n <= nAnz && double.IsNaN(dT) && !double.IsNaN(dF0); n++)
            {
                double dT1 = (double)n / nAnz, dF1 = Abstand(p1, p2, dT1);
                if (dF1 == 0.0)
                    dT = dT1;
                else if ((dF1 < 0.0) != (dF0 < 0.0) && !double.IsNaN(dF1))
                {
                    double dA = dT0, dB = dT1;
                    for (int k = 0; k < 60; k++)   // Bisektion
                    {
                        double dM = 0.5 * (dA + dB);
                        if ((Abstand(p1, p2, dM) < 0.0) == (dF0 < 0.0)) dA = dM; else dB = dM;
                    }
                    dT = 0.5 * (dA + dB);
                }
                dT0 = dT1; dF0 = dF1;
            }
            if (double.IsNaN(dT)) return false;
            pIntersection = new Point3D(p1.X + dT * (p2.X - p1.X), p1.Y + dT * (p2.Y - p1.Y), p1.Z + dT * (p2.Z - p1.Z));
            return true;
        }

        private double Abstand(Point3D p1, Point3D p2, double dT)
        {
            Point3D pt = new Point3D(p1.X + dT * (p2.X - p1.X), p1.Y + dT * (p2.Y - p1.Y), p1.Z + dT * (p2.Z - p1.Z));
            return pt.Z - Interpoliere_Data(pt);
        }

        /// <summary>Schnitte der Spur mit den Rasterlinien als "CUT_k" einfuegen (Hoehe aus Data, sonst dNotInterpoliert).</summary>
        public bool SchnittspurErweitern_Data(CL_aldenorProfilePoly clSpur, double dNotInterpoliert)
        {
            if (clSpur.Count < 2 || m_nCountRX < 1 || m_nCountHY < 1) return false;
            int k = 0;
            for (int i = 1; i < clSpur.Count; i++)
            {
                Point3D pA = clSpur[i - 1].m_clPoint, pB = clSpur[i].m_clPoint;
                double dUa, dVa, dUb, dVb;
                RasterLage(pA, out dUa, out dVa);
                RasterLage(pB, out dUb, out dVb);
                List<double> vdT = new List<double>();
                Linienschnitte(vdT, dUa, dUb, dVa, dVb, m_nCountRX, m_nCountHY);
                Linienschnitte(vdT, dVa, dVb, dUa, dUb, m_nCountHY, m_nCountRX);
                vdT.Sort();
                double dLetzt = 0.0;
                foreach (double dT in vdT)
                {
                    if (dT - dLetzt < 1e-9 || dT > 1.0 - 1e-9) continue;
                    dLetzt = dT;
                    Point3D pt = new Point3D(pA.X + dT * (pB.X - pA.X), pA.Y + dT * (pB.Y - pA.Y), 0.0);
                    pt.Z = Interpoliere_Data(pt, dNotInterpoliert);
                    aldenorPointCut3D clPkt = new aldenorPointCut3D(pt, pt.Z, false);
                    clPkt.m_csPunktnr = "CUT_" + (++k).ToString();
                    clSpur.Insert(i++, clPkt);
                }
            }
            return true;
        }

        // Parameter t der Schnitte der Strecke (a -> b) mit den Rasterlinien a = 0..nAnzA-1 innerhalb 0 <= q <= nAnzQ-1
        private static void Linienschnitte(List<double> vdT, double dA1, double dA2, double dQ1, double dQ2, int nAnzA, int nAnzQ)
        {
            if (dA1 == dA2) return;
            int nVon = Math.Max(0, (int)Math.Ceiling(Math.Min(dA1, dA2))), nBis = Math.Min(nAnzA - 1, (int)Math.Floor(Math.Max(dA1, dA2)));
            for (int n = nVon; n <= nBis; n++)
            {
                double dT = (n - dA1) / (dA2 - dA1), dQ = dQ1 + dT * (dQ2 - dQ1);
                if (dQ >= -1e-9 && dQ <= nAnzQ - 1 + 1e-9) vdT.Add(dT);
            }
        }

        /// <summary>Originalpunkte der Spur aus Data interpolieren (wie CL_melbeVik.SchnittspurInterpolieren).</summary>
        public bool SchnittspurInterpolieren_Data(CL_aldenorProfilePoly clSpur, double dNotInterpoliert)
        {
            for (int i = 0; i < clSpur.Count; i++)
                if (clSpur[i].m_bOrgPkt)
                    clSpur[i].m_dZinterpoliert = Interpoliere_Data(clSpur[i].m_clPoint, dNotInterpoliert);
            return true;
        }

        /// <summary>.dg4x schreiben (binaer): Kennung, Ecken, Parameter, Knotenanzahl, je Knoten ValueZ und Data (undefiniert = NaN).</summary>
        public bool Serialize(string csFileName)
        {
            try
            {
                using (BinaryWriter clW = new BinaryWriter(File.Create(csFileName)))
                {
                    clW.Write(csKENNUNG);
                    foreach (double d in new[] { m_ptUL.X, m_ptUL.Y, m_ptUL.Z, m_ptOR.X, m_ptOR.Y, m_ptOR.Z, Step_RX, Step_HY,
                                                 Rotation, NullValue, ScaleZ, OffsetZ, Einfallen })
                        clW.Write(d);
                    clW.Write(YReversed);
                    clW.Write(With_Z_Extension);
                    clW.Write(m_nCountRX);
                    clW.Write(m_nCountHY);
                    for (int i = 0; i < m_nCountRX; i++)
                        for (int j = 0; j < m_nCountHY; j++)
                        {
                            clW.Write(m_vValueZ[i][j].Defined ? m_vValueZ[i][j].Value : double.NaN);
                            clW.Write(m_vData[i][j].Defined ? m_vData[i][j].Value : double.NaN);
                        }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>.dg4x lesen; undefinierte Knoten kommen als NaN (Defined = false), Update_NaN setzt sie auf NullValue.</summary>
        public static aldenorGridNetExtended Deserialize(string csFileName)
        {
            using (BinaryReader clR = new BinaryReader(File.OpenRead(csFileName)))
            {
                if (clR.ReadString() != csKENNUNG)
                    throw new InvalidDataException(csFileName);
                aldenorGridNetExtended clGrid = new aldenorGridNetExtended();
                clGrid.Set_PointUL(clR.ReadDouble(), clR.ReadDouble(), clR.ReadDouble());
                clGrid.Set_PointOR(clR.ReadDouble(), clR.ReadDouble(), clR.ReadDouble());
                clGrid.Step_RX = clR.ReadDouble();
                clGrid.Step_HY = clR.ReadDouble();
                clGrid.Rotation = clR.ReadDouble();
                clGrid.NullValue = clR.ReadDouble();
                clGrid.ScaleZ = clR.ReadDouble();
                clGrid.OffsetZ = clR.ReadDouble();
                clGrid.Einfallen = clR.ReadDouble();
                clGrid.YReversed = clR.ReadBoolean();
                clGrid.With_Z_Extension = clR.ReadBoolean();
                clGrid.m_nCountRX = clR.ReadInt32();
                clGrid.m_nCountHY = clR.ReadInt32();
                clGrid.m_vValueZ = clGrid.NeuesFeld();
                clGrid.m_vData = clGrid.NeuesFeld();
                for (int i = 0; i < clGrid.m_nCountRX; i++)
                    for (int j = 0; j < clGrid.m_nCountHY; j++)
                    {
                        double dZ = clR.ReadDouble(), dD = clR.ReadDouble();
                        clGrid.m_vValueZ[i][j] = new aldenorGridValue { Value = dZ, Defined = !double.IsNaN(dZ) };
                        clGrid.m_vData[i][j] = new aldenorGridValue { Value = dD, Defined = !double.IsNaN(dD) };
                    }
                return clGrid;
            }
        }
    }
}
