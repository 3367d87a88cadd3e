/*
 * Splits the 2D overlap of two triangles into at most two surfaces, using the line where the L and
 * H values of the two triangles become equal. Cut2Triangs builds the overlap polygon in m_Fl1 with
 * per-point L and H values, then calls TestDurchdringung to cut it along that crossing line into
 * m_Fl1 and m_Fl2. Surfaces whose L and H values agree at every point are then dropped. Callers
 * read the result from m_nAnzFlaechen, m_Fl1 and m_Fl2, which every call to Cut2Triangs
 * overwrites.
 */
namespace aldenor.DGM
{
    #region CL_melbeVik_Vol2Triang


    using aldenor.Tools;

    internal class CL_melbeVik_Vol2Triang     // ein Dreieck in eine Hoehenstufe zerschneiden, plus überschüssige Fläche
    {
        /// <summary>
        /// Number of valid surfaces after Cut2Triangs: 0 means none, 1 means only m_Fl1 and 2 means
        /// m_Fl1 and m_Fl2.
        /// </summary>
        internal int                m_nAnzFlaechen;        // Anzahl der Teilflächen
        /// <summary>
        /// Both surfaces are created once and reused, so each call overwrites the previous result
        /// in place.
        /// </summary>
        internal CL_melbeVik_VolFlaeche  m_Fl1        = new CL_melbeVik_VolFlaeche();
        internal CL_melbeVik_VolFlaeche  m_Fl2        = new CL_melbeVik_VolFlaeche();

        internal CL_melbeVik_Vol2Triang()
        {
            m_nAnzFlaechen             = 0;
        }

        /// <summary>
        /// Resets both surfaces and the surface count first, so an early return always leaves a
        /// consistent empty or partial result.
        /// </summary>
        internal void Cut2Triangs(CL_melbeVik_VolTriang clDreieckL, CL_melbeVik_VolTriang clDreieckH)
        {
            m_Fl1.m_nAnzPkt   = 0;
            m_Fl2.m_nAnzPkt   = 0;
            m_nAnzFlaechen               = 0;

            m_Fl1.FlaechenSchnittTriang(clDreieckL, clDreieckH);
            if (m_Fl1.m_nAnzPkt > 0)
            {
                // Fills m_dZD1L from clDreieckL and m_dZD2H from clDreieckH at the same polygon
                // points; if either Interpoliere call returns false, the polygon is discarded.
                if (!clDreieckL.Interpoliere(m_Fl1.m_Pkt, m_Fl1.m_nAnzPkt, m_Fl1.m_dZD1L))  m_Fl1.m_nAnzPkt    = 0;
                else { if (!clDreieckH.Interpoliere(m_Fl1.m_Pkt, m_Fl1.m_nAnzPkt, m_Fl1.m_dZD2H))  m_Fl1.m_nAnzPkt    = 0; }
            }
            if(m_Fl1.m_nAnzPkt == 0) return;
            m_nAnzFlaechen   = 1;
            // Inserts the points where L equals H into m_Fl1 and, if there are two such points,
            // moves one side of the polygon into m_Fl2.
            TestDurchdringung();

            if (m_nAnzFlaechen == 2)
            {
                // Returns as soon as m_Fl2 has one point with L != H, keeping both surfaces; if L
                // == H at every point of m_Fl2, it carries no difference and is dropped.
                for (int i = 0; i < m_Fl2.m_nAnzPkt; i++)
                    if (m_Fl2.m_dZD1L[i] != m_Fl2.m_dZD2H[i]) return;
                m_Fl2.m_nAnzPkt = 0;
                m_nAnzFlaechen = 1;
            }
            // Same test for m_Fl1: if L == H at every point, the result becomes zero surfaces.
            for (int i = 0; i < m_Fl1.m_nAnzPkt; i++)
                if (m_Fl1.m_dZD1L[i] != m_Fl1.m_dZD2H[i]) return;
            m_Fl1.m_nAnzPkt = 0;
            m_nAnzFlaechen = 0;
        }

