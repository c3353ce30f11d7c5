/*
 * Holds the line, irregular-line, curve and spiral children of a CoordGeom element. Read fills the
 * collection from an XmlReader and sets the bounding rectangle, and Write emits the children again
 * inside a CoordGeom element. Draw and GetGeometry hand the work to each child in collection
 * order. FindNearest picks the child whose geometry lies closest to a point.
 */
using System;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for XmlCoordGeom.
	/// </summary>
	public sealed class XmlCoordGeom : XmlSegment
	{

		public const string CoordGeomTag = "CoordGeom";

		private XmlGeometryCollection m_GeometryCollection;

		public override string Tag
		{
			get
			{
				return XmlCoordGeom.CoordGeomTag;
			}
		}

		public XmlGeometryCollection GeometryCollection
		{
			get
			{
				return m_GeometryCollection;
			}
		}

		public XmlCoordGeom() : base()
		{
			m_GeometryCollection = new XmlGeometryCollection();
		}
		public XmlCoordGeom(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		/// <summary>
		/// The copy holds a clone of the source's collection; if the source has none, the field
		/// stays null, which Write allows for.
		/// </summary>
		public XmlCoordGeom(XmlCoordGeom other) :base(other)
		{
			if(other.GeometryCollection != null)
				m_GeometryCollection = (XmlGeometryCollection)other.GeometryCollection.Clone();
		}

		#region ICloneable Members

		public override object Clone()
		{
			return new XmlCoordGeom(this);
		}

		#endregion


		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);
			// An empty element has no children, so the collection stays empty and the bounding
			// rectangle is not set.
			if(oNode.IsEmptyElement)
				return;

			// The first pass sees the CoordGeom node itself and falls to default; reading stops at
			// the next node named CoordGeom, its closing tag.
			do
			{
				switch(oNode.Name)
				{
					case XmlLine.LineTag:
					{
						XmlLine line = new XmlLine(oNode);
						m_GeometryCollection.Add(line);
						line.Parent = this;
						break;
					}
					case XmlIrregularLine.IrregularLineTag:
					{
						XmlIrregularLine line = new XmlIrregularLine(oNode);
						m_GeometryCollection.Add(line);
						line.Parent = this;
						break;
					}
					case XmlCurve.CurveTag:
					{
						XmlCurve curve = new XmlCurve(oNode);
						m_GeometryCollection.Add(curve);
						curve.Parent = this;
						break;
					}
					case XmlSpiral.SpiralTag:
					{
						XmlSpiral spiral = new XmlSpiral(oNode);
						m_GeometryCollection.Add(spiral);
						spiral.Parent = this;
						break;
					}
					default: 
						break;
				}
			}
			while(oNode.Read() && oNode.Name != CoordGeomTag);

			// The bounding rectangle is taken from the collection only after every child has been
			// added.
			m_BoundRect = m_GeometryCollection.BoundRect;
		}
		public override void Write(XmlTextWriter writer, XmlElement.WriteMethod method)
		{
			writer.WriteStartElement(CoordGeomTag);
			if(m_Name != null)
			{
				writer.WriteStartAttribute(XmlElement.NameAttr,null);
				writer.WriteString(m_Name);
				writer.WriteEndAttribute();
			}
			
			if(m_GeometryCollection != null)
			{
				foreach(XmlGeometry geometry in m_GeometryCollection)
				{
					geometry.Write(writer,method);
				}
			}
			writer.WriteEndElement();
		}


		public override void Draw(System.Drawing.Graphics g, XmlDrawProperties properties)
		{
			foreach(XmlGeometry geom in m_GeometryCollection)
			{
				geom.Draw(g,properties);
			}
		}

		public override IGeometry GetGeometry()
		{
			// The polyline is built on the first call and cached, so later calls return the same
			// object. Each child's geometry must be an ISegment, or the cast throws.
			if(m_Geometry == null)
			{
				Polyline polyline = new Polyline();
				foreach(XmlGeometry geom in m_GeometryCollection)
				{
					polyline.Add((ISegment)geom.GetGeometry());
				}
				m_Geometry = polyline;
			}
			return m_Geometry;
		}
		public XmlSegment FindNearest(out double offsetClosest, double x, double y)
		{
			XmlSegment closestSegment = null;
			// If no child yields an ISegment, the method returns null and leaves offsetClosest at
			// double.MaxValue.
			offsetClosest = double.MaxValue;

			Point3D closestPoint;

			Point3D point = new Point3D(x,y);

			double tangentPos;
			double offset = double.MaxValue;	
			ISegment geom;

			foreach(XmlSegment segment in m_GeometryCollection)
			{
				geom = segment.GetGeometry() as ISegment;
				if(geom != null)
				{
					geom.ProjectPoint(out closestPoint, out tangentPos, out offset, point);

					// The strict comparison keeps the earlier segment when offsets tie.
					if(offset < offsetClosest)
					{
						offsetClosest = offset;
						closestSegment = segment;
					}
				}
			}

			return closestSegment;
		}	
	}

}
