using System;
using System.Collections.Generic;
using System.Text;

namespace aldenor
{
    namespace DGM
    {
        //=================================================================
        // CL_melbeVik_BLOCK
        //-----------------------------------------------------------------
        public class CL_melbeVik_BLOCK
        {
            //=================================================================
            // Member-Variablen
            private CL_melbeVik_App m_clApp;          // die Datenstruktur für das Programm

            // Struktur
            private int m_nId;                      // ID dieser Struktur(ID_Block der BLock-Tbl)
            private int m_nId_Modell;               // ID_Modell der Model-Tbl
            private int m_nId_Mother;               // ID_Block des Mutterblocks
            private int m_nLevel;                   // OLevel der Struktur
            private bool m_bNew;                    // Wurde neuer Eintrag
            private bool m_bModified;               // Wurde dieser Block geändert
            private bool m_bSelected;               // Ist dieses Block ausgewählt
            private GEO.Point3D m_PktMin;              // Minimum der Blockkoordinaten
            private GEO.Point3D m_PktMax;              // Maximum der Blockkoordinaten
            private GEO.Point3D m_Step;                // Blockschrittweiten
            private double m_dRichtung;             // Richtung der Blockausrichtung [gon]
            private double m_dEinfallen;            // Einfallen der Blockaussichtung [gon]
            private string m_csName;                // Name dieses Blocks

            private double m_dSinus;                // Richtungsinus
            private double m_dCosinus;              // Richtungscosinus
            private double m_dSinEinf;              // Einfallensinus
            private double m_dCosEinf;              // Einfallenscosinus

            private int[] m_nIndMinMoBlk = new int[3];  // Minimum-Block-Indizes im Mutterblock
            private int[] m_nIndMaxMoBlk = new int[3];  // Maximum-Block-Indizes im Mutterblock
            private int[] m_nAnzBlk = new int[3];       // Anzahl der Blöcke je Richtung in diesem Block
            /*      Richtung[55]
             *     /
             *    +--Einfallen[40]
             *   /|
             *  + |
             * 0 +
             */

            private CL_melbeVik_BLOCK m_clNextBlock;    // Liste - nächster Block
            private CL_melbeVik_BLOCK m_clMotherBlock;  // Mutterblock(der, in den verfeinert wird)

            // teilverfeinert Flag
            // Feldergig 0: unverfeinert; 1: es gibt Unterblöcke; -1: in diesem Block wird nachoben hin gemittelt
            private int[,,] m_vnSubFlag = null; // Flag für Teil-Block-Verfeinerung [m_nAnzBlk[0],m_nAnzBlk[1],m_nAnzBlk[2]]


            // Values (Block - Volumen - Attribute)
            private CL_melbeVik_BLOCK_VOL_ATT[,,] m_vclWerte = null;  // Spannungen[m_nAnzBlk[0],m_nAnzBlk[1],m_nAnzBlk[2]]

            // USE_FUNCTION_POINTER
            private aldenorFktChkUsrBreak m_FktCheckUserBreak = null; // Abbruch-Abfragefunktion


            //=================================================================
            // Konstruktoren

            /// <summary>
            /// Konstruktor ohne Übergaben
            /// </summary>
            public CL_melbeVik_BLOCK()
            {
                m_clApp = null;
                m_FktCheckUserBreak = null;
                Initialize();
            }//CL_melbeVik_BLOCK()

            /// <summary>
            /// Konstruktor mit Übergabe
            /// </summary>
            /// <param name="clApp"></param>
            /// <param name="FktCheckUserBreak"></param>
            public CL_melbeVik_BLOCK(CL_melbeVik_App clApp, aldenorFktChkUsrBreak FktCheckUserBreak)
            {
                m_clApp = clApp;
				m_FktCheckUserBreak = FktCheckUserBreak;
                Initialize();
            }

            /// <summary>
            /// ID von CL_melbeVik_BLOCK
            /// </summary>
            public int ID
            {
                get { return m_nId; }
            }

            /// <summary>
            /// ID_Modell von CL_melbeVik_BLOCK
            /// </summary>
            public int ID_Modell
            {
                get { return m_nId_Modell; }
            }

            /// <summary>
            /// Name von CL_melbeVik_BLOCK
            /// </summary>
            public string Name
            {
                get { return m_csName; }
                set { m_csName= value; }
            }

            /// <summary>
            /// Level von CL_melbeVik_BLOCK
            /// </summary>
            public int Level
            {
                get { return m_nLevel; }
            }

            /// <summary>
            /// New von CL_melbeVik_BLOCK
            /// </summary>
            public bool IsNew
            {
                get { return m_bNew; }
                set { m_bNew = value; }
            }

            /// <summary>
            /// Anzahl Blöcke in den Richtungen
            /// </summary>
            public int[] CountBlock
            {
                get { return m_nAnzBlk; }
            }


            /// <summary>
            /// Koordinaten minimum von CL_melbeVik_BLOCK
            /// </summary>
            public GEO.Point3D PktMin
            {
                get { return m_PktMin; }
                set { m_PktMin.Set(value); }
            }

            /// <summary>
            /// Koordinaten maximum von CL_melbeVik_BLOCK
            /// </summary>
            public GEO.Point3D PktMax
            {
                get { return m_PktMax; }
                set { m_PktMax.Set(value); }
            }

            /// <summary>
            /// Schrittweite in die Richtungen von CL_melbeVik_BLOCK
            /// </summary>
            public GEO.Point3D Step
            {
                get { return m_Step; }
                set { m_Step.Set(value); }
            }

            /// <summary>
            /// Blockrotation von CL_melbeVik_BLOCK
            /// </summary>
            public double Rotation
            {
                get { return m_dRichtung; }
                set { m_dRichtung= value; }
            }

            /// <summary>
            /// Blockeinfallen von CL_melbeVik_BLOCK
            /// </summary>
            public double Einfallen
            {
                get { return m_dEinfallen; }
                set { m_dEinfallen = value; }
            }

            /// <summary>
            /// Blockparameter Teilflag
            /// </summary>
            public int[,,] SubFlag
            {
                get { return m_vnSubFlag; }
            }

            /// <summary>
            /// Indexminimum im Block
            /// </summary>
            public int[] IndexMinMoBlk
            {
                get { return m_nIndMinMoBlk; }
                set {m_nIndMinMoBlk = value;}
            }

            /// <summary>
            /// Indexmaximum im Block
            /// </summary>
            public int[] IndexMaxMoBlk
            {
                get { return m_nIndMaxMoBlk; }
                set { m_nIndMaxMoBlk = value; }
            }

            /// <summary>
            /// Block-Liste: nächster Block
            /// </summary>
            public CL_melbeVik_BLOCK NextBlock
            {
                get { return m_clNextBlock; }
                set { m_clNextBlock = value; }
            }

            /// <summary>
            /// Mutterblock
            /// </summary>
            public CL_melbeVik_BLOCK MotherBlock
            {
                get { return m_clMotherBlock; }
                set { m_clMotherBlock = value; }
            }

            /// <summary>
            /// alle Werte im Block
            /// </summary>
            public CL_melbeVik_BLOCK_VOL_ATT[, ,] VOL_ATT_Values
            {
                get { return m_vclWerte; }
            }


            /// <summary>
            /// Initialisierung des CL_melbeVik_BLOCKs
            /// </summary>
            public void Initialize()
            {
                m_csName = "NN";
                m_nId = -1;
                m_nId_Modell = -1;
                m_nId_Mother = -1;
                m_nLevel = 0;
                m_bNew = false;
                m_bModified = false;
                m_bSelected = false;
                m_PktMin = new GEO.Point3D();
                m_PktMax = new GEO.Point3D(1000.0, 1000.0, 100.0);
                m_Step = new GEO.Point3D(25.0, 25.0, 25.0);
                m_nAnzBlk[0] = 40;
                m_nAnzBlk[1] = 40;
                m_nAnzBlk[2] = 4;
                m_nIndMinMoBlk[0] = 0;
                m_nIndMinMoBlk[1] = 0;
                m_nIndMinMoBlk[2] = 0;
                m_nIndMaxMoBlk[0] = 40;
                m_nIndMaxMoBlk[1] = 40;
                m_nIndMaxMoBlk[2] = 4;
                m_dRichtung = 0.0;
                m_dEinfallen = 0.0;
                m_dSinus = 0.0;
                m_dCosinus = 1.0;
                m_dSinEinf = 0.0;
                m_dCosEinf = 1.0;

                m_vnSubFlag = null;
                m_vclWerte = null;
                m_clNextBlock = null;
                m_clMotherBlock = null;
            }//void Initialize()

