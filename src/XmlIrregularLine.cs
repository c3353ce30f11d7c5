/*
 * Reads, writes and draws a LandXML IrregularLine as a multipoint line. Read fills the point list
 * from PntList2D and PntList3D text, then merges the separate Start and End points into it.
 * Writing emits start, end and the point list, and drawing joins the transformed points with
 * straight lines before the base drawing runs.
 */
using System;
using System.Drawing;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// <code>
    /// <IrregularLine name="Slots" branchId="" lyrName="Slots" 
    /// closed="true" LGOcolor="210" LGOweight="1"
    /// LGOtype="19">
    /// </code>
    /// </summary>
    public sealed class XmlIrregularLine : XmlSegment
    {
        public const string IrregularLineTag = "IrregularLine";

        public const string PntList2DTag = "PntList2D";
        public const string PntList3DTag = "PntList3D";

        public override string Tag
        {
            get { return IrregularLineTag; }
        }

        public MultipointLine Geometry
        {
            get { return (MultipointLine) m_Geometry; }
            set { m_Geometry = value; }
        }

        public XmlIrregularLine()
        {
            m_Geometry = new MultipointLine();
        }

        public XmlIrregularLine(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        public XmlIrregularLine(XmlIrregularLine other)
            : base(other)
        {
            // Clones the source geometry when it has one; otherwise m_Geometry is whatever the
            // base copy constructor set.
            if (other.Geometry != null)
            {
                m_Geometry = (MultipointLine) other.Geometry.Clone();
            }
        }

        public override object Clone()
        {
            return new XmlIrregularLine(this);
        }

        public override void Read(XmlReader oNode)
        {
            // Extra points (also in point list)
            Point3D ptStart = null;
            // Start and End are held until every list is read, since they must be compared with
            // the finished list's first and last points.
            Point3D ptEnd = null;

            // Read Attributes
            base.Read(oNode);

            // Read Elements
            if (oNode.IsEmptyElement) return;
            // Runs from the start tag until the reader ends or reaches a node named IrregularLine,
            // its end tag; nodes with other names are skipped.
            do
            {
                switch (oNode.Name)
                {
                    case StartTag:
                        ptStart = XmlUtils.GetPoint(oNode);
                        break;
                    case EndTag:
                        ptEnd = XmlUtils.GetPoint(oNode);
                        break;
                    case PntList2DTag:
                        // Advances to the text node holding the coordinate list; a list element
                        // with no text, self-closing or empty, holds no points.
                        while (oNode.NodeType != XmlNodeType.Text && !oNode.IsEmptyElement && oNode.NodeType != XmlNodeType.EndElement)
                        {
                            oNode.Read();
                        }
                        // No text node was found, so this list adds nothing and the outer loop's
                        // Read moves on.
                        if (oNode.NodeType != XmlNodeType.Text) break;
                        XmlUtils.GetPointCollection(Geometry.List, oNode.Value, false);
                        // Steps off the text node so the outer loop's Read continues after this
                        // list.
                        oNode.Read();
                        break;
                    case PntList3DTag:
                        while (oNode.NodeType != XmlNodeType.Text && !oNode.IsEmptyElement && oNode.NodeType != XmlNodeType.EndElement)
                        {
                            oNode.Read();
                        }
                        if (oNode.NodeType != XmlNodeType.Text) break;
                        XmlUtils.GetPointCollection(Geometry.List, oNode.Value, true);
                        oNode.Read();
                        break;
                }
            } while (oNode.Read() && oNode.Name != IrregularLineTag);

            // Start is prepended and End appended only when they differ from the list's current
            // ends. E.g. list (1,1),(2,2) with Start (0,0) and End (2,2) becomes
            // (0,0),(1,1),(2,2).
            if (Geometry.List.Count > 0)
            {
                if (ptStart != null && !ptStart.Equals(Geometry.List[0]))
                {
                    Geometry.List.Insert(0, ptStart);
                }
                if (ptEnd != null && !ptEnd.Equals(Geometry.List[Geometry.List.Count - 1]))
                {
                    Geometry.List.Add(ptEnd);
                }
            }
            else if (ptStart != null && ptEnd != null)
            {
                // With no list points both Start and End are needed; a lone Start or End leaves
                // the line empty.
                Geometry.List.Add(ptStart);
                Geometry.List.Add(ptEnd);
            }
            // Computed after merging, so it includes any added Start or End point.
            m_BoundRect = Geometry.BoundRect;
        }

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            writer.WriteStartElement(IrregularLineTag);
            base.WriteHeader(writer, method);
        }

        protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
            XmlUtils.WritePoint(writer, StartTag, Geometry.PointStart);
            XmlUtils.WritePoint(writer, EndTag, Geometry.PointEnd);
            XmlUtils.WritePointList(writer, Geometry.List);
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            int i = 0;

            // DrawLines needs at least two points; a line with fewer draws no line.
            Point[] points = new Point[Geometry.List.Count];
            foreach (Point3D pt in Geometry.List)
            {
                // Transformed coordinates are cast to int, which truncates toward zero.
                points[i].X = (int) properties.TransformX(pt.X);
                points[i].Y = (int) properties.TransformY(pt.Y);
                i++;
            }
            Pen pen = properties.GetPen(LGOColor);
            if (points.Length > 1)
                g.DrawLines(pen, points);
            // The base drawing runs after the line, so anything it draws lies on top.
            base.Draw(g, properties);
        }

        public override IGeometry GetGeometry()
        {
            return Geometry;
        }

    }
}
