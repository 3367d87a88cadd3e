/*
 * Maps numeric values to colors through sorted threshold lists and stores named lists of them in
 * an XML file. A color holds a palette index and an ARGB value. A scale item pairs one threshold
 * with a color. A scale keeps its items sorted by threshold and looks a value up either as a
 * palette index (step lookup) or as an RGB color blended between neighbouring thresholds. A
 * container holds several scales and one active scale, and routes its lookups through that active
 * scale. It also writes itself to XML with XmlSerializer and reads itself back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace aldenor.DGM
{
    /// <summary>
    /// Color entry that can carry a palette index, an ARGB value or both; ColorType records which
    /// of them was set.
    /// </summary>
    public class CL_melbeVik_Color
    {
        private E_melbeVik_ColorTyp m_eTyp;
        /// <summary>
        /// Palette index; -1 means no index has been assigned.
        /// </summary>
        private Int16 m_nIndex;
        /// <summary>
        /// Color packed as ARGB in the same layout Color.ToArgb produces, so alpha sits in the top
        /// byte.
        /// </summary>
        private Int32 m_nARGB;

        /// <summary>
        /// Defaults to opaque black given by ARGB only, with no palette index.
        /// </summary>
        public CL_melbeVik_Color()
        {
            m_eTyp = E_melbeVik_ColorTyp.byARGB;
            m_nIndex = -1;
            m_nARGB = Color.Black.ToArgb ();
        }

        /// <summary>
        /// Copies all three fields, so the new instance shares no state with the source; used when
        /// items are cloned.
        /// </summary>
        public CL_melbeVik_Color(CL_melbeVik_Color clColor)
        {
            m_eTyp = clColor.m_eTyp;
            m_nIndex = clColor.m_nIndex;
            m_nARGB = clColor.m_nARGB;
        }

        public E_melbeVik_ColorTyp ColorType
        {
            get { return m_eTyp; }
            set { m_eTyp = value; }
        }

        public Int16 ColorIndex
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }

        public Int32 Argb
        {
            get { return m_nARGB; }
            set { m_nARGB = value; }
        }

        /// <summary>
        /// Derived from Argb and excluded from XML so the color is stored only once in the file.
        /// </summary>
        [XmlIgnore]
        public Color SysColor
        {
            get { return Color.FromArgb(m_nARGB); }
            set { m_nARGB = value.ToArgb (); }
        }

        /// <summary>
        /// Same color as SysColor but with alpha forced to 255, so a stored transparent color reads
        /// back fully opaque.
        /// </summary>
        [XmlIgnore]
        public Color SysColorRGB
        {
            get { return Color.FromArgb(255, Color.FromArgb(m_nARGB)); }
        }

        /// <summary>
        /// Both overloads mark the entry as byBOTH because they set an index and an RGB value
        /// together.
        /// </summary>
        public void Set(Int16 sIndex, Int32 nARGB)
        {
            m_eTyp = E_melbeVik_ColorTyp.byBOTH;
            m_nIndex = sIndex;
            m_nARGB = nARGB;
        }

        /// <summary>
        /// Alpha becomes 255 because Color.FromArgb with three channels makes an opaque color;
        /// channels outside 0..255 throw ArgumentException.
        /// </summary>
        public void Set(Int16 sIndex, Int32 nRed, Int32 nGreen, Int32 nBlue)
        {
            m_eTyp = E_melbeVik_ColorTyp.byBOTH;
            m_nIndex = sIndex;
            m_nARGB = Color.FromArgb(nRed, nGreen, nBlue).ToArgb();
        }
    }

    /// <summary>
    /// One threshold on a scale: values at or above Value (within the range up to the next item)
    /// map to this item's color.
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_Color))]
    public class CL_melbeVik_ColorScaleItem
    {
        /// <summary>
        /// Internal fields are not public, so XmlSerializer does not write them; only the public
        /// properties Value, IsGreaterEqualItem and Color reach the file.
        /// </summary>
        internal Int32 m_nDbId;
        internal Double m_dValue;
        /// <summary>
        /// Marks the closing item of a scale that covers everything at or above its value; the
        /// comparer sorts it after a normal item with the same value.
        /// </summary>
        internal Boolean m_bGreaterEqual;
        internal CL_melbeVik_Color m_clColor;

        public CL_melbeVik_ColorScaleItem()
        {
            m_nDbId = -1;
            m_dValue = 0.0;
            m_bGreaterEqual = false;
            m_clColor = new CL_melbeVik_Color ();
        }

        /// <summary>
        /// Index-only item: the ARGB part keeps the default black, so GetColor on such items yields
        /// black while GetColorIndex yields sColor.
        /// </summary>
        public CL_melbeVik_ColorScaleItem(Int32 nID, Double dValue, Boolean bGreaterEqual, Int16 sColor)
        {
            m_nDbId = nID;
            m_dValue = dValue;
            m_bGreaterEqual = bGreaterEqual;
            m_clColor = new CL_melbeVik_Color ();
            m_clColor.ColorIndex = sColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byINDEX;
        }

        /// <summary>
        /// ARGB-only item: the palette index stays -1, so GetColorIndex on such items returns -1.
        /// </summary>
        public CL_melbeVik_ColorScaleItem(Int32 nID, Double dValue, Boolean bGreaterEqual, Color clSysColor)
        {
            m_nDbId = nID;
            m_dValue = dValue;
            m_bGreaterEqual = bGreaterEqual;
            m_clColor = new CL_melbeVik_Color ();
            m_clColor.SysColor = clSysColor;
            m_clColor.ColorType = E_melbeVik_ColorTyp.byARGB;
        }

        /// <summary>
        /// Deep copy: the nested color is copied too, so editing the clone's color leaves the
        /// source untouched.
        /// </summary>
        public CL_melbeVik_ColorScaleItem Clone()
        {
            CL_melbeVik_ColorScaleItem clItem = new CL_melbeVik_ColorScaleItem ();

            clItem.m_nDbId = m_nDbId;
            clItem.m_dValue = m_dValue;
            clItem.m_bGreaterEqual = m_bGreaterEqual;
            clItem.m_clColor = new CL_melbeVik_Color (m_clColor);

            return clItem;
        }

        public Double Value
        {
            get { return m_dValue; }
            set { m_dValue = value; }
        }

        public Boolean IsGreaterEqualItem
        {
            get { return m_bGreaterEqual; }
            set { m_bGreaterEqual = value; }
        }

        public CL_melbeVik_Color Color
        {
            get { return m_clColor; }
            set { m_clColor = value; }
        }
    }

    /// <summary>
    /// Orders items by Value ascending and, for equal values, puts the greater-equal item after the
    /// normal one.
    /// </summary>
    internal class CL_melbeVik_ColorScaleItem_Comparer : IComparer<CL_melbeVik_ColorScaleItem>
    {
        public Int32 Compare(CL_melbeVik_ColorScaleItem clItem1, CL_melbeVik_ColorScaleItem clItem2)
        {
            // Example: items (75, false) and (75, true) compare as -1, so the closing item ends up
            // last. Two items with equal value and equal flag compare as 0, and List.Sort is not
            // stable, so their relative order is not fixed.
            if (clItem1.Value < clItem2.Value)
                return -1;
            else if (clItem1.Value > clItem2.Value)
                return 1;
            else if (clItem1.IsGreaterEqualItem == true && clItem2.IsGreaterEqualItem == false)
                return 1;
            else if (clItem1.IsGreaterEqualItem == false && clItem2.IsGreaterEqualItem == true)
                return -1;
            else
                return 0;
        }
    }

    /// <summary>
    /// Named, sorted list of threshold items; every lookup assumes index 0 holds the lowest value.
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_ColorScaleItem))]
    public class CL_melbeVik_ColorScale
    {
        internal Int32 m_nDbId;
        internal String m_csName;
        /// <summary>
        /// Kept sorted by Add(item) through Sort; CreateDefaultColorScale and the Colors setter
        /// fill it without sorting.
        /// </summary>
        internal List<CL_melbeVik_ColorScaleItem> m_alColors;

        /// <summary>
        /// Empty scale named "*NN*", the same placeholder name Clear restores.
        /// </summary>
        public CL_melbeVik_ColorScale()
        {
            m_nDbId = -1;
            m_csName = "*NN*";
            m_alColors = new List<CL_melbeVik_ColorScaleItem> ();
        }

        /// <summary>
        /// Builds the scale by sampling a linear gradient from dMinValue to dMaxValue; see
        /// Add(range).
        /// </summary>
        public CL_melbeVik_ColorScale(String csName, Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            m_nDbId = -1;
            m_csName = csName;
            m_alColors = new List<CL_melbeVik_ColorScaleItem> ();
            Add(dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
        }

        /// <summary>
        /// Items are copied one by one through Add, which re-sorts after each insertion; the id and
        /// name are copied afterwards.
        /// </summary>
        public CL_melbeVik_ColorScale Clone()
        {
            CL_melbeVik_ColorScale clScale = new CL_melbeVik_ColorScale ();

            for (Int32 i = 0; i < m_alColors.Count; i++)
                clScale.Add(this[i].Clone());

            clScale.m_nDbId = m_nDbId;
            clScale.m_csName = m_csName;

            return clScale;
        }

        /// <summary>
        /// The list is exposed with its setter so XmlSerializer can fill it on load; assigning here
        /// skips sorting.
        /// </summary>
        [XmlElement("Colors")]
        public List<CL_melbeVik_ColorScaleItem> Colors
        {
            get { return m_alColors; }
            set { m_alColors = value; }
        }

        /// <summary>
        /// Out-of-range indices return null instead of throwing, which lets callers probe without
        /// checking Count first.
        /// </summary>
        [XmlIgnore]
        public CL_melbeVik_ColorScaleItem this[Int32 nIndex]
        {
            get
            {
                if (nIndex < 0)
                    return null;

                if (nIndex >= m_alColors.Count)
                    return null;

                return m_alColors[nIndex];
            }

            // Only replaces an existing slot; a negative or too large index, or a slot that holds
            // null, throws IndexOutOfRangeException. No re-sort happens.
            set
            {
                if (this[nIndex] != null)
                    m_alColors[nIndex] = value;
                else
                    throw new IndexOutOfRangeException("Es existiert kein ColorScaleItem mit Index=" + nIndex.ToString());
            }
        }

        public Int32 Count
        {
            get { return m_alColors.Count; }
        }

        public String Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        /// <summary>
        /// Four thresholds filled with palette indices only, added directly in already sorted
        /// order. Traced with GetColorIndex: 10 -&gt; 5, 30 -&gt; 5, 60 -&gt; 4, 75 or above -&gt;
        /// 1.
        /// </summary>
        public static CL_melbeVik_ColorScale CreateDefaultColorScale()
        {
            CL_melbeVik_ColorScale clScale = new CL_melbeVik_ColorScale ();
            clScale.Name = "Default";
            clScale.m_alColors.Add(new CL_melbeVik_ColorScaleItem ( -1, 25.0, false, (Int16)5 ));
            clScale.m_alColors.Add(new CL_melbeVik_ColorScaleItem ( -1, 50.0, false, (Int16)4 ));
            clScale.m_alColors.Add(new CL_melbeVik_ColorScaleItem ( -1, 75.0, false, (Int16)3 ));
            // Same value as the item before but flagged greater-equal, so it sorts last and serves
            // every value from 75 upward.
            clScale.m_alColors.Add(new CL_melbeVik_ColorScaleItem ( -1, 75.0, true, (Int16)1 ));

            return clScale;
        }

        /// <summary>
        /// Resets the id and name as well as the items, so the scale ends up as a freshly
        /// constructed one.
        /// </summary>
        public void Clear()
        {
            m_nDbId = -1;
            m_csName = "*NN*";
            m_alColors.Clear();
        }

        /// <summary>
        /// Re-sorts after every insertion, so the list stays ordered for the lookups; adding n
        /// items this way sorts n times.
        /// </summary>
        public void Add(CL_melbeVik_ColorScaleItem clNewScaleItem)
        {
            m_alColors.Add(clNewScaleItem);
            Sort();
        }

        /// <summary>
        /// No re-sort is needed because removing an element keeps the rest in order.
        /// </summary>
        public void RemoveAt(Int32 nIndex)
        {
            m_alColors.RemoveAt(nIndex);
        }

        public Int32 IndexOf(CL_melbeVik_ColorScaleItem clScaleItem)
        {
            return m_alColors.IndexOf(clScaleItem);
        }

        /// <summary>
        /// Called after each Add; a new comparer instance is created for each call.
        /// </summary>
        public void Sort()
        {
            m_alColors.Sort(new CL_melbeVik_ColorScaleItem_Comparer());
        }

        /// <summary>
        /// Step lookup: finds the last threshold at or below dValue and returns that item's palette
        /// index, with no blending.
        /// </summary>
        public Int16 GetColorIndex(Double dValue)
        {
            CL_melbeVik_ColorScaleItem clCurr = null;
            CL_melbeVik_ColorScaleItem clNext = null;

            // -1 is also what index-less (ARGB-only) items return, so the caller cannot tell an
            // empty scale from an item that has no index.
            if (m_alColors.Count == 0)
                return -1;

            // kleiner als der kleinste Wert??
            clCurr = this [0];
            // Values below the first threshold take the first item's index instead of failing.
            if (dValue < clCurr.m_dValue)
                return clCurr.m_clColor.ColorIndex;

            // größer als der größte Wert??
            clCurr = this [m_alColors.Count - 1];
            // Values at or above the last threshold take the last item's index; with the default
            // scale, 75 and 80 both give 1.
            if (dValue >= clCurr.m_dValue)
                return clCurr.m_clColor.ColorIndex;

            // Finds i with item[i] <= dValue < item[i+1]; with items 25, 50, 75, the value 60
            // matches i = 1.
            for (int i = 0 ; i < m_alColors.Count - 1 ; i++)
            {
                clCurr = this [i];
                clNext = this [i+1];

                if (dValue >= clCurr.m_dValue && dValue < clNext.m_dValue)
                    return clCurr.m_clColor.ColorIndex;
            }

            // Reached only if no interval matched. Because the list is sorted and both ends were
            // handled above, this happens only for inputs such as NaN, which fails every
            // comparison.
            return -1;
        }

        /// <summary>
        /// Like GetColorIndex, but inside an interval the RGB value is blended linearly between the
        /// two neighbouring items.
        /// </summary>
        public Color GetColor(Double dValue)
        {
            CL_melbeVik_ColorScaleItem clCurr = null;
            CL_melbeVik_ColorScaleItem clNext = null;

            if (m_alColors.Count == 0)
                return Color.White;

            // kleiner als der kleinste Wert??
            clCurr = this[0];
            if (dValue < clCurr.m_dValue)
                return Color.FromArgb(clCurr.m_clColor.Argb);

            // größer als der größte Wert??
            clCurr = this[m_alColors.Count - 1];
            if (dValue >= clCurr.m_dValue)
                return Color.FromArgb(clCurr.m_clColor.Argb);

            for (int i = 0 ; i < m_alColors.Count - 1 ; i++)
            {
                clCurr = this[i];
                clNext = this[i + 1];

                if (dValue >= clCurr.m_dValue && dValue < clNext.m_dValue)
                {
                    // Fraction of the way from the current threshold to the next, in [0, 1).
                    Double dDiff = (dValue - clCurr.m_dValue) / (clNext.m_dValue - clCurr.m_dValue);
                    // falls der Abstand 0.0 ist, kann im dDiff ein 'NaN' stehen!!
                    if (dDiff == 0.0)
                        return Color.FromArgb(clCurr.m_clColor.Argb);

                    // Alpha from the stored colors is dropped in the blend; the result is opaque.
                    Color clColor1 = Color.FromArgb(clCurr.m_clColor.Argb);
                    Color clColor2 = Color.FromArgb(clNext.m_clColor.Argb);
                    // Example: current item 0 (black), next item 100 (white), value 25 gives dDiff
                    // 0.25, so R = 0 + (Int32)(255 * 0.25) = 63. Each channel stays within 0..255
                    // because dDiff is below 1.
                    Int32 nR = clColor1.R + (Int32)((clColor2.R - clColor1.R) * dDiff);
                    Int32 nG = clColor1.G + (Int32)((clColor2.G - clColor1.G) * dDiff);
                    Int32 nB = clColor1.B + (Int32)((clColor2.B - clColor1.B) * dDiff);
                    return Color.FromArgb(nR, nG, nB);
                }
            }

            return Color.White;
        }

        /// <summary>
        /// Same lookup as GetColor(Double) but forces nAlpha on every matched result; nAlpha
        /// outside 0..255 throws ArgumentException from Color.FromArgb. Empty or unmatched input
        /// still returns opaque White.
        /// </summary>
        public Color GetColor(Double dValue, Int32 nAlpha)
        {
            CL_melbeVik_ColorScaleItem clCurr = null;
            CL_melbeVik_ColorScaleItem clNext = null;

            if (m_alColors.Count == 0)
                return Color.White;

            // kleiner als der kleinste Wert??
            clCurr = this[0];
            if (dValue < clCurr.m_dValue)
                return Color.FromArgb(nAlpha, Color.FromArgb(clCurr.m_clColor.Argb));

            // größer als der größte Wert??
            clCurr = this[m_alColors.Count - 1];
            if (dValue >= clCurr.m_dValue)
                return Color.FromArgb(nAlpha, Color.FromArgb(clCurr.m_clColor.Argb));

            for (int i = 0; i < m_alColors.Count - 1; i++)
            {
                clCurr = this[i];
                clNext = this[i + 1];

                if (dValue >= clCurr.m_dValue && dValue < clNext.m_dValue)
                {
                    Double dDiff = (dValue - clCurr.m_dValue) / (clNext.m_dValue - clCurr.m_dValue);
                    // falls der Abstand 0.0 ist, kann im dDiff ein 'NaN' stehen!!
                    if (dDiff == 0.0)
                        return Color.FromArgb(nAlpha, Color.FromArgb(clCurr.m_clColor.Argb));

                    Color clColor1 = Color.FromArgb(clCurr.m_clColor.Argb);
                    Color clColor2 = Color.FromArgb(clNext.m_clColor.Argb);
                    Int32 nR = clColor1.R + (Int32)((clColor2.R - clColor1.R) * dDiff);
                    Int32 nG = clColor1.G + (Int32)((clColor2.G - clColor1.G) * dDiff);
                    Int32 nB = clColor1.B + (Int32)((clColor2.B - clColor1.B) * dDiff);
                    return Color.FromArgb(nAlpha, nR, nG, nB);
                }
            }

            return Color.White;
        }

        /// <summary>
        /// Linear gradient between two colors for a value inside [dMinValue, dMaxValue]; Add(range)
        /// uses it to color each sample.
        /// </summary>
        internal Color ScaleColor(Double dValue, Double dMinValue, Double dMaxValue,
    Color clMinColor, Color clMaxColor)
        {
            // NaN yields red, distinct from the gradient ends.
            if (Double.IsNaN(dValue))
                return Color.Red;

            // A zero-width or reversed range gives 0, so every value gets clMinColor; this also
            // avoids dividing by zero when min equals max.
            Double dercent = (dMaxValue > dMinValue) ? (dValue - dMinValue) / (dMaxValue - dMinValue) : 0.0;

            Double dRed = clMinColor.R + (clMaxColor.R - clMinColor.R) * dercent;
            Double dGreen = clMinColor.G + (clMaxColor.G - clMinColor.G) * dercent;
            Double dBlue = clMinColor.B + (clMaxColor.B - clMinColor.B) * dercent;

            // Clamping keeps channels inside 0..255 for values outside the range, because
            // Color.FromArgb throws on out-of-range channels.
            dRed = Math.Max(0.0, dRed);
            dRed = Math.Min(255.0, dRed);

            dGreen = Math.Max(0.0, dGreen);
            dGreen = Math.Min(255.0, dGreen);

            dBlue = Math.Max(0.0, dBlue);
            dBlue = Math.Min(255.0, dBlue);

            // Casting truncates: 63.75 becomes 63. The result is opaque, with alpha 255.
            return Color.FromArgb((Int32)dRed, (Int32)dGreen, (Int32)dBlue);
        }

        /// <summary>
        /// Erstellt eine Liste von Farben aus den übergebenen Farbwerten, dem Minimum und Maximum und der Schrittweite.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        public void Add(Double _dMinValue, Double _dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            // Holds the most recently added item; after the loop it is always the highest sample,
            // because the loop runs at least once when min <= max.
            CL_melbeVik_ColorScaleItem clCSI = null;

            Double dMinValue = _dMinValue;
            Double dMaxValue = _dMaxValue;

            // Swapping lets callers pass the bounds in either order.
            if (dMaxValue < dMinValue)
            {
                Double dSwap = dMaxValue;
                dMaxValue = dMinValue;
                dMinValue = dSwap;
            }

            // Example: min 0, max 500, step 0 gives step 0.5.
            if (dStep <= 0.0)
                dStep = (dMaxValue - dMinValue) / 1000.0;
            // With min equal to max the derived step is 0; 1.0 ends the loop after the single
            // sample.
            if (dStep <= 0.0)
                dStep = 1.0;

            // Example: min 0, max 10, step 3 adds items at 0, 3, 6 and 9. Repeated addition of a
            // fractional step can accumulate rounding, so the last sample may fall just below
            // dMaxValue.
            for (Double dValue = dMinValue; dValue <= dMaxValue; dValue += dStep)
            {
                Color clColor = ScaleColor(dValue, dMinValue, dMaxValue, clMinColor, clMaxColor);
                clCSI = new CL_melbeVik_ColorScaleItem(-1, dValue, false, clColor);
                Add(clCSI);
            }

            // The step may not land on the maximum (9 < 10 above), so an explicit item at
            // dMaxValue is added.
            if (clCSI.Value < dMaxValue)
            {
                clCSI = new CL_melbeVik_ColorScaleItem(-1, dMaxValue, false, ScaleColor(dMaxValue, dMinValue, dMaxValue, clMinColor, clMaxColor));
                Add(clCSI);
            }

            // A copy of the top item is flagged greater-equal and sorts right after it, closing
            // the scale for all values at or above the maximum.
            clCSI = clCSI.Clone();
            clCSI.IsGreaterEqualItem = true;
            Add(clCSI);

            // Removes every greater-equal item except the one in the last position, including
            // those left by earlier calls; ii-- rechecks the slot that shifted down. After Join
            // adds a lower range, that range's own closing item is removed because it is not last.
            for (Int32 ii = 0; ii < Count - 1; ii++)
            {
                if (this[ii].IsGreaterEqualItem == true)
                {
                    RemoveAt(ii);
                    ii--;
                }
            }
        }

        /// <summary>
        /// Aktualisiert eine bestehende Farbscala um einen neyen Satz an Farben aus den übergebenen Farbwerten, dem Minimum und Maximum und der Schrittweite.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        public void Update(Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            // Drops all existing items first, so the result equals a scale freshly built with
            // these parameters.
            m_alColors.Clear();
            Add(dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
        }
    }

    /// <summary>
    /// Set of named scales with one active scale; container-level lookups always go through
    /// ColorScaleToUse.
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_ColorScale))]
    public class CL_melbeVik_ColorScaleContainer
    {
        internal List<CL_melbeVik_ColorScale> m_alColorScales;
        internal String m_csFileName;
        /// <summary>
        /// Stored only in memory: both file-name properties carry XmlIgnore.
        /// </summary>
        private String m_csFileNameLastUsed;
        /// <summary>
        /// Cached active scale; when null, ColorScaleToUse resolves it from m_nIndexOfLastUsed or
        /// falls back to the first scale.
        /// </summary>
        internal CL_melbeVik_ColorScale m_clColorScaleToUse;
        /// <summary>
        /// Position of the active scale; -1 means unknown.
        /// </summary>
        internal Int32 m_nIndexOfLastUsed;

        public CL_melbeVik_ColorScaleContainer()
        {
            m_csFileName = "";
            m_csFileNameLastUsed = "";
            m_alColorScales = new List<CL_melbeVik_ColorScale>();
            m_clColorScaleToUse = null;
            m_nIndexOfLastUsed = -1;
        }

        /// <summary>
        /// Deep copy of all scales; the clone's active scale is the copy at the same position as
        /// this container's active scale, found by reference comparison.
        /// </summary>
        public CL_melbeVik_ColorScaleContainer Clone()
        {
            CL_melbeVik_ColorScaleContainer clScales = new CL_melbeVik_ColorScaleContainer();

            for (int i = 0; i < m_alColorScales.Count; i++)
            {
                clScales.Add(this[i].Clone());
                if (m_clColorScaleToUse == this[i])
                {
                    clScales.ColorScaleToUse = clScales[clScales.Count - 1];
                    m_nIndexOfLastUsed = i;
                }
            }

            clScales.FileName = m_csFileName;
            clScales.FileNameLastUsed = m_csFileNameLastUsed;

            return clScales;
        }

        /// <summary>
        /// Serialized list. IndexOfLastUsed is also public and not ignored, so it is written to the
        /// file and its setter runs on load.
        /// </summary>
        [XmlElement("ColorScales")]
        public List<CL_melbeVik_ColorScale> ColorScales
        {
            get { return m_alColorScales; }
            set { m_alColorScales = value; }
        }

        /// <summary>
        /// Out-of-range indices return null instead of throwing.
        /// </summary>
        [XmlIgnore]
        public CL_melbeVik_ColorScale this[Int32 nIndex]
        {
            get
            {
                if (nIndex < 0)
                    return null;

                if (nIndex >= m_alColorScales.Count)
                    return null;

                return m_alColorScales[nIndex];
            }

            set
            {
                if (this[nIndex] != null)
                    m_alColorScales[nIndex] = value;
                else
                    throw new IndexOutOfRangeException("Es existiert kein ColorScale mit Index=" + nIndex.ToString());
            }
        }

        public Int32 Count
        {
            get { return m_alColorScales.Count; }
        }

        /// <summary>
        /// Getter with side effects: it caches its choice and may add the default scale, so it
        /// returns a non-null scale unless the list holds nulls.
        /// </summary>
        [XmlIgnore]
        public CL_melbeVik_ColorScale ColorScaleToUse
        {
            get
            {
                if (m_clColorScaleToUse != null)
                    return m_clColorScaleToUse;
                // Uses the remembered index, for example after IndexOfLastUsed was set or restored
                // from XML.
                if (m_nIndexOfLastUsed >= 0 && m_nIndexOfLastUsed < m_alColorScales.Count)
                {
                    m_clColorScaleToUse = this [m_nIndexOfLastUsed];
                    return m_clColorScaleToUse;
                }
          
                m_nIndexOfLastUsed = -1;
                // An empty container gets the default scale added, so lookups on a new container
                // work immediately.
                if (m_alColorScales.Count == 0)
                    m_alColorScales.Add( CL_melbeVik_ColorScale.CreateDefaultColorScale() );
                m_clColorScaleToUse = this[0];
                return m_clColorScaleToUse;
            }
            set { m_clColorScaleToUse = value; }
        }

        /// <summary>
        /// The getter recomputes the position by searching for the active scale by reference and
        /// stores the result; if the active scale is no longer in the list it returns -1.
        /// </summary>
        public Int32 IndexOfLastUsed
        {
            get
            {
                if (m_clColorScaleToUse != null)
                {
                    for (Int32 ii = 0; ii < m_alColorScales.Count; ii++)
                    {
                        if (this[ii] == m_clColorScaleToUse)
                        {
                            m_nIndexOfLastUsed = ii;
                            return ii;
                        }
                    }
                }
                m_nIndexOfLastUsed = -1;
                return -1;
            }
            // An invalid index still stores the raw value, but the active scale falls back to the
            // first scale, or to null when the list is empty.
            set 
            { 
                m_nIndexOfLastUsed = value;
                if (value >= 0 && value < m_alColorScales.Count)
                    m_clColorScaleToUse = this [value];
                else
                {
                    if (m_alColorScales.Count > 0)
                        m_clColorScaleToUse = this [0];
                    else
                        m_clColorScaleToUse = null;
                }
            }
        }

        [XmlIgnore]
        public String FileName
        {
            get { return m_csFileName; }
            set { m_csFileName = value; }
        }

        [XmlIgnore]
        public String FileNameLastUsed
        {
            get { return m_csFileNameLastUsed; }
            set { m_csFileNameLastUsed = value; }
        }

        /// <summary>
        /// Clears the file names, the active reference and every scale; m_nIndexOfLastUsed keeps
        /// its value.
        /// </summary>
        public void Clear()
        {
            m_csFileName = "";
            m_csFileNameLastUsed = "";
            m_clColorScaleToUse = null;

            m_alColorScales.Clear();
        }

        /// <summary>
        /// Fügt einen ColorScale in die Liste ein.
        /// </summary>
        public void Add(CL_melbeVik_ColorScale clNewScale)
        {
            m_alColorScales.Add(clNewScale);
        }

        /// <summary>
        /// Erstellt einen neuen ColorScale, fügt ihn in die Liste ein und setzt ihn ggf. 
        /// als aktiv.
        /// Existiert bereits ein ColorScale mit dem gleichen Namen, wird nichts erstellt.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        /// <param name="csName">Name des zu erstellenden ColorScales</param>
        /// <param name="bSetActive">Sollen der aktiven ColorScale wechselt werden?</param>
        public Boolean CreateNew(String csName, Boolean bSetActive, Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            // Name matching ignores case, so "Default" and "default" count as the same scale.
            if (Exists(csName, true) == true)
                return false;

            CL_melbeVik_ColorScale clNewScale = new CL_melbeVik_ColorScale (csName, dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
            if (clNewScale == null)
                return false;

            Add(clNewScale);

            if (bSetActive == true)
                m_clColorScaleToUse = clNewScale;

            return true;
        }

        /// <summary>
        /// Erstellt einen neuen ColorScale, fügt ihn in die Liste ein und setzt ihn ggf. 
        /// als aktiv.
        /// Bestehende ColorScales mit dem gleichen Namen werden bearbeitet.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        /// <param name="csName">Name des zu erstellenden ColorScales</param>
        /// <param name="bSetActive">Sollen der aktiven ColorScale wechselt werden?</param>
        public Boolean CreateOrUpdate(String csName, Boolean bSetActive, Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            CL_melbeVik_ColorScale clColorScale = Find ( csName, true );

            // An existing scale keeps its object and name, but its items are replaced; references
            // held elsewhere see the new colors.
            if (clColorScale != null)
                clColorScale.Update ( dMinValue, dMaxValue, dStep, clMinColor, clMaxColor );
            else
            {
                clColorScale = new CL_melbeVik_ColorScale(csName, dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
                if (clColorScale == null)
                    return false;
                Add(clColorScale);
            }
 
            if (bSetActive == true)
                m_clColorScaleToUse = clColorScale;

            return true;
        }

        /// <summary>
        /// Erweitert einen bestehenden ColorScale mit dem gleichen Namen um weitere Farben.
        /// Existiert kein solcher ColorScale, wird nichts erstellt.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        /// <param name="csName">Name des zu erweiternden ColorScales</param>
        public Boolean Join(String csName, Boolean bSetActive, Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            // Only extends an existing scale; the new range's items are merged in sorted order and
            // may overlap existing thresholds.
            CL_melbeVik_ColorScale clColorScale = Find ( csName, true );
            if (clColorScale == null)
                return false;

            clColorScale.Add(dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
            return true;
        }

        /// <summary>
        /// Erstellt einen neuen ColorScale, fügt ihn in die Liste ein und setzt ihn ggf. 
        /// als aktiv.
        /// Bestehende ColorScales mit dem gleichen Namen werden um weitere Farben erweitert.
        /// Distanzen zum Minimum/Maximum werden auf die Grenzwerte vom Minimum und Maximum gesetzt.
        /// Die Liste beginnt mit dem kleinsten Wert, geht dann in 'dDistance' Schritten weiter und endet mit dem größten 
        /// Wert.
        /// Zu übergebende Distanz '0' wird auto-konvertiert in '(MAX-MIN)/1000'
        /// </summary>
        /// <param name="csName">Name des zu erstellenden ColorScales</param>
        public Boolean CreateOrJoin(String csName, Boolean bSetActive, Double dMinValue, Double dMaxValue, Double dStep, Color clMinColor, Color clMaxColor)
        {
            // Merges into a scale found by name (ignoring case), or creates it if none exists.
            CL_melbeVik_ColorScale clColorScale = Find ( csName, true );

            if (clColorScale != null)
                clColorScale.Add(dMinValue, dMaxValue, dStep, clMinColor, clMaxColor);
            else
            {
                clColorScale = new CL_melbeVik_ColorScale (csName, dMinValue, dMaxValue, dStep, clMinColor, clMaxColor );
                if (clColorScale == null)
                    return false;
                Add(clColorScale);
            }

            if (bSetActive == true)
                m_clColorScaleToUse = clColorScale;

            return true;
        }

        public void RemoveAt(Int32 nIndex)
        {
            m_alColorScales.RemoveAt(nIndex);
        }

        /// <summary>
        /// Linear search by name, ignoring case when bIgnoreCase is set; comparison uses the
        /// invariant culture.
        /// </summary>
        public Boolean Exists(String csName, Boolean bIgnoreCase)
        {
            for (Int32 i = 0; i < m_alColorScales.Count; i++)
            {
                if (this[i].m_csName.Equals(csName, bIgnoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first matching scale, so with duplicate names later ones are never found.
        /// </summary>
        public CL_melbeVik_ColorScale Find(String csName, Boolean bIgnoreCase)
        {
            for (Int32 i = 0; i < m_alColorScales.Count; i++)
            {
                if (this[i].m_csName.Equals(csName, bIgnoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture))
                    return this [i];
            }

            return null;
        }

        public Int32 IndexOf(CL_melbeVik_ColorScale clScale)
        {
            return m_alColorScales.IndexOf(clScale);
        }

        /// <summary>
        /// Goes through ColorScaleToUse, which may add the default scale as a side effect.
        /// </summary>
        public Int16 GetColorIndex(Double dValue)
        {
            return ColorScaleToUse.GetColorIndex(dValue);
        }

        public Color GetColor(Double dValue)
        {
            return ColorScaleToUse.GetColor(dValue);
        }

        /// <summary>
        /// Writes the whole container as XML to the given path, overwriting any existing file.
        /// </summary>
        public void Serialize(String csFileName)
        {
            // A null or empty path does nothing, so the stored FileName stays as it was.
            if (csFileName == null)
                return;
            if (csFileName.Length <= 0)
                return;

            TextWriter clWriter = null;

            try
            {
                // Opening the file first means a bad path throws here and is handled by the catch
                // below.
                clWriter = new StreamWriter(csFileName);
                XmlSerializer clSerializer = new XmlSerializer(GetType());
                clSerializer.Serialize(clWriter, this);
                // Set only after Serialize returns, so a failed write leaves FileName unchanged;
                // the catch below does not rethrow.
                m_csFileName = csFileName;
            }
            catch (Exception ex)
            {
                String csMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    String csMsg2 = ex.InnerException.Message;
                }
            }
            finally
            {
                // Closing in finally releases the file on both success and failure.
                if (clWriter != null)
                    clWriter.Close();
            }
        }

        /// <summary>
        /// Loads a container from XML, returning null if the path is empty, the file is missing, or
        /// reading fails.
        /// </summary>
        public static CL_melbeVik_ColorScaleContainer Deserialize(String csFilename)
        {
            if (String.IsNullOrEmpty ( csFilename ) == true)
                return null;

            if (File.Exists (csFilename) == false)
                return null;

            try
            {
                XmlSerializer clXmlSerializer = new XmlSerializer(typeof(CL_melbeVik_ColorScaleContainer));
                XmlReaderSettings clSettings = new XmlReaderSettings();
                // DTDs are refused and no resolver is set, so the reader does not process document
                // type declarations or fetch external resources.
                clSettings.DtdProcessing = DtdProcessing.Prohibit;
                clSettings.XmlResolver = null;
                FileStream objFs = new FileStream (csFilename, FileMode.Open, FileAccess.Read);
                try
                {
                   // XmlSerializer fills ColorScales and then IndexOfLastUsed in element order;
                   // the IndexOfLastUsed setter can therefore already pick the active scale.
                   CL_melbeVik_ColorScaleContainer clContainer = (CL_melbeVik_ColorScaleContainer)clXmlSerializer.Deserialize(XmlReader.Create(objFs, clSettings));
                   objFs.Close();

                    // A file with no scales still gives a usable container holding the default
                    // scale.
                    if (clContainer.Count == 0)
                        clContainer.Add ( CL_melbeVik_ColorScale.CreateDefaultColorScale () );
                    // Falls back to the first scale if the file held no valid index. FileName is
                    // not restored from the file and stays empty.
                    if (clContainer.Count > 0 && clContainer.m_clColorScaleToUse == null)
                        clContainer.m_clColorScaleToUse = clContainer [0];

                    return clContainer;
               }
                catch (Exception ex)
                {
                    String csMsg = ex.Message;
                    if (ex.InnerException != null)
                    {
                        String csMsg2 = ex.InnerException.Message;
                    }
                    if (objFs != null)
                        objFs.Close();
                    // A malformed file gives null after the stream is closed; the caller cannot
                    // tell this apart from a missing file.
                    return null;
                }
            }
            catch (Exception ex)
            {
                String csMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    String csMsg2 = ex.InnerException.Message;
                }
                // Covers failures before the inner try, such as a file that cannot be opened.
                return null;
            }
        }
    }
}