            /// <summary>
            /// allociert den Speicher für die Werte im Block
            /// </summary>
            /// <returns></returns>
            public bool AllocVolAtt()
            {
                m_vclWerte = null;

                m_vclWerte = new CL_melbeVik_BLOCK_VOL_ATT[m_nAnzBlk[0], m_nAnzBlk[1],m_nAnzBlk[2]];
                if (m_vclWerte == null)
                    return false;

                for (int f = 0; f < m_nAnzBlk[0]; f++)
                    for (int h = 0; h < m_nAnzBlk[1]; h++)
                        for (int i = 0; i < m_nAnzBlk[2]; i++)
                        {
                            m_vclWerte[f, h, i] = new CL_melbeVik_BLOCK_VOL_ATT();
                            if (m_vclWerte[f, h, i] == null)
                                return false;
                        }
                return true;
            }//bool AllocVolAtt()

            /// <summary>
            /// gibt den Speicher für die Werte im Block frei
            /// </summary>
            internal void FreeVolAtt()
            {
                if (m_vclWerte != null)
                    m_vclWerte = null;
            }// void FreeVolAtt()

            /// <summary>
            /// gibt den Speicher des CL_melbeVik_BLOCKs frei
            /// </summary>
            internal void Free()
            {
                if (m_clNextBlock != null)
                {
                    m_clNextBlock.Free();
                    m_clNextBlock = null;
                }

                if (m_vnSubFlag != null)
                    m_vnSubFlag = null;

                FreeVolAtt();
                Initialize();
            }//void Free()

            /// <summary>
            ///  wählt aus den Blockobjekten das mit der ID aus
            /// </summary>
            /// <param name="nId"></param>
            /// <returns></returns>
            public CL_melbeVik_BLOCK GetMotherBlock(int nId)
            {
                for (CL_melbeVik_BLOCK clMyEntity = this; clMyEntity != null; clMyEntity = clMyEntity.m_clNextBlock)
                {
                    if (clMyEntity.m_nId == nId)
                        return clMyEntity;
                }
                return null;
            }//CL_melbeVik_BLOCK GetMotherBlock(int nId)

            /// <summary>
            /// erstellt einen SubBlock
            /// </summary>
            /// <returns></returns>
            public CL_melbeVik_BLOCK CreateSubBlock()
            {
                CL_melbeVik_BLOCK clSBlk = new CL_melbeVik_BLOCK(m_clApp, m_FktCheckUserBreak);

                clSBlk.m_bNew = true;
                clSBlk.m_nId = -1;
                clSBlk.m_nId_Modell = this.m_nId_Modell;
                clSBlk.m_nId_Mother = m_nId;
                clSBlk.m_nLevel = m_nLevel + 1;
                clSBlk.m_Step.Set(m_Step.X * 0.5, m_Step.Y * 0.5, m_Step.Z * 0.5);

                for (int ri = 0; ri < 3; ri++)
                {
                    clSBlk.m_nIndMinMoBlk[ri] = 0;
                    clSBlk.m_nIndMaxMoBlk[ri] = m_nAnzBlk[ri];
                    clSBlk.m_nAnzBlk[ri] = m_nAnzBlk[ri] * 2;
                }

                clSBlk.m_dRichtung = m_dRichtung;
                clSBlk.m_dSinus = m_dSinus;
                clSBlk.m_dCosinus = m_dCosinus;
                clSBlk.m_dEinfallen = m_dEinfallen;
                clSBlk.m_dSinEinf = m_dSinEinf;
                clSBlk.m_dCosEinf = m_dCosEinf;

                clSBlk.m_clMotherBlock = this;

                return clSBlk;
            }//CL_melbeVik_BLOCK CreateSubBlock()



            /// <summary>
            /// setzt die Flags ob Teilblöcke gerechnet werden
            /// </summary>
            /// <returns></returns>
            public bool SetSubFlags()
            {
                int ix, iy, iz;
                CL_melbeVik_BLOCK clSubBlk = this;
                CL_melbeVik_BLOCK clMotherBlock;

                // erst m_vnSubFlag für alle Blöcke Speicher anlegen und Felder mit 0 initiaalisieren
                for (; clSubBlk != null; clSubBlk = clSubBlk.m_clNextBlock)
                {
                    clSubBlk.m_vnSubFlag = new int[clSubBlk.m_nAnzBlk[0], clSubBlk.m_nAnzBlk[1], clSubBlk.m_nAnzBlk[2]];

                    if (clSubBlk.m_vnSubFlag == null)
                        return false;
                    
                    for (int nId = 0; nId < clSubBlk.m_nAnzBlk[0]; nId++)
                        for (int ih = 0; ih < clSubBlk.m_nAnzBlk[1]; ih++)
                            for (int nIz = 0; nIz < clSubBlk.m_nAnzBlk[2]; nIz++)
                                clSubBlk.m_vnSubFlag[nId, ih, nIz] = 0;
                }


            // für alle Unterblöcke daruf prüfen, ob Mutterblock vorhanden ist; wenn ja Flags in Mutterblock setzen
                clSubBlk = this;
                while (clSubBlk != null)
                {
                    if ((clSubBlk.m_nLevel == 0) || (clSubBlk.m_clMotherBlock == null))
                    {
                        clSubBlk = clSubBlk.m_clNextBlock;
                        continue;
                    }
                    clMotherBlock = clSubBlk.m_clMotherBlock;

                    for (iz = clSubBlk.m_nIndMinMoBlk[2]; iz < clSubBlk.m_nIndMaxMoBlk[2]; iz++)
                        for (iy = clSubBlk.m_nIndMinMoBlk[1]; iy < clSubBlk.m_nIndMaxMoBlk[1]; iy++)
                            for (ix = clSubBlk.m_nIndMinMoBlk[0]; ix < clSubBlk.m_nIndMaxMoBlk[0]; ix++)
                                clMotherBlock.m_vnSubFlag[ix, iy, iz]++;

                    clSubBlk = clSubBlk.m_clNextBlock;
                }//while (clSubBlk)

                return true;
            }//bool SetSubFlags()

            /// <summary>
            /// setzt diem Farben im Block entsprechend der Farbskala
            /// </summary>
            /// <param name="bOnlyDefinedValues"></param>
            /// <param name="clAktFbSkala"></param>
            public void SetFarben(bool bOnlyDefinedValues, CL_melbeVik_ColorScale clAktFbSkala)
            {
                if (m_vclWerte == null)
                    return;
                int ir, ih;
                for (int iz = 0; iz < m_nAnzBlk[2]; iz++)
                    for (ir = 0; ir < m_nAnzBlk[0]; ir++)
                        for (ih = 0; ih < m_nAnzBlk[1];ih++ )
                            if (bOnlyDefinedValues && !(m_vclWerte[ir, ih, iz].bDefined))
                                m_vclWerte[ir, ih, iz].clFarbe = System.Drawing.Color.White;
                            else
                                m_vclWerte[ir, ih, iz].clFarbe = clAktFbSkala.GetColor(m_vclWerte[ir, ih, iz].dWert);
            }//void SetFarben(bool bOnlyDefinedValues, CL_melbeVik_ColorScale clAktFbSkala)

            /// <summary>
            /// setzt in Blöcken den Prozentsatz des Volumens des Tetraeders zum Hexaeder
            /// </summary>
            public void SetVolProzente()
            {
                long ri, ih, iz;
                double dMax;

                dMax = m_Step.Z * m_dCosEinf * m_Step.Y * m_Step.X;

                if (dMax == 0.0)
                    return;
                else
                    dMax /= 100.0;

                for (iz = 0; iz < m_nAnzBlk[2]; iz++)
                    for (ih = 0; ih < m_nAnzBlk[1]; ih++)
                        for (ri = 0; ri < m_nAnzBlk[0]; ri++)
                            m_vclWerte[ri, ih, iz].dWert /= dMax;
            }


