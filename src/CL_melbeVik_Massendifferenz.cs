/*
 * Computes fill and cut volumes between two triangulated surfaces, plus the lines where the
 * surfaces cross. Each pair of triangles whose bounding boxes overlap is clipped with Cut2Triangs
 * into an overlap polygon. That polygon carries two heights per vertex, m_dZD1L and m_dZD2H. The
 * polygon is fanned into triangles, and each triangle's signed DeltaVolumen is routed to the fill
 * or cut totals. Optionally the same fan triangles are also written into a third model (clDgm3)
 * and spread over a grid raster through RasterMassendifferenz. Durchdringungslinien changes the
 * shared CLgtcTG.georoundoff tolerance and restores it on each of its return paths.
 */
using System;
using System.Windows.Forms;
using aldenor.GEO;
using aldenor.TG;
using PdfSharp;

namespace aldenor.DGM {
    public partial class CL_melbeVik {
        /// <summary>
        /// Collects segments where this model's triangles meet clDgm2's triangles into
        /// m_clContourLines, testing every triangle of this model against every triangle of clDgm2.
        /// Returns false on user break or when adding a segment throws. Returns true otherwise,
        /// including when no segment was found.
        /// </summary>
        public bool Durchdringungslinien(CL_melbeVik clDgm2) {
            double ro;
            int inPkt1, inPkt2, inPkt3;
            int i1;
            int i2;

            CL_melbeVik_VolTriang cDreieck1 = new CL_melbeVik_VolTriang();
            CL_melbeVik_VolTriang cDreieck2 = new CL_melbeVik_VolTriang();
            CL_melbeVik_VolFlaeche clVolFlaeche = new CL_melbeVik_VolFlaeche();

            // The global tolerance is tightened to 1e-13 for the cuts below and must be put back
            // before every return, since other code reads the same static value.
            ro = CLgtcTG.georoundoff;
            CLgtcTG.georoundoff = 1e-13;

            // Earlier results are dropped. After a false return the list holds only the segments
            // found up to that point.
            m_clContourLines.Clear();

            for(int i = 0; i < m_clDreieck.Count; i++) {
                if(CheckUserBreak()) {
                    CLgtcTG.georoundoff = ro;
                    return false;
                }

                inPkt1 = m_clDreieck[i].m_lIndPkt1;
                inPkt2 = m_clDreieck[i].m_lIndPkt2;
                inPkt3 = m_clDreieck[i].m_lIndPkt3;

                // The bounding values tested below are read after Set, so Set must run first for
                // each triangle. The same instance is reused for every pair.
                cDreieck1.Set(this.m_clPunkte[inPkt1].m_dKoord, this.m_clPunkte[inPkt2].m_dKoord, this.m_clPunkte[inPkt3].m_dKoord);

                for(int i2d = 0; i2d < clDgm2.m_clDreieck.Count; i2d++) {
                    inPkt1 = clDgm2.m_clDreieck[i2d].m_lIndPkt1;
                    inPkt2 = clDgm2.m_clDreieck[i2d].m_lIndPkt2;
                    inPkt3 = clDgm2.m_clDreieck[i2d].m_lIndPkt3;

                    cDreieck2.Set(clDgm2.m_clPunkte[inPkt1].m_dKoord, clDgm2.m_clPunkte[inPkt2].m_dKoord, clDgm2.m_clPunkte[inPkt3].m_dKoord);

                    // Strict comparisons mean boxes that only touch are skipped. For example, Xmax
                    // 10 against Xmin 10 fails the first test.
                    if((cDreieck1.m_dXmin < cDreieck2.m_dXmax) && (cDreieck1.m_dXmax > cDreieck2.m_dXmin) &&
                       (cDreieck1.m_dYmin < cDreieck2.m_dYmax) && (cDreieck1.m_dYmax > cDreieck2.m_dYmin)) {
                        clVolFlaeche.Cut2Triangs(cDreieck1, cDreieck2);

                        // An empty overlap polygon means the two triangles share no area in plan.
                        if(clVolFlaeche.m_nAnzPkt == 0)
                            continue;
                        
                        // FindPktDLine supplies two vertex indexes of the overlap polygon. Their
                        // heights are taken from the m_dZD1L array before the segment is stored.
                        if(clVolFlaeche.FindPktDLine(out i1, out i2)) {
                            clVolFlaeche.m_Pkt[i1].Z = clVolFlaeche.m_dZD1L[i1];
                            clVolFlaeche.m_Pkt[i2].Z = clVolFlaeche.m_dZD1L[i2];

                            // Rounding to six decimals lets endpoints computed from neighbouring
                            // triangle pairs, which may differ only by float residue, come out
                            // equal.
                            clVolFlaeche.m_Pkt[i1].Round(6);
                            clVolFlaeche.m_Pkt[i2].Round(6);

                            // Any exception from Add aborts the whole search with false, after
                            // restoring the tolerance.
                            try {
                                m_clContourLines.Add(clVolFlaeche.m_Pkt[i1], clVolFlaeche.m_Pkt[i2]);
                            }
                            catch {
                                CLgtcTG.georoundoff = ro;
                                return false;
                            }
                        }
                    }
                } // for(int i2d. . .
            } // for(int i . . .

            if(m_clContourLines.Count > 0)
                m_clContourLines.Sort();
             
            CLgtcTG.georoundoff = ro;

            return true;
        }

