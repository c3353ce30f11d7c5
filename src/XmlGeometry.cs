/*
 * Base for drawable LandXML geometry elements. It reads the name and official id attributes, and
 * an empty id falls back to the name. It can derive a display colour from a feature collection
 * into LGOColor, where -1 means no colour was set. Subclasses supply drawing and an IGeometry, and
 * BoundRect prefers that geometry's rectangle once it exists. Equality and hashing rest on the
 * name and official id alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public abstract class XmlGeometry : XmlElement
    {
        public const string NameAttr = "name";
        public const string OfficialIdAttr = "oID";

        public const string DisplayAttributesFeature = "DisplayAttributes";
        public const string LayerProperty = "Layer";
        public const string LineColorProperty = "LineColor";

        public const string PointCodeFeature = "pointCode";
        public const string LineCodeFeature = "lineCode";
        public const string AreaCodeFeature = "areaCode";
        public const string CodeGroupProperty = "codeGroup";
        public const string ColorProperty = "color";

        protected string m_Name;
        protected string m_OfficialId;
        protected int m_LGOColor;

        protected RectangleD m_BoundRect;
        protected bool m_IsVisible;
        protected bool m_IsEnable;
        protected IGeometry m_Geometry;
        /// <summary>
        /// Static, so one list is shared by every geometry object, and CgPointCollection swaps it
        /// as a whole.
        /// </summary>
        protected static List<XmlCgPoint> m_PointCollection = new List<XmlCgPoint>(50);

        public string Name
        {
            get { return m_Name; }
            // Setting the name also fills an empty official id with it, but an id that is already
            // set is left alone, so a later rename does not change the id.
            set 
            {
                m_Name = value;
                if (string.IsNullOrEmpty(m_OfficialId))
                    m_OfficialId = m_Name;
            }
        }

        public string OfficialId
        {
            get { return m_OfficialId; }
            set { m_OfficialId = value; }
        }

        public int LGOColor
        {
            get { return m_LGOColor; }
            set { m_LGOColor = value; }
        }

        public RectangleD BoundRect
        {
            get 
            {
                // The geometry's rectangle is returned once GetGeometry has built one that is not
                // empty; before that the rectangle stored by the subclass is returned, which is
                // Empty by default.
                if (m_Geometry != null && m_Geometry.BoundRect.IsEmpty == false)
                    return m_Geometry.BoundRect;

                return m_BoundRect; 
            }
        }

        public bool IsVisible
        {
            get { return m_IsVisible; }
            set { m_IsVisible = value; }
        }

        public bool IsEnable
        {
            get { return m_IsEnable; }
            set { m_IsEnable = value; }
        }

        public static List<XmlCgPoint> CgPointCollection
        {
            get { return m_PointCollection; }
            set { m_PointCollection = value; }
        }

        protected XmlGeometry()
        {
            m_IsEnable = true;
            m_IsVisible = true;
            m_BoundRect = RectangleD.Empty;
            // -1 marks that no display colour has been read; XmlParcel tests for it before passing
            // a colour down.
            m_LGOColor = -1;
        }

        protected XmlGeometry(XmlGeometry other)
            : base(other)
        {
            if (other.Name != null)
                m_Name = (string)other.Name.Clone();

            if (other.OfficialId != null)
                m_OfficialId = (string)other.OfficialId.Clone();

            m_IsVisible = other.IsVisible;
            m_IsEnable = other.IsEnable;
            m_LGOColor = other.LGOColor;
            // Read through the property, so the copy gets the geometry's rectangle if the source
            // had already built one; m_Geometry itself is not assigned and stays null in the copy.
            m_BoundRect = other.BoundRect;
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            // An element without attributes keeps its previous name and id; otherwise both are
            // replaced, and an absent attribute yields null.
            if (oNode.HasAttributes == false)
                return;

            m_OfficialId = oNode.GetAttribute(OfficialIdAttr);
            m_Name = oNode.GetAttribute(NameAttr);

            // A missing or empty oID takes the name, so name="P12" on its own gives OfficialId
            // "P12".
            if (string.IsNullOrEmpty(m_OfficialId))
                m_OfficialId = m_Name;
        }

        protected void ReadDisplayAttributes(IList<XmlFeature> featureCollection)
        {
            if (featureCollection == null)
                return;

            if (featureCollection.Count == 0)
                return;

            int? value = null;

            XmlFeature feature = null;
            XmlProperty property = null;

            // Lookup order is the LineColor of a DisplayAttributes feature; only when that feature
            // is absent, the color of a lineCode feature, or else of an areaCode feature.
            feature = XmlUtils.SearchFeature(featureCollection, XmlGeometry.DisplayAttributesFeature);

            if (feature != null)
            {
                property = XmlUtils.SearchProperty(feature.XmlPropertyCollection, XmlGeometry.LineColorProperty);
            }
            else
            {
                feature = XmlUtils.SearchFeature(featureCollection, XmlGeometry.LineCodeFeature);
                if (feature == null)
                    feature = XmlUtils.SearchFeature(featureCollection, XmlGeometry.AreaCodeFeature);

                if (feature != null)
                    property = XmlUtils.SearchProperty(feature.XmlPropertyCollection, XmlGeometry.ColorProperty);
            }

            if (property != null)
            {
                // Text longer than two characters that starts with 0x or 0X is parsed as hex, so
                // "0xFF" gives 255; anything else, including a bare "0x", goes to the decimal
                // branch.
                if (property.Value.Length > 2
                    && property.Value.Substring(0, 2).ToLower() == "0x")
                {
                    int temp = 0;
                    if (int.TryParse(property.Value.Substring(2),
                        System.Globalization.NumberStyles.HexNumber,
                        null, out temp))
                        value = temp;
                }
                else
                {
                    // Bad decimal text is skipped as well.
                    int temp = 0;
                    if (int.TryParse(property.Value, out temp))
                        value = temp;
                }

                // The parsed number is mapped through GetLGOPen; when parsing fails, LGOColor
                // keeps its earlier value.
                if (value != null)
                    m_LGOColor = XmlDrawProperties.GetLGOPen((int)value);
            }
        }

        /// <summary>
        /// Opens the element and writes its name, when it has one.
        /// </summary>
        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
            if (m_Name != null) writer.WriteAttributeString(NameAttr, m_Name);
        }

        public abstract void Draw(Graphics g, XmlDrawProperties properties);
        public abstract IGeometry GetGeometry();

        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a parcel never equals a profile even when both
            // share a name and id.
            if (obj == null || GetType() != obj.GetType())
                return false;

            XmlGeometry other = (XmlGeometry)obj;
            return string.Equals(m_Name, other.Name, StringComparison.Ordinal)
                && string.Equals(m_OfficialId, other.OfficialId, StringComparison.Ordinal);
        }

        /// <summary>
        /// Hashes on the official id alone, which is consistent with Equals because equal objects
        /// share that id; all objects without one hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_OfficialId == null)
                return 0;

            return m_OfficialId.GetHashCode();
        }
    }
}
