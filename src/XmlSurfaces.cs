/*
 * Collects the Surface children of a Surfaces element. Read fills the collection and takes its
 * bounding rectangle, Draw draws each surface in order, and no combined geometry is offered.
 */
using System;
using System.Xml;
using System.Drawing;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for XmlSurfaces.
	/// </summary>
	public sealed class XmlSurfaces : XmlGeometry
	{

		public const string SurfacesTag = "Surfaces";

		private XmlGeometryCollection m_SurfaceCollection;

		public override string Tag
		{
			get
			{
				return XmlSurfaces.SurfacesTag;
			}
		}

		public XmlGeometryCollection SurfaceCollection
		{
			get
			{
				return m_SurfaceCollection;
			}
			set
			{
				m_SurfaceCollection = value; 
			}
		}
		public XmlSurfaces() : base()
		{
			m_SurfaceCollection = new XmlGeometryCollection();
		}
		public XmlSurfaces(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlSurfaces(XmlSurfaces other) :base(other)
		{
			if(other.SurfaceCollection != null)
				m_SurfaceCollection = (XmlGeometryCollection)other.SurfaceCollection.Clone();
		}

		#region ICloneable Members

		public override object Clone()
		{
			return new XmlSurfaces(this);
		}

		#endregion


		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);
			if(oNode.HasAttributes)
			{
				// The name attribute is read after base.Read; an element without attributes keeps
				// the name it already had.
				m_Name = oNode.GetAttribute(NameAttr);
			}
			if(oNode.IsEmptyElement)
				return;

			do
			{
				// The loop starts on the Surfaces node itself, skips non-Surface nodes and stops
				// at the next node named Surfaces.
				switch(oNode.Name)
				{
					case XmlSurface.SurfaceTag:
					{
						XmlSurface surface = new XmlSurface(oNode);
						m_SurfaceCollection.Add(surface);
						surface.Parent = this;
						break;
					}
					default: 
						break;
				}
			}
			while(oNode.Read() && oNode.Name != SurfacesTag);

			m_BoundRect = m_SurfaceCollection.BoundRect;
		}	

		public override void Draw(System.Drawing.Graphics g, XmlDrawProperties properties)
		{
			foreach(XmlGeometry geom in m_SurfaceCollection)
			{
				geom.Draw(g,properties);
			}
		}

		public override IGeometry GetGeometry()
		{
			// Always throws, so callers must not request geometry from this container.
			throw new NotSupportedException();
		}
	}

}
