/*
 * Fits the outer boundary m_clRand and the break lines m_clBrks to the triangulated mesh, and
 * removes what lies outside the boundary or inside an area polygon. Each polygon is turned into a
 * TG link list by CreateTGPoly2D. It is tested with CLgtcTG.tg_inpolygon or tg_inonpolygon while
 * the shared static CLgtcTG.georoundoff is lowered to 1e-13, and is released with DeleteTGPoly2D.
 * Points lying on a segment become polygon vertices, and points outside drop out of use and out of
 * the break lines. Triangles are deleted by edge-midpoint tests, and the swap methods flip
 * triangles whose corners are consecutive break-line points.
 */
using System;
using System.Linq;
using aldenor.TG;
using aldenor.GEO;

namespace aldenor.DGM
{
    partial class CL_melbeVik
    {
        ///-----------------------------------------------------------------------------------------
        /// <summary>
        /// CreateTGPoly2D
        /// </summary>
        /// <param name="clPolygon"></param>
        /// <returns></returns>
        ///-----------------------------------------------------------------------------------------
        private link_list_hdr CreateTGPoly2D(CL_melbeVik_POLYGON clPolygon)
        {
            // Builds a TG 2D polygon list from the vertices of clPolygon at positions 1 to
            // Count-1; position 0 is not read. The items are numbered 1, 2, ... in list order. The
            // caller owns the result and releases it with DeleteTGPoly2D. Null means the polygon
            // gave no usable start vertex or an append failed.
            link_list_hdr LLHDRpoly2D = new link_list_hdr();

            if (LLHDRpoly2D == null) return null;

            // CheckUpClosed runs before any position is read, so every index below refers to the
            // polygon as it stands after that call.
            clPolygon.CheckUpClosed();

            // Polygon so rotieren, dass mit mindestens zwei Punkten begonnen wird, die
            // auf der Minimum-X-Achse liegen.
            int lIndPkt = clPolygon[1];
            // dMinY holds the smallest X coordinate, not a Y value. It is compared below with
            // exact equality, so only vertices with an identical X count as lying on the minimum.
            double dMinY = m_clPunkte[lIndPkt].m_dKoord.X;
            for (int i = 2; i < clPolygon.Count; i++)
            {
                lIndPkt = clPolygon[i];
                dMinY = System.Math.Min(dMinY, m_clPunkte[lIndPkt].m_dKoord.X);
            }
            // Start position of the list. It stays 1 unless both the first (position 1) and the
            // last vertex lie on the minimum X; it then moves to the first position from 2 on
            // whose X differs. Example: X at positions 1..5 = 0, 0, 5, 5, 0 gives minimum 0, the
            // loop stops at position 3, and the list is built in the order 3, 4, 5, 1, 2.
            int lAnkerindInd = 1;
            int lInd1 = clPolygon[1];
            int lInd2 = clPolygon[clPolygon.Count - 1];
            if (m_clPunkte[lInd1].m_dKoord.X == dMinY && m_clPunkte[lInd2].m_dKoord.X == dMinY)
            {
                for (int i = 2; i < clPolygon.Count; i++)
                {
                    lAnkerindInd = i;
                    lInd1 = clPolygon[i];
                    if (m_clPunkte[lInd1].m_dKoord.X != dMinY) break;
                }
            }
            // Reached when every vertex from position 2 to the end lies on the minimum X, or when
            // Count is 2 and only one vertex exists. In both cases null is returned before any
            // item is appended.
            if (lAnkerindInd == (clPolygon.Count - 1)) return null;

            // Running point number for each POLY_2D. It continues through both loops, so the
            // numbers stay 1..n in the rotated order.
            int lIndZaehler = 0;
            for (int i = lAnkerindInd; i < clPolygon.Count; i++)
            {
                lIndPkt = clPolygon[i];
                lIndZaehler++;
                POLY_2D clAddObject = new POLY_2D(m_clPunkte[lIndPkt].m_dKoord.X, 
                    m_clPunkte[lIndPkt].m_dKoord.Y, lIndZaehler);
                // On a failed append the partly built list is purged before null is returned, so
                // the caller never receives a half-filled polygon.
                if (LLHDRpoly2D.ll_add_list_item(link_loc.LL_END, clAddObject, eTG_ObjType.E_POLY2D) == false)
                {
                    DeleteTGPoly2D(LLHDRpoly2D);
                    return null;
                }
            } // for

            // Wurde anfangs schon der erste Punkt angehängt, kann der erste Punkt in der
            // Schlussschleife nochmal angehängt werden.
            if (lAnkerindInd > 1)
            {
                // Wrap-around part of the rotation: positions 1 to lAnkerindInd-1, which came
                // before the start vertex, are appended after the last vertex.
                for (int i = 1; i < lAnkerindInd; i++)
                {
                    lIndPkt = clPolygon[i];
                    lIndZaehler++;
	                POLY_2D clAddObject = new POLY_2D(m_clPunkte[lIndPkt].m_dKoord.X, 
                        m_clPunkte[lIndPkt].m_dKoord.Y, lIndZaehler);
                    if (LLHDRpoly2D.ll_add_list_item(link_loc.LL_END, clAddObject, 
                        eTG_ObjType.E_POLY2D) == false)
                    {
                        DeleteTGPoly2D(LLHDRpoly2D);
                        return null;
                    }
                } // for
            } // if

            // The TG ordering call works on the complete, rotated list and runs before the list is
            // handed back.
            CLgtcTG.tg_orderpolygon(2, LLHDRpoly2D);

            return LLHDRpoly2D;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// DeleteTGPoly2D
        /// </summary>
        /// <param name="LLHDRpoly2D"></param>
        /// -----------------------------------------------------------------------------------------
        internal void DeleteTGPoly2D(link_list_hdr LLHDRpoly2D)
        {
            // Releases a list built by CreateTGPoly2D. Each method in this file that builds such a
            // list calls this on its return paths after a successful build, including the
            // user-break exits.
            CLgtcTG.tg_purge_polygon(LLHDRpoly2D);
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// UpdatePolyFallsPunktAufPoly
        /// </summary>
        /// <param name="lIndPkt"></param>
        /// <param name="clDGMPolygon"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool UpdatePolyFallsPunktAufPoly(int lIndPkt, CL_melbeVik_POLYGON clDGMPolygon)
        {
            // True is returned both for inputs that leave the polygon unchanged (no polygon, fewer
            // than two vertices, point outside the bounding box) and after insertions. Only a
            // failed insertion gives false, so the result reports success, not whether the point
            // lay on the polygon.
            if (clDGMPolygon == null) return true;
            if (clDGMPolygon.Count < 2) return true;
            // Quick rejection against the polygon's stored extent before any segment is examined.
            // The bounds are inclusive, so a point exactly on the box edge goes on to the segment
            // tests.
            if (m_clPunkte[lIndPkt].m_dKoord.X < clDGMPolygon.m_dXmin ||
                m_clPunkte[lIndPkt].m_dKoord.X > clDGMPolygon.m_dXmax ||
                m_clPunkte[lIndPkt].m_dKoord.Y < clDGMPolygon.m_dYmin ||
                m_clPunkte[lIndPkt].m_dKoord.Y > clDGMPolygon.m_dYmax) return true;

            bool bPunktAufLinie;
            LINE_2D clLinie2D = new LINE_2D();
            // Z is set to 0 because only the planimetric position is compared with the segments.
            Point3D clPunkt3D = new Point3D(m_clPunkte[lIndPkt].m_dKoord.X, m_clPunkte[lIndPkt].m_dKoord.Y, 0);

            // Count is read again on every pass, so segments created by an insertion fall within
            // the loop range.
            for (int lIndPoly = 0; lIndPoly < clDGMPolygon.Count - 1; lIndPoly++)
            {
		        int lIndPkt1 = clDGMPolygon[lIndPoly];
		        int lIndPkt2 = clDGMPolygon[lIndPoly + 1];
	
		        // Algorithmus laeuft nach XMIN(Station)-Rechenzeitkriterium ab.
                if (m_clPunkte[lIndPkt].m_dKoord.X < 
                    System.Math.Min(m_clPunkte[lIndPkt1].m_dKoord.X, m_clPunkte[lIndPkt2].m_dKoord.X)) continue;
                if (m_clPunkte[lIndPkt].m_dKoord.X > 
                    System.Math.Max(m_clPunkte[lIndPkt1].m_dKoord.X, m_clPunkte[lIndPkt2].m_dKoord.X)) continue;
                if (m_clPunkte[lIndPkt].m_dKoord.Y < 
                    System.Math.Min(m_clPunkte[lIndPkt1].m_dKoord.Y, m_clPunkte[lIndPkt2].m_dKoord.Y)) continue;
                if (m_clPunkte[lIndPkt].m_dKoord.Y > 
                    System.Math.Max(m_clPunkte[lIndPkt1].m_dKoord.Y, m_clPunkte[lIndPkt2].m_dKoord.Y)) continue;

                // pointonline is evaluated for the segment in both directions and the results are
                // OR-ed. The point counts as lying on the segment if either orientation reports
                // it.
                clLinie2D.Set(m_clPunkte[lIndPkt1].m_dKoord.X, m_clPunkte[lIndPkt1].m_dKoord.Y, 
                    m_clPunkte[lIndPkt2].m_dKoord.X, m_clPunkte[lIndPkt2].m_dKoord.Y);

                bPunktAufLinie = CLgtcTG.pointonline(clLinie2D, clPunkt3D);

                clLinie2D.Set(m_clPunkte[lIndPkt2].m_dKoord.X, m_clPunkte[lIndPkt2].m_dKoord.Y, 
                    m_clPunkte[lIndPkt1].m_dKoord.X, m_clPunkte[lIndPkt1].m_dKoord.Y);

                bPunktAufLinie |= CLgtcTG.pointonline(clLinie2D, clPunkt3D);
                // Aktuellen Punkt in bestehende Bruch-, Abschluss- oder Aussenrandkante einhaengen.
                // Neue Punktdefinition mit denselben Koordinaten und fortlaufender Punktnummer hat sog.
                // Wiederholungspunkt-Charakter.
                if (bPunktAufLinie)
                {
                    // Message label made of the point number followed by the two segment end
                    // numbers in parentheses, separated by a slash.
                    string csBez = m_clPunkte[lIndPkt].m_csPunktNr + " (" + m_clPunkte[lIndPkt1].m_csPunktNr +
                        "/" + m_clPunkte[lIndPkt2].m_csPunktNr + ")";
                    ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34051, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34051, 
                        DGM_ErrorLevel.DGM_WARNING, csBez);
                    try
                    {
                        // The point goes in behind position lIndPoly, between lIndPkt1 and
                        // lIndPkt2, which splits the segment in two. Together with the loop's own
                        // increment, the lIndPoly++ below makes the next test start at the old
                        // lIndPkt2, so neither half segment is tested again.
                        clDGMPolygon.InsertAfter(lIndPoly, lIndPkt);
                    }
                    catch
                    {
                        // Any exception from InsertAfter ends the method with a fatal error and
                        // false. Insertions already made on earlier segments stay in the polygon.
                        ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                        return false;
                    }
                    // Records which kind of polygon changed: m_bBRK_modified for a BRUCHKANTE and
                    // m_bRND_modified for every other type.
                    if (clDGMPolygon.m_eTyp == E_melbeVik_Poly.BRUCHKANTE) m_bBRK_modified = true;
                    else m_bRND_modified = true;
                    // Verhindern, dass der neue Punkt noch weitere Polygonsegmente unterbricht
                    // (koordinativ selbe Punkte, unterschiedliche Position)
                    lIndPoly++;
                } // if (bPunktAufLinie)
	        }
            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// CheckPunkteOnBrk
        /// </summary>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool CheckPunkteOnBrk()
        {
            // Runs UpdatePolyFallsPunktAufPoly for every point still in use, against the outer
            // boundary and each break line. Polygons that already hold the point as a vertex are
            // skipped. The first failure stops the whole check with false, and earlier insertions
            // remain.
            for (int lIndPkt = 0; lIndPkt < m_clPunkte.Count; lIndPkt++)
            {
                if (!m_clPunkte[lIndPkt].m_bBeruecksichtigen) continue;

                // Polygonverbesserung: Aussenrand-u.Bruch-Kanten machen
                if (!m_clRand.PunktVonPolygon(lIndPkt))
                {
                    if (!UpdatePolyFallsPunktAufPoly(lIndPkt, m_clRand)) return false;
                }
                // Insertions change only the vertex lists, not the number of break lines, so this
                // loop visits each line once.
                for (int lIndBrk = 0; lIndBrk < m_clBrks.Count; lIndBrk++)
                {
                    if (!m_clBrks[lIndBrk].PunktVonPolygon(lIndPkt))
                    {
                        if (!UpdatePolyFallsPunktAufPoly(lIndPkt, m_clBrks[lIndBrk])) return false;
                    }
                }
            } // for
            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// DelPktInBrkAndSplitBrk
        /// </summary>
        /// <param name="lIndPkt"></param>
        /// <param name="lIndBrk"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool DelPktInBrkAndSplitBrk(int lIndPkt, int lIndBrk)
        {
            // Herausnehmen des gesuchten Punktes aus dem Bruch-/Abschluss-/Aussenrand-Polygon
            CL_melbeVik_POLYGON clAktBrk = m_clBrks[lIndBrk];
            // Each occurrence of the point is overwritten with -1 rather than removed, so the
            // positions of the other vertices do not shift. A point stored more than once is
            // replaced at every position.
            for (int lIndBrkPkt = 0; lIndBrkPkt < clAktBrk.Count; lIndBrkPkt++)
            {
                if (clAktBrk[lIndBrkPkt] == lIndPkt) clAktBrk[lIndBrkPkt] = -1;
            }
            // PolygonAufspalten receives the polygon with the -1 entries in place, and its result
            // becomes this method's result.
            return PolygonAufspalten(clAktBrk);
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// BRK_SplitPolygon2P
        /// </summary>
        /// <param name="clAktBrk"></param>
        /// <param name="nIndPkt1"></param>
        /// <param name="nIndPkt2"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool BRK_SplitPolygon2P(CL_melbeVik_POLYGON clAktBrk, int nIndPkt1, int nIndPkt2)
        {
            try
            {
                // AddPunkt puts a -1 entry into the polygon for the pair nIndPkt1/nIndPkt2, the
                // same marker DelPktInBrkAndSplitBrk writes, before PolygonAufspalten works on it.
                // If AddPunkt returns false, the method stops without calling PolygonAufspalten.
                if (!clAktBrk.AddPunkt(-1, nIndPkt1, nIndPkt2)) return false;
                return PolygonAufspalten(clAktBrk);
            }
            catch
            {
            }
            // Reached only when AddPunkt or PolygonAufspalten threw. The exception is swallowed
            // and reported as false.
            return false;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// SplitAllPolygone2P
        /// </summary>
        /// <param name="nIndPkt1"></param>
        /// <param name="nIndPkt2"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool SplitAllPolygone2P(int nIndPkt1, int nIndPkt2)
        {
            try
            {
                // Applies BRK_SplitPolygon2P to every break line. The exception is a line that
                // consists of exactly the segment nIndPkt1–nIndPkt2, in either order, which is
                // removed outright.
                for (int nAktBrkInd = 0; nAktBrkInd < m_clBrks.Count; nAktBrkInd++)
                {
                    if (m_clBrks[nAktBrkInd].Count == 2)
                    {
                        if ((m_clBrks[nAktBrkInd][0] == nIndPkt1 && m_clBrks[nAktBrkInd][1] == nIndPkt2) ||
                            (m_clBrks[nAktBrkInd][0] == nIndPkt2 && m_clBrks[nAktBrkInd][1] == nIndPkt1))
                        {
                            // After RemoveAt the following line has moved into this index, so the
                            // index is decremented to read it on the next pass instead of skipping
                            // it. Example: removing index 2 of 5 moves the old index 3 to 2, and
                            // index 2 is read next.
                            m_clBrks.RemoveAt(nAktBrkInd);
                            nAktBrkInd--;
                            continue;
                        }
                    }
                    // Stops at the first line that cannot be split. Lines before it have already
                    // been changed.
                    if (!(BRK_SplitPolygon2P(m_clBrks[nAktBrkInd], nIndPkt1, nIndPkt2))) return false;
                } // For Available Bruchkante
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// CheckPunkteToAussenrand
        /// </summary>
        /// <remarks>
        /// Diese Funktion nimmt Punkte, die außerhalb des Außenrands liegen, aus dem Netz.
        /// </remarks>
        /// <param name="bMitMeldungen"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool CheckPunkteToAussenrand(bool bMitMeldungen)
        {
            // Without a boundary of at least three vertices there is nothing to test, and the
            // method reports success.
            if (m_clRand == null) return true;
            if (m_clRand.Count <= 2) return true;
            bool bOk = false;

            // The boundary as a TG list for the point tests. If it cannot be built, the method
            // ends with a fatal error and false.
            link_list_hdr LLHDRpoly2D = CreateTGPoly2D(m_clRand);
            if (LLHDRpoly2D == null)
            {
                ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                return bOk;
            }

            double dAlterRoundOff;
            int lIndBrk = -1;
            // The loop body ends with an unconditional break, so the point loop runs exactly once.
            while (true)
            {
                for (int lIndPkt = 0; lIndPkt < m_clPunkte.Count; lIndPkt++)
                {
                    if (!m_clPunkte[lIndPkt].m_bBeruecksichtigen) continue;

                    // Punkt auf dem Außenrand?
                    if (PunktVonBruchkante(lIndPkt, E_melbeVik_CheckPoly.ONLY_AUSSENRAND, -1, out lIndBrk)) continue;

                    // georoundoff is a static value of CLgtcTG used by all its calls. It is saved,
                    // lowered to 1e-13 for this one test and restored at the end of each loop
                    // step.
                    dAlterRoundOff = CLgtcTG.georoundoff;
                    CLgtcTG.georoundoff = 0.0000000000001;
                    // The point is removed only when tg_inonpolygon returns false for its
                    // coordinates.
                    if (!CLgtcTG.tg_inonpolygon(m_clPunkte[lIndPkt].m_dKoord, LLHDRpoly2D))
                    {
                        if (bMitMeldungen)
                            ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34059, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34059, 
                                DGM_ErrorLevel.DGM_WARNING, m_clPunkte[lIndPkt].m_csPunktNr);
                        // The point stays in m_clPunkte and is only marked as not considered, so
                        // the indices of all other points remain valid.
                        m_clPunkte[lIndPkt].m_bBeruecksichtigen = false;

                        // Herausnehmen des gesuchten Punktes aus allen Bruch-/Abschluss-Polygonen
                        while (PunktVonBruchkante(lIndPkt, E_melbeVik_CheckPoly.NOT_AUSSENRAND, -1, out lIndBrk))
                        {
                            // Repeats while PunktVonBruchkante still finds a line holding the
                            // point, since one point can belong to several break lines. Each pass
                            // takes it out of one of them.
                            DelPktInBrkAndSplitBrk(lIndPkt, lIndBrk);
                        }
                    } // If außerhalb Aussenrand
                    CLgtcTG.georoundoff = dAlterRoundOff;
                } // For alle Punkte
            break;
            } // While

            DeleteTGPoly2D(LLHDRpoly2D);

            // True also when points were removed; false comes only from a failed list build.
            return true;
        }

        /// <summary>
        /// Runs the same steps as CheckPunkteToAussenrand. Points in use that are neither on the
        /// outer boundary nor accepted by tg_inonpolygon are optionally reported, marked as not
        /// considered and taken out of all other break lines. False is returned only when the
        /// boundary list cannot be built.
        /// </summary>
        internal bool DelPunkteOutOfAussenrand(bool bMitMeldungen)
        {
            if (m_clRand == null) return true;
            if (m_clRand.Count <= 2) return true;
            bool bOk = false;

            link_list_hdr LLHDRpoly2D = CreateTGPoly2D(m_clRand);
            if (LLHDRpoly2D == null)
            {
                ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                return bOk;
            }

            double dAlterRoundOff;
            int lIndBrk = -1;
            while (true)
            {
                for (int lIndPkt = 0; lIndPkt < m_clPunkte.Count; lIndPkt++)
                {
                    if (!m_clPunkte[lIndPkt].m_bBeruecksichtigen) continue;

                    // Punkt auf dem Außenrand?
                    if (PunktVonBruchkante(lIndPkt, E_melbeVik_CheckPoly.ONLY_AUSSENRAND, -1, out lIndBrk)) continue;

                    // Same save, lowering to 1e-13 and restore of the shared georoundoff, once for
                    // each tested point.
                    dAlterRoundOff = CLgtcTG.georoundoff;
                    CLgtcTG.georoundoff = 0.0000000000001;
                    if (!CLgtcTG.tg_inonpolygon(m_clPunkte[lIndPkt].m_dKoord, LLHDRpoly2D))
                    {
                        if (bMitMeldungen)
                            ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34059, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34059, DGM_ErrorLevel.DGM_WARNING, m_clPunkte[lIndPkt].m_csPunktNr);
                        m_clPunkte[lIndPkt].m_bBeruecksichtigen = false;

                        // Herausnehmen des gesuchten Punktes aus allen Bruch-/Abschluss-Polygonen
                        while (PunktVonBruchkante(lIndPkt, E_melbeVik_CheckPoly.NOT_AUSSENRAND, -1, out lIndBrk))
                        {
                            DelPktInBrkAndSplitBrk(lIndPkt, lIndBrk);
                        }
                    } // If außerhalb Aussenrand
                    CLgtcTG.georoundoff = dAlterRoundOff;
                } // For alle Punkte
                // Single pass: this break always ends the while loop.
                break;
            } // While

            DeleteTGPoly2D(LLHDRpoly2D);

            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// DelTriangOutOfAussenrand
        /// </summary>
        /// -----------------------------------------------------------------------------------------
        internal void DelTriangOutOfAussenrand()
        {
            // Deletes triangles from the outside of the mesh inward, until every triangle with an
            // open edge has an edge midpoint inside the outer boundary.
            int lInd1, lInd2, lInd3, lIndDG;
            CL_melbeVik_TRIANG clDreieck, clDreieck1, clDreieck2;
            E_melbeVik_Poly eBruchkante1, eBruchkante2, eBruchkante3;
            bool bNeueIter;
            Point3D clTemp3D = new Point3D();

            // Requires m_clRand to be set. A failed list build ends the method with a fatal error
            // and leaves the triangles untouched.
            link_list_hdr LLHDRpoly2D = CreateTGPoly2D(m_clRand);
            if (LLHDRpoly2D == null)
            {
                ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                return;
            }

            // Unlike the point checks, the roundoff is lowered once for the whole method. Every
            // return path below restores it before purging the list.
            double dAltesGeoRO;
            dAltesGeoRO = CLgtcTG.georoundoff;
            CLgtcTG.georoundoff = 0.0000000000001;

            // Repeats full passes over m_clDreieck while the previous pass deleted a triangle,
            // because each deletion can leave a neighbour with a new open edge.
            do
            {
                bNeueIter = true;
                // A user break ends the method with a fatal error, after restoring georoundoff and
                // freeing the list. Triangles already deleted stay deleted.
                if (CheckUserBreak())
                {
                    ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34046, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR);
                    CLgtcTG.georoundoff = dAltesGeoRO;
                    DeleteTGPoly2D(LLHDRpoly2D);
                    return;
                }
                for (lIndDG = 0; lIndDG < m_clDreieck.Count; lIndDG++)
                {
                    if (CheckUserBreak())
                    {
                        ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34046, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR);
                        CLgtcTG.georoundoff = dAltesGeoRO;
                        DeleteTGPoly2D(LLHDRpoly2D);
                        return;
                    }
                    CL_melbeVik_TRIANG clAktDreieck = m_clDreieck[lIndDG];
                    // A triangle whose m_lIndPkt1 is -1 counts as deleted and is skipped.
                    if (clAktDreieck.m_lIndPkt1 == -1) continue;

                    lInd1 = clAktDreieck.m_lIndPkt1;
                    lInd2 = clAktDreieck.m_lIndPkt2;
                    lInd3 = clAktDreieck.m_lIndPkt3;
                    // Neighbours across the edges 1-2, 2-3 and 3-1; null means no triangle lies on
                    // the other side of that edge.
                    clDreieck1 = m_clPunkte.Dreieck2(clAktDreieck, lInd1, lInd2);
                    clDreieck2 = m_clPunkte.Dreieck2(clAktDreieck, lInd2, lInd3);
                    clDreieck = m_clPunkte.Dreieck2(clAktDreieck, lInd3, lInd1);
                    eBruchkante1 = m_clPunkte.IsBruchkante(lInd1, lInd2);
                    eBruchkante2 = m_clPunkte.IsBruchkante(lInd2, lInd3);
                    eBruchkante3 = m_clPunkte.IsBruchkante(lInd3, lInd1);

                    bool bInPoly;
                    // The body runs only for a triangle that has at least one edge with neither a
                    // neighbour nor a polygon type, i.e. an open edge of the mesh. Triangles
                    // closed on all sides are never tested. Every path through the body ends in a
                    // break, so it runs at most once per triangle.
                    while (!((clDreieck1 != null || eBruchkante1 != E_melbeVik_Poly.KEINE_KANTE) &&
                        (clDreieck2 != null || eBruchkante2 != E_melbeVik_Poly.KEINE_KANTE) &&
                        (clDreieck != null || eBruchkante3 != E_melbeVik_Poly.KEINE_KANTE)))
                    {
                        // Mittelpunkte der Dreieckskanten prüfen
                        Point3D clTemp = new Point3D();
                        // Only edges for which IsBruchkante gives KEINE_KANTE are tested, each by
                        // its midpoint. Example: corners (0,0) and (10,4) give the test point
                        // (5,2). One midpoint inside the boundary is enough to keep the triangle.
                        if (eBruchkante1 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            clTemp.X = (m_clPunkte[lInd1].m_dKoord.X + m_clPunkte[lInd2].m_dKoord.X) * 0.5;
                            clTemp.Y = (m_clPunkte[lInd1].m_dKoord.Y + m_clPunkte[lInd2].m_dKoord.Y) * 0.5;
                            bInPoly = CLgtcTG.tg_inpolygon(clTemp, LLHDRpoly2D);
                            if (bInPoly) break;
                        }
                        if (eBruchkante2 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            clTemp.X = (m_clPunkte[lInd2].m_dKoord.X + m_clPunkte[lInd3].m_dKoord.X) * 0.5;
                            clTemp.Y = (m_clPunkte[lInd2].m_dKoord.Y + m_clPunkte[lInd3].m_dKoord.Y) * 0.5;
                            bInPoly = CLgtcTG.tg_inpolygon(clTemp, LLHDRpoly2D);
                            if (bInPoly) break;
                        }
                        if (eBruchkante3 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            clTemp.X = (m_clPunkte[lInd3].m_dKoord.X + m_clPunkte[lInd1].m_dKoord.X) * 0.5;
                            clTemp.Y = (m_clPunkte[lInd3].m_dKoord.Y + m_clPunkte[lInd1].m_dKoord.Y) * 0.5;
                            bInPoly = CLgtcTG.tg_inpolygon(clTemp, LLHDRpoly2D);
                            if (bInPoly) break;
                        }

                        // No tested midpoint lies inside, so the triangle is deleted. Setting
                        // bNeueIter to false forces one more full pass over all triangles.
                        m_clDreieck.DreieckLoeschen(clAktDreieck, m_clPunkte);
                        bNeueIter = false;
                        break;
                    }
                }
            } while (!bNeueIter);

            CLgtcTG.georoundoff = dAltesGeoRO;
            DeleteTGPoly2D(LLHDRpoly2D);
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// Swap3PktOnBrk
        /// </summary>
        /// <param name="lInd1"></param>
        /// <param name="lInd2"></param>
        /// <param name="lInd3"></param>
        /// <param name="clTriang1"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool Swap3PktOnBrk(int lInd1, int lInd2, int lInd3, CL_melbeVik_TRIANG clTriang1)
        {
            // Tries to flip the edge lInd1–lInd2 of clTriang1 with the triangle across it. A
            // polygon edge is never flipped, and without a neighbour there is nothing to flip.
            if (m_clPunkte.IsBruchkante(lInd1, lInd2) != E_melbeVik_Poly.KEINE_KANTE) return false;
            CL_melbeVik_TRIANG clDG12 = m_clPunkte.Dreieck2(clTriang1, lInd1, lInd2);
            if (clDG12 == null) return false;
            // lInd4 is the neighbour's corner opposite the edge, which gives the quadrilateral
            // lInd1, lInd2, lInd3, lInd4.
            int lInd4 = clDG12.Index3(lInd1, lInd2);
            bool bSwapping = false;
            // The flip is attempted only when Dreieckspaar_konvex accepts the quadrilateral. The
            // result is what TauscheDreiecke reports, or false if the quadrilateral is not convex.
            if (Dreieckspaar_konvex(lInd1, lInd2, lInd3, lInd4))
                bSwapping = TauscheDreiecke(clTriang1, clDG12, lInd1, lInd2, lInd3, lInd4);
            return bSwapping;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// BRK_SwapFor3PktOnBrk_1
        /// </summary>
        /// <param name="clBrk"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool BRK_SwapFor3PktOnBrk_1(CL_melbeVik_POLYGON clBrk)
        {
            bool bDirtyBreakLine, bGeswapped, bIterwdh;
            int lIterWdh = 0;
            // Limit on full passes over the line. A pass is repeated only if it flipped something,
            // so at most 10 passes run even if flips keep happening.
            const int MAXITER = 10;
            int lIndPktDir1, lIndPktDir2, lIndWkl1, lIndWkl2, lIndWkl3;
            CL_melbeVik_TRIANG clTNachbar1 = null;
            CL_melbeVik_TRIANG clTNachbar2 = null;
            CL_melbeVik_TRIANG clTNachbar3 = null;

            // A line with fewer than three vertices has no three consecutive points and is left as
            // it is.
            if (clBrk.Count < 3) return true;
            do
            {
                lIterWdh++;
                bDirtyBreakLine = false;

                // Checked once per pass. A user break returns false and keeps the flips already
                // made.
                if (CheckUserBreak()) return false;
                // Window of the three consecutive positions lIndPos0, +1 and +2.
                // lIndPos1..lIndPos3 start on it and may be widened below. Example: lIndPos0 = 4
                // examines the vertices at positions 4, 5 and 6.
                for (int lIndPos0 = 0; lIndPos0 < clBrk.Count - 2; lIndPos0++)
                {
                    int lIndPos1 = lIndPos0;
                    int lIndPos2 = lIndPos0 + 1;
                    int lIndPos3 = lIndPos0 + 2;
                    lIndPktDir1 = clBrk[lIndPos1];
                    lIndPktDir2 = clBrk[lIndPos2];
                    lIndWkl3 = clBrk[lIndPos3];
                    // clTNachbar3 is the triangle formed by the three consecutive vertices
                    // themselves. Only such a triangle starts work for this window.
                    clTNachbar3 = DreieckExist(lIndPktDir1, lIndPktDir2, lIndWkl3);
                    if (clTNachbar3 != null)
                    {
                        // Widening. While a triangle joins lIndPos1-1, lIndPos1 and lIndPos3, the
                        // window grows backward; otherwise a triangle joining lIndPos1, lIndPos3
                        // and lIndPos3+1 grows it forward. lIndPos2 becomes the vertex next to the
                        // end that moved, and clTNachbar2 keeps the triangle just found, so the
                        // window ends on the outermost triangle along the line.
                        do
                        {
                            bIterwdh = false;
                            if (lIndPos1 > 0)
                            {
                                lIndPktDir1 = clBrk[lIndPos1 - 1];
                                lIndPktDir2 = clBrk[lIndPos1];
                                lIndWkl3 = clBrk[lIndPos3];
                                clTNachbar1 = DreieckExist(lIndPktDir1, lIndPktDir2, lIndWkl3);
                                if (clTNachbar1 != null)
                                {
                                    lIndPos2 = lIndPos1;
                                    lIndPos1--;
                                    clTNachbar2 = clTNachbar1;
                                    bIterwdh = true;
                                    // In a do-while, continue jumps to the condition; bIterwdh is
                                    // true, so the backward test is tried again first.
                                    continue;
                                }
                            }
                            if (lIndPos3 < clBrk.Count - 1)
                            {
                                lIndPktDir1 = clBrk[lIndPos1];
                                lIndPktDir2 = clBrk[lIndPos3];
                                lIndWkl3 = clBrk[lIndPos3 + 1];
                                clTNachbar1 = DreieckExist(lIndPktDir1, lIndPktDir2, lIndWkl3);
                                if (clTNachbar1 != null)
                                {
                                    lIndPos2 = lIndPos3;
                                    lIndPos3++;
                                    clTNachbar2 = clTNachbar1;
                                    bIterwdh = true;
                                }
                            }
                        } while (bIterwdh);

                        // Shrinking. The edge between the window ends lIndPos1 and lIndPos3 is
                        // flipped by Swap3PktOnBrk, with lIndPos2 as the third corner. After each
                        // flip the window steps one vertex back toward its start on the side where
                        // it was widened, and the next inner triangle is flipped.
                        do
                        {
                            lIndWkl1 = clBrk[lIndPos1];
                            lIndWkl2 = clBrk[lIndPos2];
                            lIndWkl3 = clBrk[lIndPos3];
                            bGeswapped = Swap3PktOnBrk(lIndWkl1, lIndWkl3, lIndWkl2, clTNachbar2);
                            if (!bGeswapped) break;
                            bDirtyBreakLine = true;
                            // Stops once the flipped triangle is the one formed by the original
                            // three consecutive vertices, i.e. the window is back at its start.
                            if (clTNachbar2 == clTNachbar3) break;

                            // Window was widened backward: lIndPos1 moves forward by one if a
                            // triangle joins lIndPos2, lIndPos2+1 and lIndPos3.
                            if (lIndPos1 < lIndPos0)
                            {
                                lIndPktDir1 = clBrk[lIndPos2];
                                lIndPktDir2 = clBrk[lIndPos2 + 1];
                                lIndWkl3 = clBrk[lIndPos3];
                                clTNachbar1 = DreieckExist(lIndPktDir1, lIndPktDir2, lIndWkl3);
                                if (clTNachbar1 != null)
                                {
                                    lIndPos1++;
                                    lIndPos2 = lIndPos1 + 1;
                                    clTNachbar2 = clTNachbar1;
                                    continue;
                                }
                            }
                            // Window was widened forward: lIndPos3 moves back by one if a triangle
                            // joins lIndPos1, lIndPos3-2 and lIndPos3-1.
                            if (lIndPos3 > lIndPos0 + 2)
                            {
                                lIndPktDir1 = clBrk[lIndPos1];
                                lIndPktDir2 = clBrk[lIndPos3 - 2];
                                lIndWkl3 = clBrk[lIndPos3 - 1];
                                clTNachbar1 = DreieckExist(lIndPktDir1, lIndPktDir2, lIndWkl3);
                                if (clTNachbar1 != null)
                                {
                                    lIndPos2 = lIndPos3 - 2;
                                    lIndPos3--;
                                    clTNachbar2 = clTNachbar1;
                                }
                            }
                        } while (bGeswapped && clTNachbar2 != null);
                    }
                } // For lIndPos0
            } while ((bDirtyBreakLine) && (lIterWdh < MAXITER));
            // True also when MAXITER ended the passes while flips were still happening; false only
            // on a user break.
            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// BRK_SwapFor3PktOnBrk_2
        /// </summary>
        /// <param name="clBrk"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool BRK_SwapFor3PktOnBrk_2(CL_melbeVik_POLYGON clBrk)
        {
            bool bDirtyBreakLine, bGeswapped;
            int lIterWdh = 0;
            // Same limit of 10 passes as in BRK_SwapFor3PktOnBrk_1. The method returns true if at
            // least one flip happened in any pass.
            const int MAXITER = 10;
            E_melbeVik_Poly eBruchkante1, eBruchkante2, eBruchkante3;
            bool bPktOnPoly;
            int lInd1, lInd2, lInd3, lInd4, lIndDG, lIndZaehl;
            // Buffers for up to three flippable edges of one triangle, one slot per edge.
            // alPkt1/alPkt2 hold the edge ends, alPkt3 the triangle's third corner, alPkt4 the
            // neighbour's opposite corner and aclDrgNb the neighbour itself.
            int[] alPkt1 = new int[3], alPkt2 = new int[3], alPkt3 = new int[3], alPkt4 = new int[3];
            CL_melbeVik_TRIANG[] aclDrgNb = new CL_melbeVik_TRIANG[3];

            if (clBrk.Count < 3) return true;
            bool bGewechselt = false;
            do
            {
                lIterWdh++;
                bDirtyBreakLine = false;
                // Walks the triangles with SuccTriang, starting at index 0 and ending when the
                // walk returns to index 0. m_clDreieck must contain at least one triangle for the
                // first access.
                int lIndDGStart = 0;
                lIndDG = lIndDGStart;
                do
                {
                    CL_melbeVik_TRIANG clTriag = m_clDreieck[lIndDG];
                    lInd1 = clTriag.m_lIndPkt1;
                    lInd2 = clTriag.m_lIndPkt2;
                    lInd3 = clTriag.m_lIndPkt3;
                    // Only triangles whose three corners all lie on clBrk, at any positions, are
                    // considered.
                    bPktOnPoly = clBrk.PunktVonPolygon(lInd1);
                    bPktOnPoly &= clBrk.PunktVonPolygon(lInd2);
                    bPktOnPoly &= clBrk.PunktVonPolygon(lInd3);
                    if (bPktOnPoly)
                    {
                        eBruchkante1 = m_clPunkte.IsBruchkante(lInd1, lInd2);
                        eBruchkante2 = m_clPunkte.IsBruchkante(lInd2, lInd3);
                        eBruchkante3 = m_clPunkte.IsBruchkante(lInd3, lInd1);
                        lIndZaehl = 0;
                        // An edge qualifies when IsBruchkante gives KEINE_KANTE, a triangle lies
                        // across it and that triangle's opposite corner is not on clBrk. Edges are
                        // tried in the order 1-2, 3-1, 2-3, and lIndZaehl counts the hits.
                        if (eBruchkante1 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            CL_melbeVik_TRIANG clNachb = m_clPunkte.Dreieck2(clTriag, lInd1, lInd2);
                            if (clNachb != null)
                            {
                                lInd4 = clNachb.Index3(lInd1, lInd2);
                                if (!(clBrk.PunktVonPolygon(lInd4)))
                                {
                                    alPkt1[lIndZaehl] = lInd1;
                                    alPkt2[lIndZaehl] = lInd2;
                                    alPkt3[lIndZaehl] = lInd3;
                                    alPkt4[lIndZaehl] = lInd4;
                                    aclDrgNb[lIndZaehl] = clNachb;
                                    lIndZaehl++;
                                }
                            }
                        }
                        if (eBruchkante3 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            CL_melbeVik_TRIANG clNachb = m_clPunkte.Dreieck2(clTriag, lInd1, lInd3);
                            if (clNachb != null)
                            {
                                lInd4 = clNachb.Index3(lInd1, lInd3);
                                if (!(clBrk.PunktVonPolygon(lInd4)))
                                {
                                    alPkt1[lIndZaehl] = lInd1;
                                    alPkt2[lIndZaehl] = lInd3;
                                    alPkt3[lIndZaehl] = lInd2;
                                    alPkt4[lIndZaehl] = lInd4;
                                    aclDrgNb[lIndZaehl] = clNachb;
                                    lIndZaehl++;
                                }
                            }
                        }
                        if (eBruchkante2 == E_melbeVik_Poly.KEINE_KANTE)
                        {
                            CL_melbeVik_TRIANG clNachb = m_clPunkte.Dreieck2(clTriag, lInd2, lInd3);
                            if (clNachb != null)
                            {
                                lInd4 = clNachb.Index3(lInd2, lInd3);
                                if (!(clBrk.PunktVonPolygon(lInd4)))
                                {
                                    alPkt1[lIndZaehl] = lInd2;
                                    alPkt2[lIndZaehl] = lInd3;
                                    alPkt3[lIndZaehl] = lInd1;
                                    alPkt4[lIndZaehl] = lInd4;
                                    aclDrgNb[lIndZaehl] = clNachb;
                                    lIndZaehl++;
                                }
                            }
                        }
                        // SwapTriang is called for slot 0 only, the first qualifying edge in the
                        // order above. A successful flip marks the pass as dirty and the method
                        // result as true.
                        if (lIndZaehl > 0)
                        {
                            bGeswapped = SwapTriang(clTriag, aclDrgNb[0], alPkt1[0], alPkt2[0], alPkt3[0], alPkt4[0], false);
                            if (bGeswapped)
                            {
                                bDirtyBreakLine = true;
                                bGewechselt = true;
                            }
                        }
                    }
                    lIndDG = m_clDreieck.SuccTriang(lIndDG);
                } while (lIndDG != lIndDGStart);
            } while (bDirtyBreakLine && lIterWdh < MAXITER);
            return bGewechselt;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// SwapTriangFor3PktOnBrk
        /// </summary>
        /// -----------------------------------------------------------------------------------------
        internal void SwapTriangFor3PktOnBrk()
        {
            // The outer boundary is included only when m_bMit_Aussenrand is set. For it and for
            // each break line, the consecutive-vertex method runs before the all-corners method.
            // Both results are ignored, so a user break inside one call does not stop the
            // remaining lines.
            if (m_bMit_Aussenrand)
            {
                BRK_SwapFor3PktOnBrk_1(m_clRand);
                BRK_SwapFor3PktOnBrk_2(m_clRand);
            }
            for (int iLoop = 0; iLoop < m_clBrks.Count; iLoop++)
            {
                BRK_SwapFor3PktOnBrk_1(m_clBrks[iLoop]);
                BRK_SwapFor3PktOnBrk_2(m_clBrks[iLoop]);
            }
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// DeletePunkteInPolygon
        /// </summary>
        /// <param name="clAktBrk"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------------------
        internal bool DeletePunkteInPolygon(CL_melbeVik_POLYGON clAktBrk)
        {
            // Clears an area polygon in two steps. First, points that tg_inpolygon places inside
            // are removed from use, from the break lines and with their triangles. Second,
            // triangles with a corner on the polygon are deleted when an edge midpoint falls
            // inside.
            bool bInPoly;
            int lIndPkt, lIndBrk, lInd1, lInd2, lInd3;
            Point3D clTemp3D = new Point3D();
            link_list_hdr LLHDRpoly2D;
            double dAlterRoundOff;
            CL_melbeVik_TRIANG clDreiecke = null;

            // Null or fewer than three vertices means there is no area, which is reported as
            // success.
            if (clAktBrk == null) return true;
            if (clAktBrk.Count <= 2) return true;
            LLHDRpoly2D = CreateTGPoly2D(clAktBrk);
            // Here a failed list build is only a warning, unlike the fatal error in the boundary
            // checks, and returns false.
            if (LLHDRpoly2D == null)
            {
                ErrorMessage((int)DGMLIB_ERROR.DGMLIB_34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_WARNING);
                return false;
            }

            for (lIndPkt = 0; lIndPkt < m_clPunkte.Count; lIndPkt++)
            {
                if (!m_clPunkte[lIndPkt].m_bBeruecksichtigen) continue;

                // Bereichsuntersuchung.
                if (m_clPunkte[lIndPkt].Koordinaten.X < clAktBrk.m_dXmin ||
                    m_clPunkte[lIndPkt].Koordinaten.X > clAktBrk.m_dXmax ||
                    m_clPunkte[lIndPkt].Koordinaten.Y < clAktBrk.m_dYmin ||
                    m_clPunkte[lIndPkt].Koordinaten.Y > clAktBrk.m_dYmax) continue;

                clTemp3D.Set(m_clPunkte[lIndPkt].Koordinaten);
                // The roundoff is lowered only around this single test and restored at the end of
                // the loop step.
                dAlterRoundOff = CLgtcTG.georoundoff;
                CLgtcTG.georoundoff = 0.0000000000001;
                bInPoly = CLgtcTG.tg_inpolygon(clTemp3D, LLHDRpoly2D);
                // Vertices of the polygon itself are kept even when the test places them inside.
                if (bInPoly && !clAktBrk.PunktVonPolygon(lIndPkt))
                {
                    m_clPunkte[lIndPkt].m_bBeruecksichtigen = false;
                    // The position of clAktBrk in m_clBrks is passed to PunktVonBruchkante as its
                    // third argument, where the other methods pass -1.
                    int lIndAktBrk = m_clBrks.IndexOf(clAktBrk);
                    // Herausnehmen des gesuchten Punktes aus allen Bruch-/Abschluss-Polygonen
                    while (PunktVonBruchkante(lIndPkt, E_melbeVik_CheckPoly.NOT_AUSSENRAND, lIndAktBrk, out lIndBrk))
                    {
                        DelPktInBrkAndSplitBrk(lIndPkt, lIndBrk);
                    }
                    // All triangles at the removed point are deleted at once, so the second loop
                    // only has to look at triangles with a corner on the polygon.
                    m_clDreieck.DelDreieckeZuPkt(lIndPkt, m_clPunkte);
                } // if (bInPoly...
                CLgtcTG.georoundoff = dAlterRoundOff;
            } // for (lIndPkt =

            // Dreiecke im Polygon löschen
            for (int lIndAk = m_clDreieck.Count - 1; lIndAk >= 0; lIndAk--)
            {
                clDreiecke = m_clDreieck[lIndAk];
                lInd1 = clDreiecke.m_lIndPkt1;
                if (lInd1 < 0) continue; // schon gelöscht.
                lInd2 = clDreiecke.m_lIndPkt2;
                lInd3 = clDreiecke.m_lIndPkt3;

                // A triangle is examined only when all three corners lie within the polygon's
                // bounding box and at least one corner is a polygon vertex.
                if (m_clPunkte[lInd1].Koordinaten.X < clAktBrk.m_dXmin ||
                    m_clPunkte[lInd1].Koordinaten.X > clAktBrk.m_dXmax ||
                    m_clPunkte[lInd1].Koordinaten.Y < clAktBrk.m_dYmin ||
                    m_clPunkte[lInd1].Koordinaten.Y > clAktBrk.m_dYmax) continue;
                if (m_clPunkte[lInd2].Koordinaten.X < clAktBrk.m_dXmin ||
                    m_clPunkte[lInd2].Koordinaten.X > clAktBrk.m_dXmax ||
                    m_clPunkte[lInd2].Koordinaten.Y < clAktBrk.m_dYmin ||
                    m_clPunkte[lInd2].Koordinaten.Y > clAktBrk.m_dYmax) continue;
                if (m_clPunkte[lInd3].Koordinaten.X < clAktBrk.m_dXmin ||
                    m_clPunkte[lInd3].Koordinaten.X > clAktBrk.m_dXmax ||
                    m_clPunkte[lInd3].Koordinaten.Y < clAktBrk.m_dYmin ||
                    m_clPunkte[lInd3].Koordinaten.Y > clAktBrk.m_dYmax) continue;
                // Liegt keiner der drei Eckpunkte auf der Bruchlinie, ist das Dreieck nicht zu untersuchen.
                if (!clAktBrk.PunktVonPolygon(lInd1) && !clAktBrk.PunktVonPolygon(lInd2) &&
                    !clAktBrk.PunktVonPolygon(lInd3)) continue;

                dAlterRoundOff = CLgtcTG.georoundoff;
                CLgtcTG.georoundoff = 0.0000000000001;

                // Midpoints of edges that are not polygon edges are tested in the order 1-2, 1-3,
                // 2-3 until one lies inside. A polygon edge's midpoint lies on the polygon itself
                // and so cannot show the side. Example: corners (0,0), (10,0), (0,10) with 1-2 as
                // a polygon edge test (0,5) from edge 1-3 first.
                bInPoly = false;
                if (!clAktBrk.KanteVonPolygon(lInd1, lInd2))
                {
                    clTemp3D.X = (m_clPunkte[lInd1].Koordinaten.X + m_clPunkte[lInd2].Koordinaten.X) * 0.5;
                    clTemp3D.Y = (m_clPunkte[lInd1].Koordinaten.Y + m_clPunkte[lInd2].Koordinaten.Y) * 0.5;
                    bInPoly = CLgtcTG.tg_inpolygon(clTemp3D, LLHDRpoly2D);
                }
                // Testabfrage ueberspringen bei echten Bruchkanten
                if (!bInPoly && !clAktBrk.KanteVonPolygon(lInd1, lInd3))
                {
                    clTemp3D.X = (m_clPunkte[lInd1].Koordinaten.X + m_clPunkte[lInd3].Koordinaten.X) * 0.5;
                    clTemp3D.Y = (m_clPunkte[lInd1].Koordinaten.Y + m_clPunkte[lInd3].Koordinaten.Y) * 0.5;
                    bInPoly = CLgtcTG.tg_inpolygon(clTemp3D, LLHDRpoly2D);
                }
                if (!bInPoly && !clAktBrk.KanteVonPolygon(lInd2, lInd3))
                {
                    clTemp3D.X = (m_clPunkte[lInd2].Koordinaten.X + m_clPunkte[lInd3].Koordinaten.X) * 0.5;
                    clTemp3D.Y = (m_clPunkte[lInd2].Koordinaten.Y + m_clPunkte[lInd3].Koordinaten.Y) * 0.5;
                    bInPoly = CLgtcTG.tg_inpolygon(clTemp3D, LLHDRpoly2D);
                }

                CLgtcTG.georoundoff = dAlterRoundOff;

                // The triangle is kept when no midpoint was inside and deleted otherwise.
                if (!bInPoly) continue;
                m_clDreieck.DreieckLoeschen(clDreiecke, m_clPunkte);
            }
            DeleteTGPoly2D(LLHDRpoly2D);
            return true;
        }
    }
}