        /// <summary>
        /// Walks m_Fl1 looking for two places where L - H changes sign or is zero, inserting a new
        /// point wherever an edge crosses L == H. With two such indices it splits the polygon
        /// there: points ind1..ind2 go to m_Fl2, and m_Fl1 keeps 0..ind1 plus ind2..end, so both
        /// keep the segment between them. For example, with 6 points and ind1 = 1, ind2 = 4, m_Fl2
        /// gets 1,2,3,4 and m_Fl1 becomes 0,1,4,5.
        /// </summary>
        internal void TestDurchdringung()
        {

            int n1 = 0;
            int ind1 = -1;
            int ind2 = -1;

            m_nAnzFlaechen               = 1;
            m_Fl2.m_nAnzPkt    = 0;


            int nAnz        = 0;
            #region modifikation of coordinates
            for (int i0 = 0; i0 < m_Fl1.m_nAnzPkt; i0++)
            {
                int i1      = CL_aldenorTools.PRED(i0, m_Fl1.m_nAnzPkt);
                int i2      = CL_aldenorTools.SUCC(i0, m_Fl1.m_nAnzPkt);
                // Matches either an edge i0→i2 whose L - H sign flips, or a vertex i0 with L == H
                // whose neighbours i1 and i2 lie on opposite sides.
                if (m_Fl1.m_dZD1L[i0] < m_Fl1.m_dZD2H[i0] && m_Fl1.m_dZD1L[i2] > m_Fl1.m_dZD2H[i2]
                    || m_Fl1.m_dZD1L[i0] > m_Fl1.m_dZD2H[i0] && m_Fl1.m_dZD1L[i2] < m_Fl1.m_dZD2H[i2]
                    || m_Fl1.m_dZD1L[i0] == m_Fl1.m_dZD2H[i0] && m_Fl1.m_dZD1L[i1] < m_Fl1.m_dZD2H[i1] && m_Fl1.m_dZD1L[i2] > m_Fl1.m_dZD2H[i2]
                    || m_Fl1.m_dZD1L[i0] == m_Fl1.m_dZD2H[i0] && m_Fl1.m_dZD1L[i1] > m_Fl1.m_dZD2H[i1] && m_Fl1.m_dZD1L[i2] < m_Fl1.m_dZD2H[i2]) 
                {
                    if (m_Fl1.m_dZD1L[i0] != m_Fl1.m_dZD2H[i0])
                    {
                        double dWX  = m_Fl1.m_Pkt[i2].X - m_Fl1.m_Pkt[i0].X;
                        double dWY  = m_Fl1.m_Pkt[i2].Y - m_Fl1.m_Pkt[i0].Y;
                        double dZ1  = m_Fl1.m_dZD1L[i2] - m_Fl1.m_dZD1L[i0];
                        double dZ2  = m_Fl1.m_dZD2H[i2] - m_Fl1.m_dZD2H[i0];
                        // Fraction along edge i0→i2 where L - H reaches zero; for example L 10→14
                        // and H 12→13 give dQ = (12-10)/(4-1) = 2/3, and both values are 12.667 at
                        // the new point.
                        double dQ   = (m_Fl1.m_dZD2H[i0] - m_Fl1.m_dZD1L[i0]) / (dZ1 - dZ2);
                        nAnz++;
                        // An edge that wraps to point 0 gets its new point appended at the end
                        // instead of at index 0.
                        if (i2 == 0) i2 = m_Fl1.m_nAnzPkt;
                        // Shifts points from i2 upward by one to make room; this writes index
                        // m_nAnzPkt, so the count must stay below MAX_PKT_VOLFLAECHE.
                        for (int k = m_Fl1.m_nAnzPkt; k > i2; k--) 
                        {
                            m_Fl1.m_Pkt[k].X    = m_Fl1.m_Pkt[k - 1].X;
                            m_Fl1.m_Pkt[k].Y    = m_Fl1.m_Pkt[k - 1].Y;
                            m_Fl1.m_dZD1L[k]  = m_Fl1.m_dZD1L[k - 1];
                            m_Fl1.m_dZD2H[k]  = m_Fl1.m_dZD2H[k - 1];
                        }
                        m_Fl1.m_Pkt[i2].X      = m_Fl1.m_Pkt[i0].X + dWX * dQ;
                        m_Fl1.m_Pkt[i2].Y      = m_Fl1.m_Pkt[i0].Y + dWY * dQ;
                        m_Fl1.m_dZD1L[i2]    = m_Fl1.m_dZD1L[i0] + dZ1 * dQ;
                        // The inserted point lies on the crossing line, so its H value is set to
                        // its L value exactly and later == tests match it.
                        m_Fl1.m_dZD2H[i2]    = m_Fl1.m_dZD1L[i2];
                        if (nAnz == 1) ind1 = i2;
                        else           ind2 = i2;
                        m_Fl1.m_nAnzPkt++;
                        // Skips over the point just inserted so it is not examined again as i0.
                        i0++;
                    }
                    else 
                    {
                        // The vertex itself already has L == H, so it is taken as a crossing point
                        // without inserting anything.
                        nAnz++;
                        if (nAnz == 1) ind1 = i0;
                        else           ind2 = i0;
                    }
                    if (nAnz == 2) break;
                }
            }
            if (nAnz == 0) return;
            #endregion modifikation of coordinates

            if (nAnz == 1)
            {
                // With only one crossing, any other vertex where L == H serves as the second split
                // point.
                for (int i0 = 0; i0 < m_Fl1.m_nAnzPkt; i0++)
                {
                    if (m_Fl1.m_dZD1L[i0] == m_Fl1.m_dZD2H[i0] && i0 != ind1) 
                    {
                        nAnz++;
                        ind2    = i0;
                        break;
                    }
                }
            }
            if (nAnz < 2) return;
            // Sorts the two indices so that the copy loops below run forward.
            if (ind2 < ind1) { n1 = ind2; ind2 = ind1; ind1 = n1; }

            int i           = 0;
            for (int j = ind1; j <= ind2; j++) 
            {
                m_Fl2.m_Pkt[i].X      = m_Fl1.m_Pkt[j].X;
                m_Fl2.m_Pkt[i].Y      = m_Fl1.m_Pkt[j].Y;
                m_Fl2.m_dZD1L[i]    = m_Fl1.m_dZD1L[j];
                m_Fl2.m_dZD2H[i]    = m_Fl1.m_dZD2H[j];
                i++;
            }
            m_Fl2.m_nAnzPkt   = i;
            // Moves points ind2..end down to just after ind1, which drops the points strictly
            // between ind1 and ind2 from m_Fl1.
            i               = ind1 + 1;
            for (int j = ind2; j < m_Fl1.m_nAnzPkt; j++) 
            {
                m_Fl1.m_Pkt[i].X      = m_Fl1.m_Pkt[j].X;
                m_Fl1.m_Pkt[i].Y      = m_Fl1.m_Pkt[j].Y;
                m_Fl1.m_dZD1L[i]    = m_Fl1.m_dZD1L[j];
                m_Fl1.m_dZD2H[i]    = m_Fl1.m_dZD2H[j];
                i++;
            }
            m_Fl1.m_nAnzPkt   = i;
            m_nAnzFlaechen             = 2;
            // A three-point m_Fl2 whose first and last points are equal in 2D has no area, so it
            // is dropped.
            if (m_Fl2.m_nAnzPkt == 3 && m_Fl2.m_Pkt[0].IDENT_2D(m_Fl2.m_Pkt[2])) 
            {
                m_nAnzFlaechen             = 1;
                m_Fl2.m_nAnzPkt  = 0;
            }
            // If m_Fl1 has no area, m_Fl2 is moved into its place when present; otherwise the
            // single surface is emptied.
            if (m_Fl1.m_nAnzPkt == 3 && m_Fl1.m_Pkt[0].IDENT_2D(m_Fl1.m_Pkt[2])) 
            {
                if (m_nAnzFlaechen == 2)
                {
                    for (int j = 0; j < m_Fl2.m_nAnzPkt; j++) 
                    {
                        m_Fl1.m_Pkt[j].X    = m_Fl2.m_Pkt[j].X;
                        m_Fl1.m_Pkt[j].Y    = m_Fl2.m_Pkt[j].Y;
                        m_Fl1.m_dZD1L[j]  = m_Fl2.m_dZD1L[j];
                        m_Fl1.m_dZD2H[j]  = m_Fl2.m_dZD2H[j];
                    }
                    m_Fl1.m_nAnzPkt = m_Fl2.m_nAnzPkt;
                    m_nAnzFlaechen = 1;
                    m_Fl2.m_nAnzPkt = 0;
                }
                else 
                {
                    m_nAnzFlaechen = 1;
                    m_Fl1.m_nAnzPkt = 0;
                }
            }
        }
    }
    #endregion CL_melbeVik_Vol2Triang
}
