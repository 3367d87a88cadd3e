using System;
using System.Collections.Generic;
using aldenor.GEO;

namespace aldenor.DGM
{
    /// <summary>
    /// Daten-Objekt für einen Punkt 
    /// </summary>
    public class CL_melbeVik_Punkt
    {
        ////////////////////////////////////////////////////
        //  interne Daten                                 //
        ////////////////////////////////////////////////////
        internal Int32 m_lID;                           // ORIGINAL-Punkt, Gehört dieser Punkt zu den Original-Punkten (sortiert) (m_lID = Index in der Liste)
        internal String m_csPunktNr;                    // Punktnummer
        internal Point3D m_dKoord;                      // Punktkoordinaten
        internal Double m_dAttribut;                    // z.B. Trass-Attribut
        internal Boolean m_bBeruecksichtigen;           // Punkt is einen Polygon mind. mit 3 Punkten
        internal Int32 m_lIndexIdent;                   // Index zum identischem Punkt in der Punkteliste (->berücksichtigung nur ds ersten identischen Punkten...)
        internal Double m_dAbstand;                     // Abstand (Sortierkriterium)
        internal CL_melbeVik_Kanten m_clKanten;           //Liste der Kanten des Punktes
        internal Boolean m_bTempIgnore;
        public CL_melbeVik_Punkt()
        {
            m_lID = -1;  
            m_csPunktNr = "";  
            m_dKoord = new Point3D();  
            m_dAttribut = 0;  
            m_bBeruecksichtigen = false;
            m_lIndexIdent = -1;
            m_dAbstand = 0;
            m_clKanten = new CL_melbeVik_Kanten();
            m_bTempIgnore = false;
        }

        public CL_melbeVik_Punkt FlatClone()
        {
            CL_melbeVik_Punkt newPkt = new CL_melbeVik_Punkt();
            newPkt.m_lID = -1;
            newPkt.m_csPunktNr = this.m_csPunktNr;
            newPkt.m_dKoord.Set(this.m_dKoord);
            newPkt.m_dAttribut = this.m_dAttribut;
            newPkt.m_bBeruecksichtigen = this.m_bBeruecksichtigen;
            newPkt.m_lIndexIdent = this.m_lIndexIdent;
            newPkt.m_dAbstand = this.m_dAbstand;
            newPkt.m_clKanten = m_clKanten.FlatClone();
            newPkt.m_bTempIgnore = this.m_bTempIgnore;
            return newPkt;
        }

        public CL_melbeVik_Punkt Clone(CL_melbeVik_TRIANGS clOldCollection, CL_melbeVik_TRIANGS clNewCollection)
        {
            CL_melbeVik_Punkt newPkt = new CL_melbeVik_Punkt();
            newPkt.m_lID = -1;
            newPkt.m_csPunktNr = this.m_csPunktNr;
            newPkt.m_dKoord.Set( this.m_dKoord);
            newPkt.m_dAttribut = this.m_dAttribut;
            newPkt.m_bBeruecksichtigen = this.m_bBeruecksichtigen;
            newPkt.m_lIndexIdent = this.m_lIndexIdent;
            newPkt.m_dAbstand = this.m_dAbstand;
            newPkt.m_clKanten = m_clKanten.Clone(clOldCollection, clNewCollection);
            newPkt.m_bTempIgnore = this.m_bTempIgnore;
            return newPkt;
        }

        public string PunktNr {
            get { return this.m_csPunktNr; }
        }

        public Point3D Koordinaten {
            get { return this.m_dKoord; }
        }

        public CL_melbeVik_Kanten Kanten {
            get { return this.m_clKanten; }
        }

        public Double Attribut {
            get { return this.m_dAttribut; }
            set { this.m_dAttribut = value; }
        }

        public Boolean Beruecksichtigen
        {
            get { return this.m_bBeruecksichtigen; }
            set { this.m_bBeruecksichtigen = value; }
        }
        
        public Boolean TempIgnore
        {
            get { return this.m_bTempIgnore; }
            set { this.m_bTempIgnore = value; }
        }
        
        public Int32 AnzKanten
        {
            get { return this.m_clKanten.Count; }
        }

