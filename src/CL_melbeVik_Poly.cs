using System;
using System.Collections.Generic;
using System.IO;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
    /// <summary>
    /// Daten-Objekt für ein melbeVik_Polygon 
    /// (zusammenhängende Liste von mindestens 2 Punkten)
    /// </summary>
    public class CL_melbeVik_POLYGON
    {
        ////////////////////////////////////////////////////
        //  interne Daten                                 //
        ////////////////////////////////////////////////////

       /// <summary>
       /// Liste der zum Polygon gehörenden Index_Punkte
       /// </summary>
        private List<int> m_alPktIndex = new List<int>();

        internal E_melbeVik_Poly m_eTyp;
        internal bool m_bGeschlossen;

        //Extremwerte
        internal double m_dXmin;
        internal double m_dXmax;
        internal double m_dYmin;
        internal double m_dYmax;


        ////////////////////////////////////////////////////
        //  zusätzliche interne Funktionen                //
        ////////////////////////////////////////////////////

        /// <summary>
        /// Initialisierung
        /// </summary>
        private void Init()
        {
            m_eTyp = E_melbeVik_Poly.KEINE_KANTE;
            m_bGeschlossen = false;
            m_dXmin = 0;
            m_dXmax = 0;
            m_dYmin = 0;
            m_dYmax = 0;
        }

        /// <summary>
        /// Alle Indexobjekte löschen 
        /// und Member des Keys auf die Defaultwerte zurücksetzen
        /// </summary>
        public void Clear()
        {
            //alle Memberobjekte löschen....
            this.m_alPktIndex.Clear();
            //Standardwerte setzen.....
            this.Init();
        }
      
        /// <summary>
        /// Letzen Punkt auf Gleichheit mit Anfangspunkt prüfen
        /// </summary>
        public void CheckUpClosed()
        {
            if (m_alPktIndex.Count > 2)
            {
                //Prüfen ob erster und letzter Index gleich ist                                   
                if (this.m_alPktIndex[0] == this.m_alPktIndex[m_alPktIndex.Count - 1]) this.m_bGeschlossen = true;
                //Bei Geschlossenen Linien an das Ende des Linienzuges den Beginn "hängen"
                if (this.m_bGeschlossen == true && this.m_alPktIndex[0] != this.m_alPktIndex[m_alPktIndex.Count - 1]) this.m_alPktIndex.Add(this.m_alPktIndex[0]);
            }
            else
            {
                this.m_bGeschlossen = false;
                if (this.m_alPktIndex.Count == 2 && this.m_alPktIndex[0] == this.m_alPktIndex[1]) this.m_alPktIndex.RemoveAt(1);
            }
        }

        /// <summary>
        /// Neuen Indexpunkt am Ende der Datenliste des Polygon anhängen
        /// </summary>
        /// <param name="clNewPktIndex">Indexpunkt</param>
        public void Add(int clNewPktIndex)
        {
            this.m_alPktIndex.Add(clNewPktIndex);
        }

        /// <summary>
        /// Neuen Indexpunkt in der Datenliste des Polygon einfuegen (unter gleichzeitigem Verschieben der nachfolgenden)
        /// </summary>
        /// <param name="nInsertAt">Position in der Datenliste</param>
        /// <param name="clNewPktIndex">Indexpunkt</param>
        public void InsertAt(int nInsertAt, int clNewPktIndex)
        {
            this.m_alPktIndex.Insert(nInsertAt, clNewPktIndex);
        }

        /// <summary>
        /// Neuen Indexpunkt in der Datenliste des Polygon hinter Index einfuegen (unter gleichzeitigem Verschieben der nachfolgenden)
        /// </summary>
        /// <param name="nInsertAfter">Position in der Datenliste</param>
        /// <param name="clNewPktIndex">Indexpunkt</param>
        public void InsertAfter(int nInsertAfter, int clNewPktIndex)
        {
            this.m_alPktIndex.Insert(nInsertAfter + 1, clNewPktIndex);
        }

        /// <summary>
        /// Neuen Punkt am Kantenschnittpunkt (Punkt2 auf Kante bzw. nahe Kante Punkt 2 Punkt 3) in die Polygonliste einfügen
        /// </summary>
        /// <param name="lIndPktNeu">Index des neuen Punktes</param>
        /// <param name="lIndPkt1">Index des 1. Kantenpunktes</param>
        /// <param name="lIndPkt2">Index des 2. Kantenpunktes</param>
        internal bool AddPunkt(int lIndPktNeu, int lIndPkt1, int lIndPkt2)
        {
            if (this.m_alPktIndex.Count < 2) return true;
            if (lIndPktNeu == lIndPkt1 || lIndPktNeu == lIndPkt2) return true;
            for (int i = 0; i < m_alPktIndex.Count - 1; i++)
            {
                if (this[i] != lIndPkt1 && this[i] != lIndPkt2) continue;
                if ((this[i] == lIndPkt1 && this[i + 1] == lIndPkt2) || (this[i] == lIndPkt2 && this[i + 1] == lIndPkt1))
                {
                    try
                    {
                        this.InsertAfter(i, lIndPktNeu);
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
            return true;                        
        }

        /// <summary>
        /// Indexpunkt aus der Datenliste entfernen
        /// </summary>
        /// <param name="nIndex">Position in der Datenliste</param>
        public void RemoveAt(int nIndex)
        {
            if (nIndex >= 0 && nIndex < Count) this.m_alPktIndex.RemoveAt(nIndex);
        }

        /// <summary>
        /// Extremwerte berechnen
        /// </summary>       
        internal void Extremwerte(CL_melbeVik_Punkte clPunkte)
        {
            if (m_alPktIndex.Count == 0)
            {
                this.m_dXmin = 0;
                this.m_dXmax = 0;
                this.m_dYmin = 0;
                this.m_dYmax = 0;
            }
            else
            {
                m_dXmin = clPunkte[this[0]].m_dKoord.X;
                m_dXmax = clPunkte[this[0]].m_dKoord.X;
                m_dYmin = clPunkte[this[0]].m_dKoord.Y;
                m_dYmax = clPunkte[this[0]].m_dKoord.Y;
                for (int k = 1; k < m_alPktIndex.Count; k++)
                {
                    m_dXmin = Math.Min(m_dXmin, clPunkte[this[k]].m_dKoord.X);
                    m_dXmax = Math.Max(m_dXmax, clPunkte[this[k]].m_dKoord.X);
                    m_dYmin = Math.Min(m_dYmin, clPunkte[this[k]].m_dKoord.Y);
                    m_dYmax = Math.Max(m_dYmax, clPunkte[this[k]].m_dKoord.Y);
                }
            }
        }
       
        /// <summary>
        /// Prüfen ob Punkte eine Kante im Polygon bedeuten
        /// </summary>
        /// <param name="lParInd1">Index des 1. Punktes</param>
        /// <param name="lParInd2">Index des 2. Punktes</param>
        /// <returns>Kante im Poygon (true)oder nicht (false)</returns>
        internal bool KanteVonPolygon(int lParInd1, int lParInd2)
        {
            if (m_alPktIndex.Count <= 1) return false;
            for (int i = 0; i < m_alPktIndex.Count - 1; i++)
            {
                if ((this[i] == lParInd1 && this[i + 1] == lParInd2) || (this[i] == lParInd2 && this[i + 1] == lParInd1)) return true;
            }
            return false;
        }

        /// <summary>
        /// Prüfen ob Punktindex zum Polygon gehört
        /// </summary>
        /// <param name="lIndPkt">Index des Punktes</param>
        /// <returns>Gehört Punktindex zum Polygon (true) oder nicht (false)</returns>
        internal bool PunktVonPolygon(int lIndPkt)
        {
            for (int i = 0; i < m_alPktIndex.Count; i++)
            {
                if (this[i] == lIndPkt) return true;
            }
            return false;
        }

        /// <summary>
        /// Prüfen ob Punktindex zum Poygon gehört
        /// </summary>
        /// <param name="lIndPkt">Index des Punktes</param>
        /// <returns>Gehör Punktindex zum Poygon ja: >-1 oder nein: -1</returns>
        public int PunktVonPolygonIndex(int lIndPkt)
        {
            for (int i = 0; i < m_alPktIndex.Count; i++)
            {
                if (this[i] == lIndPkt) return i;
            }
            return - 1;
        }

        /// <summary>
        /// Löschen des des Punktes im Polygon (nur Indexreduzierung)
        /// </summary>
        /// <param name="lIndPkt">Index des Punktes</param>
        public void DeletePunkt(int lIndPkt)
        {
            int inx = PunktVonPolygonIndex(lIndPkt);
            if(inx >= 0) this.RemoveAt(inx);
        }

        /// <summary>
        /// Indizies in den Polygonen nach sortieren Punkteliste ändern 
        /// </summary>
        /// <param name="IndPktOld">alter Punkteindex</param>
        /// <param name="IndPktNew">neuer Punkteindex</param>
        internal void ChangePktIndex(int IndPktOld, int IndPktNew)
        {
            for (int i = 0; i < m_alPktIndex.Count; i++)
            {
                if (this[i] == IndPktOld) this[i] = IndPktNew;
            }
        }

        /// <summary>
        /// Doppelte Punkte in der Serie löschen
        /// </summary>
        internal void CheckIdentPktInSerie()
        {
            //mindestens 2 Eintäge muß das Polygon noch aufweisen nach der Bereinigung
            if (m_alPktIndex == null || m_alPktIndex.Count <= 1) return;
            int i1, i2;
            for (int i = 0; i < m_alPktIndex.Count - 1; i++)
            {
                i1 = this[i];
                i2 = this[i + 1];
                while (i1 == i2)
                {
                    this.RemoveAt(i + 1);
                    // wenn der letzte Eintrag gelöscht wurde, dann alle Vergleiche beenden
                    if (i == m_alPktIndex.Count - 1) break;
                    i2 = this[i + 1];
                }
            }
        }

        /// <summary>
        /// Polygonpunkte in Bezug auf 1 Punkt im Gegenuhrzeigersinn orientieren
        /// </summary>
        internal void GegenUhrzeigersinn(CL_melbeVik_Punkte clPunkte)
        {
            int i, ind_a, ind_m, ind_e;

            //bei weniger als 3 Punkten ist eine Betrachtung sinnlos (abbrechen)
            if (m_alPktIndex.Count <= 2) return;

            // unten rechts liegenden Eckpunkt suchen
            ind_m = 0;
            Double x = clPunkte[this[ind_m]].m_dKoord.X;
            Double y = clPunkte[this[ind_m]].m_dKoord.Y;
            for (i = 1; i < m_alPktIndex.Count - 1; i++)
            {
                Double xAkt = clPunkte[this[i]].m_dKoord.X;
                Double yAkt = clPunkte[this[i]].m_dKoord.Y;
                if (yAkt <= y)
                {
                    if ((yAkt == y) && (xAkt > x)) continue;
                    ind_m = i;
                    x = xAkt;
                    y = yAkt;
                }
            }

            // Linksdrehsinn (siehe TRIDAT in Fortran)
            if (ind_m == 0)
            {
                ind_e = m_alPktIndex.Count - 2;
                ind_a = ind_m;
                ind_m = ind_m + 1;
            }
            else
            {
                ind_e = ind_m - 1;
                ind_a = ind_m;
                ind_m = ind_m + 1;
            }

            Double ang_1 = CLgtcTG.arcangle(0, clPunkte[this[ind_a]].m_dKoord, clPunkte[this[ind_e]].m_dKoord);
            Double ang_2 = CLgtcTG.arcangle(0, clPunkte[this[ind_a]].m_dKoord, clPunkte[this[ind_m]].m_dKoord);

            eTG_PolyOrder eLR;
            if (CLgtcTG.PARMLT(ang_2, ang_1)) eLR = eTG_PolyOrder.LINKS;
            else eLR = eTG_PolyOrder.RECHTS;

            //Drehsinn hat nicht den Drehsinn des Delaunay-Algorithmus (= "GEGEN UHRZEIGERSINN")
            //--> Dreieck drehen
            if (eLR == eTG_PolyOrder.RECHTS) m_alPktIndex.Reverse();
        }

        internal Point3D[] ToPunkteVektor(CL_melbeVik_Punkte clPunkte, out int nAnzahl, out Boolean bGeschlossen)
        {
            Point3D[] vPunkt = null;

            nAnzahl = 0;
            bGeschlossen = false;

            vPunkt = new Point3D[m_alPktIndex.Count];
            if (vPunkt == null) return null;

            for (int i = 0; i < m_alPktIndex.Count; i++) vPunkt[i] = new Point3D(clPunkte[this[i]].Koordinaten);

            nAnzahl = m_alPktIndex.Count;
            bGeschlossen = m_bGeschlossen;

            return vPunkt;
        }

        internal void Save(StreamWriter clWriter, CL_melbeVik_Punkte clPunkte)
        {
            for (int i = 0; i < m_alPktIndex.Count; i++)
            {
                //schreibe Index
                clWriter.WriteLine(clPunkte[this[i]].m_csPunktNr);
            }
            if (this.Closed == true && !(clPunkte[this[0]].m_csPunktNr.Equals(clPunkte[this[m_alPktIndex.Count - 1]].m_csPunktNr))) clWriter.WriteLine(clPunkte[this[0]].m_csPunktNr); 
        }

        internal void Save_V3(BinaryWriter clWriter)
        {
            //QUICK_FIX bei 3 identische Punkte im Polygon...!?
            if (m_bGeschlossen == true && m_alPktIndex.Count <= 3)
            {
                this.RemoveAt(this.m_alPktIndex.Count - 1);
                m_bGeschlossen = false;
            }

            //schreibe Parameter
            Int32 lGeschlossen = m_bGeschlossen ? 1 : 0;
            Int32 lTyp = (Int32)this.m_eTyp;
            clWriter.Write(m_alPktIndex.Count);
            clWriter.Write(lTyp);
            clWriter.Write(lGeschlossen);

            //Extremwerte
            clWriter.Write(m_dXmin);
            clWriter.Write(m_dXmax);
            clWriter.Write(m_dYmin);
            clWriter.Write(m_dYmax);

            //schreibe Index der Polygonpunkte
            for (int i = 0; i < m_alPktIndex.Count; i++) clWriter.Write(this[i]);
        }

        internal void Save(BinaryWriter clWriter)
        {

            //QUICK_FIX bei 3 identische Punkte im Polygon...!?
            if (m_bGeschlossen == true && m_alPktIndex.Count <= 3)
            {
                this.RemoveAt(this.m_alPktIndex.Count - 1);
                m_bGeschlossen = false;
            }

            //schreibe Parameter
            int lTyp = (int)m_eTyp; 
            clWriter.Write(m_alPktIndex.Count);
            clWriter.Write(lTyp);
            clWriter.Write(m_bGeschlossen);

            //Extremwerte
            clWriter.Write(m_dXmin);
            clWriter.Write(m_dXmax);
            clWriter.Write(m_dYmin);
            clWriter.Write(m_dYmax);

            //schreibe Index der Polygonpunkte
            for (int i = 0; i < m_alPktIndex.Count; i++) clWriter.Write(this[i]);
        }

        internal bool Load_V3(BinaryReader clReader, CL_melbeVik_Punkte clPunkte)
        {
            //Parameter einlesen
            int AnzPkt =  clReader.ReadInt32();
            int Typ = clReader.ReadInt32();
            int Closed = clReader.ReadInt32();
            this.m_bGeschlossen = Closed == 1;
            m_eTyp = (E_melbeVik_Poly)Typ;
            //Extremwerte einlesen
            m_dXmin = clReader.ReadDouble();
            m_dXmax = clReader.ReadDouble();
            m_dYmin = clReader.ReadDouble();
            m_dYmax = clReader.ReadDouble();

            //Punktindex einlesen
            for (int i = 0; i < AnzPkt; i++)
            {
                //lese Index
                int pkt_index = clReader.ReadInt32();
                this.Add(pkt_index);
            }

            //QUICK_FIX bei 3 identische Punkte im Polygon...!?
            if (m_bGeschlossen == true && AnzPkt <= 3)
            {
                this.RemoveAt(this.m_alPktIndex.Count - 1);
                m_bGeschlossen = false;
            }

            //Schauen, ob 1. bzw. letzte Punk ein Breaklinien- bzw. Flächenkante ist
            if (!clPunkte.DefinePktKantenTypVonBrk(this))
            {
                this.Clear();
                return false;
            }
            return true;
        }

        internal bool Load(BinaryReader clReader, CL_melbeVik_Punkte clPunkte)
        {
            //Parameter einlesen
            int AnzPkt =  clReader.ReadInt32();
            int Typ = clReader.ReadInt32();

            m_eTyp = (E_melbeVik_Poly)Typ;
            m_bGeschlossen = clReader.ReadBoolean();

            //Extremwerte einlesen
            m_dXmin = clReader.ReadDouble();
            m_dXmax = clReader.ReadDouble();
            m_dYmin = clReader.ReadDouble();
            m_dYmax = clReader.ReadDouble();

            //Punktindex einlesen
            for (int i = 0; i < AnzPkt; i++)
            {
                //lese Index
                int pkt_index = clReader.ReadInt32();
                this.Add(pkt_index);
            }

            //QUICK_FIX bei 3 identische Punkte im Polygon...!?
            if (m_bGeschlossen == true && AnzPkt <= 3)
            {
                this.RemoveAt(this.m_alPktIndex.Count - 1);
                m_bGeschlossen = false;
            }

            //Schauen, ob 1. bzw. letzte Punk ein Breaklinien- bzw. Flächenkante ist
            if (!clPunkte.DefinePktKantenTypVonBrk(this))
            {
                this.Clear();
                return false;
            }
            return true;
        }

        public CL_melbeVik_POLYGON ()
        {
            Init();
        }

        /// <summary>
        /// Polygonimport beim Einlesen von Polyline3D-Linien
        /// </summary>
        /// <param name="clPolyLine">Eingabepolyline</param>
        /// <param name="eType">Polygonart</param>
        /// <param name="clPunkte">Punkteliste der Punkte</param>
        /// <param name="dFangRadius">Fangradius</param>
        public CL_melbeVik_POLYGON(PolyLine3D clPolyLine, E_melbeVik_Poly eType, CL_melbeVik_Punkte clPunkte, Double dFangRadius)
        {
            int ind;

            this.Init();
            //Typ des Polygone setzen
            this.m_eTyp = eType;

            #region Indexpunkteliste füllen
            ind = -1;
            for (int i = 0; i < clPolyLine.Count; i++)
            {
                //wenn der Punkt noch nicht in der Liste ist, diesen anhängen
                if (!clPunkte.PunktExistiert(clPolyLine[i], dFangRadius, out ind)) clPunkte.AddNewPunkt(clPolyLine[i], null, out ind);
                //speichere in der Dreieckspunkteliste den jeweilgen Index des Punktes
                this.Add(ind);
            }
            this.m_bGeschlossen = clPolyLine.Closed;

            this.CheckUpClosed();
            #endregion
         
            #region Extremwerte bestimmen
            //Extremwerte bestimmen
            this.Extremwerte(clPunkte);
            #endregion
        }

        public CL_melbeVik_POLYGON Clone()
        {
            CL_melbeVik_POLYGON newKeyIndex = new CL_melbeVik_POLYGON();
            //Alle Nr-Elemente zufügen
            for (int i = 0; i < m_alPktIndex.Count; i++) newKeyIndex.m_alPktIndex.Add(this.m_alPktIndex[i]);
            newKeyIndex.m_eTyp = this.m_eTyp;
            newKeyIndex.m_bGeschlossen = this.m_bGeschlossen;
            newKeyIndex.m_dXmin= this.m_dXmin;
            newKeyIndex.m_dXmax = this.m_dXmax;
            newKeyIndex.m_dYmin = this.m_dYmin;
            newKeyIndex.m_dYmax = this.m_dYmax;
            return newKeyIndex;
        }

        public int this[int nIndex]
        {
            get
            {
                return m_alPktIndex[nIndex];
            }
            set
            {
                m_alPktIndex[nIndex] = value;
            }
        }

        public int Count 
        {
            get
            {
                return m_alPktIndex.Count;
            }
        }

        public bool Closed
        {
            get
            {
                return m_bGeschlossen;
            }
            set
            {
                m_bGeschlossen = value;
            }
        }

        public E_melbeVik_Poly PolyType
        {
            get
            {
                return m_eTyp;
            }
        }
    }
    /// <summary>
    /// Daten-Objekt für eine Liste von melbeVik_Polygons bzw. Zugriffsfunktionen auf diese Liste
    /// </summary>
    public class CL_melbeVik_POLYGONE
    {
        private List<CL_melbeVik_POLYGON> m_alPolygone = new List<CL_melbeVik_POLYGON>();


        public CL_melbeVik_POLYGONE()
        {
        }

        public CL_melbeVik_POLYGONE Clone()
        {
            CL_melbeVik_POLYGONE newPolygons = new CL_melbeVik_POLYGONE();
            for (int i = 0; i < this.m_alPolygone.Count; i++) newPolygons.m_alPolygone.Add(this.m_alPolygone[i].Clone());
            return newPolygons;
        }

        public CL_melbeVik_POLYGON this[int index]
        {
            get { return m_alPolygone[index]; }
        }

        public int Count
        {
            get { return this.m_alPolygone.Count; }
        }

        public void Clear()
        {
            for (int i = 0; i < m_alPolygone.Count; i++) this[i].Clear();
            this.m_alPolygone.Clear();
        }

        public void Add(CL_melbeVik_POLYGON clNewPolygon)
        {
            m_alPolygone.Add(clNewPolygon);
        }

        public void RemoveAt(int nIndex)
        {
            if ((nIndex >= 0) && (nIndex < Count)) m_alPolygone.RemoveAt(nIndex);
        }

        public int IndexOf(CL_melbeVik_POLYGON clAktPolygon)
        {
            return m_alPolygone.IndexOf(clAktPolygon);
        }


        ////////////////////////////////////////////////////
        //  zusätzliche interne Funktionen                //
        ////////////////////////////////////////////////////

        /// <summary>
        /// Indizies in den Polygonen nach sortieren und Punkteliste ändern 
        /// </summary>
        /// <param name="IndPktOld">alter Punkteindex</param>
        /// <param name="IndPktNew">neuer Punkteindex</param>
        internal void ChangePktIndex(int IndPktOld, int IndPktNew)
        {
            for (int i = 0; i < m_alPolygone.Count; i++) this[i].ChangePktIndex(IndPktOld, IndPktNew);
        }
    }
}
