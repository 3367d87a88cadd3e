/*
 * Adds up Auftrag and Abtrag amounts and their areas per cell of a fixed grid. It also provides a
 * triangle type that stores three 3D vertices and their bounding box. The triangle can test
 * whether its corners lie inside another triangle in xy. It can interpolate Z from the plane
 * through its vertices and compute the volume between two surfaces over its area. The geometric
 * methods read the vertices stored by Set, so Set must run first, either directly or through the
 * three-point constructor.
 */
using System;

using aldenor.GEO;
using aldenor.Tools;

namespace aldenor.DGM
{
    /// <summary>
    /// One grid cell: summed Auftrag and Abtrag values, plus the areas that contributed to each,
    /// kept separately.
    /// </summary>
    internal struct S_dgmVOLRASTER
    {
        internal double dAuftrag;
        internal double dAbtrag;
        internal double dFlaecheAuftrag;
        internal double dFlaecheAbtrag;

        internal S_dgmVOLRASTER(double x, double y)
        {
            dAuftrag = x;
            dAbtrag = y;
            dFlaecheAuftrag = 0.0;
            dFlaecheAbtrag = 0.0;
        }
    }

    /// <summary>
    /// Auftrag und Abtrag auf einem regelmäßigen Raster in der xy-Ebene
    /// </summary>
    public class CL_melbeVik_AufAbtragRaster
    {
        /// <summary>
        /// Indexed [nRX, nHY]; its dimensions equal m_nCount_RX by m_nCount_HY.
        /// </summary>
        private S_dgmVOLRASTER[,] m_clAbAufRaster;

        private int m_nCount_RX;
        private int m_nCount_HY;

        /// <summary>
        /// Every cell starts with all four sums at zero. A negative count makes the array
        /// allocation throw.
        /// </summary>
        public CL_melbeVik_AufAbtragRaster( int nCount_RX, int nCount_HY )
        {
            m_nCount_RX = nCount_RX;
            m_nCount_HY = nCount_HY;

            m_clAbAufRaster = new S_dgmVOLRASTER[nCount_RX, nCount_HY];
            if (m_clAbAufRaster == null) 
            { 
                m_nCount_RX = 0; 
                m_nCount_HY = 0; 
            }
            else
            {
                for (int i = 0; i < m_nCount_RX; i++) 
                {
                    for (int j = 0; j < m_nCount_HY; j++) m_clAbAufRaster[i, j] = new S_dgmVOLRASTER( 0.0, 0.0 );
                }
            }
        }

        public int CountRX { get { return m_nCount_RX; } }
        public int CountHY { get { return m_nCount_HY; } }

        /// <summary>
        /// Alle Werte auf Null setzen
        /// </summary>
        public void SetZero()
        {
            if( m_clAbAufRaster == null ) return;

            for( int i = 0; i < m_nCount_RX; i++ )
            {
                for( int j = 0; j < m_nCount_HY; j++ ) 
                {
                    // Clears values and areas but keeps the grid dimensions.
                    m_clAbAufRaster[i, j].dAbtrag = 0.0;
                    m_clAbAufRaster[i, j].dAuftrag = 0.0;
                    m_clAbAufRaster[i, j].dFlaecheAuftrag = 0.0;
                    m_clAbAufRaster[i, j].dFlaecheAbtrag = 0.0;
                }
            }
        }

        /// <summary>
        /// Any index outside the grid is silently ignored, so that contribution is lost. Otherwise
        /// the value and the area are added to the cell's running sums.
        /// </summary>
        public void AddAuftrag( int nRX, int nHY, double dAuftrag, double dFlaeche )
        {
            if (nRX < 0 || nRX >= m_nCount_RX) return;
            if (nHY < 0 || nHY >= m_nCount_HY) return;

            m_clAbAufRaster[nRX, nHY].dAuftrag += dAuftrag;
            m_clAbAufRaster[nRX, nHY].dFlaecheAuftrag += dFlaeche;
        }

        public void AddAbtrag( int nRX, int nHY, double dAbtrag, double dFlaeche )
        {
            if (nRX < 0 || nRX >= m_nCount_RX) return;
            if (nHY < 0 || nHY >= m_nCount_HY) return;

            m_clAbAufRaster[nRX, nHY].dAbtrag += dAbtrag;
            m_clAbAufRaster[nRX, nHY].dFlaecheAbtrag += dFlaeche;
        }

        /// <summary>
        /// Returns 0.0 outside the grid, which looks the same as an empty cell.
        /// </summary>
        public double Auftrag( int nRX, int nHY )
        {
            if (nRX < 0 || nRX >= m_nCount_RX) return 0.0;
            else if (nHY < 0 || nHY >= m_nCount_HY) return 0.0;

            else return m_clAbAufRaster[nRX, nHY].dAuftrag;
        }

        public double Abtrag( int nRX, int nHY )
        {
            if (nRX < 0 || nRX >= m_nCount_RX) return 0.0;
            else if (nHY < 0 || nHY >= m_nCount_HY) return 0.0;

            else return m_clAbAufRaster[nRX, nHY].dAbtrag;
        }
    }

