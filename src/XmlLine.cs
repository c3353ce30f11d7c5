/*
 * A line segment element that wraps a Line geometry. Read fills its start and end points from
 * Start and End child elements. WriteHeader and WriteContent emit the element and those points,
 * and Draw renders it through the drawing properties' coordinate transforms.
 */
using System.Drawing;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Класс линейного сегмента
    /// </summary>
    public sealed class XmlLine : XmlSegment
    {
        /// <summary>
        /// Строка, отражающая тэг сегмента плинии
        /// </summary>
        public const string LineTag = "Line";

        public override string Tag
        {
            get
            {
                return LineTag;
            }
        }

        public Line Geometry
        {
            get
            {
                return (Line)m_Geometry;
            }
            set
            {
                // Assigning a new line also refreshes the cached bounding rectangle. Changing the
                // points of the current line through PointStart or PointEnd does not.
                m_Geometry = value;
                m_BoundRect = m_Geometry.BoundRect;
            }
        }


        public XmlLine()
        {
            m_Geometry = new Line();
        }

        public XmlLine(XmlReader oNode) : this()
        {
            this.Read(oNode);
        }

        public XmlLine(XmlLine other) : base(other)
        {
            if (other.Geometry != null)
                m_Geometry = (Line)other.Geometry.Clone();
        }

        public override object Clone()
        {
            return new XmlLine(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            if (oNode.IsEmptyElement) return;
            // Loops until a node named Line, which is this element's closing tag. Start and End
            // children become the points, and everything else is skipped.
            while (oNode.Read() && oNode.Name != LineTag)
            {
                switch (oNode.Name)
                {
                    case StartTag:
                        Geometry.PointStart = XmlUtils.GetPoint(oNode);
                        break;
                    case EndTag:
                        Geometry.PointEnd = XmlUtils.GetPoint(oNode);
                        break;
                    default:
                        break;
                }
            }
        }

        public override void WriteHeader(System.Xml.XmlTextWriter writer, LandXml.XmlElement.WriteMethod method)
        {
            // The element must be opened before base.WriteHeader runs, so that whatever it writes
            // lands inside this Line element.
            writer.WriteStartElement(LineTag);
            base.WriteHeader(writer, method);
        }

        protected override void WriteContent(XmlTextWriter writer, LandXml.XmlElement.WriteMethod method)
        {
            XmlUtils.WritePoint(writer, StartTag, Geometry.PointStart);
            XmlUtils.WritePoint(writer, EndTag, Geometry.PointEnd);
        }

        public override void Draw(Graphics g, XmlDrawProperties prop)
        {
            // Transformed coordinates are cast to int, which truncates toward zero, so a
            // transformed 12.7 becomes 12.
            int x1 = (int)prop.TransformX(Geometry.PointStart.X);
            int y1 = (int)prop.TransformY(Geometry.PointStart.Y);
            Pen p = prop.GetPen(LGOColor);
            g.DrawLine(p, x1, y1, (int)prop.TransformX(Geometry.PointEnd.X), (int)prop.TransformY(Geometry.PointEnd.Y));
            // Base drawing is done after the line itself.
            base.Draw(g, prop);
        }


        public override ZENLARIX.Geometry.IGeometry GetGeometry()
        {
            return Geometry;
        }
    }
}
