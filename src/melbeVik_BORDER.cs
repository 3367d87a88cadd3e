namespace aldenor.DGM
{
    internal class CL_dgmBORDER
    {
        /// <summary>
        /// Both indices default to -1 and clTriag to null until assigned.
        /// </summary>
        internal int lIndP1 = -1;
        internal int lIndP2 = -1;
        internal CL_melbeVik_TRIANG clTriag = null;
    }

    internal class CL_dgmFLAG
    {
        /// <summary>
        /// Same -1 index pair as CL_dgmBORDER, without clTriag.
        /// </summary>
        internal int lIndP1 = -1;
        internal int lIndP2 = -1;
    }
}
