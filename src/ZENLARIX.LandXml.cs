/*
 * Provides shared plumbing for LandXml elements: a lazily created singleton that fetches strings,
 * icons and bitmaps from embedded resources, interfaces for elements that read, write and clone
 * themselves as XML and for geometries that also draw, and a comparer that orders elements by
 * source position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Geometry = ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
	#region LandXml Core

	public class Resources {
		private static Resources instance;
		ResourceManager rm;
		public static Resources Instance {
			get {
				// Built on first access; every later call returns that same object.
				if(instance != null) return instance;
				instance = new Resources();
				return instance;
			}
		}
		protected Resources() {
			// Resources are looked up in the assembly of the runtime type.
			rm = new ResourceManager("ZENLARIX.LandXml.Resources", GetType().Assembly);
		}

		public string GetString(string key) { return rm.GetString(key); }
		/// <summary>
		/// A missing key gives null; an object of another type makes the cast throw.
		/// </summary>
		public Icon GetIcon(string key) { return (Icon)rm.GetObject(key); } 
		public Bitmap GetBmp(string key) { return (Bitmap)rm.GetObject(key); } 
		public object GetObject(string key) { return rm.GetObject(key); }
	}

	public interface IXmlElement : ICloneable
	{
		void Read(XmlTextReader reader);
		void Write(XmlTextWriter writer, XmlElement.WriteMethod method);
	};
	
	public interface IXmlGeometry : IXmlElement, ICloneable
	{
		string Name { get; set; }
		Geometry.RectangleD BoundRect { get; }
		bool IsVisible { get; set; }
		bool IsEnable { get; set; }
		void Draw(Graphics g, XmlDrawProperties properties);
		Geometry.IGeometry GetGeometry();
	};

	internal interface IXmlSegment : IXmlGeometry
	{
		double StaStart { get; set; }
	};

	public class XmlElementComparer : IComparer
	{
		public XmlElementComparer()
		{
		}
		// IComparer 接口实现
		int IComparer.Compare(Object obj1, Object obj2) 
		{
			// Any argument that is not an XmlElement makes this cast throw.
			XmlElement ele1 = (XmlElement)obj1;
			XmlElement ele2 = (XmlElement)obj2;

			if (ele1 != null && ele2 != null)
			{
				// Line decides first, then column: (3,10) sorts before (4,1).
				int result = ele1.LineNumber.CompareTo(ele2.LineNumber);
				if (result != 0)
					return result;
				return ele1.LinePosition.CompareTo(ele2.LinePosition);
			}
			// A null element sorts before any non-null one, and two nulls are equal.
			if (ele1 == null && ele2 == null)
				return 0;
			if (ele1 == null && ele2 != null)
				return -1;
			if (ele1 != null && ele2 == null)
				return 1;

			return 0;
		}
	}

	#endregion

	#region Basic delegates
	public delegate float TransformX(double coord);
	public delegate float TransformY(double coord);
	#endregion
}
