/*
 * Converts points between a user coordinate system and the world system with two 4×4 matrices
 * acting on (X, Y, Z, 1). When m_bUcsEqualWcs is set, the matrices are bypassed and points are
 * simply copied. The text loader reads one matrix and derives the other with Pivot. The binary
 * loaders read the flag and both matrices, in the same order their matching Save methods write
 * them.
 */
using System;
using System.Globalization;
using System.IO;

using aldenor.Matrix;
using aldenor.GEO;

namespace aldenor.DGM
{
    /// <summary>
    /// Bestimmung der Koordinatentransformation KTR
    /// </summary>
    public class CL_melbeVik_UCS
    {
        /// <summary>
        /// When true, the conversions ignore the matrices. Clear and every failed text load set it
        /// back to true.
        /// </summary>
        public bool m_bUcsEqualWcs;
        public CL_aldenorMatrix m_MatUcsToWcs;
        public CL_aldenorMatrix m_MatWcsToUcs;

        public CL_melbeVik_UCS()
        {
            m_MatUcsToWcs = new CL_aldenorMatrix(4, 4);
            m_MatWcsToUcs = new CL_aldenorMatrix(4, 4);
            Clear();

        }

        public CL_melbeVik_UCS Clone()
        {
            CL_melbeVik_UCS temp = new CL_melbeVik_UCS();

            temp.m_MatUcsToWcs = this.m_MatUcsToWcs.Copy();
            temp.m_MatWcsToUcs = this.m_MatWcsToUcs.Copy();
            temp.m_bUcsEqualWcs = this.m_bUcsEqualWcs;

            return temp;
        }

        public void Clear()
        {
            m_bUcsEqualWcs = true;
            m_MatUcsToWcs.Clear();
            m_MatWcsToUcs.Clear();
        }

        /// <summary>
        /// The target comes first: PktWcs receives the converted PktUcs. PktWcsToUcs mirrors this
        /// with the other matrix.
        /// </summary>
        public void PktUcsToWcs(Point3D PktWcs, Point3D PktUcs)
        {
            if (m_bUcsEqualWcs)
            {
                PktWcs.Set(PktUcs);
            }
            else
            {
                double[] PktH = new double[4] { PktUcs.X, PktUcs.Y, PktUcs.Z, 1.0 };
                double[] ErgH = m_MatUcsToWcs.Multiply(PktH);

                PktWcs.Set(ErgH);
            }
        }

        public void PktWcsToUcs(Point3D PktUcs, Point3D PktWcs)
        {
            if (m_bUcsEqualWcs)
            {
                PktUcs.Set(PktWcs);
            }
            else
            {
                double[] PktH = new double[4] { PktWcs.X, PktWcs.Y, PktWcs.Z, 1.0 };
                double[] ErgH = m_MatWcsToUcs.Multiply(PktH);

                PktUcs.Set(ErgH);
            }
        }

        /// <summary>
        /// Expects 16 lines of one number each, row by row. Commas are turned into points before
        /// invariant-culture parsing, so either decimal separator works. Exceptions from opening
        /// the file reach the caller.
        /// </summary>
        public bool Load(String csFileName)
        {
            StreamReader etr = new StreamReader( csFileName );
            if( etr == null ) 
            {
                Clear();
                return false;
            }

            // Lade m_MatUcsToWcs
            String s;
            for( int i = 0; i < 4; i++ )
            {
                for( int j = 0; j < 4; j++ )
                {
                    // At end of file ReadLine yields null and Replace throws, so a short file ends
                    // here the same way as a bad number: reader closed, Clear, false.
                    try
                    {
                        s = etr.ReadLine();
                        s = s.Replace(",", ".");
                        m_MatUcsToWcs[i,j] = Double.Parse( s, CultureInfo.InvariantCulture );
                    }
                    catch
                    {
                        etr.Close();
                        Clear();
                        return false;
                    }
                }
            }

            etr.Close();

            double h1 = 0.0;
            double h2 = 0.0;
            // Derives the world-to-user matrix; any nonzero result from Pivot counts as failure.
            if( m_MatUcsToWcs.Pivot( m_MatWcsToUcs, h1, h2 ) != 0 )
            {
                Clear();
                return false;
            }

            // Only a fully read and pivoted matrix switches the transformation on.
            m_bUcsEqualWcs = false;
            return true;
        }

        /// <summary>
        /// Reads an Int32 flag, where only 1 means identical systems, then 16 doubles per matrix in
        /// column order (j is the row). The layout must match Save_V3.
        /// </summary>
        internal bool Load_V3(BinaryReader clReader)
        {
            int nTemp = clReader.ReadInt32();

            m_bUcsEqualWcs = (nTemp == 1) ? true : false;

            for( int i = 0; i < 4; i++ )
            {
                for( int j = 0; j < 4; j++ ) m_MatUcsToWcs[j, i] = clReader.ReadDouble();
            }
            for( int i = 0; i < 4; i++ )
            {
                for( int j = 0; j < 4; j++ ) m_MatWcsToUcs[j, i] = clReader.ReadDouble();
            }
            return true;
        }

       /// <summary>
       /// Same matrix order as Load_V3, but the flag is one Boolean, as written by
       /// Save(BinaryWriter). Both matrices come from the stream, so no Pivot runs.
       /// </summary>
       public bool Load(BinaryReader clReader)
        {
            m_bUcsEqualWcs = clReader.ReadBoolean();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) m_MatUcsToWcs[j, i] = clReader.ReadDouble();
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) m_MatWcsToUcs[j, i] = clReader.ReadDouble();
            }
            return true;
        }

        /// <summary>
        /// Writes the 16 values row by row in the order Load(String) reads them, formatted with the
        /// current culture.
        /// </summary>
        public bool Save(String csFileName)
        {
            StreamWriter etr = new StreamWriter(csFileName);
            if( etr == null) return false;

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    etr.WriteLine( m_MatUcsToWcs[i,j].ToString() );
                }
            }

            etr.Close();
            return true;
        }

        /// <summary>
        /// Counterpart of Load_V3: the flag as Int32 1 or 0, then both matrices column by column.
        /// </summary>
        internal void Save_V3(BinaryWriter clWriter)
        {
            int nTemp = (m_bUcsEqualWcs) ? 1 : 0;
            clWriter.Write( nTemp );

            for( int i = 0; i < 4; i++ )
            {
                for( int j = 0; j < 4; j++ ) clWriter.Write( m_MatUcsToWcs[j, i] );
            }
            for( int i = 0; i < 4; i++ )
            {
                for( int j = 0; j < 4; j++ ) clWriter.Write( m_MatWcsToUcs[j, i] );
            }

        }

        /// <summary>
        /// Counterpart of Load(BinaryReader): a Boolean flag, then the same column-ordered matrix
        /// data.
        /// </summary>
        internal void Save(BinaryWriter clWriter)
        {
            clWriter.Write(m_bUcsEqualWcs);
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) clWriter.Write(m_MatUcsToWcs[j, i]);
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) clWriter.Write(m_MatWcsToUcs[j, i]);
            }

        }
    }
}