            //================================================================================
            // Punktkoordinatenermittlung
            /// <summary>
            /// ermittelt die Koordinaten in den CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="Punkt"></param>
            /// <param name="ir"></param>
            /// <param name="ih"></param>
            /// <param name="iz"></param>
            public void PunktKoordinaten(GEO.Point3D Punkt, int ir, int ih, int iz)
            {
                double dCosEinfH = m_Step.Y * m_dCosEinf;

                Punkt.X = m_PktMin.X + m_Step.X * ir * m_dCosinus + dCosEinfH * ih * m_dSinus;
                Punkt.Y = m_PktMin.Y - m_Step.X * ir * m_dSinus + dCosEinfH * ih * m_dCosinus;
                Punkt.Z = m_PktMin.Z - ih * m_Step.Y * m_dSinEinf + iz * m_Step.Z;
            }

            /// <summary>
            /// ermittelt die Koordinaten in den CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="ir"></param>
            /// <param name="ih"></param>
            /// <param name="iz"></param>
            /// <returns></returns>
            public GEO.Point3D PunktKoordinaten(int ir, int ih, int iz)
            {
                double dCosEinfH;
                GEO.Point3D Punkt = new GEO.Point3D();

                dCosEinfH = m_Step.Y * m_dCosEinf;

                Punkt.X = m_PktMin.X + m_Step.X * ir * m_dCosinus + dCosEinfH * ih * m_dSinus;
                Punkt.Y = m_PktMin.Y - m_Step.X * ir * m_dSinus + dCosEinfH * ih * m_dCosinus;
                Punkt.Z = m_PktMin.Z - ih * m_Step.Y * m_dSinEinf + iz * m_Step.Z;
                return Punkt;
            }

            /// <summary>
            /// gibt die Koordinaten des Mittelunkt des Elementes im CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="Punkt"></param>
            /// <param name="ir"></param>
            /// <param name="ih"></param>
            /// <param name="iz"></param>
            public void MittelpunktKoordinaten(GEO.Point3D Punkt, int ir, int ih, int iz)
            {
                double dCosEinfH, dr, dh, dz;

                dr = ir + 0.5;
                dh = ih + 0.5;
                dz = iz + 0.5;

                dCosEinfH = m_Step.Y * m_dCosEinf;
                Punkt.X = m_PktMin.X + m_Step.X * dr * m_dCosinus + dCosEinfH * dh * m_dSinus;
                Punkt.Y = m_PktMin.Y - m_Step.X * dr * m_dSinus + dCosEinfH * dh * m_dCosinus;
                Punkt.Z = m_PktMin.Z - dh * m_Step.Y * m_dSinEinf + dz * m_Step.Z;
            }

            /// <summary>
            /// ermittelt die Koordinaten des Mittelunkt des Elementes im CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="ir"></param>
            /// <param name="ih"></param>
            /// <param name="iz"></param>
            /// <returns></returns>
            public GEO.Point3D MittelpunktKoordinaten(int ir, int ih, int iz)
            {
                double dCosEinfH, dr, dh, dz;
                GEO.Point3D Punkt = new GEO.Point3D();

                dr = ir + 0.5;
                dh = ih + 0.5;
                dz = iz + 0.5;

                dCosEinfH = m_Step.Y * m_dCosEinf;
                Punkt.X = m_PktMin.X + m_Step.X * dr * m_dCosinus + dCosEinfH * dh * m_dSinus;
                Punkt.Y = m_PktMin.Y - m_Step.X * dr * m_dSinus + dCosEinfH * dh * m_dCosinus;
                Punkt.Z = m_PktMin.Z - dh * m_Step.Y * m_dSinEinf + dz * m_Step.Z;
                return Punkt;
            }

            /// <summary>
            /// ermittelt die Koordinaten im CL_melbeVik_BLOCK mit Z-Faktor
            /// </summary>
            /// <param name="Punkt"></param>
            /// <param name="ir"></param>
            /// <param name="ih"></param>
            /// <param name="iz"></param>
            /// <param name="dFaktorZ"></param>
            public void PunktKoordFaktor(GEO.Point3D Punkt, int ir, int ih, int iz, double dFaktorZ)
            {
                double dCosEinfH;
                CL_melbeVik_BLOCK clBlk, clBlk2;

                dCosEinfH = m_Step.Y * m_dCosEinf;
                Punkt.X = m_PktMin.X + m_Step.X * ir * m_dCosinus + dCosEinfH * ih * m_dSinus;
                Punkt.Y = m_PktMin.Y - m_Step.X * ir * m_dSinus + dCosEinfH * ih * m_dCosinus;
                if (dFaktorZ == 1.0)
                    Punkt.Z = m_PktMin.Z - ih * m_Step.Y * m_dSinEinf + iz * m_Step.Z;
                else
                {
                    double dZsumme = iz * m_Step.Z * dFaktorZ - ih * m_Step.Y * m_dSinEinf;
                    // alle Mutterblöcke  durchlaufen
                    clBlk = this;
                    clBlk2 = clBlk.m_clMotherBlock;
                    while (clBlk2 != null)
                    {
                        dZsumme += clBlk.m_nIndMinMoBlk[2] * clBlk2.m_Step.Z * dFaktorZ
                                                   - clBlk.m_nIndMinMoBlk[1] * clBlk2.m_Step.Y * m_dSinEinf;
                        clBlk = clBlk2;
                        clBlk2 = clBlk.m_clMotherBlock;
                    }
                    Punkt.Z = clBlk.m_PktMin.Z + dZsumme;
                }
            }//void PunktKoordFaktor(GEO.Point3D Punkt, int ir, int ih, int iz, double dFaktorZ)

            /// <summary>
            /// Transformation der GK-Koordinaten in Blockkoordinaten
            /// </summary>
            /// <param name="PktBlock"></param>
            /// <param name="PktGk"></param>
            public void TransGkToBlockKoord(GEO.Point3D PktBlock, GEO.Point3D PktGk)
            {
                PktBlock.X = PktGk.X * m_dCosinus - PktGk.Y * m_dSinus;
                PktBlock.Y = PktGk.X * m_dSinus + PktGk.Y * m_dCosinus;
                PktBlock.Z = PktGk.Z;
            }

            /// <summary>
            /// Transformation der GK-Koordinaten in Blockkoordinaten
            /// </summary>
            /// <param name="PktGk"></param>
            /// <returns></returns>
            public GEO.Point3D TransGkToBlockKoord(GEO.Point3D PktGk)
            {
                GEO.Point3D Punkt = new GEO.Point3D();

                Punkt.X = PktGk.X * m_dCosinus - PktGk.Y * m_dSinus;
                Punkt.Y = PktGk.X * m_dSinus + PktGk.Y * m_dCosinus;
                Punkt.Z = PktGk.Z;
                return Punkt;
            }
            //================================================================================

            /// <summary>
            /// ermittelt die Gitteranzahl im CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="bDoAnzZ"></param>
            public void BlockGroesseErmitteln(bool bDoAnzZ)
            {
                GEO.Point3D Punkt = new GEO.Point3D();
                GEO.Point3D Akt = new GEO.Point3D();
                GEO.Point3D Endp = new GEO.Point3D();
                double dCosEinfH;

                m_dSinus = Math.Sin(TG.CLgtcTG.RADIANSG(m_dRichtung));
                m_dCosinus = Math.Cos(TG.CLgtcTG.RADIANSG(m_dRichtung));

                m_dSinEinf = Math.Sin(TG.CLgtcTG.RADIANSG(m_dEinfallen));
                m_dCosEinf = Math.Cos(TG.CLgtcTG.RADIANSG(m_dEinfallen));

                TransGkToBlockKoord(Punkt, m_PktMin); //Blockkoordinaten min
                TransGkToBlockKoord(Endp, m_PktMax); // Blockkoordinaten max

                if (Punkt.X > Endp.X)
                {
                    Akt.X = Punkt.X;
                    Punkt.X = Endp.X;
                    Endp.X = Akt.X;
                }
                if (Punkt.Y > Endp.Y)
                {
                    Akt.Y = Punkt.Y;
                    Punkt.Y = Endp.Y;
                    Endp.Y = Akt.Y;
                }
                Akt.Set(Punkt);
                m_nAnzBlk[0] = 0;

                while (Akt.X < Endp.X - m_Step.X * 0.001)
                {
                    Akt.X += m_Step.X;
                    m_nAnzBlk[0]++;
                }

                m_nAnzBlk[1] = 0;
                dCosEinfH = m_Step.Y * m_dCosEinf;
                while (Akt.Y < Endp.Y - dCosEinfH * 0.001)
                {
                    Akt.Y += dCosEinfH;
                    m_nAnzBlk[1]++;
                }

                // W E N N   z
                if (bDoAnzZ)
                {
                    PunktKoordinaten(Akt, m_nAnzBlk[0], m_nAnzBlk[1], 0);
                    m_nAnzBlk[2] = 0;
                    while (Akt.Z < Endp.Z - m_Step.Z * 0.001)
                    {
                        Akt.Z += m_Step.Z;
                        m_nAnzBlk[2]++;
                    }
                }//if (bDoAnzZ)

                PunktKoordinaten(m_PktMax, m_nAnzBlk[0], m_nAnzBlk[1], m_nAnzBlk[2]);
            }//void BlockGroesseErmitteln(bool bDoAnzZ)

