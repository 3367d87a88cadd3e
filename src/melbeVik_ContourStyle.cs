using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace aldenor.DGM
{
    /// <summary>
    /// Definition der Gradation der Verteilung von Einträgen einer Matrix basierend auf dem Verlauf einer Farbe.
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_Color))]
    public class CL_melbeVik_ContourStyle
    {
        double m_dStep;             // Schrittweite       --> Hier der Eintrag der Matrix-Range!
        double m_dStep2;            // Schrittweite für kleine Linien
        double m_dStepSpline;       // Schrittweite wenn Linie einen Spline bilden soll
        double m_dSplineGewicht;    // Gewicht
        CL_melbeVik_Color m_clColor;  // Aus dieser Matrix-Range wird die Farbe der Matrix bestimmt.
        bool m_b3D;                 // Linien in 3D zeichnen
        bool m_bSpline;             // Kurven statt Polyline
        bool m_bWithText;           // Zeichne Text für Linien
        double m_dWidth;            // Linienstärke
        double m_dWidth2;           // Linienstärke für kleine Linien
        double m_dStepText;         // Abstand der Texteinträge
        double m_dTextHeight;       // Texthöhe
        int m_nCountDezimal;        // die Anzahl der Dezimalstellen des Textes
        string m_csLayer;           // Erweiterung des Standard-Layers
        string m_csFullLayer;       // Standard-Layer zusammen mit der Erweiterung
        bool m_bDelLayer;           // der Layer soll am Ende entfernt werden, da Kontur nicht mehr existiert

        /// <summary>
        /// Standard Konstruktor
        /// </summary>
        public CL_melbeVik_ContourStyle()
        {
            m_dStep = 10.0;
            m_dStep2 = 10.0;
            m_dStepSpline = 5.0;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_b3D = false;
            m_bSpline = false;
            m_bWithText = false;
            m_dWidth = 0.0;
            m_dWidth2 = 0.0;
            m_dStepText = 100.0;
            m_dTextHeight = 10.0;
            m_nCountDezimal = 1;
            m_csLayer = "NN";
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        /// <summary>
        /// Konstruktor mit Parameter für ANSI Farbe.
        /// </summary>
        /// <param name="dStep">Schrittweite</param>
        /// <param name="sColor">Farbe....ANSI von 0 - 255</param>
        public CL_melbeVik_ContourStyle(double dStep, short sColor, string strLayer, double dWidth)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = 5.0;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.ColorIndex = sColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byINDEX;
            m_b3D = false;
            m_bSpline = false;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = false;
            m_dStepText = 100.0;
            m_dTextHeight = 10.0;
            m_nCountDezimal = 1;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        /// <summary>
        /// Konstruktor mit Parameter für SysColor.
        /// </summary>
        /// <param name="dStep">Schrittweite</param>
        /// <param name="clSysColor">Farbe als SysColor...RGP!</param>
        public CL_melbeVik_ContourStyle(double dStep, System.Drawing.Color clSysColor, string strLayer, double dWidth)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = 5.0;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.SysColor = clSysColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byARGB;
            m_b3D = false;
            m_bSpline = false;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = false;
            m_dStepText = 100.0;
            m_dTextHeight = 10.0;
            m_nCountDezimal = 1;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        /// <summary>
        /// Konstruktor mit Parameter für SysColor und StepSpline.
        /// </summary>
        /// <param name="dStep">Schrittweite</param>
        /// <param name="clSysColor">Farbe als SysColor...RGP!</param>
        /// <param name="dStepSpline">Schrittweite der Splines. </param>
        public CL_melbeVik_ContourStyle(
            double dStep, System.Drawing.Color clSysColor, string strLayer, double dWidth, double dStepSpline)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = dStepSpline;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.SysColor = clSysColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byARGB;
            m_b3D = false;
            m_bSpline = true;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = false;
            m_dStepText = 100.0;
            m_dTextHeight = 10.0;
            m_nCountDezimal = 1;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        public CL_melbeVik_ContourStyle(
            double dStep, short sColor, string strLayer, double dWidth,
            double dStepText, double dTextHeight, int nCountDezimal)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = 5.0;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.ColorIndex = sColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byINDEX;
            m_b3D = false;
            m_bSpline = false;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = true;
            m_dStepText = dStepText;
            m_dTextHeight = dTextHeight;
            m_nCountDezimal = nCountDezimal;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        public CL_melbeVik_ContourStyle(
            double dStep, System.Drawing.Color clSysColor, string strLayer, double dWidth,
            double dStepText, double dTextHeight, int nCountDezimal)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = 5.0;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.SysColor = clSysColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byARGB;
            m_b3D = false;
            m_bSpline = false;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = true;
            m_dStepText = dStepText;
            m_dTextHeight = dTextHeight;
            m_nCountDezimal = nCountDezimal;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        public CL_melbeVik_ContourStyle(
            double dStep, System.Drawing.Color clSysColor, string strLayer, double dWidth,
            double dStepText, double dTextHeight, int nCountDezimal, double dStepSpline)
        {
            m_dStep = dStep;
            m_dStep2 = 10.0;
            m_dStepSpline = dStepSpline;
            m_dSplineGewicht = 0.0; // 0 == Catmull-Rom
            m_clColor = new CL_melbeVik_Color();
            m_clColor.SysColor = clSysColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byARGB;
            m_b3D = false;
            m_bSpline = true;
            m_dWidth = dWidth;
            m_dWidth2 = dWidth * 0.5;
            m_bWithText = true;
            m_dStepText = dStepText;
            m_dTextHeight = dTextHeight;
            m_nCountDezimal = nCountDezimal;
            m_csLayer = strLayer;
            m_csFullLayer = "NN";
            m_bDelLayer = false;
        }

        /// <summary>
        /// Ermittelt oder setzt die Schrittweite der Matrix-Range.
        /// </summary>
        public double Step
        {
            get { return m_dStep; }
            set
            {
                m_dStep = value;
            }
        }

        /// <summary>
        /// Ermittelt oder setzt die Schrittweite der Matrix-Range für die kleinen Linien.
        /// </summary>
        public double Step2
        {
            get { return m_dStep2; }
            set
            {
                m_dStep2 = value;
            }
        }

        /// <summary>
        /// Schrittweite für Spline.
        /// </summary>
        public double StepSpline
        {
            get { return m_dStepSpline; }
            set
            {
                m_dStepSpline = value;
            }
        }

        /// <summary>
        /// Spline Gewicht. 
        /// </summary>
        public double SplineGewicht
        {
            get { return m_dSplineGewicht; }
            set
            {
                m_dSplineGewicht = value;
            }
        }

        /// <summary>
        /// Schaltet Spline-Interpolation ein oder aus.
        /// </summary>
        public bool DoSpline
        {
            get { return m_bSpline; }
            set
            {
                m_bSpline = value;
            }
        }

        /// <summary>
        /// Schaltet Berechnung: Matrix.AddZ in die Konturlinien ein oder aus.
        /// </summary>
        public bool Add_Z
        {
            get { return m_b3D; }
            set
            {
                m_b3D = value;
            }
        }

        /// <summary>
        /// die Klasse: CL_melbeVik_Color.
        /// </summary>
        public CL_melbeVik_Color Color
        {
            get { return m_clColor; }
            set
            {
                m_clColor = value;
            }
        }

        /// <summary>
        /// Strichstärke.
        /// </summary>
        public double LineWidth
        {
            get { return m_dWidth; }
            set
            {
                if (value >= 0.0) m_dWidth = value;
            }
        }

        /// <summary>
        /// Strichstärke für kleine Linien.
        /// </summary>
        public double LineWidth2
        {
            get { return m_dWidth2; }
            set
            {
                if (value >= 0.0) m_dWidth2 = value;
            }
        }

        /// <summary>
        /// die Erweiterung für einen Layer.
        /// </summary>
        public string LayerExtension
        {
            get { return m_csLayer; }
            set
            {
                m_csLayer = value;
            }
        }

        /// <summary>
        /// der gesamte Name des Layers (incl. Erweiterung).
        /// </summary>
        [XmlIgnore()]
        public string FullLayer
        {
            get { return m_csFullLayer; }
            set
            {
                m_csFullLayer = value;
            }
        }

        /// <summary>
        /// Text zeichnen.
        /// </summary>
        public bool WithText
        {
            get { return m_bWithText; }
            set
            {
                m_bWithText = value;
            }
        }

        /// <summary>
        /// die  Texthöhe, die Texthöhe muss  größer als 0.0 sein.
        /// </summary>
        public double TextHeight
        {
            get { return m_dTextHeight; }
            set
            {
                if (value > 0.0) m_dTextHeight = value;
            }
        }

        /// <summary>
        /// der Abstand zwischen den einzelnen Texten.
        /// </summary>
        public double DistanceText
        {
            get { return m_dStepText; }
            set
            {
                if (value > 0.0) m_dStepText = value;
            }
        }

        /// <summary>
        /// die Anzahl der Dezimalstellen im Text.
        /// </summary>
        public int CountDezimal
        {
            get { return m_nCountDezimal; }
            set
            {
                if (value >= 0) m_nCountDezimal = value;
            }
        }

        /// <summary>
        /// der Layer soll am Ende entfernt werden, da Kontur nicht mehr existiert
        /// </summary>
        [XmlIgnore()]
        public bool DelLayer
        {
            get { return m_bDelLayer; }
            set {
                m_bDelLayer = value;
            }
        }

        public CL_melbeVik_ContourStyle Clone()
        {
            CL_melbeVik_ContourStyle clContourStyle = new CL_melbeVik_ContourStyle();
            clContourStyle.m_dStep = m_dStep;
            clContourStyle.m_dStep2 = m_dStep2;
            clContourStyle.m_dStepSpline = m_dStepSpline;
            clContourStyle.m_dSplineGewicht = m_dSplineGewicht;
            clContourStyle.m_clColor = new CL_melbeVik_Color(m_clColor);
            clContourStyle.m_b3D = m_b3D;
            clContourStyle.m_bSpline = m_bSpline;
            clContourStyle.m_bWithText = m_bWithText;
            clContourStyle.m_dWidth = m_dWidth;
            clContourStyle.m_dWidth2 = m_dWidth2;
            clContourStyle.m_dStepText = m_dStepText;
            clContourStyle.m_dTextHeight = m_dTextHeight;
            clContourStyle.m_nCountDezimal = m_nCountDezimal;
            clContourStyle.m_csLayer = m_csLayer;
            clContourStyle.m_csFullLayer = m_csFullLayer;
            clContourStyle.m_bDelLayer = m_bDelLayer;
            return clContourStyle;
        }

    }

    /// <summary>
    /// Comparer Klasse für CL_melbeVik_ContourStyle.
    /// </summary>
    class CL_melbeVik_ContourStyle_Comparer : IComparer<CL_melbeVik_ContourStyle>
    {
        public int Compare(CL_melbeVik_ContourStyle clStyle1, CL_melbeVik_ContourStyle clStyle2)
        {
            if (clStyle1.Step < clStyle2.Step)
                return -1;
            else if (clStyle1.Step > clStyle2.Step)
                return 1;
            else
                return 0;
        }
    }
}
