using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using aldenor.GEO;
using aldenor.DGM.Properties;

namespace aldenor.DGM
{
    // -----------------------------------------------------------------------
    // Dieses Objekt entspricht einer DGM-Datei.
    // -----------------------------------------------------------------------

    public partial class CL_melbeVik
    {
        // **********************************************************************************
        // private members
        // **********************************************************************************

        private            CL_melbeVik_App      m_clApp;                // App
        private               bool        m_bNurImWCS;            // Nur "World-Coord-Sys" unterstuetzt..
        private             string        m_csProjektName;        // Projektname ..
        private             string        m_csBaseName;           // Basisname fuer File
        private             string        m_csPktPathName;        // Dateiname der .KOO-Datei
        private             string        m_csErrorPathName;      // Dateiname fuer Fehler-Report
        private        StreamWriter        m_ErrorDatei;           // Zeiger fuer Fehler-Datei
        private               bool        m_bKOO_modified;        // sind Koordinaten in der DGM-Lib aktualisiert.

        private               bool        m_bBRK_modified;        // Wurden Bruchkanten erzeugt/geloscht
        private               bool        m_bRND_modified;        // Wurden Randlinien   erzeugt/geloscht

        private                int        m_lError;               // wird mit ErrorMessage (s.u.) gesetzt.
        private DGM_ErrorLevel   m_lErrorLevel;     //    "..
        private               bool        m_bImBksTrianguliert;   //  mit ErrortEvent (s.u.) wird dieses TRUE gesetzt.
        private               bool        m_bMit_Aussenrand;      // setzt Aussenrand, der ausserhalb des
        private               bool        m_bAussenrandByUser;    // User kann m_bMit_Aussenrand auch selber 
        private               bool        m_bMit_Innenrand;       // setzt Innenrand, der innerhalb des
        private               bool        m_bMit_Bruchkanten;     // in Triangulation werden Bruchkanten 
        private               bool        m_bMit_Datencheck;      // Datencheck ausfuehren
        private               bool        m_bMit_Attributen;      // Punkt-Attribute currently not allowed

        private               bool        m_bIsDG3 = false;        // sind all attribute from Dgm3(true)

        internal             CL_melbeVik_UCS     m_clBks;                // mit  "..
        private               bool        m_bPktImBks;            // Liegen alle Pkte im UCS ..
        private          aldenor.GEO.Point3D  m_BasePoint;  // Das Koordinatensystem wird auf diesen Base-Point gelegt. 

        private               double      m_dGenau;               // Rundung auf 1mm Genauigkeit.

        private   CL_melbeVik_Punkte     m_clPunkte;                // Punkte einer DGM-Daten..
        private   CL_melbeVik_POLYGON    m_clRand;                  // Aussenrand eines DGMs
        private  CL_melbeVik_POLYGONE    m_clBrks;                  //   Bruchkanten eines DGMs
        private  CL_melbeVik_TRIANGS     m_clDreieck;               // Dreiecke einer DGM-Datei.

        private CL_melbeVik_ContourLines m_clContourLines;			   // Contour lines of the DGM


        protected List<Point3D>  m_vclDynDGM_Pkt_Li;  // List of points serving as new DGM points from left side
        protected List<Point3D>  m_vclDynDGM_Pkt_Mi;  // List of points serving as new DGM points from middle 
        protected List<Point3D>  m_vclDynDGM_Pkt_Re;  // List of points serving as new DGM points from right side 

        private                    bool  m_bIsDynDGM = false;            // DGM is a Dynamic DGM for TSM Modelling
        private       aldenorFktChkUsrBreak  m_FktCheckUserBreak = null;     // callback to check for a user break
        internal                    int  m_nIndTriang_Cut = -1;

        protected eDynDGM_Algorithmus    m_eDynDGM_Algorithmus = eDynDGM_Algorithmus.Using_DGM; // Algorithm to use .. 

        protected int       m_nDynDGM_Status  = -1;     // Status of algorithm   0 = new DynDGM
        protected int       m_nDynDGM_Start   = -1;
        protected int       m_nDynDGM_End     = -1;
        protected int       m_nDynDGM_CountPoints = 0;  // Count of Points used for next calculation (Current, Original, ..)

        protected double    m_dDynDGM_GlobalDirection = 0;

        protected aldenorGridNetExtended m_dDynDGM_Grid = null;    // holds the calculated grid for the current state of the dynamic DGM

        protected byte m_bDynDGM_Grid_CurrentAlphaBlending  = 255;
        protected byte m_bDynDGM_Grid_StandardAlphaBlending = 255;
        protected byte m_bDynDGM_Grid_ReducedAlphaBlending  = 125;


        // **********************************************************************************
        // constructors
        // **********************************************************************************

        public CL_melbeVik()
        {            
            m_clApp = new CL_melbeVik_App();
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            m_clApp.AppFileName = myAssembly.Location;

            CL_melbeVik_App.HelpFile = Path.Combine( m_clApp.AppPath, "melbeVik.chm" );

            Initialize();
        }

