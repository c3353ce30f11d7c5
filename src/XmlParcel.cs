/*
 * Represents a parcel read from LandXML: its boundary as a collection of CoordGeom elements, plus
 * its attached features. Reading collects both, then takes the bound rectangle from the boundary,
 * derives a display colour from the features and pushes that colour down to each CoordGeom and its
 * segments. Drawing delegates to the boundary pieces and may add the name, and GetGeometry joins
 * the pieces into one cached polyline.
 */
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public sealed class XmlParcel : XmlGeometry, IFeatureCollection
    {
        public const string ParcelTag = "Parcel";

        private XmlGeometryCollection m_CoordGeomCollection;
        public override string Tag
        {
            get { return XmlParcel.ParcelTag; }
        }

        public XmlGeometryCollection CoordGeomCollection
        {
            get { return m_CoordGeomCollection; }
        }

        private List<XmlFeature> _FeatureCollection = new List<XmlFeature>();
        public IList<XmlFeature> FeatureCollection
        {
            get { return _FeatureCollection; }
        }

        public XmlParcel()
            : base()
        {
            m_CoordGeomCollection = new XmlGeometryCollection();
            // Starts from the empty collection's rectangle; Read replaces it once the boundary is
            // loaded.
            m_BoundRect = m_CoordGeomCollection.BoundRect;
        }

        public XmlParcel(XmlReader oNode):
            this()
        {
            Read(oNode);
        }

        public XmlParcel(XmlParcel other)
            : base(other)
        {
            if (other.CoordGeomCollection != null)
                m_CoordGeomCollection = (XmlGeometryCollection)other.CoordGeomCollection.Clone();
            
            // Each feature is rebuilt through the XmlFeature constructor that takes the new
            // parcel, rather than being shared with the source.
            foreach (XmlFeature feature in other.FeatureCollection)
                _FeatureCollection.Add(new XmlFeature(feature, this));
        }

        public override object Clone()
        {
            return new XmlParcel(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);

            if (oNode.IsEmptyElement)
                return;

            // The loop starts on the Parcel start element itself and ends at the next node named
            // Parcel or at the end of input; nodes other than CoordGeom and Feature are passed
            // over.
            do
            {
                switch (oNode.Name)
                {
                    case "CoordGeom":
                        XmlCoordGeom coordGeom = new XmlCoordGeom(oNode);
                        m_CoordGeomCollection.Add(coordGeom);
                        coordGeom.Parent = this;
                        break;
                    case "Feature":
                        XmlFeature featureGeom = new XmlFeature(oNode);
                        featureGeom.Parent = this;
                        _FeatureCollection.Add(featureGeom);
                        break;
                    default:
                        break;
                }
            } while (oNode.Read() && oNode.Name != XmlParcel.ParcelTag);

            m_BoundRect = m_CoordGeomCollection.BoundRect;

            ReadDisplayAttributes(_FeatureCollection);

            // Only runs when a colour was found; otherwise the children keep the colours they read
            // themselves. For example, color "0x10" gives GetLGOPen(16) on the parcel and on every
            // CoordGeom and segment below it.
            if (LGOColor != -1)
            {
                foreach (XmlCoordGeom child in m_CoordGeomCollection)
                {
                    child.LGOColor = LGOColor;
                    foreach (XmlSegment segment in child.GeometryCollection)
                    {
                        segment.LGOColor = LGOColor;
                    }
                }
            }
        }

        public override void Draw(Graphics g, XmlDrawProperties prop)
        {
            foreach (XmlGeometry xmlChild in m_CoordGeomCollection)
            {
                xmlChild.Draw(g, prop);
            }

            // The Name flag alone decides this; the None test is already implied by the Name flag
            // check. A parcel with no CoordGeom has no place for its name.
            if (prop.XmlParcel.Visibility != DrawPropertySegment.VisibilityFlags.None
                && (prop.XmlParcel.Visibility & DrawPropertySegment.VisibilityFlags.Name) == DrawPropertySegment.VisibilityFlags.Name
                && m_CoordGeomCollection.Count > 0)
            {
                // The name is anchored at the first CoordGeom's top-left.
                XmlCoordGeom coordGeom = (XmlCoordGeom)m_CoordGeomCollection[0];

                // Model coordinates go through the transform in the drawing properties and are
                // truncated to whole pixels; the text is placed 5 pixels right of and 5 pixels
                // below that point.
                int x = (int)prop.TransformX(coordGeom.GeometryCollection.BoundRect.Left);
                int y = (int)prop.TransformY(coordGeom.GeometryCollection.BoundRect.Top);

                g.DrawString(Name, prop.Font, Brushes.Black, x + 5, y + 5);
            }
        }

        public override IGeometry GetGeometry()
        {
            // Built on the first call from the geometry of each CoordGeom, in collection order,
            // then cached in m_Geometry; later calls return the same object, and from then on
            // BoundRect reports its rectangle.
            if (m_Geometry == null)
            {
                Polyline polyline = new Polyline();
                foreach (XmlCoordGeom child in m_CoordGeomCollection)
                {
                    polyline.Add((ISegment)child.GetGeometry());
                }

                m_Geometry = polyline;
            }

            return m_Geometry;
        }

    }
}
