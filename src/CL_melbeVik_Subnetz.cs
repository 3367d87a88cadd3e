/*
 * Copies a rectangular part of a triangulated point set into a new CL_melbeVik. Source points
 * inside the rectangle are added together with every corner of their triangles. aFeld maps a
 * source index to its subnet index, and aInvers maps it back. A second pass rebuilds the edges
 * between copied points and the triangles on them, creating each triangle object only once through
 * a dictionary. CreateSubNet makes the target object and fills it through iCreateSubNet.
 */
using aldenor.GEO;
using aldenor.TG;
using System;
using System.Linq;

namespace aldenor.DGM
{
    public partial class CL_melbeVik
    {
        /// <summary>
        /// The rectangle bounds are inclusive in X and Y, and Z is not compared. Example: with min
        /// (0,0) and max (100,50), a point at (100,50) is taken, while one at (100.1,50) is added
        /// only as a corner of a triangle at a taken point. Returns true when it completes.
        /// </summary>
        public bool iCreateSubNet(CL_melbeVik clSubNetDgm, Point3D clPktMin, Point3D clPktMax)
        {
            // aFeld maps a source index to a subnet index, with -1 for points not copied, and
            // aInvers maps a subnet index back to a source index. Both are sized to the source
            // point count.
            int[] aFeld = new int[m_clPunkte.Count];
            int[] aInvers = new int[m_clPunkte.Count];
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                aFeld[i] = -1;
                aInvers[i] = -1;
            }
            int lIndaPkt = 0;
            int lIndSubNetPkt;
            // Erst Lauf: Punkte kopieren
            while (lIndaPkt < m_clPunkte.Count)
            {
                CL_melbeVik_Punkt clSubNetPkt;
                CL_melbeVik_Punkt clPkt = m_clPunkte[lIndaPkt];

                // Bereichsuntersuchung.
                if (clPkt.Koordinaten.X < clPktMin.X || clPkt.Koordinaten.X > clPktMax.X ||
                    clPkt.Koordinaten.Y < clPktMin.Y || clPkt.Koordinaten.Y > clPktMax.Y)
                {
                    lIndaPkt++;
                    continue;
                }
                clSubNetPkt = AddPointToSubNet(clSubNetDgm, clPkt, lIndaPkt, aFeld);
                // AddPointToSubNet must already have written the new index into aFeld, because it
                // is read back at once to fill the inverse map.
                lIndSubNetPkt = aFeld[lIndaPkt];
                aInvers[lIndSubNetPkt] = lIndaPkt;

                // Nachbarpunkte: die Kanten liegen nur beim kleineren Punktindex, daher ueber die Dreiecke des Punktes
                for (int lIndaDreieck = 0; lIndaDreieck < m_clDreieck.Count; lIndaDreieck++)
                {
                    CL_melbeVik_TRIANG clAktDreieck = m_clDreieck[lIndaDreieck];
                    if (clAktDreieck.m_lIndPkt1 != lIndaPkt && clAktDreieck.m_lIndPkt2 != lIndaPkt && clAktDreieck.m_lIndPkt3 != lIndaPkt) continue;
                    foreach (int lIndaPkt2 in new int[] { clAktDreieck.m_lIndPkt1, clAktDreieck.m_lIndPkt2, clAktDreieck.m_lIndPkt3 })
                    {
                        // Corners already mapped, including the current point itself, are skipped.
                        if (aFeld[lIndaPkt2] >= 0) continue;
                        clSubNetPkt = AddPointToSubNet(clSubNetDgm, m_clPunkte[lIndaPkt2], lIndaPkt2, aFeld);
                        aInvers[aFeld[lIndaPkt2]] = lIndaPkt2;
                    }
                }  
                lIndaPkt++;
            } // while

