/*
 * Reads and writes cross-section data as a list of stations, where each station holds named
 * surface layers and each layer holds vertices with an offset, a height, a name and connections to
 * vertices of earlier stations. Read walks an XmlReader through CrossSect, CrossSectSurf,
 * PntList2D and Feature elements. It builds one CrChainage per station and one CrLayer per
 * surface, and stores a station only at its end tag. Connection features are resolved against
 * stations already stored through GetVertexInLastChainage, so the order of stations in the input
 * matters. Write emits the same element layout and can filter layers on export. The remaining
 * methods turn the stored stations into drawable point and line collections, enumerate stations by
 * range or layer, and rename vertices or layers in place.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using ZENLARIX.Geometry;
using ZENLARIX.Forms;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// CrossSects and Groupss, Summary: p.92
    /// </summary>
    public sealed class XmlCrossSects : XmlGeometry
    {
        #region Fields

        /// <summary>
        /// These names are shared by Read and Write, so changing one changes both the format that
        /// is parsed and the format that is written.
        /// </summary>
        public const string CrossSectsTag = "CrossSects";
        public const string CrossSectTag = "CrossSect";
        public const string StaAttr = "sta";
        public const string CrossSectSurfTag = "CrossSectSurf";
        /// <summary>
        /// The RR Vertex values are compared with the code attribute of Feature elements in Read
        /// and written as that attribute in Write.
        /// </summary>
        public const string RRVertexNameValue = "RR Vertex Name";
        /// <summary>
        /// Read has no case for this value, so an outer Feature with this code falls through to the
        /// default continue and the reader moves on into the nested Feature elements that it wraps.
        /// </summary>
        public const string RRVertexConnectionsValue = "RR Vertex Connections";
        public const string RRVertexInterpolateValue = "RR Vertex Interpolate";
        public const string RRVertexLinkValue = "RR Vertex Link";
        public const string RRVertexContinueValue = "RR Vertex Continue";

        /// <summary>
        /// Stations are kept in the order Read met them. GetVertexInLastChainage treats the last
        /// entry as the previous station, and the range iterator stops at the first station past
        /// its end, so it expects ascending stations.
        /// </summary>
        private List<CrChainage> m_ChainageCollection;
        /// <summary>
        /// Holds the distinct surface names seen by Read, in first-seen order. Draw iterates it and
        /// RenameLayerName keeps it in step with the layers.
        /// </summary>
        private List<string> m_LayerNameCollection;
        /// <summary>
        /// Holds the layer names that Write checks during export. Nothing in this class fills it,
        /// so callers add to it through the property.
        /// </summary>
        private List<string> m_LayersToExportCollection;

        #endregion

        #region Properties

        /// <summary>
        /// Xml Tag
        /// Required
        /// </summary>
        public override string Tag
        {
            get { return CrossSectsTag; }
        }

        /// <summary>
        /// The setter swaps the whole list and leaves LayerNameCollection unchanged, so the two can
        /// disagree afterwards.
        /// </summary>
        public List<CrChainage> ChainageCollection
        {
            get { return m_ChainageCollection; }
            set { m_ChainageCollection = value; }
        }
        public List<string> LayerNameCollection
        {
            get { return m_LayerNameCollection; }
        }
        public List<string> LayersToExportCollection
        {
            get { return m_LayersToExportCollection; }
        }

        private XmlCrossSectsHelper _Helper;
        /// <summary>
        /// The helper is created on first access, bound to this instance and then reused. The copy
        /// constructor does not set it, so a clone builds its own helper.
        /// </summary>
        public XmlCrossSectsHelper Helper
        {
            get
            {
                if (_Helper == null)
                {
                    _Helper = new XmlCrossSectsHelper(this);
                }
                return _Helper;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The capacities only size the lists up front; all three lists start empty.
        /// </summary>
        public XmlCrossSects()
        {
            m_LayerNameCollection = new List<string>(5);
            m_LayersToExportCollection = new List<string>(5);
            m_ChainageCollection = new List<CrChainage>(50);
        }

        /// <summary>
        /// this() creates the lists first because Read appends to them.
        /// </summary>
        public XmlCrossSects(XmlReader oNode)
            : this()
        {
            this.Read(oNode);
        }

        /// <summary>
        /// Both name lists become new lists through GetRange, and each station is deep-copied with
        /// its Clone. The null checks matter because the ChainageCollection setter can store null,
        /// and when a source list is null the empty list made just above is kept.
        /// </summary>
        public XmlCrossSects(XmlCrossSects other)
            : base(other)
        {
            m_LayerNameCollection = new List<string>(5);
            m_LayersToExportCollection = new List<string>(5);
            m_ChainageCollection = new List<CrChainage>(50);
            if (other.LayersToExportCollection != null)
            {
                m_LayersToExportCollection = other.LayersToExportCollection.GetRange(0, other.LayersToExportCollection.Count);
            }
            if (other.LayerNameCollection != null)
            {
                m_LayerNameCollection = other.LayerNameCollection.GetRange(0, other.LayerNameCollection.Count);
            }
            if (other.ChainageCollection != null)
            {
                foreach (CrChainage crChainage in other.ChainageCollection)
                {
                    m_ChainageCollection.Add((CrChainage)crChainage.Clone());
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a deep copy made by the copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new XmlCrossSects(this);
        }

        /// <summary>
        /// The reader must be on the CrossSects start element. Child elements are handled in
        /// document order, and the locals below carry state from node to node. A CrossSect start
        /// must therefore come before any CrossSectSurf end tag inside it, and PntList2D and
        /// Feature elements must sit inside a CrossSectSurf, because those cases dereference
        /// currChainage and currLayer.
        /// </summary>
        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            if (oNode.HasAttributes)
            {
                // GetAttribute gives null when the attribute is absent, and Write then leaves out
                // the name attribute.
                this.m_Name = oNode.GetAttribute(NameAttr);
            }
            // If it is a self-closing xml tag ie. (<ElementName Attrs... />),
            // Here: (CrossSects(sta=XXX)-<CrossSect(sta=XXX) /></CrossSects>
            if (oNode.IsEmptyElement)
            {
                return;
            }
            // These hold the station and surface being built. sta and layerName keep their last
            // values, so vertices, log messages and connection lookups use the enclosing CrossSect
            // and CrossSectSurf.
            CrChainage currChainage = null;
            CrLayer currLayer = null;
            string layerName = string.Empty;
            double sta = 0;
            // Search from begin tag CrossSects -> end tag </CrossSects> 
            while (oNode.Read() && oNode.Name != XmlCrossSects.CrossSectsTag)
            {
                // The loop ends at the next node named CrossSects, normally the end tag, or at the
                // end of the input. Whitespace and elements with other names match no case and are
                // passed over.
                switch (oNode.Name)
                {
                    case CrossSectSurfTag:
                        // A start tag creates a new layer and records its name once in
                        // LayerNameCollection. The layer joins its station only at the end tag, so
                        // a self-closing CrossSectSurf, which produces no EndElement node, is
                        // never attached.
                        if (oNode.NodeType == XmlNodeType.Element)
                        {
                            layerName = oNode.GetAttribute(NameAttr);
                            currLayer = new CrLayer(layerName);
                            if (this.LayerNameCollection.Contains(layerName))
                            {
                                continue;
                            }
                            this.LayerNameCollection.Add(layerName);
                            continue;
                        }
                        else//NodeType == XmlNodeType.EndElement
                        {
                            // The finished layer is attached to the station opened by the
                            // enclosing CrossSect start tag.
                            currChainage.CrLayerCollection.Add(currLayer);
                            currLayer = null;
                            continue;
                        }
                    case CrossSectTag:
                        if (oNode.NodeType == XmlNodeType.Element)
                        {
                            // The station value is parsed with XmlConvert, which uses invariant
                            // formatting, so "12.5" is accepted and "12,5" is not.
                            currChainage = new CrChainage();
                            sta = XmlConvert.ToDouble(oNode.GetAttribute(StaAttr));
                            currChainage.Chainage = sta;
                            continue;
                        }
                        // Set data
                        if (currChainage.CrLayerCollection.Count > 0)
                        {
                            // A station is stored only when it has at least one layer. Otherwise
                            // it is dropped, and currChainage keeps pointing at it until the next
                            // CrossSect start replaces it.
                            this.ChainageCollection.Add(currChainage);
                            currChainage = null;
                        }
                        continue;
                    // Each PntList2D holds the vertex coordinates of the current layer as text.
                    case "PntList2D":
                        // If this element is empty
                        if (oNode.IsEmptyElement)
                        {
                            continue;
                        }
                        // Search in child node the one where the value is; an element without
                        // text stops at its end tag and holds no points.
                        while (oNode.Read() && XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { }
                        if (XmlNodeType.Text != oNode.NodeType)
                        {
                            continue;
                        }
                        // Gets the Special points
                        Point3DCollection list = new Point3DCollection();
                        // Each parsed point's Y becomes the vertex offset and its X the height.
                        XmlUtils.GetPointCollection(list, oNode.Value, false);
                        foreach (Point3D point3d in list)
                        {
                            // Add this vertex to the collection
                            CrVertex vertex = new CrVertex();
                            vertex.Offset = point3d.Y;
                            vertex.Height = point3d.X;
                            // The plan position is (offset, station, height). For example, a
                            // parsed point with X = 102.3 and Y = -4.5 at sta 250 gives Offset
                            // -4.5, Height 102.3 and Point (-4.5, 250, 102.3).
                            vertex.Point = new Point3D(vertex.Offset, sta, vertex.Height);
                            currLayer.CrVertexCollection.Add(vertex);
                        }
                        // put the cursor in the next node because the found text was already read in the while loop.
                        oNode.Read();
                        continue;
                    // A Feature without a code attribute is skipped. Codes that match no inner
                    // case, including the Connections wrapper, fall to the outer continue.
                    case "Feature":
                        if (oNode.GetAttribute("code") == null)
                        {
                            continue;
                        }
                        switch (oNode.GetAttribute("code"))
                        {
                            // Get vertex names
                            case RRVertexNameValue:
                                // Names are assigned by position to the vertices already read for
                                // the current layer, so the PntList2D element must come before
                                // this Feature.
                                if (oNode.IsEmptyElement)
                                {
                                    continue;
                                }
                                // Search in child node the one where the value is
                                while (oNode.Read() && XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { }
                                // The text is split on commas, so a name cannot itself contain a
                                // comma. Names beyond the vertex count are ignored.
                                string strNames = oNode.Value;
                                string[] arrNames = strNames.Split(',');
                                // Log the warning when there are less elements in this line
                                if (currLayer.CrVertexCollection.Count != arrNames.GetLength(0))
                                {
                                    ReadLog.Instance.Add(new ReadLogItem(string.Format("There are vertex without name in station {0}", sta), ReportItem.MessageType.Error));
                                }
                                IEnumerator itName = arrNames.GetEnumerator();
                                bool duplicatedNames = false;
                                // Set the name of each vertex found
                                foreach (CrVertex vertex in currLayer.CrVertexCollection)
                                {
                                    // A vertex past the end of the name list keeps no name.
                                    vertex.Name = itName.MoveNext() ? (string)itName.Current : string.Empty;
                                    // A name that StringHelper.Count finds more than once in the
                                    // raw list flags duplicates. Only one warning is logged per
                                    // station, however many names repeat.
                                    if (StringHelper.Count(strNames, vertex.Name, ",") > 1)
                                    {
                                        duplicatedNames = true;
                                    }
                                }
                                // Log about duplicately names
                                if (duplicatedNames)
                                {
                                    ReadLog.Instance.Add(new ReadLogItem(string.Format("There are duplicated vertex names in station {0}", sta), ReportItem.MessageType.Warning));
                                }
                                continue;
                            // No back vertex can exist before any station has been stored, so this
                            // feature is skipped for the first stored station and the layer keeps
                            // its existing InterpolateCollection.
                            case RRVertexInterpolateValue:
                                if (oNode.IsEmptyElement)
                                {
                                    continue;
                                }
                                // Add to last Chainage but first it's necessary to verify if it was added
                                if (this.ChainageCollection.Count <= 0)
                                {
                                    continue;
                                }
                                // Search in child node the one where the value is
                                while (oNode.Read() && XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { }
                                string strInter = oNode.Value;
                                string[] arrInter = strInter.Split(',');
                                // Invert the type --> (string --> int --> CrVertex)
                                List<CrVertexConnection> crInter = new List<CrVertexConnection>(arrInter.GetLength(0) / 2);
                                IEnumerator itInter = arrInter.GetEnumerator();
                                // Entries come in pairs as back name, front name. The back vertex
                                // is looked up in the last stored station, which is the previous
                                // CrossSect because the current one is added only at its end tag.
                                // The front vertex comes from the current layer. For example
                                // "a,b,c,d" gives a→b and c→d. With an odd count, the last entry
                                // has no pair and is passed over, as is a pair naming a vertex
                                // that is not found.
                                while (itInter.MoveNext())
                                {
                                    CrVertexConnection connection = new CrVertexConnection();
                                    connection.CrVertexBack = GetVertexInLastChainage(layerName, (string)itInter.Current, -1);
                                    if (!itInter.MoveNext()) break;
                                    connection.CrVertexFront = currLayer.GetCrVertex((string)itInter.Current);
                                    if (connection.CrVertexBack != null && connection.CrVertexFront != null)
                                        crInter.Add(connection);
                                }
                                // Set the value
                                currLayer.CrConnections.InterpolateCollection = crInter;
                                continue;
                            // Pairs are read exactly as for interpolation. For example, "p1,q1"
                            // links back vertex p1 of the nearest earlier station that has this
                            // layer to front vertex q1 of the current layer. The result replaces
                            // LinkCollection.
                            case RRVertexLinkValue:
                                if (oNode.IsEmptyElement)
                                {
                                    continue;
                                }
                                // Add to last Chainage but first it's necessary to verify if it was added
                                if (this.ChainageCollection.Count <= 0)
                                {
                                    continue;
                                }
                                // Search in child node the one where the value is
                                while (oNode.Read() && XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { }
                                string strLink = oNode.Value;
                                string[] arrLink = strLink.Split(',');
                                // Invert the type --> (string --> int --> CrVertex)
                                List<CrVertexConnection> crLink = new List<CrVertexConnection>(arrLink.GetLength(0) / 2);
                                IEnumerator itLink = arrLink.GetEnumerator();
                                while (itLink.MoveNext())
                                {
                                    CrVertexConnection connection = new CrVertexConnection();
                                    connection.CrVertexBack = GetVertexInLastChainage(layerName, (string)itLink.Current, -1);
                                    if (!itLink.MoveNext()) break;
                                    connection.CrVertexFront = currLayer.GetCrVertex((string)itLink.Current);
                                    if (connection.CrVertexBack != null && connection.CrVertexFront != null)
                                        crLink.Add(connection);
                                }
                                // Set the value
                                currLayer.CrConnections.LinkCollection = crLink;
                                continue;
                            // Each entry names one back vertex and has no front vertex, so the
                            // capacity is the full entry count. For example, "a,b" yields up to
                            // two connections, one for each name found in the earlier station.
                            case RRVertexContinueValue:
                                if (oNode.IsEmptyElement)
                                {
                                    continue;
                                }
                                // Add to last Chainage but first it's necessary to verify if it was added
                                if (this.ChainageCollection.Count <= 0)
                                {
                                    continue;
                                }
                                // Search in child node the one where the value is
                                while (oNode.Read() && XmlNodeType.Text != oNode.NodeType && XmlNodeType.EndElement != oNode.NodeType) { }
                                string strContinue = oNode.Value;
                                string[] arrContinue = strContinue.Split(',');
                                // Invert the type --> (string --> int --> CrVertex)
                                List<CrVertexConnection> crContinue = new List<CrVertexConnection>(arrContinue.GetLength(0));
                                IEnumerator itCont = arrContinue.GetEnumerator();
                                while (itCont.MoveNext())
                                {
                                    CrVertexConnection connection = new CrVertexConnection();
                                    connection.CrVertexBack = GetVertexInLastChainage(layerName, (string)itCont.Current, -1);
                                    connection.CrVertexFront = null;
                                    if (connection.CrVertexBack != null)
                                        crContinue.Add(connection);
                                }
                                // Set the value
                                currLayer.CrConnections.ContinueCollection = crContinue;
                                continue;
                        }
                        // A code that matches none of the cases above leaves the reader on this
                        // Feature start tag, and the next loop step reads into its children.
                        continue;
                }
            }
        }

        /// <summary>
        /// Writes one CrossSects element holding a CrossSect for each station, and a CrossSectSurf
        /// for each layer that is written. Each surface gets a PntList2D and a names Feature. Start
        /// and end calls are paired at every level.
        /// </summary>
        public override void Write(XmlTextWriter writer, XmlElement.WriteMethod method)
        {
            // Nothing is written, not even an empty CrossSects element, when no station is stored.
            if (this.m_ChainageCollection.Count <= 0)
            {
                return;
            }
            // On export, an empty LayersToExportCollection makes the method write nothing at all.
            if ((method == XmlElement.WriteMethod.ExportXml) && (LayersToExportCollection.Count <= 0))
            {
                return;
            }
            writer.WriteStartElement(CrossSectsTag);
            // The name attribute is written only when Read or a caller set a non-null name.
            if (this.m_Name != null)
            {
                writer.WriteStartAttribute(NameAttr, null);
                writer.WriteString(this.m_Name);
                writer.WriteEndAttribute();
            }
            foreach (CrChainage crChainage in this.m_ChainageCollection)
            {
                // Stations without layers are skipped, so no empty CrossSect element is written.
                if (crChainage.CrLayerCollection.Count <= 0)
                {
                    continue;
                }
                writer.WriteStartElement(CrossSectTag);
                writer.WriteAttributeString(StaAttr, ToString(crChainage.Chainage));
                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    // On export, an empty export list means all layers are written. A non-empty list
                    // filters by exact name. Saving writes every layer.
                    if (method == XmlElement.WriteMethod.ExportXml && m_LayersToExportCollection.Count > 0 && !m_LayersToExportCollection.Contains(crLayer.Name))
                    {
                        continue;
                    }
                    // Each surface always gets its points and a names Feature. The connection
                    // features that follow are written only when HasConnections is set, and each
                    // kind only when its list is non-empty.
                    writer.WriteStartElement(CrossSectSurfTag);
                    writer.WriteAttributeString(NameAttr, crLayer.Name);
                    // Write Vertexes in one line
                    writer.WriteElementString("PntList2D", crLayer.VertexDatasToString());
                    // Write Names of these Vertexes
                    writer.WriteStartElement("Feature");
                    writer.WriteStartAttribute("code", null);
                    writer.WriteString(RRVertexNameValue);
                    writer.WriteEndAttribute();
                    writer.WriteString(crLayer.VertexNamesToString());
                    writer.WriteEndElement();
                    // Write Connections cloud point
                    if (crLayer.HasConnections)
                    {
                        // This outer Feature wraps the interpolate, link and continue features,
                        // and it is closed after the three optional blocks below.
                        writer.WriteStartElement("Feature");
                        writer.WriteAttributeString("code", RRVertexConnectionsValue);
                        // Write Interpolate
                        if (crLayer.CrConnections.InterpolateCollection != null && crLayer.CrConnections.InterpolateCollection.Count > 0)
                        {
                            writer.WriteStartElement("Feature");
                            writer.WriteStartAttribute("code", null);
                            writer.WriteString(RRVertexInterpolateValue);
                            writer.WriteEndAttribute();
                            writer.WriteString(crLayer.CrConnections.InterpolateToString());
                            writer.WriteEndElement();
                        }
                        // Write Links
                        if (crLayer.CrConnections.LinkCollection != null && crLayer.CrConnections.LinkCollection.Count > 0)
                        {
                            writer.WriteStartElement("Feature");
                            writer.WriteStartAttribute("code", null);
                            writer.WriteString(RRVertexLinkValue);
                            writer.WriteEndAttribute();
                            writer.WriteString(crLayer.CrConnections.LinkToString());
                            writer.WriteEndElement();
                        }
                        // Write to continue
                        if (crLayer.CrConnections.ContinueCollection != null && crLayer.CrConnections.ContinueCollection.Count > 0)
                        {
                            writer.WriteStartElement("Feature");
                            writer.WriteStartAttribute("code", null);
                            writer.WriteString(RRVertexContinueValue);
                            writer.WriteEndAttribute();
                            writer.WriteString(crLayer.CrConnections.ContinueToString());
                            writer.WriteEndElement();
                        }
                        // Closes the Connections wrapper opened above; the following end call
                        // closes CrossSectSurf.
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // Closes the CrossSect for this station; the last end call closes CrossSects.
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The point and line collections are rebuilt on every call, once for each known layer
        /// name, through GenerateCrossSections.
        /// </summary>
        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            foreach (string layerName in m_LayerNameCollection)
            {
                foreach (XmlGeometry geometry in GenerateCrossSections(layerName))
                {
                    geometry.Draw(g, properties);
                }
            }
        }

        /// <summary>
        /// A set of cross sections has no single geometry; GenerateCrossSections gives their lines.
        /// </summary>
        public override IGeometry GetGeometry()
        {
            throw new NotSupportedException();
        }

        #region Enumeration Methods

        /// <summary>
        /// The station list is yielded lazily and the live objects are returned. Adding or removing
        /// stations while enumerating makes the List enumerator throw.
        /// </summary>
        public IEnumerable<CrChainage> ChainagesIterator()
        {
            foreach (CrChainage chainage in m_ChainageCollection)
            {
                yield return chainage;
            }
        }
        /// <summary>
        /// The range is inclusive at both ends. For example, stations 0, 10, 20 and 30 with a range
        /// of 10 to 20 yield 10 and 20, and enumeration stops on reaching 30.
        /// </summary>
        public IEnumerable<CrChainage> ChainagesIterator(double chainageStart, double chainageEnd)
        {
            foreach (CrChainage chainage in m_ChainageCollection)
            {
                if (chainage.Chainage < chainageStart)
                {
                    continue;
                }
                if (chainage.Chainage > chainageEnd)
                {
                    break;
                }
                yield return chainage;
            }
        }
        /// <summary>
        /// Pairs a station value with that station's layer of a given name. The layer may be null
        /// when the station lacks it, and ToString reads CrLayer.Name, so it needs a non-null
        /// layer.
        /// </summary>
        public class Layer
        {
            public readonly double Chainage;
            public readonly CrLayer CrLayer;
            public Layer(double chainage, CrLayer layer)
            {
                this.Chainage = chainage;
                this.CrLayer = layer;
            }
            public override string ToString()
            {
                return string.Format("Ch:{0:F3} Layer:{1}", Chainage, CrLayer.Name);
            }
        }
        /// <summary>
        /// Yields one entry per station, even when the station has no layer with this exact,
        /// case-sensitive name; in that case CrLayer is null.
        /// </summary>
        public IEnumerable<Layer> ChainagesIterator(string layerName)
        {
            foreach (CrChainage chainage in m_ChainageCollection)
            {
                CrLayer l = chainage.CrLayerCollection.Find(delegate(CrLayer lay)
                {
                    return String.Equals(lay.Name, layerName, StringComparison.Ordinal);
                });
                yield return new Layer(chainage.Chainage, l);
            }
        }
        /// <summary>
        /// Works like the single-name overload, but only over the stations that the inclusive range
        /// iterator yields.
        /// </summary>
        public IEnumerable<Layer> ChainagesIterator(string layerName, double chainageStart, double chainageEnd)
        {
            foreach (CrChainage chainage in ChainagesIterator(chainageStart, chainageEnd))
            {
                CrLayer l = chainage.CrLayerCollection.Find(delegate(CrLayer lay)
                {
                    return String.Equals(lay.Name, layerName, StringComparison.Ordinal);
                });
                yield return new Layer(chainage.Chainage, l);
            }
        }
        #endregion

        /// <summary>
        /// Uses exact double equality and returns the station stored right after the first match.
        /// For example, with stations 0, 10 and 20, a value of 10 gives 20, while 20 (the last
        /// station) and 15 (no match) give null.
        /// </summary>
        public CrChainage GetChainageNext(double sta)
        {
            IEnumerator ie = m_ChainageCollection.GetEnumerator();
            while (ie.MoveNext())
            {
                if (((CrChainage)ie.Current).Chainage == sta)
                {
                    if (ie.MoveNext())
                    {
                        return (CrChainage)ie.Current;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds flat section points with X as offset and Y as height for stations exactly equal
        /// to the given value. No lines are added.
        /// </summary>
        public XmlGeometryCollection GenerateCrossSection(string layerName, double chainage)
        {
            XmlGeometryCollection cgList = new XmlGeometryCollection();
            XmlCgPoint cgPoint;
            foreach (CrChainage crChainage in m_ChainageCollection)
            {
                if (chainage != crChainage.Chainage)
                {
                    continue;
                }
                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    if (crLayer.Name != layerName)
                    {
                        continue;
                    }
                    foreach (CrVertex vertex in crLayer.CrVertexCollection)
                    {
                        cgPoint = new XmlCgPoint();
                        cgPoint.Geometry.X = vertex.Offset;
                        cgPoint.Geometry.Y = vertex.Height;
                        cgPoint.Name = vertex.Name;
                        cgList.Add(cgPoint);
                    }
                }

            }
            return cgList;
        }
        /// <summary>
        /// For each station, adds the plan points of the named layer plus one line from the vertex
        /// with the smallest offset to the one with the largest.
        /// </summary>
        public XmlGeometryCollection GenerateCrossSections(string layerName)
        {
            XmlGeometryCollection cgList = new XmlGeometryCollection();
            CrVertex minPoint, maxPoint;
            XmlCgPoint cgPoint;
            XmlLine cgLine;
            foreach (CrChainage crChainage in m_ChainageCollection)
            {
                minPoint = new CrVertex();
                maxPoint = new CrVertex();
                // The sentinels ensure that the first vertex replaces both bounds. They are reset
                // for each station but not for each layer.
                minPoint.Offset = double.MaxValue;
                maxPoint.Offset = double.MinValue;
                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    if (crLayer.Name != layerName)
                    {
                        continue;
                    }
                    foreach (CrVertex vertex in crLayer.CrVertexCollection)
                    {
                        cgPoint = new XmlCgPoint();
                        cgPoint.Geometry = vertex.Point;
                        cgPoint.Name = vertex.Name;
                        cgPoint.Geometry.Z = vertex.Height;
                        cgList.Add(cgPoint);
                        if (vertex.Offset > maxPoint.Offset)
                        {
                            maxPoint = vertex;
                        }
                        if (vertex.Offset < minPoint.Offset)
                        {
                            minPoint = vertex;
                        }
                    }
                    // Both sentinels are replaced only when the layer had vertices. For example,
                    // offsets -5, 0 and 7 give a line from the -5 vertex to the 7 vertex at this
                    // station.
                    if (minPoint.Offset != double.MaxValue &&
                        maxPoint.Offset != double.MinValue)
                    {
                        cgLine = new XmlLine();
                        cgLine.StaStart = crChainage.Chainage;
                        cgLine.Geometry.PointStart = minPoint.Point;
                        cgLine.Geometry.PointEnd = maxPoint.Point;
                        cgList.Add(cgLine);
                    }
                }
            }
            return cgList;
        }
        /// <summary>
        /// Adds the plan points of the named layer and one line for each interpolate or link
        /// connection, joining the back vertex from an earlier station to the front vertex in this
        /// one. Read stores such connections only when both ends were found.
        /// </summary>
        public XmlGeometryCollection GenerateStringLines(string layerName)
        {
            XmlGeometryCollection cgList = new XmlGeometryCollection();
            XmlCgPoint cgPoint;
            XmlLine cgLine;
            foreach (CrChainage crChainage in m_ChainageCollection)
            {
                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    if (crLayer.Name != layerName)
                    {
                        continue;
                    }
                    foreach (CrVertex vertex in crLayer.CrVertexCollection)
                    {
                        cgPoint = new XmlCgPoint();
                        cgPoint.Geometry = vertex.Point;
                        cgPoint.Name = vertex.Name;
                        cgPoint.Geometry.Z = vertex.Height;
                        cgList.Add(cgPoint);
                    }
                    if (crLayer.CrConnections != null)
                    {
                        if (crLayer.CrConnections.InterpolateCollection != null)
                        {
                            foreach (CrVertexConnection cnt in crLayer.CrConnections.InterpolateCollection)
                            {
                                cgLine = new XmlLine();
                                cgLine.Geometry.PointStart = cnt.CrVertexBack.Point;
                                cgLine.Geometry.PointEnd = cnt.CrVertexFront.Point;
                                cgList.Add(cgLine);
                            }
                        }
                        if (crLayer.CrConnections.LinkCollection != null)
                        {
                            foreach (CrVertexConnection cnt in crLayer.CrConnections.LinkCollection)
                            {
                                cgLine = new XmlLine();
                                cgLine.Geometry.PointStart = cnt.CrVertexBack.Point;
                                cgLine.Geometry.PointEnd = cnt.CrVertexFront.Point;
                                cgList.Add(cgLine);
                            }
                        }
                        if (crLayer.CrConnections.ContinueCollection != null)
                        {
                            // Continue connections have no front vertex, so the line created here
                            // is never added and the collection gets nothing from them.
                            foreach (CrVertexConnection cnt in crLayer.CrConnections.ContinueCollection)
                            {
                                // It can't create line because there isn't vertex front
                                cgLine = new XmlLine();
                            }
                        }
                    }
                }
            }
            return cgList;
        }

        /// <summary>
        /// Only stations for which MyMath.BetWeen returns 0 are visited. In each of them, only the
        /// first layer named layerName is searched, and only its first vertex named oldName is
        /// renamed. The result counts the stations where a rename happened.
        /// </summary>
        public int RenameVertex(string layerName, double vertexCh, double fromCh, double toCh, string oldName, string newName)
        {
            int changedCount = 0;
            foreach (CrChainage crChainage in m_ChainageCollection)
            {
                if (MyMath.BetWeen(crChainage.Chainage, fromCh, toCh) != 0)
                {
                    continue;
                }

                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    if (crLayer.Name != layerName)
                    {
                        continue;
                    }

                    foreach (CrVertex vertex in crLayer.CrVertexCollection)
                    {
                        if (vertex.Name == oldName)
                        {
                            vertex.Name = newName;
                            changedCount++;
                            break;
                        }
                    }
                    break;
                }
            }
            return changedCount;
        }
        /// <summary>
        /// Renames every matching layer in every station and the matching entries of
        /// LayerNameCollection. LayersToExportCollection is left unchanged.
        /// </summary>
        public void RenameLayerName(string oldName, string newName)
        {
            foreach (CrChainage crChainage in m_ChainageCollection)
            {
                foreach (CrLayer crLayer in crChainage.CrLayerCollection)
                {
                    if (crLayer.Name == oldName)
                    {
                        crLayer.Name = newName;
                    }
                }
            }
            for (int i = 0; i < m_LayerNameCollection.Count; i++)
            {
                if (m_LayerNameCollection[i] == oldName)
                {
                    m_LayerNameCollection[i] = newName;
                }
            }
        }
        /// <summary>
        /// Starting at idxCh, or at the last station when idxCh is -1, walks backwards to the
        /// nearest station that has the layer and looks the vertex up there only. Setting idxCh to
        /// -1 and then decrementing it ends the loop, so a missing vertex in that station gives
        /// null rather than a search of earlier stations. For example, with stations A (has the
        /// layer) and B (lacks it), B is checked first and the vertex is then taken from A.
        /// </summary>
        private CrVertex GetVertexInLastChainage(string layerName, string vertexName, int idxCh)
        {
            if (m_ChainageCollection.Count <= 0)
            {
                return null;
            }
            if (idxCh == -1)
            {
                idxCh = this.m_ChainageCollection.Count - 1;
            }
            CrVertex vertex = null;
            do
            {
                CrChainage crChainage = this.m_ChainageCollection[idxCh];
                CrLayer layer = crChainage.GetLayer(layerName);
                if (layer != null)
                {
                    idxCh = -1;
                    vertex = layer.GetCrVertex(vertexName);
                }
                idxCh--;
            } while (vertex == null && idxCh >= 0);
            return vertex;
        }
        #endregion
    }
}