    /// <summary>
    /// Dreiecksberechnungen für Höhendifferenzen DZ1 = f(x,y) und DZ2 = f(x,y) 
    /// oder Interpolation Z=f(x,y).
    /// </summary>
    public class CL_melbeVik_VolTriang
    {
        /// <summary>
        /// Axis-aligned bounds of the three vertices, refreshed by Set; the default constructor
        /// leaves them at zero.
        /// </summary>
        internal double m_dXmin;
        internal double m_dXmax;
        internal double m_dYmin;
        internal double m_dYmax;
        internal double m_dZmin;
        internal double m_dZmax;

        /// <summary>
        /// Set writes into these three existing objects through their own Set, instead of storing
        /// the caller's references.
        /// </summary>
        internal Point3D[] m_Koordinaten = new Point3D[3];

        public CL_melbeVik_VolTriang()
        {
            m_Koordinaten[0] = new Point3D();
            m_Koordinaten[1] = new Point3D();
            m_Koordinaten[2] = new Point3D();
            m_dXmin = 0.0;
            m_dXmax = 0.0;
            m_dYmin = 0.0;
            m_dYmax = 0.0;
            m_dZmin = 0.0;
            m_dZmax = 0.0;
        }

        internal CL_melbeVik_VolTriang( Point3D Pkt1, Point3D Pkt2, Point3D Pkt3 )
        {
            m_Koordinaten[0] = new Point3D();
            m_Koordinaten[1] = new Point3D();
            m_Koordinaten[2] = new Point3D();

            Set( Pkt1, Pkt2, Pkt3 );
        }

        /// <summary>
        /// Bounds start at vertex 0 and widen over vertices 1 and 2. Example: X values 4, 1, 7 give
        /// m_dXmin 1 and m_dXmax 7.
        /// </summary>
        public void Set( Point3D Pkt1, Point3D Pkt2, Point3D Pkt3 )
        {
            m_Koordinaten[0].Set( Pkt1 );
            m_Koordinaten[1].Set( Pkt2 );
            m_Koordinaten[2].Set( Pkt3 );

            m_dXmin = m_Koordinaten[0].X; m_dXmax = m_Koordinaten[0].X;
            m_dYmin = m_Koordinaten[0].Y; m_dYmax = m_Koordinaten[0].Y;
            m_dZmin = m_Koordinaten[0].Z; m_dZmax = m_Koordinaten[0].Z;

            for (int i = 1; i < 3; i++)
            {
                m_dXmin = Math.Min( m_Koordinaten[i].X, m_dXmin );
                m_dXmax = Math.Max( m_Koordinaten[i].X, m_dXmax );
                m_dYmin = Math.Min( m_Koordinaten[i].Y, m_dYmin );
                m_dYmax = Math.Max( m_Koordinaten[i].Y, m_dYmax );
                m_dZmin = Math.Min( m_Koordinaten[i].Z, m_dZmin );
                m_dZmax = Math.Max( m_Koordinaten[i].Z, m_dZmax );
            }
        }

        /// <summary>
        /// Bestimme, ob ein Dreieck innerhalb eines anderen Dreiecks liegt
        /// </summary>
        /// <param name="Dreieck2">Umschließendes Dreieck</param>
        /// <returns>true, alle drei Eckpunkte liegen innerhalb, sonst false</returns>
        internal bool TriangInTriang( CL_melbeVik_VolTriang Dreieck2 )
        {
            double dNenner;

            // a,b and c,d are the xy edges from vertex 2 of Dreieck2 to its vertices 1 and 0.
            // dNenner is their cross product and is zero when Dreieck2 has no area in xy.
            double a = Dreieck2.m_Koordinaten[1].X - Dreieck2.m_Koordinaten[2].X;
            double b = Dreieck2.m_Koordinaten[1].Y - Dreieck2.m_Koordinaten[2].Y;
            double c = Dreieck2.m_Koordinaten[0].X - Dreieck2.m_Koordinaten[2].X;
            double d = Dreieck2.m_Koordinaten[0].Y - Dreieck2.m_Koordinaten[2].Y;

            dNenner = (c * b - a * d);
            if (dNenner == 0)       // Entartetes Dreieck
                return false;

            double X, Y, nom1, nom2;
            int k = 0;

            while( k < 3 )
            {
                nom2 = m_Koordinaten[k].X - Dreieck2.m_Koordinaten[2].X;
                nom1 = m_Koordinaten[k].Y - Dreieck2.m_Koordinaten[2].Y;

                // Cramer's rule gives each corner as vertex 2 plus X times edge c,d plus Y times
                // edge a,b. X is therefore the weight of vertex 0 and Y the weight of vertex 1.
                X = (b * nom2 - a * nom1) / dNenner;
                Y = (c * nom1 - d * nom2) / dNenner;

                // A corner counts as inside when X ≥ 0, Y ≥ 0 and X + Y ≤ 1, so points on an edge
                // pass; the first corner outside returns false. Example: Dreieck2
                // (1,0),(0,1),(0,0) and corner (0.25,0.25) give X = Y = 0.25, sum 0.5, inside. Z
                // is ignored.
                if (X < 0.0 || X > 1.0 ) return false;
                if (Y < 0.0 || Y > 1.0 ) return false;
                if (Y > 1.0 - X) return false; // Nicht im unteren Dreieck

                k++;
            }

            // Alle drei Eckpunkte im Dreieck, dann innenliegend
            return true;
        }

