using System;
using System.Collections.Generic;

namespace aldenor.DGM
{
    /// <summary>
    /// Daten-Objekt für eine Kante (vom Punkt aus betrachtet: die Punkte auf die der Punkt verweist - also nicht der 1. Punkt)
    /// </summary>
    public class CL_melbeVik_Kante
    {
        ////////////////////////////////////////////////////
        //  interne Daten                                 //
        ////////////////////////////////////////////////////
        internal int m_lIndPkt2;                 //PunktIndex auf den nächsten Punkt der Kante
        internal E_melbeVik_Poly m_eBruchkante;   //Information, zu welchem Typ die Kante geht
        internal CL_melbeVik_TRIANG m_clTriag1;   //Referenz auf Dreieck1 mit der Kante
        internal CL_melbeVik_TRIANG m_clTriag2;   //Referenz auf Dreieck2 mit der Kante
        internal Boolean m_bTempIgnore;

        public CL_melbeVik_Kante()
        {
            m_lIndPkt2 = -1;  
            m_eBruchkante = E_melbeVik_Poly.KEINE_KANTE;  
            m_clTriag1 = null;  
            m_clTriag2 = null;
            m_bTempIgnore = false;
        }

        public CL_melbeVik_Kante FlatClone()
        {
            CL_melbeVik_Kante newPkt = new CL_melbeVik_Kante();
            newPkt.m_lIndPkt2 = this.m_lIndPkt2;
            newPkt.m_eBruchkante = this.m_eBruchkante;
            newPkt.m_clTriag1 = this.m_clTriag1;
            newPkt.m_clTriag2 = this.m_clTriag2;
            newPkt.m_bTempIgnore = this.m_bTempIgnore;
            return newPkt;
        }

        public CL_melbeVik_Kante Clone(CL_melbeVik_TRIANGS clOldCollection, CL_melbeVik_TRIANGS clNewCollection)
        {
            CL_melbeVik_Kante newPkt = new CL_melbeVik_Kante();
            newPkt.m_lIndPkt2 = this.m_lIndPkt2;
            newPkt.m_eBruchkante = this.m_eBruchkante;
            newPkt.m_bTempIgnore = this.m_bTempIgnore;
            Int32 inx;
            inx = clOldCollection.IndexOf(this.m_clTriag1);
            if (inx >= 0) newPkt.m_clTriag1 = clNewCollection[inx];
            inx = clOldCollection.IndexOf(this.m_clTriag2);
            if (inx >= 0) newPkt.m_clTriag2 = clNewCollection[inx];
            return newPkt;
        }

        /// <summary>
        /// Index des 2.Punktes (die Punkte, die gegenüber des Punktes liegen)
        /// </summary>
        public Int32 IndexPkt2
        {
            get { return this.m_lIndPkt2; }
        }

        /// <summary>
        /// Merkhilfe
        /// </summary>
        public Boolean TempIgnore
        {
            get { return this.m_bTempIgnore; }
            set { this.m_bTempIgnore = value; }
        }

        /// <summary>
        /// Typ der Kante(E_melbeVik_Poly: keine Kante [KEINE_KANTE], Bruchkante [FLAECHENKANTE], Flächenkante [POLYLINIE3D])
        /// </summary>
        public E_melbeVik_Poly BruchkantenTyp
        {
            get { return this.m_eBruchkante; }
        }

        public Int32 CountTriang
        {
            get
            {
                if (this.m_clTriag1 == null && this.m_clTriag2 != null)
                {
                    this.m_clTriag1 = this.m_clTriag2;
                    this.m_clTriag2 = null;
                }
                int anz = 0;
                if (this.m_clTriag2 != null) anz = 2;
                else if (this.m_clTriag1 != null) anz = 1;
                return anz;
            }
        }

        /// <summary>
        /// Liste 1 Referenzdreieck der Kante
        /// </summary>
        public CL_melbeVik_TRIANG Dreieck1
        {
            get { return this.m_clTriag1; }
        }
        
        /// <summary>
        /// Liste 2 Referenzdreieck der Kante (kann auch null sein)
        /// </summary>
        public CL_melbeVik_TRIANG Dreieck2
        {
            get { return this.m_clTriag2; }
        }
    }

    /// <summary>
    /// Comparerknoten für die Kanten...
    /// Aufgrund der eine Kante von Knoten-punkt->Nachbarpunkt2 ausgeht, wird hier der der Punkt2-Index verglichen...
    /// </summary>
    class CL_melbeVik_Kante_Comparer: IComparer<CL_melbeVik_Kante> 
	{
		public int Compare (CL_melbeVik_Kante clKante1, CL_melbeVik_Kante clKante2)
		{
            if (clKante1.IndexPkt2 < clKante2.IndexPkt2) return -1;
            if (clKante1.IndexPkt2 > clKante2.IndexPkt2) return 1;
            return 0;
		}
	}
    
    public class CL_melbeVik_Kanten
    {
        public CL_melbeVik_Kanten FlatClone()
        {
            CL_melbeVik_Kanten neueKanten = new CL_melbeVik_Kanten();
            for (int i = 0; i < m_alKanten.Count; i++) neueKanten.m_alKanten.Add(this[i].FlatClone());
            return neueKanten;
        }
        public CL_melbeVik_Kanten Clone(CL_melbeVik_TRIANGS clOldCollection, CL_melbeVik_TRIANGS clNewCollection)
        {
            CL_melbeVik_Kanten neueKanten = new CL_melbeVik_Kanten();
            for (int i = 0; i < m_alKanten.Count; i++) neueKanten.m_alKanten.Add(this[i].Clone(clOldCollection, clNewCollection));
            return neueKanten;
        }

        public int Count
        {
            get { return m_alKanten.Count; }
        }

        public CL_melbeVik_Kante this[int index]
        {
            get { return m_alKanten[index]; }
        }

        internal void Clear()
        {
            m_alKanten.Clear();
        }

        /// <summary>
        /// Alle Kanten im Temporärschalter entkoppeln
        /// </summary>
        public void ClearIgnoreFlag()
        {
            for (int i = 0; i < m_alKanten.Count; i++) m_alKanten[i].m_bTempIgnore = false;
        }

        internal void Add(CL_melbeVik_Kante clNewKante)
        {
            m_alKanten.Add(clNewKante);
        }

        internal void Insert(Int32 nIndex, CL_melbeVik_Kante clNewKante)
        {
            m_alKanten.Insert(nIndex, clNewKante);
        }

        internal void RemoveAt(Int32 nIndex)
        {
                m_alKanten.RemoveAt(nIndex);
        }

        internal void Sort()
        {
            m_alKanten.Sort(new CL_melbeVik_Kante_Comparer());
        }

        private List<CL_melbeVik_Kante> m_alKanten = new List<CL_melbeVik_Kante>();
    }
}
