/*
 * Maintains a triangulated terrain model held in four shared collections: m_clPunkte (points, each
 * with an edge list whose entries reference up to two triangles and carry a breakline type),
 * m_clDreieck (triangles), m_clRand (outer boundary polygon) and m_clBrks (breakline polygons).
 * Edge flips pass from interior angles to a convexity test, then to TauscheDreiecke, which swaps a
 * diagonal with rollback, and SwapTriang, which decides whether to flip. eKomprimiereDGM marks
 * points, removes and renumbers them, compacts triangles and purges polygons before rebuilding the
 * edge table. Other methods insert points, delete triangles, split or check polygons and test
 * point-in-triangle.
 */
using System;
using System.Linq;
using aldenor.TG;
using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    /// <summary>
    /// Hauptklasse von  melbeVik
    /// </summary>
    public partial class CL_melbeVik
    {
        #region Dreiecke (Trianguliertes Geländemodell) continue
        /// <summary>
        /// Computes the three interior angles of triangle ind1-ind2-ind3 from its 2D side lengths
        /// by the law of cosines: a, b and c are the sides opposite ind1, ind2 and ind3, so wkl1 is
        /// the angle at ind1 and wkl2 the angle at ind2. Only two arccosines are taken. The third
        /// angle is 200 minus the other two, so results are in the unit where a triangle's angles
        /// sum to 200 (gon), which is what multiplying by aldenorGeo.Rho must yield. Example: an
        /// equilateral triangle gives cosine 0.5 and about 66.667 for every angle.
        /// </summary>
        internal void Triang_Innenwinkel(int ind1, int ind2, int ind3, out double wkl1, out double wkl2, out double wkl3)
        {
            double a, b, c;

            a = m_clPunkte[ind2].m_dKoord.Distance2D(m_clPunkte[ind3].m_dKoord);
            b = m_clPunkte[ind1].m_dKoord.Distance2D(m_clPunkte[ind3].m_dKoord);
            c = m_clPunkte[ind1].m_dKoord.Distance2D(m_clPunkte[ind2].m_dKoord);

            double cosw1 = (b * b + c * c - a * a) / (2 * b * c);
            double cosw2 = (a * a + c * c - b * b) / (2 * a * c);
            // Rounding can push the cosine of a nearly flat angle just outside [-1, 1], where
            // Math.Acos returns NaN; clamping turns it into 200 or 0 instead.
            if (cosw1 < -1) cosw1 = -1;
            if (cosw1 > 1) cosw1 = 1;
            if (cosw2 < -1) cosw2 = -1;
            if (cosw2 > 1) cosw2 = 1;

            wkl1 = Math.Acos(cosw1) * aldenorGeo.Rho;
            wkl2 = Math.Acos(cosw2) * aldenorGeo.Rho;

            // Deriving the third angle keeps the sum exactly 200 and saves a third arccosine.
            wkl3 = 200 - wkl1 - wkl2;
        }
        /// <summary>
        /// Checks whether the quadrilateral formed by triangles ind1-ind2-ind3 and ind1-ind2-ind4,
        /// which share the edge ind1-ind2, allows the diagonal to be switched to ind3-ind4. The
        /// output order of each Triang_Innenwinkel call decides which vertex angle lands in which
        /// variable, and the names do not match the vertices, so read the calls: a3 is the angle at
        /// ind1 and a2 the angle at ind3 in the first triangle, and b1 is the angle at ind1 in the
        /// second.
        /// </summary>
        public bool Dreieckspaar_konvex(int ind1, int ind2, int ind3, int ind4)
        {
            double a1, a2, a3, b1, b2, b3;

            //Alpha Dreieck1
            Triang_Innenwinkel(ind1, ind2, ind3, out a3, out a1, out a2);
            //Beta Dreieck2
            Triang_Innenwinkel(ind1, ind2, ind4, out b1, out b2, out b3);

            // From triangle ind1-ind3-ind4, d_beta3 is the angle at ind1 and d_alpha3 the angle at
            // ind3. The fourth call reuses d_delta4 and overwrites it with the angle at ind3 in
            // triangle ind2-ind3-ind4.
            double d_alpha3, d_beta3, d_gamma4, d_delta4, d_alpha4;

            //Delta Dreieck2
            Triang_Innenwinkel(ind1, ind3, ind4, out d_beta3, out d_alpha3, out d_delta4);
            //Gamma Dreieck1
            Triang_Innenwinkel(ind2, ind3, ind4, out d_gamma4, out d_delta4, out d_alpha4);

            // A near-zero angle at ind3 means ind4 lies almost on one line with ind1 or ind2 as
            // seen from ind3, so the pair is rejected before the tolerance test.
            if (d_delta4 < 0.0001 || d_alpha3 < 0.0001) return false;
            // Convex when the ray from ind3 to ind4 lies inside the angle ind1-ind3-ind2 (neither
            // partial angle exceeds a2), and when the angle ind3-ind1-ind4 equals, within 0.001,
            // the sum of the angles on both sides of the edge ind1-ind2. That equality fails once
            // the sum passes 200. Example with ind1 (0,0), ind2 (1,1), ind3 (1,0), ind4 (0,1): a3
            // = b1 = 50, d_beta3 = 100, a2 = 100 and both angles at ind3 are 50, so the result is
            // true.
            if (d_delta4 <= a2 && d_alpha3 <= a2 && Math.Abs(d_beta3 - (a3 + b1)) < 0.001) return true;
            return false;
        }
        /// <summary>
        /// Flips the shared diagonal ind1-ind2 of clTriang (ind1, ind2, ind3) and clTriang2 (ind1,
        /// ind2, ind4) to ind3-ind4, reusing both triangle objects. Returns true when all six new
        /// edge references are registered. At the first failing UpdateKante it removes the new
        /// references made so far, re-registers the old ones, restores the old vertices and returns
        /// false. ind3 and ind4 must be the vertices opposite the shared edge, as
        /// SwapTriangIfFreeDiagonaleIsBrk derives them with Index3.
        /// </summary>
        public bool TauscheDreiecke(CL_melbeVik_TRIANG clTriang, CL_melbeVik_TRIANG clTriang2, int ind1, int ind2, int ind3, int ind4)
        {
            // Every edge reference of both old triangles is dropped first, including the shared
            // edge once per triangle, so no edge keeps pointing at a triangle whose vertices are
            // about to change.
            m_clPunkte.LoescheKante(ind1, ind2, clTriang);
            m_clPunkte.LoescheKante(ind1, ind3, clTriang);
            m_clPunkte.LoescheKante(ind2, ind3, clTriang);
            m_clPunkte.LoescheKante(ind1, ind2, clTriang2);
            m_clPunkte.LoescheKante(ind1, ind4, clTriang2);
            m_clPunkte.LoescheKante(ind2, ind4, clTriang2);

            // After the flip, clTriang is ind1-ind3-ind4 and clTriang2 is ind2-ind3-ind4; both
            // contain the new diagonal ind3-ind4.
            clTriang.m_lIndPkt1 = ind1;
            clTriang.m_lIndPkt2 = ind3;
            clTriang.m_lIndPkt3 = ind4;
            clTriang2.m_lIndPkt1 = ind2;
            clTriang2.m_lIndPkt2 = ind3;
            clTriang2.m_lIndPkt3 = ind4;

            // Orientation is normalised by CheckCounterClock before any edge is registered against
            // the new triangles.
            clTriang.CheckCounterClock(m_clPunkte);
            clTriang2.CheckCounterClock(m_clPunkte);

            // The six UpdateKante calls form a chain. Each else-branch removes exactly the
            // references added by the calls that succeeded before the failing one, so only the old
            // references get re-added below.
            if (m_clPunkte.UpdateKante(ind1, ind3, clTriang) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
            }
            else if (m_clPunkte.UpdateKante(ind1, ind4, clTriang) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
                m_clPunkte.LoescheKante(ind1, ind3, clTriang);
            }
            else if (m_clPunkte.UpdateKante(ind3, ind4, clTriang) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
                m_clPunkte.LoescheKante(ind1, ind4, clTriang);
                m_clPunkte.LoescheKante(ind1, ind3, clTriang);
            }
            else if (m_clPunkte.UpdateKante(ind2, ind3, clTriang2) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
                m_clPunkte.LoescheKante(ind1, ind4, clTriang);
                m_clPunkte.LoescheKante(ind1, ind3, clTriang);
                m_clPunkte.LoescheKante(ind3, ind4, clTriang);
            }
            else if (m_clPunkte.UpdateKante(ind2, ind4, clTriang2) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
                m_clPunkte.LoescheKante(ind1, ind4, clTriang);
                m_clPunkte.LoescheKante(ind1, ind3, clTriang);
                m_clPunkte.LoescheKante(ind3, ind4, clTriang);
                m_clPunkte.LoescheKante(ind2, ind3, clTriang2);
            }
            else if (m_clPunkte.UpdateKante(ind3, ind4, clTriang2) == null)
            { // Fehler, die Kante konnte nicht eingetragen werden (Evtl. > 50 Triangs angrenzend)
                m_clPunkte.LoescheKante(ind1, ind4, clTriang);
                m_clPunkte.LoescheKante(ind1, ind3, clTriang);
                m_clPunkte.LoescheKante(ind3, ind4, clTriang);
                m_clPunkte.LoescheKante(ind2, ind3, clTriang2);
                m_clPunkte.LoescheKante(ind2, ind4, clTriang2);
            }
            else
                return true;

            // Rollback re-registers the six old edge references and restores the original vertex
            // order, mirroring the removals at the start.
            m_clPunkte.UpdateKante(ind1, ind2, clTriang);
            m_clPunkte.UpdateKante(ind1, ind3, clTriang);
            m_clPunkte.UpdateKante(ind2, ind3, clTriang);
            m_clPunkte.UpdateKante(ind1, ind2, clTriang2);
            m_clPunkte.UpdateKante(ind1, ind4, clTriang2);
            m_clPunkte.UpdateKante(ind2, ind4, clTriang2);

            clTriang.m_lIndPkt1 = ind1;
            clTriang.m_lIndPkt2 = ind2;
            clTriang.m_lIndPkt3 = ind3;
            clTriang2.m_lIndPkt1 = ind1;
            clTriang2.m_lIndPkt2 = ind2;
            clTriang2.m_lIndPkt3 = ind4;

            clTriang.CheckCounterClock(m_clPunkte);
            clTriang2.CheckCounterClock(m_clPunkte);

            return false; // false heisst: rueckgaengig gemacht !
        }
        /// <summary>
        /// In dieser Routine wird der bestehende Code zu sehr durchlöchert
        /// </summary>
        /// <param name="ind1"></param>
        /// <param name="ind2"></param>
        /// <returns></returns>
        private bool SwapTriang(CL_melbeVik_TRIANG clTriang, CL_melbeVik_TRIANG clTriang2,
            int ind1, int ind2, int ind3, int ind4, bool bOptimal)
        {
            // Decides whether to flip the diagonal ind1-ind2 of the pair. Returns
            // TauscheDreiecke's result, or false when no flip is tried. The pair must be convex,
            // and with bOptimal false every convex pair is flipped. With bOptimal true the current
            // diagonal must not be a breakline. The new diagonal ind3-ind4 is then taken either
            // because it is a breakline not yet embedded as a triangle edge, or because its
            // DIST_2_DXDY value is smaller and it is not stored as an edge at all.
            double a3, a4, dist, dist2;
            bool bKonveh, retok;
            bool bDoSwap = false;
            retok = false;

            bKonveh = Dreieckspaar_konvex(ind1, ind2, ind3, ind4);

            if (bKonveh)
            {
                if (bOptimal)
                {
                    if (m_clPunkte.IsBruchkante(ind1, ind2) == E_melbeVik_Poly.KEINE_KANTE)
                    {
                        int nKante;
                        // Breakline case: GetKante returns -1 when no edge ind3-ind4 is stored. If
                        // one is stored but its m_clTriag1 is null, no triangle uses that
                        // breakline segment yet, so the flip is wanted as well.
                        if (m_clPunkte.IsBruchkante(ind3, ind4) != E_melbeVik_Poly.KEINE_KANTE)
                        {
                            int nIndKante = m_clPunkte.GetKante(ind3, ind4, out nKante);
                            bDoSwap = (nIndKante == -1);
                            if (!bDoSwap)
                            {
                                CL_melbeVik_Kante clKante = m_clPunkte[nKante].m_clKanten[nIndKante];
                                bDoSwap = (clKante.m_clTriag1 == null);
                            }
                        }
                        else
                        {
                            // Ordinary case: compares the values aldenorGeo.DIST_2_DXDY gives for
                            // the coordinate differences of the current diagonal and of the
                            // candidate. The flip is done only if the candidate's value is
                            // smaller.
                            a3 = m_clPunkte[ind1].m_dKoord.X - m_clPunkte[ind2].m_dKoord.X;
                            a4 = m_clPunkte[ind1].m_dKoord.Y - m_clPunkte[ind2].m_dKoord.Y;
                            dist = aldenorGeo.DIST_2_DXDY(a3, a4);

                            a3 = m_clPunkte[ind3].m_dKoord.X - m_clPunkte[ind4].m_dKoord.X;
                            a4 = m_clPunkte[ind3].m_dKoord.Y - m_clPunkte[ind4].m_dKoord.Y;
                            dist2 = aldenorGeo.DIST_2_DXDY(a3, a4);

                            if (dist2 < dist && m_clPunkte.GetKante(ind3, ind4, out nKante) == -1) bDoSwap = true;
                        }
                    }
                }
                else
                    bDoSwap = true;
            }

            // Non-convex pairs and rejected cases leave retok false without touching the model.
            if (bDoSwap)
                retok = TauscheDreiecke(clTriang, clTriang2, ind1, ind2, ind3, ind4);

            return retok;
        }

        /// <summary>
        /// Forces breakline segments into the triangulation, then reports those still missing.
        /// Returns 1 when every breakline edge has a triangle. Otherwise the last such edge
        /// decides: 0 when bDoErrMsg is set and ErrorDateiOpen is true, so messages were printed,
        /// and -1 otherwise.
        /// </summary>
        internal int SwapTriangIfFreeDiagonaleIsBrk(bool bDoErrMsg)
        {
            CL_melbeVik_Kante clKante;
            CL_melbeVik_TRIANG clTriang, clTriang2;
            int ind1, ind2, anzFreeBrks;
            int ind3, ind4;
            bool retok, bbAnyOrBreaklineError = true;
            int retVal = 1;
            string sMsg;

            // Repeats full passes over every point's edge list until a pass flips nothing. A flip
            // changes neighbouring triangles, so a pair rejected earlier can become convex.
            do
            {
                retok = false;
                for (int i = 0; i < m_clPunkte.Count; i++)
                {
                    for (int j = 0; j < m_clPunkte[i].AnzKanten; j++)
                    {
                        clKante = m_clPunkte[i].m_clKanten[j];

                        // Only non-breakline edges with two triangles can be flipped. The edge is
                        // stored at point i, so ind1 is i and ind2 is the other end.
                        if (clKante.m_eBruchkante != E_melbeVik_Poly.KEINE_KANTE) continue;
                        if (clKante.m_clTriag2 == null) continue;

                        clTriang = clKante.m_clTriag1;
                        clTriang2 = clKante.m_clTriag2;

                        ind1 = i;
                        ind2 = clKante.m_lIndPkt2;

                        ind3 = clTriang.Index3(ind1, ind2);
                        ind4 = clTriang2.Index3(ind1, ind2);

                        // Flips only when the opposite vertices ind3 and ind4 are joined by a
                        // breakline. bOptimal false makes convexity the only further condition.
                        if (m_clPunkte.IsBruchkante(ind3, ind4) != E_melbeVik_Poly.KEINE_KANTE)
                        {
                            if (SwapTriang(clTriang, clTriang2, ind1, ind2, ind3, ind4, false))
                            {
                                retok = true;
                            }
                        }
                    }
                }
            } while (retok);

            // Second pass: a breakline edge whose m_clTriag1 is still null was not embedded by the
            // flips.
            anzFreeBrks = 0;
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                for (int j = 0; j < m_clPunkte[i].AnzKanten; j++)
                {
                    clKante = m_clPunkte[i].m_clKanten[j];
                    if (clKante.m_eBruchkante != E_melbeVik_Poly.KEINE_KANTE && clKante.m_clTriag1 == null)
                    {
                        ind1 = i;
                        ind2 = clKante.m_lIndPkt2;
                        if (bDoErrMsg && ErrorDateiOpen)
                        {
                            retVal = 0;
                            // The header message is printed once, before the first reported edge.
                            // Each edge then gets a line with both endpoints' X, Y and Z to three
                            // decimals.
                            if (bbAnyOrBreaklineError)
                                PrintMessage(melbeVikRes.IDS_DGMLIB_34000);
                            bbAnyOrBreaklineError = false;
                            sMsg = String.Format("*** ({0:F3}, {1:F3}, {2:F3}) - ({3:F3}, {4:F3}, {5:F3})",
                                    m_clPunkte[ind1].m_dKoord.X, m_clPunkte[ind1].m_dKoord.Y, m_clPunkte[ind1].m_dKoord.Z,
                                    m_clPunkte[ind2].m_dKoord.X, m_clPunkte[ind2].m_dKoord.Y, m_clPunkte[ind2].m_dKoord.Z);
                            PrintMessage("\n" + sMsg);
                        }
                        else
                        {
                            retVal = -1;
                        }
                    }
                }
            }
            return retVal;
        }
        #endregion

        #region DGM-Intern: Punkte-Weglassen-Methoden + DGM-Dateien schreiben
        /// <summary>
        /// Clears m_bBeruecksichtigen on every still-used point that belongs to neither the outer
        /// boundary nor any breakline and has no edges. Returns true if at least one point was
        /// marked; an empty list returns false. Only the flag changes here; UpdatePunkteListe does
        /// the removal.
        /// </summary>
        internal bool MarkUndef_Punkte()
        {
            bool bDelPkt = false;
            bool bVonBrk;
            int lIndBrk = -1;
            if (m_clPunkte.Count < 1) return bDelPkt;

            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                if (m_clPunkte[i].m_bBeruecksichtigen == true)
                {
                    // E_melbeVik_CheckPoly.ALL together with -1 checks the outer boundary and
                    // every breakline, with none excluded.
                    bVonBrk = PunktVonBruchkante(i, E_melbeVik_CheckPoly.ALL, -1, out lIndBrk);

                    if (!bVonBrk && !m_clPunkte.ExistPktKanten(i))
                    {
                        // kein Dreieck hat diesen Punkt, Schluss !
                        m_clPunkte[i].m_bBeruecksichtigen = false;
                        bDelPkt = true;
                        // Punkt ist ueberfluessig
                    }
                }
            }
            return bDelPkt;
        }
        /// <summary>
        /// Removes every point whose m_bBeruecksichtigen is false and renumbers all references to
        /// the moved points. Returns false when there is no such point, so nothing changed. Returns
        /// true when the list is empty or points were removed, which eKomprimiereDGM treats as a
        /// reason to rebuild the edges.
        /// </summary>
        internal bool UpdatePunkteListe()
        {
            bool bFound;
            int ii, ind, m;

            if (m_clPunkte.Count < 1) return true;

            bFound = false;
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                if (m_clPunkte[i].m_bBeruecksichtigen == false)
                {
                    bFound = true;
                    break;
                }
            } // for i  .. if bFound == false, dann kann evtl. ein Teil eines DGM-Files eingelesen werden !
            if (!bFound) return false;

            // Triangles touching a dropped point are deleted before any index moves, while the
            // point indices stored in triangles still match the list.
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                if (m_clPunkte[i].m_bBeruecksichtigen == false)
                {
                    m_clDreieck.DelDreieckeZuPkt(i, m_clPunkte);
                }
            } // for i  .. Alle Punkte an deren Dreiecken noetige Korrekturen vornehmen !

            // Each hole at n is filled with the last kept point instead of shifting the list, so
            // only that one point changes index. Example with five points flagged kept, dropped,
            // kept, kept, dropped: index 4 is trimmed, then at n = 1 point 3 moves to index 1,
            // three points remain, and every reference to 3 becomes 1.
            for (int n = 0; n < m_clPunkte.Count; n++)
            {
                if (m_clPunkte[n].m_bBeruecksichtigen == false)
                {
                    // Dropped points at the end are simply removed and need no renumbering. A list
                    // where every point is dropped returns from here.
                    while (m_clPunkte[m_clPunkte.Count - 1].m_bBeruecksichtigen == false)
                    {
                        m_clPunkte.RemoveAt(m_clPunkte.Count - 1);
                        if (m_clPunkte.Count == 0) return true;
                    }
                    // Trimming can shrink the list to n or below, and then no hole is left to
                    // fill.
                    if (n >= m_clPunkte.Count)
                    { // koennte sein ...
                        break;
                    }
                    // The dropped point's edges are cleared. RemoveAt(ind) runs first, so n, which
                    // is smaller than ind, still addresses the dropped point.
                    m_clPunkte[n].m_clKanten.Clear();
                    ind = m_clPunkte.Count - 1;
                    CL_melbeVik_Punkt clPktNew = m_clPunkte[ind];
                    m_clPunkte.RemoveAt(ind);
                    m_clPunkte.RemoveAt(n);
                    m_clPunkte.Insert(n, clPktNew);

                    // Korrigieren Kantenindizes:
                    for (ii = 0; ii < n; ii++)
                    {
                        if (m_clPunkte[ii].m_bBeruecksichtigen == false) continue;
                        for (m = 0; m < m_clPunkte[ii].AnzKanten; m++)
                        {
                            // Points before n keep their edge to the moved point but with n as its
                            // new target index, and their edge list is re-sorted after the change.
                            if (m_clPunkte[ii].Kanten[m].m_lIndPkt2 == ind)
                            {
                                m_clPunkte[ii].Kanten[m].m_lIndPkt2 = n;
                                m_clPunkte[ii].m_clKanten.Sort(); // Sortiert die Kanten eines Punktes
                            }
                        }
                    }
                    // Points after n hold the edge to the moved point themselves. It is re-entered
                    // from n through UpdateKante, with first triangle, breakline type and second
                    // triangle copied, then removed at ii; m-- keeps the following edge from being
                    // skipped.
                    for (ii = n + 1; ii < m_clPunkte.Count; ii++)
                    {
                        if (m_clPunkte[ii].m_bBeruecksichtigen == false) continue;
                        for (m = 0; m < m_clPunkte[ii].AnzKanten; m++)
                        {
                            if (m_clPunkte[ii].Kanten[m].m_lIndPkt2 == ind)
                            {
                                CL_melbeVik_Kante clKante = m_clPunkte.UpdateKante(n, ii, m_clPunkte[ii].Kanten[m].m_clTriag1);
                                clKante.m_eBruchkante = m_clPunkte[ii].Kanten[m].m_eBruchkante;
                                if (m_clPunkte[ii].Kanten[m].m_clTriag2 != null)
                                {
                                    clKante.m_clTriag2 = m_clPunkte[ii].Kanten[m].m_clTriag2;
                                }
                                m_clPunkte[ii].Kanten.RemoveAt(m);
                                m--;
                            }
                        }
                    }  // ii

                    // Finally, triangles, outer boundary and breaklines replace index ind with n.
                    m_clDreieck.ChangePktIndex(ind, n);
                    m_clRand.ChangePktIndex(ind, n);
                    m_clBrks.ChangePktIndex(ind, n);
                }
            } // n
            return true;
        }
        /// <summary>
        /// Compacts the triangle list and, when bSortieren is set, sorts it using the points.
        /// Returns whether the edge table must be rebuilt, which sorting always forces.
        /// </summary>
        internal bool UpdateDreiecksListe(bool bSortieren)
        {
            bool bDoDefKanten;
            bDoDefKanten = m_clDreieck.Komprimieren();

            // Da jetzt unbedingt MIT Sortier.Optimierung gerechnet wird, ist
            // dies obligatorisch:
            if (bSortieren)
            {
                m_clDreieck.Sort(m_clPunkte);
                bDoDefKanten = true;
            }
            return bDoDefKanten;

        }
        /// <summary>
        /// Rebuilds all point edge lists from scratch: first the three edges of every live
        /// triangle, then the edge types from the outer boundary and the breaklines. Boundary and
        /// breakline failures return at once with their own codes, so ERR_DefineKanten_Dreiecke is
        /// reported only when those steps succeed.
        /// </summary>
        internal DGM_Result eRedefineDgmKanten()
        {
            bool bret;
            int nTriang;
            CL_melbeVik_TRIANG clTriang;
            int ind1, ind2, ind3;
            int nDreieckskantenDefinitionsFehler = 0;

            m_clPunkte.ClearAlleKantenDefs();

            // Dreiecks-KANTEN DEFINITIONEN:
            try
            {
                // Triangles whose m_lIndPkt1 is negative are skipped. An exception ends the whole
                // loop and counts as a single failure, so later triangles get no edges.
                for (nTriang = 0; nTriang < m_clDreieck.Count; nTriang++)
                {
                    clTriang = m_clDreieck[nTriang];
                    if (clTriang.m_lIndPkt1 < 0) continue;
                    ind1 = clTriang.m_lIndPkt1;
                    ind2 = clTriang.m_lIndPkt2;
                    ind3 = clTriang.m_lIndPkt3;
                    // Orientation is normalised before the edges are saved against the triangle.
                    clTriang.CheckCounterClock(m_clPunkte);
                    bret = m_clPunkte.SaveDreieckskanten(ind1, ind2, ind3, clTriang);
                    if (bret == false)
                        nDreieckskantenDefinitionsFehler++;
                }
            }
            catch (Exception)
            {
                nDreieckskantenDefinitionsFehler++;
            }

            try
            {
                // Boundary edge types are applied only after all triangle edges have been saved.
                if (m_bMit_Aussenrand)
                { // Vorher im DGM vorhandene Rand-Kanten eintragen:
                    bret = m_clPunkte.DefinePktKantenTypVonBrk(m_clRand);
                    if (bret == false)
                        return DGM_Result.ERR_DefineKante_RND;
                }
            }
            catch (Exception)
            {
                return DGM_Result.ERR_DefineKante_RND;
            }

            try
            {
                // Either flag types every polygon in m_clBrks; the first failing polygon returns
                // ERR_DefineKante_BRK.
                if (m_bMit_Bruchkanten || m_bMit_Innenrand)
                { // Vorher im DGM vorhandene Bruchkanten eintragen:
                    for (int nBrk = 0; nBrk < m_clBrks.Count; nBrk++)
                    {
                        bret = m_clPunkte.DefinePktKantenTypVonBrk(m_clBrks[nBrk]);
                        if (bret == false)
                            return DGM_Result.ERR_DefineKante_BRK;
                        // Im Punktefile, die nicht mit geschriebenen Bruchkanten-Punkten setzen
                    }
                }
            }
            catch (Exception)
            {
                return DGM_Result.ERR_DefineKante_BRK;
            }
            if (nDreieckskantenDefinitionsFehler > 0) return DGM_Result.ERR_DefineKanten_Dreiecke;
            return DGM_Result.OK;
        }
        /// <summary>
        /// Boolean form of eRedefineDgmKanten: true only for DGM_Result.OK.
        /// </summary>
        internal bool RedefineDgmKanten()
        {
            return this.eRedefineDgmKanten() == DGM_Result.OK;
        }
        /// <summary>
        /// Reduziert zu komplexes DGM.
        /// Aus einem DGM werden Punkte herausgeworfen, die nicht zur Beschreibung benötigt werden.
        /// Gibt im Fehlerfall einen Fehlercode zurück.
        /// </summary>
        /// <param name="bSortieren"></param>
        /// <returns></returns>
        public DGM_Result eKomprimiereDGM(bool bSortieren)
        {
            // Unused points are only marked when bSortieren is set; otherwise UpdatePunkteListe
            // removes only points flagged earlier.
            bool redefKanten = false;

            if (bSortieren)
                redefKanten = MarkUndef_Punkte();

            // The steps run in order, and each may report that edges need rebuilding. The compound
            // |= still evaluates every call once a step has returned true.
            redefKanten |= UpdatePunkteListe();

            redefKanten |= UpdateDreiecksListe(bSortieren);

            redefKanten |= PurgeAllDummyBrk();

            DGM_Result eRetVal = DGM_Result.OK;
            // The edge table is rebuilt once, and only if a step reported a change. The extents
            // are recomputed in every case.
            if (redefKanten) eRetVal = eRedefineDgmKanten();
            Punkte.DefineMinMax();
            return eRetVal;
        }

        /// <summary>
        /// Reduziert zu komplexes DGM.
        /// Aus einem DGM werden Punkte herausgeworfen, die nicht zur Beschreibung benötigt werden.
        /// Gibt im Fehlerfall false zurück.
        /// </summary>
        /// <param name="bSortieren"></param>
        /// <returns></returns>
        public bool KomprimiereDGM(bool bSortieren)
        {
            return eKomprimiereDGM(bSortieren) == DGM_Result.OK;
        }
        #endregion

        #region DGM-Edit Methoden in melbeVik Objekt, Alte Methoden Löschen wenn neue Vorhanden sind
        /// <summary>
        /// Inserts clNewPoint into the triangulation. The containing triangle is given or searched,
        /// the point is appended, and the affected triangles are replaced by a fan around it. If
        /// the point lies on a side of the triangle, that side and the neighbour across it are
        /// split into four triangles, or two when Dreieck2 finds no neighbour; otherwise the
        /// triangle is split into three. nIndPkt is -1 if no triangle is found.
        /// </summary>
        internal bool PunktInclTriangHinzufuegen(Point3D clNewPoint, CL_melbeVik_TRIANG _clTriang, out int nIndPkt)
        {
            int l1, l2, l3, l4, nTmp, n;
            LINE_2D line12 = new LINE_2D();
            LINE_2D line23 = new LINE_2D();
            bool bPointIsOnLine;
            CL_melbeVik_Kante clKante;
            E_melbeVik_Poly eTypBruchKante = E_melbeVik_Poly.KEINE_KANTE;
            bool bBruchkante;
            CL_melbeVik_TRIANG clTriang = _clTriang;
            CL_melbeVik_TRIANG clTriang2 = null;
            nIndPkt = -1;
            // ^   ii  0  ->  i < 0   (Spitze muss zuerst dran sein = am Anfang eingefuegt !
            //  \ / \ / \
            //   1---3---2
            //    \ / \ /
            //     \ / \ /
            //      \ / \ /
            //       0
            if (clTriang == null)
            {
                n = SucheDreieckFuerPkt(clNewPoint, 0);
                if (n < 0) return false;
                clTriang = m_clDreieck[n];
            }
            if (!m_clPunkte.AddNewPunkt(clNewPoint, null, out nIndPkt)) return false;

            m_bKOO_modified = true;

            l1 = clTriang.m_lIndPkt1;
            l2 = clTriang.m_lIndPkt2;
            l3 = clTriang.m_lIndPkt3;

            // Each side is tested in both directions with pointonline. The vertices are renamed so
            // that, when the point lies on a side, that side is always l1-l2 and l3 is the
            // opposite vertex: on l1-l3, l2 and l3 are swapped; on l2-l3, l1 and l3 are swapped.
            line12.p1.Set(m_clPunkte[l1].Koordinaten);
            line12.p2.Set(m_clPunkte[l2].Koordinaten);
            line23.p1.Set(m_clPunkte[l2].Koordinaten);
            line23.p2.Set(m_clPunkte[l1].Koordinaten);

            bPointIsOnLine = CLgtcTG.pointonline(line12, m_clPunkte[nIndPkt].Koordinaten);
            bPointIsOnLine = bPointIsOnLine || CLgtcTG.pointonline(line23, m_clPunkte[nIndPkt].Koordinaten);
            if (!bPointIsOnLine)
            {
                line12.p1.Set(m_clPunkte[l1].Koordinaten);
                line12.p2.Set(m_clPunkte[l3].Koordinaten);
                line23.p1.Set(m_clPunkte[l3].Koordinaten);
                line23.p2.Set(m_clPunkte[l1].Koordinaten);
                bPointIsOnLine = CLgtcTG.pointonline(line12, m_clPunkte[nIndPkt].Koordinaten);
                bPointIsOnLine = bPointIsOnLine || CLgtcTG.pointonline(line23, m_clPunkte[nIndPkt].Koordinaten);
                if (bPointIsOnLine)
                {  // anderen Index fuer Dreiecke bluten L2 !!
                    nTmp = l2;
                    l2 = l3;
                    l3 = nTmp;
                }
            }
            if (!bPointIsOnLine)
            {
                line12.p1.Set(m_clPunkte[l2].Koordinaten);
                line12.p2.Set(m_clPunkte[l3].Koordinaten);
                line23.p1.Set(m_clPunkte[l3].Koordinaten);
                line23.p2.Set(m_clPunkte[l2].Koordinaten);
                bPointIsOnLine = CLgtcTG.pointonline(line12, m_clPunkte[nIndPkt].Koordinaten);
                bPointIsOnLine = bPointIsOnLine || CLgtcTG.pointonline(line23, m_clPunkte[nIndPkt].Koordinaten);
                if (bPointIsOnLine)
                {  // anderen Index fuer Dreiecke bluten L2 !!
                    nTmp = l1;
                    l1 = l3;
                    l3 = nTmp;
                }
            }

            if (bPointIsOnLine)
            {  // Delete anhaengigem Dreieck:
                // Dreieck2 gives the triangle on the other side of l1-l2, or null, which leads to
                // the branch with two new triangles.
                clTriang2 = m_clPunkte.Dreieck2(clTriang, l1, l2);

                bBruchkante = m_clPunkte.IsBruchkante(l1, l2) != E_melbeVik_Poly.KEINE_KANTE;
                // The breakline type of the split edge is remembered and cleared on l1-l2, and the
                // new point goes into the polygons through AddPunktToAllPolygone2P. The type is
                // put back on both half edges at the end.
                if (bBruchkante)
                { // aber das bereits alte bruchkantenpolygon an nachbarpunkte fuegen
                    int nKante, nIndKante;
                    nIndKante = m_clPunkte.GetKante(l1, l2, out nKante);
                    clKante = m_clPunkte[nKante].m_clKanten[nIndKante];
                    eTypBruchKante = clKante.m_eBruchkante;
                    if (!this.AddPunktToAllPolygone2P(nIndPkt, l1, l2)) return false;
                    clKante.m_eBruchkante = E_melbeVik_Poly.KEINE_KANTE;    // Alte Kante wird geloescht !
                }
            }
            else
            {
                clTriang2 = null;
                bBruchkante = false;
            }
            if (clTriang2 != null)
            {
                // l4 is the neighbour's vertex opposite l1-l2. Both old triangles are deleted
                // before the four new ones around the point are added, so the edge l1-l2 no longer
                // belongs to any triangle.
                l4 = clTriang2.Index3(l1, l2);
                m_clDreieck.DreieckLoeschen(clTriang, m_clPunkte);
                m_clDreieck.DreieckLoeschen(clTriang2, m_clPunkte);
                // Die Punkte l1, l2 sind mit neuem Dreieck im GL-Triangle-System zu zeichnen:
                CL_melbeVik_TRIANG clGL_TriangNew = AddDreieck(nIndPkt, l1, l3);//1
                clGL_TriangNew = AddDreieck(nIndPkt, l2, l3);//2
                // Die Punkte l1, l2 sind mit neuem Dreieck im GL-Triangle-System zu zeichnen:
                clGL_TriangNew = AddDreieck(nIndPkt, l1, l4);//3
                clGL_TriangNew = AddDreieck(nIndPkt, l2, l4);//4
            }
            else
            {
                m_clDreieck.DreieckLoeschen(clTriang, m_clPunkte);
                CL_melbeVik_TRIANG clGL_TriangNew = AddDreieck(nIndPkt, l1, l3);//5
                clGL_TriangNew = AddDreieck(nIndPkt, l2, l3);//6
                // The triangle point-l1-l2 is added only when the point is strictly inside; with
                // the point on that side it would have zero area.
                if (!bPointIsOnLine)
                    clGL_TriangNew = AddDreieck(nIndPkt, l1, l2);//7

            }

            // The half edges l1-point and l2-point now carry the split edge's breakline type.
            if (bBruchkante)
            { // aber das bereits alte bruchkanten kante an nachbarpunkte fuegen
                int nKante, nIndKante;
                // Neue Bruchkante setzen
                nIndKante = m_clPunkte.GetKante(l1, nIndPkt, out nKante);
                clKante = m_clPunkte[nKante].m_clKanten[nIndKante];
                clKante.m_eBruchkante = eTypBruchKante;
                // Neue Bruchkante setzen
                nIndKante = m_clPunkte.GetKante(l2, nIndPkt, out nKante);
                clKante = m_clPunkte[nKante].m_clKanten[nIndKante];
                clKante.m_eBruchkante = eTypBruchKante;
            }
            return true;
        }
        /// <summary>
        /// Fügt einen Punkt, und das gefundene Triang.
        /// </summary>
        /// <param name="clNewPoint"></param>
        /// <param name="nIndTriang"></param>
        /// <param name="nIndPkt"></param>
        /// <returns></returns>
        public bool PunktInclTriangHinzufuegen(Point3D clNewPoint, int nIndTriang, out int nIndPkt)
        {
            // A negative nIndTriang makes the internal overload search for the triangle containing
            // the point.
            CL_melbeVik_TRIANG clTriang = null;
            if (nIndTriang >= 0)
                clTriang = m_clDreieck[nIndTriang];
            return this.PunktInclTriangHinzufuegen(clNewPoint, clTriang, out nIndPkt);
        }
        /// <summary>
        /// Deletes the triangle containing clPoint, as found by SucheDreieckFuerPkt, through
        /// UpdateBrksAndDelTriang. Returns false when no triangle contains the point.
        /// </summary>
        public bool DeleteTriangleByPoint(Point3D clPoint)
        {
            int n, ind1, ind2, ind3;
            n = SucheDreieckFuerPkt(clPoint, 0);
            if (n < 0) return false;

            ind1 = Dreiecke[n].m_lIndPkt1;
            ind2 = Dreiecke[n].m_lIndPkt2;
            ind3 = Dreiecke[n].m_lIndPkt3;

            return this.UpdateBrksAndDelTriang(n);
        }
        /// <summary>
        /// Löscht Dreiecke durch Lasso
        /// </summary>
        /// <param name="clPoint1"></param>
        /// <param name="clPoint2"></param>
        /// <returns></returns>
        public bool DeleteTrianglesByLine(Point3D clPoint1, Point3D clPoint2)
        {
            // Deletes, one edge at a time, the triangles on both sides of each edge crossed by the
            // segment clPoint1-clPoint2. Each pass picks the crossed edge not flagged
            // m_bTempIgnore whose intersection lies closest to that edge's stored start point,
            // deletes its triangles, and repeats until a pass finds none or the deletion fails.
            // Returns true if anything was deleted.
            LINE_2D line1 = new LINE_2D(), line2 = new LINE_2D();
            Point3D where = new Point3D();
            bool iscutting = false;
            bool anyIs = false;
            int ind1,ind2,dummy = 0, kante;
            double minx, maxx, miny, maxy;
            double mina, maxa, minb, maxb, distance;
            line1.p1.Set(clPoint1);
            line1.p2.Set(clPoint2);
            // Bounding box of the cutting segment, used to skip edges whose own box cannot overlap
            // it.
            minx = Math.Min(clPoint1.X, clPoint2.X);
            maxx = Math.Max(clPoint1.X, clPoint2.X);
            miny = Math.Min(clPoint1.Y, clPoint2.Y);
            maxy = Math.Max(clPoint1.Y, clPoint2.Y);
            do
            {
                iscutting = false;
                int delin1=-1,delin2, delkante=-1;
                distance = double.MaxValue;
                for (ind1 = 0; ind1 < Punkte.Count; ind1++)
                {
                    if (Punkte[ind1].AnzKanten <= 0) continue;
                    for (kante = 0; kante < Punkte[ind1].AnzKanten; kante++)
                    {
                        if (Punkte[ind1].m_clKanten[kante].m_bTempIgnore) continue;
                        ind2 = Punkte[ind1].m_clKanten[kante].m_lIndPkt2;
                        mina = Math.Min(Punkte[ind1].m_dKoord.X, Punkte[ind2].m_dKoord.X);
                        maxa = Math.Max(Punkte[ind1].m_dKoord.X, Punkte[ind2].m_dKoord.X);
                        minb = Math.Min(Punkte[ind1].m_dKoord.Y, Punkte[ind2].m_dKoord.Y);
                        maxb = Math.Max(Punkte[ind1].m_dKoord.Y, Punkte[ind2].m_dKoord.Y);
                        if (minx > maxa || maxx < mina || miny > maxb || maxy < minb)
                            continue;
                        line2.p1.Set(Punkte[ind1].m_dKoord);
                        line2.p2.Set(Punkte[ind2].m_dKoord);
                        // An edge counts as crossed only if intersect_ls_where returns true and
                        // leaves the ref value at 0.
                        if (!CLgtcTG.intersect_ls_where(line1,line2,where,ref dummy))
                            continue;

                        if (dummy != 0) continue;

                        // Jetzt haben wir einen Intersect-Kandidaten gefunden.

                        double newdist = Punkte[ind1].Koordinaten.Distance2D(where);
                        // Distance is measured from ind1, the point storing the edge, to the
                        // intersection, not from clPoint1.
                        if (newdist < distance)
                        {
                            delkante = kante;
                            delin1 = ind1; delin2 = ind2;
                            distance = newdist;
                        }
                    }//1
                }//2
                // In a do-while, continue jumps to the condition. iscutting is false here, so the
                // loop ends when no crossed edge is left.
                if (delin1 == -1)
                    continue;
                //dann mal los !
                try
                {
                    CL_melbeVik_TRIANG tr1 = Punkte[delin1].m_clKanten[delkante].m_clTriag1;
                    CL_melbeVik_TRIANG tr2 = Punkte[delin1].m_clKanten[delkante].m_clTriag2;

                    bool b1, b2,b3;

                    // Whether tr1 has an outer-boundary edge only decides the order. With a second
                    // triangle, tr1 is deleted first in that case; otherwise tr2 goes first and
                    // tr1 follows below, so both triangles are deleted either way.
                    b1 = m_clPunkte.IstAussenrandkante(tr1.m_lIndPkt1, tr1.m_lIndPkt2);
                    b2 = m_clPunkte.IstAussenrandkante(tr1.m_lIndPkt1, tr1.m_lIndPkt3);
                    b3 = m_clPunkte.IstAussenrandkante(tr1.m_lIndPkt2, tr1.m_lIndPkt3);

                    if (tr2 != null)
                    {
                        if(b1 || b2 || b3)
                        {
                            UpdateBrksAndDelTriang(tr1);
                            tr1 = null;
                        }
                        UpdateBrksAndDelTriang(tr2);
                        iscutting = true;
                    }
                    if (tr1 != null)
                    {
                        UpdateBrksAndDelTriang(tr1);
                        iscutting = true;
                    }
                }
                catch
                {
                }
                // An exception in the block above is swallowed and iscutting keeps its value, so a
                // failure before iscutting is set ends the loop.
                anyIs |= iscutting;
            } while (iscutting);
            return anyIs;
        }
        #endregion

        #region Polygon continue
        /// <summary>
        /// Tells whether point lIndPkt lies on the outer boundary or on a breakline, and which one.
        /// lIndBrk is -1 for the outer boundary, the index in m_clBrks for a breakline, and -2 when
        /// nothing matches. NOT_AUSSENRAND skips the boundary, ONLY_AUSSENRAND checks nothing else,
        /// and lIndBrkNot excludes one breakline; the first match wins.
        /// </summary>
        internal bool PunktVonBruchkante(int lIndPkt, E_melbeVik_CheckPoly eWhatToCheck, int lIndBrkNot, out int lIndBrk)
        {
            lIndBrk = -2;
            if (eWhatToCheck != E_melbeVik_CheckPoly.NOT_AUSSENRAND)
            {
                if (m_clRand.PunktVonPolygon(lIndPkt))
                {
                    lIndBrk = -1;
                    return true;
                }
            }
            if (eWhatToCheck == E_melbeVik_CheckPoly.ONLY_AUSSENRAND) return false;

            for (int n = 0; n < m_clBrks.Count; n++)
            {
                if (n == lIndBrkNot) continue;
                if (m_clBrks[n].PunktVonPolygon(lIndPkt))
                {
                    lIndBrk = n;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Splits a polygon at its -1 entries. Leading and trailing -1 entries are dropped, the
        /// part before the first inner -1 stays in clPolygon, and each later run becomes a new open
        /// polygon appended to m_clBrks. Example: 5,6,-1,-1,7,8,9,-1,3 leaves 5,6, adds 7,8,9 and
        /// discards the single point 3.
        /// </summary>
        internal bool PolygonAufspalten(CL_melbeVik_POLYGON clPolygon)
        {
            // bei ERROR gibt es 2 Moeglichkeiten:
            // 1) es liegt ein Fehler vor. => MsgBox in PunktVonBruchkante und fuer FALSE-return return TRUE !!
            // 2) jedoch: bei Punkteausduennung weren Randpkte. manchmal falsch geloescht ... Dann kann es aber 
            // nicht von ausserhalb abgebrochen werden.        

            int nAnz;

            if (clPolygon.Count == 0) return true;
            // Trailing and leading separators are removed and the polygon opened; a polygon with
            // at most two remaining entries is left as it is.
            while (clPolygon[clPolygon.Count - 1] == -1)
            {
                clPolygon.RemoveAt(clPolygon.Count - 1);
                clPolygon.m_bGeschlossen = false;
                if (clPolygon.Count == 0) return true;
            }
            while (clPolygon[0] == -1)
            {
                clPolygon.RemoveAt(0);
                clPolygon.m_bGeschlossen = false;
                if (clPolygon.Count == 0) return true;
            }
            if (clPolygon.Count <= 2) return true;

            nAnz = clPolygon.Count;

            CL_melbeVik_POLYGON _clPolygon;

            // nAnz marks the first separator. Without one it equals Count and the loop below does
            // nothing.
            for (int n = 0; n < clPolygon.Count; n++)
            {
                if (clPolygon[n] == -1)
                {
                    nAnz = n;
                    break;
                }
            }
            while (nAnz < clPolygon.Count)
            {
                // Consecutive separators are removed so that each run starts at nAnz.
                while (nAnz < clPolygon.Count)
                {
                    if (clPolygon[nAnz] == -1)
                        clPolygon.RemoveAt(nAnz);
                    else
                        break;
                }
                if (nAnz >= clPolygon.Count)
                    break;

                _clPolygon = new CL_melbeVik_POLYGON();
                if (_clPolygon == null)
                {
                    this.ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044,
                        DGM_ErrorLevel.DGM_FATAL_ERROR);
                    return false;
                }

                // Once split, the polygon is open, and an inner boundary becomes a breakline
                // before its type is copied to the new piece.
                clPolygon.m_bGeschlossen = false;
                if (clPolygon.m_eTyp == E_melbeVik_Poly.INNENRAND)
                    clPolygon.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
                _clPolygon.m_bGeschlossen = false;
                _clPolygon.m_eTyp = clPolygon.m_eTyp;

                // The run is moved entry by entry. nAnz stays fixed because RemoveAt shifts the
                // next entry into place.
                while (clPolygon[nAnz] >= 0)
                {
                    _clPolygon.Add(clPolygon[nAnz]);
                    clPolygon.RemoveAt(nAnz);
                    if (nAnz >= clPolygon.Count)
                        break;
                }
                // A one-point run cannot form a segment and is dropped. Kept pieces get their
                // extents computed before they are added.
                if (_clPolygon.Count <= 1)
                {
                    _clPolygon = null;
                    // Unsinniges Polygon.Loeschen
                }
                else
                {
                    _clPolygon.Extremwerte(this.m_clPunkte);
                    this.m_clBrks.Add(_clPolygon);
                }
            }
            // clPolygon's extents are recomputed for the entries left in it.
            clPolygon.Extremwerte(this.m_clPunkte);
            return true;
        }
        /// <summary>
        /// Cuts out of clNewPolygon every segment that is already an edge of the outer boundary or
        /// of another polygon in m_clBrks. The polygon then becomes an open breakline. A matching
        /// first or last segment is removed by dropping its end point, and an inner one is marked
        /// with -1, the separator PolygonAufspalten splits on. Returns -1 if a separator was
        /// inserted, else 1.
        /// </summary>
        internal int TestePolyKantenVSallRndBrk(CL_melbeVik_POLYGON clNewPolygon)
        {
            bool bret;
            int ret = 1;
            int i, j;
            CL_melbeVik_POLYGON clPoly;
            for (i = 0; i < clNewPolygon.Count - 1; i++)
            {
                bret = false;
                j = clNewPolygon[i];
                int k = clNewPolygon[i + 1];
                if (m_clRand != null)
                    bret = m_clRand.KanteVonPolygon(j, k);
                if (bret == false)
                {
                    for (int l = 0; l < m_clBrks.Count; l++)
                    {
                        clPoly = m_clBrks[l];
                        // Reference comparison skips clNewPolygon itself in case it is already in
                        // m_clBrks.
                        if (object.ReferenceEquals(clPoly, clNewPolygon))
                            continue;
                        bret = clPoly.KanteVonPolygon(j,k);
                        if (bret)
                            break;
                    }
                }
                if (bret)
                { // Dieses Polygon wird zur (FALSCHEN = verkehrt herum) BRUCHKANTE:

                    clNewPolygon.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;
                    clNewPolygon.m_bGeschlossen = false;
                    // At the start the first point is removed, and i-- makes the loop test the new
                    // first segment again.
                    if (i == 0)
                    {
                        clNewPolygon.RemoveAt(0);
                        i--;
                    }
                    else if (i == clNewPolygon.Count - 2)
                        clNewPolygon.RemoveAt(clNewPolygon.Count - 1);
                    else
                    {
                        // If the previous entry is already a separator, point i is turned into -1
                        // as well, which drops it. Otherwise -1 is inserted between j and k and
                        // i++ steps over it. Example: 1,2,3,4 with 2-3 shared gives 1,2,-1,3,4.
                        if (clNewPolygon[i - 1] == -1)
                            clNewPolygon[i] = -1;
                        else
                        { //zerlgt
                            ret = -1;
                            i++;
                            clNewPolygon.InsertAt(i, -1);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Removes polygons too small to describe anything: an outer boundary with one or two
        /// points is cleared, and breaklines with fewer than two points, or closed ones with fewer
        /// than three, are deleted. Returns true if anything was removed. i advances only when
        /// nothing was removed, since RemoveAt shifts the next polygon into place.
        /// </summary>
        internal bool PurgeAllDummyBrk()
        {
            bool bret = false;
            if (m_clRand.Count > 0 && m_clRand.Count < 3)
            {
                m_clRand.Clear();
                bret = true;
            }
            for (int i = 0; i < m_clBrks.Count; )
            {
                if (m_clBrks[i].Count < 2 || (m_clBrks[i].Closed && m_clBrks[i].Count < 3)) //nur entweder 1 od. 2 übrige Punkte evtl
                {
                    m_clBrks.RemoveAt(i);
                    bret = true;
                }
                else
                    i++;
            }
            return bret;
        }
        #endregion

        #region Triang extended
        /// <summary>
        /// Tests whether point lies in triangle ind_p1-ind_p2-ind_p3 in the XY plane, boundary
        /// included. A bounding-box check rejects far points first. The three aldenorGeo.Cross
        /// results over the sides are then summed, and an odd sum counts as inside. Points not
        /// caught that way are accepted if pointonline puts them on a side, each side tested in
        /// both directions.
        /// </summary>
        public bool PunktInTriang(Point3D point, int ind_p1, int ind_p2, int ind_p3)
        {
            int cross;
            double minx, maxx, miny, maxy;

            // Out of range-Test
            minx = Math.Min(m_clPunkte[ind_p1].m_dKoord.X, m_clPunkte[ind_p2].m_dKoord.X);
            minx = Math.Min(m_clPunkte[ind_p3].m_dKoord.X, minx);
            maxx = Math.Max(m_clPunkte[ind_p1].m_dKoord.X, m_clPunkte[ind_p2].m_dKoord.X);
            maxx = Math.Max(m_clPunkte[ind_p3].m_dKoord.X, maxx);

            miny = Math.Min(m_clPunkte[ind_p1].m_dKoord.Y, m_clPunkte[ind_p2].m_dKoord.Y);
            miny = Math.Min(m_clPunkte[ind_p3].m_dKoord.Y, miny);
            maxy = Math.Max(m_clPunkte[ind_p1].m_dKoord.Y, m_clPunkte[ind_p2].m_dKoord.Y);
            maxy = Math.Max(m_clPunkte[ind_p3].m_dKoord.Y, maxy);

            if (point.X < minx || point.X > maxx || point.Y < miny || point.Y > maxy) return false;

            cross = aldenorGeo.Cross(point, m_clPunkte[ind_p1].m_dKoord, m_clPunkte[ind_p2].m_dKoord);
            cross += aldenorGeo.Cross(point, m_clPunkte[ind_p2].m_dKoord, m_clPunkte[ind_p3].m_dKoord);
            cross += aldenorGeo.Cross(point, m_clPunkte[ind_p3].m_dKoord, m_clPunkte[ind_p1].m_dKoord);

            // C# % keeps the sign of the dividend, so only a positive odd sum gives 1.
            cross %= 2;
            if (cross == 1)
                return true;

            // Testen, ob der Punkt auf einer Dreiecksseite liegt:
            LINE_2D line1 = new LINE_2D();
            line1.Set(m_clPunkte[ind_p1].m_dKoord, m_clPunkte[ind_p2].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;
            line1.Set(m_clPunkte[ind_p2].m_dKoord, m_clPunkte[ind_p1].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;
            line1.Set(m_clPunkte[ind_p1].m_dKoord, m_clPunkte[ind_p3].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;
            line1.Set(m_clPunkte[ind_p3].m_dKoord, m_clPunkte[ind_p1].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;
            line1.Set(m_clPunkte[ind_p2].m_dKoord, m_clPunkte[ind_p3].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;
            line1.Set(m_clPunkte[ind_p3].m_dKoord, m_clPunkte[ind_p2].m_dKoord);
            if (CLgtcTG.pointonline(line1, point)) return true;

            return false;
        }
        #endregion
    }
}