        public CL_melbeVik (CL_melbeVik_App clApp)
        {
            m_clApp = clApp;
            Initialize();
        }

        public CL_melbeVik (CL_melbeVik_App clApp, aldenorFktChkUsrBreak p_FktCheckUserBreak)
        {
            m_clApp = clApp;
            m_FktCheckUserBreak = p_FktCheckUserBreak;

            Initialize();
        }


        // **********************************************************************************
        // public functions
        // **********************************************************************************

        // if Object-Variables where used :  
        //        initialize Objects + Release-Objects 
        //        release L I S T objects
        //        release Storage-Arrays (e.g Triang-Array)
        public void Initialize()
        {
            m_bNurImWCS          = true;
            m_csBaseName         = "";
            m_csPktPathName      = "";
            m_csErrorPathName    = "";
            m_ErrorDatei         = null;
            m_bKOO_modified      = false;
            m_bBRK_modified      = false;
            m_bRND_modified      = false;

            m_lError             = 0;
            m_lErrorLevel        = DGM_ErrorLevel.NULL;
            m_bImBksTrianguliert = false;

            m_bMit_Aussenrand    = false;
            m_bAussenrandByUser  = true;
            m_bMit_Innenrand     = false; // Not yet supported ...
            m_bMit_Bruchkanten   = false;
            m_bMit_Datencheck    = true;              // switch on data check 
            m_bMit_Attributen    = false;             // switch off handling of attributes.

            m_bIsDG3             = false;


            m_clBks              = new CL_melbeVik_UCS();
            m_bPktImBks          = false;
            m_BasePoint          = new aldenor.GEO.Point3D();

            m_dGenau             = 1000;

            m_clPunkte           = new CL_melbeVik_Punkte();
            m_clRand             = new CL_melbeVik_POLYGON();
            m_clBrks             = new CL_melbeVik_POLYGONE();
            m_clDreieck          = new CL_melbeVik_TRIANGS();

            m_clContourLines     = new CL_melbeVik_ContourLines();
        }


        public CL_melbeVik Clone()
        {
            CL_melbeVik clRetVal = new CL_melbeVik( m_clApp );

            clRetVal.m_bNurImWCS          = m_bNurImWCS;
            clRetVal.m_csBaseName         = m_csBaseName;
            clRetVal.m_csPktPathName      = m_csPktPathName;
            clRetVal.m_csErrorPathName    = m_csErrorPathName; 
            clRetVal.m_ErrorDatei         = null;
            clRetVal.m_bKOO_modified      = m_bKOO_modified;
            clRetVal.m_bBRK_modified      = m_bBRK_modified;
            clRetVal.m_bRND_modified      = m_bRND_modified;

            clRetVal.m_lError             = m_lError;
            clRetVal.m_lErrorLevel        = m_lErrorLevel;
            clRetVal.m_bImBksTrianguliert = m_bImBksTrianguliert;

            clRetVal.m_bMit_Aussenrand    = m_bMit_Aussenrand;
            clRetVal.m_bAussenrandByUser  = m_bAussenrandByUser;
            clRetVal.m_bMit_Innenrand     = m_bMit_Innenrand;
            clRetVal.m_bMit_Bruchkanten   = m_bMit_Bruchkanten;
            clRetVal.m_bMit_Datencheck    = m_bMit_Datencheck;
            clRetVal.m_bMit_Attributen    = m_bMit_Attributen;

            clRetVal.m_bIsDG3             = this.m_bIsDG3;
            clRetVal.m_bIsDynDGM          = this.m_bIsDynDGM;


            if (m_clBks != null)  clRetVal.m_clBks = m_clBks.Clone ();
            clRetVal.m_bPktImBks = m_bPktImBks;
            clRetVal.m_BasePoint = new aldenor.GEO.Point3D(m_BasePoint);

            clRetVal.m_dGenau = m_dGenau;

            if (m_clDreieck != null) clRetVal.m_clDreieck = m_clDreieck.Clone( );
            if (m_clPunkte != null) clRetVal.m_clPunkte = m_clPunkte.Clone( m_clDreieck, clRetVal.m_clDreieck );
            if (m_clRand != null)   clRetVal.m_clRand   = m_clRand.Clone( );
            if (m_clBrks != null)   clRetVal.m_clBrks   = m_clBrks.Clone( );

            if (m_clContourLines != null) clRetVal.m_clContourLines = m_clContourLines.Clone();

            return clRetVal;
        }


