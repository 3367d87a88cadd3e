/*
 * Holds the settings object for a DGM application, plus a snapshot class for its display and
 * layer-deletion flags. Either constructor takes paths from an assembly location, sets the I/O
 * culture, creates empty contour, colour-scale and environment containers, and applies fixed
 * defaults through Initialize. The second constructor then finds the user ini folder, either
 * passed in or read from the registry, and loads Defaults, the environment, colour scales and
 * contours from files that share one base name. The plot flags can be copied into a single stored
 * snapshot and copied back later.
 */
namespace aldenor.DGM
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.IO;
   using System.Reflection;
   using System.Windows.Forms;
   using System.Xml.Serialization;

   using aldenor.DGM.Properties;

   /// <summary>
   /// Snapshot of the display and layer-deletion flags of a CL_melbeVik_App, with fields named as
   /// in the application class. m_bShowDeltaAttribut, the paths and the prefixes are not part of
   /// it.
   /// </summary>
   public class CL_melbeVik_App_PlotParameter
   {
      public int m_nDgmColorIndex;
      public byte m_sDgmAlphaBlending;

      public bool m_bShowNetz;
      public bool m_bShowAsPolyFace;
      public bool m_bZoomGrenzen;

      public bool m_bShowMitBrk;
      public bool m_bShowMitRnd;
      public bool m_bShowMitPunkten;
      public bool m_bShowMitFarbe;

      public eDgmDelLayerItems m_eDelLayerItems;
      public bool m_bDelLayerNetz;
      public bool m_bDelLayerBrk;
      public bool m_bDelLayerRnd;
      public bool m_bDelLayerPkt;

      /// <summary>
      /// Uses the same values Initialize gives the application, so a new snapshot matches a freshly
      /// initialised application.
      /// </summary>
      public CL_melbeVik_App_PlotParameter()
      {
         m_nDgmColorIndex = 4;
         m_sDgmAlphaBlending = 255;

         m_bShowNetz = true;
         m_bShowAsPolyFace = true;
         m_bZoomGrenzen = true;

         m_bShowMitBrk = false;
         m_bShowMitRnd = false;
         m_bShowMitPunkten = false;
         m_bShowMitFarbe = false;

         m_eDelLayerItems = eDgmDelLayerItems.OnlyDgm;
         m_bDelLayerNetz = false;
         m_bDelLayerBrk = false;
         m_bDelLayerRnd = false;
         m_bDelLayerPkt = false;
      }

      /// <summary>
      /// Copies the flags of the given application at creation time; a null argument fails in
      /// SaveFrom.
      /// </summary>
      public CL_melbeVik_App_PlotParameter(CL_melbeVik_App clFromApplication)
      {
         SaveFrom(clFromApplication);
      }

      /// <summary>
      /// Overwrites every snapshot field with the application's current value. The field list must
      /// stay in step with RestoreTo, or a round trip loses the missing flag.
      /// </summary>
      public void SaveFrom(CL_melbeVik_App clFromApplication)
      {
         m_nDgmColorIndex = clFromApplication.m_nDgmColorIndex;
         m_sDgmAlphaBlending = clFromApplication.m_sDgmAlphaBlending;

         m_bShowNetz = clFromApplication.m_bShowNetz;
         m_bShowAsPolyFace = clFromApplication.m_bShowAsPolyFace;
         m_bZoomGrenzen = clFromApplication.m_bZoomGrenzen;

         m_bShowMitBrk = clFromApplication.m_bShowMitBrk;
         m_bShowMitRnd = clFromApplication.m_bShowMitRnd;
         m_bShowMitPunkten = clFromApplication.m_bShowMitPunkten;
         m_bShowMitFarbe = clFromApplication.m_bShowMitFarbe;

         m_eDelLayerItems = clFromApplication.m_eDelLayerItems;
         m_bDelLayerNetz = clFromApplication.m_bDelLayerNetz;
         m_bDelLayerBrk = clFromApplication.m_bDelLayerBrk;
         m_bDelLayerRnd = clFromApplication.m_bDelLayerRnd;
         m_bDelLayerPkt = clFromApplication.m_bDelLayerPkt;
      }

      /// <summary>
      /// Writes every stored value back onto the given application, the reverse of SaveFrom.
      /// </summary>
      public void RestoreTo(CL_melbeVik_App clToApplication)
      {
         clToApplication.m_nDgmColorIndex = m_nDgmColorIndex;
         clToApplication.m_sDgmAlphaBlending = m_sDgmAlphaBlending;

         clToApplication.m_bShowNetz = m_bShowNetz;
         clToApplication.m_bShowAsPolyFace = m_bShowAsPolyFace;
         clToApplication.m_bZoomGrenzen = m_bZoomGrenzen;

         clToApplication.m_bShowMitBrk = m_bShowMitBrk;
         clToApplication.m_bShowMitRnd = m_bShowMitRnd;
         clToApplication.m_bShowMitPunkten = m_bShowMitPunkten;
         clToApplication.m_bShowMitFarbe = m_bShowMitFarbe;

         clToApplication.m_eDelLayerItems = m_eDelLayerItems;
         clToApplication.m_bDelLayerNetz = m_bDelLayerNetz;
         clToApplication.m_bDelLayerBrk = m_bDelLayerBrk;
         clToApplication.m_bDelLayerRnd = m_bDelLayerRnd;
         clToApplication.m_bDelLayerPkt = m_bDelLayerPkt;
      }
   }

   /// <summary>
   /// Per-application settings: I/O culture, assembly and ini paths, display flags, layer name
   /// prefixes and the loaded defaults, environment, colour scales and contours. Defaults and
   /// HelpFile are static, so every instance shares them.
   /// </summary>
   public class CL_melbeVik_App
   {
      // public member

      public const Boolean UCS_enabled = false;

      // public member

      public const Boolean m_bVersion_NurImWCS = true;

      // public Member

      public Boolean m_bALDENOR_DEBUG;
      /// <summary>
      /// Together with m_bALDENOR_DEBUG, cleared by Initialize. Only m_bALDENOR_DEBUG is read here,
      /// in SendDebugMessage.
      /// </summary>
      public Boolean m_bPLT_DEBUG;

      /// <summary>
      /// Culture name and its CultureInfo must agree; the IO_Culture setter rebuilds the object
      /// whenever the name changes.
      /// </summary>
      public string m_csIO_Culture;
      public System.Globalization.CultureInfo m_IO_CultureInfo;

      // Default-Daten

      public Double m_dPktFangRadius;

      private CL_melbeVik_Contours m_clContours;
      private CL_melbeVik_ColorScaleContainer m_clColorScales;

      public string m_csDGMMatchPS;
      public string m_csPktSymbol;
      public Double m_dPktMasstab;

      public Int32 m_nDgmColorIndex;
      public Byte m_sDgmAlphaBlending;

      public Boolean m_bShowNetz;
      public Boolean m_bShowAsPolyFace;
      public Boolean m_bZoomGrenzen;

      public Boolean m_bShowMitBrk;
      public Boolean m_bShowMitRnd;
      public Boolean m_bShowMitPunkten;
      public Boolean m_bShowMitFarbe;

      public Boolean m_bShowDeltaAttribut;

      public eDgmDelLayerItems m_eDelLayerItems;
      public Boolean m_bDelLayerNetz;
      public Boolean m_bDelLayerBrk;
      public Boolean m_bDelLayerRnd;
      public Boolean m_bDelLayerPkt;

      private Boolean m_bDGM_NoDefaultPath;
      private Boolean m_bDGM_UseEnvir;

      private CL_melbeVik_Enviroment m_clEnviroment;

      // Umgebung

      private String m_csDefaultPath;

      /// <summary>
      /// Empty until loading or a setter fills it; the UserIniPath and UserIniAppFileName getters
      /// fall back to the assembly folder and store that fallback here.
      /// </summary>
      private String m_csUserIniPath;
      private String m_csAktAppPath;
      private String m_csAktAppName;
      private String m_csSglAppName;
      private String m_csRegAppName;

      private String m_csExtAppName;
      /// <summary>
      /// Static, so setting HelpFile on one instance changes it for all.
      /// </summary>
      static private String m_csAppNameHelp;

      public String m_csAktCmdName;

      /// <summary>
      /// Receiver for SendMessage and SendDebugMessage; when null, messages are dropped.
      /// </summary>
      public melbeVik_App_Msg_Delegate m_AppMsgFkt;

      /// <summary>
      /// Shared by all instances; each call of Load_Defaults or Load_Ini_LastUsed replaces it for
      /// every instance.
      /// </summary>
      private static CL_melbeVik_Defaults m_clDefaults = new CL_melbeVik_Defaults();

      // Erweiterte Ordner für Symbole
      private List<String> m_liExtendedSymbolFolders = new List<string>();
      // Feste Ordner für Symbole
      private List<String> m_liDefiniteSymbolFolders = new List<string>();

      /// <summary>
      /// Single stored snapshot for SaveCurrentPlotParameter; null until the first save, and each
      /// later save overwrites it.
      /// </summary>
      private CL_melbeVik_App_PlotParameter m_clMemPlotParameter;

      /// <summary>
      /// Initial layer name prefixes taken from the resources. The matching properties can replace
      /// them, and most of those properties carry XmlIgnore.
      /// </summary>
      String m_csPraefixLayerDGM = melbeVikRes.IDS_LAY_31200;
      String m_csPraefixLayerBRK = melbeVikRes.IDS_LAY_31201;
      String m_csPraefixLayerRND = melbeVikRes.IDS_LAY_31202;
      String m_csPraefixLayerPKT = melbeVikRes.IDS_LAY_31203;

      String m_csPraefixLayerMAS = melbeVikRes.IDS_LAY_31204;
      String m_csPraefixLayerBUG = melbeVikRes.IDS_LAY_31205;
      String m_csPraefixLayerPKT_RHBR = melbeVikRes.IDS_LAY_31206;
      String m_csPraefixLayerISO = melbeVikRes.IDS_LAY_31207;

      String m_csPraefixLayerRAS = melbeVikRes.IDS_LAY_31208;

      String m_csPraefixLayerPS = melbeVikRes.IDS_LAY_31210;
      String m_csPraefixLayerPN = melbeVikRes.IDS_LAY_31211;
      String m_csPraefixLayerPH = melbeVikRes.IDS_LAY_31212;
      String m_csPraefixLayerPL = melbeVikRes.IDS_LAY_31213;
      String m_csPraefixLayerDLINE = melbeVikRes.IDS_LAY_31214;
      String m_csPraefixLayerHISTO = melbeVikRes.IDS_LAY_31215;
      String m_csPraefixLayerVERTFKT = melbeVikRes.IDS_LAY_31216;

      String m_csPraefixLayerWASSER = melbeVikRes.IDS_LAY_31217;
      String m_csPraefixLayerWASSER_2 = melbeVikRes.IDS_LAY_31218;
      String m_csPraefixLayerFLOAT = melbeVikRes.IDS_LAY_31219;

      String m_csPraefixLayerPRF = melbeVikRes.IDS_LAY_31220;

      /// <summary>
      /// Registry value name under which the user ini folder is stored and read back.
      /// </summary>
      String m_csRegKey_IniPath = "UserPath";

      /// <summary>
      /// Takes the paths from the executing assembly and does not load any ini data. Collections
      /// are created before Initialize, so Contours, ColorScales and Enviroment are never null
      /// after construction.
      /// </summary>
      public CL_melbeVik_App()
      {
         System.Reflection.Assembly clAsm;
         String csAsmDirectory;
         String csAsmLocation;
         String csAsmName;

         m_csIO_Culture = "en-US";
         m_IO_CultureInfo = new CultureInfo(m_csIO_Culture);

         clAsm = System.Reflection.Assembly.GetExecutingAssembly();

         // Example: a location of C:\bin\Tool.dll gives path C:\bin, short name Tool and extension
         // .dll.
         csAsmLocation = clAsm.Location;
         csAsmDirectory = Path.GetDirectoryName(csAsmLocation);
         csAsmName = Path.GetFileNameWithoutExtension(csAsmLocation);

         m_csAktAppPath = csAsmDirectory;
         m_csAktAppName = csAsmLocation;
         m_csSglAppName = csAsmName;
         m_csRegAppName = "melbeVik.net";
         m_csExtAppName = Path.GetExtension(csAsmLocation);

         m_clContours = new CL_melbeVik_Contours();
         m_clColorScales = new CL_melbeVik_ColorScaleContainer();
         m_clEnviroment = new CL_melbeVik_Enviroment();

         m_AppMsgFkt = null;

         Initialize();
      }

      /// <summary>
      /// Takes the paths from the given file name rather than from the running assembly, then loads
      /// the last-used configuration once the fixed defaults are in place.
      /// </summary>
      public CL_melbeVik_App(String csAssemblyLocationName
          , String csUserIniPath
          , String csIO_Culture = "en-US")
      {
         System.Reflection.Assembly clAsm;
         String csAsmDirectory;
         String csAsmName;
         String csAsmLocation;

         // A null or empty culture falls back to en-US; an unknown culture name makes the
         // CultureInfo constructor throw.
         m_csIO_Culture = string.IsNullOrEmpty(csIO_Culture) ? "en-US" : csIO_Culture;
         m_IO_CultureInfo = new CultureInfo(m_csIO_Culture);

         clAsm = System.Reflection.Assembly.GetExecutingAssembly();

         // The given name is used as is, so Path.GetDirectoryName of a bare file name yields an
         // empty path.
         csAsmLocation = csAssemblyLocationName;
         csAsmDirectory = Path.GetDirectoryName(csAssemblyLocationName);
         csAsmName = Path.GetFileNameWithoutExtension(csAssemblyLocationName);

         m_csAktAppPath = csAsmDirectory;
         m_csAktAppName = csAssemblyLocationName;
         m_csSglAppName = csAsmName;
         m_csRegAppName = "melbeVik.net";

         m_csExtAppName = Path.GetExtension(csAssemblyLocationName);

         m_clContours = new CL_melbeVik_Contours();
         m_clColorScales = new CL_melbeVik_ColorScaleContainer();
         m_clEnviroment = new CL_melbeVik_Enviroment();

         m_AppMsgFkt = null;

         Initialize();

         // An empty ini path means the folder is looked up in the registry, with the application
         // folder as fallback.
         if (String.IsNullOrEmpty(csUserIniPath))
            Load_Ini_LastUsed();
         else
            Load_Ini_LastUsed(csUserIniPath);
      }

    /// <summary>
    /// Reassigning rebuilds m_IO_CultureInfo; an unknown name throws from the CultureInfo
    /// constructor after the name field has already changed.
    /// </summary>
    public string IO_Culture
    {
        get { return m_csIO_Culture; }
        set
        {
            m_csIO_Culture = value;
            m_IO_CultureInfo = new CultureInfo(m_csIO_Culture);
        }
    }

    public String AppFileName
      {
         get
         {
            return (m_csAktAppName);
         }
         // Derives the folder and bare name from the new full name. AppNameExtention keeps its
         // previous value and has its own setter.
         set
         {
            m_csAktAppName = value;

            m_csAktAppPath = Path.GetDirectoryName(m_csAktAppName);
            m_csSglAppName = Path.GetFileNameWithoutExtension(m_csAktAppName);
         }
      }

      public String AppName
      {
         get
         {
            return (m_csSglAppName);
         }
      }

      public String AppNameExtention
      {
         get
         {
            return (m_csExtAppName);
         }
         set
         {
            m_csExtAppName = value;
         }
      }

      public String AppPath
      {
         get
         {
            return (m_csAktAppPath);
         }
      }

      /// <summary>
      /// Base name for the per-user files: the ini folder joined with the bare application name,
      /// without an extension. Example: C:\cfg and Tool give C:\cfg\Tool.
      /// </summary>
      public String UserIniAppFileName
      {
         get
         {
            if (String.IsNullOrEmpty(m_csUserIniPath))
               m_csUserIniPath = m_csAktAppPath;

            String csFPN = Path.Combine(m_csUserIniPath, m_csSglAppName);
            return (csFPN);
         }
      }

      /// <summary>
      /// Reading with an empty field stores the application folder, so a later SetRegistry_IniPath
      /// writes that folder.
      /// </summary>
      public String UserIniPath
      {
         get
         {
            if (String.IsNullOrEmpty(m_csUserIniPath))
               m_csUserIniPath = m_csAktAppPath;

            return (m_csUserIniPath);
         }
         set
         {
            m_csUserIniPath = value;
         }
      }

      /// <summary>
      /// When empty, falls back to the user's local application data folder and keeps it. A path
      /// cleared by SetDefaultPath is therefore replaced on the next read.
      /// </summary>
      public String DefaultDataPath
      {
         get
         {
            if (String.IsNullOrEmpty(m_csDefaultPath))
            {
               m_csDefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            return (m_csDefaultPath);
         }
         set
         {
            m_csDefaultPath = value;
         }
      }

      /// <summary>
      /// Assigning null installs an empty list, so the Count checks in ListOfSymbolSearchFolders
      /// never meet null. The getter hands out the stored list itself, so callers can change it in
      /// place.
      /// </summary>
      public List<String> ExtendedSymbolFolders
      {
         get
         {
            return (m_liExtendedSymbolFolders);
         }
         set
         {
            // Keeps the field non-null.
            if (value == null)
               m_liExtendedSymbolFolders = new List<string>();
            else
               m_liExtendedSymbolFolders = value;
         }
      }

      public List<String> DefiniteSymbolFolders
      {
         get
         {
            return (m_liDefiniteSymbolFolders);
         }
         set
         {
            if (value == null)
               m_liDefiniteSymbolFolders = new List<string>();
            else
               m_liDefiniteSymbolFolders = value;
         }
      }

      /// <summary>
      /// Static help file name, shared by all instances.
      /// </summary>
      public static String HelpFile
      {
         get
         {
            return (m_csAppNameHelp);
         }
         set
         {
            m_csAppNameHelp = value;
         }
      }

      public Boolean UseEnviroment
      {
         get
         {
            return (m_bDGM_UseEnvir);
         }
         set
         {
            m_bDGM_UseEnvir = value;
         }
      }

      public CL_melbeVik_Enviroment Enviroment
      {
         get { return (m_clEnviroment); }
         set { m_clEnviroment = value; }
      }

      public CL_melbeVik_Contours Contours
      {
         get { return (m_clContours); }
         set { m_clContours = value; }
      }

      public CL_melbeVik_ColorScaleContainer ColorScales
      {
         get { return (m_clColorScales); }
         set { m_clColorScales = value; }
      }

      /// <summary>
      /// Static and shared. Loading replaces the object, so references taken earlier keep the old
      /// values.
      /// </summary>
      public static CL_melbeVik_Defaults Defaults
      {
         get
         {
            return (m_clDefaults);
         }
         set
         {
            m_clDefaults = value;
         }
      }

      [XmlIgnore]
      public String PraefixLayerDGM
      {
         get
         {
            return (m_csPraefixLayerDGM);
         }
         set
         {
            m_csPraefixLayerDGM = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerBRK
      {
         get
         {
            return (m_csPraefixLayerBRK);
         }
         set
         {
            m_csPraefixLayerBRK = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerRND
      {
         get
         {
            return (m_csPraefixLayerRND);
         }
         set
         {
            m_csPraefixLayerRND = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerPKT
      {
         get
         {
            return (m_csPraefixLayerPKT);
         }
         set
         {
            m_csPraefixLayerPKT = value;
         }
      }

      [XmlIgnore]
      public String PraefixLayerMAS
      {
         get
         {
            return (m_csPraefixLayerMAS);
         }
         set
         {
            m_csPraefixLayerMAS = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerBUG
      {
         get
         {
            return (m_csPraefixLayerBUG);
         }
         set
         {
            m_csPraefixLayerBUG = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerPKT_RHBR
      {
         get
         {
            return (m_csPraefixLayerPKT_RHBR);
         }
         set
         {
            m_csPraefixLayerPKT_RHBR = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerISO
      {
         get
         {
            return (m_csPraefixLayerISO);
         }
         set
         {
            m_csPraefixLayerISO = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerRAS
      {
         get
         {
            return (m_csPraefixLayerRAS);
         }
         set
         {
            m_csPraefixLayerRAS = value;
         }
      }

      [XmlIgnore]
      public String PraefixLayerPS
      {
         get
         {
            return (m_csPraefixLayerPS);
         }
         set
         {
            m_csPraefixLayerPS = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerPN
      {
         get
         {
            return (m_csPraefixLayerPN);
         }
         set
         {
            m_csPraefixLayerPN = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerPH
      {
         get
         {
            return (m_csPraefixLayerPH);
         }
         set
         {
            m_csPraefixLayerPH = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerPL
      {
         get
         {
            return (m_csPraefixLayerPL);
         }
         set
         {
            m_csPraefixLayerPL = value;
         }
      }

      public String PraefixLayerDLINE
      {
         get
         {
            return (m_csPraefixLayerDLINE);
         }
         set
         {
            m_csPraefixLayerDLINE = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerHISTO
      {
         get
         {
            return (m_csPraefixLayerHISTO);
         }
         set
         {
            m_csPraefixLayerHISTO = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerVERTFKT
      {
         get
         {
            return (m_csPraefixLayerVERTFKT);
         }
         set
         {
            m_csPraefixLayerVERTFKT = value;
         }
      }

      [XmlIgnore]
      public String PraefixLayerWASSER
      {
         get
         {
            return (m_csPraefixLayerWASSER);
         }
         set
         {
            m_csPraefixLayerWASSER = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerWASSER_2
      {
         get
         {
            return (m_csPraefixLayerWASSER_2);
         }
         set
         {
            m_csPraefixLayerWASSER_2 = value;
         }
      }
      [XmlIgnore]
      public String PraefixLayerFLOAT
      {
         get
         {
            return (m_csPraefixLayerFLOAT);
         }
         set
         {
            m_csPraefixLayerFLOAT = value;
         }
      }

      [XmlIgnore]
      public String PraefixLayerPRF
      {
         get
         {
            return (m_csPraefixLayerPRF);
         }
         set
         {
            m_csPraefixLayerPRF = value;
         }
      }

      // --- Functions
      public void Initialize()
      {
         // Initialize resets the debug flags, point settings, display and layer-deletion flags to
         // fixed values and turns environment use on. It does not touch paths, culture or the
         // loaded containers, so calling it later resets only these fields.
         m_bALDENOR_DEBUG = false;
         m_bPLT_DEBUG = false;

         m_dPktFangRadius = 0.1;

         m_csDGMMatchPS = melbeVikRes.IDS_DGMLIB_INI_34250;
         m_csPktSymbol = melbeVikRes.IDS_DGMLIB_INI_34251;
         m_dPktMasstab = 1;

         m_nDgmColorIndex = 4;
         m_sDgmAlphaBlending = 255;

         m_bShowNetz = true;
         m_bShowAsPolyFace = true;
         m_bZoomGrenzen = true;

         m_bShowMitBrk = false;
         m_bShowMitRnd = false;
         m_bShowMitPunkten = false;
         m_bShowMitFarbe = false;

         m_bShowDeltaAttribut = false;

         m_eDelLayerItems = eDgmDelLayerItems.OnlyDgm;
         m_bDelLayerNetz = false;
         m_bDelLayerBrk = false;
         m_bDelLayerRnd = false;
         m_bDelLayerPkt = false;

         m_bDGM_UseEnvir = true;
         m_bDGM_NoDefaultPath = false;
         m_csAktCmdName = "";
      }

      /// <summary>
      /// Creates the snapshot on first use and overwrites it afterwards, so only the most recent
      /// save can be restored.
      /// </summary>
      public void SaveCurrentPlotParameter()
      {
         if (m_clMemPlotParameter == null)
            m_clMemPlotParameter = new CL_melbeVik_App_PlotParameter(this);
         else
            m_clMemPlotParameter.SaveFrom(this);
      }
      /// <summary>
      /// Does nothing if nothing has been saved yet.
      /// </summary>
      public void RestoreSavedPlotParameter()
      {
         if (m_clMemPlotParameter != null)
            m_clMemPlotParameter.RestoreTo(this);
      }
      /// <summary>
      /// Goes through UserIniPath, so an unset ini folder resolves to the application folder.
      /// </summary>
      public String FileNameAtUserIniPath(String csFileName)
      {
         String csUPN;
         csUPN = Path.Combine(UserIniPath, csFileName);
         return (csUPN);
      }

      /// <summary>
      /// Order of folders searched for a point symbol. A non-empty definite list replaces every
      /// other source and is returned as the stored list itself. Otherwise the order is: the symbol
      /// file's own folder, the extended folders, the ini folder, then the application folder.
      /// Duplicates are kept.
      /// </summary>
      public List<String> ListOfSymbolSearchFolders(String csFilenameOfPointSymbol)
      {
         List<String> liFolders;

         if (this.DefiniteSymbolFolders.Count > 0)
            liFolders = this.DefiniteSymbolFolders;
         else
         {
            liFolders = new List<string>();

            String csPath;

            // Example: sym\p.sym adds sym. A bare file name yields an empty string and a null name
            // yields null, so neither adds a folder.
            csPath = Path.GetDirectoryName(csFilenameOfPointSymbol);
            if (!String.IsNullOrEmpty(csPath))
               liFolders.Add(csPath);

            if (this.ExtendedSymbolFolders.Count > 0)
               liFolders.AddRange(this.ExtendedSymbolFolders);

            // These two always end the list, even when both are the same folder.
            liFolders.Add(this.UserIniPath);
            liFolders.Add(this.AppPath);
         }
         return (liFolders);
      }

      /// <summary>
      /// Opens HKEY_CURRENT_USER\Software, a fixed vendor subkey and m_csRegAppName, creating any
      /// that are missing. The intermediate keys are closed here; the caller must dispose the
      /// returned key.
      /// </summary>
      private Microsoft.Win32.RegistryKey GetRegistryKey()
      {
         Microsoft.Win32.RegistryKey clRegSWs;
         Microsoft.Win32.RegistryKey clRegALDENOR;
         Microsoft.Win32.RegistryKey clRegKey;

         clRegSWs = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
         clRegALDENOR = clRegSWs.CreateSubKey("CyneTo");
         clRegSWs.Close();

         clRegKey = clRegALDENOR.CreateSubKey(m_csRegAppName);
         clRegALDENOR.Close();

         return (clRegKey);
      }
      /// <summary>
      /// Opens the same key path as GetRegistryKey, but leaves the intermediate keys open.
      /// </summary>
      private Microsoft.Win32.RegistryKey GetRegistryKey_Old()
      {
         Microsoft.Win32.RegistryKey clRegSWs;
         Microsoft.Win32.RegistryKey clRegALDENOR;
         Microsoft.Win32.RegistryKey clRegKey;

         clRegSWs = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
         clRegALDENOR = clRegSWs.CreateSubKey("CyneTo");
         clRegKey = clRegALDENOR.CreateSubKey(m_csRegAppName);

         return (clRegKey);
      }
      /// <summary>
      /// Returns strDefault when the value is missing or any exception occurs. If the value is
      /// absent and strDefault is null, ToString throws and the catch returns null.
      /// </summary>
      private String GetRegistryString(String strRegKey, String strDefault)
      {
         String csWert = String.Empty;

         try
         {
            using (Microsoft.Win32.RegistryKey clRegKey = GetRegistryKey())
               csWert = clRegKey.GetValue(strRegKey, strDefault).ToString();
         }
         catch
         {
            // Covers registry access errors and a null value.
            csWert = strDefault;
         }

         return csWert;
      }

      /// <summary>
      /// Any failure is swallowed, so a write that fails leaves no trace.
      /// </summary>
      private void SetRegistryString(String strRegKey, String strValue)
      {
         try
         {
            using (Microsoft.Win32.RegistryKey clRegKey = GetRegistryKey())
               clRegKey.SetValue(strRegKey, strValue);
         }
         catch
         {
         }
      }
      /// <summary>
      /// Stores the current ini folder under the UserPath value name. It reads the field directly,
      /// so an ini folder that was never set or read is written as null.
      /// </summary>
      public void SetRegistry_IniPath()
      {
         try
         {
            SetRegistryString(m_csRegKey_IniPath, m_csUserIniPath);
         }
         catch
         { }
      }

      /// <summary>
      /// Copies only the colour, alpha, point snap radius, scale, symbol and matching setting. The
      /// display and layer-deletion flags are left as they are.
      /// </summary>
      internal void CopyDefaults(CL_melbeVik_Defaults clDefaults)
      {
         m_nDgmColorIndex = clDefaults.m_nDgmColorIndex;
         m_sDgmAlphaBlending = clDefaults.m_sDgmAlphaBlending;

         m_dPktFangRadius = clDefaults.m_dPktFangRadius;
         m_dPktMasstab = clDefaults.m_dPktMasstab;
         m_csPktSymbol = clDefaults.m_csPktSymbol;

         m_csDGMMatchPS = clDefaults.m_csDGMMatchPS;
      }

      /// <summary>
      /// Replaces the shared Defaults and copies their values into this instance.
      /// </summary>
      public void Load_Defaults()
      {
         Defaults = CL_melbeVik_Defaults.Load(this);

         CopyDefaults(Defaults);
      }

      /// <summary>
      /// Writes the shared Defaults into the user ini folder, under the file name taken from the
      /// resources.
      /// </summary>
      public void Save_Defaults()
      {
         String csCfgFilename;

         csCfgFilename = FileNameAtUserIniPath(melbeVikRes.DGM_XINI);
         Defaults.Serialize(csCfgFilename);
      }

      /// <summary>
      /// Looks up the ini folder in the registry, falling back to the application folder when no
      /// value is stored or the registry cannot be read.
      /// </summary>
      public void Load_Ini_LastUsed()
      {
         String csUserIniPath = GetRegistryString(m_csRegKey_IniPath, m_csAktAppPath);
         Load_Ini_LastUsed(csUserIniPath);
      }

      /// <summary>
      /// Sets the ini folder first, because the loaders below build their file names from it. It
      /// then loads Defaults, the environment, the colour scales and the contours in that order.
      /// </summary>
      public void Load_Ini_LastUsed(String csUserIniPath)
      {
         m_csUserIniPath = csUserIniPath;

         // Only the shared Defaults object is replaced here; CopyDefaults is not called, so the
         // instance fields keep their current values.
         Defaults = CL_melbeVik_Defaults.Load(this);

         String csENVIRONMENT_FileName;

         // Example: base C:\cfg\Tool gets the environment extension. Each later ChangeExtension
         // swaps only the extension, so all three files share the base name. A bare name with an
         // inner dot, such as My.Tool, loses .Tool to the first swap.
         csENVIRONMENT_FileName = Path.ChangeExtension(UserIniAppFileName, melbeVikRes.IDS_EXT_31002_ENX);
         m_clEnviroment = CL_melbeVik_Enviroment.Deserialize(csENVIRONMENT_FileName);
         if (m_clEnviroment == null)
            m_clEnviroment = new CL_melbeVik_Enviroment();

         // Takes the data path from the active environment. An empty path falls back to local
         // application data in the getter.
         DefaultDataPath = m_clEnviroment.ActEnviroment.Path;

         // Each file that cannot be loaded gives null, which is replaced by an empty container so
         // the properties stay non-null.
         csENVIRONMENT_FileName = Path.ChangeExtension(csENVIRONMENT_FileName, melbeVikRes.IDS_EXT_31005);
         m_clColorScales = CL_melbeVik_ColorScaleContainer.Deserialize(csENVIRONMENT_FileName);
         if (m_clColorScales == null)
            m_clColorScales = new CL_melbeVik_ColorScaleContainer();

         csENVIRONMENT_FileName = Path.ChangeExtension(csENVIRONMENT_FileName, melbeVikRes.IDS_EXT_31011_ISX);
         m_clContours = CL_melbeVik_Contours.Deserialize(csENVIRONMENT_FileName);
         if (m_clContours == null)
            m_clContours = new CL_melbeVik_Contours();
      }

      /// <summary>
      /// Sets the default data path from a file's folder. Example: C:\data\a.dgm gives C:\data.
      /// </summary>
      public void SetDefaultPath(String csDateiName)
      {
         // While environment use is on, as Initialize sets it, the path stays the one taken from
         // the environment.
         if (m_bDGM_UseEnvir)
            return;

         // A cleared path is replaced with local application data on the next DefaultDataPath
         // read. An empty file name leaves the path unchanged.
         if (m_bDGM_NoDefaultPath)
         {
            m_csDefaultPath = String.Empty;
         }
         else if (!String.IsNullOrEmpty(csDateiName))
            m_csDefaultPath = Path.GetDirectoryName(csDateiName);
      }

      /// <summary>
      /// Forwards to the registered receiver, if any.
      /// </summary>
      internal void SendMessage(String csMsg)
      {
         if (m_AppMsgFkt != null)
            m_AppMsgFkt(csMsg);
      }

      /// <summary>
      /// Sends only when m_bALDENOR_DEBUG is set and a receiver is registered.
      /// </summary>
      internal void SendDebugMessage(String csMsg)
      {
         if (m_bALDENOR_DEBUG && m_AppMsgFkt != null)
            m_AppMsgFkt(csMsg);
      }
   }
}
