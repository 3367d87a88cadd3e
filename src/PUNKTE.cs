/*
 * Keeps the point set of a triangulated surface model and the edges and triangle links stored on
 * those points. Points live in one list whose order matters: ident points (points lying within the
 * capture radius of a kept point) are moved to the tail by CheckIdentPkt and counted in
 * m_lAnzPktIdent. DelDoppeltePunkte later drops that tail. Each edge is stored only once, in the
 * edge list of its lower-indexed point, with the higher index in m_lIndPkt2. UpdateKante,
 * SaveDreieckskanten and LoescheKante link each edge to at most two triangles. A lazily built
 * hashtable gives number-to-index lookup, a sortable index list ranks points by 2D distance, and
 * Einfallen derives strike and dip from three points.
 */
using aldenor.Matrix;
using aldenor.GEO;
using aldenor.TG;
using System;
using System.Collections; //IComparer
using System.Collections.Generic;

namespace aldenor.DGM
{

    /// <summary>
    /// Owns the point list, the derived bounds and the lookup tables; several methods shift point
    /// positions, so any stored index is only meaningful against the list order at the time it was
    /// taken.
    /// </summary>
    public class CL_melbeVik_Punkte
    {
        /// <summary>
        /// Maps each point number string to its list position. Null means not built yet; lookups
        /// rebuild it on demand. Nothing here refreshes it when points are added, removed or
        /// reordered, so call PurgeSortPktNr or SortPktNr after such changes.
        /// </summary>
        private Hashtable m_htPktNr;
        public List<CL_melbeVik_Punkt> m_alPunkte = new List<CL_melbeVik_Punkt>();
        /// <summary>
        /// Number of ident points sitting at the tail of m_alPunkte; CheckIdentPkt expects it to be
        /// correct on entry and DelDoppeltePunkte removes exactly this many trailing points.
        /// </summary>
        public int m_lAnzPktIdent;
        public int m_lLastPktNr;

        /// <summary>
        /// Minimum X and Y, filled only by MinPkt; DefineMinMax and Clear reset them to zero
        /// without recomputing them.
        /// </summary>
        public double m_dXmin; //-WerteVorbelegung
        public double m_dYmin;
        /// <summary>
        /// Bounding range of X (R), Y (H) and Z over all points, ident points included; AddNewPunkt
        /// widens it per point and DefineMinMax rebuilds it.
        /// </summary>
        public double m_dR_min;
        public double m_dR_max;
        public double m_dH_min;
        public double m_dH_max;
        public double m_dZ_min;
        public double m_dZ_max;

        /// <summary>
        /// Holds CL_PktSortIdx entries (point index plus 2D distance) filled by the
        /// SortIdxDistance2D overloads and read by rank through IndexDistSorted.
        /// </summary>
        private System.Collections.ArrayList m_alSortIdx = new System.Collections.ArrayList();

        /*Konstruktor*/
        public CL_melbeVik_Punkte()
        {
            m_htPktNr=null;
            m_lAnzPktIdent= 0;
            m_lLastPktNr = 0;

            m_dXmin = 0;
            m_dYmin = 0;
            m_dR_min = 0;
            m_dR_max = 0;
            m_dH_min = 0;
            m_dH_max = 0;
            m_dZ_min = 0;
            m_dZ_max = 0;
        }

        /// <summary>
        /// Returns the collection to its just-constructed state; the number table is dropped rather
        /// than emptied so the next lookup rebuilds it.
        /// </summary>
        public void Clear()
        {
            m_alPunkte.Clear();
            m_alSortIdx.Clear();
            m_htPktNr=null;
            m_lAnzPktIdent = 0;
            m_lLastPktNr = 0;

            m_dXmin = 0;
            m_dYmin = 0;
            m_dR_min = 0;
            m_dR_max = 0;
            m_dH_min = 0;
            m_dH_max = 0;
            m_dZ_min = 0;
            m_dZ_max = 0;
        }

        /// <summary>
        /// Copies the points with their FlatClone and each sort entry with Clone. The number table
        /// is rebuilt from the copied points only if the source had one, and that rebuild leaves it
        /// null again when numbers repeat. Counters and bounds are copied as plain values.
        /// </summary>
        public CL_melbeVik_Punkte FlatClone()
        {
            CL_melbeVik_Punkte clNewCollection = new CL_melbeVik_Punkte();

            //Liste mit Punkten
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                clNewCollection.m_alPunkte.Add(m_alPunkte[i].FlatClone());
            }

            //Sortierung simpel
            for (int i = 0; i < m_alSortIdx.Count; i++)
            {
                clNewCollection.m_alSortIdx.Add(
                    ((CL_PktSortIdx)m_alSortIdx[i]).Clone()
                    );
            }

            //Punktliste
            if (m_htPktNr != null) clNewCollection.SortPktNr();

            //Zahlenwerte
            clNewCollection.m_lAnzPktIdent = m_lAnzPktIdent;
            clNewCollection.m_lLastPktNr = m_lLastPktNr;
            clNewCollection.m_dXmin = m_dXmin;
            clNewCollection.m_dYmin = m_dYmin;

            clNewCollection.m_dR_min = m_dR_min;
            clNewCollection.m_dR_max = m_dR_max;
            clNewCollection.m_dH_min = m_dH_min;
            clNewCollection.m_dH_max = m_dH_max;
            clNewCollection.m_dZ_min = m_dZ_min;
            clNewCollection.m_dZ_max = m_dZ_max;

            return clNewCollection;
        }

        /// <summary>
        /// Same copy as FlatClone, except that each point is cloned with both triangle collections
        /// passed along, so the point's own Clone can relate old triangles to new ones.
        /// </summary>
        public CL_melbeVik_Punkte Clone(CL_melbeVik_TRIANGS clOldCollection, CL_melbeVik_TRIANGS clNewCollection)
        {
            CL_melbeVik_Punkte clNewPunkte = new CL_melbeVik_Punkte();

            //Liste mit Punkten
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                clNewPunkte.m_alPunkte.Add(m_alPunkte[i].Clone(clOldCollection, clNewCollection));
            }

            
            //Sortierung simpel
            for (int i = 0; i < m_alSortIdx.Count; i++)
            {
                clNewPunkte.m_alSortIdx.Add( 
                    ((CL_PktSortIdx)m_alSortIdx[i]).Clone()
                    );
            }

            //Punktliste
            if (m_htPktNr != null) clNewPunkte.SortPktNr();

            //Zahlenwerte
            clNewPunkte.m_lAnzPktIdent = m_lAnzPktIdent;
            clNewPunkte.m_lLastPktNr = m_lLastPktNr;
            clNewPunkte.m_dXmin = m_dXmin;
            clNewPunkte.m_dYmin = m_dYmin;