            /// <summary>
            /// setzt den Blockmaximalpunkt
            /// </summary>
            public void SetSinPktMax()
            {
                m_dSinus = Math.Sin(TG.CLgtcTG.RADIANSG(m_dRichtung));
                m_dCosinus = Math.Cos(TG.CLgtcTG.RADIANSG(m_dRichtung));

                m_dSinEinf = Math.Sin(TG.CLgtcTG.RADIANSG(m_dEinfallen));
                m_dCosEinf = Math.Cos(TG.CLgtcTG.RADIANSG(m_dEinfallen));


                PunktKoordinaten(m_PktMax, m_nAnzBlk[0], m_nAnzBlk[1], m_nAnzBlk[2]);
            }//void SetSinPktMax()



            /// <summary>
            /// ermittelt die Rasterindizes eines Punktes im CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="point">Koordinaten im CL_melbeVik_BLOCK</param>
            /// <param name="ix">x : Rasterindex im CL_melbeVik_BLOCK</param>
            /// <param name="iy">y : Rasterindex im CL_melbeVik_BLOCK</param>
            /// <param name="iz">z : Rasterindex im CL_melbeVik_BLOCK</param>
            public bool GetIndizes(GEO.Point3D point, out int ix, out int iy, out int iz)
            {
                GEO.Point3D PtBlkMin = new GEO.Point3D();    // Blockkoordinaten min
                GEO.Point3D PtBlock = new GEO.Point3D();     // Blockkoordinaten des Punktes
                GEO.Point3D PtAkt = new GEO.Point3D();       // Aktuelle Blockkoordinaten
                GEO.Point3D PtZ = new GEO.Point3D();         // Z-Koordinaten
                int[] nAnzBlk = new int[3];
                double dCosEinfH;
                int ind;
                bool ret = true;

                TransGkToBlockKoord(PtBlkMin, m_PktMin);    //Block-Mindestkoordinaten
                TransGkToBlockKoord(PtBlock, point);        // Punktkoordinaten ActPnt

                // ActPnt vs. BlockMindestkoordinaten 
                PtAkt.Set(PtBlkMin);
                if (PtBlock.X < PtAkt.X) ret = false;
                nAnzBlk[0] = 0;
                while (PtAkt.X < PtBlock.X - m_Step.X * 0.001)
                {
                    PtAkt.X += m_Step.X;
                    nAnzBlk[0]++;
                }

                if (PtBlock.Y < PtAkt.Y) ret = false;

                nAnzBlk[1] = 0;
                dCosEinfH = m_Step.Y * m_dCosEinf;
                while (PtAkt.Y < PtBlock.Y - dCosEinfH * 0.001)
                {
                    PtAkt.Y += dCosEinfH;
                    nAnzBlk[1]++;
                }

                PunktKoordinaten(PtZ, nAnzBlk[0], nAnzBlk[1], 0);
                if (PtBlock.Z < PtZ.Z) ret = false;

                nAnzBlk[2] = 0;
                while (PtZ.Z < PtBlock.Z - m_Step.Z * 0.001)
                {
                    PtZ.Z += m_Step.Z;
                    nAnzBlk[2]++;
                }

                for (ind = 0; ind < 3; ind++)
                {
                    if (nAnzBlk[ind] > m_nAnzBlk[ind]) 
                    {
                        nAnzBlk[ind] = m_nAnzBlk[ind];
                        ret = false;
                    }
                }

                ix = nAnzBlk[0];
                iy = nAnzBlk[1];
                iz = nAnzBlk[2];

                return ret;
            }//bool GetIndizes(GEO.Point3D point, out int ix, out int iy, out int iz)


            /// <summary>
            /// ermittelt die Elementindizes eines Punktes im CL_melbeVik_BLOCK
            /// </summary>
            /// <param name="point">Koordinaten im CL_melbeVik_BLOCK</param>
            /// <param name="ix">x : Rasterindex im CL_melbeVik_BLOCK</param>
            /// <param name="iy">y : Rasterindex im CL_melbeVik_BLOCK</param>
            /// <param name="iz">z : Rasterindex im CL_melbeVik_BLOCK</param>
            internal bool GetElementIndizes(GEO.Point3D point, out int ix, out int iy, out int iz)
            {
                GEO.Point3D PtBlkMin = new GEO.Point3D();    // Blockkoordinaten min
                GEO.Point3D PtBlock = new GEO.Point3D();     // Blockkoordinaten des Punktes
                int[] nAnzBlk = new int[3];
                double dCosEinfH;
                bool ret = true;

                TransGkToBlockKoord(PtBlkMin, m_PktMin);    //Block-Mindestkoordinaten
                TransGkToBlockKoord(PtBlock, point);        // Punktkoordinaten ActPnt

                dCosEinfH = m_Step.Y * m_dCosEinf;

                // X -  Achse
                nAnzBlk[0] = (int)((PtBlock.X - PtBlkMin.X + m_Step.X * 0.0001) / m_Step.X);

                // Y -  Achse
                nAnzBlk[1] = (int)((PtBlock.Y - PtBlkMin.Y + m_Step.Y * 0.0001) / dCosEinfH);

                // Z -  Achse
                nAnzBlk[2] = (int)((PtBlock.Z - PtBlkMin.Z + nAnzBlk[1] * m_Step.Y * m_dSinEinf + m_Step.Z * 0.0001) / m_Step.Z);

                ix = nAnzBlk[0];
                iy = nAnzBlk[1];
                iz = nAnzBlk[2];

                return ret;
            }//bool GetElementIndizes(GEO.Point3D point, out int ix, out int iy, out int iz)

            /// <summary>
            /// erstellt eine Struktur-Tablle
            /// </summary>
            /// <param name="clTblBlk">out: Übergabeliste anhand der Namen</param>
            /// <returns></returns>
            public bool CreateStructureTbl(aldenor.Tools.CL_aldenorTypeTable clTblBlk)
            {
                clTblBlk.Clear();
                for (CL_melbeVik_BLOCK clBlk = this; clBlk != null; clBlk = clBlk.m_clNextBlock)
                    clTblBlk.AddToList(clBlk.m_nId, clBlk.m_nLevel, clBlk.m_csName);

                if (clTblBlk.Count == 0)
                    return false;

                return true;
            }//bool CreateStructureTbl(aldenor.Tools.CL_aldenorTypeTable clTblBlk)

            /// <summary>
            /// setzt für die Blöcke die Selection Marker
            /// </summary>
            /// <param name="clTblBlk"></param>
            /// <param name="clAktSelBlock">out: derzeit ausgewählt Blöcke</param>
            /// <returns></returns>
            internal int SetSelectionSet(aldenor.Tools.CL_aldenorTypeTable clTblBlk, ref CL_melbeVik_BLOCK clAktSelBlock)
            {
                int nSelected = 0;
                CL_melbeVik_BLOCK clBlk = this;
                for (int i = 0; i < clTblBlk.Count; i++)
                {
                    if (clTblBlk[i].m_bSelected)
                    {
                        clBlk.m_bSelected = true;
                        clAktSelBlock = clBlk;
                        nSelected++;
                    }
                    else
                        clBlk.m_bSelected = false;

                    clBlk = clBlk.m_clNextBlock;
                }
                return nSelected;
            }//int SetSelectionSet(aldenor.Tools.CL_aldenorTypeTable clTblBlk, ref CL_melbeVik_BLOCK clAktSelBlock)