        public void BaseCopy(CL_melbeVik clDgmToCopy)
        {
            Clear();

            m_bNurImWCS = clDgmToCopy.m_bNurImWCS;
            m_csBaseName = clDgmToCopy.m_csBaseName;
            m_csPktPathName = clDgmToCopy.m_csPktPathName;
            m_csErrorPathName = clDgmToCopy.m_csErrorPathName;
            m_ErrorDatei = null;
            m_bKOO_modified = clDgmToCopy.m_bKOO_modified;
            m_bBRK_modified = clDgmToCopy.m_bBRK_modified;
            m_bRND_modified = clDgmToCopy.m_bRND_modified;

            m_lError = clDgmToCopy.m_lError;
            m_lErrorLevel = clDgmToCopy.m_lErrorLevel;
            m_bImBksTrianguliert = clDgmToCopy.m_bImBksTrianguliert;

            m_bMit_Aussenrand = clDgmToCopy.m_bMit_Aussenrand;
            m_bAussenrandByUser = clDgmToCopy.m_bAussenrandByUser;
            m_bMit_Innenrand = clDgmToCopy.m_bMit_Innenrand;
            m_bMit_Bruchkanten = clDgmToCopy.m_bMit_Bruchkanten;
            m_bMit_Datencheck = clDgmToCopy.m_bMit_Datencheck;
            m_bMit_Attributen = clDgmToCopy.m_bMit_Attributen;

            m_bIsDG3 = clDgmToCopy.m_bIsDG3;
            m_bIsDynDGM = clDgmToCopy.m_bIsDynDGM;

            if (clDgmToCopy.m_clBks != null) m_clBks = clDgmToCopy.m_clBks.Clone();
            m_bPktImBks = clDgmToCopy.m_bPktImBks;
            m_BasePoint = new aldenor.GEO.Point3D(clDgmToCopy.m_BasePoint);

            m_dGenau = clDgmToCopy.m_dGenau;

            if (clDgmToCopy.m_clDreieck != null) m_clDreieck = clDgmToCopy.m_clDreieck.Clone();
            if (clDgmToCopy.m_clPunkte != null) m_clPunkte = clDgmToCopy.m_clPunkte.Clone(clDgmToCopy.m_clDreieck, m_clDreieck);
            if (clDgmToCopy.m_clRand != null) m_clRand = clDgmToCopy.m_clRand.Clone();
            if (clDgmToCopy.m_clBrks != null) m_clBrks = clDgmToCopy.m_clBrks.Clone();
            if (clDgmToCopy.m_clContourLines != null) m_clContourLines = clDgmToCopy.m_clContourLines.Clone();
        }

        // **********************************************************************************
        // properties
        // **********************************************************************************


        public CL_melbeVik_App Application
        {
            get             // get current application object
            {
                return m_clApp;
            }

            set             // set application object
            {
                m_clApp = value;
            }
        }


        public aldenorFktChkUsrBreak FktCheckUserBreak
        {
            set
            {
                m_FktCheckUserBreak = value;
            }
        }

        public static string DgmDGXversion
        {
            get             // get DGM-Header-Version
            {
                return melbeVikRes.DgmDGXversion;
            }
        }

        public static string DgmDGXaktVersion
        {
            get             // get DGX-Header-Version
            {
                return melbeVikRes.DgmDGXversion_5;
            }
        }

        public CL_melbeVik_Punkte Punkte
        {
            get             // get Punkt-Liste
            {
                return m_clPunkte;
            }
        }


        public int CountPoints
        {
            // Get current count of points (Identical points are removed and will not be counted)

            get
            {
                return m_clPunkte.Count - m_clPunkte.m_lAnzPktIdent;       // Anzahl Punkte
            }
        }


        public int LastPktNr
        {
            get         // get Last used point number
            {
                return m_clPunkte.m_lLastPktNr;
            }

            set         // set last used point-nr
            {
                m_clPunkte.m_lLastPktNr = value;
            }
        }


        public CL_melbeVik_POLYGON Rand
        {
            get             // get outer contour line 
            {
                return m_clRand;
            }

            set
            {
                m_clRand = value; 
            }
        }


        public CL_melbeVik_POLYGONE Bruchkanten
        {
            get             // get breaklines 
            {
                return m_clBrks;
            }
        }
        

        public CL_melbeVik_TRIANGS Dreiecke
        {
            get             // get Delaunay-Triangles.
            {
                return m_clDreieck;
            }
        }


        public CL_melbeVik_ContourLines ContourLines
        {
            get             // get contour lines.
            {
                return m_clContourLines;
            }
        }

        public DGM_ErrorLevel ErrorLevel
        {
            get             // get Error-Level (Debug)
            {
                return m_lErrorLevel; 
            }
        }

        public bool CoordinatesModified
        {
            get     // Get the status of the coordinates, if they where written to .KOO or not.
            {
                return m_bKOO_modified; 
            }
            
            set     // Set Status of coordinates, if they where written to .KOO or not.
            {
                m_bKOO_modified = value;
            }
        }

        public CL_melbeVik_UCS UCS
        {
            get                // get User-Coordinate-System (if different from WCS)
            {
                return m_clBks; 
            }

            set                // set User-Coordinate-System.
            {
                m_clBks = value; 
            }
        }


        public aldenor.GEO.Point3D BasePoint
        {
            get             // get Base-Point, for offset of all point-coordinates
            {
                return new aldenor.GEO.Point3D(m_BasePoint);
            }

            set             // set Base-Point, for offset of all point-coordinates
            {
                m_BasePoint.Set (value);
            }
        }



