/*
 * Bundles the pens, brush, font, per-feature draw settings and coordinate transforms that drawing
 * code reads, plus a static palette of 49 pens shared by every instance. The static constructor
 * builds the palette once. ToLGOPen maps a packed RGB value onto a palette index by rounding each
 * channel to a step of 32, and LGOPen and GetPen turn indexes into pens. Instances own their
 * default pens, brush and font, which Dispose releases, while palette pens are never disposed
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Indexes of the LGO palette that CreateLGOPenCollection builds.
	/// </summary>
	public static class PenColor
	{
		/// <summary>
		/// Index 25 is the last entry of the 18–25 run, the colour (255, 255, 0).
		/// </summary>
		public const int YELLOW = 25;
	}

	/// <summary>
	/// Summary description for XmlDrawProperties.
	/// </summary>
	public class XmlDrawProperties : IDisposable, ICloneable
	{
		private DrawPropertyPoint m_CgPoint;
		private DrawPropertySegment m_PlanFeature;
		private DrawPropertySegment m_Parcel;
		private DrawPropertySegment m_Alignment;
		private DrawPropertyPoint m_Points;
		private DrawPropertySegment m_Segments;

		private TransformCoord m_TransformX;
		private TransformCoord m_TransformY;
		public double m_Scale;
		// Default colors
		private Pen m_Pen;
		private Pen m_PenResalt;

		/// <summary>
		/// Filled once by the static constructor and shared by all instances; no instance replaces
		/// it.
		/// </summary>
		private static List<Pen> m_LGOPenCollection;
		private Brush m_Brush;
		private Font m_Font;
		#region Properties
		public DrawPropertyPoint XmlCgPoint
		{
			get
			{
				return m_CgPoint; 
			}
			set
			{
				m_CgPoint = value; 
			}
		}

		public DrawPropertySegment XmlPlanFeature
		{
			get
			{
				return m_PlanFeature; 
			}
			set
			{
				m_PlanFeature = value; 
			}
		}

		public DrawPropertySegment XmlParcel
		{
			get
			{
				return m_Parcel; 
			}
			set
			{
				m_Parcel = value; 
			}
		}

		public DrawPropertySegment XmlAlignment
		{
			get
			{
				return m_Alignment; 
			}
			set
			{
				m_Alignment = value; 
			}
		}
		public DrawPropertyPoint Points
		{
			get
			{
				return m_Points; 
			}
			set
			{
				m_Points = value; 
			}
		}

		public DrawPropertySegment Segments
		{
			get
			{
				return m_Segments; 
			}
			set
			{
				m_Segments = value; 
			}
		}
		public TransformCoord TransformX
		{
			get
			{
				return m_TransformX; 
			}
			set
			{
				m_TransformX = value; 
			}
		}

		public TransformCoord TransformY
		{
			get
			{
				return m_TransformY; 
			}
			set
			{
				m_TransformY = value; 
			}
		}
		public double Scale
		{
			get
			{
				return m_Scale; 
			}
		}

		public Pen Pen
		{
			get
			{
				return m_Pen; 
			}
			set
			{
				m_Pen = value; 
			}
		}

		public Pen PenResalt
		{
			get
			{
				return m_PenResalt; 
			}
			set
			{
				m_PenResalt = value; 
			}
		}

		public static List<Pen> LGOPens
		{
			get
			{
				return m_LGOPenCollection;
			}
		}

		public Brush Brush
		{
			get
			{
				return m_Brush; 
			}
			set
			{
				m_Brush = value; 
			}
		}

		public Font Font
		{
			get
			{
				return m_Font; 
			}
			set
			{
				m_Font = value; 
			}
		}
		#endregion Properties
		static XmlDrawProperties()
		{
			CreateLGOPenCollection();
		}
		public XmlDrawProperties()
		{
			m_Points = new DrawPropertyPoint();
			m_Segments = new DrawPropertySegment();

			m_CgPoint = new DrawPropertyPoint();
			m_PlanFeature = new DrawPropertySegment();
			m_Parcel = new DrawPropertySegment();
			m_Alignment = new DrawPropertySegment();

			m_Pen = new Pen(Brushes.Green);
			m_PenResalt = new Pen(Brushes.Magenta);	
			m_Font = new Font("Arial",8f);
		}

		/// <summary>
		/// Clones every member it copies, so each copy can be disposed on its own. Brush and the
		/// scale are not carried over, and every non-transform member of other must be non-null.
		/// </summary>
		public XmlDrawProperties(XmlDrawProperties other)
		{
			m_Points = (DrawPropertyPoint)other.Points.Clone();
			m_Segments = (DrawPropertySegment)other.Segments.Clone();
			
			m_CgPoint = (DrawPropertyPoint)other.XmlCgPoint.Clone();
			m_PlanFeature = (DrawPropertySegment)other.XmlPlanFeature.Clone();
			m_Parcel = (DrawPropertySegment)other.XmlParcel.Clone();
			m_Alignment = (DrawPropertySegment)other.XmlAlignment.Clone();

			m_Pen = (Pen)other.Pen.Clone();
			m_PenResalt = (Pen)other.PenResalt.Clone();	
			m_Font = (Font)other.Font.Clone();	

			// Transforms that were never set stay unset in the copy.
			if (other.TransformX != null) m_TransformX = (TransformCoord)other.TransformX.Clone();
			if (other.TransformY != null) m_TransformY = (TransformCoord)other.TransformY.Clone();
		}

		#region ICloneable Members

		public object Clone()
		{
			return new XmlDrawProperties(this);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases only this instance's pens, brush and font; the shared palette pens stay alive.
		/// </summary>
		public void Dispose()
		{
			if(m_Pen!=null)
				m_Pen.Dispose();
			if(m_PenResalt!=null)
				m_PenResalt.Dispose();
			if(m_Brush!=null)
				m_Brush.Dispose();
			if(m_Font!=null)
				m_Font.Dispose();
		}
		#endregion

		#region Functions

		private static void CreateLGOPenCollection()
		{
			// Entries are appended in index order, so each loop's position fixes the indexes
			// ToLGOPen returns. The runs add 8, 1, 8, 1, 8, 7, 8, 7 and 1 entries, 49 in all.
			m_LGOPenCollection = new List<Pen>(50);

			// Colors 0-7
			int nColor = 0;
			for( ; nColor <= 224; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(nColor,nColor,nColor)));
			}

			m_LGOPenCollection.Add(new Pen(Color.FromArgb(255,255,255)));
			// Colors 9-16 (Red)
			for(nColor=0 ; nColor <= 224; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(255,nColor,0)));
			}
			m_LGOPenCollection.Add(new Pen(Color.FromArgb(0,255,0)));
			// Colors 18-25 FF
			for(nColor=31 ; nColor <= 255; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(nColor,255,0)));
			}
			// Colors 26-32 00
			for(nColor=32 ; nColor <= 224; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(0,255,nColor)));
			}
			// Colors 33-40
			for(nColor=31 ; nColor <= 255; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(0,nColor,255)));
			}
			// Colors 41-47
			for(nColor=32 ; nColor <= 224; nColor +=32)
			{
				m_LGOPenCollection.Add(new Pen(Color.FromArgb(nColor,0,255)));
			}
			m_LGOPenCollection.Add(new Pen(Color.FromArgb(255,0,255)));
		}
		public Pen LGOPen(ulong colorRGB)
		{
			return m_LGOPenCollection[ToLGOPen(colorRGB)];
		}

		/// <summary>
		/// A valid palette index gives a palette pen, -2 gives PenResalt, and any other value, such
		/// as -1 from GetLGOPen, gives the default Pen.
		/// </summary>
		public Pen GetPen(int idx)
		{
			if(idx>=0 && idx < LGOPens.Count)
				return LGOPens[idx];
			if(idx==-2)
				return m_PenResalt;
			return m_Pen;
		}

		public IEnumerable<Pen> GetLGOPens()
		{
			foreach(Pen p in LGOPens)
				yield return p;
		}

		/// <summary>
		/// Matches exactly: the colour must equal a palette entry channel for channel, or the
		/// result is -1. For example, 0x00FFFF (red 255, green 255) matches index 25.
		/// </summary>
		public static int GetLGOPen(int colorRGB)
		{
			int red = colorRGB & 255;
			int green = (colorRGB >> 8) & 255;
			int blue = (colorRGB >> 16) & 255;

			Color cr;
			for(int i = 0; i< LGOPens.Count; i++)
			{
				cr = LGOPens[i].Color;
				if(cr.R == red && cr.B == blue && cr.G == green)
					return i;
			
			}
			return -1;
		}

		public static int ToLGOPen(ulong colorRGB)
		{
			if(colorRGB == 0)                              // Black
				return 0;
			if( colorRGB == 0xFFFFFF)                      // White
				return 8;

			// Channels are packed with red in the low byte, green in the next byte and blue in the
			// third.
			int red = (int)(colorRGB & 0xFF);
			int green = (int)((colorRGB >> 8) & 0xFF);
			int blue = (int)((colorRGB >> 16) & 0xFF);

			int red20 = RoundColorX20(red);
			int green20 = RoundColorX20(green);
			int blue20 = RoundColorX20(blue);
			
			if(red20 == green20 && red20 == blue20) // Gray Tones
			{
				// For grays, 100 rounds to 96 and gives index 3, while 255 gives 1 + 7 = 8, the
				// white entry.
				return (red20==255 ? 1 : 0) + (red20 / 32);
			}
			else if(red20 == 255 && blue20 == 0 && green20 != 255)   // Red Tones
			{
				// For red tones, green 64 gives 9 + 2 = 11, the (255, 64, 0) entry.
				return 9 + (green20 / 32);
			}
			else if(green20== 255 && blue20 != 255)
			{
				// For yellow-greens, red 255 gives 17 + 1 + 7 = 25, and red 0 gives 17, pure
				// green.
				if( blue20 == 0)
					return 17 + (red20 == 255 ? 1 : 0) + (red20 / 32);
				// For green-cyans, blue 96 gives 25 + 3 = 28, the (0, 255, 96) entry.
				if(red20 == 0)
					return 25 + blue20 / 32;
			}
			else if(blue20 == 255)
			{
				// Pure blue is not in the palette; it takes the nearest entry, 33.
				if(red20 == 0)
					return 32 + (green20 == 255 ? 1 : 0) + (Math.Max(green20, 32) / 32);
				// For violets, red 128 gives 40 + 4 = 44, the (128, 0, 255) entry.
				if(green20 == 0)
					return 40 + (red20 == 255 ? 1 : 0) + (red20/32);
			}
			// A colour that fits no run falls back to index 0, black. For example, green 255 with
			// red and blue near 128 enters the green branch but matches neither case there.
			return 0;
		}

		/// <summary>
		/// Rounds a channel to the nearest multiple of 32, with ties going down, and maps anything
		/// above 240 to 255. For example, 200 gives 192, 48 gives 32, 49 gives 64 and 241 gives
		/// 255.
		/// </summary>
		public static int RoundColorX20(int color)
		{
			if(color > 240)
				return 255;
			int rest = color % 32;
			
			if(rest != 0)
			{
				if(rest <= 16)
					color -= rest;
				else
					color += (32 - rest);
			}
			if(color > 240)
				return 255;
			return color;
		}
		#endregion

	}
}
