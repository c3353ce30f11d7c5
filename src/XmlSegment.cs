/*
 * Base for geometry segments that carry a start station. The station stays NaN until a staStart
 * attribute is read, and that NaN decides whether the station is written as an attribute and
 * whether Draw labels it.
 */
using System.Xml;
using System.Drawing;

namespace ZENLARIX.LandXml
{
    public abstract class XmlSegment: XmlGeometry
    {
        public const string StartTag = "Start";
        public const string EndTag = "End";
        public const string CenterTag = "Center";
        public const string PiTag = "PI";

        public const string StaStartAttr = "staStart";
        public const string RotAttr = "rot";
        public const string CwValue = "cw";
        public const string CCwValue = "ccw";
        public const string LengthAttr = "length";
        public const string RadiusAttr = "radius";
        public const string RadiusStartAttr = "radiusStart";
        public const string RadiusEndAttr = "radiusEnd";
        public const string InfValue = "INF";

        protected double m_StaStart;
        public double StaStart
        {
            get { return m_StaStart; }
            set { m_StaStart = value; }
        }

        protected XmlSegment()
            : base()
        {
            // NaN marks an absent station, because 0 would be a real one.
            m_StaStart = double.NaN;
        }

        protected XmlSegment(XmlSegment other)
            : base(other)
        {
            m_StaStart = other.StaStart;
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);

            if (oNode.HasAttributes == false)
                return;

            string value = null;
            value = oNode.GetAttribute(StaStartAttr);
            if (value != null)
                m_StaStart = XmlConvert.ToDouble(value);
        }

        /// <summary>
        /// Writes the name and, when one is set, the station as attributes, the station with six
        /// decimals (12.5 becomes "12.500000"). It does not call the base header and expects the
        /// element to be open already, as XmlProfile.WriteHeader arranges.
        /// </summary>
        public override void WriteHeader(System.Xml.XmlTextWriter writer, XmlElement.WriteMethod method)
        {
            if (m_Name != null)
            {
                writer.WriteStartAttribute(NameAttr, null);
                writer.WriteString(m_Name);
                writer.WriteEndAttribute();
            }

            if (double.IsNaN(m_StaStart) == false)
            {
                writer.WriteStartAttribute(StaStartAttr, null);
                writer.WriteString(XmlElement.ToString(m_StaStart));
                writer.WriteEndAttribute();
            }
        }

        public override void Draw(Graphics g, XmlDrawProperties prop)
        {
            if (double.IsNaN(m_StaStart))
                return;

            if ((prop.Segments.Visibility & DrawPropertySegment.VisibilityFlags.Sta) == DrawPropertySegment.VisibilityFlags.Sta)
            {
                Geometry.ISegment geom = GetGeometry() as Geometry.ISegment;
                if (geom != null)
                {
                    int x = (int)prop.TransformX(geom.PointStart.X);
                    int y = (int)prop.TransformY(geom.PointStart.Y);

                    // The label uses three decimals and the current culture's separator at the
                    // segment's start point, shifted 5 pixels right and down, so 12.5 shows as
                    // 12.500.
                    g.DrawString(m_StaStart.ToString("0.000"), prop.Font, Brushes.Black, x + 5, y + 5);
                }
            }
        }
    }
}
