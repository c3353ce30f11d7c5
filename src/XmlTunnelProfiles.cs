/*
 * Holds the TunnelProfiles part of an alignment as a tunnel design model. Read passes the
 * element's subtree to the model's LandXML import, and Write hands the writer to its export. For
 * display, GenerateCrossSections turns each profile of a layer into a straight line across the
 * owning alignment at the profile's chainage, spanning the profile's bounding box. Draw does this
 * for every layer and relies on the parent being an XmlAlignment.
 */
using System;
using System.Xml;
using System.Drawing;
using ZENLARIX;
using ZENLARIX.Geometry;
using ZENLARIX.Forms;

namespace ZENLARIX.LandXml
{
    /// <summary>
    ///  <TunnelProfiles>
    ///       <TunnelLayer name="lay1" offStart="0">
    ///         <TunnelRing index="1">
    ///           <ProfileLink staStart="0" label="p1" />
    ///         </TunnelRing>
    ///       </TunnelLayer>
    ///   </TunnelProfiles>
    /// </summary>
    public class XmlTunnelProfiles : XmlGeometry
    {
        #region Attribute
        public const string TunnelProfilesTag = "TunnelProfiles";

        private TunnelEditor.DesignModel _tunnelModel;

        #endregion

        #region Property
        public override string Tag
        {
            get { return TunnelProfilesTag; }
        }

        public TunnelEditor.DesignModel TunnelModel
        {
            get { return _tunnelModel; }
            set { _tunnelModel = value; }
        }
        #endregion



        #region Constructor
        public XmlTunnelProfiles()
        {
            _tunnelModel = new TunnelEditor.DesignModel();
        }

        public XmlTunnelProfiles(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        public XmlTunnelProfiles(XmlTunnelProfiles other)
            : base(other)
        {
            // The model is copied through its own Clone.
            _tunnelModel = (TunnelEditor.DesignModel)other.TunnelModel.Clone();
        }
        #endregion

        #region Method
        public override object Clone()
        {
            return new XmlTunnelProfiles(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            // The unit is set to metres before import, so imported values are taken as metres.
            _tunnelModel.LinearUnit = Units.LinearUnit.Meter;
            // ReadSubtree limits the import to this element and its content.
            _tunnelModel.ImportFromLandxml(oNode.ReadSubtree());
        }

        public override void Write(XmlTextWriter writer, WriteMethod method)
        {
            // An empty model writes nothing, not even an empty TunnelProfiles element.
            if (!_tunnelModel.IsEmpty)
            {
                _tunnelModel.ExportToLandXml(writer);
            }
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            foreach (TunnelEditor.Layer layer in _tunnelModel.Layers)
            {
                // The cast throws if the parent is not an XmlAlignment.
                foreach (XmlGeometry geometry in GenerateCrossSections(layer.Name, (XmlAlignment)m_Parent))
                {
                    geometry.Draw(g, properties);
                }
            }
        }

        /// <summary>
        /// A set of profiles has no single geometry; GenerateCrossSections gives their lines.
        /// </summary>
        public override IGeometry GetGeometry()
        {
            throw new NotSupportedException();
        }

        public XmlGeometryCollection GenerateCrossSections(string layerName, XmlAlignment alignment)
        {
            XmlGeometryCollection collection = new XmlGeometryCollection();
            Polyline alignmentGeometry = (Polyline)alignment.GetGeometry();
            TunnelEditor.Layer layer = _tunnelModel.FindLayer(layerName);

            foreach (TunnelEditor.Profile profile in layer.ProfileCollection)
            {
                // Chainages are absolute while the polyline is measured from StaStart. A profile
                // whose distance gives a NaN direction produces no line.
                double angle = alignmentGeometry.CalcDirectionAtDist(profile.Chainage - alignment.StaStart);
                if (!double.IsNaN(angle))
                {
                    Point3D pointToShow = alignmentGeometry.ComputePointAlong(profile.Chainage - alignment.StaStart);
                    TunnelEditor.TheoreticalProfile profTemp = profile.GetTheoreticalProfile();
                    System.Drawing.RectangleF rectBoundingBoxTemp = profTemp.BoundingBox();

                    XmlLine line = new XmlLine();
                    line.StaStart = profile.Chainage;
                    // Example: a bounding box from Left -4.5 to Right 5 gives a line from 4.5 on
                    // one side of the centreline point to 5 on the other.
                    line.Geometry.PointStart = pointToShow.ComputePoint(angle - Math.PI / 2.0, Math.Abs(rectBoundingBoxTemp.Left));
                    line.Geometry.PointEnd = pointToShow.ComputePoint(angle + Math.PI / 2.0, Math.Abs(rectBoundingBoxTemp.Right));
                    collection.Add(line);
                }
            }

            return collection;
        }
        #endregion
    }
}
