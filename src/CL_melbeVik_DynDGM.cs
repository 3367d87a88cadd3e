/*
 * Builds a terrain model step by step from a stream of cross-sections. Each cross-section is a
 * left, middle and right point, kept in three parallel lists that the methods shown here add to
 * and remove from in step. DynDGM_Add_Points adds a cross-section and drives a status machine held
 * in m_nDynDGM_Status, m_nDynDGM_Start and m_nDynDGM_End: a start search, then an end search, then
 * insertion of the cross-sections between them, after which the used front of the lists is dropped
 * and the status reset to 0. Each step dispatches on m_eDynDGM_Algorithmus to a DGM-based or a
 * Grid2D-based variant. The Grid2D variants shown here trim the sequence by its global direction,
 * triangulate it as a five-point-wide strip in a temporary model and write that model's heights
 * back into m_dDynDGM_Grid. KanteEinpassen, separately, makes two existing points share an edge,
 * either by flipping a shared edge or by inserting a crossing point.
 */
using System;
using System.Linq;
using aldenor.GEO;
using aldenor.DGM.PdfReport;
using aldenor.TG;
using MigraDoc.Rendering;
using PdfSharp.Pdf;
using MigraDoc.DocumentObjectModel;
using System.Windows.Forms;

namespace aldenor.DGM
{
    public partial class CL_melbeVik
    {
        //___________________________________________________________________________________________________________

        private bool DynDGM_FindEndOfSequence_UsingGrid(bool bDrawPoints)
        {
            // Walks the cross-sections after m_nDynDGM_Start and stops at the first one where none
            // of the three points passes PunktUnterhalbVomOderAufRaster_Data. On success it
            // returns true, sets the status to 2 and leaves [Start, End] trimmed; it returns false
            // when the list runs out first. The values written into dLeft, dMitte and dRight are
            // not read afterwards.
            double dLeft = 0, dMitte = 0, dRight = 0;
            // bChangetoCenter holds the Li result, bChangetoLeft the Mi result and bChangetoRight
            // the Re result.
            bool bChangetoCenter, bChangetoLeft, bChangetoRight;

            int nAnz = m_vclDynDGM_Pkt_Li.Count;
            Point3D clPkt_Left = new Point3D();
            Point3D clPkt_Center = new Point3D();
            Point3D clPkt_Right = new Point3D();
            // Reset on every call, so a walk that finds nothing leaves End at -1, which the check
            // after the loop reads as "no end yet".
            m_nDynDGM_End = -1;
            m_dDynDGM_GlobalDirection = 0;

            // nAnz is read once. The only insertion inside the loop is followed directly by break,
            // so this bound never falls behind the lists.
            for (int i = m_nDynDGM_Start + 1; i < nAnz; i++)
            {
                bChangetoCenter = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Li[i], ref dLeft);
                bChangetoLeft = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Mi[i], ref dMitte);
                bChangetoRight = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Re[i], ref dRight);

                // All three points pass the grid test, so this cross-section needs no change and
                // the walk goes on.
                if (bChangetoCenter && bChangetoLeft && bChangetoRight)
                {
                }
                else
                {
                    // None of the three points passes, so this cross-section closes the sequence.
                    bool bChangeToExtDGM = !(bChangetoCenter || bChangetoLeft || bChangetoRight);
                    if (bChangeToExtDGM)
                    {
                        // The flags are evaluated again for the previous cross-section, so that
                        // only lines whose previous point passed are clipped below.
                        bChangetoCenter = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Li[i - 1], ref dLeft);
                        bChangetoLeft = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Mi[i - 1], ref dMitte);
                        bChangetoRight = m_dDynDGM_Grid.PunktUnterhalbVomOderAufRaster_Data(m_vclDynDGM_Pkt_Re[i - 1], ref dRight);

                        // A copy of cross-section i is inserted at i, which pushes the original to
                        // i + 1. The original stays in the lists after the sequence is used up and
                        // so becomes the start of the next one.
                        m_vclDynDGM_Pkt_Li.Insert(i, new Point3D(m_vclDynDGM_Pkt_Li[i]));
                        m_vclDynDGM_Pkt_Mi.Insert(i, new Point3D(m_vclDynDGM_Pkt_Mi[i]));
                        m_vclDynDGM_Pkt_Re.Insert(i, new Point3D(m_vclDynDGM_Pkt_Re[i]));

