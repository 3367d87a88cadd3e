/*
 * Holds a polygon of up to MAX_PKT_VOLFLAECHE points, with two values per point in m_dZD1L and
 * m_dZD2H. FlaechenSchnittTriang fills it with the 2D overlap of two triangles. It maps the second
 * triangle into the frame where the first becomes the unit triangle (0,0),(1,0),(0,1), clips
 * against x = 0, y = 0 and y = 1 - x, cleans the result and maps it back. OutOfNormDreieck is the
 * early-out test between clipping steps. Cut2Triangs adds the per-point values of both triangles,
 * and FindPktDLine inserts the points where those two values become equal.
 */
namespace aldenor.DGM
{
    #region CL_melbeVik_VolFlaeche

    using System;

    using aldenor.GEO;
    using aldenor.TG;
    using aldenor.Tools;

    public class CL_melbeVik_VolFlaeche
    {
        /// <summary>
        /// Fixed capacity; no method here checks it before writing, so polygons and inserted points
        /// must fit in 15 entries.
        /// </summary>
        internal const int  MAX_PKT_VOLFLAECHE   = 15;
        internal int m_nAnzPkt;
        /// <summary>
        /// All three arrays are allocated once and the Point3D entries are reused through Set or
        /// X/Y assignment, so entries beyond m_nAnzPkt hold leftover data.
        /// </summary>
        internal Point3D[]  m_Pkt                = new Point3D[MAX_PKT_VOLFLAECHE];
        internal double[]   m_dZD1L              = new double[MAX_PKT_VOLFLAECHE];
        internal double[]   m_dZD2H              = new double[MAX_PKT_VOLFLAECHE];
        //
        #region constructor
        public CL_melbeVik_VolFlaeche()
        {
            m_nAnzPkt   = 0;
            for (int i=0; i < MAX_PKT_VOLFLAECHE; i++) 
            {
                m_Pkt[i]    = new Point3D();
                m_dZD1L[i]  = 0;
                m_dZD2H[i]  = 0;
            }
        }
        #endregion constructor
        #region properties
        /// <summary>
        /// Returns the live internal array, not a copy sized to Count.
        /// </summary>
        public Point3D[] Points
        {
            get { return m_Pkt; }
        }
        public int  Count
        {
            get { return m_nAnzPkt; }
        }
        #endregion properties
        #region methods
        //
        #region methods internal: _flaeche_out_of_triangle
        internal bool OutOfNormDreieck()                      
        // test contour, if it lies inside of the right-angled triangle with coordinates [(0,0,0),(1,0,0),(0,1,0)]
        {
            // Returns true when the polygon surely misses the unit triangle: its bounding box lies
            // at or beyond x = 1 or x = 0, at or beyond y = 1 or y = 0, or every point lies on or
            // beyond y = 1 - x. Touching an edge counts as outside. With m_nAnzPkt = 0, nLeft
            // equals the count, so an empty polygon is reported outside.
            int     nLeft;

            double d1                = m_Pkt[0].X;
            double d2                = m_Pkt[0].X;
            for (int i = 1; i < m_nAnzPkt; i++ )
            {
                d1  = Math.Min(m_Pkt[i].X, d1);
                d2  = Math.Max(m_Pkt[i].X, d2);
            }
            if (d1 >= 1) return true;
            if (d2 <= 0) return true;

            d1  = m_Pkt[0].Y;
            d2  = m_Pkt[0].Y;
            for (int i = 1; i < m_nAnzPkt; i++ )
            {
                d1  = Math.Min(m_Pkt[i].Y, d1);
                d2  = Math.Max(m_Pkt[i].Y, d2);
            }
            if (d1 >= 1) return true;
            if (d2 <= 0) return true;

            nLeft   = 0;
            // For example (0.6,0.6), (0.9,0.2) and (0.5,0.8) pass both box tests, but each has Y
            // >= 1 - X, so all three are on the far side.
            for (int i = 0; i < m_nAnzPkt; i++) if (m_Pkt[i].Y >= 1-m_Pkt[i].X) nLeft++;
            if (nLeft == m_nAnzPkt) return true;

            return false;
        }
        #endregion methods internal: _flaeche_out_of_triangle
        //
        #region methods public: _flaeche_schnitt_triang
        public void FlaechenSchnittTriang(CL_melbeVik_VolTriang clDreieck1, CL_melbeVik_VolTriang clDreieck2 )
        {
            // Computes the 2D overlap polygon of the two triangles into m_Pkt and m_nAnzPkt;
            // m_nAnzPkt = 0 means no overlap.
            int             i0, i1 = 0;
            int             n0, n1, n2, n3;
            double          det, Alpha, Beta, A1, A2, B1, B2;
            Point3D pk1 = new Point3D(), pk2 = new Point3D();
            Point3D vn1 = new Point3D(), vn2 = new Point3D();

            m_nAnzPkt   = 0;

            // When one triangle lies inside the other, the overlap is simply the inner triangle's
            // three vertices.
            if (clDreieck1.TriangInTriang(clDreieck2))             
            // triangle 1 lies inside of triangle 2
            {
                for (int i = 0; i < 3; i++) m_Pkt[i].Set(clDreieck1.m_Koordinaten[i]);
                m_nAnzPkt   = 3;
            }
            else if (clDreieck2.TriangInTriang(clDreieck1))      
            // triangle 2 lies inside of triangle 1
            {
                for (int i = 0; i < 3; i++) m_Pkt[i].Set(clDreieck2.m_Koordinaten[i]);
                m_nAnzPkt   = 3;
            }
            else            
            // triangle 1 cuts triangle2, find polygon of intersection
            {
                // Edge vectors from vertex 2 of triangle 1: (A2,B2) leads to vertex 0 and (A1,B1)
                // leads to vertex 1. In this frame vertex 2 maps to (0,0), vertex 0 maps to (1,0)
                // and vertex 1 maps to (0,1).
                A1  = clDreieck1.m_Koordinaten[1].X - clDreieck1.m_Koordinaten[2].X;
                B1  = clDreieck1.m_Koordinaten[1].Y - clDreieck1.m_Koordinaten[2].Y;
                A2  = clDreieck1.m_Koordinaten[0].X - clDreieck1.m_Koordinaten[2].X;
                B2  = clDreieck1.m_Koordinaten[0].Y - clDreieck1.m_Koordinaten[2].Y;
                det = A2 * B1 - A1 * B2;
                // A zero determinant means triangle 1 has collinear vertices, so the result stays
                // empty.
                if (det == 0) return;

                for (int i = 0; i < 3; i++)
                {
                    Alpha           = clDreieck2.m_Koordinaten[i].X - clDreieck1.m_Koordinaten[2].X;
                    Beta            = clDreieck2.m_Koordinaten[i].Y - clDreieck1.m_Koordinaten[2].Y;
                    // Cramer's rule solves A2*x + A1*y = Alpha and B2*x + B1*y = Beta, giving the
                    // coordinates of triangle 2's vertex in the unit frame.
                    m_Pkt[i].X        = (B1 * Alpha - A1 * Beta) / det;
                    m_Pkt[i].Y        = (A2 * Beta - B2 * Alpha) / det;
                    m_Pkt[i].Z        = 0;
                }
                n3              = 3;

                #region cut with x == 0
                double d1 , d2;
                d1  = m_Pkt[0].X;
                d2  = m_Pkt[0].X;
                for (int i = 1; i < n3; i++ )
                {
                    d1  = Math.Min(m_Pkt[i].X, d1);
                    d2  = Math.Max(m_Pkt[i].X, d2);
                }
                // Clipping is needed only when the polygon has points on both sides of x = 0;
                // otherwise it is left as is.
                if (d1 < 0 && d2 > 0)
                {
                    for (i0 = 0; i0 < n3; i0++)
                    {
                        i1 = (i0 + 1) % n3;
                        if (m_Pkt[i0].X <= 0 && m_Pkt[i1].X > 0) break;
                    }
                    // Rotates the point list so that index 0 is the first point with X > 0 after a
                    // point with X <= 0. The points with X > 0 then form the run 0..n0-1.
                    for (int i = 0; i < i1; i++)                         // rotate ist cyclic of order i1
                    {
                        pk1.Set(m_Pkt[0]);
                        for (int j = 0; j < n3 - 1; j++) m_Pkt[j].Set(m_Pkt[j + 1]);
                        m_Pkt[n3 - 1].Set(pk1);
                    }
                    // n0 is the first point with X <= 0, and n2 = n0 - 1 is the last point with X
                    // > 0; n0 >= 1 because point 0 has X > 0.
                    for (n0 = 0; n0 < n3; n0++) if (m_Pkt[n0].X <= 0) break;
                    n2              = n0 - 1;
                    n1              = n0;
                    pk1.X             = 0;
                    pk1.Z             = 0;
                    if (m_Pkt[n1].X == 0) pk1.Y = m_Pkt[n1].Y;
                    else
                    {
                        // Crossing of edge n2→n1 with x = 0 by linear interpolation; for example
                        // (0.5,0.2) to (-0.5,0.6) gives Y = 0.2 - 0.4*0.5/(-1) = 0.4.
                        if (m_Pkt[n2].Y == m_Pkt[n1].Y) pk1.Y = m_Pkt[n2].Y;
                        else pk1.Y            = m_Pkt[n2].Y - (m_Pkt[n1].Y - m_Pkt[n2].Y) * m_Pkt[n2].X / (m_Pkt[n1].X - m_Pkt[n2].X);
                    }
                    // X = -1 marks pk2 as not computed, because a computed pk2 has X = 0.
                    pk2.X  = -1;
                    // Finds the next point with X > 0 after n0, so n2 becomes the last point with
                    // X <= 0, and the edge n2→n0 re-enters x > 0.
                    for (i1 = (n0+1)%n3; i1 != n0; i1 = (i1+1)%n3) if (m_Pkt[i1].X > 0) break;
                    n0              = i1;
                    n2              = (i1 == 0)?n3-1:i1-1;
                    // When the only point with X <= 0 lies exactly on x = 0, that point serves as
                    // the single crossing and no second point is added.
                    if (n2 != n1 || m_Pkt[n2].X != 0)
                    {
                        pk2.X         = 0;
                        pk2.Z         = 0;
                        if (m_Pkt[n2].X == 0) pk2.Y = m_Pkt[n2].Y;
                        else
                        {
                            if (m_Pkt[n2].Y == m_Pkt[n0].Y) pk2.Y = m_Pkt[n2].Y;
                            else pk2.Y        = m_Pkt[n2].Y - (m_Pkt[n0].Y - m_Pkt[n2].Y) * m_Pkt[n2].X / (m_Pkt[n0].X - m_Pkt[n2].X);
                        }
                    }
                    // Replaces the first point with X <= 0 by the entry crossing and appends the
                    // exit crossing, cutting off all remaining points with X <= 0.
                    m_Pkt[n1].Set(pk1);
                    if (pk2.X >= 0)                          // polygon cuts x>0
                    {
                        n1++;
                        m_Pkt[n1].Set(pk2);
                        n3 = n1 + 1;
                    }
                    m_nAnzPkt   = n3;  
                    // After each clip, a polygon that misses the unit triangle ends the
                    // computation with an empty result.
                    if (OutOfNormDreieck())   
                    {
                        m_nAnzPkt   = 0;
                        return; 
                    }                 // test contour, if it lies inside of the right-angled triangle
                }
                #endregion cut with x == 0

                #region cut with y == 0
                // Same clip against y = 0, with the roles of X and Y swapped.
                d1  = m_Pkt[0].Y;
                d2  = m_Pkt[0].Y;
                for (int i = 1; i < n3; i++)
                {
                    d1  = Math.Min(m_Pkt[i].Y, d1);
                    d2  = Math.Max(m_Pkt[i].Y, d2);
                }
                if (d1 < 0 && d2 > 0)
                {
                    for (i0 = 0; i0 < n3; i0++)
                    {
                        i1 = (i0 + 1) % n3;
                        if (m_Pkt[i0].Y <= 0 && m_Pkt[i1].Y > 0) break;
                    }

                    for (int i = 0; i < i1; i++)                         // rotate ist cyclic of order i1
                    {
                        pk1.Set(m_Pkt[0]);
                        for (int j = 0; j < n3 - 1; j++) m_Pkt[j].Set(m_Pkt[j + 1]);
                        m_Pkt[n3 - 1].Set(pk1);
                    }

                    for (n0 = 0; n0 < n3; n0++) if (m_Pkt[n0].Y <= 0) break;
                    n2              = n0 - 1;
                    n1              = n0;
                    pk1.Y             = 0;
                    pk1.Z             = 0;
                    if (m_Pkt[n1].Y == 0) pk1.X = m_Pkt[n1].X;
                    else
                    {
                        if (m_Pkt[n2].X == m_Pkt[n1].X) pk1.X = m_Pkt[n2].X;
                        else pk1.X = m_Pkt[n2].X - (m_Pkt[n1].X - m_Pkt[n2].X) * m_Pkt[n2].Y / (m_Pkt[n1].Y - m_Pkt[n2].Y);
                    }

                    pk2.Y  = -1;
                    for (i1 = (n0+1)%n3; i1 != n0; i1 = (i1+1)%n3) if (m_Pkt[i1].Y > 0) break;
                    n0              = i1;
                    n2              = (i1 == 0)?n3-1:i1-1;
                    if (n2 != n1 || m_Pkt[n2].Y != 0)
                    {
                        pk2.Y         = 0;
                        pk2.Z         = 0;
                        if (m_Pkt[n2].Y == 0) pk2.X = m_Pkt[n2].X;
                        else
                        {
                            if (m_Pkt[n2].X == m_Pkt[n0].X) pk2.X = m_Pkt[n2].X;
                            else pk2.X        = m_Pkt[n2].X - (m_Pkt[n0].X - m_Pkt[n2].X) * m_Pkt[n2].Y / (m_Pkt[n0].Y - m_Pkt[n2].Y);
                        }
                    }

                    m_Pkt[n1].Set(pk1);
                    if (pk2.Y >= 0)
                                // polygon cuts y>0
                    {
                        n1++;
                        m_Pkt[n1].Set(pk2);
                        n3 = n1 + 1;
                    }
                    m_nAnzPkt   = n3;  
                    if (OutOfNormDreieck())   
                    {
                        m_nAnzPkt   = 0;
                        return; 
                    }                 // test contour, if it lies inside of the right-angled triangle
                }
                #endregion cut with y == 0

                #region cut with y == 1-x
                // Looks for an edge going from beyond the hypotenuse (Y > 1 - X) to on or inside
                // it; n0 is the inner end of that edge. Without such an edge, this clip is
                // skipped.
                n0              = -1;
                for (int i = 0; i < n3; i++)  
                {
                    i1 = (i + 1) % n3;
                    if (m_Pkt[i].Y> 1 - m_Pkt[i].X  && m_Pkt[i1].Y <= 1 - m_Pkt[i1].X )
                    {
                        n0  = i1;
                        break;
                    }
                }   

                if (n0 >= 0)
                {
                    // Rotates that inner point to index 0, so the inside run starts the list.
                    for (int i = 0; i < n0; i++)                         // rotate ist cyclic of order n0
                    {
                        pk1.Set(m_Pkt[0]);
                        for (int j = 0; j < n3 - 1; j++) m_Pkt[j].Set(m_Pkt[j + 1]);
                        m_Pkt[n3 - 1].Set(pk1);
                    }

                    n0              = -1;
                    // n0 becomes the last inside point before the list goes beyond the hypotenuse
                    // again, and n1 = n0 + 1 is the first outside point.
                    for (int i = 0; i < n3 - 1; i++)
                    {
                        i1 = i + 1;
                        if (m_Pkt[i1].Y > 1 - m_Pkt[i1].X ) 
                        {
                            n0  = i;
                            break;
                        }
                    }   
                    if (n0 >= 0)
                    {
                        // vn2 = (1,0) and vn1 = (0,1) are the ends of the hypotenuse given to
                        // Schnittpunkt_2D.
                        vn2.X         = 1;
                        vn2.Y         = 0;
                        vn1.X         = 0;
                        vn1.Y         = 1;
                        n1              = n0 + 1;
                        // An edge lying along y = 0 meets the hypotenuse at (1,0). If the inside
                        // point is already at X = 1, that corner exists, and pk1 is marked unused.
                        if (m_Pkt[n0].Y == 0 && m_Pkt[n1].Y == 0) 
                        {
                            pk1.X     = 1;
                            pk1.Y     = 0;
                            if (m_Pkt[n0].X == 1) pk1.X = -1;
                        }
                        else 
                        {
                            // A false return from Schnittpunkt_2D marks pk1 unused with X = -1.
                            if (!CLgtcTG.Schnittpunkt_2D(pk1, vn2, vn1, m_Pkt[n0], m_Pkt[n1])) pk1.X = -1; 
                        }

                        // The closing edge, from the last point (outside) back to point 0
                        // (inside), gives the re-entry crossing pk2; n3 is reused here as index 0.
                        n2              = n3 - 1;
                        n3              = 0;
                        if (m_Pkt[n2].X == 0 && m_Pkt[n3].X == 0) 
                        {
                            pk2.X     = 0;
                            pk2.Y     = 1;
                            if (m_Pkt[n3].Y == 1) pk2.X = -1;
                        }
                        else 
                        {
                            if (!CLgtcTG.Schnittpunkt_2D(pk2, vn2, vn1, m_Pkt[n2], m_Pkt[n3])) pk2.X = -1; 
                        }

                        // Puts pk1 at n1 and pk2 after it, dropping every point from n1 on. If pk1
                        // and pk2 are equal, only one is kept.
                        if (pk1.X != -1)
                        {
                            if (pk1.X == pk2.X && pk1.Y == pk2.Y) pk2.X = -1;
                            m_Pkt[n1].Set(pk1);
                            n1++;
                            n3              = n1;
                            m_nAnzPkt       = n3;
                        }
                        if (pk2.X != -1)
                        {
                            m_Pkt[n1].Set(pk2);
                            n3            = n1 + 1;
                            m_nAnzPkt     = n3;
                        }
                        if (OutOfNormDreieck())   
                        {
                            m_nAnzPkt   = 0;
                            return; 
                        }                 // test contour, if it lies inside of the right-angled triangle
                    }
                }   
                #endregion cut with y == 1-x

                // Fewer than three points enclose no area, so the result is empty.
                if (m_nAnzPkt < 3) m_nAnzPkt = 0;
                else
                {
                    #region undefined points in polyeder-output out of standard triangle
                    n3              = m_nAnzPkt;
                    i0              = 0;
                    while (i0 < n3)
                    {
                        // Removes any point left outside the box 0..1 in either coordinate,
                        // shifting the rest down; if fewer than three points remain, the result is
                        // empty.
                        if (m_Pkt[i0].X > 1 || m_Pkt[i0].Y > 1 || m_Pkt[i0].X < 0 || m_Pkt[i0].Y < 0)
                        {
                            i1              = i0;
                            for (; i1 < n3 - 1; i1++) m_Pkt[i1].Set(m_Pkt[i1 + 1]);
                            n3 -= 1;
                            m_nAnzPkt       = n3;
                            if (n3 < 3) 
                            {
                                m_nAnzPkt   = 0;
                                return;
                            }
                        }
                        else i0++;
                    }
                    n3              = m_nAnzPkt;
                    i0              = 0;
                    while (i0 < n3)
                    {
                        // Removes consecutive duplicates, including the pair formed by the last
                        // and first points; if fewer than three points remain, the result is
                        // empty.
                        i1              = (i0 + 1) % n3;
                        if (m_Pkt[i0].X == m_Pkt[i1].X && m_Pkt[i0].Y == m_Pkt[i1].Y) 
                        {
                            n0              = i1;
                            for (; n0 < n3 - 1; n0++) m_Pkt[n0].Set(m_Pkt[n0 + 1]);
                            n3 -= 1;
                            m_nAnzPkt       = n3;
                            if (n3 < 3) 
                            {
                                m_nAnzPkt   = 0;
                                return;
                            }
                        }
                        else i0++;
                    }
                    #endregion undefined  points in polyeder-output
                    // Maps each point back to world XY with vertex 2 + x*(A2,B2) + y*(A1,B1), the
                    // inverse of the Cramer step.
                    for (i0 = 0; i0 < n3; i0++)
                    {
                        pk1.Set(m_Pkt[i0]);
                        m_Pkt[i0].X       = clDreieck1.m_Koordinaten[2].X + A2 * pk1.X + A1 * pk1.Y;
                        m_Pkt[i0].Y       = clDreieck1.m_Koordinaten[2].Y + B2 * pk1.X + B1 * pk1.Y;
                    }
                }
            }
        }
        #endregion methods public: _flaeche_schnitt_triang
        //
        #region methods internal: _flaeche_schnitt
        internal void Cut2Triangs(CL_melbeVik_VolTriang clDreieck1, CL_melbeVik_VolTriang clDreieck2)
        {
            // Builds the overlap polygon, then fills m_dZD1L from clDreieck1 and m_dZD2H from
            // clDreieck2 at its points. The two Interpoliere results are not checked here.
            FlaechenSchnittTriang(clDreieck1,clDreieck2);
            if (m_nAnzPkt > 0)
            {
                clDreieck1.Interpoliere(m_Pkt, m_nAnzPkt, m_dZD1L);
                clDreieck2.Interpoliere(m_Pkt, m_nAnzPkt, m_dZD2H);
            }
        }
        #endregion methods internal: flaeche_schnitt
        
