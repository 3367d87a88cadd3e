/*
 * Keeps contour segments in one list and reorders them into connected runs. Segments are added one
 * at a time. Sort first drops duplicates and then moves each segment next to the run it continues,
 * so that consecutive list entries follow each other along a line. A segment joins when its start
 * meets the run's end, or its end meets the run's start.
 */
using System;
using System.Collections.Generic;
using aldenor.GEO;

namespace aldenor.DGM
{
    // Liste von Isolinien-Segmenten
    public class CL_melbeVik_ContourLines
    {
        /// <summary>
        /// The only storage. Sort removes and reorders entries in place, and Count and the indexer
        /// read this list directly.
        /// </summary>
        List<Line3D> m_alLineSegs;

        public CL_melbeVik_ContourLines()
        {
            m_alLineSegs = new List<Line3D>();
        }

        /// <summary>
        /// The new list holds the objects returned by Line3D.Clone for each segment, in the same
        /// order.
        /// </summary>
        public CL_melbeVik_ContourLines Clone()
        {
            CL_melbeVik_ContourLines clDest = new CL_melbeVik_ContourLines();

            for (int lpt = 0; lpt < m_alLineSegs.Count; lpt++)
            {
                clDest.m_alLineSegs.Add(m_alLineSegs[lpt].Clone());
            }

            return clDest;
        }

        // Indizierer definieren
        public Line3D this[int nIndex]
        {
            get
            {
                if ((nIndex < 0) || nIndex >= m_alLineSegs.Count)
                    return null;
                else
                    return m_alLineSegs[nIndex];
            }
            set
            {
                // The getter returns null for an index outside 0..Count-1, so assigning there
                // throws. A slot that holds null is treated as missing too.
                if (this[nIndex] != null)
                    m_alLineSegs[nIndex] = value;
                else
                    throw new IndexOutOfRangeException("Es existiert kein ContourLinie mit Index=" + nIndex.ToString());
            }
        }

        // Anzahl der Linien
        public int Count
        {
            get { return m_alLineSegs.Count; }
        }

        // Liste ist löschbar
        public void Clear()
        {
            m_alLineSegs.Clear();
        }

        // Hinzufügen einer Linie in die Liste
        public void Add(Line3D clNewLine)
        {
            m_alLineSegs.Add(clNewLine);
        }

        // Hinzufügen einer Linie in die Liste
        public void Add(Point3D clPkt1, Point3D clPkt2)
        {
            Line3D newLine = new Line3D(clPkt1, clPkt2);
            m_alLineSegs.Add(newLine);
        }


        #region Sortieren der ContourLines

        // Aufsortieren der Liste
        public void Sort()
        {
            int outer, inner, from, found;
            int prefixnext = -1;
            Line3D NewLine = null;

            // Doppelte Linien wegschmeißen
            // (z.B. am Rand der Isolinienregion fängt doürch die Regionsbegrenzung jede Linie doppelt an und auch auf)
            outer = 0;
            // Two segments are duplicates when their ends match by IDENT_2D in the same or in
            // swapped order, and the later one is removed. inner only advances when nothing was
            // removed, since RemoveAt shifts the next entry into its slot.
            while (outer < this.Count - 1)
            {
                inner = outer + 1;
                while (inner < this.Count)
                {
                    if ((this[outer].Pkt0.IDENT_2D(this[inner].Pkt0) && this[outer].Pkt1.IDENT_2D(this[inner].Pkt1)) ||
                        (this[outer].Pkt0.IDENT_2D(this[inner].Pkt1) && this[outer].Pkt1.IDENT_2D(this[inner].Pkt0)))
                    {
                        // Linien entfernen
                        this.m_alLineSegs.RemoveAt(inner);
                    }
                    else
                    {
                        inner++;
                    }
                }
                outer++;
            }

            from = 0;
            outer = 0;
            // from marks the first and outer the last segment of the run being built. Segments are
            // never reversed: a segment only joins where its Pkt1 meets a Pkt0 or its Pkt0 meets a
            // Pkt1. Example: A p0→p1, B p2→p0, C p1→p2. B ends at A's start and goes before it; C
            // ends at B's start and goes first, giving C, B, A. The first start, p1, now equals
            // the last end, p1, so the run is closed. The next run then begins behind it.
            while (outer < this.Count - 1)
            {
                inner = outer + 1; ;
                while (inner < this.Count)
                {
                    // fürs Anhängen
                    found = -1;
                    if (this[from].Pkt0.IDENT_2D(this[inner].Pkt1))
                    {
                        NewLine = this[inner];
                        this.m_alLineSegs.RemoveAt(inner);
                        found = inner;

                        prefixnext = from;
                    }
                    else if (this[outer].Pkt1.IDENT_2D(this[inner].Pkt0))
                    {
                        NewLine = this[inner];
                        this.m_alLineSegs.RemoveAt(inner);
                        found = inner;

                        prefixnext = outer + 1;
                    }
                    if (found >= 0)
                    {
                        // inner is always past outer, so removing it before inserting at from or
                        // at outer+1 leaves those positions valid. In both cases outer++ then
                        // points at the run's last segment again.
                        this.m_alLineSegs.Insert(prefixnext, NewLine);
                        // Startzeiger
                        outer++;

                        if (this[from].Pkt0.IDENT_2D(this[outer].Pkt1))
                            break;
                        // Vergleichszeiger
                        inner = outer + 1;
                        // The list behind outer has changed, so the search for the next neighbour
                        // starts over right after the new end.
                        continue;
                    }
                    inner++;
                }
                // Wenn es so weiter gehen soll
                from = outer + 1;
                outer++;
            }
        }
        #endregion Sortieren ContourLields
    }
}