        /// <summary>
        /// Distributes one overlap triangle's volume over grid cells. Dreieck1 carries the lower
        /// heights and Dreieck2 the upper heights at the same plan vertices. Each cell half is
        /// given heights interpolated from Dreieck2 and then clipped against Dreieck1. Volumes are
        /// added per cell to clAufAbtragRaster: positive ones as Auftrag, the rest as Abtrag.
        /// </summary>
        internal void RasterMassendifferenz(CL_melbeVik_VolTriang Dreieck1, CL_melbeVik_VolTriang Dreieck2, aldenorGridNet clGridNet, CL_melbeVik_AufAbtragRaster clAufAbtragRaster, double dZReferenz) {
            int iRX0, iRY0;
            int iRX1, iRY1;

            double dXmin, dYmin;
            double dXmax, dYmax;

            CL_melbeVik_VolFlaeche clVolFlaeche = new CL_melbeVik_VolFlaeche();

            CL_melbeVik_VolTriang clRasterDreieck1 = new CL_melbeVik_VolTriang();
            CL_melbeVik_VolTriang clRasterDreieck2 = new CL_melbeVik_VolTriang();
            double[] dz2pkt1 = { 0.0, 0.0, 0.0 };
            double[] dz2pkt2 = { 0.0, 0.0, 0.0 };

            Point3D[] clRasterViereckPkt = new Point3D[3];
            double[] estimate_height = new double[3];

            Point3D ptRaster = new Point3D();
            Point3D pt3 = new Point3D();
            // Raster offsets are measured from the grid's bottom-left point, so cell indexes start
            // at zero there.
            clGridNet.GkToRaster(ptRaster, clGridNet.Point_BottomLeft);

            // Plan bounding box of Dreieck1 in raster units, built from its three vertices.
            clGridNet.GkToRaster(pt3, Dreieck1.m_Koordinaten[0]);
            dXmin = pt3.X - ptRaster.X;
            dYmin = pt3.Y - ptRaster.Y;

            dXmax = dXmin;
            dYmax = dYmin;

            for(int i = 1; i < 3; i++) {
                clGridNet.GkToRaster(pt3, Dreieck1.m_Koordinaten[i]);
                dXmin = Math.Min(pt3.X - ptRaster.X, dXmin);
                dYmin = Math.Min(pt3.Y - ptRaster.Y, dYmin);
                dXmax = Math.Max(pt3.X - ptRaster.X, dXmax);
                dYmax = Math.Max(pt3.Y - ptRaster.Y, dYmax);
            }

            // Casting truncates toward zero. With Step_RX 5, dXmin 12.3 gives iRX0 2. dXmax 27
            // gives iRX1 5, and since 25 < 27 it is raised to 6, so columns 2 to 5 are visited.
            iRX0 = (int)(dXmin / clGridNet.Step_RX);
            iRY0 = (int)(dYmin / clGridNet.Step_HY);
            iRX1 = (int)(dXmax / clGridNet.Step_RX);
            iRY1 = (int)(dYmax / clGridNet.Step_HY);

            // Lower indexes are clamped to 0 and upper ones to the grid counts, so a triangle
            // partly outside the grid only touches existing cells.
            if(iRX0 < 0)
                iRX0 = 0;
            if(iRY0 < 0)
                iRY0 = 0;
            if((iRX1 * clGridNet.Step_RX) < dXmax)
                iRX1++;
            if(iRX1 > clGridNet.Count_RX)
                iRX1 = clGridNet.Count_RX;
            if((iRY1 * clGridNet.Step_HY) < dYmax)
                iRY1++;
            if(iRY1 > clGridNet.Count_HY)
                iRY1 = clGridNet.Count_HY;

            // Upper bounds are exclusive: each cell (iRX, iRY) spans grid points iRX..iRX+1 and
            // iRY..iRY+1.
            for(int iRY = iRY0; iRY < iRY1; iRY++) {
                for(int iRX = iRX0; iRX < iRX1; iRX++) {
                    // The cell is split along its diagonal from (iRX+1, iRY) to (iRX, iRY+1). The
                    // first pass takes the lower-left half and the second the upper-right half.
                    for(int i1 = 0; i1 < 2; i1++) {
                        if(i1 == 0) {
                            clRasterViereckPkt[0] = clGridNet.PunktKoordinaten(iRX, iRY);
                            clRasterViereckPkt[1] = clGridNet.PunktKoordinaten(iRX + 1, iRY);
                            clRasterViereckPkt[2] = clGridNet.PunktKoordinaten(iRX, iRY + 1);
                        }
                        else {
                            clRasterViereckPkt[0] = clGridNet.PunktKoordinaten(iRX, iRY + 1);
                            clRasterViereckPkt[1] = clGridNet.PunktKoordinaten(iRX + 1, iRY + 1);
                            clRasterViereckPkt[2] = clGridNet.PunktKoordinaten(iRX + 1, iRY);
                        }

                        // If interpolation on Dreieck2 fails, break leaves the half-loop. A
                        // failure on the first half therefore skips the second half of that cell
                        // as well.
                        if(Dreieck2.Interpoliere(clRasterViereckPkt, 3, estimate_height)) {
                            clRasterViereckPkt[0].Z = estimate_height[0];
                            clRasterViereckPkt[1].Z = estimate_height[1];
                            clRasterViereckPkt[2].Z = estimate_height[2];
                        }
                        else {
                            break;
                        }

                        // The raster triangle now carries the upper surface heights at the cell
                        // corners.
                        clRasterDreieck1.Set(clRasterViereckPkt[0], clRasterViereckPkt[1], clRasterViereckPkt[2]);

                        if((Dreieck1.m_dXmin < clRasterDreieck1.m_dXmax) && (Dreieck1.m_dXmax > clRasterDreieck1.m_dXmin) &&
                           (Dreieck1.m_dYmin < clRasterDreieck1.m_dYmax) && (Dreieck1.m_dYmax > clRasterDreieck1.m_dYmin)) {

                            // The clip result replaces clVolFlaeche's previous contents. Its
                            // m_dZD1L and m_dZD2H arrays give, per polygon vertex, heights from
                            // the first and second argument triangles.
                            clVolFlaeche.Cut2Triangs(Dreieck1, clRasterDreieck1);

                            // continue moves on to the next cell half, not the next cell.
                            if(clVolFlaeche.m_nAnzPkt == 0)
                                continue;

                            // The overlap polygon is fanned from vertex 0. With n points this
                            // gives n-2 triangles; for example, 5 points give (0,1,2), (0,2,3) and
                            // (0,3,4).
                            clRasterDreieck2.m_Koordinaten[0].X = clVolFlaeche.m_Pkt[0].X;
                            clRasterDreieck2.m_Koordinaten[0].Y = clVolFlaeche.m_Pkt[0].Y;

                            dz2pkt1[0] = clVolFlaeche.m_dZD1L[0];
                            dz2pkt2[0] = clVolFlaeche.m_dZD2H[0];

                            double dMehrungAbtrag;

                            double dDSchnitt;

                            for(int i = 1; i < (clVolFlaeche.m_nAnzPkt - 1); i++) {
                                clRasterDreieck2.m_Koordinaten[1].X = clVolFlaeche.m_Pkt[i].X;
                                clRasterDreieck2.m_Koordinaten[1].Y = clVolFlaeche.m_Pkt[i].Y;
                                clRasterDreieck2.m_Koordinaten[2].X = clVolFlaeche.m_Pkt[i + 1].X;
                                clRasterDreieck2.m_Koordinaten[2].Y = clVolFlaeche.m_Pkt[i + 1].Y;

                                dz2pkt1[1] = clVolFlaeche.m_dZD1L[i];
                                dz2pkt1[2] = clVolFlaeche.m_dZD1L[i + 1];
                                dz2pkt2[1] = clVolFlaeche.m_dZD2H[i];
                                dz2pkt2[2] = clVolFlaeche.m_dZD2H[i + 1];

                                // Only X and Y of clRasterDreieck2 are set here. Heights come in
                                // through the two arrays, measured against dZReferenz.
                                // dMehrungAbtrag is an extra value passed on unchanged to the
                                // raster.
                                dDSchnitt = clRasterDreieck2.DeltaVolumen(dz2pkt1, dz2pkt2, dZReferenz, out dMehrungAbtrag);

                                // A volume of exactly zero is stored through AddAbtrag as zero.
                                if(dDSchnitt > 0) {
                                    clAufAbtragRaster.AddAuftrag(iRX, iRY, dDSchnitt, dMehrungAbtrag);
                                }
                                else {
                                    clAufAbtragRaster.AddAbtrag(iRX, iRY, -dDSchnitt, dMehrungAbtrag);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that discards the six area outputs of the full Massendifferenz
        /// overload.
        /// </summary>
        internal void Massendifferenz(CL_melbeVik clDgm2, CL_melbeVik_VolTriang clDreieck1, CL_melbeVik_VolTriang clDreieck2, bool bMitRaster, aldenorGridNet clGridNet, CL_melbeVik_AufAbtragRaster clAufAbtragRaster, out double dAuftrag,
                                             out double dAbtrag, CL_melbeVik clDgm3) {
            double dGrundflaecheAuftrag, dGrundflaecheAbtrag;
            double dOberflaecheAuftrag1, dOberflaecheAbtrag1;
            double dOberflaecheAuftrag2, dOberflaecheAbtrag2;

            dGrundflaecheAuftrag = 0.0;
            dGrundflaecheAbtrag = 0.0;
            dOberflaecheAuftrag1 = 0.0;
            dOberflaecheAbtrag1 = 0.0;
            dOberflaecheAuftrag2 = 0.0;
            dOberflaecheAbtrag2 = 0.0;

            Massendifferenz(clDgm2, clDreieck1, clDreieck2, bMitRaster, clGridNet, clAufAbtragRaster, out dAuftrag, out dAbtrag,
                   out dGrundflaecheAuftrag, out dGrundflaecheAbtrag, out dOberflaecheAuftrag1, out dOberflaecheAbtrag1, out dOberflaecheAuftrag2, out dOberflaecheAbtrag2, clDgm3);
        }

        /// <summary>
        /// Compares one triangle from this model (clDreieck1) with one from clDgm2 (clDreieck2).
        /// Fill and cut volumes, ground areas and surface areas of both heights are summed into the
        /// out parameters. These start at zero on each call, so callers must add them up across
        /// pairs themselves. clDgm3 may be null, and clGridNet and clAufAbtragRaster are only used
        /// when bMitRaster is true.
        /// </summary>
        internal void Massendifferenz(CL_melbeVik clDgm2, CL_melbeVik_VolTriang clDreieck1, CL_melbeVik_VolTriang clDreieck2,
                                      bool bMitRaster, aldenorGridNet clGridNet, CL_melbeVik_AufAbtragRaster clAufAbtragRaster,
                                      out double dAuftrag, out double dAbtrag,
                                      out double dGrundflaecheAuftrag, out double dGrundflaecheAbtrag,
                                      out double dOberflaecheAuftrag1, out double dOberflaecheAbtrag1,
                                      out double dOberflaecheAuftrag2, out double dOberflaecheAbtrag2,
                                      CL_melbeVik clDgm3) {
            int[] punktIndex = new int[3];
            CL_melbeVik_Vol2Triang clDurchDringung = new CL_melbeVik_Vol2Triang();
            CL_melbeVik_VolTriang clRasterDreieck1 = new CL_melbeVik_VolTriang();
            CL_melbeVik_VolTriang clRasterDreieck2 = new CL_melbeVik_VolTriang();
            CL_melbeVik_VolTriang clDreieckNeu = new CL_melbeVik_VolTriang();
            double[] aZ11 = new double[3];
            double[] aZ21 = new double[3];
            double estimate_height;

            // Attribute mode is switched on because the points added below store the upper height
            // in Attribut.
            if(clDgm3 != null)
                clDgm3.MitAttributen = true;

            dAuftrag = 0.0;
            dAbtrag = 0.0;

            dGrundflaecheAuftrag = 0.0;
            dGrundflaecheAbtrag = 0.0;
            dOberflaecheAuftrag1 = 0.0;
            dOberflaecheAbtrag1 = 0.0;
            dOberflaecheAuftrag2 = 0.0;
            dOberflaecheAbtrag2 = 0.0;

            // Triangles whose boxes only touch or are disjoint return at once with all outputs
            // zero.
            if((clDreieck1.m_dXmin >= clDreieck2.m_dXmax) || (clDreieck1.m_dXmax <= clDreieck2.m_dXmin) ||
               (clDreieck1.m_dYmin >= clDreieck2.m_dYmax) || (clDreieck1.m_dYmax <= clDreieck2.m_dYmin))
                return;

            // Reference plane above both surfaces. For example, Z_max values 123.4 and 118.9 give
            // Round(123.4) + 10 = 133.
            double dDelZ1 = Math.Round(Math.Max(this.Z_max, clDgm2.Z_max), 0) + 10.0;

            // The polygon count and the second polygon are reset first, since TestDurchdringung
            // may fill m_Fl2.
            clDurchDringung.m_nAnzFlaechen = 0;
            clDurchDringung.m_Fl2.m_nAnzPkt = 0;

            clDurchDringung.m_Fl1.Cut2Triangs(clDreieck1, clDreieck2);

            if(clDurchDringung.m_Fl1.m_nAnzPkt == 0)
                return;

            clDurchDringung.m_nAnzFlaechen = 1;

            // TestDurchdringung may leave one polygon or split the overlap into two. The block
            // below always handles m_Fl1, and the later block handles m_Fl2 only when the count is
            // 2.
            clDurchDringung.TestDurchdringung();

            if(clDurchDringung.m_nAnzFlaechen >= 1) {
                double d, dGrundflaeche;
                double dOberflaecheAuftrag, dOberflaecheAbtrag;

                clDreieckNeu.m_Koordinaten[0].X = clDurchDringung.m_Fl1.m_Pkt[0].X;
                clDreieckNeu.m_Koordinaten[0].Y = clDurchDringung.m_Fl1.m_Pkt[0].Y;

                aZ11[0] = clDurchDringung.m_Fl1.m_dZD1L[0];
                aZ21[0] = clDurchDringung.m_Fl1.m_dZD2H[0];

                // Fan triangulation from vertex 0, as in RasterMassendifferenz; a polygon with
                // fewer than 3 points adds nothing.
                for(int i = 1; i < (clDurchDringung.m_Fl1.m_nAnzPkt - 1); i++) {
                    clDreieckNeu.m_Koordinaten[1].X = clDurchDringung.m_Fl1.m_Pkt[i].X;
                    clDreieckNeu.m_Koordinaten[1].Y = clDurchDringung.m_Fl1.m_Pkt[i].Y;
                    clDreieckNeu.m_Koordinaten[2].X = clDurchDringung.m_Fl1.m_Pkt[i + 1].X;
                    clDreieckNeu.m_Koordinaten[2].Y = clDurchDringung.m_Fl1.m_Pkt[i + 1].Y;

                    aZ11[1] = clDurchDringung.m_Fl1.m_dZD1L[i];
                    aZ11[2] = clDurchDringung.m_Fl1.m_dZD1L[i + 1];

                    aZ21[1] = clDurchDringung.m_Fl1.m_dZD2H[i];
                    aZ21[2] = clDurchDringung.m_Fl1.m_dZD2H[i + 1];

                    // The out value of DeltaVolumen is stored in estimate_height and not used
                    // afterwards.
                    d = clDreieckNeu.DeltaVolumen(aZ11, aZ21, dDelZ1, out estimate_height);
                    clDreieckNeu.m_Koordinaten[0].Z = clDurchDringung.m_Fl1.m_dZD1L[0]; clDreieckNeu.m_Koordinaten[1].Z = clDurchDringung.m_Fl1.m_dZD1L[i]; clDreieckNeu.m_Koordinaten[2].Z = clDurchDringung.m_Fl1.m_dZD1L[i + 1];
                    // Flaechen runs twice on the same plan triangle: first with the m_dZD1L
                    // heights, then with the m_dZD2H heights. Only the ground area from the second
                    // call is summed.
                    CL_melbeVik_TRIANG.Flaechen(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2], out dGrundflaeche, out dOberflaecheAuftrag);
                    clDreieckNeu.m_Koordinaten[0].Z = clDurchDringung.m_Fl1.m_dZD2H[0]; clDreieckNeu.m_Koordinaten[1].Z = clDurchDringung.m_Fl1.m_dZD2H[i]; clDreieckNeu.m_Koordinaten[2].Z = clDurchDringung.m_Fl1.m_dZD2H[i + 1];
                    CL_melbeVik_TRIANG.Flaechen(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2], out dGrundflaeche, out dOberflaecheAbtrag);

                    // The sign of the volume decides the bucket. Cut volumes are negated, so
                    // dAbtrag grows as a positive number.
                    if(d > 0.0) {
                        dAuftrag += d;

                        dGrundflaecheAuftrag += dGrundflaeche;
                        dOberflaecheAuftrag1 += dOberflaecheAuftrag;
                        dOberflaecheAuftrag2 += dOberflaecheAbtrag;
                    }
                    else {
                        dAbtrag -= d;

                        dGrundflaecheAbtrag += dGrundflaeche;
                        dOberflaecheAbtrag1 += dOberflaecheAuftrag;
                        dOberflaecheAbtrag2 += dOberflaecheAbtrag;
                    }

                    // The vertex Z becomes the height difference upper minus lower. This is the Z
                    // the clDgm3 point lookup below rounds and compares.
                    for(int row_index = 0; row_index < 3; row_index++)
                        clDreieckNeu.m_Koordinaten[row_index].Z = (aZ21[row_index] - aZ11[row_index]);

                    if(clDgm3 != null) {
                        int inPunktIndex = -1;

                        bool bOk = true;

                        // Each vertex is looked up with tolerance 0.0, so only an exact match
                        // after rounding is reused. A new point gets Z set to the rounded lower
                        // height and Attribut to the rounded upper height.
                        for(int i1 = 0; i1 < 3; i1++) {
                            Point3D pt = new Point3D(clDreieckNeu.m_Koordinaten[i1]);
                            pt.Round(6);

                            if(!clDgm3.m_clPunkte.PunktExistiert(pt, 0.0, out inPunktIndex)) {
                                clDgm3.m_clPunkte.AddNewPunkt(pt, null, out inPunktIndex);
                                if(inPunktIndex >= 0) {
                                    clDgm3.m_clPunkte[inPunktIndex].Koordinaten.Z = Math.Round(aZ11[i1], 6);
                                    clDgm3.m_clPunkte[inPunktIndex].Attribut = Math.Round(aZ21[i1], 6);
                                }
                                else {
                                    // If a point cannot be added, the whole triangle is left out
                                    // of clDgm3. Points already added for it stay.
                                    bOk = false;
                                    break;
                                }
                            }
                            punktIndex[i1] = inPunktIndex;
                        }

                        if(bOk)
                            clDgm3.AddDreieck(punktIndex[0], punktIndex[1], punktIndex[2]);
                    }

                    // The difference heights in clDreieckNeu are overwritten here. Two raster
                    // triangles are built, one with the lower heights and one with the upper, and
                    // passed to RasterMassendifferenz with the same reference plane.
                    if(bMitRaster) {
                        clDreieckNeu.m_Koordinaten[0].Z = aZ11[0];
                        clDreieckNeu.m_Koordinaten[1].Z = aZ11[1];
                        clDreieckNeu.m_Koordinaten[2].Z = aZ11[2];

                        clRasterDreieck1.Set(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2]);

                        clDreieckNeu.m_Koordinaten[0].Z = aZ21[0];
                        clDreieckNeu.m_Koordinaten[1].Z = aZ21[1];
                        clDreieckNeu.m_Koordinaten[2].Z = aZ21[2];

                        clRasterDreieck2.Set(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2]);

                        RasterMassendifferenz(clRasterDreieck1, clRasterDreieck2, clGridNet, clAufAbtragRaster, dDelZ1);
                    }
                }
            }

            // Same steps as the m_Fl1 block, applied to the second polygon that TestDurchdringung
            // produced; the results go into the same accumulators.
            if(clDurchDringung.m_nAnzFlaechen == 2) {
                double d, dGrundflaeche;
                double dOberflaecheAuftrag, dOberflaecheAbtrag;

                clDreieckNeu.m_Koordinaten[0].X = clDurchDringung.m_Fl2.m_Pkt[0].X;
                clDreieckNeu.m_Koordinaten[0].Y = clDurchDringung.m_Fl2.m_Pkt[0].Y;

                aZ11[0] = clDurchDringung.m_Fl2.m_dZD1L[0];
                aZ21[0] = clDurchDringung.m_Fl2.m_dZD2H[0];

                for(int i = 1; i < (clDurchDringung.m_Fl2.m_nAnzPkt - 1); i++) {
                    clDreieckNeu.m_Koordinaten[1].X = clDurchDringung.m_Fl2.m_Pkt[i].X;
                    clDreieckNeu.m_Koordinaten[1].Y = clDurchDringung.m_Fl2.m_Pkt[i].Y;
                    clDreieckNeu.m_Koordinaten[2].X = clDurchDringung.m_Fl2.m_Pkt[i + 1].X;
                    clDreieckNeu.m_Koordinaten[2].Y = clDurchDringung.m_Fl2.m_Pkt[i + 1].Y;

                    aZ11[1] = clDurchDringung.m_Fl2.m_dZD1L[i];
                    aZ11[2] = clDurchDringung.m_Fl2.m_dZD1L[i + 1];

                    aZ21[1] = clDurchDringung.m_Fl2.m_dZD2H[i];
                    aZ21[2] = clDurchDringung.m_Fl2.m_dZD2H[i + 1];

                    d = clDreieckNeu.DeltaVolumen(aZ11, aZ21, dDelZ1, out estimate_height);
                    clDreieckNeu.m_Koordinaten[0].Z = clDurchDringung.m_Fl2.m_dZD1L[0]; clDreieckNeu.m_Koordinaten[1].Z = clDurchDringung.m_Fl2.m_dZD1L[i]; clDreieckNeu.m_Koordinaten[2].Z = clDurchDringung.m_Fl2.m_dZD1L[i + 1];
                    CL_melbeVik_TRIANG.Flaechen(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2], out dGrundflaeche, out dOberflaecheAuftrag);
                    clDreieckNeu.m_Koordinaten[0].Z = clDurchDringung.m_Fl2.m_dZD2H[0]; clDreieckNeu.m_Koordinaten[1].Z = clDurchDringung.m_Fl2.m_dZD2H[i]; clDreieckNeu.m_Koordinaten[2].Z = clDurchDringung.m_Fl2.m_dZD2H[i + 1];
                    CL_melbeVik_TRIANG.Flaechen(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2], out dGrundflaeche, out dOberflaecheAbtrag);

                    if(d > 0.0) {
                        dAuftrag += d;

                        dGrundflaecheAuftrag += dGrundflaeche;
                        dOberflaecheAuftrag1 += dOberflaecheAuftrag;
                        dOberflaecheAuftrag2 += dOberflaecheAbtrag;
                    }
                    else {
                        dAbtrag -= d;

                        dGrundflaecheAbtrag += dGrundflaeche;
                        dOberflaecheAbtrag1 += dOberflaecheAuftrag;
                        dOberflaecheAbtrag2 += dOberflaecheAbtrag;
                    }

                    // As before, the difference height is used as the lookup Z for clDgm3.
                    for(int row_index = 0; row_index < 3; row_index++)
                        clDreieckNeu.m_Koordinaten[row_index].Z = (aZ21[row_index] - aZ11[row_index]);

                    if(clDgm3 != null) {
                        int inPunktIndex = -1;

                        bool bOk = true;

                        // Same point reuse and insertion rules as the m_Fl1 block.
                        for(int row_index = 0; row_index < 3; row_index++) {
                            Point3D p = new Point3D(clDreieckNeu.m_Koordinaten[row_index]);
                            p.Round(6);

                            if(!clDgm3.m_clPunkte.PunktExistiert(p, 0.0, out inPunktIndex)) {
                                clDgm3.m_clPunkte.AddNewPunkt(p, null, out inPunktIndex);
                                if(inPunktIndex >= 0) {
                                    clDgm3.m_clPunkte[inPunktIndex].Koordinaten.Z = Math.Round(aZ11[row_index], 6);
                                    clDgm3.m_clPunkte[inPunktIndex].Attribut = Math.Round(aZ21[row_index], 6);
                                }
                                else {
                                    bOk = false;
                                    break;
                                }
                            }
                            punktIndex[row_index] = inPunktIndex;
                        }

                        if(bOk)
                            clDgm3.AddDreieck(punktIndex[0], punktIndex[1], punktIndex[2]);
                    }

                    // Same raster distribution as for the first polygon.
                    if(bMitRaster) {
                        clDreieckNeu.m_Koordinaten[0].Z = aZ11[0];
                        clDreieckNeu.m_Koordinaten[1].Z = aZ11[1];
                        clDreieckNeu.m_Koordinaten[2].Z = aZ11[2];

                        clRasterDreieck1.Set(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2]);

                        clDreieckNeu.m_Koordinaten[0].Z = aZ21[0];
                        clDreieckNeu.m_Koordinaten[1].Z = aZ21[1];
                        clDreieckNeu.m_Koordinaten[2].Z = aZ21[2];

                        clRasterDreieck2.Set(clDreieckNeu.m_Koordinaten[0], clDreieckNeu.m_Koordinaten[1], clDreieckNeu.m_Koordinaten[2]);

                        RasterMassendifferenz(clRasterDreieck1, clRasterDreieck2, clGridNet, clAufAbtragRaster, dDelZ1);
                    }
                }
            }
        }