            clNewPunkte.m_dR_min = m_dR_min;
            clNewPunkte.m_dR_max = m_dR_max;
            clNewPunkte.m_dH_min = m_dH_min;
            clNewPunkte.m_dH_max = m_dH_max;
            clNewPunkte.m_dZ_min = m_dZ_min;
            clNewPunkte.m_dZ_max = m_dZ_max;

            return clNewPunkte;
        }

        /*Indexer*/
        public CL_melbeVik_Punkt this[int nIndex]
        {
            // Any failure of the list access, typically an index outside 0..Count-1, is rethrown
            // as a plain Exception carrying the index and the count, e.g. "get 7/5".
            get
            {
                try {
                    return m_alPunkte[nIndex];
                }
                catch {
                    throw new Exception(
                        String.Format("melbeVik: Points out of range (get {0}/{1})",
                        nIndex, m_alPunkte.Count )
                        );
                }
            }
            set
            {
                try {
                    m_alPunkte[nIndex] = value;
                }
                catch {
                    throw new Exception(
                        String.Format("melbeVik: Points out of range (set {0}/{1})",
                        nIndex, m_alPunkte.Count)
                        );
                }
            }
        }

        /*Indexer*/
        public CL_melbeVik_Punkt this[String csPunktNr]
        {
            // Returns the point stored under that number even when it is an ident point; unlike
            // IndexNrSorted it does not follow m_lIndexIdent. Returns null when the number is
            // unknown or when the table cannot be built because numbers repeat.
            get {
                if (m_htPktNr == null)
                {
                    if (!SortPktNr()) return null;
                }

                if (m_htPktNr.Contains(csPunktNr))
                    return this[(int)m_htPktNr[csPunktNr]];
                else 
                    return null;
            }
        }


        /// <summary>
        /// Builds a new Point3D from each point's Koordinaten, in list order, ident points
        /// included.
        /// </summary>
        internal Point3D[] ToArray()
        {
            Point3D[] P = new Point3D[Count];

            for ( int i = 0; i < Count; i++) 
                P[i] = new Point3D(this[i].Koordinaten);

            return P;
        }

        /// <summary>
        /// Returns X, Y and Z of the point at nIndex as a three-element array; an invalid index
        /// raises the indexer's exception.
        /// </summary>
        internal double[] ToVector(int nIndex)
        {
            CL_melbeVik_Punkt P = this[nIndex];

            double[] vPoint = new double[3] { P.m_dKoord.X, P.m_dKoord.Y, P.m_dKoord.Z };

            return vPoint;
        }


        /// <summary>
        ///  Fast lookup of the struct index in the list that has exactly the same PunktNr
        /// (or that has been marked as Ident of)
        /// </summary>
        /// <param name="csPuntNr"></param>
        /// <param name="nModus">
        /// 1 = csPuntNr is an Ident Point.
        /// 2 = This Ident Point is not indexed.
        /// </param>
        /// <returns></returns>
        internal int SeqIndex(String csPuntNr, out int nModus)
        {
            // Linear scan by point number, independent of the hashtable. For a kept point it
            // returns its own index with nModus 0. For an ident point with m_lIndexIdent >= 0 it
            // returns the kept point's index with nModus 1. For an ident point without a target it
            // returns its own index with nModus 2. It returns -1 when the number is absent.
            nModus = 0;
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                if (this[i].m_csPunktNr.Equals(csPuntNr))
                {
                    if (this[i].m_bBeruecksichtigen)  return i;

                    if (this[i].m_lIndexIdent >= 0)
                    {
                        nModus = 1;
                        return (int)this[i].m_lIndexIdent;
                    }
                    else
                    {
                        nModus = 2;
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Lookup sorted by PunktNr
        /// </summary>
        /// <param name="csPuntNr"></param>
        /// <param name="bIsIdentOf"></param>
        /// <returns></returns>
        public int IndexNrSorted(String csPuntNr, out bool bIsIdentOf)
        {
            // Hashtable variant of SeqIndex: a number owned by an ident point yields its
            // m_lIndexIdent with bIsIdentOf set; -1 when the number is absent or the table cannot
            // be built because of repeated numbers.
            bIsIdentOf = false;

            if (m_htPktNr == null)
            {
                if ( !SortPktNr() ) return -1;
            }

            if (m_htPktNr.ContainsKey(csPuntNr)) 
            { 
                int ind = (int)m_htPktNr[csPuntNr];

                if (this[ind].m_bBeruecksichtigen) return ind;
                else
                {
                    bIsIdentOf = true;
                    return this[ind].m_lIndexIdent;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// Translates a rank in the last distance sort into a point index; rank 0 is the closest
        /// point, or the first pinned point after the three-argument overload.
        /// </summary>
        internal int IndexDistSorted(int nIndex)
        {
            return ((CL_PktSortIdx)m_alSortIdx[nIndex]).m_nPktIndex;
        }

        public int Count
        {
            get { return m_alPunkte.Count; }
        }

        public bool Attributiert
        {
            // True when at least one point carries a nonzero m_dAttribut; an empty collection
            // yields false.
            get { return m_alPunkte.Exists(P => P.m_dAttribut != 0); }
        }

        /// <summary>
        /// Exposes the list's struct enumerator so foreach works directly on the collection.
        /// </summary>
        public List<CL_melbeVik_Punkt>.Enumerator GetEnumerator()
        {
            return m_alPunkte.GetEnumerator();
        }

        /// <summary>
        /// Scans every point, ident points included; an empty list yields 0/0.
        /// </summary>
        internal void MinPkt()
        {
           
            if (m_alPunkte.Count == 0)
            {
                m_dXmin = 0.0;
                m_dYmin = 0.0;
            }
            else
            {
                m_dXmin = this[0].m_dKoord.X;
                m_dYmin = this[0].m_dKoord.Y;

                for (int i = 1; i < m_alPunkte.Count; i++)
                {
                    m_dXmin = Math.Min(this[i].m_dKoord.X, m_dXmin);
                    m_dYmin = Math.Min(this[i].m_dKoord.Y, m_dYmin);
                }
            }
        }

        /// <summary>
        /// Averages only points whose Beruecksichtigen is set. With one such point the sum already
        /// equals that point; with none the freshly constructed Point3D is returned unchanged.
        /// </summary>
        public Point3D MidPoint()
        {
            Point3D PM = new Point3D();
            int anzPkt = 0;

            foreach(CL_melbeVik_Punkt P in m_alPunkte)
            {
                if (P.Beruecksichtigen)
                {
                    PM.Add(P.m_dKoord);
                    ++anzPkt;
                }
            }

            if (anzPkt>1) PM.Divide(anzPkt);
            return PM;
        }

        /// <summary>
        /// Removes all edges from all points; triangle links held by those edges go with them.
        /// </summary>
        internal void ClearAlleKantenDefs()
        {
            for (int i = 0; i < m_alPunkte.Count; i++)
                (this[i].m_clKanten).Clear();
        }

        public void ClearIgnoreFlag()
        {
            for (int i = 0; i < m_alPunkte.Count; i++)
                this[i].m_bTempIgnore = false;
        }

        /// <summary>
        /// Resets the temporary ignore flag on every edge, the counterpart of BoxTestKanten2D.
        /// </summary>
        public void ClearIgnoreFlagKanten()
        {
            for (int i = 0; i < m_alPunkte.Count; i++)
                this[i].m_clKanten.ClearIgnoreFlag();
        }

        /// <summary>
        /// Rebuilds the X/Y/Z ranges from scratch; with no points they stay zero, with one point
        /// min equals max.
        /// </summary>
        public void DefineMinMax()
        {
            m_dXmin = 0.0;
            m_dYmin = 0.0;

            m_dR_min = 0.0;
            m_dR_max = 0.0;
            m_dH_min = 0.0;
            m_dH_max = 0.0;
            m_dZ_min = 0.0;
            m_dZ_max = 0.0;

            if (m_alPunkte.Count == 0) return;

            m_dR_min = m_alPunkte[0].Koordinaten.X;
            m_dR_max = m_alPunkte[0].Koordinaten.X;

            m_dH_min = m_alPunkte[0].Koordinaten.Y;
            m_dH_max = m_alPunkte[0].Koordinaten.Y;

            m_dZ_min = m_alPunkte[0].Koordinaten.Z;
            m_dZ_max = m_alPunkte[0].Koordinaten.Z;

            if (m_alPunkte.Count == 1) return;

            for (int i = 1; i < m_alPunkte.Count; i++)
            {
                m_dR_min = Math.Min(m_alPunkte[i].Koordinaten.X, m_dR_min);
                m_dR_max = Math.Max(m_alPunkte[i].Koordinaten.X, m_dR_max);

                m_dH_min = Math.Min(m_alPunkte[i].Koordinaten.Y, m_dH_min);
                m_dH_max = Math.Max(m_alPunkte[i].Koordinaten.Y, m_dH_max);

                m_dZ_min = Math.Min(m_alPunkte[i].Koordinaten.Z, m_dZ_min);
                m_dZ_max = Math.Max(m_alPunkte[i].Koordinaten.Z, m_dZ_max);
            }
        }

        /// <summary>
        /// Flags an edge as temporarily ignored only when both ends lie on the same outer side of
        /// the box. Example with box 0..10: an edge from (-5,2) to (-1,8) is flagged because both X
        /// &lt; 0, while an edge from (-5,2) to (15,2) is kept because it crosses the box. Edges
        /// passing diagonally outside a corner are also kept.
        /// </summary>
        public void BoxTestKanten2D(Point3D clPktMin, Point3D clPktMax)
        {
            Point3D clPkt1 = null;
            Point3D clPkt2 = null;

            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                clPkt1 = this[i].m_dKoord;

                for (int j = 0; j < this[i].m_clKanten.Count; j++)
                {
                    clPkt2 = this[this[i].m_clKanten[j].m_lIndPkt2].Koordinaten;

                    // Each edge is evaluated once, from its lower point, and the flag is always
                    // overwritten, so an earlier flag does not persist.
                    if ( (clPkt1.X < clPktMin.X && clPkt2.X < clPktMin.X)
                        || (clPkt1.X > clPktMax.X && clPkt2.X > clPktMax.X)
                        || (clPkt1.Y < clPktMin.Y && clPkt2.Y < clPktMin.Y)
                        || (clPkt1.Y > clPktMax.Y && clPkt2.Y > clPktMax.Y)
                        ) 
                        this[i].m_clKanten[j].m_bTempIgnore = true;
                    else
                        this[i].m_clKanten[j].m_bTempIgnore = false;
                }
            }
        }

        /*Add-Methode*/

        internal void Add(CL_melbeVik_Punkt clNewPkt)
        {
            m_alPunkte.Add(clNewPkt);
        }

        /// <summary>
        /// Appends a new kept point and returns its position in lIndex; the result is always true.
        /// An empty or null number gets the next "#n". A given "#n" or "P_n" (P_ in any case)
        /// raises m_lLastPktNr. Example: after adding "P_7" to a fresh collection, a point without
        /// a number becomes "#8". Repeated numbers are accepted here and only show up when the
        /// number table is built.
        /// </summary>
        public bool AddNewPunkt( Point3D Punkt, String csPunktNr, out int lIndex)
        {
            lIndex = -1;
            
            CL_melbeVik_Punkt PktNew = new CL_melbeVik_Punkt();
            PktNew.m_bBeruecksichtigen = true;
            PktNew.m_dKoord.Set(Punkt);

            if (String.IsNullOrEmpty(csPunktNr))
            {
                ++m_lLastPktNr;
                PktNew.m_csPunktNr = "#" + m_lLastPktNr.ToString();
            }
            else
            {
                PktNew.m_csPunktNr = csPunktNr;

                int lPktNr = 0;
                // A bare "#" or "P_" leaves an empty or non-numeric suffix, TryParse fails and the
                // counter stays unchanged.
                if ( csPunktNr[0] == '#')
                {
                    if (int.TryParse(PktNew.m_csPunktNr.Substring(1), out lPktNr))
                        m_lLastPktNr = Math.Max(m_lLastPktNr, lPktNr);
                }

                if (csPunktNr.StartsWith("P_", StringComparison.OrdinalIgnoreCase))
                {
                    if (int.TryParse(PktNew.m_csPunktNr.Substring(2), out lPktNr))
                        m_lLastPktNr = Math.Max(m_lLastPktNr, lPktNr);
                }

            }

            lIndex = m_alPunkte.Count;
            Add(PktNew);

            // The first point initialises the ranges so the zero defaults from the constructor do
            // not take part in Min/Max.
            if (m_alPunkte.Count == 1)
            {
                m_dR_min = Punkt.X;
                m_dR_max = Punkt.X;
                m_dH_min = Punkt.Y;
                m_dH_max = Punkt.Y;
                m_dZ_min = Punkt.Z;
                m_dZ_max = Punkt.Z;
            }
            else
            {
                m_dR_min = Math.Min(Punkt.X, m_dR_min);
                m_dR_max = Math.Max(Punkt.X, m_dR_max);
                m_dH_min = Math.Min(Punkt.Y, m_dH_min);
                m_dH_max = Math.Max(Punkt.Y, m_dH_max);
                m_dZ_min = Math.Min(Punkt.Z, m_dZ_min);
                m_dZ_max = Math.Max(Punkt.Z, m_dZ_max);
            }

            return true;
        }

        /// <summary>
        /// Same as the overload above, then records which point this one is an ident of; the value
        /// is stored as given, without checks.
        /// </summary>
        public bool AddNewPunkt(Point3D Punkt, String csPunktNr, int lIndexIdent, out int lIndex)
        {
            bool bErrResult = AddNewPunkt(Punkt, csPunktNr, out lIndex);
            if (bErrResult) m_alPunkte[lIndex].m_lIndexIdent = lIndexIdent;
            return bErrResult;
        }

        /*Insert-Methode*/

        internal void Insert(int lIndex, CL_melbeVik_Punkt clNewPkt)
        {
            m_alPunkte.Insert(lIndex ,clNewPkt);
        }

        /*Entfernung-Methode*/

        internal void RemoveAt(int nIndex)
        {
            // Out-of-range indices are ignored silently instead of throwing.
            if (nIndex >= 0 && nIndex < Count)
            {
                m_alPunkte.RemoveAt(nIndex); ;
            }
        }

        /*Find-Methoden*/
        public bool PunktExistiert(Point3D Punkt, double dFangRadius, out int lIndex)
        {
            // Returns the first kept point whose 2D distance to Punkt passes CLgtcTG.PARMLE
            // against dFangRadius. This is list order, not nearest distance.
            lIndex = -1;

            if (m_alPunkte.Count < 1)
                return false;

            double dAbst;
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                if (this[i].m_bBeruecksichtigen)  //Dies wegen der Ident-Punkte
                {
                    dAbst =  Punkt.Distance2D(this[i].m_dKoord);
                    
                    if ( CLgtcTG.PARMLE(dAbst, dFangRadius) )
                    {
                        lIndex = i;
                        return true;
                    }
                }
            }

            return false;
        }


        /**/
        internal void ClearSortIdx()
        {
            m_alSortIdx.Clear();
        }

        /// <summary>
        /// Ranks every point, ident points included, by 2D distance to PktRef with
        /// CL_melbeVik_PunktIndex_Comparer; any previous ranking is discarded.
        /// </summary>
        internal bool SortIdxDistance2D(Point3D PktRef)
        {
            m_alSortIdx.Clear();

            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                CL_PktSortIdx sortIdx = new CL_PktSortIdx(i, PktRef.Distance2D(this[i].m_dKoord));
                m_alSortIdx.Add(sortIdx) ; 
            }

            m_alSortIdx.Sort( new CL_melbeVik_PunktIndex_Comparer() );

            return true;
        }

        /// <summary>
        /// Pins the two given points at ranks 0 and 1 with distance 0 and sorts only the remaining
        /// entries. It assumes two distinct valid indices, so the list ends up with exactly Count
        /// entries and the sort range 2..Count-1 matches it.
        /// </summary>
        internal bool SortIdxDistance2D(int nIdxPkt1, int nIdxPkt2, Point3D PktRef)
        {
            m_alSortIdx.Clear();

            m_alSortIdx.Add(new CL_PktSortIdx(nIdxPkt1, 0.0));
            m_alSortIdx.Add(new CL_PktSortIdx(nIdxPkt2, 0.0));
            
             
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                if (i == nIdxPkt1 || i == nIdxPkt2) continue;

                CL_PktSortIdx sortIdx = new CL_PktSortIdx(
                    i, 
                    PktRef.Distance2D(this[i].m_dKoord)
                );
                m_alSortIdx.Add(sortIdx);
            }

            // Sort(index, count, comparer): starting at position 2 it covers Count-2 entries,
            // leaving the two pinned entries untouched.
            m_alSortIdx.Sort(2, m_alPunkte.Count -2 , new CL_melbeVik_PunktIndex_Comparer() );

            return true;
        }

        /// <summary>
        /// The entry is removed before it is inserted, so nToPos refers to positions after the
        /// removal; moving from 2 to 5 places the entry where the old element 6 was.
        /// </summary>
        internal void MoveSortIdx(int nFromPos, int nToPos)
        {
            CL_PktSortIdx sortIdxOld = (CL_PktSortIdx)m_alSortIdx[nFromPos];
            m_alSortIdx.RemoveAt(nFromPos);
            m_alSortIdx.Insert(nToPos, sortIdxOld);
        }

        /// <summary>
        /// Maps every number to its index. A repeated number aborts the build, sets the table back
        /// to null and returns false, so later lookups retry and fail the same way until the
        /// numbers are unique.
        /// </summary>
        public bool SortPktNr()
        {
            if (m_htPktNr == null) m_htPktNr = new Hashtable();

            m_htPktNr.Clear();
            for (int i = 0; i < m_alPunkte.Count; i++)
            {
                if (m_htPktNr.Contains(this[i].m_csPunktNr)) { m_htPktNr = null; return false; }
                
                m_htPktNr.Add(this[i].m_csPunktNr, i);
            }

            return true;
        }

        public void PurgeSortPktNr()
        {
            m_htPktNr = null;
        }

        /// <summary>
        /// Flags ident points in three passes: move already flagged points to the tail while
        /// finding the minimum X/Y of the rest, sort the rest by distance to that minimum, then
        /// compare each kept point only with neighbours in that order. Flagged points get
        /// m_lIndexIdent set to the kept point's index and are moved behind the kept block. The
        /// result is always true; a single point or an empty list returns at once.
        /// </summary>
        public bool CheckIdentPkt(double dPktFangRadius)
        {            
            if (m_alPunkte.Count <= 1) //1 Punkt und keinen? braucht man nicht testen
                return true;

            Point3D pktXminYmin = new Point3D();
            int nCurrPkt = 0;
            // Holds the last index of the block still to be examined. The loops that set it step
            // backwards over trailing points already flagged as not considered, adding each to
            // m_lAnzPktIdent.
            int  nIndLastPnt = 0; //bzw. Anzahl

            // m_lAnzPktIdent muss bereits korrekt sein
            for(nIndLastPnt = m_alPunkte.Count - m_lAnzPktIdent - 1;
                !this[nIndLastPnt].m_bBeruecksichtigen;
                nIndLastPnt-- ) 
                
                m_lAnzPktIdent++;
          

            /* moving "ignore flagged" points to the end */
            /* and calculating the minimum Point of available points */
            for ( nCurrPkt = 0; nCurrPkt <= nIndLastPnt; )
            {
                // The point taken from nIndLastPnt is a kept one, because the index was just
                // stepped past flagged points, so the minimum below never uses a flagged point.
                if (!this[nCurrPkt].m_bBeruecksichtigen)
                {
                    //swap
                    CL_melbeVik_Punkt clTmp = this[nCurrPkt];
                    this[nCurrPkt] = this[nIndLastPnt];
                    this[nIndLastPnt] = clTmp;
                    
                    m_lAnzPktIdent++;

                    //reduce scanned [because better sequential structure]
                    for (
                        nIndLastPnt = m_alPunkte.Count - m_lAnzPktIdent -1;
                        !this[nIndLastPnt].m_bBeruecksichtigen;
                        nIndLastPnt--
                        )

                        m_lAnzPktIdent++;
                }

                // The first examined position seeds the minimum; the others can only lower it.
                if (nCurrPkt == 0)
                {
                    pktXminYmin.X = this[nCurrPkt].m_dKoord.X;
                    pktXminYmin.Y = this[nCurrPkt].m_dKoord.Y;
                }
                else 
                {
                    pktXminYmin.X = Math.Min(this[nCurrPkt].m_dKoord.X, pktXminYmin.X);
                    pktXminYmin.Y = Math.Min(this[nCurrPkt].m_dKoord.Y, pktXminYmin.Y);
                }
                nCurrPkt++;
            }

            /* Sorting points by distance to minimum Point */
            nIndLastPnt = m_alPunkte.Count - m_lAnzPktIdent; //already processed count
            // Now the count of kept points at the front; only these get a distance and take part
            // in the sort.
            for ( nCurrPkt = 0; nCurrPkt < nIndLastPnt; nCurrPkt++ )
            {
                this[nCurrPkt].m_dAbstand = pktXminYmin.Distance2D(this[nCurrPkt].m_dKoord);
            }

            // The early break on m_dAbstand in the loop below relies on this order being ascending
            // by distance.
            m_alPunkte.Sort(0, nIndLastPnt, new CL_melbeVik_Punkt_Comparer() );

             /* detecting and flagging Ident Pnts */
             /* move ignore flagged Points to the end, maintaining order */

            double dAbstMax = 0;
            // Points within dFangRadius of each other differ by at most dFangRadius in their
            // distance to the minimum point, so the inner scan can stop at m_dAbstand +
            // dFangRadius. Example: radius 0.05 and current distance 12.30 stop the scan at the
            // first point beyond 12.35.
            for (nCurrPkt = 0; nCurrPkt < nIndLastPnt; nCurrPkt++)
            {
                /* skip already ignore flagged Pnts */
                if (!this[nCurrPkt].m_bBeruecksichtigen) continue;

                /* ignore all Pnts of absolute distance greater */
                /* than the actual distance plus range          */
                dAbstMax = this[nCurrPkt].m_dAbstand + dPktFangRadius;

                for ( int j = nCurrPkt + 1; j < nIndLastPnt; )
                {
                    if (this[j].m_dAbstand > dAbstMax) break;
                    
                   
                    if ( this[j].m_bBeruecksichtigen) //scan for not flagged
                    {
                        // Only the actual 2D distance decides; the distance window above is just a
                        // bound for ending the scan.
                        double dAbstand = this[nCurrPkt].m_dKoord.Distance2D(this[j].m_dKoord);
                        if (dAbstand <= dPktFangRadius)
                        {
                          this[j].m_bBeruecksichtigen = false;
                          this[j].m_lIndexIdent = nCurrPkt;
                          ++m_lAnzPktIdent;
                          --nIndLastPnt;
                          // The point moves to the new end of the kept block. Points behind it in
                          // the block shift down one place, so j is not incremented and nCurrPkt,
                          // being smaller than j, keeps its position. Points flagged in this pass
                          // stay in the order they were found.
                          CL_melbeVik_Punkt TmpPkt = this[j];

                          m_alPunkte.RemoveAt( j );
                          m_alPunkte.Insert(nIndLastPnt, TmpPkt);
                          continue; //no increment in staying position
                        }
                    }
                    j++;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops the m_lAnzPktIdent trailing points and resets the counter. It returns whether
        /// anything was removed. It assumes CheckIdentPkt has gathered the ident points at the
        /// tail.
        /// </summary>
        internal bool DelDoppeltePunkte()
        {
            bool bErrResult = m_lAnzPktIdent > 0;

            while (m_lAnzPktIdent > 0)
            {
                RemoveAt(m_alPunkte.Count - 1);
                m_lAnzPktIdent--;
            }

            return bErrResult;
        }

        /*Kante-Methoden*/

        public int GetKante(int ind1, int ind2, out int IndPkt)
        {
            // Edges are looked up in the lower point's list; the result is the position in that
            // list, with the owning point's index in IndPkt, or -1 when no such edge exists.
            int IndexRich;

            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);

            IndPkt = Min ; //return out parameter

            if (this[Min].FindKante(out IndexRich, Max) == 1)
                return IndexRich ;
            else
                return -1;
        }

        /*SaveKante-Methode*/

        internal
          CL_melbeVik_Kante UpdateKante (int lInd1, int lInd2, CL_melbeVik_TRIANG clTriang)
        {
            //(neue Kante mit neuem Dreieck)
            if (lInd1 == lInd2) return null;

            // A link from an edge to clTriang is created or confirmed here. The same pair of
            // indices never creates a link, and the method returns null for it.
            CL_melbeVik_Kante Kante;

            int Min = Math.Min(lInd1, lInd2);
            int Max = Math.Max(lInd1, lInd2);

            int Index_Rich;
            int Ret_val;
            bool AddPkt, Add;

            // As used here, FindKante returns 1 when the edge exists at Index_Rich and -1 when
            // Index_Rich is the position to insert at; any other value means append at the end.
            Ret_val = this[Min].FindKante(out Index_Rich, Max);

            // The new edge is placed at the position FindKante reports, which keeps each point's
            // edge list in the order that later FindKante calls and ExistPktKanten depend on.
            AddPkt = Ret_val == 1;
            Add = Ret_val == -1;

            if  (!AddPkt)
            {
                Kante = new CL_melbeVik_Kante(); //Objekt einfügen
                Kante.m_lIndPkt2 = Max;

                if (Add)
                    this[Min].m_clKanten.Insert(Index_Rich, Kante);
                else
                    this[Min].m_clKanten.Add(Kante);
            }
            else
                Kante = (this[Min].m_clKanten[Index_Rich]);


            // Fills the first free triangle slot; registering the same triangle again is a no-op
            // that still returns the edge. Called with a null triangle on a new edge, it just
            // creates an edge without triangles.
            if (Kante.m_clTriag1 == null)
                Kante.m_clTriag1 = clTriang;
            else if (Kante.m_clTriag1.Equals(clTriang)) // Dreieck bereits eingetragen
                return Kante;
            else if (Kante.m_clTriag2 == null)
                Kante.m_clTriag2 = clTriang;
            else if (Kante.m_clTriag2.Equals(clTriang)) // Dreieck bereits eingetragen
                return Kante;
            else // neue Kantenrichtung benutzt aber schon zwei Dreiecke verwiesen
                //(einfügen nur zulässig, falls nur ein Dreieck eingetragen ist)
                return null; //Fehler, wird von SaveDreieckskanten komplett zurückgesetzt
                             //theoretisch kann dies gar nicht eintreten, zumindest nicht
                             //für topogen erzeugte Dreiecke
            return Kante;

        }


        /*LoeschenKanten-Methoden*/

        internal
        bool LoescheKante (int lInd1, int lInd2, CL_melbeVik_TRIANG clTriang)
        {
            // Returns false when the edge does not exist. A null triangle removes the edge
            // outright.
            int Min = Math.Min(lInd1, lInd2);
            int Max = Math.Max(lInd1, lInd2);
            int Index_Rich;

            if ( this[Min].FindKante(out Index_Rich, Max) != 1) return false ;
            
            if (clTriang==null)
                this[Min].m_clKanten.RemoveAt(Index_Rich);
            else
            {
                CL_melbeVik_Kante kante = this[Min].m_clKanten[Index_Rich];
                // Removing the first triangle moves the second one into slot 1. Slot 2 is then
                // cleared, and the edge itself goes away once slot 1 is empty, so an edge never
                // keeps only a second triangle.
                if (kante.m_clTriag1 == clTriang) 
                   kante.m_clTriag1 = kante.m_clTriag2;

                kante.m_clTriag2 = null;

                if ( kante.m_clTriag1 == null)
                    this[Min].m_clKanten.RemoveAt(Index_Rich);

            }

            return true ;
        }

        /*Line-Finding-Methode*/

        //Liefert -1 wenn nicht gefunden, ansonsten Index-Position der gefundenen Kante
        //In nIndexPkt wird der niedere der beiden Pktindices geliefert
        public int PktOnKante(Point3D clKoord, out int nIndexPkt)
        {
            // Returns the first edge, in point and list order, that CLgtcTG.pointonline accepts in
            // either direction. nIndexPkt is the owning, lower point and the result is the
            // position in its edge list, or -1.
            bool bTestResult;
            int Ind1, Ind2;
            LINE_2D TestLine = new LINE_2D();
            nIndexPkt = -1;

            for (int i = 0; i < Count; i++)
            {
                for (int j = 0; j < this[i].m_clKanten.Count; j++)
                {
                    Ind1 = i;
                    Ind2 = this[i].m_clKanten[j].m_lIndPkt2;

                    TestLine.p1.Set(this[Ind1].m_dKoord);
                    TestLine.p2.Set(this[Ind2].m_dKoord);

                    bTestResult = CLgtcTG.pointonline (TestLine, clKoord);
                    //! immer Test in beiden Richtungen (p1-p2 und p2-p1)

                    TestLine.p1.Set(this[Ind2].m_dKoord);
                    TestLine.p2.Set(this[Ind1].m_dKoord);

                    bTestResult |= CLgtcTG.pointonline(TestLine, clKoord);

                    if (bTestResult)
                    {
                        nIndexPkt = i;
                        return j;
                    }
                }
            }
            return -1;
        }

        /*SaveDreieckskanten-Methoden*/

        internal
        bool SaveDreieckskanten(int lInd1, int lInd2, int lInd3, CL_melbeVik_TRIANG clTriang)
         {
             // Eintrag Dreiecksverbindung ; speichert nur wenn Verweis noch nicht gesetzt

             CL_melbeVik_Kante pClKante;

             // Links the three sides in a fixed order: (1,2), (1,3), (2,3). When a later side
             // fails, the sides already linked have this triangle removed again, so a failed call
             // leaves no partial links behind.
             pClKante = UpdateKante(lInd1, lInd2, clTriang);

             if (pClKante != null)
             {
                 pClKante = UpdateKante(lInd1, lInd3, clTriang);

                 if ( pClKante != null)
                 {
                    pClKante = UpdateKante(lInd2, lInd3, clTriang);

                    // The third side failed, so the first two links are removed. An edge that had
                    // only this triangle disappears completely.
                    if (pClKante == null) { //einfügen einer Richtung über 
                                            //eine Kante hinaus ist unzulässig
                                            //for the sake of completeness test, 
                                            //theoretically all should be ok
                        LoescheKante(lInd1, lInd2, clTriang);
                        LoescheKante(lInd1, lInd3, clTriang);
                    }

                 }
                 else LoescheKante(lInd1, lInd2, clTriang );
             }

             // pClKante ends up null exactly when one of the three updates failed.
             if (pClKante == null)   return false;
             
             return true;
         }

        /// <summary>
        /// Passes the plan coordinates of the three points to aldenorGeo.SIDE; Z is not used.
        /// </summary>
        internal double SIDE(int nInd1, int nInd2, int nInd3)
        {
            double dX1 = this[nInd1].m_dKoord.X;
            double dX2 = this[nInd2].m_dKoord.X;
            double dX3 = this[nInd3].m_dKoord.X;
            double dY1 = this[nInd1].m_dKoord.Y;
            double dY2 = this[nInd2].m_dKoord.Y;
            double dY3 = this[nInd3].m_dKoord.Y;

            return aldenorGeo.SIDE(dX1, dY1, dX2, dY2, dX3, dY3); 
        }

        /// <summary>
        /// Returns the stored edge type, or KEINE_KANTE when the points share no edge.
        /// </summary>
        public E_melbeVik_Poly IsBruchkante(int ind1, int ind2)
        {
            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);
            int Index_Rich;

            if (this[Min].FindKante(out Index_Rich, Max) != 1) return E_melbeVik_Poly.KEINE_KANTE;

            return (this[Min].m_clKanten[Index_Rich].m_eBruchkante);
        }

        /// <summary>
        /// False both for a missing edge and for an edge of any other type.
        /// </summary>
        public bool IstAussenrandkante(int ind1, int ind2)
        {
            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);
            int Index_Rich;

            if (this[Min].FindKante(out Index_Rich, Max) != 1) return false;
 
            return (this[Min].m_clKanten[Index_Rich].m_eBruchkante == E_melbeVik_Poly.AUSSENRAND);
        }

        /// <summary>
        /// Sets the type of an existing edge; with bInsert a missing edge is created first, without
        /// triangles. Returns false when the edge is missing and bInsert is false, or when it
        /// cannot be created.
        /// </summary>
        internal
        bool SetKantenTyp(int ind1, int ind2, E_melbeVik_Poly eKantenTyp, bool bInsert)
        {
            CL_melbeVik_Kante Kante;
            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);
            int Index_Rich;

            if (this[Min].FindKante(out Index_Rich, Max) != 1) // Kante noch nicht vorhanden,
            {                    //soll aber eingefügt werden.
                if (bInsert)
                {
                    if (( Kante = UpdateKante(ind1, ind2, null)) == null)
                        return false;
                }
                else return false;
            }
            else Kante = (this[Min].m_clKanten[Index_Rich]);

            if (Kante.m_eBruchkante != E_melbeVik_Poly.AUSSENRAND) //Falls bereits als Aus-/Innenrand definiert nicht überschreiben
                                                     //da entweder gesetzt oder automatisch
                                                     //da beim Anlegen eh nur die Typen BRUCHKANTE und DAMM sein können, 
                                                     //hier eindeutig bestimmbar
                Kante.m_eBruchkante=eKantenTyp;
            return true;
        }
        
        /// <summary>
        /// Unlike SetKantenTyp this also clears an AUSSENRAND type; it returns false only when the
        /// edge is missing.
        /// </summary>
        internal bool ClearKantenTyp(int nInd1, int nInd2)
        {
            CL_melbeVik_Kante Kante;
            int Min = Math.Min(nInd1, nInd2);
            int Max = Math.Max(nInd1, nInd2);
            int Index_Rich;

            if (this[Min].FindKante(out Index_Rich, Max) != 1)
                return false;
            
            Kante = this[Min].m_clKanten[Index_Rich];
            
            Kante.m_eBruchkante = E_melbeVik_Poly.KEINE_KANTE;
            
            return true;
        }


        /* kann theoretisch immer auf true gestzt werden
         * da falls es Brüche gibt, muss einfüllen hier zwingend bei
         * allen Punkten, für welche es Brüche gibt
         * zwingend true liefern, da evtl indexprobleme (sw. doppelte Punkte)
         * später Fehlerursache für Brüche sind! 
         */
        internal
        bool DefinePktKantenTypVonBrk(CL_melbeVik_POLYGON clPoly)
        {
            // Applies the polygon's type to each edge between consecutive vertex indices, creating
            // missing edges. Segments touching an index of -1 are skipped.
            if (clPoly == null) return true;
            if (clPoly.Count < 2) return true;

            int nInd1, nInd2;
            for (int i = 0; i < clPoly.Count - 1; i++)
            {
                nInd1 = clPoly[i];
                nInd2 = clPoly[i + 1];

                //falls die beiden aktuell betrachteten Punkte bereits als "ungültig" gekennzeichnet sind,
                //muss gar nichts eingefüllt werden
                if (nInd1 == -1 || nInd2 == -1) continue;

                // dies ist ein hack
                // gebrochene Punkt-Indizes müssen zweifelsfrei exakt vorliegen
                // doppelte Punkte im Bruchdatensatz können zu falschen Übergabeparametern führen
                // -> es wird einfach aus dem BruchPoly solange der aktuelle Punkt entfernt bis
                //    er nicht mehr gleich dem nachfolgenden gebrochenen Punkt ist
                while (nInd1 == nInd2)
                {
                    // Repeated consecutive indices are removed from clPoly itself. Example:
                    // [3,5,5,8] becomes [3,5,8] and edge 5-8 is typed. The loop limit uses
                    // clPoly.Count each time, so the shorter polygon is respected.
                    clPoly.RemoveAt(i + 1);
                    
                    // The removed duplicate was the last vertex, e.g. [3,5,5] shrinking to [3,5];
                    // no segment is left, so the result is true.
                    if (i == clPoly.Count - 1)
                    {
                        return true;
                    }
                    
                    nInd2 = clPoly[i + 1];
                }
                  
                // The first edge that cannot be typed or created ends the walk with false; edges
                // typed before it keep their new type.
                if (!SetKantenTyp(nInd1, nInd2, clPoly.m_eTyp, true))
                {
                    return false;
                }
                
            }
            return true;
        }   
        
        //falls Punkt gar keine Kanten besitzt, gibt es dies nicht
        internal
        bool ExistPktKanten(int lInd)
        {         
            // A point may own no edges and still be the upper end of an edge stored at a lower
            // point, so the lower points are searched next.
            if (this[lInd].AnzKanten > 0) return true;

            // Scans from both ends of 0..lInd-1 towards the middle. For lInd 5 the limit is 2:
            // pairs (0,4) and (1,3), then 2 alone. For lInd 4 it is 1: pairs (0,3) and (1,2).
            // Integer division truncates toward zero, so lInd 0 gives a limit of 0.
            int nDefBereich = (lInd - 1) / 2;

            for (int i = 0; i <= nDefBereich; i++)
            {
                if (this[i].m_bBeruecksichtigen)
                {
                    for (int j = 0; j < this[i].AnzKanten; j++)
                    {
                        // Relies on each edge list being ordered by ascending m_lIndPkt2, so
                        // passing lInd means no edge to it follows.
                        if (this[i].m_clKanten[j].m_lIndPkt2 > lInd) break;
                        if (this[i].m_clKanten[j].m_lIndPkt2 == lInd) return true;
                    }
                }

                // Partner index from the top end; once it falls into the first half it has already
                // been checked, or will be, from the lower side.
                int nInd2 = lInd - 1 - i;

                if (nInd2 <= nDefBereich) continue;

                if (this[nInd2].m_bBeruecksichtigen)
                {
                    for (int j = 0; j < this[nInd2].AnzKanten; j++)
                    {
                        if (this[nInd2].m_clKanten[j].m_lIndPkt2 > lInd) break;
                        if (this[nInd2].m_clKanten[j].m_lIndPkt2 == lInd) return true;
                    }
                }
            }

            return false;
        }

        #region Einfallen

        /*Auswertung Objekt-Kanten-Dreiecke Zugriffsmethoden*/

        /*Bereitstellung Dreiecke*/
        //Returned linkes Dreieck zur Kante

        internal
        CL_melbeVik_TRIANG Dreieck1(int ind1, int ind2)
        {
            // Returns the triangle in slot 1 of the edge, or null when the edge or the triangle is
            // missing.
            CL_melbeVik_Kante Kante;
            int Index_Rich;
            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);
            if (this[Min].FindKante(out Index_Rich, Max) != 1)
                return null;

            Kante = this[Min].m_clKanten[Index_Rich];

            if (Kante.m_clTriag1 != null) 
                return Kante.m_clTriag1;
            else
                return null;

        }

        //Returned rechtes Dreieck zur Kante

        internal
        CL_melbeVik_TRIANG Dreieck2(CL_melbeVik_TRIANG clTriang, int ind1, int ind2)
        {
            // Returns the triangle on the opposite side of the edge from clTriang. It returns null
            // when the edge is missing, when clTriang is linked to neither slot, or when the other
            // slot is empty.
            CL_melbeVik_Kante Kante;
            int Index_Rich;
            int Min = Math.Min(ind1, ind2);
            int Max = Math.Max(ind1, ind2);
            if (this[Min].FindKante(out Index_Rich, Max) != 1)
                return null;

            Kante = this[Min].m_clKanten[Index_Rich];

            if (Kante.m_clTriag1 == clTriang )
                return Kante.m_clTriag2;
            else if (Kante.m_clTriag2 == clTriang )
                return Kante.m_clTriag1;
            else 
                return null;
        }
        #endregion

        /*Auswertung Einfallen*/
        
        public
        bool Einfallen(int nInd1, int nInd2, int nInd3, bool bMitEinfallen, ref double dRiStr, ref double dRiEinf, ref double dEinfallen)
        {
            // Fits a plane through three points with a packed normal-equation array and returns
            // strike and dip direction, plus the dip when bMitEinfallen is set. Angles use a
            // 400-unit full circle, as the wraps at 400 and the quarter turn of 100 show. Returns
            // false when INVQAD reports a nonzero code; the ref values are then unchanged.
            int i,j;

            //    [0][1][2][3][4][5][6][7][8][9]
            //A = Z²  xZ  x²  yZ  xy  y² Z   x   y   1
            //  = [0] [1] [2] [3] [4] [5] [6] [7] [8] [9]

            int[] lInd = new int[3];
            
            double Z, x, y, dZ0;

            double[] dA = new double[10];
            double[] dX = new double[3]; //Vector with result
            
            /*Creating normal equations*/
            for (i = 0; i < 10; i++)
                dA[i] = 0.0;

            lInd[0] = nInd1;
            lInd[1] = nInd2;
            lInd[2] = nInd3;

            for (i = 0; i < 3; i++)
            {
                // Each point adds its products to the packed array in the order given by the
                // layout comment above; dA[9] ends as the point count, 3.
                Z = this[lInd[i]].Koordinaten.Z;
                dA[0] += Z * Z;
                dA[1] += this[lInd[i]].Koordinaten.X * Z;
                dA[2] += this[lInd[i]].Koordinaten.X * this[lInd[i]].Koordinaten.X;
                dA[3] += this[lInd[i]].Koordinaten.Y * Z;
                dA[4] += this[lInd[i]].Koordinaten.X * this[lInd[i]].Koordinaten.Y;
                dA[5] += this[lInd[i]].Koordinaten.Y * this[lInd[i]].Koordinaten.Y;
                dA[6] += this[lInd[i]].Koordinaten.Z;
                dA[7] += this[lInd[i]].Koordinaten.X;
                dA[8] += this[lInd[i]].Koordinaten.Y;
                dA[9] += 1.00;
            };
            /*Ende Aufbau der Normalgleichungen*/

            /*Lösen Gleichungssystem 3. Grades (3 Unbes.)*/

            j = CL_aldenorMatrix.INVQAD(dA, 3, dX);

          
            // After the solve, the code reads dA[6], dA[7] and dA[8] as a, b and c of the plane z
            // = a·x + b·y + c, as the height evaluation below shows; dX is not read.
            if (j == 0) /*Ebene existiert --> BErechnung Winkel*/
            {                        
                 // Atan2 of the negated gradient points downhill. Example: a = 0.1, b = 0 means
                 // height rises with X, giving 200 gon, i.e. falling toward negative X. A negative
                 // angle is wrapped into 0..400.
                 double dR =  Math.Atan2(-dA[7], -dA[6]) * aldenorGeo.Rho;
                 if (dR < 0) dR +=  400;
                 
                 // Strike is the dip direction turned by a quarter circle, wrapped back below 400;
                 // 200 gives 300.
                 double dRS = dR + 100;
                 if (dRS >= 400) dRS -= 400;

                 dRiEinf = dR; //Richtung Fallen
                 dRiStr = dRS; // Streichen          

                 
                //Winkel Einfallen
                if (bMitEinfallen)
                {
                    // dZ0 is the plane height at the origin. The plane is then sampled 100 units
                    // away along the dip direction, so the height drop over 100 gives the slope.
                    dZ0 = dA[8];
                   
                    x = 100 * Math.Cos(dR / aldenorGeo.Rho); 
                    y = 100 * Math.Sin(dR / aldenorGeo.Rho); 

                    Z = dA[6]*x + dA[7]*y + dA[8];

                    // For a = 0.1, b = 0 the height drops by 10 over 100 units, so the dip is
                    // atan(0.1) ≈ 6.35 gon; only the magnitude of the drop is used.
                    dEinfallen = Math.Atan(Math.Abs(Z - dZ0) / 100.0) * aldenorGeo.Rho;
                }
                
                return true;
            }
            else
                return false;
        }

    }

    // parametrisierte Ebene (Hesse) 
    
    public class CL_melbeVik_PAR_EBENE
    {
        /// <summary>
        /// Holds the four coefficients of a plane and a flag telling whether they are set; only the
        /// constructor is shown and it leaves the plane undefined with all coefficients zero.
        /// </summary>
        bool m_bDefined = false;
        double m_dA;
        double m_dB;
        double m_dC;
        double m_dD;

        public CL_melbeVik_PAR_EBENE()
        {
            m_bDefined = false;
            m_dA = 0.0;
            m_dB = 0.0;
            m_dC = 0.0;
            m_dD = 0.0;
        }

    }

    public class CL_melbeVik_PAR_EBENEN
    {
        /// <summary>
        /// Untyped list behind the indexer and Count; within this class only Clear changes it.
        /// </summary>
        ArrayList m_alEbenen = new ArrayList();

        public CL_melbeVik_PAR_EBENEN()
        {
        }

        /// <summary>
        /// Read-only access by position; the stored item is cast to CL_melbeVik_PAR_EBENEN, and an
        /// index outside the list raises ArrayList's out-of-range exception.
        /// </summary>
        public CL_melbeVik_PAR_EBENEN this[int index]

        {
            get { return (CL_melbeVik_PAR_EBENEN)m_alEbenen[index]; }
        }
        public int Count
        {
            get { return m_alEbenen.Count; }
        }

        public void Clear()
        {
            m_alEbenen.Clear();
        }

    }
}
