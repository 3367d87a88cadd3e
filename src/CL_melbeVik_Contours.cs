using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using aldenor.TG;
using aldenor.GEO;
using aldenor.Tools;

namespace aldenor.DGM
{
    /// <summary>
    /// Klasse zur Verwaltung der character. Verteilung einer Matrix.
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_ContourStyle))]
    public class CL_melbeVik_Contours
    {
        bool m_bFitMin;         // Konturranfpassung Min.
        bool m_bFitMax;         // Konturranfpassung max.
        double m_dStep;         // Konturlinienabstand.
        double m_dMinLine;      // kleinste Konturlinie.
        double m_dMaxLine;      // größte Konturlinie.
        E_ContourDefType m_eDefType;          // die Verteilung der Konturen wird vom benutzer einzeln definiert.
        List<CL_melbeVik_ContourStyle> m_alStyles;       // Einträge der Konturen.
        string m_csFileName;    // Stammname der character. Verteilung (mit extension).
        string m_csFileNameLastUsed; // Pfad und Stammname der letzten benutzte character. Verteilung (mit extension).
        bool m_bUseStdLayerPraefix; // es gibt welche im Layermanager.
        string m_csLayerPraefix;    // der Layerpraefix

        /// <summary>construktor.</summary>
        public CL_melbeVik_Contours()
        {
            m_alStyles = new List<CL_melbeVik_ContourStyle>();
            Clear();
        }

        /// <summary>
        /// klonen
        /// </summary>
        public CL_melbeVik_Contours Clone()
        {
            CL_melbeVik_Contours clNew = new CL_melbeVik_Contours();
            
            clNew.m_alStyles.Clear();
            for (int i = 0; i < m_alStyles.Count; i++)
                clNew.Add(this[i].Clone());

            clNew.m_bFitMin = m_bFitMin;
            clNew.m_bFitMax = m_bFitMax;
            clNew.m_dStep = m_dStep;
            clNew.m_dMinLine = m_dMinLine;
            clNew.m_dMaxLine = m_dMaxLine;
            clNew.m_eDefType = m_eDefType;
            clNew.m_csFileName = m_csFileName;
            clNew.m_csFileNameLastUsed = m_csFileNameLastUsed;
            clNew.m_bUseStdLayerPraefix = m_bUseStdLayerPraefix;
            clNew.m_csLayerPraefix = m_csLayerPraefix;  
            return clNew;
        }  

        /// <summary>
        /// ermittelt oder setzt die Colorsliste für die einzelnen colname der Matrix.
        /// </summary>
        [XmlElement("Styles")] // !! der Name der Liste muss geändert werden sonst geht's nicht !!
        public List<CL_melbeVik_ContourStyle> Styles { get { return m_alStyles; } set { m_alStyles = value; } }

        /// <summary>
        /// der Indexer der Liste, ermöglicht direkten zugriff.
        /// </summary>
        [XmlIgnore()]
        public CL_melbeVik_ContourStyle this[int nIndex]
        {
            get
            {
                if (nIndex < 0 || nIndex >= m_alStyles.Count)
                    return null;
                return m_alStyles[nIndex];
            }
            set
            {
                if (this[nIndex] != null)
                    m_alStyles[nIndex] = value;
                else
                    throw new IndexOutOfRangeException("Es existiert kein ContourStyle mit Index=" + nIndex.ToString());
            }
        }

        /// <summary>
        /// die Anzahl der Zeilen in der Liste.
        /// </summary>
        public int Count { get { return m_alStyles.Count; } }

        /// <summary>
        /// Konturranfpassung Min. an dZmin.
        /// </summary>
        public bool FitMin { get { return m_bFitMin; } set { m_bFitMin = value; } }

        /// <summary>
        /// Konturranfpassung Max. an dZmax.
        /// </summary>
        public bool FitMax { get { return m_bFitMax; } set { m_bFitMax = value; } }

        /// <summary>
        /// Konturlinienabstand.
        /// </summary>
        public double Step { get { return m_dStep; } set { if (value > 0.0) m_dStep = value; } }

        /// <summary>
        /// kleinste Konturlinie.
        /// </summary>
        public double MinContour { get { return m_dMinLine; } set { m_dMinLine = value; } }

        /// <summary>
        /// größte Konturlinie.
        /// </summary>
        public double MaxContour { get { return m_dMaxLine; } set { m_dMaxLine = value; }}

        /// <summary>
        /// die Verteilung der Konturen wird automatisch oder vom benutzer einzeln definiert.
        /// </summary>
         public E_ContourDefType ContourDefinitionType { get { return m_eDefType; } set { m_eDefType = value; } }

        /// <summary>
        /// Pfad und Stammname der character. Verteilung (mit extension).
        /// </summary>
        [XmlIgnore()]
        public string FileName { get { return m_csFileName; } set { m_csFileName = value; } }

        /// <summary>
        /// Pfad und Stammname der letzten benutzte character. Verteilung (mit extension).
        /// </summary>
        [XmlIgnore()]
        public string FileNameLastUsed { get { return m_csFileNameLastUsed; } set { m_csFileNameLastUsed = value; } }

        /// <summary>
        /// der Layerpraefix
        /// </summary>
        [XmlIgnore()]
        public string LayerPraefix { get { return m_csLayerPraefix; } set { m_csLayerPraefix = value; } }

        /// <summary>
        /// es gibt welche im Layermanager.
        /// </summary>
        [XmlIgnore()]
        public bool UseStdLayerPraefix { get { return m_bUseStdLayerPraefix; } set { m_bUseStdLayerPraefix = value; } }

        /// <summary>
        /// löscht die gesamte Verteilung.
        /// </summary>
        public void Clear()
        {
            m_bFitMin = true;
            m_bFitMax = true;
            m_dStep = 10.0;
            m_dMinLine = 0.0;
            m_dMaxLine = 0.0;
            m_eDefType = E_ContourDefType.Relativ;
            m_csFileName = "";
            m_csFileNameLastUsed = "";
            m_bUseStdLayerPraefix = true;
            m_csLayerPraefix = "";
            m_alStyles.Clear();
        }

        /// <summary>
        /// fügt einen Konturstil mit Standardwerten hinzu.
        /// </summary>
        public void CreateDefault()
        {
            CL_melbeVik_ContourStyle clColor = new CL_melbeVik_ContourStyle();
            m_alStyles.Add(clColor);
        }

        /// <summary>
        /// liefert den an die Matrix-Range "angepassten Konturlinienabstandes" für MinLine.
        /// </summary>
        /// <param name="dZmin">kleinster Eintrag der Matrix.</param>
        public double MinLineFitted(double dZmin)
        {
            if (m_dStep <= 0.0 || !m_bFitMin)
                return m_dMinLine;

            double dz;
            int i = (int)(dZmin / m_dStep);
            dz = m_dStep * (double)i;
            while (dz < dZmin - 1e-11)
            {
                i++;
                dz = m_dStep * (double)i;
            }
            dz = Math.Round(dz, 6);
            return dz;
        }

        /// <summary>
        /// liefert den "Konturlinienabstandes" für MaxLine.
        /// </summary>
        /// <param name="dZmax">größter Eintrag der Matrix.</param>
        public double MaxLineFitted(double dZmax)
        {
            if (m_dStep <= 0.0 || !m_bFitMax)
                return m_dMaxLine;

            double dz;
            int i = (int)(dZmax / m_dStep) + 1;
            dz = m_dStep * (double)i;
            while (dz > dZmax + 1e-11)
            {
                i--;
                dz = m_dStep * (double)i;
            }
            return dz;
        }

        /// <summary>
        /// ermittelt den Index des Contourstyles aus m_alTheList für einen bestimmten Wert dZaktuell
        /// </summary>
        /// <param name="dZaktuell"></param>
        /// <returns></returns>
        public int GetIndexStyle(double dZaktuell)
        {
            if (m_alStyles.Count == 0)
                return -1;

            if (m_eDefType == E_ContourDefType.Absolut)
            {// Contourwert == gesuchter Wert
                for (int i = 0; i < m_alStyles.Count; i++)
                {
                    if (this[i].Step == dZaktuell)
                        return i;
                }
                return -1;
            } // Absolut

            else
            { // Relativ
                int nIndex = -1;
                int nIndexNull;
                double dStep, dPruef;
                double dDeltas, dSmall;

                dDeltas = m_dStep * 0.00000001;
                dSmall = m_dStep * 0.000000011;

                ////wenn ein Contourwert gleich 0 ist, dann Index des Styles des Contourwertes 0 ermitteln
                nIndexNull = -1;
                for (int i = 0; i < m_alStyles.Count; i++)
                {
                    if (this[i].Step == 0)
                    {
                        nIndexNull = i;
                        break;
                    }
                }

                ////Wert = 0
                if (dZaktuell == 0.0 && nIndexNull != -1)
                    return nIndexNull;

                ////Wert < 0
                else if (dZaktuell < 0.0 && this[0].Step < 0.0)
                {
                    for (int i = 0; i < m_alStyles.Count; i++)
                    {
                        if (this[i].Step >= 0.0)
                            break;
                        dStep = Math.Abs(this[i].Step);
                        dPruef = Math.Abs(dZaktuell) + dDeltas;
                        dPruef = Math.Abs(CL_aldenorTools.fmod(dPruef, dStep) - dDeltas);
                        if (dPruef < dSmall)
                        {
                            nIndex = i;
                            break;
                        }
                    }
                    return nIndex;
                }

                ////Wert > 0
                else
                {
                    for (int i = m_alStyles.Count - 1; i >= 0; i--)
                    {
                        if (this[i].Step <= 0.0)
                            break;
                        dStep = this[i].Step;
                        dPruef = Math.Abs(dZaktuell) + dDeltas;
                        dPruef = Math.Abs(CL_aldenorTools.fmod(dPruef, dStep) - dDeltas);
                        if (dPruef < dSmall)
                        {
                            nIndex = i;
                            break;
                        }
                    }
                    return nIndex;
                }
            } // Relativ
        }

        /// <summary>
        /// ermittelt den Index des Contourstyles aus m_alTheList für den Farbverlauf eines bestimmten Wert dZaktuell
        /// </summary>
        /// <param name="dZaktuell"></param>
        /// <returns></returns>
        public int GetIndexStyleGradient(double dZaktuell)
        {
            if (m_alStyles.Count == 0)
                return -1;
            if (dZaktuell < this[0].Step)
                return -1;
            for (int i = 0; i < m_alStyles.Count - 1; i++)
            {
                if (this[i].Step <= dZaktuell && dZaktuell < this[i+1].Step)
                    return i;
            }

            return m_alStyles.Count - 1;
        }

        internal CL_melbeVik_Color GetColorGradient(double dValue, int nIndex)
        {
            CL_melbeVik_ContourStyle clStyle = this[nIndex];
            CL_melbeVik_ContourStyle clStyleNext = this[nIndex + 1];
            double dLambda= (dValue-clStyle.Step)/(clStyleNext.Step-clStyle.Step);
            if(dLambda==0) 
                return clStyle.Color;
            Color clColor= Color.FromArgb(clStyle.Color.Argb);
            Color clColorNext = Color.FromArgb(clStyleNext.Color.Argb);
            int r, g, b;
            r = clColor.R + (int)((clColorNext.R - clColor.R) * dLambda);
            g = clColor.G + (int)((clColorNext.G - clColor.G) * dLambda);
            b = clColor.B + (int)((clColorNext.B - clColor.B) * dLambda);

            CL_melbeVik_Color clColorResult = new CL_melbeVik_Color();
            clColorResult.Argb = Color.FromArgb(r, g, b).ToArgb();
            return clColorResult;
        }

        /// <summary>
        /// ermittelt den contourStyle für einen bestimmten Wert dZaktuell
        /// wichtig: diese Functions berücksichtigt das Setting für Absolut/Relativ
        /// </summary>
        /// <param name="dZaktuell">der aktuell zu bestimmende Wert.</param>
        /// <returns>Knturstyle für diesen Wert.</returns>
        public CL_melbeVik_ContourStyle GetStyle(double dZaktuell)
        {
            int nIndex = -1;
            if (m_eDefType == E_ContourDefType.Gradient)
            {
                nIndex = GetIndexStyleGradient(dZaktuell);
                if (nIndex < 0) // unter dem kleinsten Step -> nix malen
                    return null;

                if ((nIndex == Count - 1) && dZaktuell > this[nIndex].Step) // bis zum nächsten Step(grösser dem größten) nix mehr malen
                    return null;

                if (dZaktuell == this[nIndex].Step)
                    return this[nIndex];

                CL_melbeVik_ContourStyle clGradientStyle = this[nIndex].Clone();
                clGradientStyle.LineWidth = clGradientStyle.LineWidth2;
                clGradientStyle.WithText = false;
                clGradientStyle.Color = GetColorGradient(dZaktuell, nIndex);
                return clGradientStyle;
            }
            else
            {
                nIndex = GetIndexStyle(dZaktuell);
                if (nIndex < 0)
                    return null;
                return this[nIndex];
            }
        }

        /// <summary>
        /// fügt einen Style in die Liste hinzu und sortiert sie danach.
        /// </summary>
        /// <param name="clNewStyle">der neue Style.</param>
        /// <returns>der Index des neuen Eintrages.</returns>
        public int Add(CL_melbeVik_ContourStyle clNewStyle)
        {
            m_alStyles.Add(clNewStyle);
            Sort(-1);
            return m_alStyles.IndexOf(clNewStyle);
        }

        /// <summary>
        /// löscht den Eintrag an der Zeile: nIndex.
        /// </summary>
        /// <param name="nIndex">die zu löschende Zeile.</param>
        public void RemoveAt(int nIndex)
        {
            m_alStyles.RemoveAt(nIndex);
        }

        /// <summary>
        /// ermittelt den Index des gewünschten Objektes.
        /// </summary>
        /// <param name="clAktStyle"></param>
        /// <returns></returns>
        public int IndexOf(CL_melbeVik_ContourStyle clAktStyle)
        {
            return m_alStyles.IndexOf(clAktStyle);
        }

        /// <summary>
        /// Liste wird sortiert.
        /// </summary>
        /// <param name="nAktIndex">der im Indexer markierte Eintrag.</param>
        /// <returns>der neue Index des nAktIndex in der neu sortierten Liste.</returns>
        public int Sort(int nAktIndex)
        {
            if (m_alStyles.Count < 2)
                return nAktIndex;

            CL_melbeVik_ContourStyle clAktStyle = null;
            if(nAktIndex >= 0) clAktStyle = this[nAktIndex];

            m_alStyles.Sort(new CL_melbeVik_ContourStyle_Comparer());

            if(nAktIndex < 0)
                return nAktIndex;
            return m_alStyles.IndexOf(clAktStyle); // Index des akt. Eintrages muss in der sortierten Liste neu ermittelt werden.
        }

        /// <summary>
        /// Laden einer character. Verteilung von einem altem File.
        /// </summary>
        /// <param name="csFileName">der File der character. Verteilung.</param>
        /// <returns>true wenn der File richtig gelesen wurde.</returns>
        public bool Load_OldVersion(string csFileName)
        {
            bool bResult = false;

            char[] seperator = {' ', '\t', ';'};
            string strLine;
            string strDummy;
            string[] arr;

            // aktuelle Farbeinstellungen des Matrixobject merken.....
            /////////////////////////////////////
            string csFileNameDummy = m_csFileName;
            String csLastUsedDummy = m_csFileNameLastUsed;
            
            Clear();

            // un-gemerkte daten wieder zuweisen.....
            /////////////////////////////////////
            m_csFileName = csFileNameDummy;
            m_csFileNameLastUsed = csLastUsedDummy;
            
            // FileReader erstellen....
            /////////////////////////////////////////////
            StreamReader inputStream = new StreamReader(csFileName);
            if (inputStream == null)
                return false;
            
            m_alStyles.Clear();

            try
            {
                // Contourstyles auslesen (Anzahl in der 1. Zeile enthalten)....
                ///////////////////////////////////////////////////////////
                strLine = inputStream.ReadLine();

                int nAnz = int.Parse(strLine.Trim());
                for (int i = 0; i < nAnz; i++)
                {
                    strLine = inputStream.ReadLine();

                    CL_melbeVik_ContourStyle str = new CL_melbeVik_ContourStyle();
                    arr = strLine.Split(seperator, 2);
                    str.Step = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.Color.ColorIndex = short.Parse(arr[0].Trim());
                    str.Color.ColorType = E_melbeVik_ColorTyp.byINDEX;
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.Add_Z = (int.Parse(arr[0].Trim()) == 1);
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.DoSpline = (int.Parse(arr[0].Trim()) == 1);
                    strDummy = arr[1].Trim();

                    arr = strDummy.Split(seperator, 2);
                    str.WithText = (int.Parse(arr[0].Trim()) == 1);
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.DistanceText = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.TextHeight = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.CountDezimal = int.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.LayerExtension = arr[0].Trim();
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.LineWidth = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    str.StepSpline = double.Parse(arr[0].Trim());

                    m_alStyles.Add(str);
                } // for nAnz

                // irgendwelche Einstellungen, die man nicht braucht....
                ////////////////////////////////////////////////////////
                if (inputStream.Peek() > -1)
                {
                    strLine = inputStream.ReadLine();
                    m_bFitMin = true;
                    m_bFitMax = true;
                    arr = strLine.Split(seperator, 2);
                    m_dStep = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    m_dMinLine = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();
                    arr = strDummy.Split(seperator, 2);
                    m_dMaxLine = double.Parse(arr[0].Trim());
                    strDummy = arr[1].Trim();

                    try  // nur falls die Leiste zusätzlich Min und Max enthält
                    {
                        arr = strDummy.Split(seperator, 2);
                        m_bFitMin = (int.Parse(arr[0].Trim()) == 1);
                        strDummy = arr[1].Trim();

                        arr = strDummy.Split(seperator, 2);
                        m_bFitMax = (int.Parse(arr[0].Trim()) == 1);
                        strDummy = arr[1].Trim();
                    }
                    catch
                    {
                        // ok normaler Ablauf....
                    }
                }

                Sort(-1);
                bResult = true;
            } // try
            catch
            {
                // clear bei Fehlern.....
            }
            finally
            {
                inputStream.Close();
            }

            // reset beim Fehler......
            if (!bResult)
            {
                Clear();
                m_csFileName = csFileNameDummy;
            }
            
            return bResult; 
        }


        /// <summary>
        /// Serializierung der character. Verteilung in einen File mit dem Namen: FileName.
        /// </summary>
        public void Serialize(string csFileName)
        {
            if (csFileName == null || csFileName.Length <= 0)
                return;

            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(csFileName);
                XmlSerializer xmlF = new XmlSerializer(this.GetType());
                xmlF.Serialize(tw, this);
                m_csFileName = csFileName;
            }
            catch (Exception ex)
            {
                String csErrorMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    String csErrorMsg3 = ex.InnerException.Message;
                }
            }
            finally
            {
                if (tw != null) tw.Close();
            }
        }

        /// <summary>
        /// Deserializieren der character. Verteilung von Filenamen: csFilename.
        /// </summary>
        public static CL_melbeVik_Contours Deserialize(string csFilename)
        {

            if (String.IsNullOrEmpty(csFilename))
                return null;

            if (!File.Exists(csFilename))
                return null;

            try
            {
                CL_melbeVik_Contours clRes;

                XmlSerializer reader = new XmlSerializer(typeof(CL_melbeVik_Contours));
                FileStream file = new FileStream(csFilename, FileMode.Open, FileAccess.Read);
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    clRes = (CL_melbeVik_Contours)reader.Deserialize(XmlReader.Create(file, settings));
                    file.Close();
                    return clRes;
                }
                catch (Exception ex)
                {
                    string csMessage = ex.Message;
                    if (ex.InnerException != null)
                    {
                        string csMessage2 = ex.InnerException.Message;
                    }
                    if (file != null) file.Close();
                    return null;
                }
            }
            catch (Exception exx)
            {
                string csErrorMessage = exx.Message;
                if (exx.InnerException != null)
                {
                    string csErrorMessage2 = exx.InnerException.Message;
                }
                return null;
            }
        }

    }


}
