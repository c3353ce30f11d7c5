/*
 * Represents a LandXML Surface: a name, a Definition that supplies its geometry and bounding
 * rectangle, and lists of boundaries and breaklines created on first access. Read walks the
 * children, building Definition, Boundary and Breakline parts with this surface as their Parent.
 * It then takes the bounding rectangle from the definition and sorts the boundaries. Write nests
 * boundaries and breaklines under SourceData before the definition. Draw renders boundaries, then
 * the definition, then breaklines.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using SD = System.Diagnostics;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml {
	// TagName="Surface"
	public sealed class XmlSurface : XmlGeometry {

		#region fields attributes nodes

		public const string SurfaceTag = "Surface";
		public const string BreaklineTag = "Breakline";

		private XmlDefinition m_Definition;
		private List<XmlBoundary> _Boundaries;
		private List<XmlIrregularLine> _BreakLines;

		#endregion

		#region properties

		public override string Tag
		{
			get { return SurfaceTag; }
		}

		public XmlDefinition Definition
		{
			get { return this.m_Definition; }
			set { this.m_Definition = value; }
		}

		public IList<XmlBoundary> Boundaries
		{
			get
			{
				if (_Boundaries == null) {
					_Boundaries = new List<XmlBoundary>(1);
				}
				return _Boundaries;
			}
		}

		public IList<XmlIrregularLine> BreakLines
		{
			get
			{
				if (_BreakLines == null) {
					_BreakLines = new List<XmlIrregularLine>(5);
				}

				return _BreakLines;
			}
		}

		#endregion

		#region constructors

		public XmlSurface()
		{
			this.m_Definition = new XmlDefinition();
			// The bounding rectangle follows the definition, and Read repeats this after a
			// Definition child replaces it.
			this.m_BoundRect = this.m_Definition.BoundRect;
		}

		public XmlSurface(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlSurface(XmlSurface other)
			: base(other)
		{
			if (other.Definition != null) this.m_Definition = (XmlDefinition)other.Definition.Clone();
			// Boundaries and breaklines are cloned item by item into new lists, so the copy's
			// lists are separate from the source's.
			foreach (XmlBoundary boundary in other.Boundaries) this.Boundaries.Add((XmlBoundary)boundary.Clone());
			foreach (XmlIrregularLine line in other.BreakLines) this.BreakLines.Add((XmlIrregularLine)line.Clone());
		}

		#endregion

		#region methods

		public override object Clone()
		{
			return new XmlSurface(this);
		}

		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);
			// Without attributes, m_Name keeps whatever value it already had.
			if (oNode.HasAttributes)
				this.m_Name = oNode.GetAttribute(NameAttr);

			System.Diagnostics.Trace.WriteLine(string.Format("Reading Surface: '{0}'", m_Name));

			if (oNode.IsEmptyElement) return;

			// Children are dispatched by name, and any other node is read past until a node named
			// Surface, normally the end tag.
			while (oNode.Read() && oNode.Name != SurfaceTag) {
				switch (oNode.Name) {
					case "Definition":
						this.m_Definition = new XmlDefinition(oNode);
						this.m_Definition.Parent = this;
						break;

					case "Boundary":
						XmlBoundary boundary = new XmlBoundary(oNode);
						boundary.Parent = this;
						this.Boundaries.Add(boundary);
						break;

					case XmlSurface.BreaklineTag:
						XmlIrregularLine breakLine = new XmlIrregularLine();
						// The inner loop runs to the Breakline end tag, and point lists in 2D and
						// 3D form are both appended to the same breakline.
						while (oNode.Read() && oNode.Name != XmlSurface.BreaklineTag) {
							switch (oNode.Name) {
								case "PntList2D":
									while (oNode.NodeType != XmlNodeType.Text && !oNode.IsEmptyElement && oNode.NodeType != XmlNodeType.EndElement) oNode.Read();
									// The preceding loop advances to the point list's text. If an
									// empty or self-closing list or an end tag is reached instead,
									// no points are added.
									if (oNode.NodeType != XmlNodeType.Text) break;
									XmlUtils.GetPointCollection(breakLine.Geometry.List, oNode.Value, false);
									oNode.Read();
									break;
								case "PntList3D":
									while (oNode.NodeType != XmlNodeType.Text && !oNode.IsEmptyElement && oNode.NodeType != XmlNodeType.EndElement) oNode.Read();
									if (oNode.NodeType != XmlNodeType.Text) break;
									XmlUtils.GetPointCollection(breakLine.Geometry.List, oNode.Value, true);
									oNode.Read();
									break;
							}
						}

						// Breaklines read from the file are given the fixed colour 9.
						breakLine.LGOColor = 9;
						breakLine.Parent = this;
						this.BreakLines.Add(breakLine);
						break;
				}
			}

			// Taken after the loop because a Definition child replaces the one built by the
			// constructor.
			m_BoundRect = m_Definition.BoundRect;
			// Sorting uses XmlBoundary's own comparison, so boundaries end up in that order rather
			// than file order.
			if (this._Boundaries != null) this._Boundaries.Sort();
		}

		public override void Write(XmlTextWriter writer, WriteMethod method)
		{
			WriteHeader(writer, method);
			writer.WriteStartElement("SourceData");
			writer.WriteStartElement("Boundaries");
			// Boundaries and breaklines sit inside SourceData, the Definition follows it, and the
			// final end element closes the Surface tag opened by WriteHeader.
			foreach (XmlBoundary boundary in this.Boundaries) boundary.Write(writer, method);
			writer.WriteEndElement();
			writer.WriteStartElement("Breaklines");
			foreach (XmlIrregularLine line in this.BreakLines) {
				writer.WriteStartElement(BreaklineTag);
				XmlUtils.WritePointList(writer, line.Geometry.List);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			this.m_Definition.Write(writer, method);
			writer.WriteEndElement();
		}

		public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
		{
			WriteSurfaceTag(writer);
		}

		public override void Draw(Graphics g, XmlDrawProperties properties)
		{
			if (this._Boundaries != null) {
				foreach (XmlBoundary boundary in this._Boundaries) {
					boundary.Draw(g, properties);
				}
			}

			this.m_Definition.Draw(g, properties);

			if (this._BreakLines != null) {
				foreach (XmlIrregularLine line in this._BreakLines) {
					line.Draw(g, properties);
				}
			}
		}

		public override Geometry.IGeometry GetGeometry()
		{
			return this.m_Definition.GetGeometry();
		}

		private void WriteSurfaceTag(XmlTextWriter writer)
		{
			writer.WriteStartElement(SurfaceTag);

			if (this.m_Name != null) {
				writer.WriteStartAttribute(NameAttr, null);
				writer.WriteString(this.m_Name);
				writer.WriteEndAttribute();
			}
		}

		#endregion
	}
}