        /// <summary>
        /// Z-Berechnung innerhalb des Dreiecks mit Koordinaten
        /// </summary>
        /// <param name="koord">Koordinatenpunkte</param>
        /// <param name="nAnzPkt">Anzahl in koord</param>
        /// <param name="dZ">Z-Koordinate die berechnet wird, die sollten auf dem Dreick liegen.</param>
        /// <returns>true: Berechnung erfolgreich, sonst false</returns>
        internal bool Interpoliere(Point3D[] koord, int nAnzPkt, double[] dZ)
        {
            double a, b, c, d, e, f, dZi;
            // Edge vectors: h,k = V1−V0, i,l = V2−V1, j,m = V0−V2.
            double h = m_Koordinaten[1].X - m_Koordinaten[0].X;
            double i, j, k, l, m, n;
            i = m_Koordinaten[2].X - m_Koordinaten[1].X;
            j = m_Koordinaten[0].X - m_Koordinaten[2].X;
            k = m_Koordinaten[1].Y - m_Koordinaten[0].Y;
            l = m_Koordinaten[2].Y - m_Koordinaten[1].Y;
            m = m_Koordinaten[0].Y - m_Koordinaten[2].Y;
            // n, p and q are each twice the signed xy area, built from different edge pairs; zero
            // means the vertices are collinear. On false, dZ is left untouched.
            n = h * l - k * i;
            double p = (i * m - l * j);
            double q = (j * k - m * h);

            if( n == 0 || p == 0 || q == 0) return false; // Dreieck eine Gerade

            // No containment test is made, so points outside the triangle are extrapolated from
            // the same plane. koord and dZ need at least nAnzPkt entries.
            for( int nPunkt = 0; nPunkt < nAnzPkt; nPunkt++ )
            {
                a = m_Koordinaten[0].X - koord[nPunkt].X;
                b = m_Koordinaten[1].X - koord[nPunkt].X;
                c = m_Koordinaten[2].X - koord[nPunkt].X;

                d = m_Koordinaten[0].Y - koord[nPunkt].Y;
                e = m_Koordinaten[1].Y - koord[nPunkt].Y;
                f = m_Koordinaten[2].Y - koord[nPunkt].Y;

                // Each factor is that vertex's barycentric weight for the point, and the weighted
                // sum of the vertex Z values gives the plane height. Example: vertices
                // (0,0,0),(1,0,3),(0,1,6) at (0.5,0.5) have weights 0, 0.5 and 0.5, giving 1.5 + 3
                // = 4.5.
                dZi = (b * l - e * i) / n * m_Koordinaten[0].Z;
                dZi = dZi + (c * m - f * j) / p * m_Koordinaten[1].Z;
                dZi = dZi + (a * k - d * h) / q * m_Koordinaten[2].Z;

                dZ[nPunkt] = dZi;
            }

            return true;
        }

        /// <summary>
        /// Bestimme das Dreiecksvolumen und die Dreiecksflaeche.
        /// </summary>
        /// <param name="dZF1">Z-Werte der ersten Fläche an den Eckpunkten</param>
        /// <param name="dZF2">Z-Werte der zweiten Fläche an den Eckpunkten</param>
        /// <param name="dZReferenz">Referenzkoordinate in Z</param>
        /// <param name="dFlaeche">rückgelieferte Fläche</param>
        /// <returns>Volumen</returns>
        internal double DeltaVolumen( double[] dZF1, double[] dZF2, double dZReferenz, out double dFlaeche )
        {
            int i = 0;
            double dVol1 = 0.0;
            double dVol2 = 0.0;
            dFlaeche = 0.0;

            int n;

            while( i < 3 )
            {
                n = CL_aldenorTools.SUCC( i, 3 );
                // Shoelace sum over the edge from vertex i to vertex SUCC(i, 3). Taking half its
                // absolute value gives the xy area whatever the vertex orientation.
                dFlaeche = dFlaeche + (m_Koordinaten[i].X - m_Koordinaten[n].X) * (m_Koordinaten[i].Y + m_Koordinaten[n].Y);
                i++;
            }
            dFlaeche = Math.Abs(dFlaeche) * 0.5;

            double dZi, dZo;
            // The reference height cancels in dVol1 − dVol2, so the result is the area times (mean
            // of dZF2 − mean of dZF1). Example: area 2 and means 10 and 12 give 4.
            dZi = dZReferenz - (dZF1[0] + dZF1[1] + dZF1[2]) / 3.0;
            dZo = dZReferenz - (dZF2[0] + dZF2[1] + dZF2[2]) / 3.0;

            dVol1 = dFlaeche * dZi;
            dVol2 = dFlaeche * dZo;

            // Rounded to six decimals; the result is positive when the second surface lies higher
            // on average.
            return Math.Round( dVol1 - dVol2, 6 );
        }
    }
}
