/*
 * Defines the shared enumerations of the aldenor.DGM namespace: result and error codes, selector
 * enums for options and directions, and bit-flag sets. The System import supplies the Flags
 * attribute used on eDgmDelLayerItems and eDGM_RemoveFile.
 */
using System;

namespace aldenor.DGM
{
    #region DGM Result
    public enum DGM_ErrorLevel
    {
        NULL,DGM_WARNING,DGM_FATAL_ERROR
    }

    /// <summary>
    /// OK is 0, Canceled and Aborted are 1 and 2, and every error member is 1000 or above, grouped
    /// in ranges such as 1200, 1400, 2050 and 4000.
    /// </summary>
    public enum DGM_Result
    {
        OK = 0,
        Canceled = +1,
        Aborted = +2,
        ERR_Filename_NullOrEmpty = 1000,
        ERR_OpeningInputFile = 1001,
        ERR_ReadingFile = 1002,
        ERR_OpeningSaveFile = 1003,
        ERR_WritingFile = 1004,
        ERR_OpeningSaveFile_DA45 = 1005,
        
        ERR_LessThan3Points = 1200,
        ERR_SortingPoints_MultiplePointNo = 1201,
        ERR_ConvertPolyface_IdentPoints = 1250,
        ERR_DefineKante_BRK = 1300,
        ERR_DefineKante_RND = 1301,
        ERR_DefineKanten_Dreiecke = 1302,
        
        ERR_Load_NamedDTM_NotFound = 1400,
        ERR_Load_NoDTMElementsFound = 1401,
        
      ERR_DelTriangsInPolygon = 2050,
      ERR_DelTriangsOutOfPolygon = 2051,
        
        ERR_Massenberechnung = 3050,

        ERR_DynDGM_FindStartOfSequence = 4000,
        ERR_DynDGM_FindEndOfSequence = 4001,
        ERR_DynDGM_EbenenParameterBerechnen = 4002,
        ERR_DynDGM_IsNotUsing_Grid2D = 4003,

    }
    #endregion

    public enum eExtendProfilePoly:int {No, Standard, Aequidistant }

    public enum E_ContourDefType
    {
        Relativ = 0, Absolut = 1, Gradient = 2
    }

    public enum E_melbeVik_Poly
    {
        KEINE_KANTE = 0, BRUCHKANTE = 1, AUSSENRAND = 2,
        INNENRAND = 3
    }

    public enum E_melbeVik_CheckPoly
    {
        ONLY_AUSSENRAND = 0x0001, NOT_AUSSENRAND = 0x0002,
        ALL = ONLY_AUSSENRAND | NOT_AUSSENRAND
    }

    public enum E_melbeVik_ColorTyp { byINDEX, byARGB, byBOTH }

    public enum eDGM_KooFileType
    {
        ASCII_csv = 0x0001,
        /// <summary>
        /// Takes 0x0002 implicitly, one more than ASCII_csv.
        /// </summary>
        ASCII_ColumnLength,
    }

    #region VGB-Rasterpunkte laden
    public enum eVGB_PunktDatei
    {
        /// <summary>
        /// Declaration order differs from value order: EinzelPunkte is 1, Linie 2, Raster 3.
        /// </summary>
        EinzelPunkte=0x0001, Raster=3, Linie=2
    }

    /// <summary>
    /// Unknown is 0 and XLS becomes 3, because an unassigned member takes the previous value plus
    /// one.
    /// </summary>
    public enum eVGB_FileFormat { Unknown, ASCII=2, XLS };
    //---------------------------------------------------
    public enum eVGB_LINESEGMENT { AnzahlPunkte=1,StepPunkte=2}
    #endregion

    #region BDGM
    public enum eDgmBLOCK_Richtung { NORD, OST, SUED, WEST }
  public enum eDgmBLOCK_Compare {LGNDdrZuLGNDhor,LGNDdrZuHGNDhor,HGNDdrZuLGNDhor,HGNDdrZuHGNDhor}
  /// <summary>
  /// RI_NORD to RI_WEST are 0 to 3, the same values that eDgmBLOCK_Richtung gives NORD to WEST.
  /// </summary>
  public enum eDgmBLOCK_RiSearch { RI_NORD = 0, RI_OST, RI_SUED, RI_WEST }
  /// <summary>
  /// Values are distinct powers of two, so statuses can be OR-combined, for example KOORD_OK |
  /// TREND_OK gives 3.
  /// </summary>
  public enum eAldenorGeoStatStatus {KOORD_OK=1,TREND_OK=2,TREND_OPTI_OK=4,GDT_OK=8,BERECHNUNG_OK=16}

    public enum eDgmDelLayer
    {
        NoLayer = 0,
        OnlyInUse = 1,
        AllLayer = 2
    }

    /// <summary>
    /// All is 2, a separate bit rather than the union of the others, so All | OnlyDgm yields 3.
    /// </summary>
    [Flags]
    public enum eDgmDelLayerItems
  {
    Nothing = 0,
      OnlyDgm = 1,
      All = 2 
  }

    #endregion

    /// <summary>
    /// Values 1 to 5 are consecutive, not distinct bits: InsertSymbol (3) equals PunktHoehe |
    /// Attribut, so combined values would be ambiguous.
    /// </summary>
    public enum eInterpolieren
    {
        PunktHoehe = 0x0001,
        Attribut = 0x0002,
        InsertSymbol = 0x0003,
        AddToZ = 0x0004,
        SubFromZ = 0x0005
    }

    #region DynDGM
    public enum eDynDGM_Algorithmus
    {
        Using_DGM = 0x0001,
        Using_Grid2D = 0x0002
    }
    #endregion

    #region Symboltyp (PUNKTSYMBOL_ATTR)
    public enum eDGM_PntSymAttrPosition
    {
        A1 = -1, A2 = -2, None = 0, OR = 1, UR = 2, UL = 3, OL = 4
    };
    #endregion

    #region Generic removing of File ( with suffix name )
    /// <summary>
    /// Removing of File with user defined suffix name 
    /// </summary>
    [FlagsAttribute]
    public enum eDGM_RemoveFile
    {
        /// <summary>
        /// Each member is its own bit, so several can be combined, for example KOO | BRK gives
        /// 0x0005.
        /// </summary>
        KOO = 0x00001, KOOB = 0x0002,
        BRK = 0x0004, BRKB = 0x0008,
        RND = 0x0010, RNDB = 0x0020,
        DG0 = 0x0040, DG1 = 0x0080,
        DG2 = 0x0100, DG3 = 0x0200,
        UCS = 0x0400
    }
    #endregion

    internal enum eZ_AS { HOEHE_INTERPOLIEREN, HOEHE_MITTELN }

    public enum eDgmBLOCK_PosText
    {
        BLOCK_TXT_UZ = 1,
        BLOCK_TXT_OZ = 2,
    }

    #region Fehlernummern der DGM-Bibliothek ( Wert = Nummer des Textes IDS_DGMLIB_<n> )
    public enum DGMLIB_ERROR
    {
        DGMLIB_34044 = 34044,
        DGMLIB_34046 = 34046,
        DGMLIB_34051 = 34051,
        DGMLIB_34059 = 34059,
    }
    #endregion

}
