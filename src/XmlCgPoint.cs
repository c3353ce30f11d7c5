/*
 * Models a LandXML CgPoint element, which is a 3D point with optional code and description
 * attributes. Reading runs the base reader first, then takes the code and desc attributes and
 * parses the point from the node. Writing emits the base header attributes, then the two optional
 * attributes, then the point text as element content. Draw renders the point as an icon or a cross
 * on a GDI+ surface, with optional labels around it. The copy constructor backs Clone by giving
 * the copy its own point.
 */
using System.Xml;

using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public sealed class XmlCgPoint : ZENLARIX.LandXml.XmlGeometry
    {
        public const string CgPointTag = "CgPoint";
        public const string CodeAttr = "code";
        public const string DescAttr = "desc"; 
        public const string PntRefAttr = "pntRef";

        string m_Desc;
        string m_Code;

        public override string Tag { get { return XmlCgPoint.CgPointTag; } }

        public string Desc
        {
            get { return m_Desc; }
            set { m_Desc = value; }
        }
        public string Code
        {
            get {  return m_Code; }
            set { m_Code = value; }
        }

        public Point3D Geometry
        {
            get { return (Point3D)m_Geometry; }
            set { m_Geometry = value; }
        }

        /// <summary>
        /// Starts with an empty point, so Geometry is not null before a Read assigns one.
        /// </summary>
        public XmlCgPoint()
        {
            m_Geometry = new Point3D();
        }
        /// <summary>
        /// Chains to the default constructor first, so a geometry exists even if reading stops
        /// partway.
        /// </summary>
        public XmlCgPoint(XmlReader oNode)
            : this()
        {
            this.Read(oNode);
        }
        public XmlCgPoint(XmlCgPoint other)
            : base(other)
        {
            // String.Clone returns the same instance, which is harmless because strings are
            // immutable. The point, by contrast, is cloned, so the copy and the source do not
            // share coordinates.
            if (other.Code != null) m_Code = (string)other.Code.Clone();
            if (other.Desc != null) m_Desc = (string)other.Desc.Clone();
            if (other.Geometry != null) m_Geometry = (Point3D)other.Geometry.Clone();
        }

        public override object Clone()
        {
            return new XmlCgPoint(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            // Attributes are read only when the node has any, so a node without attributes leaves
            // the existing code and description unchanged.
            if (oNode.HasAttributes)
            {
                m_Code = oNode.GetAttribute(XmlCgPoint.CodeAttr);
                m_Desc = oNode.GetAttribute(XmlCgPoint.DescAttr);
            }
            // The parsed point replaces the geometry whether or not any attributes were found.
            m_Geometry = XmlUtils.GetPoint(oNode);

        }

        public override void Write(XmlTextWriter writer, WriteMethod method)
        {
            // A disabled point produces no output at all, not even an empty element.
            if (!this.IsEnable) { return; }
            base.Write(writer, method);
        }

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
            // Null values are left out rather than written as empty attributes, so an attribute
            // absent on read stays absent on write.
            if (m_Code != null) writer.WriteAttributeString(CodeAttr, m_Code);
            if (m_Desc != null) writer.WriteAttributeString(DescAttr, m_Desc);
        }

        protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
            writer.WriteString(XmlUtils.PointToString(this.Geometry));
        }

        public override void Draw(System.Drawing.Graphics g, XmlDrawProperties prop)
        {
            // World coordinates are mapped to device pixels and truncated by the int cast; for
            // example, a transformed 103.8 becomes 103.
            int X = (int)prop.TransformX(this.Geometry.X);
            int Y = (int)prop.TransformY(this.Geometry.Y);

            if ((prop.XmlCgPoint.Symbol) != MakeIcons.Icons.None)
            {
                MakeIcons.DrawIcon(prop.XmlCgPoint.Symbol, g, X, Y, prop.Pen, null);
            }
            else
            {
                MakeIcons.DrawCross(g, X, Y, prop.Pen);
            }

            // Labels sit in the four corners around the point, offset by 5 pixels: name below
            // right, height above right, code above left and description below left. Screen Y
            // grows downward, so subtracting the font height h1 lifts a label fully above the
            // point.
            if (prop.XmlCgPoint.Visibility != DrawPropertyPoint.VisibilityFlags.None)
            {
                System.Drawing.StringFormat strF = new System.Drawing.StringFormat();
                strF.Alignment = System.Drawing.StringAlignment.Near;
                float h1 = prop.Font.GetHeight();
                if ((prop.XmlCgPoint.Visibility & DrawPropertyPoint.VisibilityFlags.Name) == DrawPropertyPoint.VisibilityFlags.Name)
                {
                    g.DrawString(this.m_OfficialId, prop.Font, System.Drawing.Brushes.Black, X + 5, Y + 5, strF);
                }
                if (((prop.XmlCgPoint.Visibility & DrawPropertyPoint.VisibilityFlags.Height) == DrawPropertyPoint.VisibilityFlags.Height) )
                {
                    // Height is shown with two decimals, so Z = 12.3456 prints as 12.35.
                    g.DrawString(string.Format("{0:#0.00}", this.Geometry.Z), prop.Font, System.Drawing.Brushes.Black, X + 5, Y - 5 - h1, strF);
                }

                // Far alignment right-aligns each label against X - 5, so the left-side labels end
                // just before the point.
                strF.Alignment = System.Drawing.StringAlignment.Far;
                if ((prop.XmlCgPoint.Visibility & DrawPropertyPoint.VisibilityFlags.Code) == DrawPropertyPoint.VisibilityFlags.Code)
                {
                    g.DrawString(this.Code, prop.Font, System.Drawing.Brushes.Black, X - 5, Y - 5 - h1, strF);
                }
                if ((prop.XmlCgPoint.Visibility & DrawPropertyPoint.VisibilityFlags.Desc) == DrawPropertyPoint.VisibilityFlags.Desc)
                {
                    g.DrawString(this.Desc, prop.Font, System.Drawing.Brushes.Black, X - 5, Y + 5, strF);
                }
                strF.Dispose();
            }
        }

        public override ZENLARIX.Geometry.IGeometry GetGeometry()
        {
            return this.Geometry;
        }
    }
}