                        // On each line whose previous point passed, the copy is moved to the point
                        // Get_IntersectionPoint_Data reports for the segment from i - 1 to i. If
                        // that call fails, or the previous point did not pass, the copy keeps the
                        // original coordinates.
                        Point3D clP = new Point3D();
                        if (bChangetoCenter)
                        {
                            if (m_dDynDGM_Grid.Get_IntersectionPoint_Data(m_vclDynDGM_Pkt_Li[i - 1], m_vclDynDGM_Pkt_Li[i], ref clP))
                                m_vclDynDGM_Pkt_Li[i].Set(clP);
                        }
                        if (bChangetoLeft)
                        {
                            if (m_dDynDGM_Grid.Get_IntersectionPoint_Data(m_vclDynDGM_Pkt_Mi[i - 1], m_vclDynDGM_Pkt_Mi[i], ref clP))
                                m_vclDynDGM_Pkt_Mi[i].Set(clP);
                        }
                        if (bChangetoRight)
                        {
                            if (m_dDynDGM_Grid.Get_IntersectionPoint_Data(m_vclDynDGM_Pkt_Re[i - 1], m_vclDynDGM_Pkt_Re[i], ref clP))
                                m_vclDynDGM_Pkt_Re[i].Set(clP);
                        }

                        // End is the clipped copy, so End is always at least Start + 1.
                        m_nDynDGM_End = i;
                        break;
                    }
                    else
                    {
                        // Mixed case: each point that fails the test gets its height interpolated
                        // from the grid, while points that pass keep their Z.
                        if (bChangetoCenter == false)
                            m_vclDynDGM_Pkt_Li[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Li[i]);

                        if (bChangetoLeft == false)
                            m_vclDynDGM_Pkt_Mi[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Mi[i]);

                        if (bChangetoRight == false)
                            m_vclDynDGM_Pkt_Re[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Re[i]);
                    }
                }
            }
            // No end yet: the queued points remain, and a later call walks again from Start + 1,
            // interpolating heights anew.
            if (m_nDynDGM_End < 0) return false;
            else if (m_nDynDGM_End == m_nDynDGM_Start) // kein gültiges Segment
            {
                m_vclDynDGM_Pkt_Li.RemoveRange(0, m_nDynDGM_Start + 1);
                m_vclDynDGM_Pkt_Mi.RemoveRange(0, m_nDynDGM_Start + 1);
                m_vclDynDGM_Pkt_Re.RemoveRange(0, m_nDynDGM_Start + 1);
                m_nDynDGM_Start = -1;
                m_nDynDGM_End = -1;
                m_nDynDGM_Status = -1;
                return false;
            }
            else
            {
                if (bDrawPoints) iDynDGM_DrawPointsOfActSequence(m_nDynDGM_Start, m_nDynDGM_End);
                // The global direction is taken once, from the middle line's first point to its
                // last, and is not recomputed after the trimming below.
                m_dDynDGM_GlobalDirection = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);

                double dWi1, dWi2=0, dWi3;
                // Trimming runs only when the segment has at least three cross-sections. Each loop
                // keeps Start < End, so at least two cross-sections remain.
                if (m_nDynDGM_End - m_nDynDGM_Start + 1 > 2)
                {
                    // Measures how far each line's first step deviates from the global direction.
                    // If any deviation exceeds 100, the start moves forward by one. Example: Start
                    // 3, End 8, and the Li step from 3 to 4 deviates by 150; Start becomes 4, the
                    // step from 4 to 5 is tested next, and the loop stops at Start 7 at the
                    // latest.
                    dWi1 = m_vclDynDGM_Pkt_Li[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start + 1]);
                    dWi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    dWi1 = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start + 1]);
                    double dWi4 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    dWi1 = m_vclDynDGM_Pkt_Re[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start + 1]);
                    dWi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    while ((dWi2 > 100 || dWi4 > 100 || dWi3 > 100) && m_nDynDGM_Start < m_nDynDGM_End - 1)
                    {
                        m_nDynDGM_Start++;

                        dWi1 = m_vclDynDGM_Pkt_Li[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start + 1]);
                        dWi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                        dWi1 = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start + 1]);
                        dWi4 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                        dWi1 = m_vclDynDGM_Pkt_Re[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start + 1]);
                        dWi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);
                    }
                }
                // The same test from the other end: End moves back while any line's last step
                // deviates by more than 100, judged on the span that may already be shortened.
                if (m_nDynDGM_End - m_nDynDGM_Start + 1 > 2)
                {
                    dWi1 = m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                    dWi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    dWi1 = m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                    double dWi4 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    dWi1 = m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                    dWi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                    while ((dWi2 > 100 || dWi4 > 100 || dWi3 > 100) && m_nDynDGM_Start < m_nDynDGM_End - 1)
                    {
                        m_nDynDGM_End--;

                        dWi1 = m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                        dWi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                        dWi1 = m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                        dWi4 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);

                        dWi1 = m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                        dWi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWi1);
                    }
                }
                // Status 2 tells DynDGM_Add_Points to insert [Start, End] within the same call.
                m_nDynDGM_Status = 2;
                return true;
            }
        }

        /// <summary>
        /// Triangulates cross-sections Start..End into clDGMNew and, if any triangles result,
        /// writes that model's heights into m_dDynDGM_Grid. Returns false when a point cannot be
        /// added or any exception occurs; otherwise it returns true, even when no triangle was
        /// made. List entries and End are edited while the loop runs.
        /// </summary>
        protected bool iDynDGM_InsertSequence_UsingGrid_V5(CL_melbeVik clDGMNew, bool bDrawDGM)
        {
            // Indices of the previous row's points in clDGMNew. Li1, Li2, Mi1, Mi2 and Re1 hold
            // its five points from left to right. Li2 at -1 marks the first row, which has only
            // three points: Li1, Mi1 and Re1.
            int nPtIndLi1 = 0;
            int nPtIndMi1 = -1;
            int nPtIndRe1 = 0;
            int nPtIndLi2 = -1;
            int nPtIndMi2 = 0;

            int nPtIndLi, nPtIndMi, nPtIndRe, nPtIndMi_help, nPtIndRe_help;
            // dOfh is the smallest 2D spacing allowed between a cross-section and the last
            // triangulated one on any line; closer cross-sections are dropped.
            double dOfh = 0.01, dWinkel= 0;

            double dHelp = 0;
            Point3D clPt1;
            int nPktZaehler = 0;

            // Index of the last triangulated cross-section. Spacing, direction and offset checks
            // below are measured from it.
            int nLastMiOfActSeq=-1;
            bool bFound = false;
            bool bContinue = false;
            // The shared georoundoff is tightened for the whole insertion and restored in the
            // finally block, which also runs on every early return and on exceptions.
            double dRoundOff = CLgtcTG.georoundoff;

            CLgtcTG.georoundoff = 0.0000000000001;
            try
            {

                // The start cross-section becomes the first row of the strip, with three points
                // only.
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start]), null, out nPtIndLi1)) return false;
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start]), null, out nPtIndMi1)) return false;
                if (!clDGMNew.Punkte.AddNewPunkt(new Point3D(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start]), null, out nPtIndRe1)) return false;
                nPktZaehler = 1;

                nLastMiOfActSeq = m_nDynDGM_Start;
                // End is read again on each pass, because entries are removed and appended inside
                // the loop.
                for (int i = m_nDynDGM_Start + 1; i <= m_nDynDGM_End; i++)
                {
                    bContinue = false;
                    try
                    {
                        double d1=m_vclDynDGM_Pkt_Li[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Li[i]);
                        double d2=m_vclDynDGM_Pkt_Mi[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Mi[i]);
                        double d3=m_vclDynDGM_Pkt_Re[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Re[i]);
                        // If any line moved no more than dOfh, cross-section i is removed. Because
                        // i is stepped back, continue lands on the entry that slid into slot i.
                        // When the removed entry was the last one, the row is skipped instead and
                        // control reaches the extension check below with i equal to End.
                        if ((m_vclDynDGM_Pkt_Li[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Li[i]) <= dOfh)
                            || (m_vclDynDGM_Pkt_Mi[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Mi[i]) <= dOfh)
                            || (m_vclDynDGM_Pkt_Re[nLastMiOfActSeq].Distance2D(m_vclDynDGM_Pkt_Re[i]) <= dOfh))
                        {
                            m_vclDynDGM_Pkt_Li.RemoveAt(i);
                            m_vclDynDGM_Pkt_Mi.RemoveAt(i);
                            m_vclDynDGM_Pkt_Re.RemoveAt(i);
                            m_nDynDGM_End--;
                            i--;

                            if (i < m_nDynDGM_End)
                                continue;
                            else if (m_nDynDGM_End == 0)
                            {
                                // Reached only when Start is 0 and the entry at 1 was removed,
                                // leaving just the start cross-section.
                                break;
                            }
                            else
                            {
                                bContinue = true;
                                bFound = false;
                            }
                        }
                        if (!bContinue)
                        {
                            // Once the strip has triangles, a new cross-section with any point
                            // inside an existing triangle counts as folding back onto the strip.
                            if (clDGMNew.Dreiecke.Count > 0)
                            {
                                nPtIndLi=clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Li[i], 0);
                                nPtIndMi_help=clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Mi[i], 0);
                                nPtIndRe_help=clDGMNew.SucheDreieckFuerPkt(m_vclDynDGM_Pkt_Re[i], 0);
                                bFound = (nPtIndLi >= 0 || nPtIndMi_help>= 0 || nPtIndRe_help >= 0);
                            }
                            if (bFound == false)
                            {
                                // Otherwise the middle line's step from the last triangulated
                                // cross-section is compared with the global direction. A deviation
                                // above 100 rejects it, provided at least three cross-sections are
                                // left.
                                dWinkel = m_vclDynDGM_Pkt_Mi[nLastMiOfActSeq].Richtungswinkel(m_vclDynDGM_Pkt_Mi[i]);
                                bFound = (aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dWinkel) > 100 && m_nDynDGM_Start < m_nDynDGM_End - 1);
                            }
                            if (bFound)
                            {
                                // A rejected cross-section that is not the last is removed in the
                                // same way as a too-close one.
                                if (i < m_nDynDGM_End)
                                {
                                    m_vclDynDGM_Pkt_Li.RemoveAt(i);
                                    m_vclDynDGM_Pkt_Mi.RemoveAt(i);
                                    m_vclDynDGM_Pkt_Re.RemoveAt(i);
                                    m_nDynDGM_End--;
                                    i--;
                                    continue;
                                }
                                else
                                {
                                    // A rejected last cross-section is replaced rather than
                                    // dropped, so the strip still ends one row beyond the last
                                    // accepted one. The last accepted triple is copied and pushed
                                    // 0.05 along the left line's last step, or, at the start row,
                                    // along the Li-to-Re direction turned by 100. Heights come
                                    // from the grid, using NullValue where the grid has none.
                                    nPtIndMi_help = -1;
                                    if (nLastMiOfActSeq > m_nDynDGM_Start)
                                    {
                                        dWinkel = m_vclDynDGM_Pkt_Li[nLastMiOfActSeq - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[nLastMiOfActSeq]);
                                    }
                                    else
                                    {
                                        dWinkel = m_vclDynDGM_Pkt_Li[nLastMiOfActSeq].Richtungswinkel(m_vclDynDGM_Pkt_Re[nLastMiOfActSeq]);
                                        dWinkel += 100;
                                    }

                                    m_vclDynDGM_Pkt_Li[i].Set(m_vclDynDGM_Pkt_Li[nLastMiOfActSeq]);
                                    m_vclDynDGM_Pkt_Mi[i].Set(m_vclDynDGM_Pkt_Mi[nLastMiOfActSeq]);
                                    m_vclDynDGM_Pkt_Re[i].Set(m_vclDynDGM_Pkt_Re[nLastMiOfActSeq]);

                                    m_vclDynDGM_Pkt_Li[i].AddOffset2D_RiWklGon(dWinkel, 0.05);
                                    m_vclDynDGM_Pkt_Mi[i].AddOffset2D_RiWklGon(dWinkel, 0.05);
                                    m_vclDynDGM_Pkt_Re[i].AddOffset2D_RiWklGon(dWinkel, 0.05);

                                    m_vclDynDGM_Pkt_Li[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Li[i], m_dDynDGM_Grid.NullValue);
                                    m_vclDynDGM_Pkt_Mi[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Mi[i], m_dDynDGM_Grid.NullValue);
                                    m_vclDynDGM_Pkt_Re[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Re[i], m_dDynDGM_Grid.NullValue);
                                }
                            }
                            // Each row gets two extra points, 0.05 in from each edge toward the
                            // middle. Their Z is interpolated along the edge-to-middle line using
                            // the edge's old height, before the edge's own Z is replaced from the
                            // grid. The middle point keeps the Z it already has.
                            dWinkel = m_vclDynDGM_Pkt_Li[i].Richtungswinkel(m_vclDynDGM_Pkt_Mi[i]);
                            clPt1 = new Point3D(m_vclDynDGM_Pkt_Li[i]);
                            clPt1.AddOffset2D_RiWklGon(dWinkel, 0.05);
                            clPt1.Interpoliere_Z(m_vclDynDGM_Pkt_Li[i], m_vclDynDGM_Pkt_Mi[i]);
                            m_vclDynDGM_Pkt_Li[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Li[i], m_dDynDGM_Grid.NullValue);

                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Li[i], null, out nPtIndLi)) return false;
                            if (!clDGMNew.Punkte.AddNewPunkt(clPt1, null, out nPtIndMi)) return false;
                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Mi[i], null, out nPtIndMi_help)) return false;
                            dWinkel = m_vclDynDGM_Pkt_Re[i].Richtungswinkel(m_vclDynDGM_Pkt_Mi[i]);
                            clPt1 = new Point3D(m_vclDynDGM_Pkt_Re[i]);
                            clPt1.AddOffset2D_RiWklGon(dWinkel, 0.05);
                            clPt1.Interpoliere_Z(m_vclDynDGM_Pkt_Re[i], m_vclDynDGM_Pkt_Mi[i]);
                            m_vclDynDGM_Pkt_Re[i].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Re[i], m_dDynDGM_Grid.NullValue);

                            if (!clDGMNew.Punkte.AddNewPunkt(clPt1, null, out nPtIndRe)) return false;
                            if (!clDGMNew.Punkte.AddNewPunkt(m_vclDynDGM_Pkt_Re[i], null, out nPtIndRe_help)) return false;
                            nPktZaehler++;

                            // From the three-point first row, six triangles fan out to the five
                            // new points.
                            if (nPtIndLi2 < 0)
                            {
                                clDGMNew.AddDreieck(nPtIndLi1, nPtIndLi, nPtIndMi);
                                clDGMNew.AddDreieck(nPtIndLi1, nPtIndMi, nPtIndMi_help);
                                clDGMNew.AddDreieck(nPtIndLi1, nPtIndMi1, nPtIndMi_help);
                                clDGMNew.AddDreieck(nPtIndMi1, nPtIndMi_help, nPtIndRe);
                                clDGMNew.AddDreieck(nPtIndMi1, nPtIndRe1, nPtIndRe);
                                clDGMNew.AddDreieck(nPtIndRe1, nPtIndRe, nPtIndRe_help);
                            }
                            else
                            {
                                clDGMNew.AddDreieck(nPtIndLi1, nPtIndLi, nPtIndMi);
                                clDGMNew.AddDreieck(nPtIndLi1, nPtIndLi2, nPtIndMi);
                                clDGMNew.AddDreieck(nPtIndLi2, nPtIndMi, nPtIndMi_help);
                                clDGMNew.AddDreieck(nPtIndLi2, nPtIndMi1, nPtIndMi_help);
                                clDGMNew.AddDreieck(nPtIndMi1, nPtIndMi_help, nPtIndRe);
                                clDGMNew.AddDreieck(nPtIndMi1, nPtIndMi2, nPtIndRe);
                                clDGMNew.AddDreieck(nPtIndMi2, nPtIndRe, nPtIndRe_help);
                                clDGMNew.AddDreieck(nPtIndMi2, nPtIndRe1, nPtIndRe_help);
                            }

                            // The new row becomes the previous one. Naming: nPtIndMi is the
                            // inner-left point, nPtIndMi_help the middle, nPtIndRe the inner right
                            // and nPtIndRe_help the right edge.
                            nPtIndLi1 = nPtIndLi;
                            nPtIndLi2 = nPtIndMi;
                            nPtIndMi1 = nPtIndMi_help;
                            nPtIndMi2 = nPtIndRe;
                            nPtIndRe1 = nPtIndRe_help;

                            nLastMiOfActSeq = i;
                        }
                        // After the last cross-section, if any of its points meets
                        // PunktUnterhalbVomRaster_Data, another cross-section is appended 0.05
                        // along each line's last step, with heights from the grid. End is raised
                        // so that the loop triangulates it next, and this repeats while the newest
                        // row still meets the test.
                        if (i == m_nDynDGM_End && bFound == false)
                        {
                            if ((m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Li[m_nDynDGM_End], ref dHelp))
                                || (m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End], ref dHelp))
                                || (m_dDynDGM_Grid.PunktUnterhalbVomRaster_Data(m_vclDynDGM_Pkt_Re[m_nDynDGM_End], ref dHelp)))
                            {
                                m_vclDynDGM_Pkt_Li.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]));
                                m_vclDynDGM_Pkt_Mi.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]));
                                m_vclDynDGM_Pkt_Re.Insert(m_nDynDGM_End + 1, new Point3D(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]));

                                dWinkel = m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Li[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dWinkel, 0.05);
                                m_vclDynDGM_Pkt_Li[m_nDynDGM_End + 1].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Li[m_nDynDGM_End + 1], m_dDynDGM_Grid.NullValue);

                                dWinkel = m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Mi[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dWinkel, 0.05);
                                m_vclDynDGM_Pkt_Mi[m_nDynDGM_End + 1].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End + 1], m_dDynDGM_Grid.NullValue);

                                dWinkel = m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                                m_vclDynDGM_Pkt_Re[m_nDynDGM_End + 1].AddOffset2D_RiWklGon(dWinkel, 0.05);
                                m_vclDynDGM_Pkt_Re[m_nDynDGM_End + 1].Z = m_dDynDGM_Grid.Interpoliere_Data(m_vclDynDGM_Pkt_Re[m_nDynDGM_End + 1], m_dDynDGM_Grid.NullValue);

                                m_nDynDGM_End++;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while building a row abandons the insertion. Rows already
                        // added stay in clDGMNew, and the finally block still restores
                        // georoundoff.
                        return false;
                    }
                }
                if (clDGMNew.Dreiecke.Count > 0)
                {
                    if (bDrawDGM) iDynDGM_Draw(clDGMNew);

                    // The grid is first grown to cover the temporary model's extent. Then each
                    // grid node inside the model's bounding box gets the height interpolated from
                    // its triangles; nodes where InterpolPktHoehe fails keep their value.
                    DynDGM_CheckRangeOfGrid(clDGMNew.Punkte.m_dR_min, clDGMNew.Punkte.m_dR_max, clDGMNew.Punkte.m_dH_min, clDGMNew.Punkte.m_dH_max, 0);

                    Point3D clPtHelp = new Point3D(), clPtHelp1;
                    // Reused as the triangle search hint, passed by reference to InterpolPktHoehe
                    // for every node and starting at -1.
                    nLastMiOfActSeq = -1;

                    int nRli = 0, nHli = 0, nRre = 0, nHre = 0, nRre1, nHre1, q, r;
                    // Raster indices of the box corners. The upper bounds are made exclusive by
                    // adding 1 and are capped at the grid's node counts.
                    m_dDynDGM_Grid.GkToRasterIndex(ref nRli, ref nHli, new Point3D(clDGMNew.Punkte.m_dR_min, clDGMNew.Punkte.m_dH_min, 0));
                    m_dDynDGM_Grid.GkToRasterIndex(ref nRre, ref nHre, new Point3D(clDGMNew.Punkte.m_dR_max, clDGMNew.Punkte.m_dH_max, 0));
                    nRre1 = System.Math.Min(nRre + 1, m_dDynDGM_Grid.Count_RX);
                    nHre1 = System.Math.Min(nHre + 1, m_dDynDGM_Grid.Count_HY);

                    for (q = nRli; q < nRre1; q++)
                    {
                        for (r = nHli; r < nHre1; r++)
                        {
                            m_dDynDGM_Grid.PunktKoordinaten(clPtHelp, q, r);
                            clPtHelp1 = clPtHelp;
                            // The index range can include nodes just outside the box; those nodes
                            // are skipped.
                            if (clPtHelp1.X < clDGMNew.Punkte.m_dR_min || clPtHelp1.X > clDGMNew.Punkte.m_dR_max) continue;
                            if (clPtHelp1.Y < clDGMNew.Punkte.m_dH_min || clPtHelp1.Y > clDGMNew.Punkte.m_dH_max) continue;
                            if (clDGMNew.InterpolPktHoehe(clPtHelp1, ref nLastMiOfActSeq))
                                m_dDynDGM_Grid.Data[q][r].Value = clPtHelp1.Z;

                        }
                    }
                }
                return true;
            }
            finally
            {
                CLgtcTG.georoundoff = dRoundOff;
            }
        }
        /// <summary>
        /// Default Grid2D insertion into a new model bound to the same Application. It is virtual,
        /// so a subclass can supply its own target model.
        /// </summary>
        protected virtual bool DynDGM_InsertSequence_UsingGrid_V5(bool bDrawDGM)
        {
            CL_melbeVik clDGMNew = new CL_melbeVik(Application);
            return iDynDGM_InsertSequence_UsingGrid_V5(clDGMNew, bDrawDGM);
        }

        /// <summary>
        /// Punkt in DGM interpolieren (gehört zu DynDGM Methoden).
        /// </summary>
        public bool DynDGM_InterpolPktHoehe(Point3D clPkt)
        {
            // Heights come from the grid only. Without a grid, or where the grid yields NaN, the
            // point is left unchanged and false is returned.
            if (m_dDynDGM_Grid == null) return false;
            else
            {
                double dZ = m_dDynDGM_Grid.Interpoliere_Data(clPkt);
                if (double.IsNaN(dZ)) return false;
                clPkt.Z = dZ;
                return true;
            }
        }



        /// <summary>
        /// Schnittspur um zusätzlich DGM-Punkte erweitern.
        /// </summary>
        public bool DynDGM_SchnittspurErweitern(CL_aldenorProfilePoly clSpur, double dNotInterpoliert)
        {
            // Both Schnittspur methods only pass the call on to the grid, and return false when
            // there is none.
            if (m_dDynDGM_Grid == null) return false;
            return m_dDynDGM_Grid.SchnittspurErweitern_Data(clSpur, dNotInterpoliert);
        }

        public bool DynDGM_SchnittspurInterpolieren(CL_aldenorProfilePoly clSpur, double dNotInterpoliert)
        {
            if (m_dDynDGM_Grid == null) return false;
            return m_dDynDGM_Grid.SchnittspurInterpolieren_Data(clSpur, dNotInterpoliert);
        }

        /// <summary>
        /// Suche des Anfangs einer Sequence.
        /// </summary>
        private bool DynDGM_FindStartOfSequence()
        {
            // An algorithm value other than the two handled cases leaves bFound false, which
            // DynDGM_Add_Points reports as an error.
            bool bFound = false;
            switch (m_eDynDGM_Algorithmus)
            {
                case eDynDGM_Algorithmus.Using_DGM:
                    bFound = DynDGM_FindStartOfSequence_UsingDGM_V2();
                    break;
                case eDynDGM_Algorithmus.Using_Grid2D:
                    bFound = DynDGM_FindStartOfSequence_UsingGrid();
                    break;
            }
            return bFound;
        }

        /// <summary>
        /// Suche des Endes einer Sequence.
        /// </summary>
        private bool DynDGM_FindEndOfSequence(bool bDrawPoints)
        {
            // As with the start search, an unhandled algorithm value gives false, which the caller
            // reports as ERR_DynDGM_FindEndOfSequence.
            bool bFound = false;
            switch (m_eDynDGM_Algorithmus)
            {
                case eDynDGM_Algorithmus.Using_DGM:
                    bFound = DynDGM_FindEndOfSequence_UsingDGM_V2(bDrawPoints);
                    break;
                case eDynDGM_Algorithmus.Using_Grid2D:
                    bFound = DynDGM_FindEndOfSequence_UsingGrid(bDrawPoints);
                    break;
            }
            return bFound;
        }

        /// <summary>
        /// Sequence in DGM einfügen.
        /// </summary>
        private bool DynDGM_InsertSequence(bool bDrawDGM)
        {
            // A false result here is not turned into an error code by DynDGM_Add_Points; it only
            // skips saving.
            bool bInserted = false;
            switch (m_eDynDGM_Algorithmus)
            {
                case eDynDGM_Algorithmus.Using_DGM:
                    bInserted = DynDGM_InsertSequence_UsingDGM_V4(bDrawDGM);
                    break;
                case eDynDGM_Algorithmus.Using_Grid2D:
                    bInserted = DynDGM_InsertSequence_UsingGrid_V5(bDrawDGM);
                    break;
            }
            return bInserted;
        }

        /// <summary>
        /// Makes the segment between nPktInd1 and nPktInd2 part of the triangulation. It returns
        /// false, with clNewPoint null, if that edge already exists or if neither attempt below
        /// succeeds.
        /// </summary>
        internal bool KanteEinpassen(int nPktInd1, int nPktInd2, out CL_melbeVik_Punkt clNewPoint)
        {
            int nTIN1;
            int nKntInd = Punkte.GetKante(nPktInd1, nPktInd2, out nTIN1);
            clNewPoint = null;
            if (nKntInd == -1)
            {
                bool bRet1 = false;
                // First attempt: find an edge shared by two triangles whose opposite corners are
                // exactly the two points. Flipping it with TauscheDreiecke makes the wanted edge,
                // and clNewPoint stays null.
                for (int i = 0; i < Punkte.Count; i++)
                {
                    CL_melbeVik_Punkt clPkt = this.Punkte[i];
                    for (int ii = 0; ii < clPkt.AnzKanten; ii++)
                    {
                        CL_melbeVik_Kante clKnt = clPkt.Kanten[ii];
                        if (clKnt.CountTriang < 2)
                            continue;
                        int nPktInd1_2 = clKnt.Dreieck1.Index3(i, clKnt.IndexPkt2);
                        int nPktInd2_2 = clKnt.Dreieck2.Index3(i, clKnt.IndexPkt2);
                        if ((nPktInd1_2 == nPktInd1 && nPktInd2_2 == nPktInd2)
                          || (nPktInd1_2 == nPktInd2 && nPktInd2_2 == nPktInd1))
                        {
                            bRet1 = TauscheDreiecke(clKnt.Dreieck1, clKnt.Dreieck2, i, clKnt.IndexPkt2, nPktInd1_2, nPktInd2_2);
                            if (bRet1) return true;
                        }
                    }
                }
                // Fallback: if KantenSchnitt yields a point clKS for the line from P1 to P2, that
                // point is added with PunktInclTriangHinzufuegen and handed back. The caller then
                // gets a new point rather than the direct edge.
                Point3D clP1 = Punkte[nPktInd1].Koordinaten;
                Point3D clP2 = Punkte[nPktInd2].Koordinaten;
                Point3D clKS;
                if (KantenSchnitt(clP1, clP2, out clKS, false))
                {
                    int nPktIndS = -1;
                    if (PunktInclTriangHinzufuegen(clKS, -1, out nPktIndS))
                    {
                        clNewPoint = Punkte[nPktIndS];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Öffentliche Methode zum Einfügen von Punkten ins DGM.
        /// </summary>
        /// <param name="clPointLi">clPointLi Punkt im linken Straßenrand.</param>
        /// <param name="clPointMi">clPointMi Punkt in der Straßenmitte.</param>
        /// <param name="clPointRe">clPointRe Punkt im rechten Straßenrand.</param>
        /// <param name="bColored">Wenn true, dann wird das DGM farbig im Modell angezeigt.</param>
        public DGM_Result DynDGM_Add_Points(
                                    Point3D clPointLi,
                                    Point3D clPointMi,
                                    Point3D clPointRe,
                                    bool bRedrawDGM,
                                    bool bColored,
                                    bool bDrawTempDGM,
                                    bool bDrawTempPkt)
        {
            // Adds one cross-section and moves the status machine at most once through start
            // search, end search and insertion. Returns OK when nothing failed, including when
            // nothing was inserted yet. Returns ERR_DynDGM_FindStartOfSequence or
            // ERR_DynDGM_FindEndOfSequence when that search returns false; for the end search this
            // can simply mean no end has been found yet. Otherwise it returns the result of saving
            // or of EbenenParameterBerechnen.
            DGM_Result hr = DGM_Result.OK;

                // On first use, or when the lists are missing, the dynamic model is initialised
                // with the Using_DGM algorithm and the values given here.
                if (!IsDynDGM || m_vclDynDGM_Pkt_Li==null || m_vclDynDGM_Pkt_Mi==null || m_vclDynDGM_Pkt_Re==null) 
                    DynDGM_Init(bRedrawDGM, bColored, false, eDynDGM_Algorithmus.Using_DGM, 0.25, null, 30);

                // New Point3D objects built from the arguments are queued, so the searches can
                // move them and change their heights without touching the caller's instances.
                m_vclDynDGM_Pkt_Li.Add(new Point3D(clPointLi));
                m_vclDynDGM_Pkt_Mi.Add(new Point3D(clPointMi));
                m_vclDynDGM_Pkt_Re.Add(new Point3D(clPointRe));
                if (m_eDynDGM_Algorithmus == eDynDGM_Algorithmus.Using_Grid2D)
                {
                    // Grid2D only: the grid range is widened to cover the left and right points
                    // plus a margin of ten Step_RX on each side, with Step_RX used for the Y
                    // margin too. Example: Step_RX 0.5 and X values of 100 and 104 give an X range
                    // from 95 to 109.
                    double dMinRx = (Math.Min(clPointLi.X, clPointRe.X) - 10 * m_dDynDGM_Grid.Step_RX);
                    double dMaxRx = (Math.Max(clPointLi.X, clPointRe.X) + 10 * m_dDynDGM_Grid.Step_RX);
                    double dMinHy = (Math.Min(clPointLi.Y, clPointRe.Y) - 10 * m_dDynDGM_Grid.Step_RX);
                    double dMaxHy = (Math.Max(clPointLi.Y, clPointRe.Y) + 10 * m_dDynDGM_Grid.Step_RX);
                    DynDGM_CheckRangeOfGrid(dMinRx, dMaxRx, dMinHy, dMaxHy, 0);
                }
                m_nDynDGM_CountPoints++;


                // A status of 2 or more on entry only queues the point and returns without any
                // search.
                if (m_nDynDGM_Status >= 2)
                {
                    return DGM_Result.OK;
                }

                if (m_nDynDGM_Status <= 0)
                {
                    if (!DynDGM_FindStartOfSequence())
                        return DGM_Result.ERR_DynDGM_FindStartOfSequence;
                }
                // The end search runs in the same call only if the status is 1 at this point.
                if (m_nDynDGM_Status == 1)
                {
                    if (!DynDGM_FindEndOfSequence(bDrawTempPkt))
                        return DGM_Result.ERR_DynDGM_FindEndOfSequence;
                }
                // The sequence is inserted and, on success, saved to file for the active
                // algorithm. A false return from the insertion skips saving and leaves hr
                // unchanged. Any exception from insertion or saving becomes ERR_WritingFile.
                if (m_nDynDGM_Status == 2)
                {
                    bool bInserted = false;
                    try
                    {
                        bInserted = DynDGM_InsertSequence(bDrawTempDGM);
                        if (bInserted)
                        {
                            switch (m_eDynDGM_Algorithmus)
                            {
                                case eDynDGM_Algorithmus.Using_DGM:
                                    hr = SaveDgmToFile();
                                    break;
                                case eDynDGM_Algorithmus.Using_Grid2D:
                                    hr = SaveGridExtendedToFile();
                                    break;
                            }
                        }
                    }
                    catch
                    {
                        hr = DGM_Result.ERR_WritingFile;
                    }

                    // In every case the cross-sections up to End are dropped and the state is
                    // reset. Entries after End start the next sequence, such as the original end
                    // cross-section that the Grid2D end search left behind its clipped copy.
                    m_vclDynDGM_Pkt_Li.RemoveRange(0, m_nDynDGM_End + 1);
                    m_vclDynDGM_Pkt_Mi.RemoveRange(0, m_nDynDGM_End + 1);
                    m_vclDynDGM_Pkt_Re.RemoveRange(0, m_nDynDGM_End + 1);
                    m_nDynDGM_Status = 0;
                    m_nDynDGM_Start = -1;
                    m_nDynDGM_End = -1;
                    m_dDynDGM_GlobalDirection = 0;
                    if (m_eDynDGM_Algorithmus != eDynDGM_Algorithmus.Using_Grid2D)
                    {
                        // The DGM variant also recomputes plane parameters. A failure there is
                        // returned even though the points have already been used up.
                        if (!EbenenParameterBerechnen()) return DGM_Result.ERR_DynDGM_EbenenParameterBerechnen;
                    }

                    if (bRedrawDGM)
                        DynDGM_Draw(bColored);
                }
                return hr;
        }

        /// <summary>
        /// Öffentliche Methode zum Einfügen von Punkten ins DGM.
        /// </summary>
        /// <param name="clPointLi">clPointLi Punkt im linken Straßenrand.</param>
        /// <param name="clPointMi">clPointMi Punkt in der Straßenmitte.</param>
        /// <param name="clPointRe">clPointRe Punkt im rechten Straßenrand.</param>
        /// <param name="bColored">Wenn true, dann wird das DGM farbig im Modell angezeigt.</param>
        public DGM_Result DynDGM_Add_Points(
                                    Point3D clPointLi,
                                    Point3D clPointMi,
                                    Point3D clPointRe,
                                    bool bRedrawDGM,
                                    bool bColored)
        {
            // Shorthand that adds a cross-section without temporary drawing of the model or the
            // sequence points.
            DGM_Result hr = DynDGM_Add_Points(clPointLi, clPointMi, clPointRe, bRedrawDGM, bColored, false, false);
            return hr;
        }
    }
}
