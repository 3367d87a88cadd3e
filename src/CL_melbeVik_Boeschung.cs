/*
 * Builds slope (Böschung) and bench (Berme) outlines beside a 3D polyline. Angles are in gon, and
 * directions run clockwise from the Y axis, because offsets use X += d·sin and Y += d·cos. Each
 * builder optionally clones the input and inverts it when m_bDoLinksVomPolygon is false, so the
 * geometry always works to the left; it then densifies the input when m_dStep is positive. At each
 * vertex it casts one to three rays: perpendicular to the incoming segment, along the corner
 * bisector, and perpendicular to the outgoing segment. Create_BoeschungFromPoly ends the rays on
 * the terrain model, Create_BoeschungToHorizont ends them at a fixed level, and Create_Berme
 * pushes level points out by a fixed width. Rays that cross their neighbours are pruned or merged.
 */
using System;
using aldenor.TG;
using aldenor.GEO;
using System.Collections.Generic;

namespace aldenor.DGM
{
    /// <summary>
    /// The builders are static and take the terrain model and parameters as arguments, returning
    /// results through ref and out polylines; the class has no fields, so nothing is shared between
    /// calls.
    /// </summary>
    public class CL_melbeVik_Boeschung
    {
        #region Create

        /// <summary>
        /// Erstezung einer böschung um ein polygon mit einem neigungswinkel, der auf die xy-ebene projezierten schnittgeraden kommt
        /// IN: clPoly
        /// INOUT: clNewPolyList
        /// <returns></returns>
        public static bool Create_BoeschungFromPoly(CL_melbeVik clDgm, PolyLine3D _clPoly, CL_melbeVik_BoeschParameter clParamBoeschung, ref PolyLine3D clNewPoly, out List<Line3D> clPktKante)
        {
            // Each terrain hit becomes a point in clNewPoly, and the segment from its vertex to
            // the hit goes into clPktKante. A ray that misses stores a zero-length segment flagged
            // bUndef and adds no point, so clPktKante can hold entries that have no matching point
            // in clNewPoly.
            bool bSchneidetPolygon;
            Point3D Q = new Point3D();
            Point3D P = new Point3D();
            Point3D Pektcalt = new Point3D();
            int i, k, r, s, iStart, iEnde, iLastUdf;
            double rSnwNeigung, dL, dGamma1 = 0, dGamma2 = 0;
            double dr_max,
                dh_max,
                dz_max,
                dKantl;

            // bMirror marks a vertex whose corner turns towards the slope side, so its bisector
            // edge must be checked against earlier edges once stored; bFirst records that such a
            // corner came before any edge existed, which makes the wrap-around pass after the loop
            // run.
            bool bMirror =  false;
            bool bFirst = false;
            // bLastIsUdf is set after such a bisector edge is stored and makes the next hit be
            // tested against it; it is cleared once a later edge crosses it with linIndex other
            // than 0.
            bool bLastIsUdf = false;

            Point3D pKante = new Point3D();
            int linIndex = -1;

            double zP_max;
            // Without m_bUseCloneOfPolygon, the inversion, densification and thinning below act on
            // the caller's own polygon object.
            PolyLine3D clPoly = clParamBoeschung.m_bUseCloneOfPolygon ? new PolyLine3D(_clPoly) : _clPoly;



            clNewPoly = new PolyLine3D();
            clPktKante = new List<Line3D>();

            zP_max = clDgm.Z_max + 100.0;


            // z-Ebene pro Dreieck
            if (!clDgm.EbenenParameterBerechnen()) return false;


            // in Bogenmaß
            rSnwNeigung = clParamBoeschung.m_dWinkel / aldenorGeo.Rho;

            // Inverting reverses the travel direction, so the left of the inverted polygon is the
            // right of the original; the rays below always turn left by subtracting 100 gon, and
            // the inversion is undone near the end.
            if (!clParamBoeschung.m_bDoLinksVomPolygon) clPoly.Invers();

            if (clParamBoeschung.m_dStep > 0.0) clPoly.PunktVerdichtung(clParamBoeschung.m_dStep, false);


            dr_max = clDgm.R_max - clDgm.R_min;
            dh_max = clDgm.H_max - clDgm.H_min;
            dz_max = clDgm.Z_max - clDgm.Z_min;
            // The ray length is five times the 3D diagonal of the model's extent; e.g. extents of
            // 300, 400 and 0 give a diagonal of 500 and a ray length of 2500.
            dKantl = System.Math.Sqrt(dr_max * dr_max + dh_max * dh_max + dz_max * dz_max) * 5.0;



            // k selects the rays per vertex: 0 is perpendicular to the incoming segment, 1 is the
            // corner bisector, 2 is perpendicular to the outgoing segment; the default range 0..2
            // fans all three around a corner that turns away from the slope side.
            for (i = 0; i < clPoly.Count; i++)
            {
                iStart = 0;
                iEnde = 3;

                // An open polyline has no incoming segment at its first vertex and no outgoing one
                // at its last, so those vertices get only ray 2 and only ray 0.
                if (i == 0 && !clPoly.Closed)
                    iStart = 2;

                if (i == (clPoly.Count - 1) && !clPoly.Closed)
                    iEnde = 1;

                // Corner analysis runs for every vertex with two neighbours, including both ends
                // of a closed polygon, where r and s wrap around.
                if ((i == 0 && clPoly.Closed) || (i == (clPoly.Count - 1) && clPoly.Closed) || (i > 0 && i < (clPoly.Count - 1)))
                {
                    r = i == 0 ? clPoly.Count - 1 : i - 1;
                    s = i == clPoly.Count - 1 ? 0 : i + 1;

                    dGamma1 = clPoly[r].Richtungswinkel(clPoly[i]);
                    dGamma2 = clPoly[i].Richtungswinkel(clPoly[s]);

                    // When incoming and outgoing directions agree, both perpendiculars coincide,
                    // so ray 0 alone is cast.
                    if (CLgtcTG.PARMZERO(dGamma1 - dGamma2))
                    {
                        iStart = 0;
                        iEnde = 1;
                    }



                    // The corner angle becomes 200 + (outgoing − incoming), folded into 0..400
                    // gon; e.g. incoming 100 and outgoing 50 give 150, a turn of 50 gon towards
                    // the left, the slope side.
                    dGamma2 = dGamma2 - dGamma1 + 200.0;
                    if (dGamma2 < 0.0) dGamma2 += 400.0;
                    if (dGamma2 >= 400.0) dGamma2 -= 400.0;

                    // Below 200 gon the perpendicular rays of both segments would cross, so only
                    // the bisector is cast, and bMirror requests the crossing check once its edge
                    // is stored.
                    if (CLgtcTG.PARMLT(dGamma2, 200.0))
                    {
                        iStart = 1;
                        iEnde = 2;

                        bMirror = true;

                        if (clPktKante.Count == 0)
                        {
                            bFirst = true;
                        }
                    }

                }
                for (k = iStart; k < iEnde; k++)
                {
                    dL = rSnwNeigung;
                    switch (k)
                    {
                        case 0:
                            // Subtracting 100 gon turns the incoming direction to its left; e.g. a
                            // direction of 30 gives −70, wrapped to 330.
                            r = i == 0 ? clPoly.Count - 1 : i - 1;
                            dGamma2 = clPoly[r].Richtungswinkel(clPoly[i]);
                            dGamma2 -= 100.0;
                            if (dGamma2 < 0.0) dGamma2 += 400.0;

                            break;

                        case 1:
                            r = i == 0 ? clPoly.Count - 1 : i - 1;
                            s = i == clPoly.Count - 1 ? 0 : i + 1;
                            // The bisector is the mean of the directions back to r and forward to
                            // s, with 400 added to the forward one when it is smaller; for a
                            // straight run north, back is 200 and forward 0 becomes 400, so the
                            // mean of 300 points west, to the left.
                            dGamma1 = clPoly[i].Richtungswinkel(clPoly[r]);
                            dGamma2 = clPoly[i].Richtungswinkel(clPoly[s]);

                            if (dGamma2 < dGamma1) dGamma2 += 400.0;

                            dGamma2 = (dGamma1 + dGamma2) * 0.5;

                            // Along the bisector the slope is flattened to
                            // atan(tan(slope)·sin(half angle)); with a slope of 50 gon (tan 1) and
                            // a half angle of 50 gon this gives atan(0.7071), about 39.2 gon.
                            dL = (dGamma2 - dGamma1) / aldenorGeo.Rho;
                            dL = System.Math.Atan(System.Math.Tan(rSnwNeigung) * System.Math.Sin(dL));


                            break;

                        case 2:
                            s = i == clPoly.Count - 1 ? 0 : i + 1;
                            dGamma2 = clPoly[i].Richtungswinkel(clPoly[s]);
                            dGamma2 -= 100.0;
                            if (dGamma2 < 0.0) dGamma2 += 400.0;

                            break;
                    }
                    // Angles are converted to radians here because Math.Sin, Math.Cos and Math.Tan
                    // expect them.
                    dGamma2 /= aldenorGeo.Rho;

                    P.Set(clPoly[i]);

                    // Q is the far end of a ray of horizontal length dKantl, first raised by the
                    // slope.
                    Q.X = P.X + dKantl * System.Math.Sin(dGamma2);
                    Q.Y = P.Y + dKantl * System.Math.Cos(dGamma2);
                    Q.Z = P.Z + dKantl * System.Math.Tan(dL);

                    bSchneidetPolygon = clDgm.IntLineDGM(P, Q, Pektcalt, false);
                    // The second call casts the same ray falling at the slope; the first call's
                    // outcome is passed into it, and only its return value decides below whether a
                    // hit exists.
                    Q.Z = P.Z - dKantl * System.Math.Tan(dL);
                    bSchneidetPolygon = clDgm.IntLineDGM(P, Q, Pektcalt, bSchneidetPolygon);


                    if (bSchneidetPolygon)
                    {
                        var clNewLine3D = new Line3D(P, Pektcalt);

                        // A new edge that crosses the stored bisector edge with linIndex 0 is
                        // discarded; a crossing at any other linIndex ends this check for later
                        // edges.
                        if (bLastIsUdf)
                        {
                            if (clPktKante[clPktKante.Count - 1].Intersect_Where(clNewLine3D, pKante, ref linIndex))
                            {
                                if (linIndex == 0)
                                {
                                    bSchneidetPolygon = false;
                                }
                                else
                                {
                                    bLastIsUdf = false;
                                }
                            }
                        }

                        if (bSchneidetPolygon)
                        {
                            clNewPoly.Add(new Point3D(Pektcalt));
                            clPktKante.Add(clNewLine3D);

                            // After a bisector edge is stored, earlier edges back to the last
                            // undefined one are walked. Each that crosses it with linIndex 0 is
                            // removed together with the point before the newest, so the newest
                            // point stays last. The walk stops at the first edge that does not
                            // cross or crosses elsewhere.
                            if (bMirror && k == 1)
                            {
                                bMirror = false;
                                bLastIsUdf = true;

                                for (int j2 = clPktKante.Count - 2; j2 >= 0; j2--)
                                {
                                    if (clPktKante[j2].bUndef) break;

                                    if (clPktKante[j2].Intersect_Where(clNewLine3D, pKante, ref linIndex))
                                    {
                                        if (linIndex == 0)
                                        {
                                            clPktKante.RemoveAt(j2);
                                            clNewPoly.RemoveAt(clNewPoly.Count - 2);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                            }

                        }
                    }
                    else
                    {
                        // The zero-length undefined edge adds no point, but it stops every
                        // backward pruning walk, since those walks break on bUndef.
                        var newLine3d = new Line3D(P, P);
                        newLine3d.bUndef = true;
                        clPktKante.Add(newLine3d);
                    }

                }

            }

            // The first vertex's bisector could not see edges stored after it, so this walks back
            // from the last edge. Each edge that crosses the first edge with linIndex 0 is removed
            // along with the last point of clNewPoly, until an undefined edge, a non-crossing edge
            // or another crossing position is met.
            if (bFirst)
            {
                iLastUdf = clPktKante.Count - 1;

                for (int j = iLastUdf; j >= 0; j--)
                {
                    if (clPktKante[j].bUndef) break;

                    if (clPktKante[j].Intersect_Where(clPktKante[0], pKante, ref linIndex))
                    {
                        if (linIndex == 0)
                        {
                            clPktKante.RemoveAt(j);
                            clNewPoly.RemoveAt(clNewPoly.Count - 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

            }
            // A closed input yields a closed outline when CheckClosed does not already close it,
            // there is more than one edge, and both the first and last rays hit the terrain.
            if(clPoly.Closed)
            {
                clNewPoly.CheckClosed();
                if(!clNewPoly.Closed && clPktKante.Count > 1)
                {
                    if (!clPktKante[0].bUndef && !clPktKante[clPktKante.Count - 1].bUndef) clNewPoly.Closed = true;
                }
            }

            // Undoes the initial inversion on the input and the outline, and reverses clPktKante
            // so it follows the same order as clNewPoly.
            if (!clParamBoeschung.m_bDoLinksVomPolygon)
            {
                clPoly.Invers();
                clNewPoly.Invers();
                clPktKante.Reverse();
            }


            // The input is thinned only when m_bPlotPolygon is false; the outline always is, both
            // with a tolerance of 0.00001.
            if (!clParamBoeschung.m_bPlotPolygon) clPoly.PunkteAusduennen_3D(0.00001);
            clNewPoly.PunkteAusduennen_3D(0.00001);

            return true;
        }

        /// <summary>
        /// Erstezung einer böschung um ein polygon mit einem neigungswinkel, der auf die xy-ebene projezierten schnittgeraden kommt
        /// IN: clPoly
        /// INOUT: clNewPolyList
        /// <returns></returns>
        public static bool Create_BoeschungFromPoly(CL_melbeVik clDgm, PolyLine3D clPoly, CL_melbeVik_BoeschParameter clParamBoeschung, ref PolyLine3D clNewPoly) {
            // This overload is for callers that need only the outline; the edge list is built and
            // then dropped.
            List<Line3D> clPktKante = null;

            return Create_BoeschungFromPoly(clDgm, clPoly, clParamBoeschung, ref clNewPoly, out clPktKante);
        }
        /// <summary>
        /// Erstellen einer Böschung von und bis zu einem Niveau
        /// INOUT: clNewPoly1
        /// INOUT: clNewPoly2
        /// <returns></returns>
        public static bool Create_BoeschungToHorizont(PolyLine3D _clPoly, CL_melbeVik_BoeschParameter clParamBoeschung, ref PolyLine3D clNewPoly1, ref PolyLine3D clNewPoly2)
        {
            // clNewPoly1 receives foot points at m_dNiveau and clNewPoly2 the polygon points they
            // start from. Points are always added to both together, so equal indices describe one
            // slope line; points already past the level appear in both as a zero-length pair.
            clNewPoly1 = new PolyLine3D();
            clNewPoly2 = new PolyLine3D();


            Point3D P = new Point3D(),
                    PektKante = new Point3D(),
                    Q = new Point3D();
            int i, j, k, r, iStart, iEnde, iLast;
            bool bLsJa, bUebergehen;
            double rSnwNeigung, dL, dGammaAkt = 0;
            double dGammaC, dGammaD;
            // Both LINE_2D objects are reused for every crossing test and reloaded from the point
            // pairs before each call, so tests run in plan only.
            var linPolyNeigung = new LINE_2D();
            var linBoeschung = new LINE_2D();
            
            PolyLine3D clActPoly = clParamBoeschung.m_bUseCloneOfPolygon ? new PolyLine3D(_clPoly) : _clPoly;
            



            // in Bogenmaß
            rSnwNeigung = clParamBoeschung.m_dWinkel / aldenorGeo.Rho;
            if (!clParamBoeschung.m_bDoLinksVomPolygon) clActPoly.Invers();


            if (clParamBoeschung.m_dStep > 0.0) clActPoly.PunktVerdichtung(clParamBoeschung.m_dStep, false);

            #region Punkten einfügen bei Schnittpunkt von Geraden mit Z = clParamBoeschung.m_dNiveau
            clActPoly.InsertPointsOfNiveau(clParamBoeschung.m_dNiveau);



            // Consecutive points equal in plan are collapsed, keeping the first, so that no
            // zero-length segment feeds a direction or break angle.
            for (i = 0; i < clActPoly.Count - 1;)
            {
                if (clActPoly[i].IDENT_2D(clActPoly[i + 1])) clActPoly.RemoveAt(i + 1);
                else i++;
            }

            // For a closed polygon, trailing points equal in plan to the first are dropped, as the
            // closing segment would otherwise have zero length.
            if (clActPoly.Closed)
            {
                while (clActPoly.Count > 0 && clActPoly[0].IDENT_2D(clActPoly[clActPoly.Count - 1])) clActPoly.RemoveAt(clActPoly.Count - 1);
            }


            for (i = 0; i < clActPoly.Count; i++)
            {
                // A point at or below the level when m_bAbwaerts is set, or at or above it
                // otherwise, needs no slope and is copied unchanged into both outputs.
                if ((clParamBoeschung.m_bAbwaerts && clActPoly[i].Z <= clParamBoeschung.m_dNiveau) ||
                    (!clParamBoeschung.m_bAbwaerts && clActPoly[i].Z >= clParamBoeschung.m_dNiveau))
                {
                    clNewPoly1.Add(new Point3D(clActPoly[i]));
                    clNewPoly2.Add(new Point3D(clActPoly[i]));
                    continue;
                }

                iStart = 0;
                iEnde = 3;

                if (i == 0 && !clActPoly.Closed)
                    iStart = 2;

                if (i == (clActPoly.Count - 1) && !clActPoly.Closed)
                    iEnde = 1;

                bUebergehen = false;

                if ((i == 0 && clActPoly.Closed) || (i == (clActPoly.Count - 1) && clActPoly.Closed) || (i > 0 && i < (clActPoly.Count - 1)))
                {
                    if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                    if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;

                    // Brechungswinkel gives the angle at i between its neighbours in gon. Below
                    // 200 only the bisector is cast, and below 150 the corner also counts as sharp
                    // (bUebergehen). From 200 up to but excluding 205 it is treated as straight,
                    // with ray 0 only.
                    dGammaAkt = aldenorGeo.Brechungswinkel(clActPoly[j], clActPoly[i], clActPoly[r]);


                    if (dGammaAkt < 200.0)
                    {
                        iStart = 1;
                        iEnde = 2;

                        if (dGammaAkt < 150.0) bUebergehen = true;
                    }
                    else
                    {
                        if ((dGammaAkt - 200.0) < 5.0)
                        {
                            iStart = 0;
                            iEnde = 1;
                        }
                    }
                }

                for (k = iStart; k < iEnde; k++)
                {
                    dL = rSnwNeigung;
                    switch (k)
                    {
                        case 0:
                            if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                            dGammaAkt = clActPoly[j].Richtungswinkel(clActPoly[i]);
                            dGammaAkt -= 100.0;
                            if (dGammaAkt < 0.0) dGammaAkt += 400.0;

                            break;

                        case 1:
                            // Same bisector direction and flattened slope as in
                            // Create_BoeschungFromPoly.
                            if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                            if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;
                            dGammaC = clActPoly[i].Richtungswinkel(clActPoly[j]);
                            dGammaD = clActPoly[i].Richtungswinkel(clActPoly[r]);
                            if (dGammaD < dGammaC) dGammaD = dGammaD + 400.0;
                            dGammaAkt = (dGammaC + dGammaD) * 0.5;
                            dL = (dGammaAkt - dGammaC) / aldenorGeo.Rho;
                            dL = Math.Atan(Math.Tan(rSnwNeigung) * Math.Sin(dL));

                            break;

                        case 2:
                            if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;
                            dGammaAkt = clActPoly[i].Richtungswinkel(clActPoly[r]);
                            dGammaAkt -= 100.0;
                            if (dGammaAkt < 0.0) dGammaAkt += 400.0;
                            break;
                    }
                    dGammaAkt = dGammaAkt / aldenorGeo.Rho;


                    // Punkt P aus aktellem Polygon	+ Abstand Polygon/Böschung -> nach Q
                    P.Set(clActPoly[i]);

                    // The horizontal run to reach the level is |level − Z| / tan(dL), so the same
                    // formula serves upward and downward slopes. For example, a height difference
                    // of 3 at a slope of 50 gon gives 3, and along a bisector flattened to tan
                    // 0.7071 it gives about 4.24.
                    double dHDif = Math.Abs((clParamBoeschung.m_dNiveau - P.Z) / Math.Tan(dL));
                    Q.X = P.X + dHDif * Math.Sin(dGammaAkt);
                    Q.Y = P.Y + dHDif * Math.Cos(dGammaAkt);
                    Q.Z = clParamBoeschung.m_dNiveau;


                    clNewPoly2.Add(new Point3D(P));
                    clNewPoly1.Add(new Point3D(Q));


                    // j indexes the previous pair; once two pairs exist, the new slope line is
                    // checked against earlier ones in plan.
                    j = clNewPoly1.Count - 2;

                    if (j >= 0)
                    {

                        // At an ordinary corner, if the new and previous lines cross anywhere
                        // other than at either polygon point, the new foot is moved onto the
                        // previous foot so the lines meet there; a crossing at a polygon point is
                        // left untouched.
                        if (!bUebergehen)
                        {
                            linPolyNeigung.p1.Set(clNewPoly1[clNewPoly1.Count - 1]);
                            linPolyNeigung.p2.Set(clNewPoly2[clNewPoly1.Count - 1]);

                            linBoeschung.p1.Set(clNewPoly1[j]);
                            linBoeschung.p2.Set(clNewPoly2[j]);

                            if (CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PektKante))
                            {
                                if ((PektKante.IDENT_2D(clNewPoly2[clNewPoly1.Count - 1])) || (PektKante.IDENT_2D(clNewPoly2[j]))) continue;

                                clNewPoly1[clNewPoly1.Count - 1].Set(clNewPoly1[j]);
                            }
                        }
                        else
                        {
                            // At a sharp corner, earlier lines are tested backwards against the
                            // newest one, and each crossed foot is moved onto the newest foot,
                            // until a line does not cross or index 0 has been handled.
                            linPolyNeigung.p1.Set(clNewPoly1[clNewPoly1.Count - 1]);
                            linPolyNeigung.p2.Set(clNewPoly2[clNewPoly1.Count - 1]);

                            do
                            {
                                linBoeschung.p1.Set(clNewPoly1[j]);
                                linBoeschung.p2.Set(clNewPoly2[j]);

                                if (bLsJa = CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PektKante)) clNewPoly1[j].Set(clNewPoly1[clNewPoly1.Count - 1]);

                                j--;
                            } while (j >= 0 && bLsJa);
                        }
                    }

                }
            }
            #endregion

            // The closing pass tests the first pair's line against pairs from the last down to
            // index 1, moving each crossed foot onto the first foot until one does not cross.
            // clNewPoly1[0] is read without a count check, so the polygon must yield at least one
            // point.
            iLast = clNewPoly1.Count - 1;


            linPolyNeigung.p1.Set(clNewPoly1[0]);
            linPolyNeigung.p2.Set(clNewPoly2[0]);
            do
            {
                linBoeschung.p1.Set(clNewPoly1[iLast]);
                linBoeschung.p2.Set(clNewPoly2[iLast]);

                if (bLsJa = CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PektKante)) clNewPoly1[iLast].Set(clNewPoly1[0]);

                iLast--;
            } while (iLast > 0 && bLsJa);


            // Only the foot outline takes over the closed flag; clNewPoly2 keeps the default state
            // of a new PolyLine3D.
            if (clActPoly.Closed)
            {
                clNewPoly1.Closed = true;
            }

            return true;
        }


        /// <summary>
        /// Erstellen einer gleichmaessigen Berme mit Hoehenknick bei clParamBoeschung.m_dNiveau
        /// INOUT: clNewPoly1
        /// INOUT: clNewPoly2
        /// <returns></returns>
        public static bool Create_Berme(PolyLine3D _clPoly, CL_melbeVik_BoeschParameter clParamBoeschung, ref PolyLine3D clNewPoly1, ref PolyLine3D clNewPoly2)
        {
            // This uses the same paired layout as Create_BoeschungToHorizont: clNewPoly1 holds the
            // bench edge points and clNewPoly2 the polygon points they belong to.
            clNewPoly1 = new PolyLine3D();
            clNewPoly2 = new PolyLine3D();
            

            Point3D P = new Point3D(),
                    PaktPekt = new Point3D(),
                    Q = new Point3D();
            int i, j, k, r, iStart, iEnde, iLast;
            bool bLsJa, bUebergehen;
            double dBreite, dGammaAkt = 0;
            double dGammaC, dGammaD;

            LINE_2D linPolyNeigung = new LINE_2D();
            LINE_2D linBoeschung = new LINE_2D();
            PolyLine3D clActPoly = clParamBoeschung.m_bUseCloneOfPolygon ? new PolyLine3D(_clPoly) : _clPoly;
            

            if (!clParamBoeschung.m_bDoLinksVomPolygon) clActPoly.Invers();


            if (clParamBoeschung.m_dStep > 0.0) clActPoly.PunktVerdichtung(clParamBoeschung.m_dStep, false);

            #region Punkten einfügen bei Schnittpunkt von Geraden mit Z = clParamBoeschung.m_dNiveau
            clActPoly.InsertPointsOfNiveau(clParamBoeschung.m_dNiveau);


            for (i = 0; i < clActPoly.Count - 1;)
            {
                if (clActPoly[i].IDENT_2D(clActPoly[i + 1])) clActPoly.RemoveAt(i + 1);
                else i++;
            }

            if (clActPoly.Closed)
            {
                while (clActPoly.Count > 0 && clActPoly[0].IDENT_2D(clActPoly[clActPoly.Count - 1]))
                    clActPoly.RemoveAt(clActPoly.Count - 1);
            }


            for (i = 0; i < clActPoly.Count; i++)
            {
                // Only vertices whose Z equals m_dNiveau exactly are pushed out. Because the
                // comparison is an exact floating-point equality, any other point, however close,
                // is copied unchanged into both outputs.
                if (clActPoly[i].Z != clParamBoeschung.m_dNiveau)
                {
                    clNewPoly1.Add(new Point3D(clActPoly[i]));
                    clNewPoly2.Add(new Point3D(clActPoly[i]));
                    continue;
                }

                iStart = 0;
                iEnde = 3;

                if (i == 0 && !clActPoly.Closed)
                    iStart = 2;

                if (i == (clActPoly.Count - 1) && !clActPoly.Closed)
                    iEnde = 1;

                bUebergehen = false;

                if ((i == 0 && clActPoly.Closed) || (i == (clActPoly.Count - 1) && clActPoly.Closed) || (i > 0 && i < (clActPoly.Count - 1)))
                {
                    if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                    if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;

                    // Corners are classified exactly as in Create_BoeschungToHorizont: bisector
                    // only below 200 gon, sharp below 150, and treated as straight from 200 up to
                    // but excluding 205.
                    dGammaAkt = aldenorGeo.Brechungswinkel(clActPoly[j], clActPoly[i], clActPoly[r]);


                    if (dGammaAkt < 200.0)
                    {
                        iStart = 1;
                        iEnde = 2;

                        if (dGammaAkt < 150)
                        {
                            bUebergehen = true;
                        }
                    }
                    else
                    {
                        if ((dGammaAkt - 200.0) < 5.0)
                        {
                            iStart = 0;
                            iEnde = 1;
                        }
                    }
                }

                for (k = iStart; k < iEnde; k++)
                {
                    // The perpendicular rays use m_dBreite unchanged; only the bisector case
                    // widens it.
                    dBreite = clParamBoeschung.m_dBreite;
                    switch (k)
                    {
                        case 0:
                            if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                            dGammaAkt = clActPoly[j].Richtungswinkel(clActPoly[i]);
                            dGammaAkt -= 100.0;
                            if (dGammaAkt < 0.0) dGammaAkt += 400.0;

                            break;

                        case 1:
                            if (i == 0) j = clActPoly.Count - 1; else j = i - 1;
                            if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;
                            dGammaC = clActPoly[i].Richtungswinkel(clActPoly[j]);
                            dGammaD = clActPoly[i].Richtungswinkel(clActPoly[r]);
                            if (dGammaD < dGammaC) dGammaD = dGammaD + 400.0;
                            dGammaAkt = (dGammaC + dGammaD) * 0.5;

                            // The bisector offset is m_dBreite / sin(half the break angle); e.g. a
                            // break angle of 100 gon gives sin(50 gon) = 0.7071, and an offset of
                            // about 1.414 × m_dBreite.
                            dGammaC = aldenorGeo.Brechungswinkel(clActPoly[j], clActPoly[i], clActPoly[r]);
                            dGammaD = dGammaC * 0.5;


                            dBreite = clParamBoeschung.m_dBreite / Math.Sin(dGammaD / aldenorGeo.Rho);
                            break;

                        case 2:
                            if (i == (clActPoly.Count - 1)) r = 0; else r = i + 1;
                            dGammaAkt = clActPoly[i].Richtungswinkel(clActPoly[r]);
                            dGammaAkt -= 100.0;
                            if (dGammaAkt < 0.0) dGammaAkt += 400.0;
                            break;
                    }
                    dGammaAkt = dGammaAkt / aldenorGeo.Rho;


                    // Punkt P aus aktellem Polygon	+ Abstand Polygon/Böschung -> nach Q
                    P.Set(clActPoly[i]);

                    Q.X = P.X + dBreite * Math.Sin(dGammaAkt);
                    Q.Y = P.Y + dBreite * Math.Cos(dGammaAkt);
                    // Keeping Q.Z at P.Z makes the bench horizontal at the vertex height.
                    Q.Z = P.Z;

                    clNewPoly2.Add(new Point3D(P));
                    clNewPoly1.Add(new Point3D(Q));


                    // Crossing handling matches Create_BoeschungToHorizont: ordinary corners
                    // collapse the new foot onto the previous one, and sharp corners pull earlier
                    // crossed feet onto the newest.
                    j = clNewPoly1.Count - 2;

                    if (j >= 0)
                    {

                        if (!bUebergehen)
                        {
                            linPolyNeigung.p1.Set(clNewPoly1[clNewPoly1.Count - 1]);
                            linPolyNeigung.p2.Set(clNewPoly2[clNewPoly1.Count - 1]);

                            linBoeschung.p1.Set(clNewPoly1[j]);
                            linBoeschung.p2.Set(clNewPoly2[j]);

                            if (CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PaktPekt))
                            {
                                if ((PaktPekt.IDENT_2D(clNewPoly2[clNewPoly1.Count - 1])) || (PaktPekt.IDENT_2D(clNewPoly2[j]))) continue;

                                clNewPoly1[clNewPoly1.Count - 1].Set(clNewPoly1[j]);
                            }
                        }
                        else
                        {
                            linPolyNeigung.p1.Set(clNewPoly1[clNewPoly1.Count - 1]);
                            linPolyNeigung.p2.Set(clNewPoly2[clNewPoly1.Count - 1]);

                            do
                            {
                                linBoeschung.p1.Set(clNewPoly1[j]);
                                linBoeschung.p2.Set(clNewPoly2[j]);

                                if (bLsJa = CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PaktPekt)) clNewPoly1[j].Set(clNewPoly1[clNewPoly1.Count - 1]);

                                j--;
                            } while (j >= 0 && bLsJa);
                        }
                    }

                }

            }
            #endregion

            // Same closing pass as in Create_BoeschungToHorizont; here no closed flag is set on
            // either output afterwards.
            iLast = clNewPoly1.Count - 1;


            linPolyNeigung.p1.Set(clNewPoly1[0]);
            linPolyNeigung.p2.Set(clNewPoly2[0]);
            do
            {
                linBoeschung.p1.Set(clNewPoly1[iLast]);
                linBoeschung.p2.Set(clNewPoly2[iLast]);

                if (bLsJa = CLgtcTG.intersect_ls(linPolyNeigung, linBoeschung, PaktPekt)) clNewPoly1[iLast].Set(clNewPoly1[0]);

                iLast--;
            } while (iLast > 0 && bLsJa);

            return true;
        }
        #endregion Create


        #region Hilfsfunktionen
        /// <summary>
        /// P3 receives the point on the line through P1 and P2 where the coordinate chosen by cXYZ
        /// ('X', 'Y' or 'Z') equals dNeuXYZ; with 'L' it is the point at distance dNeuXYZ from P1
        /// towards P2. Values beyond the segment extrapolate, e.g. P1.Z 0, P2.Z 10 and a Z target
        /// of 2.5 give the point a quarter of the way along.
        /// </summary>
        static bool iInterpolationZweiPunkte(Point3D P1, Point3D P2, Point3D P3, double dNeuXYZ, char cXYZ)
        {
            double dX, dY, dZ, dOldAbstand;

            dX = P2.X - P1.X;
            dY = P2.Y - P1.Y;
            dZ = P2.Z - P1.Z;

            switch (cXYZ)
            {
                case 'X':
                    // A zero difference in the chosen coordinate leaves no unique point, so false
                    // is returned and P3 is left unchanged.
                    if (dX == 0.0) return false;

                    P3.X = dNeuXYZ;
                    P3.Y = P1.Y + dY / dX * (dNeuXYZ - P1.X);
                    P3.Z = P1.Z + dZ / dX * (dNeuXYZ - P1.X);
                    break;
                case 'Y':
                    if (dY == 0.0) return false;

                    P3.X = P1.X + dX / dY * (dNeuXYZ - P1.Y);
                    P3.Y = dNeuXYZ;
                    P3.Z = P1.Z + dZ / dY * (dNeuXYZ - P1.Y);
                    break;

                case 'Z':
                    if (dZ == 0.0) return false;

                    P3.X = P1.X + dX / dZ * (dNeuXYZ - P1.Z);
                    P3.Y = P1.Y + dY / dZ * (dNeuXYZ - P1.Z);
                    P3.Z = dNeuXYZ;
                    break;

                case 'L':
                    // 'L' scales the unit vector of the 3D direction, so coincident points return
                    // false; any character other than the four cases leaves P3 unchanged and
                    // returns true.
                    dOldAbstand = Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
                    if (dOldAbstand == 0.0) return false;

                    P3.X = P1.X + dX / dOldAbstand * dNeuXYZ;
                    P3.Y = P1.Y + dY / dOldAbstand * dNeuXYZ;
                    P3.Z = P1.Z + dZ / dOldAbstand * dNeuXYZ;
                    break;
            }

            return true;
        }

        internal void melbeVik_Rampe(Point3D clStartPunkt, PolyLine3D clPoly, CL_melbeVik_BoeschParameter clParamBoeschung, ref PolyLine3D clNewPoly)
        {

        }
        #endregion
    }

}
