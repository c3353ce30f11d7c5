using System;
using System.Collections.Generic;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public static class XmlUtils
    {
        /// <summary>
        /// A PSF code feature.
        /// </summary>
        /// <param name="featureCollection">XML feature collection.</param>
        /// <param name="codeFeature">Test for fetaure.Code, for example 'K-EA'.</param>
        /// <returns>A point is possible.  Otherwise 'null'.</returns>
        public static XmlFeature SearchFeature(IList<XmlFeature> featureCollection, string codeFeature)
        {

            // The search runs on a copy so that the generic List.Find can be used with any IList.
            // Only the first match is returned, and null is returned when nothing matches.
            System.Collections.Generic.List<XmlFeature> tmpFeaturCollection = new System.Collections.Generic.List<XmlFeature>(featureCollection);
            XmlFeature featureTest = tmpFeaturCollection.Find(
                delegate(XmlFeature f)
                {
                    return f.Code == codeFeature;
                }
            );

            return featureTest;
        }

        /// <summary>
        /// A PSF label property.
        /// </summary>
        /// <param name="propertyCollection">XML property collection</param>
        /// <param name="labelProperty">Test for reference 'name' or test for property 'value' of a package, for example 'Name'</param>
        /// <returns>A list point is possible.  Otherwise empty or 'null'.</returns>
        public static IList<XmlProperty> SearchProperties(List<XmlProperty> propertyCollection, string labelProperty)
        {
            IList<XmlProperty> propertyTest = propertyCollection.FindAll(
                delegate(XmlProperty p)
                {
                    // Labels are compared ordinally and ignore case, so "name" matches "Name". A
                    // property with a null Label throws here.
                    return p.Label.Equals(labelProperty, StringComparison.OrdinalIgnoreCase);
                }
            );

            return propertyTest;
        }

        /// <summary>
        /// A PSF label property.
        /// </summary>
        /// <param name="propertyCollection">XML property collection</param>
        /// <param name="labelProperty">Test for reference 'name' or test for property 'value' of a package, for example 'Name'</param>
        /// <returns>A list point is possible.  Otherwise empty or 'null'.</returns>
        public static XmlProperty SearchProperty(List<XmlProperty> propertyCollection, string labelProperty)
        {
            XmlProperty propertyTest = propertyCollection.Find(
                delegate(XmlProperty p)
                {
                    return p.Label.Equals(labelProperty, StringComparison.OrdinalIgnoreCase);
                }
            );

            return propertyTest;
        }

        internal static Point3D GetPoint(string sCoordinates)
        {
            sCoordinates = sCoordinates.Trim();	// string "      1002.2453       1000.1022" returns error in split()
            // Runs of spaces count as one. The split limit of 3 puts everything after the second
            // value into the last item, so four values end up with "z w" in the elevation item and
            // fail to parse.
            string[] sCoords = sCoordinates.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (sCoords.Length == 2)	// 2D
            {
                // The file gives northing first, so the first value becomes Y and the second
                // becomes X: "100 200" gives X=200, Y=100.
                return new Point3D(XmlConvert.ToDouble(sCoords[1]),  // easting/X
                    XmlConvert.ToDouble(sCoords[0]));         // northing/Y
            }
            else if (sCoords.Length == 3)	// 3D
            {
                return new Point3D(XmlConvert.ToDouble(sCoords[1]),  // easting/X
                                XmlConvert.ToDouble(sCoords[0]),  // northing/Y
                                XmlConvert.ToDouble(sCoords[2])); // elevation
            }
            else
            {
                return null;
            }
        }

        internal static Point3D GetPoint(XmlReader oNode)
        {
            Point3D point = null;
            
            if (!oNode.IsEmptyElement)
            {
                // The reader moves forward to the first text node, or to the element's end tag
                // when it has no text, which leaves the point null.
                while (XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { oNode.Read(); }
                if (XmlNodeType.Text == oNode.NodeType)
                {
                    point = GetPoint(oNode.Value);
                    // The reader steps past the text node so that the caller's loop picks up the
                    // closing tag next.
                    oNode.Read();
                }
            }
            else
            {
                string pointRef = oNode.GetAttribute("pntRef");
                if (!String.IsNullOrEmpty(pointRef))
                {
                    // An empty element takes its coordinates from a named CgPoint. If no point has
                    // that name, Find returns null and the next line throws.
                    XmlCgPoint cgPointTest = XmlGeometry.CgPointCollection.Find(delegate(XmlCgPoint pointTest)
                    {
                        return pointTest.Name == pointRef;
                    });
                    point = cgPointTest.GetGeometry() as Point3D;
                }

            }

            return point;
        }


        internal static Point3DCollection GetPointCollection(Point3DCollection vertexCollection,
            string sCoordinates, bool list3D)
        {
            sCoordinates = sCoordinates.Trim();	// string "      1002.2453       1000.1022" returns error in split()
            Point3D vertexPoint3d;
            // String of multiple vertices are in N E Z order; runs of spaces count as one.
            string[] sCoords = sCoordinates.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            System.Collections.IEnumerator en = sCoords.GetEnumerator();
            while (en.MoveNext())
            {
                if (((string)en.Current).Length >= 1)
                {
                    vertexPoint3d = new Point3D();
                    vertexPoint3d.Y = XmlConvert.ToDouble((string)en.Current);   // northing/Y
                    // Each point takes two or three items in a row; a short list leaves the
                    // enumerator past its end, and reading Current then throws.
                    en.MoveNext();
                    vertexPoint3d.X = XmlConvert.ToDouble((string)en.Current);   // easting/X
                    if (list3D)
                    {
                        en.MoveNext();
                        vertexPoint3d.Z = XmlConvert.ToDouble((string)en.Current); // elevation
                    }
                    // Points are added to the caller's collection, which is also returned, so
                    // existing contents are kept.
                    vertexCollection.Add(vertexPoint3d);
                }
            }
            return vertexCollection;
        }

        internal static Face GetFace(string sCoordinates)
        {
            sCoordinates = sCoordinates.Trim();	// string "      1002.2453       1000.1022" returns error in split()
            string[] sCoords = sCoordinates.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (sCoords.Length == 3)
            {
                // The first and second indexes are swapped, in the same way as northing and
                // easting in GetPoint, which changes the face's winding order.
                return new Face(XmlConvert.ToInt32(sCoords[1]),
                    XmlConvert.ToInt32(sCoords[0]),
                    XmlConvert.ToInt32(sCoords[2]));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Northing first, as GetPoint reads it, and the height when the point has one.
        /// </summary>
        internal static string PointToString(Point3D point)
        {
            string text = XmlElement.ToString(point.Y) + " " + XmlElement.ToString(point.X);
            return point.Z != 0 ? text + " " + XmlElement.ToString(point.Z) : text;
        }

        internal static void WritePoint(XmlTextWriter writer, string tag, Point3D point)
        {
            if (point != null)
                writer.WriteElementString(tag, PointToString(point));
        }

        /// <summary>
        /// A PntList2D, or a PntList3D when a point has a height, as GetPointCollection reads them.
        /// </summary>
        internal static void WritePointList(XmlTextWriter writer, Point3DCollection points)
        {
            bool list3D = points.Exists(delegate(Point3D p) { return p.Z != 0; });
            List<string> values = new List<string>();
            foreach (Point3D p in points)
            {
                values.Add(XmlElement.ToString(p.Y));
                values.Add(XmlElement.ToString(p.X));
                if (list3D) values.Add(XmlElement.ToString(p.Z));
            }
            writer.WriteElementString(list3D ? XmlIrregularLine.PntList3DTag : XmlIrregularLine.PntList2DTag, string.Join(" ", values.ToArray()));
        }

        /// <summary>
        /// Write a tag name and attributes.  No children.
        /// </summary>
        public static void WriteTag(XmlTextWriter writer, XmlReader node)
        {
            writer.WriteStartElement(node.LocalName);
            if (node.HasAttributes)
            {
                // With defattr false, only the attributes written in the source are copied, not
                // schema defaults.
                writer.WriteAttributes(node, false);	// do not read children
            }
            if (node.HasValue)
            {
                writer.WriteString(node.Value);
            }
            // Only a self-closing element is closed here; for any other element the caller must
            // write the end tag after its children.
            if (node.IsEmptyElement) { writer.WriteEndElement(); }

        }

    }
}