            /// <summary>
            ///  ermittle die BlockRasterEinträge eines DGM-Dreicks
            /// </summary>
            /// <param name="clDreieck"></param>
            /// <param name="iRasXmin"></param>
            /// <param name="iRasXmax"></param>
            /// <param name="iRasYmin"></param>
            /// <param name="iRasYmax"></param>
            private void WelcheRasterElemente(CL_melbeVik_VolTriang clDreieck,
                                       out int iRasXmin, out int iRasXmax, out int iRasYmin, out int iRasYmax)
            {
                int i;
                double dCosEinfH, dXmin, dXmax, dYmin, dYmax, dPkt, dR0H0, dX, dY;

                dR0H0 = GEO.aldenorGeo.TransR(m_PktMin.X, m_PktMin.Y, m_dSinus, m_dCosinus);
                dX = GEO.aldenorGeo.TransH(m_PktMin.X, m_PktMin.Y, m_dSinus, m_dCosinus);
                dPkt = GEO.aldenorGeo.TransR(clDreieck.m_Koordinaten[0].X, clDreieck.m_Koordinaten[0].Y, m_dSinus, m_dCosinus);
                dY = GEO.aldenorGeo.TransH(clDreieck.m_Koordinaten[0].X, clDreieck.m_Koordinaten[0].Y, m_dSinus, m_dCosinus);
                dXmin = dPkt - dR0H0;
                dYmin = dY - dX;
                dXmax = dXmin;
                dYmax = dYmin;
                for (i = 1; i < 3; i++)
                {
                    dPkt = GEO.aldenorGeo.TransR(clDreieck.m_Koordinaten[i].X, clDreieck.m_Koordinaten[i].Y, m_dSinus, m_dCosinus);
                    dY = GEO.aldenorGeo.TransH(clDreieck.m_Koordinaten[i].X, clDreieck.m_Koordinaten[i].Y, m_dSinus, m_dCosinus);
                    dXmin = Math.Min(dPkt - dR0H0, dXmin);
                    dYmin = Math.Min(dY - dX, dYmin);
                    dXmax = Math.Max(dPkt - dR0H0, dXmax);
                    dYmax = Math.Max(dY - dX, dYmax);
                }
                dCosEinfH = m_Step.Y * m_dCosEinf;
                iRasXmin = (int)(dXmin / m_Step.X);
                iRasYmin = (int)(dYmin / dCosEinfH);
                iRasXmax = (int)(dXmax / m_Step.X);
                iRasYmax = (int)(dYmax / dCosEinfH);
                if (iRasXmin < 0)
                    iRasXmin = 0;
                if (iRasYmin < 0)
                    iRasYmin = 0;
                while (iRasXmax * m_Step.X < dXmax)
                    iRasXmax++;
                if (iRasXmax > m_nAnzBlk[0])
                    iRasXmax = m_nAnzBlk[0];
                while (iRasYmax * dCosEinfH < dYmax)
                    iRasYmax++;
                if (iRasYmax > m_nAnzBlk[1])
                    iRasYmax = m_nAnzBlk[1];
            }//void WelcheRasterElemente(CL_melbeVik_VolTriang clDreieck, out int iRasXmin, out int iRasXmax, out int iRasYmin, out int iRasYmax)

            /// <summary>
            /// Rasterbasierte Volumenberechnung
            /// </summary>
            /// <param name="clAbAufRas"></param>
            /// <param name="clDreieckL"></param>
            /// <param name="clDreieckH"></param>
            /// <param name="nHoriz"></param>
            /// <param name="dZBezug"></param>
            void RasterMassendifferenz(CL_melbeVik_AufAbtragRaster clAbAufRas, CL_melbeVik_VolTriang clDreieckL, CL_melbeVik_VolTriang clDreieckH, 
                                        int nHoriz, double dZBezug)
            {
                int i, ir, iz, n;
                int iRasHmax = 0;
                int iRasXmin, iRasXmax, iRasYmin, iRasYmax;
                eDgmBLOCK_Compare ivert;

                CL_melbeVik_Vol2Triang clVol2T = new CL_melbeVik_Vol2Triang();
                CL_melbeVik_VolFlaeche clAktFl = null;
                CL_melbeVik_VolTriang clDreieck = new CL_melbeVik_VolTriang();
                CL_melbeVik_VolTriang clSchnDreieck = new CL_melbeVik_VolTriang();

                GEO.Point3D[] PunktKoord = new GEO.Point3D[3];

                double[] dZDR = new double[3];
                double[] dZHR = new double[3];
                double dDZD, dVolumen;

                PunktKoord[0] = new GEO.Point3D();
                PunktKoord[1] = new GEO.Point3D();
                PunktKoord[2] = new GEO.Point3D();

                // ermittle durch Intervall
                WelcheRasterElemente(clDreieckL, out iRasXmin, out iRasXmax, out iRasYmin, out iRasYmax);

                // Rastertriangs
                for (ir = iRasYmin; ir < iRasYmax; ir++)
                    for (iz = iRasXmin; iz < iRasXmax; iz++)
                        for (ivert = eDgmBLOCK_Compare.LGNDdrZuLGNDhor; ivert <= eDgmBLOCK_Compare.HGNDdrZuHGNDhor; ivert++)
                        {
                            switch (ivert)
                            {
                                case eDgmBLOCK_Compare.LGNDdrZuLGNDhor:
                                case eDgmBLOCK_Compare.HGNDdrZuLGNDhor:
                                    iRasHmax = nHoriz;
                                    break;
                                case eDgmBLOCK_Compare.LGNDdrZuHGNDhor:
                                case eDgmBLOCK_Compare.HGNDdrZuHGNDhor:
                                    iRasHmax = nHoriz + 1;
                                    break;
                            }

                            for (i = 0; i < 2; i++)
                            {
                                if (i == 0)
                                {
                                    PunktKoordinaten(PunktKoord[0], iz, ir, iRasHmax);
                                    PunktKoordinaten(PunktKoord[1], iz + 1, ir, iRasHmax);
                                    PunktKoordinaten(PunktKoord[2], iz, ir + 1, iRasHmax);
                                }
                                else
                                {
                                    PunktKoordinaten(PunktKoord[0], iz, ir + 1, iRasHmax);
                                    PunktKoordinaten(PunktKoord[1], iz + 1, ir, iRasHmax);
                                    PunktKoordinaten(PunktKoord[2], iz + 1, ir + 1, iRasHmax);
                                }// end if (i == 0) else

                                clDreieck.Set(PunktKoord[0], PunktKoord[1], PunktKoord[2]);

                                //W E N N   der  R A S T E R - U N T E R G R U P P E N  Z - K O O R D I N A T E  KLEINER ALS DER MINIMUM z 
                                // DER  D R E I E C K E  I S T , SO  W E I T E R
                                if (clDreieckL.m_dXmin > clDreieck.m_dXmax ||
                                    clDreieckL.m_dXmax < clDreieck.m_dXmin ||
                                    clDreieckL.m_dYmin > clDreieck.m_dYmax ||
                                    clDreieckL.m_dYmax < clDreieck.m_dYmin)
                                    continue;

                                //M O G L I C H E R W E I S E  V E R S C H N E I D E N D E S  D R E I E C K
                                // die zwei Dreiecke schneiden, Schnittvieleck ermiteln 
                                switch (ivert)
                                {
                                    // NGLdr-Ebene  Z-KOORD.  NGLdr<-> LGNDoben
                                    case eDgmBLOCK_Compare.LGNDdrZuLGNDhor:
                                        clVol2T.Cut2Triangs(clDreieckL, clDreieck);
                                        break;
                                    // OGLdr-Ebene  Z-KOORD.  NGLdr<-> HGNDoben
                                    case eDgmBLOCK_Compare.LGNDdrZuHGNDhor:
                                        clVol2T.Cut2Triangs(clDreieckL, clDreieck);
                                        break;
                                    case eDgmBLOCK_Compare.HGNDdrZuLGNDhor:
                                    // OGLdr-Ebene  Z-KOORD.  OGLdr<-> LGNDoben
                                    case eDgmBLOCK_Compare.HGNDdrZuHGNDhor:
                                        clVol2T.Cut2Triangs(clDreieckH, clDreieck);
                                        break;
                                }//switch(ivert)
                                // W E N N   K E I N  S C H N I T T V I E L E C K   E X I S T I E R T
                                if (clVol2T.m_nAnzFlaechen == 0)
                                    continue;

                                // FÜR 1. FLÄCHE UND WENN VORHANDEN FÜR 2. FLÄCHE F O L G E N D E S
                                // D I E 1.  F L Ä C H E  Z E R L E G E I N 2  D R E I E K E
                                for (n = 1; n <= clVol2T.m_nAnzFlaechen; n++)
                                {
                                    if (n == 1)
                                        clAktFl = clVol2T.m_Fl1;
                                    else
                                        clAktFl = clVol2T.m_Fl2;

                                    clSchnDreieck.m_Koordinaten[0].X = clAktFl.m_Pkt[0].X;
                                    clSchnDreieck.m_Koordinaten[0].Y = clAktFl.m_Pkt[0].Y;
                                    dZDR[0] = clAktFl.m_dZD1L[0];
                                    dZHR[0] = clAktFl.m_dZD2H[0];
                                    // ZWEITER UNTERSCHIED ZU  2 DREIECKSFLÄCHEN
                                    for (i = 1; i < clAktFl.m_nAnzPkt - 1; i++)
                                    {
                                        clSchnDreieck.m_Koordinaten[1].X = clAktFl.m_Pkt[i].X;
                                        clSchnDreieck.m_Koordinaten[1].Y = clAktFl.m_Pkt[i].Y;
                                        clSchnDreieck.m_Koordinaten[2].X = clAktFl.m_Pkt[i + 1].X;
                                        clSchnDreieck.m_Koordinaten[2].Y = clAktFl.m_Pkt[i + 1].Y;
                                        dZDR[1] = clAktFl.m_dZD1L[i];
                                        dZDR[2] = clAktFl.m_dZD1L[i + 1];
                                        dZHR[1] = clAktFl.m_dZD2H[i];
                                        dZHR[2] = clAktFl.m_dZD2H[i + 1];

                                        // berechne Volumendifferenz
                                        dVolumen = clSchnDreieck.DeltaVolumen(dZDR, dZHR, dZBezug, out dDZD);
                                        switch (ivert)
                                        {
                                            // NGLdr-Ebene  Z-KOORD.  NGLdr<-> LGNDoben
                                            case eDgmBLOCK_Compare.LGNDdrZuLGNDhor:
                                                if (dVolumen > 0.0)
                                                    clAbAufRas.AddAuftrag(iz, ir, -dVolumen, dDZD);
                                                break;
                                            // NGLdr-Ebene  Z-KOORD.  NGLdr<-> HGNDoben
                                            case eDgmBLOCK_Compare.LGNDdrZuHGNDhor:
                                                if (dVolumen > 0.0)
                                                    clAbAufRas.AddAuftrag(iz, ir, dVolumen, dDZD);
                                                break;
                                            // OGLdr-Ebene  Z-KOORD.  OGLdr<-> LGNDoben
                                            case eDgmBLOCK_Compare.HGNDdrZuLGNDhor:
                                                if (dVolumen > 0.0)
                                                    clAbAufRas.AddAbtrag(iz, ir, -dVolumen, dDZD);
                                                break;
                                            // OGLdr-Ebene  Z-KOORD.  OGLdr<-> HGNDoben
                                            case eDgmBLOCK_Compare.HGNDdrZuHGNDhor:
                                                if (dVolumen > 0.0)
                                                    clAbAufRas.AddAbtrag(iz, ir, dVolumen, dDZD);
                                                break;
                                        }//switch(ivert)
                                    }//for (i=1;i<+clAktFl->m_nAnzPkt-1;i++)

                                }//for(n=1; n <= clVol2T.m_nAnzFlaechen;n++)

                            }//for (iDreieck=0;iDreieck<2;iDreieck++)

                        }//for...for
            }//void RasterMassendifferenz(CL_melbeVik_AufAbtragRaster clAbAufRas,CL_melbeVik_VolTriang clDreieckL, CL_melbeVik_VolTriang clDreieckH, int nHoriz, double dZBezug)