        #region methods internal: _flaeche_findkante_zd
        /// <summary>
        /// Finds the two points where the L and H values become equal, inserting new points on
        /// crossing edges as in TestDurchdringung. The indices are returned through the out
        /// parameters, with -1 for any index not found, and the method returns true only when both
        /// are found.
        /// </summary>
        internal bool FindPktDLine(out int nIndP1, out int nIndP2)
        {
            nIndP1      = -1;
            nIndP2      = -1;
            int nAnz    = 0;

            #region modifikation of coordinates
            for (int i0 = 0; i0 < m_nAnzPkt; i0++)
            {
                int i1      = CL_aldenorTools.PRED(i0, m_nAnzPkt);
                int i2      = CL_aldenorTools.SUCC(i0, m_nAnzPkt);
                // Two consecutive points with equal values, after a point whose values differ,
                // form a whole edge on the crossing line and end the search at once.
                if (m_dZD1L[i0] == m_dZD2H[i0] && m_dZD1L[i2] == m_dZD2H[i2] && m_dZD1L[i1] != m_dZD2H[i1]) 
                {
                    nIndP1      = i0;
                    nIndP2      = i2;
                    nAnz       += 2;
                    break;
                }
                else if (m_dZD1L[i0] < m_dZD2H[i0] && m_dZD1L[i2] > m_dZD2H[i2]
                    || m_dZD1L[i0] > m_dZD2H[i0] && m_dZD1L[i2] < m_dZD2H[i2]
                    || m_dZD1L[i0] == m_dZD2H[i0] && m_dZD1L[i1] < m_dZD2H[i1] && m_dZD1L[i2] > m_dZD2H[i2]
                    || m_dZD1L[i0] == m_dZD2H[i0] && m_dZD1L[i1] > m_dZD2H[i1] && m_dZD1L[i2] < m_dZD2H[i2]) 
                {
                    if (m_dZD1L[i0] != m_dZD2H[i0])
                    {
                        double dWX  = m_Pkt[i2].X - m_Pkt[i0].X;
                        double dWY  = m_Pkt[i2].Y - m_Pkt[i0].Y;
                        double dZ1  = m_dZD1L[i2] - m_dZD1L[i0];
                        double dZ2  = m_dZD2H[i2] - m_dZD2H[i0];
                        // Same interpolation as in TestDurchdringung: dQ is the fraction along
                        // edge i0→i2 where L - H is zero, so the new point gets equal L and H.
                        double dQ   = (m_dZD2H[i0] - m_dZD1L[i0]) / (dZ1 - dZ2);
                        nAnz++;
                        // An edge that wraps to point 0 appends its new point at index m_nAnzPkt,
                        // which must still be below MAX_PKT_VOLFLAECHE.
                        if (i2 == 0) i2 = m_nAnzPkt;
                        for (int i = m_nAnzPkt; i > i2; i--) 
                        {
                            m_Pkt[i].X    = m_Pkt[i - 1].X;
                            m_Pkt[i].Y    = m_Pkt[i - 1].Y;
                            m_dZD1L[i]  = m_dZD1L[i - 1];
                            m_dZD2H[i]  = m_dZD2H[i - 1];
                        }
                        m_Pkt[i2].X      = m_Pkt[i0].X + dWX * dQ;
                        m_Pkt[i2].Y      = m_Pkt[i0].Y + dWY * dQ;
                        m_dZD1L[i2]    = m_dZD1L[i0] + dZ1 * dQ;
                        m_dZD2H[i2]    = m_dZD1L[i2];
                        if (nAnz == 1) nIndP1 = i2;
                        else           nIndP2 = i2;
                        m_nAnzPkt++;
                        // Stops right after the second insertion; otherwise i0 steps past the
                        // point just inserted.
                        if (nAnz == 2) break;
                        i0++;
                    }
                    else 
                    {
                        // A vertex that already has equal values counts as a crossing without
                        // inserting anything.
                        nAnz++;
                        if (nAnz == 1) nIndP1 = i0;
                        else           nIndP2 = i0;
                    }
                }
                if (nAnz == 2) break;
            }
            // With fewer than two crossing points there is no line to split on; any points
            // inserted so far stay in the polygon.
            if (nAnz < 2) return false;
            return true;
            #endregion modifikation of coordinates
        }
        #endregion methods internal: findkante_zd      
        //
        #endregion methods
    }
    #endregion CL_melbeVik_VolFlaeche
    
}
