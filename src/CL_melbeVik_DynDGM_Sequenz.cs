/*
 * Cuts a sequence of three parallel point lines (left, middle, right) into this terrain model and
 * keeps the helper grid in step with it. The three lists m_vclDynDGM_Pkt_Li/Mi/Re share one index
 * and are edited in place: points are removed, shifted or appended, and
 * m_nDynDGM_Start/m_nDynDGM_End are kept matching. DynDGM_FindStartOfSequence_UsingGrid picks the
 * start index against m_dDynDGM_Grid and resets the end to -1, so the insert does work only after
 * the end is moved past the start. The insert first builds a small temporary model from the
 * sequence, with a border ring and break lines. It then re-heights this model's points from it,
 * copies its points in one by one, and adds its edges as break lines. DynDGM_CheckRangeOfGrid
 * grows m_dDynDGM_Grid by whole cells so that a given bounding box fits, filling only the new
 * border cells.
 */
using System;
using System.Collections.Generic;
using aldenor;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
    public partial class CL_melbeVik
    {
        /// <summary>
        /// Triangulates the cross-sections Start..End into clDGMNew as a strip, then merges that
        /// strip into this model. Returns false on the first failed point add, failed border or
        /// break-line load, or exception in the strip loop. Returns true when no triangle was
        /// built, and then nothing is merged. The three point lists and m_nDynDGM_End are changed
        /// along the way.
        /// </summary>
        protected bool iDynDGM_InsertSequence_UsingDGM_V4(CL_melbeVik clDGMNew, bool bDrawDGM)
        {
            // Each cross-section has five point slots: a = left point, b = repeat point near the
            // left, e = middle, i = repeat point near the right, j = right point. Plain names hold
            // the current section and the "r" names the new one; b and i start at -1 because the
            // first section has no repeat points.
            int nPlra = 0; int nPlrb = -1; int nPlre = 0; int nPlri = -1; int nPlrj = 0;
            int nPlrar = 0, nPlrbr = 0, nPlrer = 0, nPlrir = 0, nPlrjr = 0;
            // Index in vstrPlr/vclPt_Add where each new right/left pair is inserted, so the ring
            // keeps right points in forward order and left points in reverse.
            int nPlrVectorAdd = 0;

            // Minimum 2D distance between consecutive points on any of the three lines; a closer
            // point is dropped.
            double dDynDGM_pktTooClose = 0.01;
            double dRichtungWinkel_R, dRichtungWinkel;

            double dUntenVomDGM;

            // vstrPlr is the closed border ring of clDGMNew as point numbers; vstrPlrRep and
            // vstrPlrRepMi are the two break lines through the right-side and left-side repeat
            // points.
            List<string> vstrPlr = new List<string>();
            List<string> vstrPlrRep = new List<string>();
            List<string> vstrPlrRepMi = new List<string>();

            // Coordinate copies that run parallel to the three string lists; they are used at the
            // end to add the same edges as break lines to this model.
            List<Point3D> vclPt_Add = new List<Point3D>();
            List<Point3D> vclPt_Repeat = new List<Point3D>();
            List<Point3D> vclPt_RepeatMi = new List<Point3D>();

            // Index state passed by ref into InterpolPktHoehe and reused across calls; _i2 serves
            // the shifted replacement and extension points, _i the regular section points.
            int nAddPointsBefore_i = -1;
            int nAddPointsBefore_i2 = -1;
            // Carries across iterations, and after the loop it also decides whether the last
            // section is closed through its inner points.
            bool bInsertPointsUsingRand = false;

            // The global rounding tolerance is tightened for the whole run; the finally block
            // restores it on every exit, including each early return false.
            double dRoundOff = CLgtcTG.georoundoff;
            CLgtcTG.georoundoff = 0.0000000000001;
            try
            {

                // Seeds clDGMNew with the start section (left, middle, right); out gives each
                // point's index in clDGMNew.
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start]), null, out nPlra)) { return false; }
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start]), null, out nPlre)) { return false; }
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start]), null, out nPlrj)) { return false; }

                // Ring starts as right, left, middle, right, closed on the right point of the
                // start section.
                vstrPlr.Add(clDGMNew.Punkte[nPlrj].PunktNr);
                vstrPlr.Add(clDGMNew.Punkte[nPlra].PunktNr);
                vstrPlr.Add(clDGMNew.Punkte[nPlre].PunktNr);
                vstrPlr.Add(clDGMNew.Punkte[nPlrj].PunktNr);
                vclPt_Add.Add(new Point3D(clDGMNew.Punkte[nPlrj].Koordinaten));
                vclPt_Add.Add(new Point3D(clDGMNew.Punkte[nPlra].Koordinaten));
                vclPt_Add.Add(new Point3D(clDGMNew.Punkte[nPlre].Koordinaten));
                vclPt_Add.Add(new Point3D(clDGMNew.Punkte[nPlrj].Koordinaten));

                // Both break lines begin at a start corner: the right one at the right point, the
                // left one at the left point.
                vstrPlrRep.Add(clDGMNew.Punkte[nPlrj].PunktNr);
                vstrPlrRepMi.Add(clDGMNew.Punkte[nPlra].PunktNr);
                vclPt_Repeat.Add(new Point3D(clDGMNew.Punkte[nPlrj].Koordinaten));
                vclPt_RepeatMi.Add(new Point3D(clDGMNew.Punkte[nPlra].Koordinaten));


                // Example: ring [j0,a0,e0,j0] with index 1; inserting a1 then j1 at 1 gives
                // [j0,j1,a1,a0,e0,j0], and the index becomes 2.
                nPlrVectorAdd = 1;

                // Index of the last accepted section; distances and directions are measured from
                // here, not from j-1.
                int nIndexAktuell = m_nDynDGM_Start;

                // The upper bound is re-read each pass because m_nDynDGM_End shrinks when points
                // are removed and grows when an end extension is appended.
                for (int j = m_nDynDGM_Start + 1; j <= m_nDynDGM_End; j++)
                {
                    bool bNextPointToAdd = false;


                    try
                    {
                        // Check if following points are too close together - otherwise the triangulation tends to cause errors
                        {
                            double dDistLi = m_vclDynDGM_Pkt_Li[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Li[j]);
                            double dDistMi = m_vclDynDGM_Pkt_Mi[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Mi[j]);
                            double dDistRe = m_vclDynDGM_Pkt_Re[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Re[j]);
                            // The point at j is dropped if any one of its three lines lies within
                            // the threshold of the current section, even if the other two are far
                            // enough.
                            if (m_vclDynDGM_Pkt_Li[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Li[j]) <= dDynDGM_pktTooClose ||
                                m_vclDynDGM_Pkt_Mi[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Mi[j]) <= dDynDGM_pktTooClose ||
                                m_vclDynDGM_Pkt_Re[nIndexAktuell].Distance2D(m_vclDynDGM_Pkt_Re[j]) <= dDynDGM_pktTooClose)
                            {
                                // delete the following point that is too close together (or else the triangulation will fail)
                                m_vclDynDGM_Pkt_Li.RemoveAt(j);
                                m_vclDynDGM_Pkt_Mi.RemoveAt(j);
                                m_vclDynDGM_Pkt_Re.RemoveAt(j);

                                // max index
                                m_nDynDGM_End -= 1;

                                // re-start the loop (there may be many following points that must be deleted)
                                j--;

                                // The next point has moved into slot j, so decrementing and
                                // continuing re-tests that same slot against the current section.
                                if (j < m_nDynDGM_End)
                                    continue;

                                // Ends the loop when the range has shrunk to index 0.
                                if (m_nDynDGM_End == 0)
                                    break;

                                // The removed point was the last one: nothing is added for it, j
                                // now equals the new end, and control falls through to the
                                // below-model check for the last accepted section.
                                bInsertPointsUsingRand = false;
                                bNextPointToAdd = true;
                            }
                        }


                        if (!bNextPointToAdd)
                        {
                            // Once clDGMNew has triangles, any of the three new points lying
                            // inside one of them (a search result of 0 or more) means the sequence
                            // runs back over its own strip.
                            if (clDGMNew.Dreiecke.Count > 0)
                            {
                                // Check if points j are inside a triangle already existing in <clDGMNew>
                                nPlrar = clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Li[j], 0);
                                nPlrer = clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Mi[j], 0);
                                nPlrjr = clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Re[j], 0);
                                bInsertPointsUsingRand = (nPlrar >= 0 || nPlrer >= 0 || nPlrjr >= 0);
                            }

                            // Otherwise the step direction of the middle line is compared with
                            // m_dDynDGM_GlobalDirection; a difference over 100 (a quarter turn in
                            // gon) counts as a bend, but only if the range has more than two
                            // points.
                            if (!bInsertPointsUsingRand)
                            {
                                // Load angular direction from point i to i+1
                                dRichtungWinkel_R = m_vclDynDGM_Pkt_Mi[nIndexAktuell].Richtungswinkel(m_vclDynDGM_Pkt_Mi[j]);

                                // if global direction is not the same as local direction then there is likely to be a bend within the sequence
                                bInsertPointsUsingRand |= aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dRichtungWinkel_R) > 100.0 && m_nDynDGM_Start < m_nDynDGM_End - 1;
                            }

                            if (bInsertPointsUsingRand)
                            {
                                // An intermediate point that folds back or bends is removed, and
                                // the same slot is re-tested with the following point.
                                if (j < m_nDynDGM_End)  // Not the last point
                                {
                                    // the new point is more or less useless,
                                    // so skip the new point and re-start the loop
                                    m_vclDynDGM_Pkt_Li.RemoveAt(j);
                                    m_vclDynDGM_Pkt_Mi.RemoveAt(j);
                                    m_vclDynDGM_Pkt_Re.RemoveAt(j);

                                    m_nDynDGM_End -= 1;
                                    j--;
                                    continue;
                                }

                                // Insert the new point parallel to the last point better known as point <m_nDynDGM_End>

                                // Insert aditional point with parallel shifting
                                nAddPointsBefore_i2 = -1;
                                // For the last point, the section is replaced by the current
                                // section moved 0.05 forward: along the previous left-line step,
                                // or at the start along the left-to-right direction plus 100 gon,
                                // which is square to the section.
                                if (nIndexAktuell > m_nDynDGM_Start)
                                    dRichtungWinkel = m_vclDynDGM_Pkt_Li[nIndexAktuell - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[nIndexAktuell]);
                                else
                                {
                                    dRichtungWinkel = m_vclDynDGM_Pkt_Li[nIndexAktuell].Richtungswinkel(m_vclDynDGM_Pkt_Re[nIndexAktuell]);
                                    dRichtungWinkel += 100;
                                }
                                // Set copies the coordinates in place, so all three lines shift by
                                // the same offset before their heights are taken from this model.
                                m_vclDynDGM_Pkt_Li[j].Set(m_vclDynDGM_Pkt_Li[nIndexAktuell]);
                                m_vclDynDGM_Pkt_Mi[j].Set(m_vclDynDGM_Pkt_Mi[nIndexAktuell]);
                                m_vclDynDGM_Pkt_Re[j].Set(m_vclDynDGM_Pkt_Re[nIndexAktuell]);

                                m_vclDynDGM_Pkt_Li[j].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                m_vclDynDGM_Pkt_Mi[j].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                m_vclDynDGM_Pkt_Re[j].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Li[j], ref nAddPointsBefore_i2);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Mi[j], ref nAddPointsBefore_i2);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Re[j], ref nAddPointsBefore_i2);
                            }




                            // Insert additional repeat points on location j
                            dRichtungWinkel_R = m_vclDynDGM_Pkt_Li[j].Richtungswinkel(m_vclDynDGM_Pkt_Mi[j]);

                            Point3D pRepeat = new Point3D(m_vclDynDGM_Pkt_Li[j]);
                            pRepeat.AddOffset2D_RiWklGon(dRichtungWinkel_R, 0.05);
                            // The height comes from Li[j] as it is before the next line
                            // re-interpolates Li[j] from this model.
                            pRepeat.Interpoliere_Z(m_vclDynDGM_Pkt_Li[j], m_vclDynDGM_Pkt_Mi[j]);

                            InterpolPktHoehe(m_vclDynDGM_Pkt_Li[j], ref nAddPointsBefore_i);

                            // Adds the new section as a, b, e, i, j, in that order; any failed add
                            // returns false.
                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Li[j], null, out nPlrar)) { return false; }
                            if (!clDGMNew.Punkte.AddNewPunkt(pRepeat, null, out nPlrbr)) { return false; }
                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Mi[j], null, out nPlrer)) { return false; }

                            dRichtungWinkel_R = m_vclDynDGM_Pkt_Re[j].Richtungswinkel(m_vclDynDGM_Pkt_Mi[j]);
                            pRepeat = new Point3D(m_vclDynDGM_Pkt_Re[j]);
                            pRepeat.AddOffset2D_RiWklGon(dRichtungWinkel_R, 0.05);
                            pRepeat.Interpoliere_Z(m_vclDynDGM_Pkt_Re[j], m_vclDynDGM_Pkt_Mi[j]);
                            InterpolPktHoehe(m_vclDynDGM_Pkt_Re[j], ref nAddPointsBefore_i);
                            if (!clDGMNew.Punkte.AddNewPunkt(pRepeat, null, out nPlrir)) { return false; }

                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Re[j], null, out nPlrjr)) { return false; }

                            // neue Punkte vector einfuegen
                            vstrPlr.Insert(nPlrVectorAdd, clDGMNew.Punkte[nPlrar].PunktNr);
                            vstrPlr.Insert(nPlrVectorAdd, clDGMNew.Punkte[nPlrjr].PunktNr);

                            vclPt_Add.Insert(nPlrVectorAdd, new Point3D(clDGMNew.Punkte[nPlrar].Koordinaten));
                            vclPt_Add.Insert(nPlrVectorAdd, new Point3D(clDGMNew.Punkte[nPlrjr].Koordinaten));

                            // The break lines grow by one repeat point per section: the right-side
                            // one from i, the left-side one from b.
                            vstrPlrRep.Add(clDGMNew.Punkte[nPlrir].PunktNr);
                            vstrPlrRepMi.Add(clDGMNew.Punkte[nPlrbr].PunktNr);
                            vclPt_Repeat.Add(new Point3D(clDGMNew.Punkte[nPlrir].Koordinaten));
                            vclPt_RepeatMi.Add(new Point3D(clDGMNew.Punkte[nPlrbr].Koordinaten));

                            nPlrVectorAdd += 1;


                            // Dreiecke einfuegen
                            if (nPlrb < 0)
                            {
                                clDGMNew.AddDreieck(nPlra, nPlrar, nPlrbr);
                                clDGMNew.AddDreieck(nPlra, nPlrbr, nPlrer);
                                clDGMNew.AddDreieck(nPlra, nPlre, nPlrer);
                                clDGMNew.AddDreieck(nPlre, nPlrer, nPlrir);
                                clDGMNew.AddDreieck(nPlre, nPlrj, nPlrir);

                                clDGMNew.AddDreieck(nPlrj, nPlrir, nPlrjr);
                            }
                            else
                            {
                                clDGMNew.AddDreieck(nPlra, nPlrar, nPlrbr);
                                clDGMNew.AddDreieck(nPlra, nPlrb, nPlrbr);
                                clDGMNew.AddDreieck(nPlrb, nPlrbr, nPlrer);
                                clDGMNew.AddDreieck(nPlrb, nPlre, nPlrer);
                                clDGMNew.AddDreieck(nPlre, nPlrer, nPlrir);
                                clDGMNew.AddDreieck(nPlre, nPlri, nPlrir);

                                clDGMNew.AddDreieck(nPlri, nPlrir, nPlrjr);
                                clDGMNew.AddDreieck(nPlri, nPlrj, nPlrjr);
                            }


                            // aktuelle Punkte aktualisieren
                            nPlra = nPlrar;
                            nPlrb = nPlrbr;
                            nPlre = nPlrer;
                            nPlri = nPlrir;
                            nPlrj = nPlrjr;
                            nIndexAktuell = j;
                        }



                        // At the end of a sequence that did not end folded or bent, the last
                        // section is tested against this model; the || stops at the first line
                        // found below it.
                        if (j == m_nDynDGM_End && !bInsertPointsUsingRand)
                        {
                            // If the last point lies below the DGM,
                            // append a shifted copy of it

                            bool bBoolIsDown = PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Li[m_nDynDGM_End], out dUntenVomDGM)
                                || PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End], out dUntenVomDGM)
                                || PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Re[m_nDynDGM_End], out dUntenVomDGM);

                            if (bBoolIsDown)
                            {
                                // Appends a copy of the last section, with each line moved 0.05
                                // along its own last step and re-heighted from this model; this
                                // needs at least two points in the range.
                                m_vclDynDGM_Pkt_Li.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]));
                                m_vclDynDGM_Pkt_Mi.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]));
                                m_vclDynDGM_Pkt_Re.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]));

                                dRichtungWinkel = (m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1]).Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Li[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Li[m_nDynDGM_End + 1], ref nAddPointsBefore_i2);

                                dRichtungWinkel = (m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1]).Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Mi[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End + 1], ref nAddPointsBefore_i2);

                                dRichtungWinkel = (m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1]).Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Re[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dRichtungWinkel, 0.05);
                                InterpolPktHoehe(m_vclDynDGM_Pkt_Re[m_nDynDGM_End + 1], ref nAddPointsBefore_i2);


                                // The loop condition is met again, so the next pass processes the
                                // appended section; this repeats while the end still lies below
                                // the model.
                                m_nDynDGM_End = m_nDynDGM_End + 1;

                            }
                        }
                    }
                    catch
                    {
                        // Any exception inside a step aborts the whole insert with false.
                        return false;
                    }
                }

                // Without a triangle there is no strip to merge, and the method ends with true.
                if (clDGMNew.Dreiecke.Count > 0)
                {
                    try
                    {
                        // Closes the ring across the last section: inserting b, e, then i at one
                        // index gives j, i, e, b, a. The last entry of each break line is switched
                        // from its repeat point to the corner point.
                        if (!bInsertPointsUsingRand)
                        {
                            vstrPlr.Insert(nPlrVectorAdd, clDGMNew.Punkte[nPlrbr].PunktNr);
                            vstrPlr.Insert(nPlrVectorAdd, clDGMNew.Punkte[nPlrer].PunktNr);
                            vstrPlr.Insert(nPlrVectorAdd, clDGMNew.Punkte[nPlrir].PunktNr);

                            vclPt_Add.Insert(nPlrVectorAdd, new Point3D(clDGMNew.Punkte[nPlrbr].Koordinaten));
                            vclPt_Add.Insert(nPlrVectorAdd, new Point3D(clDGMNew.Punkte[nPlrer].Koordinaten));
                            vclPt_Add.Insert(nPlrVectorAdd, new Point3D(clDGMNew.Punkte[nPlrir].Koordinaten));

                            vstrPlrRep[vstrPlrRep.Count - 1] = clDGMNew.Punkte[nPlrjr].PunktNr;
                            vstrPlrRepMi[vstrPlrRepMi.Count - 1] = clDGMNew.Punkte[nPlrar].PunktNr;

                            vclPt_Repeat[vclPt_Repeat.Count - 1].Set(clDGMNew.Punkte[nPlrjr].Koordinaten);
                            vclPt_RepeatMi[vclPt_RepeatMi.Count - 1].Set(clDGMNew.Punkte[nPlrar].Koordinaten);
                        }
                    }
                    catch
                    {
                    }

                    bool bBoolCheckOut;

                    try
                    {
                        // Load border polygon from vstrPlr into clDGMNew
                        bBoolCheckOut = clDGMNew.LadeRandPolygoneVektor(vstrPlr, false);
                        if (!bBoolCheckOut) return false;

                        // Load break lines from the repeat point vectors into clDGMNew
                        bBoolCheckOut = clDGMNew.LadeBruchkantenVektor(vstrPlrRep, false);
                        bBoolCheckOut = bBoolCheckOut && clDGMNew.LadeBruchkantenVektor(vstrPlrRepMi, false);
                        if (!bBoolCheckOut) return false;
                    }
                    catch
                    {
                        return false;
                    }


                    int nPlrFound;

                    // Draw DGM
                    if (bDrawDGM)
                        iDynDGM_Draw(clDGMNew);

                    // Re-initiate nAddPointsBefore_i
                    nAddPointsBefore_i = -1;

                    // Interpolate heights of the existing points in clDGMNew
                    for (int j = 0; j < Punkte.Count; j++)
                    {
                        try
                        {
                            if (!Punkte[j].Beruecksichtigen)
                                continue;

                            clDGMNew.InterpolPktHoehe(Punkte[j].Koordinaten, ref nAddPointsBefore_i);
                        }
                        catch
                        {
                        }
                    }


                    // Add the points of clDGMNew one by one
                    for (int j = 0; j < clDGMNew.Punkte.Count; j++)
                    {
                        try
                        {
                            double dAttribut = 0;
                            if (MitAttributen)
                            {
                                // With attributes on, the value is read from this model at the
                                // location before the new point changes it; NaN marks a failed
                                // read so no attribute is written.
                                if (!InterpolPktAttribut(clDGMNew.Punkte[j].Koordinaten, ref nAddPointsBefore_i, out dAttribut))
                                    dAttribut = double.NaN;
                            }

                            // A failed insert returns false, leaving the points inserted so far in
                            // this model.
                            if (!PunktInclTriangHinzufuegen(clDGMNew.Punkte[j].Koordinaten, -1, out nPlrFound))
                                return false;

                            if (MitAttributen && !double.IsNaN(dAttribut))
                                Punkte[nPlrFound].Attribut = dAttribut;
                        }
                        catch
                        {
                            return false;
                        }

                        try
                        {
                            // Runs a swap pass after each inserted point; its exceptions are
                            // ignored.
                            CheckSwapAkima(20);
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        int nPktInserted = 0;
                        int nPktNotInserted = 0;
                        Point3D[] pkts = new Point3D[2];


                        // Order points by their internal number
                        Punkte.SortPktNr();

                        pkts[0] = new Point3D();
                        pkts[1] = new Point3D();

                        CL_melbeVik_POLYGON hBrk;

                        // Each pair of consecutive ring points becomes a two-point break line;
                        // identical neighbours are skipped. The ring ends on its first point, so
                        // the last segment closes it.
                        for (int j = 0; j < vclPt_Add.Count - 1; j++)
                        {
                            if (vclPt_Add[j].Equals(vclPt_Add[j + 1]))
                                continue;

                            pkts[0].Set(vclPt_Add[j]);
                            pkts[1].Set(vclPt_Add[j + 1]);

                            // Insert Brk without loading it - internally used
                            InsertBrk(pkts, 2, false, false, MitAttributen, out hBrk);

                            if (hBrk != null)
                                nPktInserted += 1;
                            else
                                nPktNotInserted += 1;
                        }

                        // Same for the right-side repeat line from the right start corner to the
                        // right end corner.
                        for (int j = 0; j < vclPt_Repeat.Count - 1; j++)
                        {
                            if (vclPt_Repeat[j].Equals(vclPt_Repeat[j + 1]))
                                continue;

                            pkts[0].Set(vclPt_Repeat[j]);
                            pkts[1].Set(vclPt_Repeat[j + 1]);

                            // Insert Brk without loading it - internally used
                            InsertBrk(pkts, 2, false, false, MitAttributen, out hBrk);

                            if (hBrk != null)
                                nPktInserted += 1;
                            else
                                nPktNotInserted += 1;
                        }

                        // Same for the left-side repeat line.
                        for (int j = 0; j < vclPt_RepeatMi.Count - 1; j++)
                        {
                            if (vclPt_RepeatMi[j].Equals(vclPt_RepeatMi[j + 1]))
                                continue;

                            pkts[0].Set(vclPt_RepeatMi[j]);
                            pkts[1].Set(vclPt_RepeatMi[j + 1]);

                            // Insert Brk without loading it - internally used
                            InsertBrk(pkts, 2, false, false, MitAttributen, out hBrk);

                            if (hBrk != null)
                                nPktInserted += 1;
                            else
                                nPktNotInserted += 1;
                        }
                    }
                    catch (System.Exception )
                    {
                    }


                }



                // Reached also when break lines were not inserted or exceptions were swallowed
                // above.
                return true;
            }
            finally
            {
                // reset original
                aldenor.TG.CLgtcTG.georoundoff = dRoundOff;
            }



        }

        /// <summary>
        /// Each call works on a fresh temporary model, so nothing from an earlier sequence carries
        /// over.
        /// </summary>
        protected virtual bool DynDGM_InsertSequence_UsingDGM_V4(bool bDrawDGM)
        {
            CL_melbeVik clDGMNew = new CL_melbeVik(Application);

            return iDynDGM_InsertSequence_UsingDGM_V4(clDGMNew, bDrawDGM);
        }


        /// <summary>
        /// Returns true when the box dRXmin..dRXmax by dHYmin..dHYmax already lies inside
        /// m_dDynDGM_Grid. Otherwise it replaces the grid with a larger one, grown by whole steps
        /// plus nAddAdditionalItems cells on each side that falls short. New cells are filled from
        /// this model, and old cells keep their values.
        /// </summary>
        private bool DynDGM_CheckRangeOfGrid(double dRXmin, double dRXmax, double dHYmin, double dHYmax, int nAddAdditionalItems)
        {


            // Compare dimensions of the grid net with dimensions of a dataset to be inserted...


            if (dRXmin >= m_dDynDGM_Grid.Point_BottomLeft.X)
                if (dRXmax <= m_dDynDGM_Grid.Point_TopRight.X)
                    if (dHYmin >= m_dDynDGM_Grid.Point_BottomLeft.Y)
                        if (dHYmax <= m_dDynDGM_Grid.Point_TopRight.Y)
                            return true;

            // Number of whole cells added on the left, bottom, right and top; zero where the box
            // already fits.
            int nLeft_steps = 0;
            int nBottom_steps = 0;
            int nRight_steps = 0;
            int nHeight_steps = 0;

            aldenor.GEO.Point3D pBottomLeft = new aldenor.GEO.Point3D(m_dDynDGM_Grid.Point_BottomLeft);
            aldenor.GEO.Point3D pTopRight = new aldenor.GEO.Point3D(m_dDynDGM_Grid.Point_TopRight);

            // The new grid copies step sizes, rotation, null value, Z scaling and flags, so its
            // old cells line up with the old grid.
            aldenor.GEO.aldenorGridNetExtended clDGMGridNew = new GEO.aldenorGridNetExtended();

            clDGMGridNew.Step_RX = m_dDynDGM_Grid.Step_RX;
            clDGMGridNew.Step_HY = m_dDynDGM_Grid.Step_HY;

            clDGMGridNew.Rotation = m_dDynDGM_Grid.Rotation;
            clDGMGridNew.Einfallen = m_dDynDGM_Grid.Einfallen;

            clDGMGridNew.NullValue = m_dDynDGM_Grid.NullValue;
            clDGMGridNew.ScaleZ = m_dDynDGM_Grid.ScaleZ;
            clDGMGridNew.OffsetZ = m_dDynDGM_Grid.OffsetZ;

            clDGMGridNew.YReversed = m_dDynDGM_Grid.YReversed;

            clDGMGridNew.With_Z_Extension = m_dDynDGM_Grid.With_Z_Extension;

            if (dRXmin < m_dDynDGM_Grid.Point_BottomLeft.X)
            {
                double dDiffRX = m_dDynDGM_Grid.Point_BottomLeft.X - dRXmin;
                // Example: left edge 100, dRXmin 97.5, step 1, nAddAdditionalItems 2 gives
                // (int)2.5 + 1 + 2 = 5 columns, so the new left edge is 95.
                nLeft_steps = (int)(dDiffRX / clDGMGridNew.Step_RX) + 1 + nAddAdditionalItems;

                pBottomLeft.X -= nLeft_steps * clDGMGridNew.Step_RX;
            }

            if (dHYmin < m_dDynDGM_Grid.Point_BottomLeft.Y)
            {
                double dDiffHY = m_dDynDGM_Grid.Point_BottomLeft.Y - dHYmin;
                nBottom_steps = (int)(dDiffHY / clDGMGridNew.Step_HY) + 1 + nAddAdditionalItems;

                pBottomLeft.Y -= (nBottom_steps) * clDGMGridNew.Step_HY;
            }

            if (dRXmax > m_dDynDGM_Grid.Point_TopRight.X)
            {
                double dDiffRX = dRXmax - m_dDynDGM_Grid.Point_TopRight.X;
                nRight_steps = (int)(dDiffRX / clDGMGridNew.Step_RX) + 1 + nAddAdditionalItems;

                pTopRight.X += nRight_steps * clDGMGridNew.Step_RX;
            }

            if (dHYmax > m_dDynDGM_Grid.Point_TopRight.Y)
            {
                double dDiffHY = dHYmax - m_dDynDGM_Grid.Point_TopRight.Y;
                nHeight_steps = (int)(dDiffHY / clDGMGridNew.Step_HY) + 1 + nAddAdditionalItems;

                pTopRight.Y += (nHeight_steps) * clDGMGridNew.Step_HY;
            }


            try
            {
                // Set Ranges
                clDGMGridNew.Set_PointUL(pBottomLeft);
                clDGMGridNew.Set_PointOR(pTopRight);

                // implicit upadte of ranges
                clDGMGridNew.ElementeErmitteln();
                clDGMGridNew.Clear_ValueZ();
                clDGMGridNew.ClearData();
            }
            catch
            {
                return false;
            }

            // Insert DGM Points into new DGM_GridNet
            int nPlr = -1;
            aldenor.GEO.Point3D hPkt = new GEO.Point3D();

            // ================

            // for left border points
            if (nLeft_steps > 0)
            {
                for (int j = 0; j < nLeft_steps; j++)
                {
                    for (int k = 0; k < clDGMGridNew.Count_HY; k++)
                    {
                        clDGMGridNew.PunktKoordinaten(hPkt, j, k);

                        if (InterpolPktHoehe(hPkt, ref nPlr))
                        {
                            clDGMGridNew.ValueZ[j][k].Value = hPkt.Z;
                            clDGMGridNew.ValueZ[j][k].Defined = true;

                            clDGMGridNew.Data[j][k].Value = hPkt.Z;
                            clDGMGridNew.Data[j][k].Defined = true;
                        }
                        else
                        {
                            clDGMGridNew.ValueZ[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.ValueZ[j][k].Defined = false;

                            clDGMGridNew.Data[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.Data[j][k].Defined = false;
                        }
                    }
                }
            }

            // ================

            if (nRight_steps > 0)
            {
                // The new right columns are the last nRight_steps columns and also cover the full
                // height.
                for (int j = clDGMGridNew.Count_RX - nRight_steps; j < clDGMGridNew.Count_RX; j++)
                {
                    for (int k = 0; k < clDGMGridNew.Count_HY; k++)
                    {
                        clDGMGridNew.PunktKoordinaten(hPkt, j, k);

                        if (InterpolPktHoehe(hPkt, ref nPlr))
                        {
                            clDGMGridNew.ValueZ[j][k].Value = hPkt.Z;
                            clDGMGridNew.ValueZ[j][k].Defined = true;

                            clDGMGridNew.Data[j][k].Value = hPkt.Z;
                            clDGMGridNew.Data[j][k].Defined = true;
                        }
                        else
                        {
                            clDGMGridNew.ValueZ[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.ValueZ[j][k].Defined = false;

                            clDGMGridNew.Data[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.Data[j][k].Defined = false;
                        }
                    }
                }
            }
            // ================

            if (nBottom_steps > 0)
            {
                // The bottom rows are filled only across the old column range, because the left
                // and right columns already hold the corners.
                for (int j = nLeft_steps; j < nLeft_steps + m_dDynDGM_Grid.Count_RX; j++)
                {
                    for (int k = 0; k < nBottom_steps; k++)
                    {
                        clDGMGridNew.PunktKoordinaten(hPkt, j, k);

                        if (InterpolPktHoehe(hPkt, ref nPlr))
                        {
                            clDGMGridNew.ValueZ[j][k].Value = hPkt.Z;
                            clDGMGridNew.ValueZ[j][k].Defined = true;

                            clDGMGridNew.Data[j][k].Value = hPkt.Z;
                            clDGMGridNew.Data[j][k].Defined = true;
                        }
                        else
                        {
                            clDGMGridNew.ValueZ[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.ValueZ[j][k].Defined = false;

                            clDGMGridNew.Data[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.Data[j][k].Defined = false;
                        }
                    }
                }
            }
            // ================

            if (nHeight_steps > 0)
            {
                // The top rows are the last nHeight_steps rows, also limited to the old column
                // range.
                for (int j = nLeft_steps; j < nLeft_steps + m_dDynDGM_Grid.Count_RX; j++)
                {
                    for (int k = clDGMGridNew.Count_HY - nHeight_steps; k < clDGMGridNew.Count_HY; k++)
                    {
                        clDGMGridNew.PunktKoordinaten(hPkt, j, k);

                        if (InterpolPktHoehe(hPkt, ref nPlr))
                        {
                            clDGMGridNew.ValueZ[j][k].Value = hPkt.Z;
                            clDGMGridNew.ValueZ[j][k].Defined = true;

                            clDGMGridNew.Data[j][k].Value = hPkt.Z;
                            clDGMGridNew.Data[j][k].Defined = true;
                        }
                        else
                        {
                            clDGMGridNew.ValueZ[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.ValueZ[j][k].Defined = false;

                            clDGMGridNew.Data[j][k].Value = clDGMGridNew.NullValue;
                            clDGMGridNew.Data[j][k].Defined = false;
                        }
                    }
                }
            }

            // Insert the rest of the grid net - the existing values
            for (int j = 0; j < m_dDynDGM_Grid.Count_RX; j++)
            {
                for (int k = 0; k < m_dDynDGM_Grid.Count_HY; k++)
                {
                    // The old cells are moved by the left and bottom step counts; this needs the
                    // new grid to have exactly nLeft + old + nRight columns and matching rows.
                    clDGMGridNew.ValueZ[j + nLeft_steps][k + nBottom_steps] = m_dDynDGM_Grid.ValueZ[j][k];
                    clDGMGridNew.Data[j + nLeft_steps][k + nBottom_steps] = m_dDynDGM_Grid.Data[j][k];
                }
            }

            // Replace the grid net with one that still includes all points in question

            m_dDynDGM_Grid = null;
            // The grown grid replaces the old one for all later lookups.
            m_dDynDGM_Grid = clDGMGridNew;

            return true;
        }
        /// <summary>
        /// Scans the three lines for the first index where any of them lies below the grid data,
        /// and sets m_nDynDGM_Start to that index or the one before it. On success the status is
        /// set to 1; otherwise it returns false.
        /// </summary>
        private bool DynDGM_FindStartOfSequence_UsingGrid()
        {
            // determine the starting point

            double dHeightOnRasterLi = 0, dHeightOnRasterMi = 0, dHeightOnRasterRe = 0;

            bool bPkt_Li_DownOfRaster, bPkt_Mi_DownOfRaster, bPkt_Re_DownOfRaster;

            // The end is reset here, so the insert has no range until other code sets it.
            int nCount = m_vclDynDGM_Pkt_Li.Count;
            m_nDynDGM_Start = -1;
            m_nDynDGM_End = -1;

            // The last point is never tested, so a sequence that dips only at its final point
            // finds no start.
            for (int j = 0; j < nCount - 1; j++)
            {
                bPkt_Li_DownOfRaster = m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Li[j], ref dHeightOnRasterLi);
                bPkt_Mi_DownOfRaster = m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Mi[j], ref dHeightOnRasterMi);
                bPkt_Re_DownOfRaster = m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Re[j], ref dHeightOnRasterRe);

                if (bPkt_Li_DownOfRaster || bPkt_Mi_DownOfRaster || bPkt_Re_DownOfRaster)
                {
                    // When the first point is already below, it is the start; lines that are not
                    // below get the grid height the check returned.
                    if (j == 0)
                    {
                        if (bPkt_Li_DownOfRaster == false)
                            m_vclDynDGM_Pkt_Li[j].Z = dHeightOnRasterLi;
                        if (bPkt_Mi_DownOfRaster == false)
                            m_vclDynDGM_Pkt_Mi[j].Z = dHeightOnRasterMi;
                        if (bPkt_Re_DownOfRaster == false)
                            m_vclDynDGM_Pkt_Re[j].Z = dHeightOnRasterRe;


                        m_nDynDGM_Start = j;
                    }
                    else
                    {
                        // Otherwise the start steps back to the last point above, and all three
                        // lines there are put on the grid surface; a NaN height returns false with
                        // the start still at -1.
                        double d1 = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Li[j - 1]);
                        if (double.IsNaN(d1))
                            return false;

                        m_vclDynDGM_Pkt_Li[j - 1].Z = d1;

                        // -----------------------------

                        d1 = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Mi[j - 1]);
                        if (double.IsNaN(d1))
                            return false;

                        m_vclDynDGM_Pkt_Mi[j - 1].Z = d1;

                        // -----------------------------

                        d1 = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Re[j - 1]);
                        if (double.IsNaN(d1))
                            return false;

                        m_vclDynDGM_Pkt_Re[j - 1].Z = d1;

                        m_nDynDGM_Start = j - 1;
                    }

                    break;
                }
            }

            // Set running status
            if (m_nDynDGM_Start < 0)
            {
                if (m_vclDynDGM_Pkt_Li.Count > 2)
                {
                    m_vclDynDGM_Pkt_Li.RemoveAt(0);
                    m_vclDynDGM_Pkt_Mi.RemoveAt(0);
                    m_vclDynDGM_Pkt_Re.RemoveAt(0);
                }

                return false;
            }

            // Status 1 marks that a start was found.
            m_nDynDGM_Status = 1;
            return true;
        }
    }
}