        public double R_min
        {
            get             // get minimum X-value of point-coordinates
            {
                return m_clPunkte.m_dR_min;
            }

            set             // set minimum X-value of point-coordinates
            {
                m_clPunkte.m_dR_min = value;          
            }
        }


        public double R_max
        {
            get             // get maximum X-value of point-coordinates             
            {
                return m_clPunkte.m_dR_max;
            }

            set             // set maximum X-value of point-coordinates             
            {
                m_clPunkte.m_dR_max = value;      
            }
        }


        public double H_min
        {
            get             // get minimum Y-value of point-coordinates              
            {
                return m_clPunkte.m_dH_min;
            }

            set
            {
                m_clPunkte.m_dH_min = value;          
            }
        }


        public double H_max
        {
            get            
            {
                return m_clPunkte.m_dH_max;
            }

            set             // set maximum Y-value of point-coordinates  
            {
                m_clPunkte.m_dH_max = value;      
            }
        }


        public double Z_min
        {
            get             // get minimum Z-value of point-coordinates  
            {
                return m_clPunkte.m_dZ_min;
            }

            set             // set minimum Z-value of point-coordinates  
            {
                m_clPunkte.m_dZ_min = value;
            }
        }


        public double Z_max
        {
            get             // get maximum Z-value of point-coordinates 
            {
                return m_clPunkte.m_dZ_max;
            }

            set             // set maximum Z-value of point-coordinates 
            {
                m_clPunkte.m_dZ_max = value;
            }
        }


        public double Attribute_min
        {
            get             // get minimum attribute-value of points
            {
                if (!m_bMit_Attributen  ||  m_clPunkte.Count < 1) return double.MinValue;  // no attributes with this DGM or no points
                else
                {                                                                  // minimum from points
                    double d = m_clPunkte[0].m_dAttribut;
                    for (int j=0 ; j < m_clPunkte.Count ; j++)
                    {
                        if (d > m_clPunkte[j].m_dAttribut) d = m_clPunkte[j].m_dAttribut;
                    }
                    return d;
                }
            }
        }


        public double Attribute_max
        {
            get             // get maximum attribute-value of all points
           {
                if (!m_bMit_Attributen  ||  m_clPunkte.Count < 1) return double.MaxValue;  // no attributes with this DGM or no points
                else
                {                                                                   // maximum from points
                    double d = m_clPunkte[0].m_dAttribut;
                    for (int j=0 ; j < m_clPunkte.Count ; j++)
                    {
                        if (d < m_clPunkte[j].m_dAttribut) d = m_clPunkte[j].m_dAttribut;
                    }
                    return d;
                }
            }
        }



        public bool MitBruchkanten
        {
            get             // get flag, that breaklines where included in triangulation
            {
                return m_bMit_Bruchkanten;
            }

            set             // set flag, that breaklines where included in triangulation
            {
                m_bMit_Bruchkanten = value;
            }
        }


        public bool MitAussenrand
        {
            get                // get flag, that outer contour line was included
            {
                return m_bMit_Aussenrand;
            }

            set                // set flag, that outer contour line is included.
            {
                m_bMit_Aussenrand = value;
            }
        }


        public bool MitInnenrand
        {
            get            // get flag for inner contour line
            {
                return m_bMit_Innenrand;
            }

            set            // set flag for inner contour line, (currently not supported)
            {
                m_bMit_Innenrand = value;
            }
        }


        public bool MitAttributen
        {
            get             // get flag for attributes
            {
                return m_bMit_Attributen;
            }

            set             // set flag for attributes (currently not supported)
            {
                m_bMit_Attributen = value;
            }
        }


        public bool IsDG3   // DGM is a DGM-3 (old DGM model)  all Breaklines are attribute with a height
        {
            get
            {
                return m_bIsDG3;
            }
            set
            {
                m_bIsDG3 = value;
            }
        }


        public bool IsDynDGM
        {
            get
            {
                return m_bIsDynDGM;
            }
            set
            {
                m_bIsDynDGM = value;
            }
        }


        public bool MitDatencheck
        {
            get             // get flag for Datacheck
            {
                return m_bMit_Datencheck;
            }

            set             // set flag for Datacheck
            {
                m_bMit_Datencheck = value;
            }
        }


        public bool ImBksTrianguliert
        {
            get             // get flag, if triangulation take place within UCS
            {
                return m_bImBksTrianguliert;
            }

            set             // set flag, that triangulation take place within UCS
            {
                m_bImBksTrianguliert = value;
            }
        }


        public string BaseName
        {
            get             // get basename for DGM-Files
            {
                return m_csBaseName;
            }
        }

        public string Projektname
        {
            set
            {
                m_csProjektName = value;
            }
        }


        // File-Names explained:
        //  PktPathName     = name with the .KOO-extension
        //  ErrorPathName   =  .DGE name

        // BaseName         = without extension i.e. "Test"
        // ErrorPathName    = used to report logging errors, default name it .DGE

