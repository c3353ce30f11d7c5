/*
 * Represents a LandXML Spiral segment whose geometry is a Clothoid kept in the base's m_Geometry,
 * plus the schema spiral type. Read parses type, rotation, length, start and end radii, start
 * direction and constant from attributes. It then reads the Start, End and PI child points and
 * finally chooses the start direction. WriteHeader mirrors those attributes, writing INF for
 * infinite radii, and Write adds only the Start and End points. Draw samples the spiral the same
 * way as a curve, using the tighter radius to choose the number of segments.
 */
using System;
using System.Xml;
using System.Drawing;
using SD = System.Diagnostics;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml {
	// TagName="Spiral"
	public sealed class XmlSpiral : XmlSegment {

		#region fields attributes nodes

		// 
		//		<xsd:simpleType name="spiralType">(14)
		//			<xsd:restriction base="xsd:NMTOKEN">
		//				<xsd:enumeration value="biquadratic"/>
		//				<xsd:enumeration value="bloss"/>
		//				<xsd:enumeration value="clothoid"/>
		//				<xsd:enumeration value="cosine"/>
		//				<xsd:enumeration value="cubic"/>
		//				<xsd:enumeration value="sinusoid"/>
		//				<xsd:enumeration value="revBiquadratic"/>
		//				<xsd:enumeration value="revBloss"/>
		//				<xsd:enumeration value="revCosine"/>
		//				<xsd:enumeration value="revSinusoid"/>
		//				<xsd:enumeration value="sineHalfWave"/>
		//				<xsd:enumeration value="biquadraticParabola"/>
		//				<xsd:enumeration value="cubicParabola"/>
		//				<xsd:enumeration value="japaneseCubic"/>
		//				<xsd:enumeration value="radioid"/>
		//				<xsd:enumeration value="weinerBogen"/>
		//			</xsd:restriction>
		//		</xsd:simpleType>
		public enum SpiralType {
			/// <summary>
			/// None is the value for elements without spiType. The other names must match the
			/// schema values exactly, because Read parses the attribute by name and WriteHeader
			/// writes the name back.
			/// </summary>
			None,
			biquadratic,
			bloss,
			clothoid,
			cosine,
			cubic,
			sinusoid,
			revBiquadratic,
			revBloss,
			revCosine,
			revSinusoid,
			sineHalfWave,
			biquadraticParabola,
			cubicParabola,
			japaneseCubic,
			radioid,
			weinerBogen
		}


		public const string SpiralTag = "Spiral";
		public const string SpiTypeAttr = "spiType";
		public const string DirStartAttr = "dirStart";
		public const string ConstantAttr = "constant";

		private SpiralType m_SpiType;

		#endregion

		#region properties

		public override string Tag
		{
			get { return SpiralTag; }
		}

		public Clothoid Geometry
		{
			get { return (Clothoid)base.m_Geometry; }
			set { base.m_Geometry = value; }
		}

		public SpiralType SpiType
		{
			get { return m_SpiType; }
			set { m_SpiType = value; }
		}

		#endregion

		#region constructors

		public XmlSpiral() : base()
		{
			m_Geometry = new Clothoid();
		}

		public XmlSpiral(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlSpiral(XmlSpiral other)
			: base(other)
		{
			if (other.Geometry != null) this.m_Geometry = (Clothoid)other.Geometry.Clone();
			m_SpiType = other.SpiType;
		}

		#endregion

		#region methods

		public override object Clone()
		{
			return new XmlSpiral(this);
		}

		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);

			double dirStart = double.NaN;
			string attribute;

			if (oNode.HasAttributes) {
				attribute = oNode.GetAttribute(SpiTypeAttr);
				if (!string.IsNullOrEmpty(attribute)) {
					// Enum.Parse is case-sensitive here, so an unknown or differently cased
					// spiType throws ArgumentException.
					this.m_SpiType = (SpiralType)Enum.Parse(typeof(SpiralType), attribute);
				}

				if (oNode.GetAttribute(RotAttr) == XmlSpiral.CwValue) {
					this.Geometry.IsClockwise = true;
				} else {
					this.Geometry.IsClockwise = false;
				}

				this.Geometry.Length = XmlConvert.ToDouble(oNode.GetAttribute(LengthAttr));

				// The literal INF marks a tangent end and becomes positive infinity. Any other
				// value is parsed as a number, so the radius attribute must be present.
				if (oNode.GetAttribute(RadiusStartAttr) == InfValue) {
					this.Geometry.RadiusStart = double.PositiveInfinity;
				} else {
					this.Geometry.RadiusStart = XmlConvert.ToDouble(oNode.GetAttribute(RadiusStartAttr));
				}

				if (oNode.GetAttribute(RadiusEndAttr) == InfValue) {
					this.Geometry.RadiusEnd = double.PositiveInfinity;
				} else {
					this.Geometry.RadiusEnd = XmlConvert.ToDouble(oNode.GetAttribute(RadiusEndAttr));
				}

				attribute = oNode.GetAttribute(DirStartAttr);
				if (!string.IsNullOrEmpty(attribute)) {
					dirStart = XmlConvert.ToDouble(attribute);
				}

				attribute = oNode.GetAttribute(ConstantAttr);
				if (!string.IsNullOrEmpty(attribute)) {
					this.Geometry.Parameter = XmlConvert.ToDouble(attribute);
				}
			}

			// A self-closing element returns before the direction is chosen, so a parsed dirStart
			// is not applied.
			if (oNode.IsEmptyElement) return;

			Point3D pPI = new Point3D();

			// Start and End are matched with XmlCurve's tag names, and reading stops at the node
			// named Spiral.
			while (oNode.Read() && oNode.Name != XmlSpiral.SpiralTag) {

				switch (oNode.Name) {
					case XmlCurve.StartTag:
						this.Geometry.PointStart = XmlUtils.GetPoint(oNode);
						break;

					case XmlCurve.EndTag:
						this.Geometry.PointEnd = XmlUtils.GetPoint(oNode);
						break;

					case XmlSpiral.PiTag:
						pPI = XmlUtils.GetPoint(oNode);
						break;
				}
			}

			// Direction priority: the azimuth from PointStart to the PI point when a PI child was
			// read, else the dirStart attribute, else 0. With both a PI and dirStart present, the
			// PI wins.
			if (!pPI.IsEmpty) {
				this.Geometry.Direction = this.Geometry.PointStart.AzimutTo(pPI);
			} else if (!double.IsNaN(dirStart)) {
				this.Geometry.Direction = dirStart;
			} else {
				this.Geometry.Direction = 0.0;
			}
		}

		public override void Write(XmlTextWriter writer, WriteMethod method)
		{
			WriteHeader(writer, method);
			XmlUtils.WritePoint(writer, StartTag, Geometry.PointStart);
			XmlUtils.WritePoint(writer, EndTag, Geometry.PointEnd);
			writer.WriteEndElement();
		}

		public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
		{
			writer.WriteStartElement(SpiralTag);

			base.WriteHeader(writer, method);

			writer.WriteStartAttribute(SpiTypeAttr, null);
			writer.WriteString(this.m_SpiType.ToString());
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(RotAttr, null);
			writer.WriteString((this.Geometry.IsClockwise) ? XmlSpiral.CwValue : XmlSpiral.CCwValue);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(LengthAttr, null);
			writer.WriteString(ToString(this.Geometry.Length));
			writer.WriteEndAttribute();

			// An infinite radius, a tangent end, is written as the schema's INF that Read checks for.
			writer.WriteStartAttribute(RadiusStartAttr, null);
			writer.WriteString(double.IsInfinity(this.Geometry.RadiusStart) ? InfValue : ToString(this.Geometry.RadiusStart));
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(RadiusEndAttr, null);
			writer.WriteString(double.IsInfinity(this.Geometry.RadiusEnd) ? InfValue : ToString(this.Geometry.RadiusEnd));
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(DirStartAttr, null);
			// dirStart is always written from Direction, even when that was derived from a PI
			// point.
			writer.WriteString(ToString(this.Geometry.Direction));
			writer.WriteEndAttribute();
		}

		public override void Draw(Graphics g, XmlDrawProperties prop)
		{
			double radius;

			// The smaller absolute radius, the tighter bend, sets the division count, and the
			// larger is used if that one is zero. An infinite tangent end is therefore passed
			// over: INF and 200 give 200.
			radius = Math.Min(Math.Abs(this.Geometry.RadiusStart), Math.Abs(this.Geometry.RadiusEnd));
			if (radius == 0.0) radius = Math.Max(Math.Abs(this.Geometry.RadiusStart), Math.Abs(this.Geometry.RadiusEnd));

			// In real ucits
			double vert_length = prop.TransformY(this.Geometry.PointStart.Y + radius) - prop.TransformY(this.Geometry.PointStart.Y);

			// Scale
			double scale = vert_length / radius;
			// The pixel scale comes from how the Y transform maps one radius, and CalcDivisions
			// turns it into a step count; two or fewer draws a straight line.
			int segments = XmlCurve.CalcDivisions(scale, radius, Geometry.Length);
			if (segments <= 2) {
				new XmlLine() { Geometry = { PointStart = Geometry.PointStart, PointEnd = Geometry.PointEnd }, StaStart = StaStart, LGOColor = LGOColor }.Draw(g, prop);
				return;
			}

			Point[] pts = new Point[segments + 1];
			pts[0].X = (int)prop.TransformX(this.Geometry.PointStart.X);
			pts[0].Y = (int)prop.TransformY(this.Geometry.PointStart.Y);

			double length = this.Geometry.Length / segments;

			double dist = 0.0;
			for (int i = 1; i < segments; i++) {
				dist += length;
				Point3D pt = this.Geometry.ComputePointAlong(dist);
				// A sample with a NaN X reuses the previous point, so the array still holds
				// segments + 1 valid entries.
				if (!double.IsNaN(pt.X)) {
					pts[i].X = (int)prop.TransformX(pt.X);
					pts[i].Y = (int)prop.TransformY(pt.Y);
				} else {
					pts[i].X = pts[i - 1].X;
					pts[i].Y = pts[i - 1].Y;
				}
			}

			pts[segments].X = (int)prop.TransformX(this.Geometry.PointEnd.X);
			pts[segments].Y = (int)prop.TransformY(this.Geometry.PointEnd.Y);

			Pen pen = prop.GetPen(this.LGOColor);

			g.DrawCurve(pen, pts);

			base.Draw(g, prop);
		}

		public override Geometry.IGeometry GetGeometry()
		{
			return this.Geometry;
		}

		#endregion
	}	// XmlSpiral
}
