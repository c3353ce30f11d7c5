// Stand-in for the maker's geometry library (ZENLARIX.Geometry), which cannot be had: own code
// written from the callers in src/. Points, rectangles, the geometry interfaces and MyMath.
using System;
using System.Collections.Generic;

namespace ZENLARIX.Geometry
{
    /// <summary>Bounds in plan, north up: Top is at least Bottom unless the rectangle is empty.</summary>
    public struct RectangleD
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        /// <summary>The inverted rectangle that any union replaces.</summary>
        public static RectangleD Empty
        {
            get { return new RectangleD { Left = double.MaxValue, Bottom = double.MaxValue, Right = double.MinValue, Top = double.MinValue }; }
        }

        public bool IsEmpty
        {
            get { return Left > Right || Bottom > Top; }
        }

        public static RectangleD operator +(RectangleD a, RectangleD b)
        {
            if (b.IsEmpty) return a;
            if (a.IsEmpty) return b;
            return new RectangleD
            {
                Left = Math.Min(a.Left, b.Left),
                Right = Math.Max(a.Right, b.Right),
                Bottom = Math.Min(a.Bottom, b.Bottom),
                Top = Math.Max(a.Top, b.Top)
            };
        }

        internal static RectangleD Around(IEnumerable<Point3D> points)
        {
            RectangleD rect = Empty;
            foreach (Point3D p in points)
                if (p != null) rect += p.BoundRect;
            return rect;
        }
    }

    public interface IGeometry : ICloneable
    {
        RectangleD BoundRect { get; }
    }

    public interface ISegment : IGeometry
    {
        Point3D PointStart { get; }
        Point3D PointEnd { get; }
        double Length { get; }
        Geometry.GeometryType GeometryType { get; }
        /// <summary>Point at distance d from the start, along the segment.</summary>
        Point3D ComputePointAlong(double d);
        /// <summary>Azimuth of the tangent at distance d from the start.</summary>
        double CalcDirectionAtDist(double d);
        /// <summary>Closest point of the segment, its distance from the start and its distance from point.</summary>
        void ProjectPoint(out Point3D closest, out double along, out double offset, Point3D point);
    }

    public class Geometry
    {
        public enum GeometryType { Line, Arc, Parabola, Clothoid, MultipointLine, Polyline }
    }

    /// <summary>X easting, Y northing, Z height; directions are azimuths, clockwise from north.</summary>
    public class Point3D : IGeometry
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3D() { }
        public Point3D(double x, double y) : this(x, y, 0.0) { }
        public Point3D(double x, double y, double z) { Set(x, y, z); }

        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public bool IsEmpty
        {
            get { return X == 0.0 && Y == 0.0 && Z == 0.0; }
        }

        public RectangleD BoundRect
        {
            get { return new RectangleD { Left = X, Right = X, Top = Y, Bottom = Y }; }
        }

        public double ClosestDistance(Point3D point, bool twoD)
        {
            double dx = point.X - X, dy = point.Y - Y, dz = twoD ? 0.0 : point.Z - Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public Point3D ComputePoint(double azimuth, double distance)
        {
            return new Point3D(X + distance * Math.Sin(azimuth), Y + distance * Math.Cos(azimuth), Z);
        }

        public double AzimutTo(Point3D point)
        {
            double a = Math.Atan2(point.X - X, point.Y - Y);
            return a < 0 ? a + 2 * Math.PI : a;
        }

        public override bool Equals(object obj)
        {
            Point3D other = obj as Point3D;
            return other != null && other.X == X && other.Y == Y && other.Z == Z;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17);
        }

        public virtual object Clone()
        {
            return new Point3D(X, Y, Z);
        }
    }

    public class Point3DCollection : List<Point3D>
    {
    }

    public static class MyMath
    {
        private const double Tolerance = 1.0E-9;

        public static bool Equal(double a, double b)
        {
            return Math.Abs(a - b) <= Tolerance;
        }

        /// <summary>Equal when rounded to that many decimals.</summary>
        public static bool Equal(double a, double b, int digits)
        {
            return Math.Abs(a - b) < 0.5 * Math.Pow(10, -digits);
        }

        /// <summary>0 when from &lt;= value &lt;= to, -1 below, 1 above.</summary>
        public static int BetWeen(double value, double from, double to)
        {
            if (value < from) return -1;
            if (value > to) return 1;
            return 0;
        }
    }
}