            /// <summary>
            /// berechnet Auftrags- oder Abtragsraster
            /// </summary>
            /// <param name="clAbAufRas"></param>
            /// <param name="szVolTempFile"></param>
            /// <param name="nHoriz"></param>
            /// <param name="dZBezug"></param>
            /// <returns></returns>
            internal bool Massenberechnung(CL_melbeVik_AufAbtragRaster clAbAufRas, string szVolTempFile, int nHoriz, double dZBezug)
            {
                CL_melbeVik_VolTriang clDreieckL = new CL_melbeVik_VolTriang();
                CL_melbeVik_VolTriang clDreieckH = new CL_melbeVik_VolTriang();
                GEO.Point3D p0 = new GEO.Point3D();
                GEO.Point3D p1 = new GEO.Point3D();
                GEO.Point3D p2 = new GEO.Point3D();

                // Roundoff merken
                double dCoR = TG.CLgtcTG.georoundoff;
                TG.CLgtcTG.georoundoff = 0.0000000000001;

                // Raster-Werte initialisieren mit 0
                clAbAufRas.SetZero();

                System.IO.FileStream fs = new System.IO.FileStream(szVolTempFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                if (fs == null)
                    return false;

                System.IO.BinaryReader br = new System.IO.BinaryReader(fs, Encoding.ASCII);
                if (br == null)
                    return false;

                while(br.BaseStream.Position < br.BaseStream.Length)
                {
                    // untere Ebene -------------------------------------------------------
                    p0.X = br.ReadDouble();
                    p0.Y = br.ReadDouble();
                    p0.Z = br.ReadDouble();
                    p1.X = br.ReadDouble();
                    p1.Y = br.ReadDouble();
                    p1.Z = br.ReadDouble();
                    p2.X = br.ReadDouble();
                    p2.Y = br.ReadDouble();
                    p2.Z = br.ReadDouble();

                    clDreieckL.Set(p0, p1, p2);

                    // obere Ebene --------------------------------------------------------
                    p0.X = br.ReadDouble();
                    p0.Y = br.ReadDouble();
                    p0.Z = br.ReadDouble();
                    p1.X = br.ReadDouble();
                    p1.Y = br.ReadDouble();
                    p1.Z = br.ReadDouble();
                    p2.X = br.ReadDouble();
                    p2.Y = br.ReadDouble();
                    p2.Z = br.ReadDouble();

                    clDreieckH.Set(p0, p1, p2);


                    // W E N N   D E R  D R E I E C K S I N H A L T  K L E I N E R  A L S  0.01 Flächeneinheiten
                    // SO W E I T E R
                    if (Math.Abs(GEO.aldenorGeo.Flaecheninhalt(clDreieckL.m_Koordinaten, 3)) < 0.01)
                        continue;

                    //WEITER ZUR Z-KOORD. AUFTRAGSERMITTLUNG
                    RasterMassendifferenz(clAbAufRas, clDreieckL, clDreieckH, nHoriz, dZBezug);

                }//while;

                fs.Close();

                // setze Roundoff zurück
                TG.CLgtcTG.georoundoff = dCoR;

                return true;
            }//bool Massenberechnung(CL_melbeVik_AufAbtragRaster clAbAufRas, string szVolTempFile, int nHoriz, double dZBezug)

            /// <summary>
            /// erstellt ein Isoliniengitter
            /// </summary>
            /// <param name="clIsoRaster"></param>
            /// <param name="nIndZ">Blatt-Index</param>
            /// <returns></returns>
            internal bool CreateIsoRaster(CL_melbeVik_IsoGrid clIsoRaster, int nIndZ)
            {
                bool bRet = true;
                int iInd;
                GEO.Point3D p;

                clIsoRaster.Clear();
                clIsoRaster.CountXR = m_nAnzBlk[0];    // Anzahl Zeilenelement
                clIsoRaster.CountYH = m_nAnzBlk[1];   // Anzahl von Raster des Tabellenblattes

                for (int i = 0; i < m_nAnzBlk[1]; i++)
                    for (int j = 0; j < m_nAnzBlk[0]; j++)
                    {
                        if (!m_vclWerte[j, i, nIndZ].bDefined)
                            continue;
                        // Koordinaten des Punktes(i,j) ermitteln 
                        p = MittelpunktKoordinaten(j, i, nIndZ);
                        // Wert ist dem Z-Wert des Punktes(i,j) zugeordnet
                        p.Z = m_vclWerte[j, i, nIndZ].dWert;

                        // Punkt an CL_GEO_2DGridArray zuordenen
                        bRet=clIsoRaster.Punkte.AddNewPunkt(p, null, out iInd);
                        if (!bRet)
                            return bRet;
                    }//for (int j=0;j<m_nAnzBlk[0]; j++)

                return bRet;
            }//bool CreateIsoRaster(CL_melbeVik_IsoGrid clIsoRaster, int nIndZ)

            /// <summary>
            /// bestimme ausgehend von links oben alle Rasterflächen mit gleicher Farbe und ermittle die Umrandungslinie des Gebietes
            /// </summary>
            /// <param name="nIndZni">out: Call by Value: Blatt(Höhen)Index</param>
            /// <param name="clPunkte"> out: Call by Reference:
            /// bei NULL wird nur der Rückgabewert berechnet bei ungleich NULL wird die Umrandungslinie in die Liste eingetragen</param>
            /// <param name="clAktFarbe"> out: Farbe der Gebietsränder</param>
            /// <returns>int Anzahl der Elemente in der Liste; 0 gibt Fehler an</returns>
            public int GetNextRandKantenRaster(int nIndZni, List<GEO.Point3D> clPunkte, out System.Drawing.Color clAktFarbe)
            {
                clAktFarbe = System.Drawing.Color.White;
                int ir, ih;
                int iAnzPkt = 0;

                if (m_vclWerte == null)
                    return iAnzPkt;
            

                // Rasterelement ermitteln, von dem aus die Suche nach der Umrandung ausgehen soll
                // bestimme ausgehend von links oben zeilenweise das erste Element, dessen Farbe ungleichweiß ist = Start
                int iRiRandLo, iHeRandLo, iRiRandLu, iHeRandLu;

                iRiRandLo = -1; iRiRandLu = -1; iHeRandLo = -1; iHeRandLu = -1;

                // W E N N   M [m_pt1.y][m_pt1.x] == NULL
                //ermittle rechtes oberes Rasterelement, dessen Farbe ungleichweiß ist und setzte Randstart-Index

                for (ih = 0; ih < m_nAnzBlk[1]; ih++ )
                    for (ir = 0; ir < m_nAnzBlk[0]; ir++)
                        if (m_vclWerte[ir, ih, nIndZni].clFarbe != System.Drawing.Color.White)
                        {
                            iHeRandLo = ih;
                            iRiRandLo = ir;
                            clAktFarbe = m_vclWerte[ir, ih, nIndZni].clFarbe;
                            ir = m_nAnzBlk[0]; ih = m_nAnzBlk[1];
                        }

               if (iHeRandLo == -1 && iRiRandLu == -1)
                  return iAnzPkt;

               iRiRandLu = iRiRandLo; iHeRandLu = iHeRandLo;

               // die Umrandung soll im Uhrzeigersinn ermittelt werden -------------------------------------------------
               // ---und mit einer Ecke des Rasterelementes beginnen, das nördlich von [iHeRandLo,iRiRandLo] liegt --- 

               // Speichern des ersten Punktes bei iAnzPkt == 0 und des zweiten Punktes bei iAnzPkt == 1
               if (clPunkte != null)
               {
                    clPunkte.Add(PunktKoordinaten(iRiRandLu, iHeRandLu, nIndZni));           //[iHeRandLu][iRiRandLu]);
                    clPunkte.Add(PunktKoordinaten(iRiRandLu, iHeRandLu + 1, nIndZni));       //[iHeRandLu + 1][iRiRandLu]);
               }

               // erste Punkt und zweiter Punkt ermittelt       
               iAnzPkt = 2;
               // das westliche Element ist das erste gefundene, welches Bestandteil der Rasterelementgruppe ist
               iRiRandLu = iRiRandLo;
               iHeRandLu = iHeRandLo + 1;

               bool bweiter = true;
               // Such-Startrichtung Norden
               eDgmBLOCK_RiSearch eFolgeRi = eDgmBLOCK_RiSearch.RI_NORD;
               // erstmal nur Such-Hilfsrichtung in Blick-Richtung westlich / östlich und offen für Korrekturen
               eDgmBLOCK_RiSearch eRiSearch1 = eDgmBLOCK_RiSearch.RI_WEST;

               // solange Folgepunkte gefunden wurden
               eDgmBLOCK_RiSearch eRiSearch2;
               int i;
               int nStart = 0;
               // wie nach einem Schritt nach Norden: ist das nördliche Element andersfarbig, ist ein gleichfarbiges
               // nordwestliches nur über Eck verbunden und der nächste Nachbar östlich zu prüfen
               if (iHeRandLu < m_nAnzBlk[1] && m_vclWerte[iRiRandLu, iHeRandLu, nIndZni].clFarbe != clAktFarbe)
                   nStart = 2;
               do
               {
                   // Schleife für drei Richtungswechsel
                   for(i = nStart; i < 3; i++)
                   {
                       // welches Element als nächstes anfahren nach einer Drehung im Uhrzeigersinn
                       // NORDEN -> OSTEN -> SÜDEN -> WESTEN
                       eRiSearch2=(eDgmBLOCK_RiSearch)(((int)eRiSearch1 + i) % 4);
                       switch(eRiSearch2)
                       {
                           case eDgmBLOCK_RiSearch.RI_WEST:   // Richtung Westen
                               // prüfe ob westliches Nachbarelement existiert
                               if(iRiRandLu > 0 && iHeRandLu < m_nAnzBlk[1])
                                   // wenn Farbe des westlichen Elements idendtisch mit der Farbe des aktuellen Rasterlement
                                   if (m_vclWerte[iRiRandLu - 1, iHeRandLu,nIndZni].clFarbe == clAktFarbe)
                                   {
                                       // was war jetzt die Folgerichtung
                                       if(eFolgeRi != eDgmBLOCK_RiSearch.RI_WEST)
                                           iAnzPkt++;
                                       if(clPunkte != null)
                                           clPunkte.Add(PunktKoordinaten(iRiRandLu - 1, iHeRandLu, nIndZni));         //[iHeRandLu][iRiRandLu - 1]);
                                       //weiteres Nachbarelement wird bestimmt und der Index aktualisiert
                                       iRiRandLu--;
                                       bweiter = ((iRiRandLu != iRiRandLo) || (iHeRandLu != iHeRandLo));
                                       
                                       i = 3;
                                       if (bweiter)
                                       {
                                           // deux Punkt ist ungleich dem Startpunkt, wenn Folgepunkt gefunden. Die im Uhrzeigersinn zuerst
                                           // zu prüfenden Richtung nach der Wechsel sind SÜDEN, OSTEN, NORDEN
                                           eFolgeRi = eDgmBLOCK_RiSearch.RI_WEST;
                                           eRiSearch1 = eDgmBLOCK_RiSearch.RI_SUED;
                                           nStart = 0;
                                           // wenn es nördlicher Nachbar nicht gibt, dann ist der nächste Nachbar östlich zu prüfen
                                           if(iRiRandLu == 0)
                                               nStart = 2; // zähler 2: NORD -> OST -> SUED
                                           else
                                               // wenn es keinen weiteren Folger gibt, dann ist auch der nächste Nachbar östlich zu prüfen
                                               if (m_vclWerte[iRiRandLu - 1, iHeRandLu,nIndZni].clFarbe != clAktFarbe)
                                                   nStart = 2;
                                       }//if(bweiter)
                                   }//if(m_vclWerte[iHeRandLu][iRiRandLu]-1].clFarbe == clAktFarbe)
                               break;


                           case eDgmBLOCK_RiSearch.RI_NORD:    // Richtung Norden
                               // prüfe ob nördliches Nachbarelement existiert
                               if (iHeRandLu < m_nAnzBlk[1] && iRiRandLu < m_nAnzBlk[0])
                                   // wenn Farbe des nördlich Elements idendtisch mit der Farbe des aktuellen Rasterlement
                                   if (m_vclWerte[iRiRandLu, iHeRandLu,nIndZni].clFarbe == clAktFarbe)
                                   {
                                       // war die vorherige Folgerichtung nicht nördlich? (Das aktuelle 
                                       // Rasterelement(iRiRandLu][iHeRandLu]) wurde mit der Folgerichtung Norden gefunden)
                                       if(eFolgeRi != eDgmBLOCK_RiSearch.RI_NORD)
                                           iAnzPkt++;
                                       if(clPunkte != null)
                                           clPunkte.Add(PunktKoordinaten(iRiRandLu, iHeRandLu + 1, nIndZni));         //[iHeRandLu + 1][iRiRandLu]);
                                       //weiteres Nachbarelement in nördlicher Richtung wird bestimmt und der Index aktualisiert
                                       iHeRandLu++;
                                       bweiter = ((iRiRandLu != iRiRandLo) || (iHeRandLu != iHeRandLo));
                                       i = 3;
                                       if(bweiter)
                                       {
                                           // deux Punkt ist ungleich dem Startpunkt, wenn Folgepunkt gefunden. Die im Uhrzeigersinn zuerst
                                           // zu prüfenden Richtung nach der Wechsel sind WESTEN, SÜDEN, OSTEN
                                           eFolgeRi = eDgmBLOCK_RiSearch.RI_NORD;
                                           eRiSearch1 = eDgmBLOCK_RiSearch.RI_WEST;
                                           nStart = 0;
                                           // wenn es westlicher Nachbar nicht gibt, dann ist der nächste Nachbar südlich zu prüfen
                                           if(iHeRandLu == m_nAnzBlk[1])
                                               nStart = 2; // zähler 2: WEST -> SUED -> OST
                                           
                                           else if(iRiRandLu == 0)
                                                    nStart = 1; // zähler 1: WEST -> NORD -> SUED
                                                else
                                                 // wenn es keinen weiteren Folger gibt, dann ist auch der nächste Nachbar südlich zu prüfen
                                                   if (m_vclWerte[iRiRandLu, iHeRandLu,nIndZni].clFarbe != clAktFarbe)
                                                       nStart = 2;
                                       }//if(bweiter)
                                   }//if(m_vclWerte[iHeRandLu][iRiRandLu]-1].clFarbe == clAktFarbe)
                               break;
                           

                           case eDgmBLOCK_RiSearch.RI_OST:   // Richtung Osten
                               // prüfe ob östliches Nachbarelement existiert
                               if (iHeRandLu > 0 && iRiRandLu < m_nAnzBlk[0])
                                   // wenn Farbe des östlichen Elements idendtisch mit der Farbe des aktuellen Rasterlement
                                   if (m_vclWerte[iRiRandLu, iHeRandLu - 1,nIndZni].clFarbe == clAktFarbe)
                                   {
                                       // war die vorherige Folgerichtung nicht östlich? (Das aktuelle 
                                       // Rasterelement(iRiRandLu][iHeRandLu]) wurde mit der Folgerichtung Norden gefunden)
                                       if(eFolgeRi != eDgmBLOCK_RiSearch.RI_OST)
                                           iAnzPkt++;
                                       if(clPunkte != null)
                                           clPunkte.Add(PunktKoordinaten(iRiRandLu + 1, iHeRandLu, nIndZni));        //[iHeRandLu][iRiRandLu + 1]);
                                       //weiteres Nachbarelement in östlich Richtung wird bestimmt und der Index aktualisiert
                                       iRiRandLu++;
                                       bweiter = ((iRiRandLu != iRiRandLo) || (iHeRandLu != iHeRandLo));
                                       i = 3;
                                       if(bweiter)
                                       {
                                            // deux Punkt ist ungleich dem Startpunkt, wenn Folgepunkt gefunden. Die im Uhrzeigersinn zuerst
                                            // zu prüfenden Richtung nach der Wechsel sind SÜDEN, WESTEN, NORDEN
                                            eFolgeRi = eDgmBLOCK_RiSearch.RI_OST;
                                            eRiSearch1 = eDgmBLOCK_RiSearch.RI_NORD;
                                            nStart = 0;
                                            // wenn es westlicher Nachbar nicht gibt, dann ist der nächste Nachbar nördlicher Element zu prüfen
                                            if(iRiRandLu == m_nAnzBlk[0])
                                                nStart = 2; // zähler 2: WEST -> SUED -> OST

                                            else if (iHeRandLu == m_nAnzBlk[1])
                                                     nStart = 1; // zähler 1: SÜD -> OST -> WEST
                                                 else
                                                    // wenn es keinen weiteren Folger gibt, dann ist auch der nächste Nachbar südlich zu prüfen
                                                    if (m_vclWerte[iRiRandLu, iHeRandLu - 1,nIndZni].clFarbe != clAktFarbe)
                                                        nStart = 2;
                                       }//if(bweiter)
                                   }//if(m_vclWerte[iHeRandLu][iRiRandLu]-1].clFarbe == clAktFarbe)
                               break;

                           case eDgmBLOCK_RiSearch.RI_SUED:    // Richtung Süden
                               // prüfe ob südliches Nachbarelement existiert
                               if (iHeRandLu > 0 && iRiRandLu > 0)
                                   // wenn Farbe des südlichen Elements idendtisch mit der Farbe des aktuellen Rasterlement
                                   if (m_vclWerte[iRiRandLu - 1, iHeRandLu - 1,nIndZni].clFarbe == clAktFarbe)
                                   {
                                       // war die vorherige Folgerichtung nicht östlich? (Das aktuelle 
                                       // Rasterelement(iRiRandLu][iHeRandLu]) wurde mit der Folgerichtung Norden gefunden)
                                       if (eFolgeRi != eDgmBLOCK_RiSearch.RI_SUED)
                                           iAnzPkt++;
                                       if (clPunkte != null)
                                           clPunkte.Add(PunktKoordinaten(iRiRandLu, iHeRandLu - 1, nIndZni));        //[iHeRandLu-1][iRiRandLu]);
                                       //weiteres Nachbarelement in östlich Richtung wird bestimmt und der Index aktualisiert
                                       iHeRandLu--;
                                       bweiter = ((iRiRandLu != iRiRandLo) || (iHeRandLu != iHeRandLo));
                                       i = 3;
                                       if (bweiter)
                                       {
                                           // deux Punkt ist ungleich dem Startpunkt, wenn Folgepunkt gefunden. Die im Uhrzeigersinn zuerst
                                           // zu prüfenden Richtung nach der Wechsel sind SÜDEN, WESTEN, NORDEN
                                           eFolgeRi = eDgmBLOCK_RiSearch.RI_SUED;
                                           eRiSearch1 = eDgmBLOCK_RiSearch.RI_OST;
                                           nStart = 0;
                                           // wenn es südlichen Nachbarn nicht gibt, dann ist der nächste Nachbar südliche Element zu prüfen
                                           if (iHeRandLu == 0)
                                               nStart = 2; // zähler 2: WEST -> SUED -> OST

                                           else if (iRiRandLu == m_nAnzBlk[0])
                                                   nStart = 1; // zähler 1: OST -> SUED -> WEST
                                               else
                                                   // wenn es keinen weiteren Folger gibt, dann ist auch der nächste Nachbar südlich zu prüfen
                                                   if (m_vclWerte[iRiRandLu - 1, iHeRandLu - 1,nIndZni].clFarbe != clAktFarbe)
                                                        nStart = 2;
                                       }//if(bweiter)
                                   }//if(m_vclWerte[iHeRandLu][iRiRandLu]-1].clFarbe == clAktFarbe)
                               break;
                       }//switch(eRiSearch2)

                   }//for (i = nStart; i < 3; i++)

               }while(bweiter);

                return iAnzPkt;
            }//int GetNextRandKantenRaster(int nIndZni, List<GEO.Point3D> clPunkte, out System.Drawing.Color clAktFarbe)
        }//class CL_melbeVik_BLOCK
    }//namespace DGM
}//namespace aldenor
