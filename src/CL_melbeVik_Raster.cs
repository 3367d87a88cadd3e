using System;
using aldenor.GEO;
using aldenor.TG;

namespace aldenor.DGM
{
    /// <summary>
    /// Entry point for the class group. It contains an array of three objects:
    /// <UL>
    /// <LI> One object of type CL_melbeVik_Punkte containing all points of the DGM (see CL_melbeVik_Punkte)
    /// <LI> One object of type CL_melbeVik_TRIANGS containing the result of the triangulation (see CL_melbeVik_TRIANGS)
    /// <LI> One object of type CL_melbeVik_POLYGON containing the boundery of the result. This object will be created during the calculation, depending on MitAussenrand
    /// </UL>
    /// </summary>
    public partial class CL_melbeVik
    {
        internal bool DefineRasterDimension(ref int iAnzZeilen, ref int jAnzSpalten)
        {
            if (CountPoints <= 2) return false;
            var dSeg = TG.CLgtcTG.georoundoff;
            TG.CLgtcTG.georoundoff = 1e-13;

            // Richtungsänderungen in den Punkten suchen
            double dX, dY, dR, dAlpha;
            dX = Punkte[1].Koordinaten.X - Punkte[0].Koordinaten.X;
            dY = Punkte[1].Koordinaten.Y - Punkte[0].Koordinaten.Y;
            dAlpha = GEO.aldenorGeo.Richtungswinkel(dX, dY);

            int i = 0;
            do
            {
                i++;
                var j = i + 1;
                dX = Punkte[j].Koordinaten.X - Punkte[i].Koordinaten.X;
                dY = Punkte[j].Koordinaten.Y - Punkte[i].Koordinaten.Y;
                dR = GEO.aldenorGeo.Richtungswinkel(dX, dY);
            } while (Math.Abs(dAlpha - dR) < 3 && i < (CountPoints - 2));
            jAnzSpalten = i + 1;
            iAnzZeilen = CountPoints / jAnzSpalten;
            TG.CLgtcTG.georoundoff = dSeg;
            return true;
        }

