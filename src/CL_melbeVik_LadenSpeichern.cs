/*
 * Writes the terrain model's points, breaklines and boundary polygons to text files, and exports
 * grid heights and slopes sampled on a grid net. It also loads a complete model from binary files
 * in several format versions. Loading reads the version from the header of the file named by
 * FileName_Dg1 and hands the same reader to a version-specific loader. Each loader rebuilds
 * points, triangles, breaklines and the outer boundary in the shared collections m_clPunkte,
 * m_clBrks, m_clRand and m_clBks. Version 0 and 1 data instead come from separate point, triangle
 * and polygon files, which are reopened by name. SaveTemp and RestoreTemp swap FileName_Pkt around
 * a full save and load so the current file name survives the round trip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using aldenor.GEO;
using System.Windows.Forms;
using Microsoft.Win32;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
   /// <summary>
   /// Klasse:        CL_melbeVik
   ///
   /// Beschreibung:  Higher Classobjekt für die Triangulierung von 
   ///                Breaklines und Ermittlung von (Stand)Hoehen
   ///                
   /// </summary>
   public partial class CL_melbeVik
   {
      #region Punktdatei speichern

      /// <summary>
      /// Writes one semicolon-separated line per point whose m_bBeruecksichtigen is set, using the
      /// coordinates from KoordWcs(i) rather than the stored ones. The point number is left-aligned
      /// and padded to 15 characters, and coordinates have three decimals in m_IO_CultureInfo. A
      /// fifth column with m_dAttribut is added only when m_bMit_Attributen is set, so all lines in
      /// one file have the same column count.
      /// </summary>
      public bool CreateCsvDatei(string csCSV_Dateiname)
      {
         StreamWriter clWriter;
         Point3D clPkt;
         string csLine;

         clWriter = new StreamWriter(csCSV_Dateiname);
         if (clWriter == null) return (false);

         for (var i = 0; i < m_clPunkte.Count; i++)
         {
            if (m_clPunkte[i].m_bBeruecksichtigen)
            {
               // KoordWcs takes the point index, so index i must match the point read from
               // m_clPunkte[i].
               clPkt = KoordWcs(i);
               if (m_bMit_Attributen)
                  csLine = String.Format(m_clApp.m_IO_CultureInfo, "{0,-15};{1:F3};{2:F3};{3:F3};{4:F3}",
                  m_clPunkte[i].m_csPunktNr, clPkt.X, clPkt.Y, clPkt.Z, m_clPunkte[i].m_dAttribut);
               else
                  csLine = String.Format(m_clApp.m_IO_CultureInfo, "{0,-15};{1:F3};{2:F3};{3:F3}",
                  m_clPunkte[i].m_csPunktNr, clPkt.X, clPkt.Y, clPkt.Z);
               clWriter.WriteLine(csLine);
            }
         }
         // Returns true once the writer is closed; exceptions from opening or writing the file
         // propagate to the caller.
         clWriter.Close();
         return (true);
      }

      /// <summary>
      /// Same selection and coordinates as CreateCsvDatei, but the columns are separated by blanks
      /// instead of semicolons. With attributes, a line for point "12" with X=1.5 reads "12" padded
      /// to 15, two blanks, "1.500", and so on.
      /// </summary>
      bool CreateTextDatei(string csTextDateiname)
      {
         StreamWriter clWriter;
         Point3D clPkt;
         string csLine;

         clWriter = new StreamWriter(csTextDateiname);
         if (clWriter == null)
            return (false);

         for (int i = 0; i < m_clPunkte.Count; i++)
         {
            if (m_clPunkte[i].m_bBeruecksichtigen)
            {
               clPkt = KoordWcs(i);
               if (m_bMit_Attributen)
                  csLine = String.Format(m_clApp.m_IO_CultureInfo, "{0,-15}  {1:F3}  {2:F3}  {3:F3} {4:F3}",
                  m_clPunkte[i].m_csPunktNr, clPkt.X, clPkt.Y, clPkt.Z, m_clPunkte[i].m_dAttribut);
               else
                  csLine = String.Format(m_clApp.m_IO_CultureInfo, "{0,-15}  {1:F3}  {2:F3}  {3:F3}",
                  m_clPunkte[i].m_csPunktNr, clPkt.X, clPkt.Y, clPkt.Z);
               clWriter.WriteLine(csLine);
            }
         }
         clWriter.Close();
         return (true);
      }

      /// <summary>
      /// Rewrites the point file next to m_csPktPathName with the koob extension. It then deletes
      /// any existing ucsb file and writes a new one only when m_bImBksTrianguliert is set. Without
      /// the delete, a ucsb file from an earlier triangulated state would stay on disk after the
      /// model stopped being triangulated in that system.
      /// </summary>
      private void UpdateKooDatei()
      {
         string csKOO_Dateiname = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_koob);

         CreateKooDatei(csKOO_Dateiname);

         csKOO_Dateiname = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_ucsb);
         if (File.Exists(csKOO_Dateiname))
            File.Delete(csKOO_Dateiname);
         if (m_bImBksTrianguliert)
            m_clBks.Save(csKOO_Dateiname);
      } // UpdateKooDatei

      /// <summary>
      /// Writes only polygons of type BRUCHKANTE that contain at least one point. Each polygon
      /// serialises itself against m_clPunkte, so its stored indices must be valid for that list.
      /// </summary>
      bool CreateBrkDatei(string csBRK_Dateiname)
      {
         StreamWriter clWriter;
         int nCountPolys = 0;

         clWriter = new StreamWriter(csBRK_Dateiname);
         if (clWriter == null)
            return (false);

         for (int i = 0; i < m_clBrks.Count; i++)
         {
            if (m_clBrks[i].PolyType != E_melbeVik_Poly.BRUCHKANTE) continue;
            if (m_clBrks[i].Count <= 0) continue;

            // The counter puts the "*" separator only between polygons, so the file starts
            // directly with the first breakline and has no trailing separator. For three
            // breaklines the layout is A,*,B,*,C.
            nCountPolys++;
            if (nCountPolys > 1) clWriter.WriteLine("*");
            m_clBrks[i].Save(clWriter, m_clPunkte);
         }
         clWriter.Close();
         return (true);
      }

      private void UpdateBrkDatei()
      {
         string csBRK_Dateiname = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_brkb);

         CreateBrkDatei(csBRK_Dateiname);
      }

      /// <summary>
      /// Writes the outer boundary first when it exists, then every non-BRUCHKANTE polygon with
      /// points, each preceded by "*". Unlike CreateBrkDatei, the separator comes before every such
      /// polygon, so the file starts with "*" when m_clRand is null.
      /// </summary>
      bool CreateRndDatei(string csRND_Dateiname)
      {
         StreamWriter clWriter;

         clWriter = new StreamWriter(csRND_Dateiname);
         if (clWriter == null)
            return (false);

         if (m_clRand != null)
            m_clRand.Save(clWriter, m_clPunkte);
         for (int i = 0; i < m_clBrks.Count; i++)
         {
            if (m_clBrks[i].PolyType == E_melbeVik_Poly.BRUCHKANTE) continue;
            if (m_clBrks[i].Count <= 0) continue;

            clWriter.WriteLine("*");
            m_clBrks[i].Save(clWriter, m_clPunkte);
         }
         clWriter.Close();
         return (true);
      }

      private void UpdateRndDatei()
      {
         string csRND_Dateiname = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_rndb);

         CreateRndDatei(csRND_Dateiname);
      }

      /// <summary>
      /// Rewrites only the files whose dirty flags are set. A change to the points
      /// (m_bKOO_modified) also rewrites both polygon files, because those files are serialised
      /// through m_clPunkte. The polygon files are touched only when at least one of the breakline,
      /// outer-boundary or inner-boundary options is on.
      /// </summary>
      public void UpdateKooBrkRnd()
      {
         if (m_bKOO_modified)
            UpdateKooDatei();

         if (m_bMit_Bruchkanten || m_bMit_Aussenrand || m_bMit_Innenrand)
         {
            if (m_bKOO_modified || m_bRND_modified)
               UpdateRndDatei();
            if (m_bKOO_modified || m_bBRK_modified)
               UpdateBrkDatei();
         }
      } // UpdateKooBrkRnd

      /// <summary>
      /// Writes all three files unconditionally, ignoring the dirty flags. Inner boundaries trigger
      /// both files because CreateRndDatei takes non-breakline polygons from m_clBrks, while the
      /// breakline option alone needs only the brk file.
      /// </summary>
      public void SaveKooBrkRnd()
      {
         CreateKooDatei(FileName_Koo);
         if (m_bMit_Aussenrand || m_bMit_Innenrand)
            CreateRndDatei(FileName_Rnd);
         if (m_bMit_Bruchkanten || m_bMit_Innenrand)
            CreateBrkDatei(FileName_Brk);
      }

      /// <summary>
      /// Writes the CSV layout into the file named FileName_Koo.
      /// </summary>
      public void SavePunktCsv()
      {
         CreateCsvDatei(FileName_Koo);
      }
      #endregion

      #region Pegelnetz

      /// <summary>
      /// Samples the model on the grid including both end rows and columns, producing
      /// (Count_HY+1)*(Count_RX+1) lines. Labels count from 1, so the first node is P0001/0001.
      /// </summary>
      public bool CreateGridNetFile(aldenorGridNet clGridNet, string csDateiname)
      {
         StreamWriter clWriterXYZ;
         Point3D clPkt = new Point3D();
         string csPkt;
         // ii is passed by ref and kept across all grid nodes, so each interpolation starts from
         // whatever triangle index the previous call left in it.
         int ii = -1;

         clWriterXYZ = new StreamWriter(csDateiname);
         if (clWriterXYZ == null) return (false);

         for (int iY = 0; iY <= clGridNet.Count_HY; iY++)
         for (int iX = 0; iX <= clGridNet.Count_RX; iX++)
         {
            clGridNet.PunktKoordinaten(clPkt, iX, iY);
            // A node outside the triangulation gets NullValue as its height. That value then goes
            // through the same scaling and offset as real heights.
            if (!InterpolPktHoehe(clPkt, ref ii))
               clPkt.Z = clGridNet.NullValue;
            // Example: interpolated height 5, ScaleZ 2 and bottom-left Z 100 give 5*2+100 = 110.
            clPkt.Z *= clGridNet.ScaleZ;
            clPkt.Z += clGridNet.Point_BottomLeft.Z;

            csPkt = string.Format(m_clApp.m_IO_CultureInfo, "P{0:0000}/{1:0000}  {2, 15:F3}  {3, 15:F3}  {4, 15:F3}",
              iX + 1, iY + 1, clPkt.X, clPkt.Y, clPkt.Z);
            clWriterXYZ.WriteLine(csPkt);
         }
         clWriterXYZ.Close();
         return (true);
      }

      /// <summary>
      /// Writes the slope and the determinant from Punkte.Einfallen for each grid node. Nodes that
      /// lie in no triangle, or whose triangle makes Einfallen fail, are skipped without a line.
      /// The file can therefore have fewer lines than the grid has nodes.
      /// </summary>
      public bool CreateGridNetFileNeigung(aldenorGridNet clGridNet, string csDateiname)
      {
         StreamWriter clWriterINC;
         Point3D clPkt = new Point3D();            // XY - Punkt mit Hoehen aus dem DGM
         int nPunktNrP1, nPunktNrP2, nPunktNrP3; // Punkt im Dreieck
         double dDeter = 0.0;
         double GHA = 0.0;
         double dNeigGrad = 0.0;
         string csPkt;
         int ii = -1;

         clWriterINC = new StreamWriter(csDateiname);
         if (clWriterINC == null) return (false);

         for (int iY = 0; iY <= clGridNet.Count_HY; iY++)
         for (int iX = 0; iX <= clGridNet.Count_RX; iX++)
         {
            clGridNet.PunktKoordinaten(clPkt, iX, iY);
            // Unlike CreateGridNetFile, the triangle search restarts from the first triangle for
            // every node instead of reusing the previous hit.
            ii = Dreiecke.IndexFirstTriang();
            ii = SucheDreieckFuerPkt(clPkt, ii);
            if (ii < 0) continue;
            nPunktNrP1 = Dreiecke[ii].m_lIndPkt1;
            nPunktNrP2 = Dreiecke[ii].m_lIndPkt2;
            nPunktNrP3 = Dreiecke[ii].m_lIndPkt3;
            if (!Punkte.Einfallen(nPunktNrP1, nPunktNrP2, nPunktNrP3, true, ref GHA, ref dDeter, ref dNeigGrad))
               continue;

            // The angle divided by aldenorGeo.Rho is passed to Math.Tan, which works in radians,
            // and the tangent is scaled by 1000. Example: a quotient of 0.01 gives tan ≈
            // 0.0100003, written as 10.000.
            dNeigGrad = Math.Tan(dNeigGrad / aldenorGeo.Rho) * 1000.0;
            csPkt = string.Format(m_clApp.m_IO_CultureInfo, "P{0:0000}/{1:0000}  {2, 15:F3}  {3, 15:F3}  {4, 10:F3}  {5, 10:F4}",
              iX + 1, iY + 1, clPkt.X, clPkt.Y, dNeigGrad, dDeter);
            clWriterINC.WriteLine(csPkt);
         }
         clWriterINC.Close();
         return (true);
      }
      #endregion

      #region Laden und Speichern

      /// <summary>
      /// Saves the whole model under a random file name in the local application data folder and
      /// returns that name for RestoreTemp. SaveDgmToFile writes to the name held in FileName_Pkt,
      /// so the property is pointed at the temp name for the save and then set back.
      /// </summary>
      public string SaveTemp()
      {
         string csTempFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.GetRandomFileName());
         string csTempPktFile = FileName_Pkt;
         FileName_Pkt = csTempFilename;
         SaveDgmToFile();
         FileName_Pkt = csTempPktFile;
         return (csTempFilename);
      }

      /// <summary>
      /// Loading through the string overload overwrites FileName_Pkt with the temp name, so the
      /// previous value is saved first and put back after the load, whether it succeeded or not.
      /// </summary>
      public bool RestoreTemp(string csTempFilename)
      {
         string csTempPktFile = FileName_Pkt;
         bool ret = LoadKomplett(csTempFilename, false);
         FileName_Pkt = csTempPktFile;
         return (ret);
      }

      /// <summary>
      /// Dispatches to the loader for the given format version. Versions 4, 5 and 6 share one
      /// loader, and any other version yields false.
      /// </summary>
      public bool LoadKomplett(BinaryReader clReader, int nVersion, bool bPkteImWCS)
      {
         bool bRet = true;

         switch (nVersion)
         {
            case 0:
            case 1:
               // Version 0 and 1 data are read by LoadKomplett_V1 from separately named files, so
               // this reader is closed before that loader reopens files itself.
               clReader.Close();
               bRet = LoadKomplett_V1();
               break;

            case 2:
               bRet = LoadKomplett_V2(clReader);
               break;

            case 3:
               bRet = LoadKomplett_V3(clReader);
               break;

            case 4:
            case 5:
            case 6:
               bRet = LoadKomplett_V4plus(clReader, nVersion);
               break;

            default:
               bRet = false;
               break;
         }
         if (nVersion > 1)
            clReader.Close();

         // After a successful load, the outer boundary is brought into counter-clockwise order
         // over the loaded points.
         if (bRet)
            m_clRand.GegenUhrzeigersinn(m_clPunkte);

         if (bRet && bPkteImWCS)
            TransAllPktToWcs();

         return (bRet);
      } // LoadKomplett

      /// <summary>
      /// Returns -1 when the file does not exist and 0 when the header lacks the version marker.
      /// Otherwise it returns the number parsed from the three characters at positions 11 to 13 of
      /// the header. Int32.Parse throws if those characters are not digits.
      /// </summary>
      public int GetFileVersion(string csFileName_Dg1)
      {
         int nVersion = -1;
         if (!File.Exists(csFileName_Dg1)) return (nVersion);

         FileStream clDgmFileStream = new FileStream(csFileName_Dg1, FileMode.Open, FileAccess.Read);
         if (clDgmFileStream == null) return (nVersion);

         BinaryReader clReader = new BinaryReader(clDgmFileStream, System.Text.Encoding.ASCII);
         if (clReader == null) return (nVersion);

         string csVersion = "";
         // An 18-character header that starts with 'G' is used as is. Otherwise the stream is
         // rewound and the header is read again as a length-prefixed string, which is the form
         // BinaryReader.ReadString expects.
         char[] cTest = clReader.ReadChars(18);
         if (cTest[0] == 'G')
            csVersion = new string(cTest);
         else
         {
            clReader.BaseStream.Position = 0L;
            csVersion = clReader.ReadString();
         }
         clReader.Close();

         nVersion = 0;
         if (csVersion.Contains(melbeVikRes.DgmDGXversion))
            nVersion = Int32.Parse(csVersion.Substring(11, 3));

         return (nVersion);
      }

      /// <summary>
      /// Opens FileName_Dg1, detects the version exactly as GetFileVersion does and loads through
      /// the version dispatcher. A missing file returns false before anything is changed. A header
      /// without the marker leaves nVersion at 0, which sends the load down the version 0/1 path.
      /// </summary>
      public bool LoadKomplett(bool bPkteImWCS)
      {
         if (!File.Exists(FileName_Dg1))
            return (false);

         FileStream clDgmFileStream = new FileStream(FileName_Dg1, FileMode.Open, FileAccess.Read);
         if (clDgmFileStream == null)
            return (false);

         BinaryReader clReader = new BinaryReader(clDgmFileStream, System.Text.Encoding.ASCII);
         if (clReader == null)
            return (false);

         bool bRet = true;
         int nVersion = 0;

         try
         {
            string csVersion = "";
            char[] cTest = clReader.ReadChars(18);
            if (cTest[0] == 'G')
               csVersion = new string(cTest);
            else
            {
               clReader.BaseStream.Position = 0L;
               csVersion = clReader.ReadString();
            }

            if (csVersion.Contains(melbeVikRes.DgmDGXversion))
               nVersion = Int32.Parse(csVersion.Substring(11, 3));

            bRet = LoadKomplett(clReader, nVersion, bPkteImWCS);
         }
         finally
         {
            clReader.Close();
         }

         if (bRet)
            m_clRand.GegenUhrzeigersinn(m_clPunkte);

         if (bRet && bPkteImWCS)
            TransAllPktToWcs();

         return (bRet);
      } // LoadKomplett

      /// <summary>
      /// Stores the name in FileName_Pkt and then loads from FileName_Dg1 with the parameterless
      /// overload.
      /// </summary>
      public bool LoadKomplett(string csFileName, bool bPkteImWCS)
      {
         FileName_Pkt = csFileName;
         return (LoadKomplett(bPkteImWCS));
      } // LoadKomplett

      /// <summary>
      /// Reads the polygon file with the dg2 extension next to m_csPktPathName. A missing file or a
      /// zero polygon count counts as success with all three polygon options switched off. The
      /// 18-character header is always consumed. Version 1 is assumed when it holds the marker, and
      /// 0 otherwise.
      /// </summary>
      bool LadeAlleBrkInsNetz_V1()
      {
         m_bMit_Bruchkanten = false;
         m_bMit_Aussenrand = false;
         m_bMit_Innenrand = false;
         CL_melbeVik_POLYGON clPolygon;

         string csFilename = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg2);
         if (!File.Exists(csFilename))
            return (true);

         FileStream clPolyFileStream = new FileStream(csFilename, FileMode.Open, FileAccess.Read);
         if (clPolyFileStream == null)
            return (true);

         BinaryReader clReader = new BinaryReader(clPolyFileStream);
         if (clReader == null)
            return (false);

         char[] cTest = clReader.ReadChars(18);
         string csVersion = new string(cTest);
         int nVersion = 1;
         if (!csVersion.Contains(melbeVikRes.DgmDGXversion))
            nVersion = 0;

         Int32 lAnzPolys = clReader.ReadInt32();
         if (lAnzPolys == 0)
         {
            clReader.Close();
            return (true);
         }

         short nBrk, nRand, nInnenrand;
         nBrk = clReader.ReadInt16();
         nRand = clReader.ReadInt16();
         nInnenrand = clReader.ReadInt16();
         // Breaklines and inner boundaries are enabled only by the exact value 1, while any
         // non-zero value enables the outer boundary.
         m_bMit_Bruchkanten = (nBrk == (short)1);
         m_bMit_Aussenrand = (nRand != (short)0);
         m_bMit_Innenrand = (nInnenrand == (short)1);

         for (int i = 0; i < lAnzPolys; i++)
         {
            // Entries with a point count of 0 are skipped by advancing i and reading the next
            // count. If the last entry is empty, the while loop breaks and the following check
            // skips the rest of the loop.
            Int32 lAnzPkte = clReader.ReadInt32();
            while (lAnzPkte == 0)
            {
               ++i;
               if (i == lAnzPolys)
                  break;
               lAnzPkte = clReader.ReadInt32();
            }
            if (lAnzPkte == 0)
               continue;

            clPolygon = new CL_melbeVik_POLYGON();
            if (clPolygon == null)
            {
               clReader.Close();
               return (false);
            }

            short nPolyTyp, nPolyClosed;
            nPolyTyp = clReader.ReadInt16();
            nPolyClosed = clReader.ReadInt16();
            clPolygon.m_bGeschlossen = (nPolyClosed == 1);
            clPolygon.m_eTyp = (E_melbeVik_Poly)nPolyTyp;
            clPolygon.m_dXmin = clReader.ReadDouble(); ;
            clPolygon.m_dXmax = clReader.ReadDouble();
            clPolygon.m_dYmin = clReader.ReadDouble();
            clPolygon.m_dYmax = clReader.ReadDouble();

            // These two doubles are read only to keep the stream position in step with the record
            // layout.
            double dRnd1 = clReader.ReadDouble(); ;
            double dRnd2 = clReader.ReadDouble(); ;
            Int32 lIndPkt = -1;
            for (int j = 0; j < lAnzPkte; j++)
            {

               switch (nVersion)
               {
                  // Version 0 stores each vertex as an 11-character number plus coordinates,
                  // truncated at the first NUL. The number is resolved to an index in m_clPunkte
                  // through SeqIndex. A negative index or return code 2 aborts with a fatal error,
                  // and return code 1 marks the breakline data as modified.
                  case 0:
                     CL_melbeVik_Punkt clPunkt = new CL_melbeVik_Punkt();
                     clPunkt.m_csPunktNr = new string(clReader.ReadChars(11));
                     int nIndex = clPunkt.m_csPunktNr.IndexOf('\0');
                     if (nIndex >= 0)
                        clPunkt.m_csPunktNr = clPunkt.m_csPunktNr.Remove(nIndex);
                     clPunkt.m_dKoord.X = clReader.ReadDouble();
                     clPunkt.m_dKoord.Y = clReader.ReadDouble();
                     clPunkt.m_dKoord.Z = clReader.ReadDouble();
                     int nRueckgabe = 0;
                     lIndPkt = m_clPunkte.SeqIndex(clPunkt.m_csPunktNr, out nRueckgabe);
                     if ((lIndPkt < 0) || (nRueckgabe == 2))
                     {
                        ErrorMessage(34062, melbeVikRes.IDS_DGMLIB_34062, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                        clReader.Close();
                        return (false);
                     }
                     if (nRueckgabe == 1)
                        m_bBRK_modified = true;
                     break;

                  case 1:
                     // Version 1 stores the vertex as a direct index, which must be within
                     // m_clPunkte.
                     lIndPkt = clReader.ReadInt32();
                     if ((lIndPkt < 0) || (lIndPkt >= m_clPunkte.Count))
                     {
                        ErrorMessage(34062, melbeVikRes.IDS_DGMLIB_34062, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                        clReader.Close();
                        return (false);
                     }
                     break;
               }

               clPolygon.Add(lIndPkt);
            }

            // Example: a closed polygon stored as A,B,A loses its final A and becomes the open
            // line A,B.
            if (clPolygon.Closed && (lAnzPkte <= 3))
            {   // Polygon offen machen, sollte nur ein Issue von DGE sein, wo der Endpunkt dem Startpunkt entsprach
               clPolygon.RemoveAt(clPolygon.Count - 1);
               clPolygon.m_bGeschlossen = false;
            }
            // An outer-boundary polygon replaces m_clRand, so when the file holds several, the
            // last one read is kept. Every other type goes into m_clBrks.
            if (clPolygon.m_eTyp == E_melbeVik_Poly.AUSSENRAND)
               m_clRand = clPolygon;
            else
               m_clBrks.Add(clPolygon);

            // Each polygon also marks the edge type of its points. A failure there aborts the
            // load, but polygons already added stay in the lists.
            if (!m_clPunkte.DefinePktKantenTypVonBrk(clPolygon))
            {
               clReader.Close();
               return (false);
            }
         }

         clReader.Close();
         return (true);
      }
      /// <summary>
      /// Reads points from the dg0 file and triangles from FileName_Dg1, then polygons through
      /// LadeAlleBrkInsNetz_V1. Any failure after the points are read ends in Loeschen and
      /// Initialize, so the model is reset rather than left half loaded. The header is rewound when
      /// it lacks the marker, because older files start directly with the point count.
      /// </summary>
      internal bool LoadKomplett_V1()
      {
         // Punkte
         string csPunktFilename = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg0);

         // Versuch PNE - Binärformat zu lesen
         FileStream clPntFileStream = new FileStream(csPunktFilename, FileMode.Open, FileAccess.Read);
         if (clPntFileStream == null)
            return (true);

         BinaryReader clReader = new BinaryReader(clPntFileStream);
         if (clReader == null)
            return (false);

         char[] cTest = clReader.ReadChars(18);
         string csVersion = new string(cTest);
         if (!csVersion.Contains(melbeVikRes.DgmDGXversion))
            clPntFileStream.Position = 0L;

         m_bImBksTrianguliert = false;
         m_bPktImBks = false; 
         int nAnzPnt = clReader.ReadInt32();
         for (int i = 0; i < nAnzPnt; i++)
         {
            CL_melbeVik_Punkt clPunkt = new CL_melbeVik_Punkt();
            // The point number is a fixed 11-character field and is cut at the first NUL
            // character.
            clPunkt.m_csPunktNr = new string(clReader.ReadChars(11));
            int nIndex = clPunkt.m_csPunktNr.IndexOf('\0');
            if (nIndex >= 0)
               clPunkt.m_csPunktNr = clPunkt.m_csPunktNr.Remove(nIndex);
            clPunkt.m_dKoord.X = clReader.ReadDouble();
            clPunkt.m_dKoord.Y = clReader.ReadDouble();
            clPunkt.m_dKoord.Z = clReader.ReadDouble();

            clPunkt.m_bBeruecksichtigen = true;
            // Point IDs count from 1, while triangles refer to points by their 0-based position in
            // the list.
            clPunkt.m_lID = i + 1;
            m_clPunkte.Add(clPunkt);
            // The first point seeds the R, H and Z bounds so later points only widen them. With
            // zero points the bounds keep their earlier values.
            if (i == 0)
            {
               R_min = clPunkt.m_dKoord.X;
               R_max = clPunkt.m_dKoord.X;
               H_min = clPunkt.m_dKoord.Y;
               H_max = clPunkt.m_dKoord.Y;
               Z_min = clPunkt.m_dKoord.Z;
               Z_max = clPunkt.m_dKoord.Z;
            }
            else
            {
               R_min = Math.Min(R_min, clPunkt.m_dKoord.X);
               R_max = Math.Max(R_max, clPunkt.m_dKoord.X);
               H_min = Math.Min(H_min, clPunkt.m_dKoord.Y);
               H_max = Math.Max(H_max, clPunkt.m_dKoord.Y);
               Z_min = Math.Min(Z_min, clPunkt.m_dKoord.Z);
               Z_max = Math.Max(Z_max, clPunkt.m_dKoord.Z);
            }
            // Point numbers of the form "#<n>" feed LastPktNr. For example, "#0042" raises it to
            // at least 42. A '#' followed by non-digits makes Int32.Parse throw.
            if (clPunkt.m_csPunktNr.Length > 0 && clPunkt.m_csPunktNr[0] == '#')
            {
               Int32 lPktNr = Int32.Parse(clPunkt.m_csPunktNr.Substring(1));
               LastPktNr = Math.Max(LastPktNr, lPktNr);
            }
         }
         clReader.Close();

         // Versuch PN1 - Binärformat zu lesen
         clPntFileStream = new FileStream(FileName_Dg1, FileMode.Open, FileAccess.Read);
         if (clPntFileStream != null)
         {
            clReader = new BinaryReader(clPntFileStream);
            if (clReader != null)
            {
               cTest = clReader.ReadChars(18);
               csVersion = new string(cTest);
               if (!csVersion.Contains(melbeVikRes.DgmDGXversion))
                  clPntFileStream.Position = 0L;

               //  Dreiecke
               bool bDreieckeOk = true;
               int nAnzDrei = clReader.ReadInt32();
               for (int i = 0; i < nAnzDrei; i++)
               {
                  int nInd1 = clReader.ReadInt32();
                  int nInd2 = clReader.ReadInt32();
                  int nInd3 = clReader.ReadInt32();
                  // Each triangle record ends with a fourth integer that is read to keep the
                  // stream aligned but not stored.
                  int nPlanNr = clReader.ReadInt32();

                  // Every triangle index must lie in 0..nAnzPnt-1. One bad index abandons all
                  // triangles and falls through to the reset below.
                  if ((nInd1 < 0) || (nInd1 >= nAnzPnt) ||
                      (nInd2 < 0) || (nInd2 >= nAnzPnt) ||
                      (nInd3 < 0) || (nInd3 >= nAnzPnt))
                  {
                     clReader.Close();
                     ErrorMessage(34064, melbeVikRes.IDS_DGMLIB_34064, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
                     bDreieckeOk = false;
                     break;
                  }
                  AddDreieck(nInd1, nInd2, nInd3);
               }

               if (bDreieckeOk)
               {
                  clReader.Close();

                  if (LadeAlleBrkInsNetz_V1())
                     return (true);
               }
            }
         }

         Loeschen();
         Initialize();
         return (false);
      } // LoadKomplett_V1

      /// <summary>
      /// Reads points, triangles, three Int32 option flags and then the polygons, all from the
      /// already open reader after the header. Unlike V3 and later, there are no attribute values,
      /// no triangulated breakline set and no UCS transformation.
      /// </summary>
      bool LoadKomplett_V2(BinaryReader clReader)
      {
         m_bImBksTrianguliert = false;
         m_bPktImBks = false;
         int nAnzPnt = clReader.ReadInt32();
         for (int i = 0; i < nAnzPnt; i++)
         {
            CL_melbeVik_Punkt clPunkt = new CL_melbeVik_Punkt();
            clPunkt.m_csPunktNr = new string(clReader.ReadChars(11));
            int nIndex = clPunkt.m_csPunktNr.IndexOf('\0');
            if (nIndex >= 0)
               clPunkt.m_csPunktNr = clPunkt.m_csPunktNr.Remove(nIndex);
            clPunkt.m_dKoord.X = clReader.ReadDouble();
            clPunkt.m_dKoord.Y = clReader.ReadDouble();
            clPunkt.m_dKoord.Z = clReader.ReadDouble();

            clPunkt.m_bBeruecksichtigen = true;
            clPunkt.m_lID = i + 1;
            m_clPunkte.Add(clPunkt);
            if (i == 0)
            {
               R_min = clPunkt.m_dKoord.X;
               R_max = clPunkt.m_dKoord.X;
               H_min = clPunkt.m_dKoord.Y;
               H_max = clPunkt.m_dKoord.Y;
               Z_min = clPunkt.m_dKoord.Z;
               Z_max = clPunkt.m_dKoord.Z;
            }
            else
            {
               R_min = Math.Min(R_min, clPunkt.m_dKoord.X);
               R_max = Math.Max(R_max, clPunkt.m_dKoord.X);
               H_min = Math.Min(H_min, clPunkt.m_dKoord.Y);
               H_max = Math.Max(H_max, clPunkt.m_dKoord.Y);
               Z_min = Math.Min(Z_min, clPunkt.m_dKoord.Z);
               Z_max = Math.Max(Z_max, clPunkt.m_dKoord.Z);
            }
            if (clPunkt.m_csPunktNr.Length > 0)
            if (clPunkt.m_csPunktNr[0] == '#')
            {
               Int32 lPktNr = Int32.Parse(clPunkt.m_csPunktNr.Substring(1));
               LastPktNr = Math.Max(LastPktNr, lPktNr);
            }
         }

         // Dreiecke
         int nAnzDrei = clReader.ReadInt32();
         for (int i = 0; i < nAnzDrei; i++)
         {
            int nInd1 = clReader.ReadInt32();
            int nInd2 = clReader.ReadInt32();
            int nInd3 = clReader.ReadInt32();
            int nPlanNr = clReader.ReadInt32();

            if ((nInd1 < 0) || (nInd1 >= nAnzPnt) ||
                (nInd2 < 0) || (nInd2 >= nAnzPnt) ||
                (nInd3 < 0) || (nInd3 >= nAnzPnt))
            {
               // A bad triangle index returns false without resetting the model, so points and the
               // triangles read so far remain loaded.
               ErrorMessage(34064, melbeVikRes.IDS_DGMLIB_34064, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
               return (false);
            }
            AddDreieck(nInd1, nInd2, nInd3);
         }

         int nBrk, nRand, nInnenrand;
         nBrk = clReader.ReadInt32();
         nRand = clReader.ReadInt32();
         nInnenrand = clReader.ReadInt32();
         m_bMit_Bruchkanten = (nBrk == 1);
         m_bMit_Aussenrand = (nRand != 0);
         m_bMit_Innenrand = (nInnenrand == 1);

         // The outer boundary is loaded into the existing m_clRand object. Polygons whose Load_V3
         // returns false are skipped, but whatever they consumed from the stream stays consumed.
         if (m_bMit_Aussenrand)
            m_clRand.Load_V3(clReader, m_clPunkte);
         if (m_bMit_Bruchkanten || m_bMit_Innenrand)
         {
            int nAnzBrk = clReader.ReadInt32();
            for (int i = 0; i < nAnzBrk; i++)
            {
               CL_melbeVik_POLYGON clPolygon = new CL_melbeVik_POLYGON();
               if (clPolygon.Load_V3(clReader, m_clPunkte))
                  m_clBrks.Add(clPolygon);
            }
         }
         return (true);
      } // LoadKomplett_V2

      /// <summary>
      /// Starts with an Int32 attribute flag and the triangulated breakline set, then reads points
      /// with an attribute value each. These are followed by triangles, option flags and polygons
      /// in the V2 layout.
      /// </summary>
      private bool LoadKomplett_V3(BinaryReader clReader)
      {
         int nFlag = clReader.ReadInt32();
         m_bMit_Attributen = (nFlag == 1);

         // Triangulierte Breaklines laden
         nFlag = clReader.ReadInt32();
         m_bImBksTrianguliert = (nFlag == 1);
         // The breakline set is read whether or not the flag is set, because its data is always
         // present in the stream.
         m_clBks.Load_V3(clReader);
         // A model restricted to WCS cannot take points that lie in a triangulated breakline
         // system, so the load stops with a fatal error.
         if (m_bNurImWCS && m_bImBksTrianguliert)
         {
            ErrorMessage(34039, melbeVikRes.IDS_DGMLIB_34039, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
            return (false);
         }

         // Punkte
         int nAnzPnt = clReader.ReadInt32();
         for (int i = 0; i < nAnzPnt; i++)
         {
            CL_melbeVik_Punkt clPunkt = new CL_melbeVik_Punkt();
            clPunkt.m_csPunktNr = new string(clReader.ReadChars(11));

            int nIndex = clPunkt.m_csPunktNr.IndexOf('\0');
            if (nIndex >= 0)
               clPunkt.m_csPunktNr = clPunkt.m_csPunktNr.Remove(nIndex);
            clPunkt.m_dKoord.X = clReader.ReadDouble();
            clPunkt.m_dKoord.Y = clReader.ReadDouble();
            clPunkt.m_dKoord.Z = clReader.ReadDouble();
            clPunkt.m_dAttribut = clReader.ReadDouble();

            clPunkt.m_bBeruecksichtigen = true;
            clPunkt.m_lID = i + 1;
            m_clPunkte.Add(clPunkt);
            if (i == 0)
            {
               R_min = clPunkt.m_dKoord.X;
               R_max = clPunkt.m_dKoord.X;
               H_min = clPunkt.m_dKoord.Y;
               H_max = clPunkt.m_dKoord.Y;
               Z_min = clPunkt.m_dKoord.Z;
               Z_max = clPunkt.m_dKoord.Z;
            }
            else
            {
               R_min = Math.Min(R_min, clPunkt.m_dKoord.X);
               R_max = Math.Max(R_max, clPunkt.m_dKoord.X);
               H_min = Math.Min(H_min, clPunkt.m_dKoord.Y);
               H_max = Math.Max(H_max, clPunkt.m_dKoord.Y);
               Z_min = Math.Min(Z_min, clPunkt.m_dKoord.Z);
               Z_max = Math.Max(Z_max, clPunkt.m_dKoord.Z);
            }
            // The point must already be in m_clPunkte because TransPktToUcs works by index. The
            // bounds above are taken from the coordinates as read, before this transformation.
            TransPktToUcs(i);
            if (clPunkt.m_csPunktNr.Length > 0)
            if (clPunkt.m_csPunktNr[0] == '#')
            {
               Int32 lPktNr = Int32.Parse(clPunkt.m_csPunktNr.Substring(1));
               LastPktNr = Math.Max(LastPktNr, lPktNr);
            }
         }
         // Set only after every point has been transformed, recording whether the points now lie
         // in the breakline system.
         m_bPktImBks = m_bImBksTrianguliert;

         // Dreiecke
         int nAnzDrei = clReader.ReadInt32();
         for (int i = 0; i < nAnzDrei; i++)
         {
            int nInd1 = clReader.ReadInt32();
            int nInd2 = clReader.ReadInt32();
            int nInd3 = clReader.ReadInt32();
            int nPlanNr = clReader.ReadInt32();

            if ((nInd1 < 0) || (nInd1 >= nAnzPnt) ||
                (nInd2 < 0) || (nInd2 >= nAnzPnt) ||
                (nInd3 < 0) || (nInd3 >= nAnzPnt))
            {
               ErrorMessage(34064, melbeVikRes.IDS_DGMLIB_34064, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
               return (false);
            }
            AddDreieck(nInd1, nInd2, nInd3);
         }

         int nBrk, nRand, nInnenrand;
         nBrk = clReader.ReadInt32();
         nRand = clReader.ReadInt32();
         nInnenrand = clReader.ReadInt32();
         m_bMit_Bruchkanten = (nBrk == 1);
         m_bMit_Aussenrand = (nRand != 0);
         m_bMit_Innenrand = (nInnenrand == 1);

         if (m_bMit_Aussenrand)
            m_clRand.Load_V3(clReader, m_clPunkte);
         if (m_bMit_Bruchkanten || m_bMit_Innenrand)
         {
            int nAnzBrk = clReader.ReadInt32();
            for (int i = 0; i < nAnzBrk; i++)
            {
               CL_melbeVik_POLYGON clPolygon = new CL_melbeVik_POLYGON();
               if (clPolygon.Load_V3(clReader, m_clPunkte))
                  m_clBrks.Add(clPolygon);
            }
         }
         return (true);
      } // LoadKomplett_V3

      /// <summary>
      /// Same structure as V3, but the flags are stored as booleans and point numbers as
      /// length-prefixed strings. Polygons and the breakline set use Load instead of Load_V3.
      /// </summary>
      private bool LoadKomplett_V4plus(BinaryReader clReader, int nVersion)
      {
         m_bMit_Attributen = clReader.ReadBoolean();
         // Only version 6 stores the extra m_bIsDynDGM flag, right after the attribute flag.
         // Versions 4 and 5 leave the field unchanged.
         if(nVersion == 6)
            m_bIsDynDGM = clReader.ReadBoolean(); 

         // Triangulierte Breaklines laden
         m_bImBksTrianguliert = clReader.ReadBoolean();
         m_clBks.Load(clReader);
         if (m_bNurImWCS && m_bImBksTrianguliert)
         {
            ErrorMessage(34039, melbeVikRes.IDS_DGMLIB_34039, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
            return (false);
         }

         // Punkte
         int nAnzPnt = clReader.ReadInt32();
         for (int i = 0; i < nAnzPnt; i++)
         {
            CL_melbeVik_Punkt clPunkt = new CL_melbeVik_Punkt();
            clPunkt.m_csPunktNr = clReader.ReadString();
            clPunkt.m_dKoord.X = clReader.ReadDouble();
            clPunkt.m_dKoord.Y = clReader.ReadDouble();
            clPunkt.m_dKoord.Z = clReader.ReadDouble();
            clPunkt.m_dAttribut = clReader.ReadDouble();

            clPunkt.m_bBeruecksichtigen = true;
            clPunkt.m_lID = i + 1;
            m_clPunkte.Add(clPunkt);
            if (i == 0)
            {
               R_min = clPunkt.m_dKoord.X;
               R_max = clPunkt.m_dKoord.X;
               H_min = clPunkt.m_dKoord.Y;
               H_max = clPunkt.m_dKoord.Y;
               Z_min = clPunkt.m_dKoord.Z;
               Z_max = clPunkt.m_dKoord.Z;
            }
            else
            {
               R_min = Math.Min(R_min, clPunkt.m_dKoord.X);
               R_max = Math.Max(R_max, clPunkt.m_dKoord.X);
               H_min = Math.Min(H_min, clPunkt.m_dKoord.Y);
               H_max = Math.Max(H_max, clPunkt.m_dKoord.Y);
               Z_min = Math.Min(Z_min, clPunkt.m_dKoord.Z);
               Z_max = Math.Max(Z_max, clPunkt.m_dKoord.Z);
            }
            TransPktToUcs(i);
            if (clPunkt.m_csPunktNr.Length > 0 && clPunkt.m_csPunktNr[0] == '#')
            {
               Int32 lPktNr = Int32.Parse(clPunkt.m_csPunktNr.Substring(1));
               LastPktNr = Math.Max(LastPktNr, lPktNr);
            }
         }
         m_bPktImBks = m_bImBksTrianguliert;

         // Dreiecke
         int nAnzDrei = clReader.ReadInt32();
         for (int i = 0; i < nAnzDrei; i++)
         {
            int nInd1 = clReader.ReadInt32();
            int nInd2 = clReader.ReadInt32();
            int nInd3 = clReader.ReadInt32();
            int nPlanNr = clReader.ReadInt32();

            if ((nInd1 < 0) || (nInd1 >= nAnzPnt) ||
                (nInd2 < 0) || (nInd2 >= nAnzPnt) ||
                (nInd3 < 0) || (nInd3 >= nAnzPnt))
            {
               ErrorMessage(34064, melbeVikRes.IDS_DGMLIB_34064, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
               return (false);
            }
            AddDreieck(nInd1, nInd2, nInd3);
         }


         // The three option flags come after the triangles, and they decide whether a boundary
         // record and a polygon count follow in the stream at all.
         m_bMit_Bruchkanten = clReader.ReadBoolean();
         m_bMit_Aussenrand = clReader.ReadBoolean();
         m_bMit_Innenrand = clReader.ReadBoolean();

         if (m_bMit_Aussenrand)
            m_clRand.Load(clReader, m_clPunkte);
         if (m_bMit_Bruchkanten || m_bMit_Innenrand)
         {
            int nAnzBrk = clReader.ReadInt32();
            for (int i = 0; i < nAnzBrk; i++)
            {
               CL_melbeVik_POLYGON clPolygon = new CL_melbeVik_POLYGON();
               if (clPolygon.Load(clReader, m_clPunkte))
                  m_clBrks.Add(clPolygon);
            }
         }
         return (true);
      } // LoadKomplett_V4plus

      #endregion Laden und Speichern
   }
} // namespace aldenor.DGM
