/*
 * Stores one profile vertical point as a station and a height, read from and written as the
 * element's text.
 */
using System;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for XmlPVI.
	/// </summary>
	public class XmlPVI : XmlElement
	{
		public const string PviTag = "PVI";

		private double _Station;
		private double _Height;

		public override string Tag
		{
			get { return PviTag; }
		}
		public double Station
		{
			get
			{
				return _Station; 
			}
			set
			{
				_Station = value; 
			}
		}
		public double Height
		{
			get
			{
				return _Height; 
			}
			set
			{
				_Height = value; 
			}
		}
		public XmlPVI() : base()
		{
		}

		public XmlPVI(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlPVI(XmlPVI other) : base(other)
		{
			_Station = other.Station;
			_Height = other.Height;
		}

		#region ICloneable Members

		public override object Clone()
		{
			return new XmlPVI(this);
		}

		#endregion

		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);
			// An empty element leaves station and height unchanged, which is zero on a new
			// instance.
			if(oNode.IsEmptyElement)
				return;

			// The station comes from the parsed point's Y and the height from its X.
			Point3D point = XmlUtils.GetPoint(oNode);
			_Station = point.Y;
			_Height = point.X;
		}

		/// <summary>
		/// Station first, as Read takes it.
		/// </summary>
		protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
		{
			writer.WriteString(ToString(_Station) + " " + ToString(_Height));
		}

		public override string ToString()
		{
			// Shows four decimals each; for example, station 12.5 and height 3 give "Station:
			// 12.5000 Height: 3.0000".
			return string.Format("Station: {0:f4} Height: {1:f4}",Station,Height);
		}
	}
}
