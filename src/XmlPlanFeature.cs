/*
 * Holds a plan feature read from its XML element: CoordGeom children become geometry items and
 * Feature children become features, and each child has this object as its parent. When reading
 * ends, the bounds are taken from the coordinate geometry, display attributes are read from the
 * features, and a set LGOColor is passed down to every CoordGeom and its segments. Drawing and
 * GetGeometry both work through the CoordGeom collection; the polyline is built on the first call
 * to GetGeometry and then reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace ZENLARIX.LandXml
{
    public sealed class XmlPlanFeature : XmlGeometry, IFeatureCollection
    {
       public override string Tag { get { return "PlanFeature"; } }


       public XmlGeometryCollection CoordGeomCollection
       {
           get { return m_CoordGeomCollection; }
       }

       public IList<XmlFeature> FeatureCollection { get { return _FeatureCollection; } }
       private List<XmlFeature> _FeatureCollection = new List<XmlFeature>();


       //
        // Fields
        //

        private XmlGeometryCollection m_CoordGeomCollection ; // type = Variable

        //
        // Constructors
        //
       public XmlPlanFeature() 
        {
            m_CoordGeomCollection = new XmlGeometryCollection();
        }

        public XmlPlanFeature(XmlReader oNode) : this()
        {
            Read(oNode);	// read the CoordGeom child elements
        }
      
        public XmlPlanFeature(XmlPlanFeature other) : base(other)
        {
           if (other.CoordGeomCollection != null)
           {
               m_CoordGeomCollection = (XmlGeometryCollection)other.CoordGeomCollection.Clone();
           }

            foreach (XmlFeature feature in other.FeatureCollection)
            {
                // Each feature is copied with this object as its parent, so the copy's features do
                // not point back to the source.
                _FeatureCollection.Add(new XmlFeature(feature, this));
            }


        }

        //
        // ICloneable Members
        //
        public override object Clone()
        {
            return new XmlPlanFeature(this);
        }

        //
        // Public Methods
        //
        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
           if (oNode.IsEmptyElement) { return; }
            // Reading stops at the closing PlanFeature tag or at the end of input; other elements
            // are passed over.
            while (oNode.Read() && oNode.Name != Tag)   // <CoordGeom> or <Feature> or </PlanFeature>
            {
                switch (oNode.Name)
                {
                    case "CoordGeom": // reads in the CoordGeom element and its children
                        XmlCoordGeom xmlCoord = new XmlCoordGeom(oNode);
                        xmlCoord.Parent = this;
                        m_CoordGeomCollection.Add(xmlCoord);
                        break;
                    case "Feature":
                        XmlFeature xmlFeature = new XmlFeature(oNode);
                        xmlFeature.Parent = this;
                        _FeatureCollection.Add(xmlFeature);
                        break;
                }
            }

            // The bounds and display attributes are set only after the loop, once every child has
            // been read.
            m_BoundRect = m_CoordGeomCollection.BoundRect;
            ReadDisplayAttributes(_FeatureCollection);

            // -1 means no color, in which case the children keep their own colors.
            if (-1 != LGOColor)
            {
                foreach (XmlCoordGeom xmlCoordGeom in m_CoordGeomCollection)
                {
                    xmlCoordGeom.LGOColor = LGOColor;
                    foreach (XmlSegment xmlSegment in xmlCoordGeom.GeometryCollection)
                    {
                        xmlSegment.LGOColor = LGOColor;
                    }
                }
            }
        
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {

            foreach (XmlGeometry geometry in m_CoordGeomCollection)
            {
                geometry.Draw(g, properties);

            }
        }

        public override ZENLARIX.Geometry.IGeometry GetGeometry()
        {
            // The polyline is built only once, so CoordGeoms added after the first call are not
            // part of the result.
            if (null == m_Geometry)
            {
                ZENLARIX.Geometry.Polyline polyline = new ZENLARIX.Geometry.Polyline();
                foreach (XmlCoordGeom xmlCoordGeoms in m_CoordGeomCollection)
                {
                    // Each CoordGeom's geometry is cast to a segment and added in collection
                    // order.
                    polyline.Add((ZENLARIX.Geometry.ISegment)xmlCoordGeoms.GetGeometry());
                }
                m_Geometry = polyline;
            }
            return m_Geometry;
        }

    }
}
