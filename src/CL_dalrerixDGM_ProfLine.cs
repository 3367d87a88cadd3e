/*
 * Holds a polyline of profile vertices in which each vertex also stores how the segment to the
 * next vertex is densified: either a fixed number of intermediate points or a step distance.
 * Insert, Add and RemoveAt keep that setting consistent by calling GetStepAnzahl for each segment
 * they change. Save walks every segment and writes the start vertex, the interpolated intermediate
 * points and the end vertex to m_csFileName. Load reads the same layout back, folding intermediate
 * points into the count of their vertex. The dialog methods only update m_csFileName.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.IO;
using System.Globalization;

using aldenor.GEO;

namespace aldenor.DGM
{
    public class CL_dalrerixDGM_ProfLine : List<CL_dalrerixDGM_Punkt_ProfLine>
    {

        /// <summary>
        /// Path used by Save. It is set by Load and by either dialog when the user confirms.
        /// </summary>
        public string m_csFileName;
        internal eVGB_PunktDatei m_eFileType;
        /// <summary>
        /// Number of lines Load has read so far, counting the first line.
        /// </summary>
        int m_nAnzZeilenIO;


        public CL_dalrerixDGM_ProfLine()
        {
            m_csFileName = "";
            m_eFileType = eVGB_PunktDatei.Linie;
        }

        /// <summary>
        /// Recalculates segment lIndex → lIndex+1 and ignores indices with no following vertex,
        /// such as -1 or the last index. In AnzahlPunkte mode a length of 10 with 4 points gives a
        /// step of 10/5 = 2. Otherwise the count comes from the step: length 10 with step 3 gives 3
        /// points at 3, 6 and 9.
        /// </summary>
        public void GetStepAnzahl(int lIndex)
        {
            double dLinienlaenge;

            if (lIndex < 0 || lIndex >= (Count - 1))
                return;

            if (base[lIndex].m_b2D)
                dLinienlaenge = base[lIndex].m_dKoord.Distance2D(base[lIndex + 1].m_dKoord);
            else
                dLinienlaenge = base[lIndex].m_dKoord.Distance3D(base[lIndex + 1].m_dKoord);

            if (base[lIndex].m_eLinWhatToDo == eVGB_LINESEGMENT.AnzahlPunkte)
                base[lIndex].m_dStep = dLinienlaenge / (base[lIndex].m_nAnzahl + 1);
            else
            {
                base[lIndex].m_nAnzahl = (int)(dLinienlaenge / base[lIndex].m_dStep);
                // An exact multiple would put the last intermediate point on the end vertex, so it
                // is dropped. A length of 10 with step 2 gives 5, reduced to 4 (points at 2, 4, 6
                // and 8).
                if (base[lIndex].m_nAnzahl * base[lIndex].m_dStep == dLinienlaenge)
                    base[lIndex].m_nAnzahl--;
            }
        }

        public new void Insert(int nIndex, CL_dalrerixDGM_Punkt_ProfLine clNewPunkt)
        {
            base.Insert(nIndex, clNewPunkt);

            // The new point splits one segment into two: the segment ending at it and the segment
            // starting at it. Inserting at 0 passes -1, which the range guard ignores.
            GetStepAnzahl(nIndex - 1);
            GetStepAnzahl(nIndex);
        }

        public new void Add(CL_dalrerixDGM_Punkt_ProfLine clNewPunkt)
        {
            base.Add(clNewPunkt);

            // Only the segment from the previous last vertex to the new one changes.
            GetStepAnzahl(Count - 2);
        }


        public new void RemoveAt(int nIndex)
        {
            base.RemoveAt(nIndex);

            // After removal, the vertex before the gap now connects to the vertex that followed
            // the removed one.
            GetStepAnzahl(nIndex - 1);
        }


        public bool Save(bool bMitDgmHoehen, CL_melbeVik clDgmHoehen, double dUndefHoehe)
        {
            int i, j, k;
            int nIndex = -1;
            Point3D aldenorPkt = new Point3D();
            Point3D ptTemp = new Point3D();
            double dx, dy, dz, dLen, d0;
            // Each output line has the point id, X, Y and Z, each 15 wide with 3 decimals, and the
            // segment direction value, 6 wide with 2 decimals. The en-US culture keeps '.' as the
            // decimal separator.
            const string szFormat = "{0} ; {1,15:F3} ; {2,15:F3} ; {3,15:F3} ; {4,6:F2}";
            string chzenz = "";
            string szHelp = "";
            IFormatProvider ffmt;

            ffmt = CultureInfo.GetCultureInfo("en-US");
            k = 0;
            StreamWriter hStreamWrite = null;

            try {
                hStreamWrite = new StreamWriter(m_csFileName);
                if (hStreamWrite == null)
                    return false;
            } catch (Exception exc) {
                MessageBox.Show(exc.Message, Properties.melbeVikRes.FrmHeader_Error);
                return false;
            }

            // An empty list or a single vertex runs no iterations and leaves an empty file.
            for (i = 0; i < Count - 1; i++) {
                dx = base[i + 1].m_dKoord.X - base[i].m_dKoord.X;
                dy = base[i + 1].m_dKoord.Y - base[i].m_dKoord.Y;
                dz = base[i + 1].m_dKoord.Z - base[i].m_dKoord.Z;
                if (base[i].m_b2D)
                    dLen = Math.Sqrt(dx * dx + dy * dy);
                else
                    dLen = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                d0 = aldenorGeo.Richtungswinkel(dx, dy);

                if (base[i].m_eLinWhatToDo == eVGB_LINESEGMENT.StepPunkte) {
                    // Scales the segment vector to one step length, so each intermediate point
                    // advances exactly m_dStep along the segment.
                    dx = dx * base[i].m_dStep / dLen;
                    dy = dy * base[i].m_dStep / dLen;
                    dz = dz * base[i].m_dStep / dLen;
                    base[i].m_nAnzahl = (int)(dLen / base[i].m_dStep);
                    // Uses >= so that a step landing on or past the end vertex is not written.
                    if (base[i].m_nAnzahl * base[i].m_dStep >= dLen)
                        base[i].m_nAnzahl--;
                }
                else {
                    dx = dx / (base[i].m_nAnzahl + 1);
                    dy = dy / (base[i].m_nAnzahl + 1);
                    dz = dz / (base[i].m_nAnzahl + 1);
                }


                // Interior vertices are written twice, once as a segment end and again as the next
                // segment start. Load treats that repeated coordinate as a vertex boundary.
                ptTemp.Set(base[i].m_dKoord);
                szHelp = String.Format(ffmt, szFormat, base[i].m_szPktNr, ptTemp.X, ptTemp.Y, ptTemp.Z, d0);
                hStreamWrite.WriteLine(szHelp);
                aldenorPkt.Set(base[i].m_dKoord);
                for (j = 1; j <= base[i].m_nAnzahl; j++) {
                    aldenorPkt.X += dx;
                    aldenorPkt.Y += dy;
                    if (bMitDgmHoehen) {
                        // With surface heights, Z comes from the interpolation, and nIndex is
                        // carried across all calls of this Save. When interpolation fails, the
                        // point gets dUndefHoehe.
                        if (!clDgmHoehen.InterpolPktHoehe(aldenorPkt, ref nIndex)) {
                            aldenorPkt.Z = dUndefHoehe;
                            k++;
                        }
                    }
                    else
                        aldenorPkt.Z += dz;
                    // Intermediate points are named after their start vertex with a running
                    // suffix, such as "P1/1" and "P1/2".
                    chzenz = base[i].m_szPktNr + "/" + j.ToString();
                    ptTemp.Set(aldenorPkt);
                    szHelp = String.Format(ffmt, szFormat, chzenz, ptTemp.X, ptTemp.Y, ptTemp.Z, d0);
                    hStreamWrite.WriteLine(szHelp);
                }
                ptTemp.Set(base[i + 1].m_dKoord);
                szHelp = String.Format(ffmt, szFormat, base[i + 1].m_szPktNr, ptTemp.X, ptTemp.Y, ptTemp.Z, d0);
                hStreamWrite.WriteLine(szHelp);
            }
            hStreamWrite.Close();
            return true;
        }


        internal bool Load(string csFileName)
        {
            Point3D aldenorPkt=new Point3D();
            double dStep_Temp;
            string csZeile;
            bool bAppend=false;
            StreamReader hStreamRead;
            CL_dalrerixDGM_Punkt_ProfLine Neu = null;

            // The list is cleared first, so a failed parse leaves only the vertices read up to
            // that line.
            Clear();
            m_csFileName = csFileName;
            hStreamRead = new StreamReader(csFileName);
            if (hStreamRead == null)
                return false;

            m_nAnzZeilenIO = 0;
            csZeile = hStreamRead.ReadLine();
            if (csZeile == null) {
                hStreamRead.Close();
                return false;
            }
            csZeile = csZeile.Trim();

            Neu = new CL_dalrerixDGM_Punkt_ProfLine();
            if (!Neu.Scan_Inputzeile(csZeile)){									// erste Zeile
                hStreamRead.Close();
                return false;
            }
                                                                                // Initialize
            Add(Neu);
            aldenorPkt.Set(Neu.m_dKoord);
            m_nAnzZeilenIO = 1;

            while (!hStreamRead.EndOfStream) {
                csZeile = hStreamRead.ReadLine();
                csZeile = csZeile.Trim();
                m_nAnzZeilenIO++;
                Neu = new CL_dalrerixDGM_Punkt_ProfLine();
                if (!Neu.Scan_Inputzeile(csZeile)){
                    hStreamRead.Close();
                    return false;
                }
                // A repeated coordinate marks a vertex. The previous vertex had counted this point
                // as an intermediate, so the count is reduced. Adding the vertex then recomputes
                // the previous segment's step from that count.
                if (aldenorPkt.IDENT_3D(Neu.m_dKoord)) {                                 // 2 gleiche Punkte
                    if (base[Count - 1].m_nAnzahl > 0)
                        base[Count - 1].m_nAnzahl -= 1;
                    Add(Neu);
                    base[Count - 1].m_nAnzahl = 0;
                    base[Count - 1].m_b2D = false;
                    bAppend = false;
                }
                else {
                    dStep_Temp = aldenorPkt.Distance3D(Neu.m_dKoord);
                    // The first point after a vertex sets the expected spacing, with the count
                    // mode assumed.
                    if (base[Count - 1].m_nAnzahl == 0) {
                        base[Count - 1].m_eLinWhatToDo = eVGB_LINESEGMENT.AnzahlPunkte;
                        base[Count - 1].m_dStep = dStep_Temp;
                    }
                    else {
                        // If any later spacing differs from the first by more than 0.1, the
                        // segment switches to step mode and keeps the first spacing as the step.
                        if (Math.Abs(base[Count - 1].m_dStep - dStep_Temp) > 0.1)
                            base[Count - 1].m_eLinWhatToDo = eVGB_LINESEGMENT.StepPunkte;
                    }
                    base[Count - 1].m_nAnzahl++;
                    aldenorPkt.Set(Neu.m_dKoord);
                    bAppend = true;
                }
            }

            // The final point of the file was counted as an intermediate of the last vertex. Here
            // it becomes the closing vertex instead.
            if(base[Count-1].m_nAnzahl>0)
                base[Count - 1].m_nAnzahl -= 1;
            
            // If the file ended with a repeated point, that vertex was already added by the
            // duplicate branch.
            if(bAppend) 
                Add(Neu);                          // letzten Punkt uebernehmen   
  
            hStreamRead.Close();
            return true;
        }

        public bool DlgQueryInputFileName(string csInitialDirectory)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = Properties.melbeVikRes.IDS_DGM_30956a;
            ofd.Multiselect = false;
            ofd.AddExtension = true;
            ofd.DefaultExt = Properties.melbeVikRes.FileExt_cut;
            ofd.Filter = Properties.melbeVikRes.FileFilter_cut;
            ofd.InitialDirectory = csInitialDirectory;
            ofd.CheckFileExists = true;
            ofd.FileName = m_csFileName;

            // m_csFileName changes only when the user confirms. The current name is preselected in
            // the dialog.
            if (ofd.ShowDialog() != DialogResult.OK)
                return false;

            m_csFileName = ofd.FileName;
            return true;
        }


        public bool DlgQueryOutputFileName(string csInitialDirectory)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = Properties.melbeVikRes.IDS_DGM_30956;
            sfd.CheckFileExists = false;
            sfd.AddExtension = true;
            sfd.DefaultExt = Properties.melbeVikRes.FileExt_cut;
            sfd.Filter = Properties.melbeVikRes.FileFilter_cut;
            sfd.InitialDirectory = csInitialDirectory;
            sfd.FileName = m_csFileName;

            // On cancel the stored name is left as it was.
            if (sfd.ShowDialog() != DialogResult.OK)
                return false;

            m_csFileName = sfd.FileName;
            return true;
        }
    }
}
