using System.Drawing;

namespace aldenor.DGM
{
    // Information associated with the volume of the DGM

    /// <summary>
    /// Class to contain information associated with the volume of the dgm. This information will be plotted.
    /// <para>
    /// see also CL_melbeVik_BLOCK
    /// </para>
    /// </summary>
    public class CL_melbeVik_BLOCK_VOL_ATT
    {
        /// <summary>
        /// Volume
        /// </summary>
        internal double dWert;
        /// <summary>
        /// indicates wether the volume has been alreay defined
        /// </summary>
        internal bool bDefined;
        /// <summary>
        /// color to plot this volume
        /// </summary>
        internal Color clFarbe;

        public CL_melbeVik_BLOCK_VOL_ATT()
        {
            dWert = 0;
            bDefined = false;
            clFarbe = Color.White;
        }

        /// <summary>
        /// Value indicating the volume
        /// </summary>
        public double Value
        {
            get { return dWert; }
            set { dWert = value; }
        }

        /// <summary>
        /// color to plot the volume
        /// </summary>
        public Color Color
        {
            get { return clFarbe; }
            set { clFarbe = value; }
        }
        /// <summary>
        /// indicates that the volume attribut has been defined
        /// </summary>
        public bool Defined
        {
            get { return bDefined; }
            set { bDefined = value; }
        }
    }
    /// <summary>
    /// 2D chart Options (Parameters) applied to the volume determined from the DGM
    /// <para>
    /// see also BLOCK_PLOTPARAM
    /// </para>
    /// </summary>
    public class CL_melbeVik_BLOCK_PLOTPARAM
    {
        /// <summary>
        /// True if the unit are percents, otherwise m^3
        /// </summary>
        public bool m_bInProzent;
        /// <summary>
        /// True if only nonzero volumes should be plotted
        /// </summary>
        public bool m_bExklusiv;
        /// <summary>
        /// A factor that will be applied to the volume (a kind of exageration).
        /// </summary>
        internal double m_dFaktorZ;
        /// <summary>
        /// True if the volume should be plotted as text
        /// </summary>
        public bool m_bMitText;
        /// <summary>
        /// Height of text
        /// </summary>
        public double m_dTextHoehe;
        /// <summary>
        /// eDGM_BLOCK_PosText
        /// </summary>
        public eDgmBLOCK_PosText m_ePosition;
        /// <summary>
        /// Blocklayer where the block should be updated. If the string is empty he block will be plotted in a new bloc layer.
        /// </summary>
        public string m_szBlkLayer;
        /// <summary>
        /// True if the blocks should only be plotted in viewport (not used any more)
        /// </summary>
        public bool m_bUseView;
        /// <summary>
        /// Name of the viewport in which the plotting should be done (not used any more)
        /// </summary>
        public string m_szView;
        /// <summary>
        /// Se true, total volume will taken into account
        /// </summary>
        public bool m_bBegrenzt;
        /// <summary>
        /// Values out of 1-3
        /// 1 = 0-5000 Meter range
        /// 2 = 5000 - 10000 Meter range
        /// 3 = 10000 - 50000 Meter range
        /// </summary>
        public int m_nMinRsp;
        /// <summary>
        /// Values out of 1-3 describing the maximum resolution range
        /// </summary>
        public int m_nMaxRsp;
        /// <summary>
        /// Minimum height resolutuion (range in which height values shall be considered) specified by a constant which is out of 1-3
        /// </summary>
        public int m_nMinHze;
        /// <summary>
        /// Maximum height resolutuion (range in which height values shall be considered) specified by a constant which is out of 1-3
        /// </summary>
        public int m_nMaxHze;
        /// <summary>
        /// Height resolution for above and below 5000 m will be considered independently if m_nMinZ is = 1
        /// otherwise m_nMinZ describes the minimum height resolution of two independent values
        /// </summary>
        public int m_nMinZ;
        /// <summary>
        /// The reference hight for whose above and below volume will be considered independently if m_nMinZ is = 1, otherwise m_nMaxZ describes the maximum height resolution of two independent height values
        /// </summary>
        public int m_nMaxZ;
        /// <summary>
        /// Der Layernamen für die Blöcke verändern in Abhängigkeit des m_nMinZ)
        /// If set to 1 the numbers of blocklayers is: BOL_R1_Z1 BUL_R2_Z1 BOL_R1_Z2 BUL_R2_Z2 ...
        /// </summary>
        public int m_nNiveau;
        /// <summary>
        /// Specify the allowance for cutting of the 3D Face.
        /// Allowance specified in the Xdata with this ID accept the plot value and result will be layer oachlay. Otherwise plot value will removed from allowance list and reselts not plotted
        /// </summary>
        public int m_nXedKennungBlk;
        /// <summary>
        /// Specify the allowance for cutting of the text.
        /// Allowance specified in the Xdata with this ID accept the plot value and result will be layer oachlay. Otherwise plot value will removed from allowance list and reselts not plotted
        /// </summary>
        public int m_nXedKennungTxt;
        public int m_nVolAtt_Id; // ID of a valid volume (CL_melbeVik_BLOCK_VOL_ATT)
        /// <summary>
        /// True if only DGM values will be taken into account
        /// </summary>
        public bool m_bOnlyDefinedValues;

        public CL_melbeVik_BLOCK_PLOTPARAM()
        {
            m_bInProzent = false;
            m_bExklusiv = false;
            m_dFaktorZ = 1.0;
            m_bMitText = false;
            m_dTextHoehe = 5.0;
            m_ePosition = eDgmBLOCK_PosText.BLOCK_TXT_UZ;
            m_szBlkLayer = "";
            m_bUseView = false;
            m_szView = "";
            m_bBegrenzt = false;
            m_nMinRsp = 1;
            m_nMaxRsp = 1;
            m_nMinHze = 1;
            m_nMaxHze = 1;
            m_nMinZ = 1;
            m_nMaxZ = 1;
            m_nNiveau = 0;
            m_nXedKennungBlk = 0;
            m_nXedKennungTxt = 0;
            m_nVolAtt_Id = -1;
            m_bOnlyDefinedValues = false;
        }

        /// <summary>
        /// A factor that will be applied to the volume (a kind of exageration).
        /// </summary>
        public double ScaleFactorZ
        {
            get { return m_dFaktorZ; }
            set { m_dFaktorZ = value; }
        }
        /// <summary>
        /// True if only nonzero volumes should be plotted
        /// </summary>
        public bool ShowExklusiv
        {
            get { return m_bExklusiv; }
            set { m_bExklusiv = value; }
        }
    }
}