        // FileName_Pkt  is original name with the .KOO-extension
        //
        // FileName_Err  is the .DGE 
        // FileName_Koo  is the .KOO
        // FileName_Rnd  is the .RND
        // FileName_Brk  is the .BRK
        //
        // FileName_Dg0 is the .DG0 - Stucturefile
        // FileName_Dg1 is the .DG1 - Stucturefile
        // FileName_Dg2 is the .DG2 - Stucturefile
        // FileName_Dg3 is the .DG3 - Stucturefile
        // FileName_Dg4x is the .DG4 - Stucturefile
        //
        // FileName_Dge  = .DGE
        // FileName_Dgr  = .DGR  - Report file
        //
        // FileName_ContourLines = .REB22.dat and REB22.lst
        //

        public string FileName_Pkt_AsIs
        {
            get             // get original name with .KOO-extension
            {
                return m_csPktPathName;
            }

        }

        public string FileName_Pkt
        {
            get             // get original name with .KOO-extension or using default data path
            {
                string sFullName = m_csPktPathName;
                if (string.IsNullOrEmpty(sFullName))
                    sFullName = Path.GetRandomFileName();

                string sPath = Path.GetDirectoryName(sFullName);
                if (string.IsNullOrEmpty(sPath))
                    sFullName = Path.Combine(m_clApp.DefaultDataPath, sFullName);

                return Path.ChangeExtension(sFullName, melbeVikRes.FileExt_koo);
            }

            set             // set original name with .KOO-extension
            {
                m_csPktPathName = value;
                m_csBaseName    = Path.GetFileNameWithoutExtension(m_csPktPathName);
                if (!string.IsNullOrEmpty(m_csPktPathName))
                {
                    string sPath = Path.GetDirectoryName(m_csPktPathName);
                    if (string.IsNullOrEmpty(sPath))
                    {
                        sPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        m_csPktPathName = Path.Combine(sPath, m_csPktPathName);
                    }
                }
                m_clApp.SetDefaultPath(m_csPktPathName);
                m_csErrorPathName = Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dge);
            }
        }


