/*
 * Builds and extends a triangulated surface over the point list m_clPunkte, keeping the triangles
 * in m_clDreieck and the outer boundary ring in m_clRand. The vector entry points load the data,
 * then DoTriangulation tightens the shared CLgtcTG.georoundoff tolerance around Run_Akima.
 * Run_Akima calls Triang_Akima and, when breaklines or boundaries are present, fits breaklines and
 * trims triangles; on success the model is compressed. Triang_Akima seeds one triangle from the
 * closest point pair and a third non-collinear point, then adds the remaining points in distance
 * order. Throughout, a CL_dgmBORDER array plus a separate count passed by ref holds the current
 * border edges and their adjacent triangles. AddPunktAusserhalbVomRand rebuilds such an array from
 * m_clRand to add one more point, while TriangulationRaster builds triangles directly from a grid
 * of point indices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
    public partial class CL_melbeVik
    {
        /// <summary>
        /// Ab hier Updatebereich
        /// </summary>
        private bool TriangAddPunkt_Innen(int lIndPkt, int lIndTriag, CL_dgmBORDER[] pRand, ref int lCountR)
        {
            int i1, i2, i3;
            int i;
            int j;
            int n, m;
            int u, v, w;
            LINE_2D GeoLine1 = new LINE_2D();
            LINE_2D GeoLine2 = new LINE_2D();
            bool bIstPktInTriag;
            CL_melbeVik_TRIANG newTriag;
            // Splits triangle lIndTriag at point lIndPkt. A point strictly inside gives three
            // triangles. A point on an edge that has a second triangle from Dreieck2 gives four,
            // made from both triangles. A point on an edge without one gives two triangles plus a
            // split border entry. Nothing here tests that the point lies inside the triangle: any
            // point not found on an edge is treated as inside. Returns false as soon as
            // SaveDreieckskanten fails, leaving the triangles already rewritten in place.
            CL_melbeVik_TRIANG pTriag = m_clDreieck[lIndTriag];
            i1 = (int)pTriag.m_lIndPkt1;
            i2 = (int)pTriag.m_lIndPkt2;
            i3 = (int)pTriag.m_lIndPkt3;
            GeoLine1.p1.Set(m_clPunkte[i1].Koordinaten);
            GeoLine1.p2.Set(m_clPunkte[i2].Koordinaten);
            GeoLine2.p1.Set(m_clPunkte[i2].Koordinaten);
            // The edge is tested in both directions and the results are OR-ed, so the point counts
            // as lying on the edge if either direction reports it.
            GeoLine2.p2.Set(m_clPunkte[i1].Koordinaten);
            bIstPktInTriag = CLgtcTG.pointonline(GeoLine1, m_clPunkte[lIndPkt].Koordinaten);
            bIstPktInTriag |= CLgtcTG.pointonline(GeoLine2, m_clPunkte[lIndPkt].Koordinaten);
            if (!bIstPktInTriag)
            {
                /* Dreieck */
                GeoLine1.p1.Set(m_clPunkte[i1].Koordinaten);
                GeoLine1.p2.Set(m_clPunkte[i3].Koordinaten);
                GeoLine2.p1.Set(m_clPunkte[i3].Koordinaten);
                GeoLine2.p2.Set(m_clPunkte[i1].Koordinaten);
                bIstPktInTriag = CLgtcTG.pointonline(GeoLine1, m_clPunkte[lIndPkt].Koordinaten);
                bIstPktInTriag |= CLgtcTG.pointonline(GeoLine2, m_clPunkte[lIndPkt].Koordinaten);
                if (bIstPktInTriag)
                {
                    /* rearange Triag */
                    j = i2;
                    // Swapping i2 and i3 renames the vertices so that the edge holding the point
                    // is always called i1–i2; everything after the three tests relies only on that
                    // naming.
                    i2 = i3;
                    i3 = j;
                }
            }
            // Runs only when neither earlier test found the point, so at most one swap ever
            // happens.
            if (!bIstPktInTriag)
            {
                /* Dreieck */
                GeoLine1.p1.Set(m_clPunkte[i2].Koordinaten);
                GeoLine1.p2.Set(m_clPunkte[i3].Koordinaten);
                GeoLine2.p1.Set(m_clPunkte[i3].Koordinaten);
                GeoLine2.p2.Set(m_clPunkte[i2].Koordinaten);
                bIstPktInTriag = CLgtcTG.pointonline(GeoLine1, m_clPunkte[lIndPkt].Koordinaten);
                bIstPktInTriag |= CLgtcTG.pointonline(GeoLine2, m_clPunkte[lIndPkt].Koordinaten);
                if (bIstPktInTriag)
                {
                    /* rearange Triag */
                    j = i1;
                    // Example: a point on old edge i2–i3 ends with i1 = old i3 and i3 = old i1, so
                    // edge i1–i2 is again the edge holding the point.
                    i1 = i3;
                    i3 = j;
                }
            }
            // j stays -1 unless the point lies on an edge that is also stored in the border array.
            j = -1;
            if (bIstPktInTriag)
            {
                // The triangle that Dreieck2 returns for pTriag and edge i1–i2 is split together
                // with pTriag. When it returns null, control goes to the else branch even though
                // the point lies on that edge.
                newTriag = m_clPunkte.Dreieck2(pTriag, i1, i2);
                // Border entries may store the edge in either direction, so both orders are
                // compared; only the first match is kept.
                for (i = 0; i < lCountR; i++)
                {
                    n = pRand[i].lIndP1;
                    m = pRand[i].lIndP2;
                    if (n == i1 && m == i2) { j = i; break; }
                    if (n == i2 && m == i1) { j = i; break; }
                }
            }
            else
                newTriag = null;
            if (newTriag != null)
            {
                /* Punkt liegt in bestehendem Dreieck
                 * Umfassendes Dreieck wird in 4 Untereinheiten geteilt */
                i = pTriag.Index3(i1, i2);              // jetzt schon, weil verändert von  LoescheKante
                // All six edges of both old triangles are removed before any new edge is saved.
                // Edge i1–i2 is not saved again by any of the four new triangles, because the
                // point now splits it.
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt1, pTriag.m_lIndPkt2, pTriag);
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt2, pTriag.m_lIndPkt3, pTriag);
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt3, pTriag.m_lIndPkt1, pTriag);
                m_clPunkte.LoescheKante(newTriag.m_lIndPkt1, newTriag.m_lIndPkt2, newTriag);
                m_clPunkte.LoescheKante(newTriag.m_lIndPkt2, newTriag.m_lIndPkt3, newTriag);
                m_clPunkte.LoescheKante(newTriag.m_lIndPkt3, newTriag.m_lIndPkt1, newTriag);
                u = lIndPkt;
                v = i1;
                w = i3;
                // When SIDE gives a negative value for (lIndPkt, i1, i3), the first two vertices
                // are swapped. Every triangle built in this method and in Triang_Akima is stored
                // with a non-negative SIDE result.
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i1; v = (int)lIndPkt; }
                // pTriag is reused for the first new triangle, so it keeps its slot in
                // m_clDreieck.
                pTriag.m_lIndPkt1 = u;
                pTriag.m_lIndPkt2 = v;
                pTriag.m_lIndPkt3 = w;
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, pTriag)) return false;
                // Each new triangle goes to AkimaUpdateRand with its edge opposite lIndPkt. That
                // is the only one of its edges that can already be a border edge, since the two
                // edges through lIndPkt are new.
                AkimaUpdateRand(pRand, lCountR, i1, i3, pTriag);

                u = lIndPkt;
                v = i2;
                w = i3;
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i2; v = (int)lIndPkt; }
                // newTriag is reused as well, so this branch grows m_clDreieck by only two
                // entries.
                newTriag.m_lIndPkt1 = u;
                newTriag.m_lIndPkt2 = v;
                newTriag.m_lIndPkt3 = w;
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, newTriag)) return false;
                AkimaUpdateRand(pRand, lCountR, i2, i3, newTriag);

                // The last two triangles pair lIndPkt with i1 and with i2, and take vertex i from
                // Index3 as their third corner.
                u = lIndPkt;
                v = i1;
                w = i;
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i1; v = (int)lIndPkt; }
                pTriag = new CL_melbeVik_TRIANG(u, v, w);
                m_clDreieck.Add(pTriag);
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, pTriag)) return false;
                AkimaUpdateRand(pRand, lCountR, i1, i, pTriag);

                u = lIndPkt;
                v = i2;
                w = i;
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i2; v = (int)lIndPkt; }
                pTriag = new CL_melbeVik_TRIANG(u, v, w);
                m_clDreieck.Add(pTriag);
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, pTriag)) return false;
                AkimaUpdateRand(pRand, lCountR, i2, i, pTriag);
            }
            else
            {
                /*Punkt liegt nicht in bestehenden Dreiecken */
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt1, pTriag.m_lIndPkt2, pTriag);
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt2, pTriag.m_lIndPkt3, pTriag);
                m_clPunkte.LoescheKante(pTriag.m_lIndPkt3, pTriag.m_lIndPkt1, pTriag);

                u = lIndPkt;
                v = i1;
                w = i3;
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i1; v = (int)lIndPkt; }
                pTriag.m_lIndPkt1 = u;
                pTriag.m_lIndPkt2 = v;
                pTriag.m_lIndPkt3 = w;
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, pTriag)) return false;
                AkimaUpdateRand(pRand, lCountR, i1, i3, pTriag);

                u = lIndPkt;
                v = i2;
                w = i3;
                if (m_clPunkte.SIDE(u, v, w) < 0) { u = i2; v = (int)lIndPkt; }
                // newTriag is null on this path, so a fresh object is created and appended.
                newTriag = new CL_melbeVik_TRIANG(u, v, w);
                m_clDreieck.Add(newTriag);
                if (!m_clPunkte.SaveDreieckskanten(u, v, w, newTriag)) return false;
                AkimaUpdateRand(pRand, lCountR, i2, i3, newTriag);

                // Only a point strictly inside gets the third triangle on i1–i2. A point on i1–i2
                // would make that triangle degenerate, so the border edge is split instead.
                if (!bIstPktInTriag)
                {
                    u = lIndPkt;
                    v = i1;
                    w = i2;
                    if (m_clPunkte.SIDE(u, v, w) < 0) { u = i1; v = (int)lIndPkt; }
                    pTriag = new CL_melbeVik_TRIANG(u, v, w);
                    m_clDreieck.Add(pTriag);
                    if (!m_clPunkte.SaveDreieckskanten(u, v, w, pTriag)) return false;
                    AkimaUpdateRand(pRand, lCountR, i1, i2, pTriag);
                }
                else
                {
                    // With j < 0 the edge was not in the border array and nothing is changed
                    // there.
                    if (j >= 0)
                    {
                        // Shifts entries j+1 to lCountR-1 up by one place to open slot j+1.
                        // Example: lCountR = 5 and j = 1 copies 4→5, 3→4 and 2→3. pRand needs room
                        // for lCountR+1 entries.
                        for (i = lCountR; i > j + 1; i--)
                        {
                            pRand[i].lIndP1 = pRand[i - 1].lIndP1;
                            pRand[i].lIndP2 = pRand[i - 1].lIndP2;
                            pRand[i].clTriag = pRand[i - 1].clTriag;
                        }
                        // lCountR is passed by ref, so the caller's border count grows with it.
                        lCountR++;
                        n = pRand[j].lIndP1;
                        m = pRand[j].lIndP2;
                        // The split keeps the stored direction. Example: entry i1→i2 becomes i1→P
                        // with pTriag, then P→i2 with newTriag. Each part is paired with the
                        // triangle that contains it.
                        if (n == i1 && m == i2)
                        {
                            pRand[j].lIndP1 = i1;
                            pRand[j].lIndP2 = (int)lIndPkt;
                            pRand[j].clTriag = pTriag;
                            pRand[j + 1].lIndP1 = (int)lIndPkt;
                            pRand[j + 1].lIndP2 = i2;
                            pRand[j + 1].clTriag = newTriag;
                        }
                        else
                        {
                            pRand[j].lIndP1 = i2;
                            pRand[j].lIndP2 = (int)lIndPkt;
                            pRand[j].clTriag = newTriag;
                            pRand[j + 1].lIndP1 = (int)lIndPkt;
                            pRand[j + 1].lIndP2 = i1;
                            pRand[j + 1].clTriag = pTriag;
                        }
                    }

                }
            }
            return true;
        }

        private bool Triang_Akima()
        {
            int i1, i2, i3;
            int i;
            int j, k;
            int nPkt;
            int u, v, idist;
            CL_dgmBORDER[] pRand = null;
            CL_dgmFLAG[] pFlag = null;
            CL_melbeVik_TRIANG pTriag;
            double akx, aky, ax, ay, axx, aji, dMinAbstand, sineps, slopen;
            bool bIstPktOutRand;
            // Scaled below by the smallest point distance to give the collinearity threshold.
            double EPSILON = 0.00001;

            Debug.Assert(m_clPunkte != null);
            Debug.Assert(m_clPunkte.Attributiert == m_bMit_Attributen);

            // Fewer than three points cannot form a triangle and fail with error 34050.
            nPkt = m_clPunkte.Count;
            if (nPkt < 3)
            {
                ErrorMessage(34050, Properties.melbeVikRes.IDS_DGMLIB_34050, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }
            else if (nPkt == 3)
            {
                // Three points give exactly one triangle. The border array has room for five
                // entries, but only three are filled.
                pRand = new CL_dgmBORDER[5];
                if (pRand == null) goto ERROR_RET;
                for (i = 0; i < 5; i++) pRand[i] = new CL_dgmBORDER();
                i1 = 0;
                i2 = 1;
                i3 = 2;
                // A negative SIDE result swaps the first two vertices, so the triangle gets the
                // same orientation as the triangles built later.
                if (m_clPunkte.SIDE(i1, i2, i3) < 0)
                {
                    i1 = 1;
                    i2 = 0;
                }
                pTriag = new CL_melbeVik_TRIANG(i1, i2, i3);
                m_clDreieck.Add(pTriag);
                if (!m_clPunkte.SaveDreieckskanten(i1, i2, i3, pTriag)) goto ERROR_RET;

                // From here, i holds the number of border entries; the m_clRand ring is built from
                // it at the end.
                i = 3;
                pRand[0].lIndP1 = i1;
                pRand[0].lIndP2 = i2;
                pRand[0].clTriag = pTriag;
                pRand[1].lIndP1 = i2;
                pRand[1].lIndP2 = i3;
                pRand[1].clTriag = pTriag;
                pRand[2].lIndP1 = i3;
                pRand[2].lIndP2 = i1;
                pRand[2].clTriag = pTriag;
            }
            else
            {
                // Builds the lower-left corner of the bounding box from the minimum X and minimum
                // Y over all points, with Z set to 0.
                Point3D pkt = new Point3D(m_clPunkte[0].m_dKoord.X, m_clPunkte[0].m_dKoord.Y, 0);
                for (i1 = 1; i1 < nPkt; i1++)
                {
                    pkt.X = Math.Min(m_clPunkte[i1].m_dKoord.X, pkt.X);
                    pkt.Y = Math.Min(m_clPunkte[i1].m_dKoord.Y, pkt.Y);
                }
                // The pair search below walks IndexDistSorted positions and compares their
                // m_dAbstand values, which this sort supplies.
                m_clPunkte.SortIdxDistance2D(pkt);

                j = 0;
                k = 1;
                // Any pair gives an upper bound on the minimum distance, so points 0 and 1 in raw
                // order are used as the start value.
                dMinAbstand = m_clPunkte[j].m_dKoord.Distance2D(m_clPunkte[k].m_dKoord);
                for (i1 = 0; i1 < nPkt - 1; i1++)
                {                                                           /* loop for determining minimum point distance */
                    u = m_clPunkte.IndexDistSorted(i1);
                    // Pruning by the triangle inequality: |d(u) - d(v)| ≤ |uv|. Example: d(u) = 10
                    // and dMinAbstand = 2 give akx = 12. A v with d(v) = 12.5 is at least 2.5 from
                    // u, and so is every later v, so the inner loop stops.
                    akx = m_clPunkte[u].m_dAbstand + dMinAbstand;

                    for (i2 = i1 + 1; i2 < nPkt; i2++)
                    {
                        v = m_clPunkte.IndexDistSorted(i2);
                        if (m_clPunkte[v].m_dAbstand > akx) break;
                        aji = m_clPunkte[u].m_dKoord.Distance2D(m_clPunkte[v].m_dKoord);

                        // Only an exact zero distance counts as a duplicate. It is fatal and
                        // reports both point numbers, each in a 12-character column.
                        if (aji == 0)
                        {
                            string Text = string.Format("{0, -12} = {1, -12}", m_clPunkte[u].m_csPunktNr, m_clPunkte[v].m_csPunktNr);
                            ErrorMessage(34048, Properties.melbeVikRes.IDS_DGMLIB_34048, DGM_ErrorLevel.DGM_FATAL_ERROR, Text);
                            return false;
                        }

                        if (aji < dMinAbstand)
                        {
                            j = u;
                            k = v;
                            dMinAbstand = aji;
                        }
                    }
                }
                slopen = dMinAbstand;                                                 /* assignng minimum point distance */

                // The midpoint of the closest pair becomes the new sort centre. Positions 0 and 1
                // are skipped below, and j and k are used as the first two vertices.
                pkt.X = (m_clPunkte[j].m_dKoord.X + m_clPunkte[k].m_dKoord.X) / 2;
                pkt.Y = (m_clPunkte[j].m_dKoord.Y + m_clPunkte[k].m_dKoord.Y) / 2;
                m_clPunkte.SortIdxDistance2D(j, k, pkt);

                // sineps equals |jk| times the perpendicular distance of point i from line j–k,
                // and |jk| = slopen. A point is therefore off the line when that distance exceeds
                // EPSILON. Example: slopen = 2 gives axx = 2e-5; a point 0.001 off the line gives
                // |sineps| = 0.002, which passes.
                axx = slopen * EPSILON;
                akx = m_clPunkte[j].m_dKoord.X;
                aky = m_clPunkte[j].m_dKoord.Y;
                ax = m_clPunkte[k].m_dKoord.X - akx;
                ay = m_clPunkte[k].m_dKoord.Y - aky;

                bIstPktOutRand = false;
                for (idist = 2; idist < nPkt; idist++)
                {
                    i = m_clPunkte.IndexDistSorted(idist);
                    sineps = (m_clPunkte[i].m_dKoord.Y - aky) * ax - (m_clPunkte[i].m_dKoord.X - akx) * ay;
                    if (Math.Abs(sineps) > axx)
                    {
                        bIstPktOutRand = true;
                        break;
                    }
                }
                // All points lie on one line within the tolerance, so no triangle can be formed.
                // The sort index is released before error 34052 is returned.
                if (!bIstPktOutRand)
                {
                    m_clPunkte.ClearSortIdx();
                    ErrorMessage(34052, Properties.melbeVikRes.IDS_DGMLIB_34052, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                    return false;
                }
                // Moves the first off-line point to sorted position 2, so that the seed triangle
                // below is not degenerate.
                if (idist > 2) m_clPunkte.MoveSortIdx(idist, 2);

                // The border array holds twice the point count and the flag array nine times;
                // TriangAddPunkt_Aussen writes into both through the shared count i.
                pRand = new CL_dgmBORDER[2 * nPkt];
                if (pRand == null) goto ERROR_RET;
                for (i = 0; i < 2 * nPkt; i++) pRand[i] = new CL_dgmBORDER();

                pFlag = new CL_dgmFLAG[9 * nPkt];
                if (pFlag == null) goto ERROR_RET;
                for (i = 0; i < 9 * nPkt; i++) pFlag[i] = new CL_dgmFLAG();

                i1 = j;
                i2 = k;
                // The third seed vertex is the off-line point that was moved to position 2.
                i3 = m_clPunkte.IndexDistSorted(2);
                if (m_clPunkte.SIDE(i1, i2, i3) < 0)
                {
                    i1 = k;
                    i2 = j;
                }
                pTriag = new CL_melbeVik_TRIANG(i1, i2, i3);
                m_clDreieck.Add(pTriag);
                if (!m_clPunkte.SaveDreieckskanten(i1, i2, i3, pTriag)) goto ERROR_RET;

                i = 3;
                pRand[0].lIndP1 = i1;
                pRand[0].lIndP2 = i2;
                pRand[0].clTriag = pTriag;
                pRand[1].lIndP1 = i2;
                pRand[1].lIndP2 = i3;
                pRand[1].clTriag = pTriag;
                pRand[2].lIndP1 = i3;
                pRand[2].lIndP2 = i1;
                pRand[2].clTriag = pTriag;
                // The remaining points are added in sorted order, from position 3 on. A failure
                // returns false at once and skips the boundary rebuild.
                for (v = 3; v < nPkt; v++)
                {
                    i1 = m_clPunkte.IndexDistSorted(v);
                    if (!TriangAddPunkt_Aussen(i1, pRand, ref i, pFlag, true)) return false;
                }
            }
            // Only when no outer boundary was supplied is the boundary taken from the
            // triangulation's border.
            if (!m_bMit_Aussenrand)
            {
                //aus Datei oder Vektor bereis erledigt
                if (m_clRand == null)
                {
                    m_clRand = new CL_melbeVik_POLYGON();
                    if (m_clRand == null) goto ALLGEMEIN;
                }
                // The ring is P1 of entry 0 followed by P2 of every entry. Example: three entries
                // i1→i2, i2→i3, i3→i1 give the ring i1, i2, i3, i1.
                m_clRand.Add(pRand[0].lIndP1);
                for (i1 = 0; i1 < i; i1++) m_clRand.Add(pRand[i1].lIndP2);
                m_clRand.m_eTyp = E_melbeVik_Poly.AUSSENRAND;
                m_clRand.m_bGeschlossen = true;
                m_clRand.CheckUpClosed();
                m_clRand.Extremwerte(m_clPunkte);
                m_bAussenrandByUser = false;
            }

            // A failure in RedefineDgmKanten goes to ALLGEMEIN and error 34044; allocation and
            // edge-saving failures go to ERROR_RET and error 34041. Both labels release the sort
            // index.
            if (!RedefineDgmKanten()) goto ALLGEMEIN;
            m_clPunkte.ClearSortIdx();
            return true;
        ERROR_RET:
            ErrorMessage(34041, Properties.melbeVikRes.IDS_DGMLIB_34041, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
            m_clPunkte.ClearSortIdx();
            return false;

        ALLGEMEIN:
            ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
            m_clPunkte.ClearSortIdx();
            return false;
        }

        internal bool Run_Akima(bool bDoMsg)
        {  // Berechnung

            // Stops before any post-processing when the base triangulation fails.
            if (!Triang_Akima()) return false;                          //den Rest machen wir als Nachbehandlung
            if (CheckUserBreak())
            {
                ErrorMessage(34046, Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                return false;
            }

            // Post-processing runs when breaklines exist, when an outer boundary was supplied by
            // the user, or when inner boundaries exist. A boundary taken from the hull in
            // Triang_Akima sets m_bAussenrandByUser false and does not trigger it.
            if ((m_bMit_Bruchkanten ||                                  //strengere Randbedingungen verlangen alles
                (m_bMit_Aussenrand && m_bAussenrandByUser) ||
                 m_bMit_Innenrand))                                     //wenn unvollständig innen  & außen => m_bMit_Aussenrand false
            {               //Vorhandene Bruchkanten anpassen
                // User cancellation is checked after this step as well, and ends the run with
                // error 34046.
                if (!BruchkantenEinpassen(false, false)) return false;
                if (CheckUserBreak())
                {
                    ErrorMessage(34046, Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                    return false;
                }
                if (m_bMit_Aussenrand)
                    DelTriangOutOfAussenrand();                         //sieht nur so aus, als wenn es nix bringt -->tut er aber !!
                // Runs after breakline fitting and the optional trimming, inside the same
                // condition.
                SwapTriangFor3PktOnBrk();
            }
            return true;
        }

        public bool DoTriangulation(bool bDoMsg)
        {
            bool Ret;
            // georoundoff is static, shared state of CLgtcTG. The tighter value applies to every
            // CLgtcTG call made during this run, and the old value is put back afterwards.
            double dBackup_RndRnd = CLgtcTG.georoundoff;

            CLgtcTG.georoundoff = 1e-13; //Genauigkeit hochsetzen

            Ret = Run_Akima(bDoMsg);

            CLgtcTG.georoundoff = dBackup_RndRnd;
            return Ret;
        }

        #region Public Methods
        public bool DoTriangulationVektor(
                List<aldenorPointAttr> liPunkte, 
                List<string> liBrk, 
                List<string> liRnd, 
                string csError_PathName, 
                bool bDoMsg)
        {
            bool Ret = false;

            // The flags are set from whether each list has entries, before loading; a null list
            // counts as empty.
            m_bMit_Bruchkanten = (liBrk != null && liBrk.Count > 0);
            m_bMit_Aussenrand = (liRnd != null && liRnd.Count > 0);
            m_bMit_Datencheck = true;
            if (!string.IsNullOrEmpty (csError_PathName)) 
            {
                m_csErrorPathName = csError_PathName;
                // The error file is overwritten, not appended, and is closed again before
                // returning.
                m_ErrorDatei = new StreamWriter(m_csErrorPathName, false);
            }

            // Each step runs only if the one before it succeeded; compression happens only after a
            // successful triangulation.
            Ret = LoadAndPrepareDataVektor(liPunkte, liBrk, liRnd);
            if (Ret) Ret = DoTriangulation(bDoMsg);
            if (Ret) KomprimiereDGM(true);
            if (m_ErrorDatei != null) 
            {
                m_ErrorDatei.Close();
                m_ErrorDatei = null;
            }

            // A non-zero error level makes the call fail even when every step returned true.
            if (!Ret || (int)m_lErrorLevel != 0) return false;

            return true;
        }
        /// <summary>
        /// Berechnung der Dreiecke, wird nur diese aufgerufen.
        /// Macth- und Nachbehandlung müssen extra gemacht werden.
        /// </summary>
        public bool DoTriangulationVektor(List<Point3D> liPunkte,
                                                    List<PolyLine3D> liBruckkanten,
                                                    PolyLine3D clDgmRand,
                                                    string csError_PathName,
                                                    bool bDoMsg)
        {
            bool bWRet = false;
            string cs = string.Empty;

            // Both flags start false here, unlike the other overload, which sets them from its
            // lists before loading.
            m_bMit_Bruchkanten = false;
            m_bMit_Aussenrand = false;
            m_bMit_Datencheck = true;

            if (!string.IsNullOrEmpty(csError_PathName))
            {
                m_csErrorPathName = csError_PathName;
                m_ErrorDatei = new StreamWriter(m_csErrorPathName, false);
            }

            // The message returned in cs is not passed on to the caller.
            bWRet = LoadAndPrepareDataVektor(liPunkte, liBruckkanten, clDgmRand, out cs);
            if (bWRet) bWRet = DoTriangulation(bDoMsg);
            if (bWRet) KomprimiereDGM(true);
            if (m_ErrorDatei != null)
            {
                m_ErrorDatei.Close();
                m_ErrorDatei = null;
            }

            // As in the other overload, any recorded error level turns success into false.
            if (!bWRet || m_lErrorLevel != 0) return false;

            return true;
        }
        /// <summary>
        /// Fügt einen neuen Punkt (außerhalb vom Randpolygon) in die Dreiecke ein
        /// </summary>
        /// <param name="NewPoint"></param>
        /// <param name="dAttribut"></param>
        /// <returns></returns>
        public bool AddPunktAusserhalbVomRand(Point3D NewPoint, double dAttribut)
        {
            bool Ret = false;
            int ipunkt;
            int i;
            int indltag;
            int anzborder;
            int intyp;

            /**
            * Deklaration und Zuweisung, i.e. Reservierung von Speicherobjekten
            */
            anzborder = 4 * m_clRand.Count;
            // The border array gets four slots per ring vertex, leaving room for the border to
            // grow while the point is added.
            CL_dgmBORDER[] pRand = new CL_dgmBORDER[anzborder];
            CL_dgmFLAG[] pFlag = new CL_dgmFLAG[9 * m_clPunkte.Count];
            if ((pRand == null || pFlag == null)) return false;
            for (int k = 0; k < pRand.Length; k++) pRand[k] = new CL_dgmBORDER();
            for (int k = 0; k < pFlag.Length; k++) pFlag[k] = new CL_dgmFLAG();

            // The point is appended before the border is built, so an early return below leaves it
            // in m_clPunkte without triangles.
            if (!m_clPunkte.AddNewPunkt(NewPoint, null, out ipunkt)) return false;

            if (m_bMit_Attributen)
                m_clPunkte[ipunkt].Attribut = dAttribut;

            /** Anordnung der Punkte berechnen */

            anzborder = m_clRand.Count - 1;
            // The ring repeats its first vertex at the end, so Count - 1 vertices give Count - 1
            // edges. Example: the ring a, b, c, a gives edges a→b, b→c, c→a.
            for (int k = 0; k < anzborder; k++)
            {
                pRand[k].lIndP1 = m_clRand[k];
                pRand[k].lIndP2 = m_clRand[k + 1];
                // GetKante returns the edge index inside the edge list of the point it reports in
                // intyp. m_clTriag1 of that edge becomes the triangle for this border entry.
                indltag = m_clPunkte.GetKante(pRand[k].lIndP1, pRand[k].lIndP2, out intyp);
                if (indltag < 0) return false; // Kante konnte nicht gefunden werden
                pRand[k].clTriag = m_clPunkte[intyp].m_clKanten[indltag].m_clTriag1;
            }
            // The false flag distinguishes this single insertion from the bulk insertion in
            // Triang_Akima; anzborder is updated by ref to the new border count.
            if (!TriangAddPunkt_Aussen(ipunkt, pRand, ref anzborder, pFlag, false)) return false;

            // The ring is rebuilt from the updated border in the same P1-then-P2 way as in
            // Triang_Akima.
            m_clRand.Clear();
            m_clRand.Add(pRand[0].lIndP1);
            for (i = 0; i < anzborder; i++) m_clRand.Add(pRand[i].lIndP2);
            m_clRand.Closed = true;
            m_clRand.Extremwerte(m_clPunkte);

            if (RedefineDgmKanten()) Ret = true;
            return Ret;
        }

        public bool TriangulationRaster(int[,] vnRasPktInd, int iAnzZeilen, int jAnzSpalten)
        {
            // Grid cells hold point indices, with -1 marking a cell that has no point.
            if (vnRasPktInd == null) return false;
            if (this.CountPoints <= 2)
            {
                ErrorMessage(34050, Properties.melbeVikRes.IDS_DGMLIB_34050, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }

            // Existing triangles are discarded; the grid triangulation replaces them completely.
            this.Dreiecke.Clear();

            // Each (i, j) is the top-left corner of a cell spanning rows i to i+1 and columns j to
            // j+1, so the last row and the last column are never corners.
            for (int i = 0; i < iAnzZeilen - 1; i++)
            {
                for (int j = 0; j < jAnzSpalten - 1; j++)
                {
                    // A cell whose top-left corner is missing is skipped. Its lower triangle is
                    // only added from the next column, by the check below.
                    if (vnRasPktInd[i, j] == -1) // kein Punkt vorhanden
                        continue;


                    // - -   
                    // X O  
                    if (j > 0)
                    {
                        // When the cell to the left was skipped for its missing top-left corner,
                        // its lower triangle (i, j), (i+1, j), (i+1, j-1) is filled in here,
                        // provided both lower points exist.
                        if (vnRasPktInd[i, j - 1] == -1) // (i,j-1) ist BLP Gebiet ausserhalb vom Rand
                        {
                            if (vnRasPktInd[i + 1, j - 1] >= 0 && vnRasPktInd[i + 1, j] >= 0)
                                AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i + 1, j], vnRasPktInd[i + 1, j - 1]);
                        }
                    }

                    // With the top-right corner missing, only the triangle on the other three
                    // corners is possible; it needs both lower points.
                    if (vnRasPktInd[i, j + 1] == -1) //   >      i, j - ist BLP Gebiet ausserhhalb vom Rand
                    {

                        // O -   
                        // - X  
                        if (vnRasPktInd[i + 1, j + 1] == -1) continue;
                        if (vnRasPktInd[i + 1, j] == -1) continue;

                        AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i + 1, j + 1], vnRasPktInd[i + 1, j]);
                    }
                    // - - 
                    // O -    >  i+1, j ist BLP Gebiet ausserhhalb vom Rand
                    else if (vnRasPktInd[i + 1, j] == -1)
                    {
                        // With the bottom-left corner missing, the triangle uses the two top
                        // points and the bottom-right one.
                        if (vnRasPktInd[i + 1, j + 1] == -1) continue;

                        AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j + 1]);

                    }

                    // - O 
                    // - X   >   i+1, j+1 ist BLP Gebiet ausserhhalb vom Rand
                    else if (vnRasPktInd[i + 1, j + 1] == -1)
                    {
                        // With the bottom-right corner missing, the triangle uses the two top
                        // points and the bottom-left one.
                        AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j]);
                    }

                    // - O    
                    // O X 
                    // Optimieren welche Diagonale genommen werden soll
                    else
                    {
                        // z0 is top-left, z1 top-right, z2 bottom-left and z3 bottom-right.
                        // bVertauschen true splits along z0–z3, false along z1–z2.
                        double z0 = Punkte[vnRasPktInd[i, j]].Koordinaten.Z;
                        double z1 = Punkte[vnRasPktInd[i, j + 1]].Koordinaten.Z;
                        double z2 = Punkte[vnRasPktInd[i + 1, j]].Koordinaten.Z;
                        double z3 = Punkte[vnRasPktInd[i + 1, j + 1]].Koordinaten.Z;

                        bool bVertauschen;

                        if ((z0 == z2) && (z0 == z1) && (z0 == z3))
                            bVertauschen = true; // Ebene ist schon in Ordnung! ==> vertauschen

                        else
                        {
                            int iSpitzt;
                            double zx;

                            // Three corners share z0 and z3 differs. Counted are the neighbours on
                            // the far side of corner z0 (left column and upper row, within the
                            // grid) that also have height z0.
                            if ((z0 == z2) && (z0 == z1))
                            {
                                iSpitzt = 0;

                                if (j > 0)
                                {
                                    if (vnRasPktInd[i + 1, j - 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 1, j - 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i, j - 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i, j - 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (i > 0)
                                    {
                                        if (vnRasPktInd[i - 1, j - 1] != -1)
                                        {
                                            zx = Punkte[vnRasPktInd[i - 1, j - 1]].Koordinaten.Z;
                                            if (zx == z0)
                                                iSpitzt++;
                                        }
                                    }
                                }

                                if (i > 0)
                                {
                                    if (vnRasPktInd[i - 1, j] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i - 1, j]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i - 1, j + 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i - 1, j + 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }
                                }

                                // With more than one matching neighbour, the flat triangle z0, z1,
                                // z2 is kept by splitting along z1–z2; otherwise the split runs
                                // along z0–z3. The next three cases apply the same rule around
                                // corners z3, z1 and z2.
                                if (iSpitzt > 1)
                                    bVertauschen = false;
                                else
                                    bVertauschen = true; // höherer Wert ist allein ==> vertauschen
                            }

                            else if ((z2 == z3) && (z2 == z1))
                            {
                                // Here z0 differs and the shared height sits at corner z3. Its
                                // neighbours two rows down and two columns right are checked,
                                // within the grid bounds.
                                iSpitzt = 0;

                                if (i < iAnzZeilen - 2)
                                {
                                    if (vnRasPktInd[i + 2, j] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 2, j]].Koordinaten.Z;
                                        if (zx == z2) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i + 2, j + 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 2, j + 1]].Koordinaten.Z;
                                        if (zx == z2) iSpitzt++;
                                    }

                                    if (j < jAnzSpalten - 2)
                                    {
                                        if (vnRasPktInd[i + 2, j + 2] != -1)
                                        {
                                            zx = Punkte[vnRasPktInd[i + 2, j + 2]].Koordinaten.Z;
                                            if (zx == z2) iSpitzt++;
                                        }
                                    }
                                }


                                if (j < jAnzSpalten - 2)
                                {
                                    if (vnRasPktInd[i + 1, j + 2] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 1, j + 2]].Koordinaten.Z;
                                        if (zx == z2) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i, j + 2] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i, j + 2]].Koordinaten.Z;
                                        if (zx == z2) iSpitzt++;
                                    }
                                }

                                if (iSpitzt > 1)
                                    bVertauschen = false;
                                else
                                    bVertauschen = true; // höherer Wert ist allein ==> vertauschen

                            }

                            else if ((z0 == z3) && (z0 == z1))
                            {
                                // Here z2 differs and the shared height sits at corner z1. The row
                                // above and the column two to the right are checked, and more than
                                // one match splits along z0–z3.
                                iSpitzt = 0;

                                if (i > 0)
                                {
                                    if (vnRasPktInd[i - 1, j] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i - 1, j]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i - 1, j + 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i - 1, j + 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (j < jAnzSpalten - 2)
                                    {
                                        if (vnRasPktInd[i - 1, j + 2] != -1)
                                        {
                                            zx = Punkte[vnRasPktInd[i - 1, j + 2]].Koordinaten.Z;
                                            if (zx == z0) iSpitzt++;
                                        }
                                    }
                                }

                                if (j < jAnzSpalten - 2)
                                {
                                    if (vnRasPktInd[i, j + 2] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i, j + 2]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i + 1, j + 2] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 1, j + 2]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }
                                }

                                if (iSpitzt > 1)
                                    bVertauschen = true;
                                else
                                    bVertauschen = false; // niedriegerer Wert ist allein ==> NICHT vertauschen

                            }

                            else if ((z2 == z3) && (z2 == z0))
                            {
                                // Here z1 differs and the shared height sits at corner z2. The row
                                // two below and the column to the left are checked, and more than
                                // one match again splits along z0–z3.
                                iSpitzt = 0;

                                if (i < iAnzZeilen - 2)
                                {
                                    if (vnRasPktInd[i + 2, j + 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 2, j + 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i + 2, j] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 2, j]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (j > 0)
                                    {
                                        if (vnRasPktInd[i + 2, j - 1] != -1)
                                        {
                                            zx = Punkte[vnRasPktInd[i + 2, j - 1]].Koordinaten.Z;
                                            if (zx == z0)
                                                iSpitzt++;
                                        }
                                    }
                                }

                                if (j > 0)
                                {
                                    if (vnRasPktInd[i + 1, j - 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i + 1, j - 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }

                                    if (vnRasPktInd[i, j - 1] != -1)
                                    {
                                        zx = Punkte[vnRasPktInd[i, j - 1]].Koordinaten.Z;
                                        if (zx == z0) iSpitzt++;
                                    }
                                }

                                if (iSpitzt > 1)
                                    bVertauschen = true;
                                else
                                    bVertauschen = false; // niedriegerer Wert ist allein ==> NICHT vertauschen

                            }
                            else
                            {
                                // Only the diagonal z0–z3 has equal ends. Example: z0 = z3 = 5, z1
                                // = 3, z2 = 4 puts both other corners below, which gives false and
                                // the split along z1–z2.
                                if (z0 == z3)
                                {
                                    if (((z2 < z0) && (z1 < z0)) || ((z2 > z0) && (z1 > z0)))
                                        bVertauschen = false; // nicht vertauschen, z0|z3 ist "According to ear"

                                    else  // z0|z3 ist "contra ear" im Inneren
                                        bVertauschen = true;
                                }
                                else if (z2 == z1)
                                {
                                    // Only the diagonal z1–z2 has equal ends. When z0 and z3 both
                                    // lie above or both lie below, the split runs along z0–z3.
                                    if (((z0 < z2) && (z3 < z2)) || ((z0 > z2) && (z3 > z2)))
                                        bVertauschen = true;   // z2|z1 ist "contra ear" im Inneren

                                    else   // vert.z2|z1 ist "According to ear"
                                        bVertauschen = false;
                                }
                                else
                                {
                                    // 4 Punkte liegen nicht in einer Ebene, daher wird die Diagonale gewählt,
                                    // deren Teilflächen am wenigsten vom Streichen der Ausgleichsebene abweichen
                                    double dEinfallen1 = 0, dStreichen = 0, a1 = 0, a2, a3;
                                    int iret;
                                    Point3D[] vktP = new Point3D[4];

                                    vktP[0] = Punkte[vnRasPktInd[i, j]].Koordinaten;
                                    vktP[1] = Punkte[vnRasPktInd[i + 1, j]].Koordinaten;
                                    vktP[2] = Punkte[vnRasPktInd[i, j + 1]].Koordinaten;
                                    vktP[3] = Punkte[vnRasPktInd[i + 1, j + 1]].Koordinaten;

                                    // Fits one plane through all four corners. A non-zero return
                                    // leaves the default split along z0–z3.
                                    iret = aldenorGeo.EinfallenStreichen(vktP, 4, ref dEinfallen1, ref dStreichen, ref a1);
                                    if (iret == 0)
                                    {
                                        double delta0 = 0, e1 = 0, n1 = 0;
                                        double delta1 = 0, e2 = 0, n2 = 0;

                                        // a2 sums the differences from MinAbsDiffWinkel between
                                        // the fitted dStreichen and the angle returned in e1 or
                                        // e2, for the two triangles of the z1–z2 split.
                                        Punkte.Einfallen(vnRasPktInd[i + 1, j], vnRasPktInd[i, j], vnRasPktInd[i, j + 1],
                                                                true, ref delta0, ref e1, ref n1);
                                        Punkte.Einfallen(vnRasPktInd[i + 1, j], vnRasPktInd[i + 1, j + 1], vnRasPktInd[i, j + 1],
                                                                true, ref delta1, ref e2, ref n2);
                                        a2 = aldenorGeo.MinAbsDiffWinkel(dStreichen, e1) + aldenorGeo.MinAbsDiffWinkel(dStreichen, e2);

                                        // a3 does the same for the two triangles of the z0–z3
                                        // split, reusing the same output variables.
                                        Punkte.Einfallen(vnRasPktInd[i, j], vnRasPktInd[i + 1, j], vnRasPktInd[i + 1, j + 1],
                                                                true, ref delta0, ref e1, ref n1);
                                        Punkte.Einfallen(vnRasPktInd[i, j], vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j + 1],
                                                                true, ref delta1, ref e2, ref n2);
                                        a3 = aldenorGeo.MinAbsDiffWinkel(dStreichen, e1) + aldenorGeo.MinAbsDiffWinkel(dStreichen, e2);

                                        // The split with the smaller summed difference wins. A tie
                                        // gives the z0–z3 split.
                                        if (a2 < a3)
                                            bVertauschen = false;
                                        else
                                            bVertauschen = true;
                                    }
                                    else
                                        bVertauschen = true;
                                }
                            }
                        }

                        // The two triangles share the chosen diagonal and each take one of the
                        // other two corners.
                        if (bVertauschen)
                        {
                            AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j + 1]);
                            AddDreieck(vnRasPktInd[i + 1, j + 1], vnRasPktInd[i + 1, j], vnRasPktInd[i, j]);
                        }
                        else
                        {
                            //   - - -
                            //   O X -   Erster + 2.Dreieck
                            //   X O -   Erster + 2.Dreieck
                            AddDreieck(vnRasPktInd[i, j], vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j]);

                            //   - - -
                            //   - X O   Zweiter + 1.Dreieck
                            //   O - X   Zweiter + 1.Dreieck
                            AddDreieck(vnRasPktInd[i, j + 1], vnRasPktInd[i + 1, j + 1], vnRasPktInd[i + 1, j]);
                        }
                    }
                }
            }
            // Returns true even when no cell produced a triangle.
            return true;
        }
        #endregion
    }
}
