/*
 * Collects the names of the surfaces in a LandXML file and defines containers for points and
 * faces. Load_ListOfSurfaces is static and fills neither instance list. LandPoint keeps three
 * coordinates and an id, LandFace three or four point numbers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using aldenor.GEO;

namespace aldenor.DGM
{

    // Laden von LandXML-Dateien
    internal class LandXmlParser
    {
        public List<LandPoint> landPoints;
        public List<LandFace> landFaces;

        public LandXmlParser()
        {
            landPoints = new List<LandPoint>();
            landFaces = new List<LandFace>();
        }

        // Die Liste der Surfaces liefern
        public static List<string> Load_ListOfSurfaces(string csFilename)
        {
            List<string> listOfSurfaces = new List<string>();
            String szSurface;

            XmlDocument xdoc = new XmlDocument();
            // With XmlResolver set to null, XmlDocument resolves no external DTDs or entities. A
            // file that cannot be opened or parsed throws from Load, outside the try block.
            xdoc.XmlResolver = null;
            xdoc.Load(csFilename);
            // Every element named Surface counts, at any depth of the document, in document order.
            XmlNodeList surfaceNodes = xdoc.GetElementsByTagName("Surface");
            for (int iSurface = 0; iSurface < surfaceNodes.Count; iSurface++)
            {
                try
                {
                    // An element without a name attribute makes Attributes["name"] null, and the
                    // resulting exception is caught, so that surface is simply skipped.
                    szSurface = surfaceNodes[iSurface].Attributes["name"].Value;
                    listOfSurfaces.Add(szSurface);
                }
                catch
                {
                    szSurface = null;
                }
            }
            return listOfSurfaces;
        }
    }

    internal class LandPoint
    {
        private double X;

        private double Y;

        private double Z;

        private int Id;

        public LandPoint(double x, double y, double z, int id)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Id = id;
        }
    }

    internal class LandFace
    {
        private int Point1;

        private int Point2;

        private int Point3;

        private int Point4;

        /// <summary>
        /// With three points, Point4 keeps its default of 0.
        /// </summary>
        public LandFace(int p1, int p2, int p3)
        {
            this.Point1 = p1;
            this.Point2 = p2;
            this.Point3 = p3;
        }

        public LandFace(int p1, int p2, int p3, int p4)
        {
            this.Point1 = p1;
            this.Point2 = p2;
            this.Point3 = p3;
            this.Point4 = p4;
        }
    }
}
