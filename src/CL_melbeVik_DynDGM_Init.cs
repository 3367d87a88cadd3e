/*
 * Builds and updates a "dynamic" terrain model (DGM) on the partial class CL_melbeVik. It can work
 * from the triangulated points themselves (Using_DGM) or from a regular grid (Using_Grid2D).
 * DynDGM_Init resets the three parallel point lists m_vclDynDGM_Pkt_Li/Mi/Re and the grid, then
 * fills the grid from a .dg4x file or by interpolating every node on the current triangles.
 * DynDGM_ConvertDg4xToDg1 turns the grid back into points and triangles, choosing a diagonal for
 * each cell. The two private sequence searches walk the point lists after Init: the start search
 * sets m_nDynDGM_Start and status 1, and the end search relies on that start and sets
 * m_nDynDGM_End and status 2.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace aldenor.DGM
{
    using aldenor.GEO;

    /// <summary>
    ///    Klasse zur Berechnung dynamischer Geländemodelle
    /// </summary>
    public partial class CL_melbeVik
    {
        /// <summary>
        /// Fills m_dZinterpoliert of every track point with the height of this model minus the
        /// height of clNetz2 at the same position. If either model cannot interpolate a point, that
        /// point gets dNotInterpoliert instead. The method does not stop on such points, and it
        /// returns true whatever happens.
        /// </summary>
        public bool SchnittspurInterpolierenDelta(CL_melbeVik         clNetz2,
                                                  CL_aldenorProfilePoly clSpur,
                                                  double            dNotInterpoliert) // = SchnittspurBerechnen
        {
            int i;

            // Each model keeps its own triangle index, carried from one track point to the next.
            // InterpolPktHoehe gets it as a start hint, so the two models' triangle numbers never
            // mix.
            int nNr_Tri1 = -1;
            int nNr_Tri2 = -1;

            // A single scratch point is reused for every track point, so the interpolated heights
            // are written into clHelp and not into the track points' own coordinates.
            Point3D clHelp = new Point3D();

            // alle Punkt interpolieren
            for (i = 0; i < clSpur.Count; i++)
            {
                clHelp.Set(clSpur[i].m_clPoint);

                // Interpolates on this model first; on success the code reads the interpolated
                // height back from clHelp.Z.
                if (this.InterpolPktHoehe(clHelp, ref nNr_Tri1) == false)
                {
                    clSpur[i].m_dZinterpoliert = dNotInterpoliert;
                    continue;
                }
                clSpur[i].m_dZinterpoliert = clHelp.Z;

                // clHelp still holds the same X/Y, only its Z was overwritten by the first
                // interpolation, so the second model is queried at the identical position.
                if (clNetz2.InterpolPktHoehe(clHelp, ref nNr_Tri2) == false)
                {
                    clSpur[i].m_dZinterpoliert = dNotInterpoliert;
                    continue;
                }
                // The stored value becomes first height minus second height. For example, 105.2 in
                // this model and 103.7 in clNetz2 give 1.5.
                clSpur[i].m_dZinterpoliert -= clHelp.Z;
            }

            // The result does not report failed points; callers have to check for
            // dNotInterpoliert.
            return true;
        } // public bool SchnittspurInterpolierenDelta

        /// <summary>
        /// Returns false only when the file is missing. Otherwise it replaces the grid object with
        /// the deserialized one, runs Update_NaN on it and switches the model to grid mode.
        /// </summary>
        public bool Load_Dg4xFile()
        {
            if (!System.IO.File.Exists(FileName_Dg4x))
                return false;

            // Assigning the deserialized object drops whatever grid DynDGM_Init had prepared.
            m_dDynDGM_Grid = aldenorGridNetExtended.Deserialize(FileName_Dg4x);
            m_dDynDGM_Grid.Update_NaN();

            // Loading a grid file always forces grid mode, whatever algorithm was set before.
            m_eDynDGM_Algorithmus = eDynDGM_Algorithmus.Using_Grid2D;

            return true;
        }

        /// <summary>
        /// Writes the current grid to FileName_Dg4x and maps a false result from Serialize to
        /// ERR_WritingFile. The grid must already exist, e.g. created by DynDGM_Init or
        /// Load_Dg4xFile.
        /// </summary>
        public DGM_Result SaveGridExtendedToFile()
        {
            string sFileName = this.FileName_Dg4x;

            // Serialize reports failure by returning false, which is the only error case here.
            if (!m_dDynDGM_Grid.Serialize(sFileName))
                return DGM_Result.ERR_WritingFile;

            return DGM_Result.OK;
        } // SaveGridExtendedToFile(

        /// <summary>
        /// Virtuelle Ereignismethode zum Anzeigen von Punkten. Muss in abgeleiteten Klassen überschrieen werden.
        /// </summary>
        /// <param name="nStart">Umbring-Index  Punkt links bzw. reechts</param>
        /// <param name="nEnde">Umbring-Index Mitte</param>
        protected virtual void iDynDGM_DrawPointsOfActSequence(int nStart,
                                                               int nEnde)
        {

        } // iDynDGM_DrawPointsOfActSequence

        /// <summary>
        /// Empty virtual hook that takes another model as its argument; derived classes supply the
        /// drawing.
        /// </summary>
        protected virtual void iDynDGM_Draw(CL_melbeVik _clDGMNew)
        {

        } // iDynDGM_Draw(


        //--------------------

        /// <summary>
        /// Virtuelle Methode zur Darstellung des Dynamischen Geländemodells.
        /// </summary>
        /// <param name="bColored">Schalter ob die Dreiecke mit den Farben bezgl. der Höhen dargestellt werden</param>
        public virtual void DynDGM_Draw(bool bColored)
        {
            

        } // DynDGM_Draw




        /// <summary>
        /// Aufruf zur Ermittlung eines dynamischen Geländemodells
        /// </summary>
        /// <param name="bRedrawDGM">Gibt an, ob neugezeichnet werden soll</param>
        /// <param name="bColored">Schalter ob die Dreiecke mit den Farben bezgl. der Höhen dargestellt werden</param>
        /// <param name="bSaveAktHoehen">Gibt an, dass aktuell vorhandenen Geländehöhen als Attributierung gespeichert werden sollen</param>
        /// <param name="eVersion">Using_DGM = DGM-Originalpunkte    Using_Grid2D = Raster</param>
        /// <param name="dStep">je Rasterquadrat eines Rasters mit der Kantenlänge gleich dStep wird ein Repräsentantntenpunkt berechnet</param>
        /// <param name="clMidPoint">Kartesische Koordinaten: X = Rechtswert, Y = Hochwert</param>
        /// <param name="dStartWidth">Bereich in dem ein dynamisches Raster als dGrid-Workspace ermittelt wird</param>
        public DGM_Result DynDGM_Init(bool      bRedrawDGM,
                                      bool      bColored,
                                      bool      bSaveAktHoehen,
                                      eDynDGM_Algorithmus eVersion = eDynDGM_Algorithmus.Using_DGM,
                                      double    dStep = 0.25,
                                      Point3D   clMidPoint = null,
                                      double    dStartWidth = 30)
        {
            // The three lists are used in parallel (same index = one triple). Existing lists are
            // cleared rather than replaced, so outside references to them stay valid.
            if (m_vclDynDGM_Pkt_Li != null)
                m_vclDynDGM_Pkt_Li.Clear();
            else
                m_vclDynDGM_Pkt_Li = new List<Point3D>();

            if (m_vclDynDGM_Pkt_Mi != null)
                m_vclDynDGM_Pkt_Mi.Clear();
            else
                m_vclDynDGM_Pkt_Mi = new List<Point3D>();

            if (m_vclDynDGM_Pkt_Re != null)
                m_vclDynDGM_Pkt_Re.Clear();
            else
                m_vclDynDGM_Pkt_Re = new List<Point3D>();


            // An existing grid only gets its data reset; a new, empty grid is created only when
            // none exists yet.
            if (m_dDynDGM_Grid != null)
                m_dDynDGM_Grid.InitData();
            else
                m_dDynDGM_Grid = new aldenorGridNetExtended();
            

            // The chosen algorithm is stored before the switch so that later calls, e.g.
            // DynDGM_ConvertDg4xToDg1, can check it.
            m_eDynDGM_Algorithmus = eVersion;

            switch (m_eDynDGM_Algorithmus)
            {
                case eDynDGM_Algorithmus.Using_DGM:
                    // Original heights are copied only while IsDynDGM is still false, i.e. before
                    // the first successful Init. Later Inits keep the attributes from the first
                    // copy.
                    if (IsDynDGM == false) // erste Aufrufe im Konstruktor ?
                    {
                        if (bSaveAktHoehen == true)
                        {
                            // Each point's current Z is saved into its Attribut, so the heights
                            // before any dynamic change remain available.
                            this.MitAttributen = true;
                            for (int i = 0; i < this.Punkte.Count; i++)
                            {
                                this.Punkte[i].Attribut = this.Punkte[i].Koordinaten.Z;
                            }
                        }
                    }
                    break;

                case eDynDGM_Algorithmus.Using_Grid2D:
                    // In grid mode only the MitAttributen flag is set; no heights are copied into
                    // attributes here.
                    if (bSaveAktHoehen == true)
                        this.MitAttributen = true;

                    // When the .dg4x file exists, dStep, clMidPoint and dStartWidth are ignored
                    // and the saved grid is used. The return value of Load_Dg4xFile is not checked
                    // because the file's existence was just tested.
                    if (System.IO.File.Exists(this.FileName_Dg4x))
                    {
                        Load_Dg4xFile();
                    }
                    else
                    {
                        // Nodes that cannot be interpolated get the lowest Z of the point set as
                        // their null value.
                        m_dDynDGM_Grid.NullValue  = this.Punkte.m_dZ_min;

                        m_dDynDGM_Grid.Step_RX = dStep;
                        m_dDynDGM_Grid.Step_HY = dStep;
                        if (clMidPoint != null)
                        {
                            // The lower-left corner is snapped to a multiple of dStep by casting
                            // to long. Example: X = 1003.37, dStartWidth = 30, dStep = 0.25 gives
                            // 973.37 / 0.25 = 3893.48, then 3893, then 973.25.
                            double dZwRechtswert = (double)((long)((clMidPoint.X - dStartWidth) / dStep)) * dStep;
                            double dZwHochwert   = (double)((long)((clMidPoint.Y - dStartWidth) / dStep)) * dStep;

                            m_dDynDGM_Grid.Set_PointUL(dZwRechtswert , dZwHochwert               , 0.0);
                            // The upper-right corner lies 2 * dStartWidth beyond the snapped
                            // corner. In the example above that is 973.25 + 60 = 1033.25, so the
                            // window is 60 units wide around the midpoint.
                            m_dDynDGM_Grid.Set_PointOR(dZwRechtswert + dStartWidth * 2        , dZwHochwert + dStartWidth * 2, 0.0);
                        }
                        else
                        {
                            // Without a midpoint, the grid covers the full X/Y bounding box of all
                            // points.
                            m_dDynDGM_Grid.Set_PointUL(this.Punkte.m_dR_min   , this.Punkte.m_dH_min   , 0.0);
                            m_dDynDGM_Grid.Set_PointOR(this.Punkte.m_dR_max   , this.Punkte.m_dH_max   , 0.0);
                        }

                        // The corners and step must be set first, because the element counts and
                        // the ValueZ and Data arrays are derived from them here.
                        m_dDynDGM_Grid.ElementeErmitteln();
                        m_dDynDGM_Grid.Init_ValueZ();

                        m_dDynDGM_Grid.InitData();


                        // Triangle hint reused across all nodes. Neighbouring nodes in the inner j
                        // loop usually fall into the same or an adjacent triangle.
                        int nAktTri = -1;
                        Point3D clHelp = new Point3D();

                        for (int i = 0; i < m_dDynDGM_Grid.Count_RX; i++)
                        {
                            for (int j = 0; j < m_dDynDGM_Grid.Count_HY; j++)
                            {
                                // Writes the coordinates of node (i, j) into clHelp, which
                                // InterpolPktHoehe then fills with a height.
                                m_dDynDGM_Grid.PunktKoordinaten(clHelp, i, j);

                                // Both ValueZ and Data receive the same value, so each node starts
                                // with identical current and reference heights.
                                if (this.InterpolPktHoehe(clHelp, ref nAktTri) == true)
                                {
                                    m_dDynDGM_Grid.ValueZ[i][j].Value = clHelp.Z;
                                    m_dDynDGM_Grid.ValueZ[i][j].Defined = true;

                                    m_dDynDGM_Grid.Data[i][j].Value = clHelp.Z;
                                    m_dDynDGM_Grid.Data[i][j].Defined = true;
                                }
                                else
                                {
                                    // Nodes outside the triangulation are marked undefined and get
                                    // NullValue. DynDGM_ConvertDg4xToDg1 later skips these nodes.
                                    m_dDynDGM_Grid.ValueZ[i][j].Value = m_dDynDGM_Grid.NullValue;
                                    m_dDynDGM_Grid.ValueZ[i][j].Defined = false;

                                    m_dDynDGM_Grid.Data[i][j].Value = m_dDynDGM_Grid.NullValue;
                                    m_dDynDGM_Grid.Data[i][j].Defined = false;
                                }
                            }
                        }
                    } // else (File.Exists

                    break;
            }

            // Marks the model as dynamic and clears the sequence state. The value -1 means no
            // start or end has been found yet, which the sequence searches rely on.
            this.IsDynDGM = true;
            m_nDynDGM_Status = -1;
            m_nDynDGM_Start  = -1;
            m_nDynDGM_End    = -1;


            // den ersten Führungsgreaden ermitteln
            if (this.EbenenParameterBerechnen() == false)
                return DGM_Result.ERR_DynDGM_EbenenParameterBerechnen;


            // Drawing happens only after the plane parameters were computed successfully; an error
            // return skips it.
            if (bRedrawDGM == true)
                DynDGM_Draw(bColored);

            return DGM_Result.OK;
        } // DynDGM_Init


        /// <summary>
        /// Short form for the triangle-based mode. It keeps the current heights unchanged (no
        /// attribute copy) and uses the default step and window.
        /// </summary>
        public DGM_Result DynDGM_Init(bool bRedrawDGM,
                                      bool bColored)
        {
            DGM_Result aResult;

            aResult = DynDGM_Init(bRedrawDGM, bColored, false, eDynDGM_Algorithmus.Using_DGM);
            return aResult;
        }




        /// <summary>
        ///  Ermittelt ein zweites AKA dynamisches Geländemodell aus der dynamischen Matrix dg4x.m_dDynDGM_Grid
        /// </summary>
        public DGM_Result DynDGM_ConvertDg4xToDg1()
        {
            // Only a model initialised in grid mode has grid data to convert.
            if (this.m_eDynDGM_Algorithmus != eDynDGM_Algorithmus.Using_Grid2D)
                return DGM_Result.ERR_DynDGM_IsNotUsing_Grid2D;

            // The existing points and triangles are discarded and rebuilt completely from the
            // grid.
            this.Punkte.Clear();
            this.Dreiecke.Clear();

            // IndexMat is indexed [row j, column i], while the grid arrays use [i][j]. Each entry
            // holds the new point number for a defined node, or -1.
            int[,] IndexMat = new int[m_dDynDGM_Grid.Count_HY,
                                      m_dDynDGM_Grid.Count_RX];

            // zeilenweise
            int nAktNr = -1;
            for (int j = 0; j < m_dDynDGM_Grid.Count_HY; j++)
            {
                for (int i = 0; i < m_dDynDGM_Grid.Count_RX; i++)
                {
                    // Every entry is set to -1 first, so undefined nodes stay -1 after the
                    // continue.
                    IndexMat[j, i] = -1;

                    if (m_dDynDGM_Grid.Data[i][j].Defined == false)
                    {
                        continue; // This cell was not defined  .. IndexMat las -1
                    }

                    aldenor.GEO.Point3D aPoint = m_dDynDGM_Grid.PunktKoordinaten(i,j);
                    aPoint.Z = m_dDynDGM_Grid.Data[i][j].Value;

                    // Points are added row by row, so a node's point number grows with j first and
                    // then with i within the row.
                    this.Punkte.AddNewPunkt(aPoint, null, out nAktNr);

                    IndexMat[j, i] = nAktNr;
                }
            } // for j

            // Dreiecke einfügen
            int nI = 0, nIR = 0, nIMR = 0, nIM = 0;

            // Loops over cells. Cell (j, i) has corner 1 at (j, i), corner 2 at (j, i+1), corner 3
            // at (j+1, i) and corner 4 at (j+1, i+1), which is why the last row and column are
            // excluded.
            for (int j = 0; j < m_dDynDGM_Grid.Count_HY - 1; j++)
            {

                for (int i = 0; i < m_dDynDGM_Grid.Count_RX - 1; i++)
                {
                    // Cells whose corner 1 is undefined are skipped completely, including the
                    // diagonal split below.
                    if (IndexMat[j, i] == -1) // Knoten ole ist nicht definiert
                        continue;

                    // linkes Dreieck einfügen ..  ist nicht zu überprüfen, da x-Werte aufward
                    if (i > 0)
                    {
                        // When the left neighbour node (j, i-1) is undefined, the cell to the left
                        // was skipped. Its remaining triangle (j, i), (j+1, i), (j+1, i-1) is
                        // added here, if those three nodes are defined.
                        if ((IndexMat[j, i - 1] == -1) && 
                            (IndexMat[j + 1, i] >= 0))
                        {
                            if (IndexMat[j + 1, i - 1] >= 0)
                            {
                                AddDreieck(IndexMat[j + 0, i + 0],
                                           IndexMat[j + 1, i + 0],
                                           IndexMat[j + 1, i - 1]);
                            }
                        }
                    }

                    // Operation mit Splittung

                    nI  = IndexMat[j + 0, i + 0];
                    // nIR is corner 3 (above), nIMR corner 4 (above right) and nIM corner 2
                    // (right), matching the 1-2-3-4 labels in the triangle comments below.
                    nIR = IndexMat[j + 1, i + 0];
                    nIMR = IndexMat[j + 1, i + 1];
                    nIM  = IndexMat[j + 0, i + 1];

                    // With corner 2 missing, only triangle 1-4-3 can be formed, and only if both 4
                    // and 3 exist.
                    if (nIM == -1)
                    {
                        if (nIMR >= 0)
                        {
                            if (nIR >= 0)
                            {
                                AddDreieck(nI, nIMR, nIR);
                            }
                        }
                        continue;
                    } // Ecke 2-3
                    else if (nIR == -1)
                    {
                        // Corner 3 is missing (corner 2 exists), so triangle 1-2-4 is added if
                        // corner 4 exists.
                        if (nIMR >= 0)
                        {
                            AddDreieck(nI, nIM, nIMR);
                        }
                        continue;
                    } // Ecke 1-4
                    else if (nIMR == -1)
                    {
                        // Corners 2 and 3 exist and only corner 4 is missing, so the lower-left
                        // triangle 1-2-3 is used.
                        AddDreieck(nI, nIM, nIR);
                        continue;
                    }

                    // Bestimmung der günstigsten Trennungslinie
                    double dZ_1 = Punkte[nI].Koordinaten.Z;
                    // All four corners are defined from here on. bTrennungInnen = true cuts along
                    // diagonal 1-4 (triangles 1-2-4 and 4-3-1); false cuts along 2-3 (triangles
                    // 1-2-3 and 2-4-3).
                    double dZ_2 = Punkte[nIM].Koordinaten.Z;
                    double dZ_3 = Punkte[nIR].Koordinaten.Z;
                    double dZ_4 = Punkte[nIMR].Koordinaten.Z;

                    bool bTrennungInnen;
                    double dZHelp;

                    // alle Punkte liegen in einer horizontalen Ebene
                    if ((dZ_1 == dZ_2) &&
                        (dZ_2 == dZ_3) &&
                        (dZ_3 == dZ_4))
                    {
                        // A fully flat cell uses diagonal 1-4.
                        bTrennungInnen = true;
                    }
                    else if ((dZ_1 == dZ_3) && (dZ_1 == dZ_2)) // Ecke 2
                    {
                        // Corners 1, 2 and 3 have equal heights. The code counts how many defined
                        // neighbours to the left and below share that height, with bounds checks
                        // on i > 0 and j > 0.
                        int nNumGleich = 0;

                        if (i > 0)
                        {
                            if (IndexMat[j + 1, i - 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 1, i - 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 0, i - 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 0, i - 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (j > 0)
                            {
                                if (IndexMat[j - 1, i - 1] != -1)
                                {
                                    dZHelp = Punkte[IndexMat[j - 1, i - 1]].Koordinaten.Z;

                                    if (dZHelp == dZ_1)
                                    {
                                        nNumGleich++;
                                    }
                                }
                            }
                        } // if (i > 0)


                        if (j > 0)
                        {
                            if (IndexMat[j - 1, i] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j - 1, i]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j - 1, i + 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j - 1, i + 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }
                        } // if (j > 0)

                        // With two or more such neighbours, diagonal 2-3 is chosen, so 1-2-3
                        // becomes one flat triangle next to the flat area. Example: two matching
                        // neighbours give false; one gives true.
                        if (nNumGleich > 1)
                            bTrennungInnen = false;
                        else
                            bTrennungInnen = true;
                    }
                    else if ((dZ_3 == dZ_4) && (dZ_3 == dZ_2)) // Ecke 4
                    {
                        // Corners 2, 3 and 4 have equal heights. Neighbours above (j+2) and to the
                        // right (i+2) are counted, guarded so that these indices stay inside the
                        // grid.
                        int nNumGleich = 0;

                        if (j < m_dDynDGM_Grid.Count_HY - 2)
                        {
                            if (IndexMat[j + 2, i + 0] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 2, i + 0]].Koordinaten.Z;

                                if (dZHelp == dZ_3)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 2, i + 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 2, i + 1]].Koordinaten.Z;

                                if (dZHelp == dZ_3)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (i < m_dDynDGM_Grid.Count_RX - 2)
                            {
                                if (IndexMat[j + 2, i + 2] != -1)
                                {
                                    dZHelp = Punkte[IndexMat[j + 2, i + 2]].Koordinaten.Z;

                                    if (dZHelp == dZ_3)
                                    {
                                        nNumGleich++;
                                    }
                                }
                            }
                        } // if (j < Count_HY - 2)


                        if (i < m_dDynDGM_Grid.Count_RX - 2)
                        {
                            if (IndexMat[j + 1, i + 2] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 1, i + 2]].Koordinaten.Z;

                                if (dZHelp == dZ_3)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 0, i + 2] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 0, i + 2]].Koordinaten.Z;

                                if (dZHelp == dZ_3)
                                {
                                    nNumGleich++;
                                }
                            }
                        } // if (i < Count_RX - 2)

                        // Two or more matches choose diagonal 2-3, which keeps 2-4-3 as one flat
                        // triangle.
                        if (nNumGleich > 1)
                            bTrennungInnen = false;
                        else
                            bTrennungInnen = true;
                    }
                    else if ((dZ_1 == dZ_4) && (dZ_1 == dZ_2)) // linke nuntere Ecke
                    {
                        // Corners 1, 2 and 4 have equal heights. Neighbours below (j-1) and to the
                        // right (i+2) are counted.
                        int nNumGleich = 0;

                        if (j > 0)
                        {
                            if (IndexMat[j - 1, i + 0] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j - 1, i + 0]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j - 1, i + 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j - 1, i + 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (i < m_dDynDGM_Grid.Count_RX - 2)
                            {
                                if (IndexMat[j - 1, i + 2] != -1)
                                {
                                    dZHelp = Punkte[IndexMat[j - 1, i + 2]].Koordinaten.Z;

                                    if (dZHelp == dZ_1)
                                    {
                                        nNumGleich++;
                                    }
                                }
                            }
                        } // if (j > 0)


                        if (i < m_dDynDGM_Grid.Count_RX - 2)
                        {
                            if (IndexMat[j + 0, i + 2] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 0, i + 2]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 1, i + 2] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 1, i + 2]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }
                        } // if (i < Count_RX - 2)

                        // Here the mapping is reversed: two or more matches choose diagonal 1-4,
                        // so that 1-2-4 forms the flat triangle.
                        if (nNumGleich > 1)
                            bTrennungInnen = true;
                        else
                            bTrennungInnen = false;

                    }
                    else if ((dZ_3 == dZ_4) && (dZ_3 == dZ_1)) // rechte obere Ecke
                    {
                        // Corners 1, 3 and 4 have equal heights. Neighbours above (j+2) and to the
                        // left (i-1) are counted.
                        int nNumGleich = 0;

                        if (j < m_dDynDGM_Grid.Count_HY - 2)
                        {
                            if (IndexMat[j + 2, i + 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 2, i + 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 2, i + 0] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 2, i + 0]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (i > 0 )
                            {
                                if (IndexMat[j + 2, i - 1] != -1)
                                {
                                    dZHelp = Punkte[IndexMat[j + 2, i - 1]].Koordinaten.Z;

                                    if (dZHelp == dZ_1)
                                    {
                                        nNumGleich++;
                                    }
                                }
                            }
                        } // if
                        if (i > 0 )
                        {
                            if (IndexMat[j + 1, i - 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 1, i - 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }

                            if (IndexMat[j + 0, i - 1] != -1)
                            {
                                dZHelp = Punkte[IndexMat[j + 0, i - 1]].Koordinaten.Z;

                                if (dZHelp == dZ_1)
                                {
                                    nNumGleich++;
                                }
                            }
                        } // if (i > 0)

                        // Two or more matches choose diagonal 1-4, so that 4-3-1 forms the flat
                        // triangle.
                        if (nNumGleich > 1)
                            bTrennungInnen = true;
                        else
                            bTrennungInnen = false;
                    }
                    else if (dZ_1 == dZ_4)
                    {
                        // The ends of diagonal 1-4 are equal. If corners 2 and 3 lie on the same
                        // side of that height, the cell is cut along 2-3 instead. Example: Z1 = Z4
                        // = 10, Z2 = 8, Z3 = 9 gives false.
                        if (((dZ_3 < dZ_1) && (dZ_2 < dZ_1)) ||
                             ((dZ_3 > dZ_1) && (dZ_2 > dZ_1)) )
                            bTrennungInnen = false;
                        else
                            bTrennungInnen = true;
                    }
                    else if (dZ_2 == dZ_3)
                    {
                        // The ends of diagonal 2-3 are equal. If corners 1 and 4 are both higher
                        // or both lower, the cut runs along 1-4. Example: Z2 = Z3 = 5, Z1 = 7, Z4
                        // = 6 gives true.
                        if (((dZ_1 < dZ_2) && (dZ_4 < dZ_2)) ||
                            ((dZ_1 > dZ_2) && (dZ_4 > dZ_2)))
                            bTrennungInnen = true;
                        else
                            bTrennungInnen = false;
                    }
                    else
                    {
                        // Trennungslinie über die Abweichung der Streichrichtungen der Teildreiecke
                        Point3D[] Pkt = new Point3D[4];

                        // For the general case, the strike of each half-triangle is compared with
                        // the strike computed for all four corners together.
                        double dAzimutE = 0.0, dStreichRichtung = 0.0, dEinfall = 0.0;

                        double dAzimut_312 = 0.0, dStreich_312 = 0.0, dEinfall_312 = 0.0;
                        double dAzimut_342 = 0.0, dStreich_342 = 0.0, dEinfall_342 = 0.0;
                        double dAzimut_134 = 0.0, dStreich_134 = 0.0, dEinfall_134 = 0.0;
                        double dAzimut_124 = 0.0, dStreich_124 = 0.0, dEinfall_124 = 0.0;

                        double dDiff1 = 0.0, dDiff2 = 0.0;
                        double dDiffSumme_23, dDiffSumme_14;

                        // Pkt is ordered corner 1, 3, 2, 4; EinfallenStreichen gets all four
                        // points.
                        Pkt[0] = Punkte[IndexMat[j + 0, i + 0]].Koordinaten;
                        Pkt[1] = Punkte[IndexMat[j + 1, i + 0]].Koordinaten;
                        Pkt[2] = Punkte[IndexMat[j + 0, i + 1]].Koordinaten;
                        Pkt[3] = Punkte[IndexMat[j + 1, i + 1]].Koordinaten;

                        int nRet = aldenorGeo.EinfallenStreichen(Pkt, 4, ref dAzimutE, ref dStreichRichtung, ref dEinfall);

                        // A return value of 0 is treated as success. Any other value falls back to
                        // diagonal 1-4.
                        if (nRet == 0)
                        {
                            // Trennung 2 - 3
                            Punkte.Einfallen(IndexMat[j + 1, i + 0],    // linke obere Ecke
                                             IndexMat[j + 0, i + 0],    // linke untere Ecke
                                             IndexMat[j + 0, i + 1],    // rechte untere Ecke
                                             true,
                                             ref dAzimut_312,
                                             ref dStreich_312,
                                             ref dEinfall_312);

                            Punkte.Einfallen(IndexMat[j + 1, i + 0],    // linke obere Ecke
                                             IndexMat[j + 1, i + 1],    // rechte obere Ecke
                                             IndexMat[j + 0, i + 1],    // rechte untere Ecke
                                             true,
                                             ref dAzimut_342,
                                             ref dStreich_342,
                                             ref dEinfall_342);

                            // Sum of the two triangles' strike deviations for the 2-3 split.
                            // MinAbsDiffWinkel yields the absolute difference between two angles.
                            dDiff1 = aldenorGeo.MinAbsDiffWinkel(dStreichRichtung, dStreich_312);
                            dDiff2 = aldenorGeo.MinAbsDiffWinkel(dStreichRichtung, dStreich_342);
                            dDiffSumme_23 = dDiff1 + dDiff2;

                            // Trennung 1 - 4
                            Punkte.Einfallen(IndexMat[j + 0, i + 0],    // linke untere Ecke
                                             IndexMat[j + 1, i + 0],    // linke obere Ecke
                                             IndexMat[j + 1, i + 1],    // rechte obere Ecke
                                             true,
                                             ref dAzimut_134,
                                             ref dStreich_134,
                                             ref dEinfall_134);

                            Punkte.Einfallen(IndexMat[j + 0, i + 0],    // linke untere Ecke
                                             IndexMat[j + 0, i + 1],    // rechte untere Ecke
                                             IndexMat[j + 1, i + 1],    // rechte obere Ecke
                                             true,
                                             ref dAzimut_124,
                                             ref dStreich_124,
                                             ref dEinfall_124);

                            dDiff1 = aldenorGeo.MinAbsDiffWinkel(dStreichRichtung, dStreich_134);
                            dDiff2 = aldenorGeo.MinAbsDiffWinkel(dStreichRichtung, dStreich_124);
                            dDiffSumme_14 = dDiff1 + dDiff2;

                            // The split whose triangles deviate less from the overall strike wins.
                            // A tie selects diagonal 1-4.
                            if (dDiffSumme_23 < dDiffSumme_14)
                                bTrennungInnen = false;
                            else
                                bTrennungInnen = true;
                        }
                        else
                        {
                            bTrennungInnen = true;
                        }
                    }

                    // Both branches add the two triangles with corners listed in the same
                    // rotational order (1-2-4/4-3-1 or 1-2-3/2-4-3).
                    if (bTrennungInnen == true) // Trennung in der Diagonalen
                    {
                        AddDreieck(nI,  nIM, nIMR);   // 1 -2 -4
                        AddDreieck(nIMR, nIR, nI);    // 4-3-1 
                    }
                    else
                    {
                        // Diagonal 2-3: lower-left triangle 1-2-3 and upper-right triangle 2-4-3.
                        AddDreieck(nI, nIM, nIR);     // 1- 2 - 3 
                        AddDreieck(nIM, nIMR,nIR);    // 2- 4 - 3
                    }

                } // for i

            } // for j

            // After the mode check this always returns OK; the method does not report cells that
            // produced no triangles.
            return DGM_Result.OK;

        } // DynDGM_ConvertDg4xToDg1

        /// <summary>
        /// Looks for the first triple in which at least one of the three points gives true from
        /// PunktUnterhalbVomDGM. It stores the index just before that triple (or 0) in
        /// m_nDynDGM_Start and sets status 1.
        /// </summary>
        private bool DynDGM_FindStartOfSequence_UsingDGM_V2()
        {
            double  dHiLi; 
            double  dHiMi;
            double  dHiRe;
            bool    bLi, bMi, bRe;

            // The Li list's count is used for all three lists, which assumes they always have
            // equal length.
            int nTriangAlt = m_vclDynDGM_Pkt_Li.Count;
            int nTriangNeu = -1;

            Point3D clPunktLi = new Point3D();
            Point3D clPunktMi = new Point3D();
            Point3D clPunktRe = new Point3D();
            
            // Both indices are reset, so a failed search leaves no stale interval behind.
            m_nDynDGM_Start = -1; /* Index des letztgültigen DGM-Punktes */;
            m_nDynDGM_End   = -1; /* Index des ersten Punktes außerhalb des DGMs */;

            // Ermittlung des n-ten Tripels (Nr. n) für wleches der links und / oder rechts liegende Punkt nicht innerhalb des DGMs liegt
            for (int nAkt = 0; nAkt < nTriangAlt - 1; nAkt++)
            {
                bLi = PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Li[nAkt], out dHiLi);
                bMi = PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Mi[nAkt], out dHiMi);
                bRe = PunktUnterhalbVomDGM(m_vclDynDGM_Pkt_Re[nAkt], out dHiRe);

                // Triples where all three tests return false are passed over. The last triple is
                // never tested, because the loop stops at Count - 2.
                if ((!bLi) & (!bMi) & (!bRe)) // Punkte links und rechts sind innerhalb des DGMs
                    continue;

                // Es wurde der Anfangsindex des Bearbeitungsintervalls gefunden ... aber die Anfangshöhen im Intervall müssen auch richtig gestellt werden.
                if (nAkt == 0)
                {
                    // When the very first triple already hits, each of its points that returned
                    // false gets the height returned by the test in place of its own Z.
                    if (bLi == false)
                        m_vclDynDGM_Pkt_Li[nAkt].Z = dHiLi;

                    if (bMi == false)
                        m_vclDynDGM_Pkt_Mi[nAkt].Z = dHiMi;

                    if (bRe == false)
                        m_vclDynDGM_Pkt_Re[nAkt].Z = dHiRe;

                    m_nDynDGM_Start = nAkt + 0;
                } // nAkt = 0 Nr. des ersten Tripel
                else
                {
                    // Otherwise the preceding triple is re-interpolated on the current model and
                    // becomes the start. This way the interval begins one triple before the first
                    // hit.
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Li[nAkt - 1], ref nTriangNeu);
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Mi[nAkt - 1], ref nTriangNeu);
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Re[nAkt - 1], ref nTriangNeu);

                    // Example: a first hit at index 4 gives m_nDynDGM_Start = 3.
                    m_nDynDGM_Start = nAkt - 1;
                } // nAkt = 0

                break;
            } // for nAkt

            // With no hit, the oldest triple is removed from all three lists, as long as more than
            // two triples remain. The method then returns false and the status stays unchanged.
            if (m_nDynDGM_Start < 0)
            {
                if (m_vclDynDGM_Pkt_Li.Count > 2)
                {
                    // All three lists lose the same index, which keeps the triples aligned.
                    this.m_vclDynDGM_Pkt_Li.RemoveAt(0);
                    this.m_vclDynDGM_Pkt_Mi.RemoveAt(0);
                    this.m_vclDynDGM_Pkt_Re.RemoveAt(0);
                }

                return false;
            } // if  m_nDynDGM_Start < 0

            // Status 1 tells callers that a start exists and the end search may follow.
            m_nDynDGM_Status = 1;
            return true;
        }

        /// <summary>
        /// Starting after m_nDynDGM_Start, finds the first triple in which none of the points gives
        /// true from PunktUnterhalbVomOderAufDGM. It inserts an intersection point there, then
        /// trims both ends of the interval whose segment direction differs too much from the
        /// overall direction. Sets status 2 on success.
        /// </summary>
        private bool DynDGM_FindEndOfSequence_UsingDGM_V2(bool bDrawPoints)
        {
            double  dHiLi;
            double  dHiMi;
            double  dHiRe;
            bool    bLi, bMi, bRe;

            int nTriangNeu = -1;
            int nTriangAlt = m_vclDynDGM_Pkt_Li.Count;


            Point3D clPunktLi = new Point3D();
            Point3D clPunktMi = new Point3D();
            Point3D clPunktRe = new Point3D();

            // The end is reset each time; a failed search returns with m_nDynDGM_End = -1 and
            // m_dDynDGM_GlobalDirection = 0.
            m_nDynDGM_End = -1;

            // globalen Azimut bestimmen laut [m_nDynDGM_Start/dZentriwert  /nDynDGM_End]
            m_dDynDGM_GlobalDirection = 0.0;

            // Requires a valid start from the start search. With a start of -1, the scan would
            // begin at index 0.
            for (int nAkt = m_nDynDGM_Start + 1; nAkt < nTriangAlt; nAkt++)
            {
                bLi = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Li[nAkt], out dHiLi);
                bMi = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Mi[nAkt], out dHiMi);
                bRe = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Re[nAkt], out dHiRe);

                // Triples whose three points all return true stay inside the interval without
                // changes.
                if (bLi & bMi & bRe) // Punkte links und rechts unterhalb des DGMs
                    continue;

                // Es wurde der Endindex des Bearbeitungsintervalls gefunden ... aber die Endhöhen im Intervall müssen auch richtig gestellt werden.
                if ((!bLi) & (!bMi) & (!bRe))
                {
                    // The preceding triple is tested again, so the bools now describe points nAkt
                    // - 1, the last triple before the exit.
                    bLi = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Li[nAkt - 1], out dHiLi);
                    bMi = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Mi[nAkt - 1], out dHiMi);
                    bRe = PunktUnterhalbVomOderAufDGM(m_vclDynDGM_Pkt_Re[nAkt - 1], out dHiRe);

                    // A copy of triple nAkt is inserted at nAkt. The copy becomes the end point,
                    // and the original moves to nAkt + 1. Since the index counts as lists grow,
                    // later indices shift by one.
                    this.m_vclDynDGM_Pkt_Li.Insert(nAkt, new Point3D(m_vclDynDGM_Pkt_Li[nAkt]));
                    this.m_vclDynDGM_Pkt_Mi.Insert(nAkt, new Point3D(m_vclDynDGM_Pkt_Mi[nAkt]));
                    this.m_vclDynDGM_Pkt_Re.Insert(nAkt, new Point3D(m_vclDynDGM_Pkt_Re[nAkt]));

                    
                    Point3D clInters = new Point3D(); 

                    // For each side whose previous point returned true, the copy is moved to the
                    // intersection of the segment from the previous point. If no intersection is
                    // found, the copy keeps its original position.
                    if (bLi == true) // betrachteter Punkt liegt im DGM
                    {
                        if (Get_IntersectionPoint(m_vclDynDGM_Pkt_Li[nAkt - 1], m_vclDynDGM_Pkt_Li[nAkt],out clInters))
                            m_vclDynDGM_Pkt_Li[nAkt].Set(clInters);
                    }

                    if (bMi == true) // betrachteter Punkt liegt im DGM
                    {
                        if (Get_IntersectionPoint(m_vclDynDGM_Pkt_Mi[nAkt - 1], m_vclDynDGM_Pkt_Mi[nAkt], out clInters))
                            m_vclDynDGM_Pkt_Mi[nAkt].Set(clInters);
                    }

                    if (bRe == true) // betrachteter Punkt liegt im DGM
                    {
                        if (Get_IntersectionPoint(m_vclDynDGM_Pkt_Re[nAkt - 1], m_vclDynDGM_Pkt_Re[nAkt], out clInters))
                            m_vclDynDGM_Pkt_Re[nAkt].Set(clInters);
                    }

                    // The end is the inserted, possibly adjusted triple.
                    m_nDynDGM_End = nAkt;
                    break;
                } // Punkte links und rechts innerhalb des DGMs

                // Mixed triples continue the interval; only their points that returned false get a
                // new interpolated height from the model.
                if (bLi == false)
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Li[nAkt], ref nTriangNeu);

                if (bMi == false)
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Mi[nAkt], ref nTriangNeu);

                if (bRe == false)
                    InterpolPktHoehe(m_vclDynDGM_Pkt_Re[nAkt], ref nTriangNeu);

            } //for nAkt

            // Without an exit triple the interval stays open; start and status are left as they
            // were.
            if (m_nDynDGM_End < 0)
                return false;

            if (m_nDynDGM_End == m_nDynDGM_Start)
            {
                // Enfernen des gültiger Punkte
                this.m_vclDynDGM_Pkt_Li.RemoveRange(0, m_nDynDGM_Start + 1);
                this.m_vclDynDGM_Pkt_Mi.RemoveRange(0, m_nDynDGM_Start + 1);
                this.m_vclDynDGM_Pkt_Re.RemoveRange(0, m_nDynDGM_Start + 1);
                


                this.m_nDynDGM_Start = -1;
                this.m_nDynDGM_End = -1;
                this.m_nDynDGM_Status = -1;

                return false;
            } // m_nDynDGM_End == m_nDynDGM_Start

            // Visualisierung 
            if (bDrawPoints == true)
                iDynDGM_DrawPointsOfActSequence(this.m_nDynDGM_Start, this.m_nDynDGM_End);

            // The overall direction runs from the Mi point at the start to the Mi point at the
            // end, and it is used as the reference for the trimming below.
            m_dDynDGM_GlobalDirection = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);

            // letzte Punkte prüfen .. Filter !!!!!!!!!
            double dAzimut, dDiffAzi1, dDiffAzi2, dDiffAzi3;      

            // Trimming runs only when the interval holds at least three triples, i.e. at least two
            // segments.
            if (m_nDynDGM_End - m_nDynDGM_Start + 1 > 2) // mind. ein 1. Dreieck ist vorhanden
            {
                dAzimut   = m_vclDynDGM_Pkt_Li[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start + 1]);
                dDiffAzi1 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                dAzimut = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start + 1]);
                dDiffAzi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                dAzimut = m_vclDynDGM_Pkt_Re[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start + 1]);
                dDiffAzi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                // While the first segment of any of the three lists deviates by more than 100 from
                // the overall direction, the start moves forward by one.
                while ((dDiffAzi1 > 100) || (dDiffAzi2 > 100) || (dDiffAzi3 > 100))
                {
                    m_nDynDGM_Start++;

                    // Stops once only two triples are left, so at least one segment remains.
                    // Example: start 3, end 8 stops at start 7 at the latest.
                    if (m_nDynDGM_Start >= m_nDynDGM_End - 1)
                        break;

                    dAzimut = m_vclDynDGM_Pkt_Li[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_Start + 1]);
                    dDiffAzi1 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                    dAzimut = m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_Start + 1]);
                    dDiffAzi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                    dAzimut = m_vclDynDGM_Pkt_Re[m_nDynDGM_Start].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_Start + 1]);
                    dDiffAzi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);
                }
            }

            // Checked again because the start trimming may have shortened the interval.
            if (m_nDynDGM_End - m_nDynDGM_Start + 1 > 2) // mind. ein 1. Dreieck ist vorhanden
            {
                dAzimut = m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                dDiffAzi1 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                dAzimut = m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                dDiffAzi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                dAzimut = m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                dDiffAzi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                // Same rule at the far end: the end moves back while the last segment of any list
                // deviates by more than 100.
                while ((dDiffAzi1 > 100) || (dDiffAzi2 > 100) || (dDiffAzi3 > 100))
                {
                    m_nDynDGM_End--;

                    // The same lower limit of two triples applies, which keeps start < end.
                    if (m_nDynDGM_Start >= m_nDynDGM_End - 1)
                        break;

                    dAzimut = m_vclDynDGM_Pkt_Li[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Li[m_nDynDGM_End]);
                    dDiffAzi1 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                    dAzimut = m_vclDynDGM_Pkt_Mi[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Mi[m_nDynDGM_End]);
                    dDiffAzi2 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);

                    dAzimut = m_vclDynDGM_Pkt_Re[m_nDynDGM_End - 1].Richtungswinkel(m_vclDynDGM_Pkt_Re[m_nDynDGM_End]);
                    dDiffAzi3 = aldenorGeo.MinAbsDiffWinkel(m_dDynDGM_GlobalDirection, dAzimut);
                }
            }



            // Status 2 marks a complete interval m_nDynDGM_Start..m_nDynDGM_End that is ready for
            // further processing.
            m_nDynDGM_Status = 2;
            return true;
        } // DynDGM_FindEndOfSequence_UsingDGM_V2
    }
}
