using System;
using System.Drawing;
using ZENLARIX.Diagnostic;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for MakeIcons.
	/// </summary>
	public static class MakeIcons
	{
        public enum Icons { None, Cross, Cross2, Circle, Triangle, Square };

		/// <summary>
		/// Only Cross and Triangle draw anything; other values draw nothing.
		/// </summary>
		public static void DrawIcon( Icons type, Graphics g, int x, int y, Pen pen, Brush brush )
		{
			switch( type )
			{
				case Icons.Cross:
					DrawCross(g, x, y, pen);
					break;
				case Icons.Triangle:
					DrawTriangle( g, x, y, pen, brush );
					break;
			}
		}

        /// <summary>
        /// Draw a cross.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pen"></param>
		public static void DrawCross( Graphics g, int x, int y, Pen pen )
        {
            // Drawing errors are logged and swallowed so one bad symbol does not abort the redraw.
            try
            {
	            g.DrawLine(pen, x - 4, y, x + 4, y);
	            g.DrawLine(pen, x, y - 4, x, y + 4);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DrawCross");
            }
        }

        /// <summary>
        /// DrawTriangle
        /// </summary>
        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pen">Border to use</param>
        /// <param name="brush">Brush to fill. If null, a transparent triangle is drawn</param>
        public static void DrawTriangle( Graphics g, int x, int y, Pen pen, Brush brush)
        {
            try
            {
	            Point[] pt = new Point[3];

	            pt[0].X = x;
	            pt[0].Y = y - 4;
	            pt[1].X = x + 4;
	            pt[1].Y = y + 4;
	            pt[2].X = x - 4;
	            pt[2].Y = y + 4;
                
                // The fill is drawn after the outline and covers its inner half.
                g.DrawPolygon( pen, pt );
                if( brush !=  null )
                    g.FillPolygon( brush, pt );
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DrawTriangle");
            }
        }
    }
}
