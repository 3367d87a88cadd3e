/*
 * Orders triangle sort items by their largest angle, and keeps a list of such items together with
 * the lower-left corner (minimum X and Y) of a point set.
 */
using System;
using System.Collections.Generic;

namespace aldenor.DGM
{
    /// <summary>
    /// Sorts ascending by dAngleMax. Equal maxima compare as 0, and List.Sort is not stable, so
    /// such items get no fixed relative order.
    /// </summary>
    internal class CL_melbeVik_TRIANG_MaxAngleComparer : IComparer<CL_melbeVik_TRIANG_SORTITEM>
    {
        public int Compare(CL_melbeVik_TRIANG_SORTITEM clTriang1, CL_melbeVik_TRIANG_SORTITEM clTriang2)
        {
            if( clTriang1.dAngleMax < clTriang2.dAngleMax ) return -1;

            else if( clTriang1.dAngleMax > clTriang2.dAngleMax ) return 1;

            else return 0;
        }
    }

    /// <summary>
    /// Liste gefüllt mit Objekten: CL_melbeVik_TRIANG_SORTITEM
    /// </summary>
    public class CL_melbeVik_TRIANGS_SORTLIST : List<CL_melbeVik_TRIANG_SORTITEM>
    {
        internal aldenor.GEO.Point3D m_clMinPoint_LowerLeft = new aldenor.GEO.Point3D();

        internal void ClearAll()
        {
            Clear();
            m_clMinPoint_LowerLeft.Set( 0.0, 0.0, 0.0 );
        }

        /// <summary>
        /// Starts the corner at the first point and lowers X and Y independently, so the result
        /// need not be one of the points, and Z stays 0. Example: (3,1) and (1,5) give (1,1). An
        /// empty set gives (0,0,0), as ClearAll does.
        /// </summary>
        internal void MinPkt( CL_melbeVik_Punkte clPunkte )
        {
            int nPt;

            if( clPunkte.Count == 0 )
            {
                m_clMinPoint_LowerLeft.Set( 0.0, 0.0, 0.0 );
            }
            else
            {
                m_clMinPoint_LowerLeft.Set( clPunkte[0].m_dKoord.X, clPunkte[0].m_dKoord.Y, 0.0 );
                for( nPt = 1; nPt < clPunkte.Count; nPt++ )
                {
                    m_clMinPoint_LowerLeft.X = Math.Min( clPunkte[nPt].m_dKoord.X, m_clMinPoint_LowerLeft.X );
                    m_clMinPoint_LowerLeft.Y = Math.Min( clPunkte[nPt].m_dKoord.Y, m_clMinPoint_LowerLeft.Y );
                }
            }
        }
    }
}
