/*
 * Represents one alignment of a LandXML document. Read consumes its element from a forward-only
 * reader, collecting CoordGeom and Profile children, the last non-empty CrossSects, the last
 * TunnelProfiles and all Feature elements, and Write sends them back out through Save or, for
 * export, Export. The enabled state travels through a feature carrying an Enabled property of
 * False: Read turns it into IsEnable, and AddEnableProperty rebuilds it from IsEnable on every
 * write. Drawing, nearest-point search, cross-section computation and tunnel sections all work
 * from the horizontal geometry, which GetGeometry joins into one polyline and caches on first use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using ZENLARIX;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Alignment
    ///     CoordGeom
    ///     CrossSects
    ///         CrSect     
    ///     Profile     
    /// </summary>
    public sealed class XmlAlignment : XmlSegment, IFeatureCollection , IEquatable<XmlAlignment>
    {
        #region Attribute
        public const string AlignmentTag = "Alignment";
        /// <summary>
        /// Feature code and property used to persist a disabled alignment; see AddEnableProperty.
        /// </summary>
        public const string ViewerFeature = "Viewer";
        public const string EnabledProperty = "Enabled";
        public const string ValueFalse = "False";
        
        XmlGeometryCollection m_CoordGeomCollection;
        XmlGeometryCollection m_ProfileCollection;
        XmlCrossSects m_CrossSects;
        XmlTunnelProfiles _tunnelProfiles;

        /// <summary>
        /// Taken from the length attribute on read and written back unchanged; nothing here
        /// recomputes it from the geometry.
        /// </summary>
        private double m_Length;
		#endregion

        #region Property
        public override string Tag
        {
            get { return AlignmentTag; }
        }

        public XmlGeometryCollection CoordGeomCollection
        {
            get { return m_CoordGeomCollection; }
        }

        public XmlGeometryCollection ProfileCollection
        {
            get { return m_ProfileCollection; }
        }
        
        public XmlCrossSects CrossSects
        {
            get { return m_CrossSects; }
        }

        public XmlTunnelProfiles TunnelProfiles
        {
            get { return _tunnelProfiles; }
            set { _tunnelProfiles = value; }
        }

        public double Length
        {
            get { return m_Length; }
        }
        #endregion

        #region Constructor
        public XmlAlignment()
		{
			m_CoordGeomCollection = new XmlGeometryCollection();
            m_ProfileCollection = new XmlGeometryCollection();
            // Bound rectangle of the still-empty collection; Read replaces it once the children
            // are loaded.
            m_BoundRect = m_CoordGeomCollection.BoundRect;
        }
        
        /// <summary>
        /// The reader must be positioned on the Alignment start element.
        /// </summary>
        public XmlAlignment( XmlReader oNode)
			: this()
		{
			Read( oNode);			
		}

        /// <summary>
        /// Features are copied with this alignment as their owner, so the copy's features do not
        /// point back at the source alignment. Cross-section and tunnel data are cloned only when
        /// present; otherwise they stay null.
        /// </summary>
        public XmlAlignment( XmlAlignment other ) : base(other)
		{
			m_Length = other.Length;
			if( other.CoordGeomCollection != null )
				m_CoordGeomCollection = (XmlGeometryCollection)other.CoordGeomCollection.Clone();
			if (other.ProfileCollection != null)
				m_ProfileCollection = (XmlGeometryCollection)other.ProfileCollection.Clone();
            foreach (XmlFeature feature in other.FeatureCollection)
                _featureCollection.Add( new XmlFeature(feature, this) );
			if( other.CrossSects != null )
				m_CrossSects = (XmlCrossSects)other.CrossSects.Clone();
            if (other.TunnelProfiles != null)
                _tunnelProfiles = (XmlTunnelProfiles)other.TunnelProfiles.Clone();
        }
        #endregion

        #region Method
        public override object Clone()
		{
			return new XmlAlignment( this);
		}

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);

            //read alignment attributes
            if (oNode.HasAttributes)
            {
                // XmlConvert parses in invariant culture, so the attribute reads the same under
                // any locale; a malformed value throws.
                string attrValue = oNode.GetAttribute(LengthAttr);
                if (attrValue != null)
                {
                    m_Length = XmlConvert.ToDouble(attrValue);
                }
            }

            // A self-closing Alignment keeps the empty collections from the constructor, and no
            // feature scan or colour propagation runs for it.
            if (oNode.IsEmptyElement)
                return;

            // The loop ends on the next node named Alignment, which is normally this element's end
            // tag.
            while (oNode.Read() && oNode.Name != Tag)
            {
                switch (oNode.Name)
                {
                    case "CoordGeom":
                        XmlCoordGeom coordGeom = new XmlCoordGeom( oNode );
                        // CoordGeom, Profile and CrossSects children without content are dropped,
                        // so every stored one has at least one entry.
                        if (coordGeom.GeometryCollection.Count > 0)
                        {
                            coordGeom.Parent = this;
                            m_CoordGeomCollection.Add(coordGeom);
                        }
                        break;
                    case "Profile":
                        XmlProfile profile = new XmlProfile( oNode );
                        if (profile.ProfAlignCollection.Count > 0)
                        {
                            profile.Parent = this;
                            m_ProfileCollection.Add(profile);
                        }
                        break;
                    case "CrossSects":
                        XmlCrossSects crossSects = new XmlCrossSects( oNode );
                        if (crossSects.ChainageCollection.Count > 0)
                        {
                            // A later non-empty CrossSects replaces an earlier one.
                            m_CrossSects = crossSects;
                            m_CrossSects.Parent = this;
                        }
                        break;
                    case "TunnelProfiles":
                        // TunnelProfiles is kept even without content, and a later one replaces an
                        // earlier one.
                        XmlTunnelProfiles tunnelProf = new XmlTunnelProfiles(oNode);
                        _tunnelProfiles = tunnelProf;
                        tunnelProf.Parent = this;
                        break;
                    case "Feature":
                        XmlFeature feature = new XmlFeature(oNode);
                        feature.Parent = this;
                        _featureCollection.Add( feature );
                        break;
                    default:
                        break;
                }
            }
            // Recomputed after the children are in place; the constructor's value came from an
            // empty collection.
            m_BoundRect = m_CoordGeomCollection.BoundRect;

            //read drawing attributes as featureCollection
            ReadDisplayAttributes(_featureCollection);

            // look for viewer feature
            foreach (XmlFeature feature in _featureCollection)
            {
                // Any feature whose Enabled property is exactly the string False disables the
                // alignment, whatever the feature's code. Nothing in this read sets IsEnable back
                // to true.
                XmlProperty prop = XmlUtils.SearchProperty(feature.XmlPropertyCollection, EnabledProperty);
                if (prop != null && prop.Value == ValueFalse)
                {
                    IsEnable = false;
                }
            }

            // set the apply color to all children
            if (LGOColor != -1)
            {
                // When the alignment's colour is not -1, it is pushed onto every CoordGeom and
                // each of its segments.
                foreach (XmlCoordGeom geom in m_CoordGeomCollection)
                {
                    geom.LGOColor = this.LGOColor;

                    foreach (XmlSegment child in geom.GeometryCollection)
                    {
                        child.LGOColor = this.LGOColor;
                    }
                }
            }
        }

        public override void Write(XmlTextWriter writer, WriteMethod method)
        {
            switch (method)
            {
                case WriteMethod.ExportXml:
                    Export(writer, method);
                    break;
                default:
                    Save(writer, method);
                    break;
            }
        }

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            WriteAlignmentTag(writer);
        }

        public override void Draw(Graphics g, XmlDrawProperties prop)
        {
            if (!IsVisible)
                return;
            // Only the Sta flag of the alignment settings is passed on to the segments; all other
            // segment flags are cleared.
            if ((prop.XmlAlignment.Visibility & DrawPropertySegment.VisibilityFlags.Sta) == DrawPropertySegment.VisibilityFlags.Sta)
                prop.Segments.Visibility = DrawPropertySegment.VisibilityFlags.Sta;
            else
                prop.Segments.Visibility = DrawPropertySegment.VisibilityFlags.None;
                        
            if (IsEnable)
            {
                // The shared pen's colour is swapped for this alignment's colour and restored
                // after drawing, so later drawers see the original colour.
                Color oldSegmentColor = prop.Pen.Color;
                Pen applyPen = prop.GetPen(LGOColor);

                prop.Pen.Color = applyPen.Color;

                foreach (XmlCoordGeom geom in m_CoordGeomCollection)
                {
                    geom.Draw(g, prop);
                }
                prop.Pen.Color = oldSegmentColor;
            }
            else
            {
                Color oldSegmentColor = prop.Pen.Color;

                // Disabled alignments are drawn in dark gray, still using the shared pen.
                prop.Pen.Color = Color.DarkGray;
                foreach (XmlCoordGeom geom in m_CoordGeomCollection)
                {
                    geom.Draw(g, prop);
                }
                prop.Pen.Color = oldSegmentColor;
            }

            // An alignment without CoordGeom has no place for its name and start points.
            if (prop.XmlAlignment.Visibility != DrawPropertySegment.VisibilityFlags.None && m_CoordGeomCollection.Count > 0)
            {
                //Draw name and start points
                XmlCoordGeom geom = (XmlCoordGeom)m_CoordGeomCollection[0];
                // The first CoordGeom's geometry must be a Polyline, since the cast throws
                // otherwise.
                Polyline polyline = (Polyline)geom.GetGeometry();
                //Draw name
                if ((prop.XmlAlignment.Visibility & DrawPropertySegment.VisibilityFlags.Name) ==
                    DrawPropertySegment.VisibilityFlags.Name && polyline.PointStart != null)
                {
                    int x = (int)prop.TransformX(polyline.PointStart.X);
                    int y = (int)prop.TransformY(polyline.PointStart.Y);
                    StringFormat sf = new StringFormat();
                    // With Far alignment the text ends at x + 5, so in left-to-right layout the
                    // name sits to the left of that anchor.
                    sf.Alignment = StringAlignment.Far;
                    g.DrawString(Name, prop.Font, Brushes.Black, x + 5, y + 5, sf);
                    sf.Dispose();
                }
                //Draw the start point of each segment
                if ((prop.XmlAlignment.Visibility & DrawPropertySegment.VisibilityFlags.StartSymbol) ==
                    DrawPropertySegment.VisibilityFlags.StartSymbol)
                {
					foreach (XmlCoordGeom xmlGeom in m_CoordGeomCollection)
                    {
                        polyline = xmlGeom.GetGeometry() as Polyline;
						foreach(ISegment segment in polyline)
						{
							int x = (int)prop.TransformX(segment.PointStart.X);
							int y = (int)prop.TransformY(segment.PointStart.Y);
							// No fill brush is passed. DrawIcon draws only the Cross and Triangle
							// symbols and nothing for the other values.
							MakeIcons.DrawIcon(prop.XmlAlignment.SymbolStart, g, x, y, prop.Pen, null);
						}
                    }
                }
            }
            
        }

        /// <summary>
        /// Geometry reflects in u live only if the alignment is try to save
        /// so that it will not refresh when u make a change
        /// </summary>
		public override IGeometry GetGeometry()
		{
			// Built once from the CoordGeom children in order and cached; later changes to the
			// children are not picked up while m_Geometry is set.
			if( m_Geometry == null )
			{
				Polyline line = new Polyline();
				foreach( XmlCoordGeom xmlGeom in m_CoordGeomCollection)
				{
                    line.Add(xmlGeom.GetGeometry() as ISegment);
				}
				m_Geometry = line;
			}
			return m_Geometry;
		}

        /// <summary>
        /// Write to Landxml that is used in export xml
        /// It can make sure the file is valid according to XSD
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="method"></param>
        private void Export(XmlTextWriter writer, WriteMethod method)
        {
            //do not export it if it is disabled
            if (!IsEnable)
                return;

            // Write <Alignment> tag
            WriteAlignmentTag(writer);
 
            // write <CoordGeom>
            if (m_CoordGeomCollection != null)
            {
                // Children are written in the order CoordGeom, Profile, CrossSects,
                // TunnelProfiles, Feature, inside the element opened by WriteAlignmentTag.
                foreach (XmlCoordGeom geom in m_CoordGeomCollection)
                {
                    geom.Write(writer, method);
                }
            }
            // write <Profile>
            if (m_ProfileCollection != null)
            {
                foreach (XmlProfile geom in m_ProfileCollection)
                {
                    geom.Write(writer, method);
                }
            }
            // write <CrossSect>
            if (m_CrossSects != null)
            {
                m_CrossSects.Write(writer, method);
            }

            if (_tunnelProfiles != null)
            {
                _tunnelProfiles.Write(writer, method);
            }

            // As in Save, the Viewer feature is rewritten from IsEnable, so a stale one read from
            // the file cannot disable the exported alignment.
            AddEnableProperty();

            // write <Feature>
            foreach (XmlFeature feature in _featureCollection)
            {
                feature.Write(writer, method);
            }
            
            // write </Alignment>
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike Export, this writes a disabled alignment too, with its Viewer feature marking it
        /// disabled.
        /// </summary>
        private void Save(XmlTextWriter writer, WriteMethod method)
        {
            // Write <Alignment> tag
            WriteAlignmentTag(writer);

            // write <CoordGeom>
            if (m_CoordGeomCollection != null)
            {
                foreach (XmlCoordGeom geom in m_CoordGeomCollection)
                {
                    geom.Write(writer, method);
                }
            }
            // write <Profile>
            if (m_ProfileCollection != null)
            {
                foreach (XmlProfile geom in m_ProfileCollection)
                {
                    geom.Write(writer, method);
                }
            }
            // write <CrossSect>
            if (m_CrossSects != null)
            {
                m_CrossSects.Write(writer, method);
            }

            if (_tunnelProfiles != null)
            {
                _tunnelProfiles.Write(writer, method);
            }

            // Replaces the Viewer feature so the disabled state, and only it, survives a reload.
            AddEnableProperty();

            // write <Feature>
            foreach (XmlFeature feature in _featureCollection)
            {
                feature.Write(writer, method);
            }

            // write </Alignment>
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens the Alignment element and leaves it open; Save and Export close it with
        /// WriteEndElement after the children. Without a name no attributes are written, not even
        /// staStart or length.
        /// </summary>
        private void WriteAlignmentTag(XmlTextWriter writer)
        {
            writer.WriteStartElement(AlignmentTag);
            // Attributes can only be writen here
            if (m_Name != null)
            {
                // Name must be unique
                writer.WriteStartAttribute(NameAttr, null);
                writer.WriteString(m_Name);
                writer.WriteEndAttribute();
                // length
                writer.WriteStartAttribute(StaStartAttr, null);
                // XmlConvert writes numbers in invariant culture, matching the parse in Read.
                writer.WriteString(XmlConvert.ToString(m_StaStart));
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(LengthAttr, null);
                writer.WriteString(XmlConvert.ToString(m_Length));
                writer.WriteEndAttribute();
            }
        }

        /// <summary>
        /// Changes the feature list. Every feature with the Viewer code is removed along with any
        /// other properties it held, and when the alignment is disabled one carrying only
        /// Enabled=False is added back.
        /// </summary>
        private void AddEnableProperty()
        {
            _featureCollection.RemoveAll(delegate(XmlFeature f) { return f.Code == ViewerFeature; });
            if( !IsEnable )
            {
                XmlFeature viewerFeature = new XmlFeature(ViewerFeature, this);
                viewerFeature.AddProperty(new XmlProperty(EnabledProperty, ValueFalse));
                _featureCollection.Add( viewerFeature );
            }
        }

        /// <summary>
        /// FindNearest
        /// </summary>
        /// <param name="offsetClosest">offset of the point</param>
        /// <param name="x">screen x</param>
        /// <param name="y">screen y</param>
        /// <returns>final point is on this segment</returns>
        public XmlSegment FindNearest(out double offsetClosest, double x, double y)
        {
            // With no CoordGeom the result is null and offsetClosest stays double.MaxValue. On
            // equal offsets the earlier CoordGeom wins, because only a strictly smaller offset
            // replaces the current best.
            XmlSegment segment = null;
            offsetClosest = double.MaxValue;

            foreach (XmlCoordGeom xmlGeom in m_CoordGeomCollection)
            {
                double offset;
                XmlSegment nearest = xmlGeom.FindNearest(out offset, x, y);
                if (offset < offsetClosest)
                {
                    offsetClosest = offset;
                    segment = nearest;
                }
            }
            return segment;
        }

        public void ComputeCrossSection()
        {
            if (m_CrossSects == null)
                return;

            // Cross-section points are placed along the cached joined polyline.
            Polyline polyline = (Polyline)GetGeometry();

            foreach (CrChainage chain in m_CrossSects.ChainageCollection)
            {
                // Compute relative Station
                double relativeStation = chain.Chainage - this.StaStart;

                // Limit to the length, due to rounding two long operations, 
                // difference may occur in the landxml file
                if (relativeStation > polyline.Length)
                    relativeStation = polyline.Length;
                // Compute Direction
                double dirAlignment = polyline.CalcDirectionAtDist(relativeStation);
                // Example: StaStart 100 and chainage 150.2 on a polyline 50.1 long give 50.2,
                // clamped to 50.1. A chainage before StaStart gives a negative distance that is
                // not clamped. Whenever the direction comes back NaN, the chainage is skipped with
                // a warning and its vertices keep their previous points.
                if (!double.IsNaN(dirAlignment))
                {
                    Point3D pointAlignment = polyline.ComputePointAlong(relativeStation);
                    // Compute CrVertex Points
                    foreach (CrLayer layer in chain.CrLayerCollection)
                    {
                        foreach (CrVertex crVertex in layer.CrVertexCollection)
                        {
                            // Negative offsets are placed a quarter turn one way from the
                            // alignment direction at their absolute distance, and other offsets
                            // the opposite way. An offset of 0 lands on the centreline point.
                            if ( crVertex.Offset < 0 ) // in left
                                crVertex.Point = pointAlignment.ComputePoint(dirAlignment - Math.PI / 2, Math.Abs(crVertex.Offset));
                            else // in right
                                crVertex.Point = pointAlignment.ComputePoint(dirAlignment + Math.PI / 2, crVertex.Offset );
                        }
                    }
                }
                else
                    System.Diagnostics.Trace.TraceWarning("CrossSection chainage greater than centerline");
            }
        }

        public XmlGeometryCollection GenerateCrossSections(string layerName )
        {
            XmlGeometryCollection collection = new XmlGeometryCollection();
            
            // Tunnel profiles take precedence over cross sections; with neither, an empty
            // collection is returned.
            if (TunnelProfiles != null)
            {
                collection = TunnelProfiles.GenerateCrossSections(layerName, this);

            }
            else if (CrossSects != null)
            {
                collection = CrossSects.GenerateCrossSections(layerName);
            }

            return collection;
        }
        #endregion

        #region IFeatureCollection Members

        private List<XmlFeature> _featureCollection = new List<XmlFeature>();
        public IList<XmlFeature> FeatureCollection
        {
            get {  return _featureCollection; }
        }

        #endregion
        #region IEquatable<XmlAlignment> Members

        /// <summary>
        /// Implementation of IEquatable<XmlAlignment>
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if they has the same name</returns>
        public bool Equals(XmlAlignment other)
        {
            if (other == null)
                return false;
            // Identity is the name alone.
            return string.Equals(Name, other.Name);
        }

        /// <summary>
        /// Override of Object.Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if it is a XmlAlignment and has the same name</returns>
        public override bool Equals(object obj)
        {
            XmlAlignment align = obj as XmlAlignment;
            if (align == null)
                return false;
            return Equals(align);
        }

        /// <summary>
        /// Hashes the name to stay consistent with Equals. A null name hashes to 0, and such an
        /// alignment equals any other with a null name.
        /// </summary>
        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            // Name may be null, so ToString can return null.
            return Name;
        }

        #endregion
    }
}