        public string FileName_Err
        {
            get             // get .DGE name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dge); 
            }
        }


        public string FileName_Koo
        {
            get             // get .KOO name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_koo);
            }
        }


        public string FileName_Rnd
        {
            get             // get .RND name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_rnd);
            }
        }


        public string FileName_Brk
        {
            get             // get Brk name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_brk);
            }
        }


        public string FileName_Dg0
        {
            get             // get .DG0 name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg0);
            }
        }


        public string FileName_Dg1
        {
            get             // get .DG1 name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg1);
            }
        }


        public string FileName_Dg2
        {
            get             // get .DG2 name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg2);
            }
        }


        public string FileName_Dg3
        {
            get             // GET .DG3 name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg3);
            }
        }


        public string FileName_Dg4x
        {
            get             // get .DG4 name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dg4x);
            }
        }


        public string FileName_Dge
        {
            get             // get .DGE name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dge);
            }
        }


        public string FileName_Dgr
        {
            get             // get .DGR name
            {
                return Path.ChangeExtension(m_csPktPathName, melbeVikRes.FileExt_dgr);
            }
        }

        public string FileName_REB22
        {
            get             // get .REB22.dat name
            {
                return Path.ChangeExtension(m_csPktPathName, ".REB22.dat");
            }
        }

        public string FileName_REB22_ResultPDF
        {
            get             // get .REB22_Result.pdf name
            {
                return Path.ChangeExtension(m_csPktPathName, ".REB22_Result.pdf");
            }
        }

        public string FileName_REB22_Lst
        {
            get             // get .REB22.lst name
            {
                return Path.ChangeExtension(m_csPktPathName, ".REB22.lst");
            }
        }


        public bool BrkFileExist
        {
            get
            {
                return File.Exists(FileName_Brk);
            }
        }

        public bool RndFileExist
        {
            get
            {
                return File.Exists(FileName_Rnd);
            }
        }


        public eDynDGM_Algorithmus DynDGM_Algorithmus
        {
            get { return m_eDynDGM_Algorithmus; }
            set { m_eDynDGM_Algorithmus = value; }
        }


        // **********************************************************************************
        // public functions
        // **********************************************************************************

        internal bool CheckUserBreak ()
        {
            if (m_FktCheckUserBreak != null)
                return m_FktCheckUserBreak();

            return false;
        }


        public void PurgeRand()
        {
            if (m_clRand == null) return;
            m_clRand.Clear();
        }


        public void PurgeBrk (int nIndex)
        {
            if (m_clBrks == null) return;
            m_clBrks.RemoveAt(nIndex);
        }


        public void PurgeAllBrk()
        {
            if (m_clBrks == null) return;
            m_clBrks.Clear();
        }


        public void Loeschen()
        {
            m_clPunkte.Clear();
            PurgeRand();
            PurgeAllBrk();
            m_clDreieck.Clear();

            Initialize();
        }


        public virtual void Clear()
        {
            m_clPunkte.Clear();
            PurgeRand();
            PurgeAllBrk();
            m_clDreieck.Clear();
        }


        public bool OpenErrorDatei (string csAktCommandName)
        {
            m_ErrorDatei = new StreamWriter(FileName_Dge, false);

            if (m_ErrorDatei == null) return false;

            m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, System.DateTime.Now.ToString());

            return true;
        }


        public bool OpenErrorDateiForAppend (string csAktCommandName)
        {
            m_ErrorDatei = new StreamWriter(FileName_Dge, true);

            if (m_ErrorDatei == null) return false;

            m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34034, csAktCommandName, System.DateTime.Now.ToString());

            return true;
        }


        public void CloseErrorDatei (string csAktCommandName)
        {
            if (m_ErrorDatei == null) return;
            
            m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34035, csAktCommandName, System.DateTime.Now.ToString());
            m_ErrorDatei.Close();
            m_ErrorDatei = null;
        }

        private bool ErrorDateiOpen
        {
            get
            {
                return m_ErrorDatei != null;
            }
        }

        public void ErrorMessage(int nError, string csError, DGM_ErrorLevel nError_level, string csText = null)
        {
            if (m_ErrorDatei == null) return;

            m_lError = nError;
            if (m_lErrorLevel < nError_level) m_lErrorLevel = nError_level;

            string csError_prefix;
            if (nError_level == DGM_ErrorLevel.DGM_WARNING)
                csError_prefix = melbeVikRes.IDS_DGMLIB_34067;
            else
                csError_prefix = melbeVikRes.IDS_DGMLIB_34068;

            string csText2;
            if (csText == null) csText2 = " ";
            else csText2 = csText;

            m_ErrorDatei.WriteLine(csError_prefix, nError, csError, csText2);
        }

        public void PrintMessage(string csText)
        {
            if (m_ErrorDatei == null) return;
            m_ErrorDatei.WriteLine(csText);
        }

        public void PrintMessage(string csFmt, string csText)
        {
            if (m_ErrorDatei == null) return;
            m_ErrorDatei.WriteLine(string.Format(csFmt, csText));
        }

        private void ErrInfo_IdentPunkte()
        {
            CL_melbeVik_Punkt clFromPkt, clToPkt;
            string csError;

            for (int i = m_clPunkte.Count-1; i >= m_clPunkte.Count - m_clPunkte.m_lAnzPktIdent; i--)
            {
                clFromPkt = m_clPunkte[i];
                if (clFromPkt.m_lIndexIdent < 0) continue;

                clToPkt = m_clPunkte[clFromPkt.m_lIndexIdent];

                csError = clFromPkt.m_csPunktNr + " = " + clToPkt.m_csPunktNr;
                ErrorMessage (34048, melbeVikRes.IDS_DGMLIB_34048, DGM_ErrorLevel.DGM_WARNING, csError);
            }

            if (m_ErrorDatei != null)
            {
                m_ErrorDatei.WriteLine(melbeVikRes.IDS_DGMLIB_34002, m_clPunkte.m_lAnzPktIdent);
                m_ErrorDatei.WriteLine();
            }
        }


        public void RoundKoord (int nIndex)
        {
            if (m_bImBksTrianguliert) return;

            long h1 = (long)((m_clPunkte[nIndex].m_dKoord.X - m_BasePoint.X) * m_dGenau + 0.5);
            long h2 = (long)((m_clPunkte[nIndex].m_dKoord.Y - m_BasePoint.Y) * m_dGenau + 0.5);
            double d1 = h1;
            double d2 = h2;

            m_clPunkte[nIndex].m_dKoord.X = d1 / m_dGenau + m_BasePoint.X;
            m_clPunkte[nIndex].m_dKoord.Y = d2 / m_dGenau + m_BasePoint.Y;
        }


        public void RoundKoord (aldenor.GEO.Point3D dPunkt)
        {
            if (m_bImBksTrianguliert) return;

            long h1 = (long)((dPunkt.X - m_BasePoint.X) * m_dGenau + 0.5);
            long h2 = (long)((dPunkt.Y - m_BasePoint.Y) * m_dGenau + 0.5);
            double d1 = h1;
            double d2 = h2;

            dPunkt.X = d1 / m_dGenau + m_BasePoint.X;
            dPunkt.Y = d2 / m_dGenau + m_BasePoint.Y;
        }

        public aldenor.GEO.Point3D KoordWcs(int lIndex)
        {
            aldenor.GEO.Point3D ptKoord = new aldenor.GEO.Point3D(m_clPunkte[lIndex].m_dKoord); // Punktkoordinaten  (local-copy)

            if (!m_bImBksTrianguliert || !m_bPktImBks) return ptKoord;        // World ==> kein Umbau..

            m_clBks.PktUcsToWcs (ptKoord, ptKoord);
            return ptKoord;
        }

        public void TransPktToWcs(int lIndex)
        {
            if (m_bImBksTrianguliert && m_bPktImBks)
                m_clBks.PktUcsToWcs(m_clPunkte[lIndex].m_dKoord, m_clPunkte[lIndex].m_dKoord);
        }


        public void TransPktToUcs (int lIndex)
        {
            if (m_bImBksTrianguliert && !m_bPktImBks)
                m_clBks.PktWcsToUcs(m_clPunkte[lIndex].m_dKoord, m_clPunkte[lIndex].m_dKoord);
        }


        public void TransPktToUcs (aldenor.GEO.Point3D clPktUcs, aldenor.GEO.Point3D clPktWcs)
        {
            if (m_bImBksTrianguliert && !m_bPktImBks)
                m_clBks.PktWcsToUcs(clPktUcs, clPktWcs);
        }

        public void TransAllPktToWcs()
        {
            if (!m_bImBksTrianguliert || !m_bPktImBks) return;

            for (int i = 0; i < m_clPunkte.Count; i++)
                m_clBks.PktUcsToWcs(m_clPunkte[i].m_dKoord, m_clPunkte[i].m_dKoord);

            m_bPktImBks = false;
        }


        public void TransAllPktToUcs()
        {
            if (!m_bImBksTrianguliert || m_bPktImBks) return;

            for (int i = 0; i < m_clPunkte.Count; i++)
                m_clBks.PktWcsToUcs(m_clPunkte[i].m_dKoord, m_clPunkte[i].m_dKoord);

            m_bPktImBks = true;
        }

        public void Translation_Z(double dMoveZ)
        {
            for (int i = 0; i < Punkte.Count; i++)
                Punkte[i].Koordinaten.Z += dMoveZ;

            Z_min += dMoveZ;
            Z_max += dMoveZ;
            CoordinatesModified = true;
        }

        public void Scale_Z(double dScaleZ)
        {
            for (int i = 0; i < Punkte.Count; i++)
                Punkte[i].Koordinaten.Z *= dScaleZ;

            Z_min *= dScaleZ;
            Z_max *= dScaleZ;
            CoordinatesModified = true;
        }


        // Average of elevation based on two linear functions (1, 2)

        internal void MittlereHoehe(aldenor.GEO.Point3D PktKoord, aldenor.GEO.Point3D PktVon1, aldenor.GEO.Point3D PktNach1, aldenor.GEO.Point3D PktVon2, aldenor.GEO.Point3D PktNach2)
        {
            InterpoliereHoehe (PktKoord, PktVon1, PktNach1);
            double d = PktKoord.Z;
            InterpoliereHoehe (PktKoord, PktVon2, PktNach2);
            PktKoord.Z += d;
            PktKoord.Z *= 0.5;
        }

        // Interpolation of the elevation of the point between 1 and 2

        private void InterpoliereHoehe(aldenor.GEO.Point3D PktKoord, aldenor.GEO.Point3D PktVon1, aldenor.GEO.Point3D PktNach1)
        {
            double d = PktVon1.Distance2D (PktNach1);
            if (d == 0)             // first and third point overlap
            {
                if (PktKoord.IDENT_2D (PktVon1)) PktKoord.Z = PktVon1.Z;
                // this case occurs if the point lies on one of the baselines of a triangle
                // In this case we will use the value of one of this points.

                return;
            }

            // linear interpolation

            PktKoord.Z = PktVon1.Z + (PktNach1.Z - PktVon1.Z) * PktKoord.Distance2D (PktVon1) / d;
        }


        // Is a point 3D part of the DGM. (compare x+y, using z if its set too)

        public int IsDgmPunkt (aldenor.GEO.Point3D clPunkt, bool bMitZkomponente)
        {
            for (int i = 0; i < m_clPunkte.Count; i++)
            {
                if (m_clPunkte[i].Koordinaten.IDENT_2D (clPunkt)) 
                {
                    if (bMitZkomponente)
                    {
                        if (m_clPunkte[i].Koordinaten.Z == clPunkt.Z) return i;
                    }
                    else return i;
                }
            }

            return -1;
        }


        // Checks the Ident-flag of the poing list. Points which are flagged as ident are removed from the list.
        // Sets Count of points in List.
        // All triangles using this point are removed also.
        public bool CheckIdentPkt(double dPktFangRadius)
        {
            return m_clPunkte.CheckIdentPkt(dPktFangRadius);
        }


        // Checks the Point- and Edge-List if a double point exists (ident) , removes the doubled point if found.
        // Double 2D points with different 3 component are also removed.  
        public bool DelDoppeltePunkte ()
        {
            return m_clPunkte.DelDoppeltePunkte ();
        }


        // nur fuer double-DGM ?

        public void SetToSameUcs (CL_melbeVik clDgm2)
        {
            TransAllPktToWcs ();
            m_clBks.m_bUcsEqualWcs = clDgm2.m_clBks.m_bUcsEqualWcs;
            for (int j = 0; j < 4; j++)
            {
                for (int k = 0; k < 4; k++) 
                {
                    m_clBks.m_MatUcsToWcs[j, k] = clDgm2.m_clBks.m_MatUcsToWcs[j, k];
                    m_clBks.m_MatWcsToUcs[j, k] = clDgm2.m_clBks.m_MatWcsToUcs[j, k];
                }
            }
            TransAllPktToUcs ();
        }


        // "Is there already a Dreieck for input point-index "   e.g. 1-3 , 3-2 , 2-1
        private CL_melbeVik_TRIANG DreieckExist (int ind1, int ind2, int ind3)
        {
            int nInd1, nInd2, nInd2B;
        
            nInd1 = m_clPunkte.GetKante(ind1, ind2, out nInd2B);            // Kante zww. ind1, ind2 vorhanden ??
            if (nInd1 >= 0) // Kante vorhanden 
            {
                CL_melbeVik_Kante clKante = m_clPunkte[nInd2B].m_clKanten[nInd1];          // Adresse ..
                if (clKante.m_clTriag1 != null)
                {
                    nInd2 = clKante.m_clTriag1.Index3(ind1, ind2);  // die Adresse ist der dritte Punkt.
                    if (nInd2 == ind3) return clKante.m_clTriag1;
                             
                }
                if (clKante.m_clTriag2 != null)
                {
                    nInd2 = clKante.m_clTriag2.Index3(ind1, ind2);  // die Adresse ist der dritte Punkt.
                    if (nInd2 == ind3) return clKante.m_clTriag2;
                }
            }
            return null;
        }

        public bool TriangIdentZ (CL_melbeVik_TRIANG clTriang)
        {
            if (clTriang.m_lIndPkt1 == -1) return false;
            
            int pkt1 = clTriang.m_lIndPkt1;
            int pkt2 = clTriang.m_lIndPkt2;
            int pkt3 = clTriang.m_lIndPkt3;

            if ((m_clPunkte[pkt1].Koordinaten.Z == m_clPunkte[pkt2].Koordinaten.Z) && (m_clPunkte[pkt1].Koordinaten.Z == m_clPunkte[pkt3].Koordinaten.Z))
                return true;
            else
                return false;
        }


        public bool TriangIdentZ(int nIndTriang)
        {
            return TriangIdentZ(m_clDreieck[nIndTriang]);
        }


        // "Function adds new Dreieck to Dreieck-Array" e.g. AddDreieck(1, 3, 5);

        public CL_melbeVik_TRIANG AddDreieck (int _ind1, int _ind2, int _ind3)
        {
            CL_melbeVik_TRIANG akt_dreieck_ptr;
            bool br;
            int ind1 = _ind1;
            int ind2 = _ind2;
            int ind3 = _ind3;
             
            if (ind1 == ind2 || ind1 == ind3 || ind2 == ind3) return null;

            akt_dreieck_ptr = DreieckExist (ind1, ind2, ind3);   // Triang existed already
            if (akt_dreieck_ptr == null)
            {
                // create a new Dreieck
                akt_dreieck_ptr = new CL_melbeVik_TRIANG(ind1, ind2, ind3);     

                br = m_clPunkte.SaveDreieckskanten (ind1, ind2, ind3, akt_dreieck_ptr);   // set pointer on m_clTriag1/2 for each edge
                if (!br) return null;

                m_clDreieck.Add(akt_dreieck_ptr);

                // realign trianle for CCW
                akt_dreieck_ptr.CheckCounterClock (m_clPunkte);
            }
			m_clPunkte[ind1].Beruecksichtigen = true;		// The point ist used by the DGM-triangles (we can count them!)
			m_clPunkte[ind2].Beruecksichtigen = true;
			m_clPunkte[ind3].Beruecksichtigen = true;
			return akt_dreieck_ptr;
        }

        public CL_melbeVik_TRIANG AddDreieckConsideringIdentPoints(int _ind1, int _ind2, int _ind3)
        {
            CL_melbeVik_TRIANG akt_dreieck_ptr;
            bool br;
            int ind1 = _ind1;
            int ind2 = _ind2;
            int ind3 = _ind3;
            if (m_clPunkte[_ind1].m_lIndexIdent >= 0) ind1 = m_clPunkte[_ind1].m_lIndexIdent;
            if (m_clPunkte[_ind2].m_lIndexIdent >= 0) ind2 = m_clPunkte[_ind2].m_lIndexIdent;
            if (m_clPunkte[_ind3].m_lIndexIdent >= 0) ind3 = m_clPunkte[_ind3].m_lIndexIdent;

            akt_dreieck_ptr = DreieckExist(ind1, ind2, ind3);   // Triang existed already
            if (akt_dreieck_ptr == null)
            {
                // create a new Dreieck
                akt_dreieck_ptr = new CL_melbeVik_TRIANG(ind1, ind2, ind3);

                br = m_clPunkte.SaveDreieckskanten(ind1, ind2, ind3, akt_dreieck_ptr);   // set pointer on m_clTriag1/2 for each edge
                if (!br) return null;

                m_clDreieck.Add(akt_dreieck_ptr);

                // realign trianle for CCW
                akt_dreieck_ptr.CheckCounterClock(m_clPunkte);
            }
            m_clPunkte[ind1].Beruecksichtigen = true;		// The point ist used by the DGM-triangles (we can count them!)
            m_clPunkte[ind2].Beruecksichtigen = true;
            m_clPunkte[ind3].Beruecksichtigen = true;
            return akt_dreieck_ptr;
        }
    }

}  // namespace aldenor.DGM