        /// <summary>
        /// Melder: DGM_ERROR 34050. Coordinate could not be created
        /// </summary>
        /// <param name="iAnzZeilen"></param>
        /// <param name="jAnzSpalten"></param>
        /// <returns></returns>
        public bool DoTriangulationRaster(int iAnzZeilen, int jAnzSpalten)
        {
            // Vorbereitungen
            if (CountPoints <= 2)
            {
                ErrorMessage(34050, Properties.melbeVikRes.IDS_DGMLIB_34050, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }

            var dSeg = TG.CLgtcTG.georoundoff;
            TG.CLgtcTG.georoundoff = 1e-13;

            var clRaster = new int[iAnzZeilen, jAnzSpalten];
            if (clRaster == null) return false;

            // die Punkte anordnen
            for (var i = 0; i < iAnzZeilen; i++)
            {
                for (var j = 0; j < jAnzSpalten; j++) clRaster[i, j] = jAnzSpalten * i + j;
            }

            // triangulieren
            if (!TriangulationRaster(clRaster, iAnzZeilen, jAnzSpalten))
            {
                TG.CLgtcTG.georoundoff = dSeg;
                ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }

            // Rand ?
            if (!MitAussenrand)
            {	// Rand anlegen
                if (m_clRand == null)
                {
                    m_clRand = new CL_melbeVik_POLYGON();
                    if (m_clRand == null)
                    {
                        TG.CLgtcTG.georoundoff = dSeg;
                        ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                        return false;
                    }
                }
                for (var j = 0; j < jAnzSpalten; j++)
                {
                    var i = j;
                    m_clRand.Add(i);
                }
                for (var i = 1; i < iAnzZeilen - 1; i++)
                {
                    var j = i * jAnzSpalten + jAnzSpalten - 1;
                    m_clRand.Add(j);
                }
                for (var j = 1; j <= jAnzSpalten; j++)
                {
                    var i = iAnzZeilen * jAnzSpalten - j;
                    m_clRand.Add(i);
                }
                for (var i = iAnzZeilen - 2; i >= 0; i--)
                {
                    var j = i * jAnzSpalten + 0;
                    m_clRand.Add(j);
                }
                m_clRand.Extremwerte(Punkte);
            }
            // Kanten redefinieren
            if (!RedefineDgmKanten())
            {
                TG.CLgtcTG.georoundoff = dSeg;
                ErrorMessage(34044, Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }
            TG.CLgtcTG.georoundoff = dSeg;
            return true;
        }

        /// <summary>
        /// Melder: DGM_ERROR 34050. Coordinate could not be created
        /// </summary>
        /// <returns></returns>
        public bool DoTriangulationRaster()
        {
            int iAnzZeilen = 0, jAnzSpalten = 0;

            // Vorbereitungen
            if (CountPoints <= 2)
            {
                ErrorMessage(34050, Properties.melbeVikRes.IDS_DGMLIB_34050, DGM_ErrorLevel.DGM_FATAL_ERROR, "");
                return false;
            }

            // Anzahl Zeilen und spalten eröttern
            if (!DefineRasterDimension(ref iAnzZeilen, ref jAnzSpalten)) return false;
            // Rasterweise untersuchen
            return  DoTriangulationRaster(iAnzZeilen, jAnzSpalten);
        }

        /// <summary>
        /// Computes the volume of the entire DGM above or under the referenz level specified by <paramref name="dReferenzHoehe" />. 
        /// </summary>
        /// <param name="dReferenzHoehe">
        /// Reference level
        /// </param>
        /// <returns>
        /// Volume of the DGM
        /// </returns>
        public double Volumen(double dReferenzHoehe)
        {
            double dAktiverFaktor;

            double dSummeVolume = 0;
            for (var i = 0; i < Dreiecke.Count; i++)
            {
                if (Dreiecke[i].m_lIndPkt1 < 0) continue;
                var ind1 = Dreiecke[i].m_lIndPkt1;
                var ind2 = Dreiecke[i].m_lIndPkt2;
                var ind3 = Dreiecke[i].m_lIndPkt3;

                double h = Punkte[ind1].Koordinaten.Z + Punkte[ind2].Koordinaten.Z + Punkte[ind3].Koordinaten.Z - 3 * dReferenzHoehe;
                dAktiverFaktor = Punkte[ind1].Koordinaten.X * (Punkte[ind2].Koordinaten.Y - Punkte[ind3].Koordinaten.Y)
                        + Punkte[ind2].Koordinaten.X * (Punkte[ind3].Koordinaten.Y - Punkte[ind1].Koordinaten.Y)
                        + Punkte[ind3].Koordinaten.X * (Punkte[ind1].Koordinaten.Y - Punkte[ind2].Koordinaten.Y);
                dAktiverFaktor = Math.Abs(dAktiverFaktor) * 0.5;

                h = h * (dAktiverFaktor / 3);
                dSummeVolume += h;
            }
            return dSummeVolume;
        }

        /// <summary>
        /// Output the volume in detail above or under the reference height.
        /// volume under the reference height is always negative
        /// </summary>
        /// <param name="dReferenzHoehe"></param>
        /// <param name="dVolumeUnder"></param>
        /// <param name="dVolumeOver"></param>
        private void Volumen(double dReferenzHoehe, ref double dVolumeUnder, ref double dVolumeOver)
        {
            double dAktiverFaktor;

            dVolumeUnder = 0; dVolumeOver = 0;
            for (var i = 0; i < Dreiecke.Count; i++)
            {
                if (Dreiecke[i].m_lIndPkt1 < 0) continue;
                var ind1 = Dreiecke[i].m_lIndPkt1;
                var ind2 = Dreiecke[i].m_lIndPkt2;
                var ind3 = Dreiecke[i].m_lIndPkt3;

                double h = Punkte[ind1].Koordinaten.Z + Punkte[ind2].Koordinaten.Z + Punkte[ind3].Koordinaten.Z - 3 * dReferenzHoehe;
                dAktiverFaktor = Punkte[ind1].Koordinaten.X * (Punkte[ind2].Koordinaten.Y - Punkte[ind3].Koordinaten.Y)
                        + Punkte[ind2].Koordinaten.X * (Punkte[ind3].Koordinaten.Y - Punkte[ind1].Koordinaten.Y)
                        + Punkte[ind3].Koordinaten.X * (Punkte[ind1].Koordinaten.Y - Punkte[ind2].Koordinaten.Y);
                dAktiverFaktor = Math.Abs(dAktiverFaktor) * 0.5;

                h = h * (dAktiverFaktor / 3);
                if (h < 0)
                    dVolumeUnder = dVolumeUnder + h;
                else
                    dVolumeOver = dVolumeOver + h;
            }
        }

        /// <summary>
        /// Calculate the surface area
        /// </summary>
        /// <param name="dGrdFlaeche"></param>
        /// <param name="dOberFlaeche"></param>
        public void Flaechen(out double dGrdFlaeche, out double dOberFlaeche)
        {
            dGrdFlaeche = 0;
            dOberFlaeche = 0;
            double dF1 = 0, dF2 = 0;

            for (var i = 0; i < Dreiecke.Count; i++)
            {
                if (Dreiecke[i].m_lIndPkt1 < 0) continue;
                Dreiecke[i].Flaechen(Punkte, out dF1, out dF2);
                dGrdFlaeche = dGrdFlaeche + dF1;
                dOberFlaeche = dOberFlaeche + dF2;
            }
        }
    }
}