        /// <summary>
        /// Sums fill and cut over this model's own triangles. Here each point holds one height in Z
        /// and the other in Attribut, the layout the two-model overload writes into clDgm3. Returns
        /// false on user break; the outputs then hold the sums up to that point.
        /// </summary>
        public bool Massendifferenz(out double dAuftrag, out double dAbtrag, out double dGrundflaecheAuftrag, out double dGrundflaecheAbtrag, out double dOberflaecheAuftrag1,
                                    out double dOberflaecheAbtrag1, out double dOberflaecheAuftrag2, out double dOberflaecheAbtrag2) {
            dAuftrag = 0.0;
            dAbtrag = 0.0;

            dGrundflaecheAuftrag = 0.0;
            dGrundflaecheAbtrag = 0.0;
            dOberflaecheAuftrag1 = 0.0;
            dOberflaecheAbtrag1 = 0.0;
            dOberflaecheAuftrag2 = 0.0;
            dOberflaecheAbtrag2 = 0.0;

            double d1;
            double dGrundflaeche;
            double dOberflaecheAuftrag;
            double dOberflaecheAbtrag;
            // Reference plane above both stored heights. For example, Z_max 87.6 and Attribute_max
            // 91.2 give Round(91.2) + 10 = 101.
            double dReferenzebene = Math.Round(Math.Max(Z_max, this.Attribute_max), 0) + 10.0;

            for(int i = 0; i < m_clDreieck.Count; i++) {
                if(CheckUserBreak()) {
                    return false;
                }

                // DeltaVolumen_DG3 reads the triangle's points from m_clPunkte. It returns the
                // signed volume and the areas added below.
                d1 = m_clDreieck[i].DeltaVolumen_DG3(m_clPunkte, dReferenzebene, out dGrundflaeche, out dOberflaecheAuftrag, out dOberflaecheAbtrag);

                if(d1 > 0.0) {
                    dAuftrag += d1;

                    dGrundflaecheAuftrag += dGrundflaeche;
                    dOberflaecheAuftrag1 += dOberflaecheAuftrag;
                    dOberflaecheAuftrag2 += dOberflaecheAbtrag;
                }
                else {
                    dAbtrag -= d1;

                    dGrundflaecheAbtrag += dGrundflaeche;
                    dOberflaecheAbtrag1 += dOberflaecheAuftrag;
                    dOberflaecheAbtrag2 += dOberflaecheAbtrag;
                }
            }

            return true;
        }

        /// <summary>
        /// Forwards to the Massenbilanz overload that also reports ground areas; those extra
        /// outputs are discarded here.
        /// </summary>
        public bool Massenbilanz(CL_melbeVik clDgm2, CL_melbeVik_Parameter_Massen clParamMassen, ref CL_melbeVik_AufAbtragRaster clAufAbtragRaster, out double dAuftrag, out double dAbtrag) {
            double dGrundflaecheAuftrag = 0.0, dGrundflaecheAbtrag = 0.0;

            return this.Massenbilanz(clDgm2, clParamMassen, ref clAufAbtragRaster, out dAuftrag, out dAbtrag, out dGrundflaecheAuftrag, out dGrundflaecheAbtrag);
        }
    }
}
