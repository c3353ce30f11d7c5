/*
 * Holds a LandXML CircCurve element, an arc given by length and radius, on top of XmlPVI. The
 * reader constructor takes both values from attributes and then hands the node to the base Read.
 * Clone goes through the copy constructor, and WriteHeader appends both attributes after the base
 * header.
 */
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml {
	// TagName = "CircCurve"
	public sealed class XmlCircCurve : XmlPVI {

		#region fields attributes nodes

		public const string CircCurveTag = "CircCurve";
		public const string LengthAttr = "length";
		public const string RadiusAttr = "radius";
		private double _Length;
		private double _Radius;

		#endregion

		#region properties

		public override string Tag
		{
			get { return CircCurveTag; }
		}

		/// <summary>
		/// Arc Length
		/// </summary>
		public double Length
		{
			get { return _Length; }
			set { _Length = value; }
		}

		/// <summary>
		/// Radio del arco.
		/// </summary>
		public double Radius
		{
			get { return _Radius; }
			set { _Radius = value; }
		}

		#endregion

		#region constructors

		public XmlCircCurve()
		{
		}

		public XmlCircCurve(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlCircCurve(XmlCircCurve other) : base(other)
		{
			this._Length = other.Length;
			this._Radius = other.Radius;
		}

		#endregion

		#region methods

		public override object Clone()
		{
			return new XmlCircCurve(this);
		}

		public override void Read(XmlReader oNode)
		{
			// A self-closing element returns before any attribute is read, so length and radius
			// stay at zero and the base Read is not called.
			if (oNode.IsEmptyElement) return;

			if (oNode.HasAttributes) {
				string attribute = oNode.GetAttribute(LengthAttr);
				if (attribute != null) this._Length = XmlConvert.ToDouble(attribute);

				attribute = oNode.GetAttribute(RadiusAttr);
				if (attribute != null) this._Radius = XmlConvert.ToDouble(attribute);
			}

			base.Read(oNode);
		}

		public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
		{
			base.WriteHeader(writer, method);
			// These attributes follow whatever the base header writes, so the base must leave the
			// start tag open.
			writer.WriteAttributeString(LengthAttr, ToString(Length));
			writer.WriteAttributeString(RadiusAttr, ToString(Radius));
		}

		public override string ToString()
		{
			return string.Format("{0} Length: {1:f4} Radius: {2:f4}", base.ToString(), Length, Radius);
		}

		#endregion
	}
}
