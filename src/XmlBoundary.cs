using System;
using System.Diagnostics;
using System.Drawing;
using System.Xml;

using ZENLARIX.Geometry;
using ZENLARIX.LandXml;

namespace ZENLARIX.LandXml
{
  /// <summary>
  /// <label id="DescBoundary"/>
  /// </summary>
  public sealed class XmlBoundary : XmlGeometry, IComparable<XmlBoundary>
  {
        /// <summary>Xml name for this feature.</summary>
        public const  string BoundaryTag = "Boundary";

        /// <summary>Xml name for this feature.</summary>
        public override string Tag { get { return BoundaryTag; } }

        /// <summary><see cref="MultipointLine"/> geometry.</summary>
        public new ZENLARIX.Geometry.MultipointLine Geometry
        {
            // The cast assumes m_Geometry holds a MultipointLine, which the constructors set up.
            // Assigning any other geometry through the base would make this getter throw.
            get { return (ZENLARIX.Geometry.MultipointLine)m_Geometry; }
            set { m_Geometry = value; }
        }

        /// <summary>Describes the boundary type of the surface. Boundary types may be outer.</summary>
        public const string BndTypeAttr = "bndType";

        /// <summary>If edgeTrim is set to true, the boundary applies to the existing data collection and generally will represent imported boundaries.</summary>
        public const string EdgeTrimAttr = "edgeTrim";

        /// <summary>
        /// The boundary type defaults to Outer, the first enum value, when the attribute is absent.
        /// </summary>
        BoundaryType _BoundaryType;

        /// <summary>Describes the boundary type of the surface. Boundary types may be outer.</summary>
        public BoundaryType BndType
        {
            get { return _BoundaryType; }
            set { _BoundaryType = value; }
        }

        bool _EdgeTrim;

        /// <summary>If edgeTrim is set to true, the boundary applies to the existing data collection and generally will represent imported boundaries.</summary>
        public bool EdgeTrim
        {
            get { return _EdgeTrim; }
            set { _EdgeTrim = value; }
        }

        /// <summary>
        /// A boundary type outer designates the exterior boundary of a surface.
        /// A boundary type void designates an area within an outer boundary where the surface is disconnected.
        /// A boundary type island designates an interior connected area of a surface that is disconnected from the outer boundary.
        /// </summary>
        public enum BoundaryType
        {
            /// <summary>
            /// A boundary type outer designates the exterior boundary of a surface.
            /// </summary>
            Outer,

            /// <summary>
            /// A boundary type void designates an area within an outer boundary where the surface is disconnected.
            /// </summary>
            Void,
            
            /// <summary>
            /// A boundary type island designates an interior connected area of a surface that is disconnected from the outer boundary.
            /// </summary>
            Island
        }

        // ===========================================================
        //                          Constructor
        // ===========================================================
        #region Constructor
        public XmlBoundary()
            : base()
        {
            this.m_Geometry = new ZENLARIX.Geometry.MultipointLine();
        }

        public XmlBoundary(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        public XmlBoundary(XmlBoundary other)
            : base (other)
        {
            if (other.Geometry != null)
            {
                this.m_Geometry = (ZENLARIX.Geometry.MultipointLine)other.Geometry.Clone();
            }
            _BoundaryType = other.BndType;
            _EdgeTrim = other.EdgeTrim;
        }
        #endregion

        // ===========================================================
        //                            Clone
        // ===========================================================
        #region Clone
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new XmlBoundary(this);
        }
        #endregion

        // ===========================================================
        //                            Read
        // ===========================================================
        #region Read
        //Name	Type	Use	Annotation
        //edgeTrim	xs:boolean	optional	
        //  If edgeTrim is set to true, the boundary applies to the existing data collection and generally will represent imported boundaries.
        //bndType	Surface.BoundaryType	optional	
        //  Describes the boundary type of the surface. Boundary types may be outer,
        //NameA					optional	attributeGroup="NameA"

        //Element
        //    PntList2D

