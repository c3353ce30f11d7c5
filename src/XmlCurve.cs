/*
 * Represents a LandXML Curve segment backed by a CircularArc kept in the base's m_Geometry. Read
 * takes the rotation and length attributes and then the Start, Center and End child points. It
 * derives the radius from center to start and recomputes the angles. Write emits the header and
 * the three points in Start, Center, End order. Draw samples the arc into points sized by
 * CalcDivisions, or falls back to a straight XmlLine when two segments or fewer would do.
 */
using System;
using System.Xml;
using System.Drawing;
using SD = System.Diagnostics;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml {

	// TagName = "Curve"
	public sealed class XmlCurve : XmlSegment {
		#region fields attributes nodes

		public const string CurveTag = "Curve";

		#endregion

		#region properties

		public override string Tag
		{
			get { return CurveTag; }
		}

		public CircularArc Geometry
		{
			get { return (CircularArc)base.m_Geometry; }
			set { base.m_Geometry = value; }
		}

		#endregion

		#region constructors

		public XmlCurve() : base()
		{
			base.m_Geometry = new CircularArc();
		}

		public XmlCurve(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlCurve(XmlCurve other)
			: base(other)
		{
			// Angles are recomputed on the cloned arc from its points.
			if (other.Geometry != null) {
				base.m_Geometry = (CircularArc)other.Geometry.Clone();
				Geometry.ComputeAngles();
			}
		}

		#endregion

		#region methods

		public override object Clone()
		{
			return new XmlCurve(this);
		}

		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);

			// Any rot value other than the clockwise one, including a missing attribute, gives a
			// counter-clockwise arc.
			if (oNode.GetAttribute(RotAttr) == XmlCurve.CwValue) {
				Geometry.IsClockwise = true;
			} else {
				Geometry.IsClockwise = false;
			}

			double length = double.NaN;
			string attribute = oNode.GetAttribute(LengthAttr);
			if (!string.IsNullOrEmpty(attribute)) {
				length = XmlConvert.ToDouble(attribute);
			}

			// For a self-closing element no points are read, and the radius and angles are not
			// derived.
			if (oNode.IsEmptyElement) return;

			// Reads until a node named Curve, normally the end tag, so child points may come in
			// any order; a missing child leaves that point as it was.
			while (oNode.Read() && oNode.Name != XmlCurve.CurveTag) {
				switch (oNode.Name) {
					case XmlCurve.StartTag:
						Geometry.PointStart = XmlUtils.GetPoint(oNode);
						break;

					case XmlCurve.EndTag:
						Geometry.PointEnd = XmlUtils.GetPoint(oNode);
						break;

					case XmlCurve.CenterTag:
						Geometry.Center = XmlUtils.GetPoint(oNode);
						break;
				}
			}

			// The radius is the absolute distance from Center to PointStart; the radius attribute
			// itself is never read.
			Geometry.Radius = Math.Abs(Geometry.Center.ClosestDistance(Geometry.PointStart, true));
			Geometry.ComputeAngles();

			// in PLANT3D when start and end point are equal, the curve is empty, just one point
			if (!double.IsNaN(length) && Geometry.PointStart.Equals(Geometry.PointEnd) && Math.Abs(length) < 1.0E-9) {
				SetEmptyCurve();
			}
		}

		public override void Write(XmlTextWriter writer, WriteMethod method)
		{
			WriteHeader(writer, method);
			XmlUtils.WritePoint(writer, StartTag, Geometry.PointStart);
			XmlUtils.WritePoint(writer, CenterTag, Geometry.Center);
			XmlUtils.WritePoint(writer, EndTag, Geometry.PointEnd);
			writer.WriteEndElement();
		}

		public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
		{
			writer.WriteStartElement(XmlCurve.CurveTag);

			base.WriteHeader(writer, method);

			writer.WriteStartAttribute(RotAttr, null);
			writer.WriteString((this.Geometry.IsClockwise) ? XmlCurve.CwValue : XmlCurve.CCwValue);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(RadiusAttr, null);
			writer.WriteString(ToString(this.Geometry.Radius));
			writer.WriteEndAttribute();

			writer.WriteStartAttribute(LengthAttr, null);
			writer.WriteString(ToString(this.Geometry.Length));
			writer.WriteEndAttribute();
		}

		public override void Draw(Graphics g, XmlDrawProperties prop)
		{
			// In real units
			double vert_length = prop.TransformY(Geometry.PointStart.Y + Geometry.Radius) - prop.TransformY(Geometry.PointStart.Y);

			// Scale
			double scale = vert_length / Geometry.Radius;
			int segments = CalcDivisions(scale, Geometry.Radius, Geometry.Length);
			// At two segments or fewer, the arc is drawn as a straight line between its endpoints
			// with the same station and colour.
			if (segments <= 2) {
				new XmlLine() { Geometry = { PointStart = Geometry.PointStart, PointEnd = Geometry.PointEnd }, StaStart = StaStart, LGOColor = LGOColor }.Draw(g, prop);
				return;
			}

			Point[] pts = new Point[segments + 1];
			pts[0].X = (int)prop.TransformX(Geometry.PointStart.X);
			pts[0].Y = (int)prop.TransformY(Geometry.PointStart.Y);

			double length = Geometry.Length / segments;

			double dist = 0.0;
			// Interior points are sampled at equal steps of Length/segments. The two ends are set
			// from PointStart and PointEnd directly, so the curve meets its neighbours exactly.
			for (int i = 1; i < segments; i++) {
				dist += length;
				Point3D pt = this.Geometry.ComputePointAlong(dist);
				pts[i].X = (int)prop.TransformX(pt.X);
				pts[i].Y = (int)prop.TransformY(pt.Y);
			}

			pts[segments].X = (int)prop.TransformX(Geometry.PointEnd.X);
			pts[segments].Y = (int)prop.TransformY(Geometry.PointEnd.Y);

			Pen pen = prop.GetPen(this.LGOColor);

			g.DrawCurve(pen, pts);

			base.Draw(g, prop);
		}

		public override Geometry.IGeometry GetGeometry()
		{
			return Geometry;
		}

		#endregion

		#region static methods

		/// <summary>Calc number of segment</summary>
		/// <param name="scale">Scale In pixel unit</param>
		/// <param name="radius">Radius</param>
		/// <param name="length">Length</param>
		public static int CalcDivisions(double scale, double radius, double length)
		{
			double distance;
			int segments = 2; // At least two picture point

			if (scale != 0) {
				float pxRadius = (float)Math.Abs(radius * scale);
				float pxLength = (float)Math.Abs(length * scale);
				// angle is the step at which the chord strays 2 pixels from the arc (r(1 -
				// cos(a/2)) = 2), and distance is its arc length in pixels. Example: pxRadius 100
				// gives angle ≈ 0.4006 and distance ≈ 40.06, so a pxLength of 200 gives 2 + 4 = 6
				// segments. A pixel radius below 1 makes Acos return NaN, the test fails, and 2 is
				// kept.
				double angle = 2 * Math.Acos(1f - (2f / pxRadius));
				distance = pxRadius * angle;

				if (distance > 0 && distance < pxLength) {
					segments = 2 + (int)(pxLength / distance);
				}				
			}

			return segments;
		}

		#endregion

		public void SetEmptyCurve() {
			if (Geometry.PointStart.Equals(Geometry.PointEnd)) {
				// The end point is moved 1e-11 times the radius along the arc so that start and
				// end differ.
				double distance = 1.0E-11 * Geometry.Radius;
				Point3D point = this.Geometry.ComputePointAlong(distance);

				Geometry.PointEnd = point;
				Geometry.ComputeAngles();
			}
		}

	}   // XmlCurve
}
