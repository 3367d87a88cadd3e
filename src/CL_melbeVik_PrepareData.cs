using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;

using aldenor.TG;
using aldenor.GEO;
using aldenor.GEO_XLS;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
	public partial class CL_melbeVik
	{
        #region Beginn    Member Functions

        #region . Netz in Netz -----------------------------------------
        internal bool InsertNetz2InNetz1(CL_melbeVik clDGM2)
        {
            int i, ind1, ind2, ind3, ind1_2;
            string csError = "";
            CL_melbeVik_POLYGON clBrk;
            CL_melbeVik_TRIANG clDrgNeu = null;

            // Fuege Eingabepunkte ein, falls noch nicht vorhanden; in alle Polygone der Eingabepunkt-Index ersetzen
            for (i = 0; i < clDGM2.m_clPunkte.Count; i++)
            {
                if (!m_clPunkte.PunktExistiert(clDGM2.m_clPunkte[i].Koordinaten, 0.0, out ind1))
                {
                    if (!m_clPunkte.AddNewPunkt(clDGM2.m_clPunkte[i].Koordinaten, null, out ind1)) return false;
                    m_bKOO_modified = true;
                }
                clDGM2.m_clPunkte[i].m_lIndexIdent = ind1;
            }

            // Dreiecke in Netz 1 einfuegen
            for (i = 0; i < clDGM2.m_clDreieck.Count; i++)
            {
                if ((ind1 = clDGM2.m_clDreieck[i].m_lIndPkt1) < 0) continue;
                ind2 = clDGM2.m_clDreieck[i].m_lIndPkt2;
                ind3 = clDGM2.m_clDreieck[i].m_lIndPkt3;
                int ik1 = clDGM2.m_clPunkte[ind1].m_lIndexIdent;
                int ik2 = clDGM2.m_clPunkte[ind2].m_lIndexIdent;
                int ik3 = clDGM2.m_clPunkte[ind3].m_lIndexIdent;

                // Pruefe ob Dreieck bereits im Netz enthalten 
                if (ik1 == ik2 || ik1 == ik3 || ik2 == ik3) continue;

                // Pruefe ob alle Punkte im Netz enthalten 
                if (!(ik1 >= 0 && ik2 >= 0 && ik3 >= 0))
                {
                    if (ik1 < 0) csError = m_clPunkte[ind1].m_csPunktNr;
                    if (ik2 < 0) csError = m_clPunkte[ind2].m_csPunktNr;
                    if (ik3 < 0) csError = m_clPunkte[ind3].m_csPunktNr;
                    ErrorMessage(34065, melbeVikRes.IDS_DGMLIB_34065, DGM_ErrorLevel.DGM_FATAL_ERROR, csError);
                    return false;
                }

                // Dreieck erzeugen
                clDrgNeu = AddDreieck(ik1, ik2, ik3);
                if (clDrgNeu == null)
                {
                    csError = string.Format(melbeVikRes.IDS_DGMLIB_34004, m_clPunkte[ik1].m_csPunktNr, m_clPunkte[ik2].m_csPunktNr, m_clPunkte[ik3].m_csPunktNr);
                    ErrorMessage(34004, csError, DGM_ErrorLevel.DGM_FATAL_ERROR);
                }
            }


            // Kanten in Netz 1 einfuegen
            for (int l = 0; l < clDGM2.m_clBrks.Count; l++)
            {
                if (clDGM2.m_clBrks[l].Count < 2) continue;

                // Bruchkante erzeugen
                clBrk = new CL_melbeVik_POLYGON();
                if (clBrk == null) continue;

                // Knoten der Bruckkante hinzu
                for (int m = 0; m < clDGM2.m_clBrks[l].Count; m++)
                {
                    ind1 = clDGM2.m_clBrks[l][m];
                    ind1_2 = clDGM2.m_clPunkte[ind1].m_lIndexIdent;
                    clBrk.Add(ind1_2);
                }

                // Stammdaten hinzu
                clBrk.m_bGeschlossen = clDGM2.m_clBrks[l].m_bGeschlossen;
                clBrk.m_eTyp = clDGM2.m_clBrks[l].m_eTyp;
                clBrk.Extremwerte(m_clPunkte);
                m_clBrks.Add(clBrk);
            }
           
            return true;
        }
        #endregion . Netz in Netz
        /// <summary>
        /// Delete all triangles within polygon
        /// </summary>
        /// <param name="clPoly"></param>
        /// <returns></returns>
        public bool DelTriangsInPolygon(PolyLine3D clPoly)
        {
            #region Definitions + Implementations
            bool bRes = false;
            CL_melbeVik_POLYGON clBrk;

            // - update of Brk array
            // - insert polygon as breakline
            bRes = InsertBrk(clPoly.ToArray(), clPoly.Count, clPoly.Closed, true, out clBrk);
            if (!bRes) return false;

            // - delete interpolated points within polygon
            bRes = DeletePunkteInPolygon(clBrk);
            if (!bRes) return false;

            // - delete all traingles within breaklines
            bRes = DelInBrksSegsOhneTriang();
            if (!bRes) return false;

            // - clean up breaklines, no boundary lines here yet
            PurgeAllDummyBrk();

            // - update Dgm edges
            bRes = RedefineDgmKanten();
            if (!bRes) return false;

            // - delete dummy points
            KomprimiereDGM(true);

            #endregion


            return true;
        }
        /// <summary>
        /// Delete all triangles outside of polygon.
        /// </summary>
        /// <param name="clPoly"></param>
        /// <returns></returns>
        public bool DelTriangsOutOfPolygon(PolyLine3D clPoly)
        {
            #region Definitions + Implementations
            bool bRes = false;
            CL_melbeVik_POLYGON clBrk;

            // - update of Brk array
            // - insert polygon as breakline
            bRes = InsertBrk(clPoly.ToArray(), clPoly.Count, clPoly.Closed, true, out clBrk);
            if (!bRes) return false;

            // - handle this new breakline as boundary line
            this.m_clRand = null;
            this.m_clRand = clBrk;
            clBrk.m_eTyp = E_melbeVik_Poly.AUSSENRAND;
            this.m_clBrks.RemoveAt(this.m_clBrks.Count - 1);
            this.m_bMit_Aussenrand = true;
            this.m_bMit_Bruchkanten = (this.m_clBrks.Count > 0) ? true : false;

            // - delete points outside current polygon
            bRes = CheckPunkteToAussenrand(false);
            if (!bRes) return false;

            // - clean up breaklines
            PurgeAllDummyBrk();

            // - update Dgm edges
            bRes = RedefineDgmKanten();
            if (!bRes) return false;

            // - delete all traingles outside boundary segments of new polygon and erase no triangle points
            DelTriangOutOfAussenrand();

            // - delete dummy points
            KomprimiereDGM(true);

            #endregion

            return true;
        }
        /// <summary>
        /// Create Subset with all triangles in rectangle
        /// </summary>
        /// <param name="clPktMin">Minimum - point of rectangle</param>
        /// <param name="clPktMax">Maximum - point of rectangle</param>
        /// <returns></returns>
        public bool CreateSubSet(Point3D clPktMin, Point3D clPktMax)
        {
            Point3D pt1, pt2, pt3;
            // Loeschen der Dreiecke, die vollstaendig aus der Fensterung liegen
            for (int i = m_clDreieck.Count - 1; i >= 0; i--)
            {
                pt1 = this.m_clPunkte[m_clDreieck[i].m_lIndPkt1].m_dKoord;
                pt2 = this.m_clPunkte[m_clDreieck[i].m_lIndPkt2].m_dKoord;
                pt3 = this.m_clPunkte[m_clDreieck[i].m_lIndPkt3].m_dKoord;

                // Das Eckpunkt im Fenster liegt, so darf es nicht geloesht werden
                if ((pt1.X >= clPktMin.X && pt1.X <= clPktMax.X) &&
                      (pt1.Y >= clPktMin.Y && pt1.Y <= clPktMax.Y))
                    continue;

                // Das Eckpunkt im Fenster liegt, so darf es nicht geloesht werden
                if ((pt2.X >= clPktMin.X && pt2.X <= clPktMax.X) &&
                      (pt2.Y >= clPktMin.Y && pt2.Y <= clPktMax.Y))
                    continue;

                // Das Eckpunkt im Fenster liegt, so darf es nicht geloesht werden
                if ((pt3.X >= clPktMin.X && pt3.X <= clPktMax.X) &&
                      (pt3.Y >= clPktMin.Y && pt3.Y <= clPktMax.Y))
                    continue;

                // Das Dreieck muss geloescht werden
                m_clDreieck.DreieckLoeschen(m_clDreieck[i], m_clPunkte);
            }

            return true;
        }

        #region    CL_melbeVik.StrangeTriangCorr
        /// <summary>
        /// Strange-triangle-correction: Check and insert dgm breaklines
        /// </summary>
        internal bool CheckBruchkantenAufspalten()
        {
            int nAnz = 0;
            CL_melbeVik_POLYGON pLine = null;
            do
            {
                nAnz = Bruchkanten.Count;
                for (int i = 0; i < Bruchkanten.Count; i++)
                {
                    pLine = Bruchkanten[i];
                    if (!PolygonAufspalten(pLine)) return false;
                }
            } while (nAnz != Bruchkanten.Count);

            return true;
        }
        #endregion CL_melbeVik.StrangeTriangCorr
        /// <summary>
        /// Insert another dgm into this one
        /// </summary>
        /// <param name="clDgm2"></param>
        /// <returns></returns>
        public bool InsertDgm2(CL_melbeVik clDgm2)
        {
            bool bRes = false;
            bool bIsClosed;
            int nPoints;
            Point3D[] ptArr = null;
            CL_melbeVik_POLYGON clBrk = null;

            // get points from boundary line
            ptArr = clDgm2.m_clRand.ToPunkteVektor(clDgm2.m_clPunkte, out nPoints, out bIsClosed);
            if ((ptArr == null) || nPoints == 0) return false;

            // Border line is already in an array, insert it into the existing grid
            m_clApp.SendDebugMessage("Insert Rand Netz1");
            bRes = InsertBrk(ptArr, nPoints, bIsClosed, false, out clBrk);
            if (!bRes) return false;

            // get points from boundary line of this melbeVik
            ptArr = clBrk.ToPunkteVektor(m_clPunkte, out nPoints, out bIsClosed);
            if ((ptArr == null) || nPoints == 0) return false;
            if (!(clDgm2.m_clRand.Count == clBrk.Count))
            {
                string csCaption = string.Format("ungleiche Punktanzahl 1 N1: {0}, N2 {1}", clBrk.Count, clDgm2.m_clRand.Count);
                m_clApp.SendMessage(csCaption);
            }

            // insert new points from border line in new dgm
            m_clApp.SendDebugMessage("Insert Punkte Netz2");
            bRes = clDgm2.InsertPunkteVektor(ptArr, nPoints);
            if (!bRes) return false;
            if (!(clDgm2.m_clRand.Count == clBrk.Count))
            {
                string csCaption = string.Format("ungleiche Punktanzahl 1 N1: {0}, N2 {1}", clBrk.Count, clDgm2.m_clRand.Count);
                m_clApp.SendMessage(csCaption);
            }

            // Delete points from this dgm inside the border lines from clDgm2
            m_clApp.SendDebugMessage("Delete Punkte In Brk");
            bRes = DeletePunkteInPolygon(clBrk);
            if (!bRes) return false;

            // delete all triangles inside breaklines
            bRes = DelInBrksSegsOhneTriang();
            if (!bRes) return false;

            // clean up breaklines
            m_clApp.SendDebugMessage("PurgeAllDummyBrk");
            PurgeAllDummyBrk();

            #region   CL_melbeVik.StrangeTriangCorr
            bRes = CheckBruchkantenAufspalten();
            if (!bRes) return false;
            #endregion CL_melbeVik.StrangeTriangCorr
            // redefine egdes
            m_clApp.SendDebugMessage("Redefine Brk");
            bRes = RedefineDgmKanten();
            if (!bRes) return false;

            // insert triangles of clDGM2 into this dgm
            m_clApp.SendDebugMessage("Insert Netz2");
            bRes = InsertNetz2InNetz1(clDgm2);
            if (!bRes) return false;

            return true;
        }
        /// <summary>
        /// Insert only the points of another dgm into this dgm
        /// </summary>
        /// <param name="clDgm2"></param>
        /// <param name="nMaxLoops"></param>
        /// <returns></returns>
        public bool InsertDgm2_OnlyPunkte(CL_melbeVik clDgm2, int nMaxLoops)
        {
            int nInd = -1;
            Point3D[] ptArr = null;

            // interpolate heights of the considered points in the other dgm
            foreach (var item in m_clPunkte)
            {
                if (!item.m_bBeruecksichtigen) continue;

                clDgm2.InterpolPktHoehe(item.Koordinaten, ref nInd);
            }

            // insert the points of the other dgm into this dgm
            ptArr = clDgm2.m_clPunkte.ToArray();
            InsertPunkteVektor_DgmOhneRand(ptArr, clDgm2.m_clPunkte.Count);

            CheckSwapAkima(nMaxLoops);

            return true;
        }
        #region folgende Funktion aus notLive\TestProject\aldenorDGMLIB_Projekt in cl_melbevik.cpp erstellt

        /// <summary>
        /// Check for intersection between boundary lines
        /// </summary>
        /// <param name="clDGMPolygon1"></param>
        /// <param name="clDGMPolygon2"></param>
        /// <param name="eHoeheMitteln">Average the heights or interpolate them on polygon 2</param>
        /// <returns></returns>
        internal bool CheckZweiBruchkanten(CL_melbeVik_POLYGON clDGMPolygon1, CL_melbeVik_POLYGON clDGMPolygon2, eZ_AS eHoeheMitteln)
        {
            int nPk1_1, nPk1_2, nPk2_1, nPk2_2, nInd = 0;
            double dMinX1, dMaxX1, dMinY1, dMaxY1, dMinX2, dMaxX2, dMinY2, dMaxY2;
            int nInZ = -1;
            bool bInsert1 = false, bInsert2 = false;
            double dist;
            LINE_2D L1 = new LINE_2D();
            LINE_2D L2 = new LINE_2D();
            Point3D Pi = new Point3D();
            Point3D dIZ = new Point3D();
            string csAnf = "", csEnd = "";
            string csMLE = @"--";
            string csText;

            //Insert Punkte in Polygon1 if Polygon2 kreuzt Polygon1

            // Xmin, Ymin der Polygone beachten
            if ((clDGMPolygon1.m_dXmax < clDGMPolygon2.m_dXmin) ||
                (clDGMPolygon1.m_dXmin > clDGMPolygon2.m_dXmax) ||
                (clDGMPolygon1.m_dYmax < clDGMPolygon2.m_dYmin) ||
                (clDGMPolygon1.m_dYmin > clDGMPolygon2.m_dYmax))
                return true;

            if ((clDGMPolygon1.Count < 2) || (clDGMPolygon2.Count < 2)) return true;

            for (int i = 0; i < clDGMPolygon1.Count - 1; i++)
            {
                // Gerade 1
                nPk1_1 = clDGMPolygon1[i];
                nPk1_2 = clDGMPolygon1[i + 1];

                // Extremwerte -
                dMinX1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                dMaxX1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                dMinY1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                dMaxY1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);

                if ((dMaxX1 < clDGMPolygon2.m_dXmin) ||
                    (dMinX1 > clDGMPolygon2.m_dXmax) ||
                    (dMaxY1 < clDGMPolygon2.m_dYmin) ||
                    (dMinY1 > clDGMPolygon2.m_dYmax))
                    continue;

                L1.p1.Set(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_1].m_dKoord.Y, 0.0);
                L1.p2.Set(m_clPunkte[nPk1_2].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.Y, 0.0);

                for (int j = 0; j < clDGMPolygon2.Count - 1; j++)
                {
                    // Gerade 2
                    nPk2_1 = clDGMPolygon2[j];
                    nPk2_2 = clDGMPolygon2[j + 1];

                    // Extremwerte -
                    dMinX2 = Math.Min(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.X);
                    dMaxX2 = Math.Max(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.X);
                    dMinY2 = Math.Min(m_clPunkte[nPk2_1].m_dKoord.Y, m_clPunkte[nPk2_2].m_dKoord.Y);
                    dMaxY2 = Math.Max(m_clPunkte[nPk2_1].m_dKoord.Y, m_clPunkte[nPk2_2].m_dKoord.Y);

                    if ((dMaxX1 < dMinX2) ||
                        (dMinX1 > dMaxX2) ||
                        (dMaxY1 < dMinY2) ||
                        (dMinY1 > dMaxY2))
                        continue;

                    if (nPk1_1 == nPk2_1 || nPk1_1 == nPk2_2 ||
                        nPk1_2 == nPk2_1 || nPk1_2 == nPk2_2)
                        continue;

                    // kuerzeste Verbindung
                    L2.p1.Set(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_1].m_dKoord.Y, 0.0);
                    L2.p2.Set(m_clPunkte[nPk2_2].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.Y, 0.0);

                    if (!aldenor.TG.CLgtcTG.intersect_ls_where(L1, L2, Pi, ref nInd)) continue;

                    dIZ.Set(Pi.X, Pi.Y, 0.0);

                    if (eHoeheMitteln == eZ_AS.HOEHE_MITTELN)
                        MittlereHoehe(dIZ, m_clPunkte[nPk1_1].m_dKoord, m_clPunkte[nPk1_2].m_dKoord, m_clPunkte[nPk2_1].m_dKoord, m_clPunkte[nPk2_2].m_dKoord);
                    else
                        InterpoliereHoehe(dIZ, m_clPunkte[nPk2_1].m_dKoord, m_clPunkte[nPk2_2].m_dKoord);

                    // Wertebereichskorrektur (runden)
                    RoundKoord(dIZ);

                    bInsert1 = false;
                    bInsert2 = false;

                    switch (nInd)
                    {
                        #region case 0 ------------------
                        case 0:
                            // Identifizieren der bereits im Punktfeld vorhandenen Stuetzstelle.
                            if (!m_clPunkte.PunktExistiert(dIZ, m_clApp.m_dPktFangRadius, out nInZ))
                            {
                                if (!m_clPunkte.AddNewPunkt(dIZ, null, out nInZ))
                                {
                                    ErrorMessage(34044, melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                                    return false;
                                }
                                m_bKOO_modified = true;
                            }
                            if (nInZ != nPk1_1 && nInZ != nPk1_2) bInsert1 = true;
                            if (nInZ != nPk2_1 && nInZ != nPk2_2) bInsert2 = true;
                            break;
                        #endregion case 0 ---------------

                        #region case 1 ------------------
                        case 1: // nPk2_1 liegt auf Gerade1
                            if (j > 0 || clDGMPolygon2.m_bGeschlossen) break;
                            dist = dIZ.Distance2D(m_clPunkte[nPk2_1].m_dKoord);
                            if (aldenor.TG.CLgtcTG.PARMLE(dist, m_clApp.m_dPktFangRadius))
                            {
                                bInsert1 = true;
                                nInZ = nPk2_1;
                            }
                            break;
                        #endregion case 1 ---------------

                        #region case 2 ------------------
                        case 2: // nPk2_2 liegt auf Gerade1
                            if (j < clDGMPolygon2.Count - 2 || clDGMPolygon2.m_bGeschlossen) break;
                            dist = dIZ.Distance2D(m_clPunkte[nPk2_2].m_dKoord);
                            if (aldenor.TG.CLgtcTG.PARMLE(dist, m_clApp.m_dPktFangRadius))
                            {
                                bInsert1 = true;
                                nInZ = nPk2_2;
                            }
                            break;
                        #endregion case 2 ---------------

                        #region case 3 ------------------
                        case 3: // nPk1_1 liegt auf Gerade2
                            if (i > 0 || clDGMPolygon1.m_bGeschlossen) break;
                            dist = dIZ.Distance2D(m_clPunkte[nPk1_1].m_dKoord);
                            if (aldenor.TG.CLgtcTG.PARMLE(dist, m_clApp.m_dPktFangRadius))
                            {
                                bInsert2 = true;
                                nInZ = nPk1_1;
                            }
                            break;
                        #endregion case 3 ---------------
                        #region case 6 ------------------
                        case 6: // nPk1_2 liegt auf Gerade2
                            if (i < clDGMPolygon1.Count - 2 || clDGMPolygon1.m_bGeschlossen) break;
                            dist = dIZ.Distance2D(m_clPunkte[nPk1_2].m_dKoord);
                            if (aldenor.TG.CLgtcTG.PARMLE(dist, m_clApp.m_dPktFangRadius))
                            {
                                bInsert2 = true;
                                nInZ = nPk1_2;
                            }
                            break;
                        #endregion case 6 ---------------
                    }
                    csAnf = m_clPunkte[nPk1_1].m_csPunktNr + "/" + m_clPunkte[nPk1_2].m_csPunktNr;
                    csEnd = m_clPunkte[nPk2_1].m_csPunktNr + "/" + m_clPunkte[nPk2_2].m_csPunktNr;

                    #region  bInsert1 -------------------
                    if (bInsert1)
                    {
                        try
                        {
                            clDGMPolygon1.InsertAfter(i, nInZ);
                        }
                        catch
                        {
                            ErrorMessage(34044, melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                            return false;
                        }

                        if (clDGMPolygon1.PolyType == E_melbeVik_Poly.BRUCHKANTE)
                            m_bBRK_modified = true;
                        else
                            m_bRND_modified = true;

                        csText = " <- ";
                        nPk1_2 = clDGMPolygon1[i + 1];
                        dMinX1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                        dMaxX1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                        dMinY1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                        dMaxY1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                        L1.p2.Set(m_clPunkte[nPk1_2].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.Y, 0.0);
                    }
                    #endregion   BInsert1
                    #region  bInsert2 -------------------
                    if (bInsert2)
                    {
                        try
                        {
                            clDGMPolygon2.InsertAfter(j, nInZ);
                        }
                        catch
                        {
                            ErrorMessage(34044, melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                            return false;
                        }

                        if (clDGMPolygon2.PolyType == E_melbeVik_Poly.BRUCHKANTE)
                            m_bBRK_modified = true;
                        else
                            m_bRND_modified = true;

                        csMLE = " -> ";
                    }
                    #endregion   bInsert2
                    #region  DebugInformation
                    if (bInsert1 | bInsert2)
                    {
                        csText = String.Format("{0,-12} {1,12:F2}, {2,12:F2}, {3,12:F2} ({4} {5} {6})", 
                            m_clPunkte[nInZ].m_csPunktNr,
                            m_clPunkte[nInZ].m_dKoord.X,
                            m_clPunkte[nInZ].m_dKoord.Y,
                            m_clPunkte[nInZ].m_dKoord.Z,
                            csAnf, csMLE, csEnd);
                        ErrorMessage(34060, melbeVikRes.IDS_DGMLIB_34060, DGM_ErrorLevel.DGM_WARNING, csText);
                    }
                    #endregion DebugInformation
                }
            }

            return true;
        }
        /// <summary>
        /// selbstinteressiertes Polygon anpassen
        /// </summary>
        /// <param name="clDGMPolygon"></param>
        /// <returns></returns>
        internal bool CheckBruchkanteSelbst(CL_melbeVik_POLYGON clDGMPolygon)
        {
            double dMinX1, dMaxX1, dMinY1, dMaxY1, dMinX2, dMaxX2, dMinY2, dMaxY2;
            int nPk1_1, nPk1_2, nPk2_1, nPk2_2, nInZ;
            LINE_2D L1 = new LINE_2D();
            LINE_2D L2 = new LINE_2D();
            Point3D Pi = new Point3D();
            Point3D dIZ = new Point3D();
            bool bInsert1, bInsert2;
            string csMLE = @"--";

            if (clDGMPolygon.Count < 4) return true;


            for (int i = 0; i < clDGMPolygon.Count - 3; i++)
            {
                // Gerade 1
                nPk1_1 = clDGMPolygon[i];   // Index des Anfangspunktes im Punkt-Array
                nPk1_2 = clDGMPolygon[i + 1]; // Index des Endpunktes im Punkt-Array

                L1.p1.Set(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_1].m_dKoord.Y, 0.0);
                L1.p2.Set(m_clPunkte[nPk1_2].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.Y, 0.0);

                #region Extremwerte Gerade 1
                // Extremwerte Gerade 1
                dMinX1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                dMaxX1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                dMinY1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                dMaxY1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                #endregion Extremwerte Gerade 1

                for (int j = i + 2; j < clDGMPolygon.Count - 1; j++)
                {
                    // Gerade 2
                    nPk2_1 = clDGMPolygon[j];     // Index des Anfangspunktes
                    nPk2_2 = clDGMPolygon[j + 1];   // Index des Endpunktes
                    L2.p1.Set(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_1].m_dKoord.Y, 0);
                    L2.p2.Set(m_clPunkte[nPk2_2].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.Y, 0);

                    // Extremwerte Gerade 2
                    dMinX2 = Math.Min(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.X);
                    dMaxX2 = Math.Max(m_clPunkte[nPk2_1].m_dKoord.X, m_clPunkte[nPk2_2].m_dKoord.X);
                    dMinY2 = Math.Min(m_clPunkte[nPk2_1].m_dKoord.Y, m_clPunkte[nPk2_2].m_dKoord.Y);
                    dMaxY2 = Math.Max(m_clPunkte[nPk2_1].m_dKoord.Y, m_clPunkte[nPk2_2].m_dKoord.Y);

                    if ((dMaxX1 < dMinX2) ||
                        (dMinX1 > dMaxX2) ||
                        (dMaxY1 < dMinY2) ||
                        (dMinY1 > dMaxY2))
                        continue;

                    if (nPk1_1 == nPk2_1 || nPk1_1 == nPk2_2 ||
                        nPk1_2 == nPk2_1 || nPk1_2 == nPk2_2)
                        continue;

                    // kuerzeste Verbindung
                    if (aldenor.TG.CLgtcTG.intersect_ls(L1, L2, Pi))
                    {
                        dIZ.Set(Pi.X, Pi.Y, 0.0);

                        MittlereHoehe(dIZ, m_clPunkte[nPk1_1].m_dKoord, m_clPunkte[nPk1_2].m_dKoord,
                             m_clPunkte[nPk2_1].m_dKoord, m_clPunkte[nPk2_2].m_dKoord);

                        // Wertebereichskorrektur (runden)
                        RoundKoord(dIZ);

                        if (!m_clPunkte.PunktExistiert(dIZ, m_clApp.m_dPktFangRadius, out nInZ))
                        {
                            if (!m_clPunkte.AddNewPunkt(dIZ, null, out nInZ)) return false;
                            m_bKOO_modified = true;
                        }

                        string csAnf = m_clPunkte[nPk1_1].m_csPunktNr + "/" + m_clPunkte[nPk1_2].m_csPunktNr;
                        string csEnd = m_clPunkte[nPk2_1].m_csPunktNr + "/" + m_clPunkte[nPk2_2].m_csPunktNr;

                        bInsert1 = false;
                        bInsert2 = false;

                        if (nInZ != nPk2_1 && nInZ != nPk2_2)
                        {
                            try
                            {
                                clDGMPolygon.InsertAfter(j, nInZ);
                            }
                            catch
                            {
                                ErrorMessage(34044, melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                                return false;
                            }

                            bInsert2 = true;
                            csMLE = " -> ";
                        }

                        if (nInZ != nPk1_1 && nInZ != nPk1_2)
                        {
                            try
                            {
                                clDGMPolygon.InsertAfter(i, nInZ);
                            }
                            catch
                            {
                                ErrorMessage(34044, melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR);
                                return false;
                            }

                            bInsert1 = true;
                            csMLE = " <- ";

                            j++;
                            nPk1_2 = clDGMPolygon[i + 1];
                            dMinX1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                            dMaxX1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.X);
                            dMinY1 = Math.Min(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                            dMaxY1 = Math.Max(m_clPunkte[nPk1_1].m_dKoord.Y, m_clPunkte[nPk1_2].m_dKoord.Y);
                            L1.p2.Set(m_clPunkte[nPk1_2].m_dKoord.X, m_clPunkte[nPk1_2].m_dKoord.Y, 0);
                        }

                        if (bInsert1 || bInsert2)
                        {
                            System.Globalization.CultureInfo format = new CultureInfo("en-US");
                            string csText2 = String.Format(format, "{0,-12} {1,12:F2}, {2,12:F2}, {3,12:F2} ({4} {5} {6})", m_clPunkte[nInZ].m_csPunktNr,
                                m_clPunkte[nInZ].m_dKoord.X,
                                m_clPunkte[nInZ].m_dKoord.Y,
                                m_clPunkte[nInZ].m_dKoord.Z,
                                csAnf, csMLE, csEnd);
                            ErrorMessage(34060, melbeVikRes.IDS_DGMLIB_34060, DGM_ErrorLevel.DGM_WARNING, csText2);

                            if (clDGMPolygon.PolyType == E_melbeVik_Poly.BRUCHKANTE)
                                m_bBRK_modified = true;
                            else
                                m_bRND_modified = true;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Find breaklines and border lines that intersect each other or itself and insert new points into break- or border lines. 
        /// </summary>
        /// <returns></returns>
        internal bool CheckBruchkanten()
        {
            if (m_clRand != null)
            {
                // pruefe Bruchkanten selbst
                if (!CheckBruchkanteSelbst(m_clRand)) return false;

                // pruefe Bruchkanten untereinander
                for (int i = 0; i < m_clBrks.Count; i++)
                {
                    if (!CheckZweiBruchkanten(m_clRand, m_clBrks[i], eZ_AS.HOEHE_MITTELN)) return false;
                }
            }

            if (m_clBrks.Count == 0) return true;

            // pruefe Bruchkanten selbst
            for (int i = 0; i < m_clBrks.Count; i++)
            {
                if (!CheckBruchkanteSelbst(m_clBrks[i])) return false;

                if (i == m_clBrks.Count - 1) continue;

                // pruefe Bruchkanten untereinander
                for (int j = i + 1; j < m_clBrks.Count; j++)
                {
                    if (!CheckZweiBruchkanten(m_clBrks[i], m_clBrks[j], eZ_AS.HOEHE_MITTELN)) return false;
                }
            }

            return true;
        }
        #endregion

        #region DatenKonsistenz 
        /// <summary>
        /// called in the functions PrepareData and PrepareDataVektor
        /// </summary>
        /// <returns></returns>
        public bool DatenKonsistenz()
        {
            if (!CheckPunkteOnBrk()) return false; //pruefe ob alle Bruchkantenpunkte auch im Punktearray enthalten sind
            if (!CheckBruchkanten()) return false; //pruefe Bruchkanten auf Schnitt ihrer Polylines und ggf. einsetzen eines Intersektpunktes
            if (m_bMit_Aussenrand)
            {
                if (!CheckPunkteToAussenrand(true)) return false; //pruefe ob Punkte im Punktarray auserhalb der Randflaeche liegen
            }
            PurgeAllDummyBrk();

            return true;
        }
        /// <summary>
        /// Check data consistency and optionally update the point, breakline and boundary data
        /// </summary>
        /// <param name="bSaveDataToFile"></param>
        /// <returns></returns>
        public bool PrepareData(bool bSaveDataToFile)
        {
            if (m_bMit_Datencheck && (m_bMit_Bruchkanten || m_bMit_Aussenrand || m_bMit_Innenrand))
            {
                if (!DatenKonsistenz())
                    return false;
            }

            if (bSaveDataToFile)
                UpdateKooBrkRnd();

            return true;
        }
        /// <summary>
        /// Check data consistency and update the point, breakline and boundary data
        /// </summary>
        /// <returns></returns>
        public bool PrepareData()
        {
            return PrepareData(true);
        }
        #endregion

        #region Initialisierung für Daten preparen
        /// MITPUNKTE_VEKTOR: When punktdata is given in an array we have to set all data points that shouldn't be taken into a calculation to false
        /// - This needs to be done in that function or shortly before
        #region ... Funktion wird in melbeVik_App.cs definiert
        /// <summary>
        /// Insert 'Breakline' and 'Polygon'.
        /// </summary>
        /// <returns></returns>
        /// <!--  FUNKTIONABLAEUFE
        ///    - Punktevektor muss als Array vorliegen, sonst ist diese Methode im T.A. nicht ausfuehrbar; d.h.
        ///      dann Dateiname 'ptsName' in eine Variable laden und an 'LadePunktvektor' uebergeben
        ///    - TA schreibt gueltige Punkte in Punktevektor, der hier im DGM als Arry gegeben wird
        ///      (Alle gueltigen Punktnr's werden in dem Kreis aufbereitet); die Attribute werden hier nicht im DGM
        ///      eingelesen, weil in PTS dreispaltig ('ptsName', ['PRESETS']) sein koennen; die Zuweisung muss in
        ///      in der ersten Instanz 'PRESETS' geprueft werden;
        ///   - DGM muss nur die Daten bereitstellen
        ///   - im DGM wird jeder Punkt in einem TIN-Netz eingetragen; durch Dreiecke wird flaechenhafte Bezihung
        ///     der Punkte zueinander erzeugt
        ///   - verwandte Dateien: -pts, -brk, -rnd
        /// -->
        public bool LoadDataVektor(List<aldenorPointAttr> liPunkte, List<string> liBrk, List<string> liRnd)
        {
            if (!PunktVektorLaden(liPunkte))
                return false;

            if (m_ErrorDatei != null)
                m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34001, m_clPunkte.Count);

            // identische Punkte pruefen
            bool bRes = CheckIdentPkt(m_clApp.m_dPktFangRadius);
            if (!bRes)
                return bRes;

            if (m_ErrorDatei != null)
                m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34002, m_clPunkte.m_lAnzPktIdent);

            // Bruchkanten und -RND laden; die boolischen Bruchkanten/-RND in Operator1D sind hier
            // in der Dll schon vorhanden
            if (m_bMit_Bruchkanten || m_bMit_Aussenrand)
            {
                if (m_bMit_Aussenrand)
                {
                    bRes = LadeRandPolygoneVektor(liRnd, true);
                    if (!bRes)
                        return bRes;
                }

                if (m_bMit_Bruchkanten)
                {
                    bRes = LadeBruchkantenVektor(liBrk, true);
                    if (!bRes)
                        return bRes;
                }
            }

            if (m_clPunkte.m_lAnzPktIdent > 0)
            {
                bRes = m_clPunkte.DelDoppeltePunkte();
                if (!bRes)
                    return bRes;
            }

            return true;
        }
        public bool PrepareDataVektor()
        {
            if (m_bMit_Datencheck && (m_bMit_Bruchkanten || m_bMit_Aussenrand || m_bMit_Innenrand))
            {
                if (!DatenKonsistenz())
                    return false;
            }
            return true;
        }
        #endregion
        #region ... Funktion wird in melbeVik_App.cs definiert
        /// <summary>
        /// Load and prepare data in an array.
        /// </summary>
        /// <returns></returns>
        /// <!--  FUNKTIONABLAEUFE
        ///    - Punktevektor muss als Array vorliegen, sonst ist diese Methode im T.A. nicht ausfuehrbar; d.h.
        ///      dann Dateiname 'ptsName' in eine Variable laden und an 'LadePunktvektor' uebergeben
        ///    - TA schreibt gueltige Punkte in Punktevektor, der hier im DGM als Arry gegeben wird
        ///      (Alle gueltigen Punktnr's werden in dem Kreis aufbereitet); Attribute nicht relevant wg. dreispaltig
        ///      ('ptsName', ['PRESETS']) -> Zuweisung in der ersten Instanz 'PRESETS' erfolgt
        ///   - DGM muss nur die Daten bereitstellen
        ///   - bereitgestellte DGM-Einzelinfo's: char*, Punktevektor, Punktanzahl, TRUE (geschlossen FALSE)
        ///     besitzen alle ein '&' bis auf die char*-Information
        /// -->
        public bool LoadAndPrepareDataVektor(List<Point3D> liPunkte,
                                     List<PolyLine3D> liBruckkanten,
                                     PolyLine3D clDgmRand,
                                     out string csErrorMessage)
        {
            // array are in netz-coordinates
            System.IO.StreamWriter clErrorDatei = m_ErrorDatei;    // geöffnetes Protokoll behalten
            Initialize();
            m_ErrorDatei = clErrorDatei;

            csErrorMessage = string.Empty;

            if (null != liPunkte)
            {
                if (!PunktVektorLaden(liPunkte))
                {
                    csErrorMessage = "Error loading points";
                    return false;
                }
            }

            if (null != liBruckkanten)
            {
                for (int i = 0; i < liBruckkanten.Count; i++)
                {
                    if (!PolygonLaden(liBruckkanten[i]))
                    {
                        csErrorMessage = String.Format("Error loading breakline no. {0}", i);
                        return false;
                    }
                }
            }

            if (null != clDgmRand)
            {
                if (!RandpolygonLaden(clDgmRand))
                {
                    csErrorMessage = "Error loading boundary line";
                    return false;
                }
            }

            if (!PrepareDataVektor())
            {
                csErrorMessage = "Error checking data";
                return false;
            }

            return true;
        }
        #endregion
        #region ... Funktion wird in melbeVik_App.cs definiert
        /// <summary>
        /// load and alle files
        /// </summary>
        /// <returns></returns>
        public bool LoadAndPrepareDataVektor(List<aldenorPointAttr> liPunkte, List<string> liBrk, List<string> liRnd)
        {
            if (!LoadDataVektor(liPunkte, liBrk, liRnd))
                return false;

            if (!PrepareDataVektor())
                return false;

            return true;
        }
        #endregion ... Ende Funktion wird in melbeVik_App.cs
        #endregion Ende Initialisierung für Daten preparen

        #region DGM-25-Methoden (neue Methoden in der dll)
        /// <summary>
        /// Set deltaHoehe for IOPRELIM, needs to be done ONCE
        /// </summary>
        public void SetDeltaHoehe_DG3()
        {
            if (!IsDG3 || !MitAttributen) return;

            CL_melbeVik_Punkt clPunkt = null;

            m_clPunkte.m_dZ_min = Double.MaxValue;
            m_clPunkte.m_dZ_max = Double.MinValue;

            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                clPunkt = m_clPunkte[i];

                if (!clPunkt.Beruecksichtigen) continue;

                // now set minmax HoeheDelta
                clPunkt.Koordinaten.Z = clPunkt.m_dAttribut - clPunkt.Koordinaten.Z;

                if (m_clPunkte.m_dZ_min > clPunkt.Koordinaten.Z) m_clPunkte.m_dZ_min = clPunkt.Koordinaten.Z;
                if (m_clPunkte.m_dZ_max < clPunkt.Koordinaten.Z) m_clPunkte.m_dZ_max = clPunkt.Koordinaten.Z;
            }
        }
        /// <summary>
        /// Reset deltaHoehe for IOPRELIM, needs to be done ONCE
        /// </summary>
        public void ResetDeltaHoehe_DG3()
        {
            SetDeltaHoehe_DG3();
        }
        #endregion DGM-25-Methoden (neue Methoden in der dll)

        #endregion   Ende member functions
    }
}