        public override void Read(XmlReader oNode)
        {
			base.Read(oNode);

			if (oNode.HasAttributes)
			{
				// The name is overwritten with the attribute value, which becomes null if the
				// attribute is absent.
				m_Name = oNode.GetAttribute(NameAttr);

                string value = oNode.GetAttribute(BndTypeAttr);
                // Parsing ignores case, but a value outside Outer, Void or Island makes Enum.Parse
                // throw.
                if (!String.IsNullOrEmpty(value))
                    _BoundaryType = (BoundaryType)Enum.Parse(typeof(BoundaryType), value, true);

                value = oNode.GetAttribute(EdgeTrimAttr);
                if (!String.IsNullOrEmpty(value))
                    _EdgeTrim = String.Equals(value, "true", StringComparison.OrdinalIgnoreCase);

			}

            // An empty Boundary element has no child lists, so reading stops here.
            if (oNode.IsEmptyElement) return;

            while (oNode.Read())
            {
                // This stops at the closing Boundary tag. A nested element with the same name
                // would end the loop early.
                if (oNode.Name == Tag)
                    break;

				switch (oNode.Name)
				{
                    case XmlIrregularLine.PntList2DTag:
	                    // This advances to the text node that holds the coordinates. An empty
	                    // point list element has no text node and adds no points.
	                    while ( XmlNodeType.Text != oNode.NodeType && !oNode.IsEmptyElement && XmlNodeType.EndElement != oNode.NodeType)
	                        oNode.Read();
	                    if (XmlNodeType.Text != oNode.NodeType) break;
                        // The new points are appended to any already in the list, so several lists
                        // in one boundary form one polyline.
                        XmlUtils.GetPointCollection(Geometry.List, oNode.Value, false);
                    	oNode.Read();
						break;
                    case XmlIrregularLine.PntList3DTag:
                        while (XmlNodeType.Text != oNode.NodeType && !oNode.IsEmptyElement && XmlNodeType.EndElement != oNode.NodeType)
                            oNode.Read();
                        if (XmlNodeType.Text != oNode.NodeType) break;
                        XmlUtils.GetPointCollection(Geometry.List, oNode.Value, true);
                        oNode.Read();
                        break;
                }

                // The bounds are refreshed after every node, so they always match the points read
                // so far.
                m_BoundRect = Geometry.BoundRect;
			}

        }

        #endregion

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
            writer.WriteAttributeString(BndTypeAttr, _BoundaryType.ToString().ToLowerInvariant());
            writer.WriteAttributeString(EdgeTrimAttr, _EdgeTrim ? "true" : "false");
        }

        protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
            XmlUtils.WritePointList(writer, Geometry.List);
        }

        // ===========================================================
        //                            Draw
        // ===========================================================
        #region Draw

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            int i = 0;
            // Screen coordinates are truncated to int.
            Point[] points = new Point[Geometry.List.Count];
            
            foreach (ZENLARIX.Geometry.Point3D p in Geometry.List)
            {
                points[i].X = (int)properties.TransformX(p.X);
                points[i].Y = (int)properties.TransformY(p.Y);
                i++;
            }

            // A boundary read from an empty point list has nothing to fill.
            if (points.Length == 0)
                return;

            // The fill colour is chosen by type. Voids and islands are filled as separate
            // polygons, not cut out of the outer fill.
            switch (BndType)
            {
                case BoundaryType.Outer:
                    // Drawing order is the caller's concern. Sorting with CompareTo puts outer
                    // boundaries first, so voids and islands paint over them.
                    g.FillPolygon(Brushes.Aqua, points);
                    break;
                case BoundaryType.Island:
                    g.FillPolygon(Brushes.Teal, points);
                    break;
                case BoundaryType.Void:
                    g.FillPolygon(Brushes.Yellow, points);
                    break;
                default:

                    break;
            }

        }
        #endregion

        public override ZENLARIX.Geometry.IGeometry GetGeometry()
        {
            return Geometry;
        }

        // ===========================================================
        //                             IComparable
        // ===========================================================
        #region IComparable
        int IComparable<XmlBoundary>.CompareTo(XmlBoundary other)
        {
            if (other != null)
            {
                // The ordering is Outer, then Void, then Island. Items of the same type compare
                // equal, so their relative order after sorting is not fixed.
                switch (this.BndType)
                {
                    case XmlBoundary.BoundaryType.Outer:
                        if (other.BndType == BoundaryType.Outer)
                        {
                            return 0;
                        }
                        else
                        {   // Outer - other
                            return -1;
                        }
                    case XmlBoundary.BoundaryType.Void:
                        switch (other.BndType)
                        {
                            case XmlBoundary.BoundaryType.Outer:
                                return 1;
                            case XmlBoundary.BoundaryType.Void:
                                return 0;
                            case XmlBoundary.BoundaryType.Island:
                                return -1;
                            default:
                                Debug.WriteLine("Other Switch");
                                return 0;
                        }
                    case XmlBoundary.BoundaryType.Island:
                        if (other.BndType == BoundaryType.Island)
                            return 0;
                        else
                            return 1;
                    default:
                        return 0;
                }

            }
            // A null argument sorts before this instance.
            return 1;
        }

        #endregion
    } // XmlBoundary
}