        /// <summary>
        /// Index zum identischem Punkt in der Punkteliste (->berücksichtigung nur ds ersten identischen Punkten...)
        /// bei -1 -> keine anderen identischen Punkte
        /// </summary>
        public Int32 IndexIdentPoint
        {
            get { return this.m_lIndexIdent; }
        }

        public void Clear()
        {
            //Kanten löschen...
            this.m_clKanten.Clear();
        }

        /// <summary>
        /// "nächste" Kante der intern geordneten Kantenliste suchen. 
        /// Suchkriterium für die Kante: aufsteigende Indizierung !!!.
        /// Diese Funktion liefert auch dann die Kante liefert, wenn die Kante gar nicht zum Punkt gehört. 
        /// Über den Indexwert IndKante kommt man an die Index (im Punkt) nächst gelegene Kante heran. Diese kann intern durchgereicht werden.
        /// </summary>
        /// <param name="IndKante">Index der Kantenliste, für alle zeitlichen Interne Funktionsabschnitte gültig!!</param>
        /// <param name="ind_max">Index zu suchender Kanteteil</param>
        /// <returns>1: Kante gefunden, -1: nächstgrößere Kante gefunden, 0: keine Kante gefunden</returns>
        internal Int32 FindKante(out Int32 IndKante, Int32 ind_max)
        {
            IndKante = -1;
            if (this.AnzKanten == 0) return 0;
            for (int i = 0; i < this.AnzKanten; i++)
            {
                if (this.m_clKanten[i].m_lIndPkt2 == ind_max)
                {
                    IndKante = i;
                    return 1;
                }
                if (ind_max < this.m_clKanten[i].m_lIndPkt2)
                {
                    IndKante = i;
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Index des gegenüberliegenden Punkt
        /// </summary>
        /// <param name="nIndKante">Kante die den Punkt mit seinem gegenüberliegenden enthält</param>
        /// <returns>Index der Dreiecksliste; bei -1 existiert kein gegenüberliegender Punkt</returns>
        public Int32 IndexPunkt2(int nIndKante)
        {
            if (nIndKante < 0 || nIndKante >= this.m_clKanten.Count) return -1;
            return this.m_clKanten[nIndKante].m_lIndPkt2;
        }
    }

    internal class CL_PktSortIdx
    {
        public int m_nPktIndex;
        public double m_dAbstand;

        public CL_PktSortIdx(int nPktIndex, double dAbstand)
        {
            this.m_nPktIndex = nPktIndex;
            this.m_dAbstand = dAbstand;
        }

        public CL_PktSortIdx Clone()
        {
            return new CL_PktSortIdx(this.m_nPktIndex, this.m_dAbstand);
        }
    }

    /// <summary>
    /// Comparerklasse zum sortieren von Punkten nach ihrem Abstand zu einem globalen/lokalen Punkt
    /// Wegen der verwendeten hochoptmierten __better__ QuickSort-Funktion müssen der 1. und der letzte Punkt der Liste einen nicht 
    /// zurück-gebbaren Abstand haben ( == double.Maxvalue), damit der erste Punkt als "LowIndex" verwendet werden kann. Damit gibt 
    /// es keine Möglchkeit, auf diese Punkte zuzugreifen!!!!!
    /// </summary>
    class CL_melbeVik_PunktIndex_Comparer : 
		System.Collections.IComparer  
	{
		public int Compare (object clPkt1,object clPkt2)
		{
            if (!(clPkt1 is CL_PktSortIdx) && !(clPkt2 is CL_PktSortIdx)) throw new ArgumentException("Die zu vergleichenden Objekte müssen vom Typ 'CL_melbeVik_Punkt' sein");
            double I1 = ((CL_PktSortIdx)clPkt1).m_dAbstand;
            double I2 = ((CL_PktSortIdx)clPkt2).m_dAbstand;
            return (I1 == I2 ? 0 : (I1 < I2 ? -1 : 1));
		}
	}
    
    class CL_melbeVik_Punkt_Comparer : IComparer<CL_melbeVik_Punkt> 
	{
		public int Compare (CL_melbeVik_Punkt clPkt1, CL_melbeVik_Punkt clPkt2)
		{
            if (clPkt1.m_dAbstand == clPkt2.m_dAbstand) return 0;
            if (clPkt1.m_dAbstand < clPkt2.m_dAbstand) return -1;
            return 1;
		}
	}
}