            // Zweiter Lauf: Schliessende Kanten sichern (jedes Dreieck nur einmal, an allen seinen Kanten dasselbe)
            System.Collections.Generic.Dictionary<CL_melbeVik_TRIANG, CL_melbeVik_TRIANG> dicDreiecke = new System.Collections.Generic.Dictionary<CL_melbeVik_TRIANG, CL_melbeVik_TRIANG>();
            lIndSubNetPkt = 0;
            // Runs over subnet indices and reaches the source points through aInvers.
            while (lIndSubNetPkt < clSubNetDgm.m_clPunkte.Count)
            {
                try
                {
                    lIndaPkt = aInvers[lIndSubNetPkt];
                    CL_melbeVik_Punkt clPkt = m_clPunkte[lIndaPkt];
                    CL_melbeVik_Punkt clSubNetPkt;

                    for (int lIndaKante = 0; lIndaKante < clPkt.m_clKanten.Count; lIndaKante++)
                    {
                        try
                        {
                            CL_melbeVik_Kante clAktKante = clPkt.m_clKanten[lIndaKante];
                            // Edges to points not in the subnet are dropped.
                            int lIndSubNetPkt2 = aFeld[clAktKante.IndexPkt2];

                            if (lIndSubNetPkt2 < 0) continue;

                            clSubNetPkt = clSubNetDgm.m_clPunkte[lIndSubNetPkt];
                            // The new edge is stored at whichever of the two subnet points has the
                            // smaller index, with m_lIndPkt2 set to the larger one. Example: an
                            // edge between subnet points 7 and 3 goes to point 3 with m_lIndPkt2 =
                            // 7.
                            if (lIndSubNetPkt2 < lIndSubNetPkt)
                            {
                                clSubNetPkt = clSubNetDgm.m_clPunkte[lIndSubNetPkt2];
                                lIndSubNetPkt2 = lIndSubNetPkt;
                            }

                            CL_melbeVik_Kante clNewKante = new CL_melbeVik_Kante();
                            clNewKante.m_lIndPkt2 = lIndSubNetPkt2;
                            clNewKante.m_eBruchkante = clAktKante.m_eBruchkante;

                            if (clAktKante.m_clTriag1 != null)
                            {
                                int lIndTriag11 = aFeld[clAktKante.m_clTriag1.m_lIndPkt1];
                                int lIndTriag12 = aFeld[clAktKante.m_clTriag1.m_lIndPkt2];
                                int lIndTriag13 = aFeld[clAktKante.m_clTriag1.m_lIndPkt3];
                                CL_melbeVik_TRIANG clTriagSubNet;
                                // A triangle already created for an earlier edge is reused from
                                // dicDreiecke. A new one is made only when all three corners are
                                // in the subnet. If neither applies, clTriagSubNet is null after
                                // TryGetValue and this side of the edge gets no triangle.
                                if (!dicDreiecke.TryGetValue(clAktKante.m_clTriag1, out clTriagSubNet) &&
                                    lIndTriag11 >= 0 && lIndTriag12 >= 0 && lIndTriag13 >= 0)
                                {
                                    clTriagSubNet = new CL_melbeVik_TRIANG(
                                        lIndTriag11, lIndTriag12, lIndTriag13);
                                    clSubNetDgm.m_clDreieck.Add(clTriagSubNet);
                                    dicDreiecke.Add(clAktKante.m_clTriag1, clTriagSubNet);
                                }
                                clNewKante.m_clTriag1 = clTriagSubNet;
                            }
                            if (clAktKante.m_clTriag2 != null)
                            {
                                int lIndTriag21 = aFeld[clAktKante.m_clTriag2.m_lIndPkt1];
                                int lIndTriag22 = aFeld[clAktKante.m_clTriag2.m_lIndPkt2];
                                int lIndTriag23 = aFeld[clAktKante.m_clTriag2.m_lIndPkt3];
                                CL_melbeVik_TRIANG clTriagSubNet;
                                if (!dicDreiecke.TryGetValue(clAktKante.m_clTriag2, out clTriagSubNet) &&
                                    lIndTriag21 >= 0 && lIndTriag22 >= 0 && lIndTriag23 >= 0)
                                {
                                    clTriagSubNet = new CL_melbeVik_TRIANG(
                                        lIndTriag21, lIndTriag22, lIndTriag23);
                                    clSubNetDgm.m_clDreieck.Add(clTriagSubNet);
                                    dicDreiecke.Add(clAktKante.m_clTriag2, clTriagSubNet);
                                }
                                if (clTriagSubNet != null)
                                {
                                    // If the first side has no subnet triangle, the second moves
                                    // into m_clTriag1, so m_clTriag1 is set whenever the edge has
                                    // any triangle.
                                    if (clNewKante.m_clTriag1 == null) clNewKante.m_clTriag1 = clTriagSubNet;
                                    else clNewKante.m_clTriag2 = clTriagSubNet;
                                }
                            }
                            clNewKante.m_bTempIgnore = false;
                            // Edges without any triangle in the subnet are not stored.
                            if (clNewKante.m_clTriag1 != null) clSubNetPkt.Kanten.Add(clNewKante);
                        } // try
                        catch (Exception)
                        {
                        }
                    } // for
                } // try
                catch (Exception)
                {
                    // Exception weil Punktanzahl im melbeVik_Punkt-Objekt und tatsaechliche Punktanzahl nicht überein-
                    // stimmen (noch nicht bereinigt!)
                } // catch
                lIndSubNetPkt++;
            } // while

            return true;
        }

        /// <summary>
        /// Creates the subnet with this net's application object and user-break callback, and
        /// returns null if iCreateSubNet reports failure.
        /// </summary>
        public CL_melbeVik CreateSubNet(aldenor.GEO.Point3D clPktMin, aldenor.GEO.Point3D clPktMax)
        {
            CL_melbeVik clSubNetDgm = new CL_melbeVik(m_clApp, m_FktCheckUserBreak);
            if (!iCreateSubNet(clSubNetDgm, clPktMin, clPktMax)) return null;
            return clSubNetDgm;
        }
    }
}
