/*
 * Holds a LandXML Alignments element. Reading it builds each Alignment child into the geometry
 * collection and each Feature child into the feature list, setting the Parent of both to this set,
 * then takes the bounding rectangle from the alignments. Drawing passes each alignment to its own
 * Draw, lookups scan the alignments in read order, and the copy constructor clones both
 * collections.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public sealed class XmlAlignments : XmlGeometry, IFeatureCollection
    {
        public const string AlignmentsTag = "Alignments";

        // RR Settings, this is the basic used string 
        public const string RRStringlineLayersValue = "RR Stringline Layers";
        public const string RRStringlineLayerValue = "RR Stringline Layer";
        /// <summary>
        /// Attribute that Read takes as the set's name.
        /// </summary>
        public const string RRLayerNameValue = "name";
        public const string RRLayerCenterLineValue = "centerline";
        public const string RRLayerCenterLineValue2 = "centreline";
        public const string RRLayerSortedValue = "sorted";
        public const string RRLayerExcludeValue = "excluded";

        private XmlGeometryCollection m_AlignmentCollection;
        private List<XmlFeature> _featureColection = new List<XmlFeature>();

        public override string Tag
        {
            get { return AlignmentsTag; }
        }

        public XmlGeometryCollection AlignmentCollection
        {
            get { return m_AlignmentCollection; }
        }

        public IList<XmlFeature> FeatureCollection
        {
            get { return _featureColection; }
        }

        public XmlAlignments()
        {
            m_AlignmentCollection = new XmlGeometryCollection();
        }

        public XmlAlignments(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        /// <summary>
        /// Chains to the base copy constructor rather than the parameterless one, so the alignment
        /// collection stays null when the source's is null.
        /// </summary>
        public XmlAlignments(XmlAlignments other)
            : base(other)
        {
            if (other.AlignmentCollection != null)
            {
                m_AlignmentCollection = (XmlGeometryCollection) other.AlignmentCollection.Clone();
            }
            foreach (XmlFeature target in other.FeatureCollection)
            {
                XmlFeature f = (XmlFeature) target.Clone();
                // The clone's Parent is moved to the copy, so features of the copy refer to the
                // new set rather than the source.
                f.Parent = this;
                _featureColection.Add(f);
            }
        }

        public override object Clone()
        {
            return new XmlAlignments(this);
        }

        public override void Read(XmlReader oNode)
        {
            // Read Attributes
            base.Read(oNode);
            // When any attribute is present the name attribute overwrites m_Name;
            // XmlReader.GetAttribute gives null when that attribute is missing.
            if (oNode.HasAttributes)
            {
                m_Name = oNode.GetAttribute(RRLayerNameValue);
            }

            // Read Elements
            if (oNode.IsEmptyElement) return;
            // A self-closing element has no children and returns before this loop, leaving the
            // bounding rectangle unset. The loop starts on the start tag itself, hands each
            // Alignment or Feature node to its constructor to read, skips other nodes, and ends
            // when the reader runs out or reaches a node named Alignments, its end tag.
            do
            {
                switch (oNode.Name)
                {
                    case "Alignment":
                        XmlAlignment alignment = new XmlAlignment(oNode);
                        m_AlignmentCollection.Add(alignment);
                        alignment.Parent = this;
                        break;
                    case "Feature":
                        XmlFeature feature = new XmlFeature(oNode);
                        feature.Parent = this;
                        _featureColection.Add(feature);
                        break;
                }
            } while (oNode.Read() && oNode.Name != Tag);

            // Taken after all children are read, so it covers every alignment; features do not add
            // to it.
            m_BoundRect = m_AlignmentCollection.BoundRect;
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            foreach (XmlGeometry xmlGeom in m_AlignmentCollection)
            {
                xmlGeom.Draw(g, properties);
            }
        }

        public XmlAlignment GetAlignment(string name)
        {
            // Linear scan returning the first alignment whose name matches exactly and
            // case-sensitively; null when none does.
            foreach (XmlAlignment align in m_AlignmentCollection)
            {
                if (align.Name == name)
                {
                    return align;
                }
            }
            return null;
        }

        /// <summary>
        /// An alignment set has no single geometry, so callers must work on the individual
        /// alignments instead.
        /// </summary>
        public override IGeometry GetGeometry()
        {
            throw new System.NotSupportedException();
        }

        public bool HasCrossSections()
        {
            // True as soon as one alignment has cross sections or tunnel profiles; an empty set
            // gives false.
            foreach (XmlAlignment align in m_AlignmentCollection)
            {
                if (align.CrossSects != null || align.TunnelProfiles != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
