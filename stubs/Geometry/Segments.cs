// Stand-in for the maker's geometry library (ZENLARIX.Geometry), which cannot be had: own code
// written from the callers in src/. The plan and profile segments: Line, CircularArc, Clothoid,
// Parabola, MultipointLine and Polyline.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZENLARIX.Geometry
{
    /// <summary>What every segment shares: bounds and projection found by sampling along it.</summary>
    public abstract class SegmentBase : ISegment
    {
        public abstract Point3D PointStart { get; set; }
        public abstract Point3D PointEnd { get; set; }
        public double Length
        {
            get { return SegmentLength; }
        }

        protected abstract double SegmentLength { get; }
        public abstract Geometry.GeometryType GeometryType { get; }
        public abstract Point3D ComputePointAlong(double d);
        public abstract double CalcDirectionAtDist(double d);
        public abstract object Clone();

        private const int Samples = 64;

        public virtual RectangleD BoundRect
        {
            get
            {
                RectangleD rect = RectangleD.Around(new Point3D[] { PointStart, PointEnd });
                double length = Length;
                if (double.IsNaN(length) || length <= 0) return rect;
                for (int i = 1; i < Samples; i++)
                    rect += ComputePointAlong(length * i / Samples).BoundRect;
                return rect;
            }
        }

        public virtual void ProjectPoint(out Point3D closest, out double along, out double offset, Point3D point)
        {
            double length = Length;
            along = 0;
            offset = PointStart.ClosestDistance(point, true);
            for (int i = 1; i <= Samples; i++)
            {
                double s = length * i / Samples;
                double d = ComputePointAlong(s).ClosestDistance(point, true);
                if (d < offset) { offset = d; along = s; }
            }
            // Golden-section search around the nearest sample.
            double lo = Math.Max(0, along - length / Samples), hi = Math.Min(length, along + length / Samples);
            for (int i = 0; i < 60 && hi - lo > 1.0E-10; i++)
            {
                double m1 = hi - (hi - lo) * 0.618033988749895, m2 = lo + (hi - lo) * 0.618033988749895;
                if (ComputePointAlong(m1).ClosestDistance(point, true) < ComputePointAlong(m2).ClosestDistance(point, true))
                    hi = m2;
                else
                    lo = m1;
            }
            double best = (lo + hi) / 2;
            double dist = ComputePointAlong(best).ClosestDistance(point, true);
            if (dist < offset) { offset = dist; along = best; }
            closest = ComputePointAlong(along);
        }
    }

    public class Line : SegmentBase
    {
        public Line() : this(new Point3D(), new Point3D()) { }

        public Line(Point3D start, Point3D end)
        {
            PointStart = start;
            PointEnd = end;
        }

        public override Point3D PointStart { get; set; }
        public override Point3D PointEnd { get; set; }

        protected override double SegmentLength
        {
            get { return PointStart.ClosestDistance(PointEnd, true); }
        }

        public override Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.Line; }
        }

        public override RectangleD BoundRect
        {
            get { return RectangleD.Around(new Point3D[] { PointStart, PointEnd }); }
        }

        public override Point3D ComputePointAlong(double d)
        {
            double length = Length;
            double t = length > 0 ? d / length : 0;
            return new Point3D(PointStart.X + t * (PointEnd.X - PointStart.X),
                               PointStart.Y + t * (PointEnd.Y - PointStart.Y),
                               PointStart.Z + t * (PointEnd.Z - PointStart.Z));
        }

        public override double CalcDirectionAtDist(double d)
        {
            return PointStart.AzimutTo(PointEnd);
        }

        public override void ProjectPoint(out Point3D closest, out double along, out double offset, Point3D point)
        {
            double length = Length;
            along = 0;
            if (length > 0)
            {
                along = ((point.X - PointStart.X) * (PointEnd.X - PointStart.X) + (point.Y - PointStart.Y) * (PointEnd.Y - PointStart.Y)) / length;
                along = Math.Max(0, Math.Min(length, along));
            }
            closest = ComputePointAlong(along);
            offset = closest.ClosestDistance(point, true);
        }

        public override object Clone()
        {
            return new Line((Point3D)PointStart.Clone(), (Point3D)PointEnd.Clone());
        }
    }

    /// <summary>A circular arc about Center; angles are counted counter-clockwise from +X.</summary>
    public class CircularArc : SegmentBase
    {
        private double _startAngle, _sweep;

        public CircularArc()
        {
            PointStart = new Point3D();
            PointEnd = new Point3D();
            Center = new Point3D();
        }

        /// <summary>Bulge is tan(delta/4), positive counter-clockwise.</summary>
        public CircularArc(Point3D start, Point3D end, double bulge)
        {
            PointStart = start;
            PointEnd = end;
            IsClockwise = bulge < 0;
            double dx = end.X - start.X, dy = end.Y - start.Y;
            double chord = Math.Sqrt(dx * dx + dy * dy);
            // Distance of the centre from the chord's middle, to the left of the chord when positive.
            double h = (1 / bulge - bulge) / 4;
            Center = new Point3D((start.X + end.X) / 2 - dy * h, (start.Y + end.Y) / 2 + dx * h);
            Radius = Center.ClosestDistance(start, true);
            if (chord == 0) Radius = 0;
            ComputeAngles();
        }

        public override Point3D PointStart { get; set; }
        public override Point3D PointEnd { get; set; }
        public Point3D Center { get; set; }
        public double Radius { get; set; }
        public bool IsClockwise { get; set; }

        public override Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.Arc; }
        }

        /// <summary>Start angle and swept angle from the centre, the ends and the rotation.</summary>
        public void ComputeAngles()
        {
            _startAngle = Math.Atan2(PointStart.Y - Center.Y, PointStart.X - Center.X);
            double end = Math.Atan2(PointEnd.Y - Center.Y, PointEnd.X - Center.X);
            double sweep = end - _startAngle;
            if (IsClockwise)
            {
                while (sweep > 0) sweep -= 2 * Math.PI;
            }
            else
            {
                while (sweep < 0) sweep += 2 * Math.PI;
            }
            _sweep = sweep;
        }

        protected override double SegmentLength
        {
            get { return Radius * Math.Abs(_sweep); }
        }

        public override Point3D ComputePointAlong(double d)
        {
            double a = _startAngle + (IsClockwise ? -1 : 1) * (Radius > 0 ? d / Radius : 0);
            return new Point3D(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), PointStart.Z);
        }

        public override double CalcDirectionAtDist(double d)
        {
            double a = _startAngle + (IsClockwise ? -1 : 1) * (Radius > 0 ? d / Radius : 0);
            double tangent = a + (IsClockwise ? -Math.PI / 2 : Math.PI / 2);
            double azimuth = Math.PI / 2 - tangent;
            azimuth %= 2 * Math.PI;
            return azimuth < 0 ? azimuth + 2 * Math.PI : azimuth;
        }

        public override object Clone()
        {
            CircularArc arc = new CircularArc();
            arc.PointStart = (Point3D)PointStart.Clone();
            arc.PointEnd = (Point3D)PointEnd.Clone();
            arc.Center = (Point3D)Center.Clone();
            arc.Radius = Radius;
            arc.IsClockwise = IsClockwise;
            arc._startAngle = _startAngle;
            arc._sweep = _sweep;
            return arc;
        }
    }

    /// <summary>A spiral whose curvature varies linearly from 1/RadiusStart to 1/RadiusEnd over Length.</summary>
    public class Clothoid : SegmentBase
    {
        public Clothoid()
        {
            PointStart = new Point3D();
            PointEnd = new Point3D();
            RadiusStart = double.PositiveInfinity;
            RadiusEnd = double.PositiveInfinity;
        }

        public override Point3D PointStart { get; set; }
        public override Point3D PointEnd { get; set; }
        /// <summary>Azimuth at the start.</summary>
        public double Direction { get; set; }
        public new double Length { get; set; }
        public double RadiusStart { get; set; }
        public double RadiusEnd { get; set; }
        public bool IsClockwise { get; set; }

        protected override double SegmentLength
        {
            get { return Length; }
        }

        /// <summary>The spiral's constant A, with A² = R·L from a tangent.</summary>
        public double Parameter { get; set; }

        public override Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.Clothoid; }
        }

        private static double Curvature(double radius)
        {
            return double.IsInfinity(radius) || radius == 0 ? 0 : 1 / radius;
        }

        public override double CalcDirectionAtDist(double d)
        {
            double k0 = Math.Abs(Curvature(RadiusStart)), k1 = Math.Abs(Curvature(RadiusEnd));
            double turn = k0 * d + (Length > 0 ? (k1 - k0) * d * d / (2 * Length) : 0);
            return Direction + (IsClockwise ? turn : -turn);
        }

        public override Point3D ComputePointAlong(double d)
        {
            // Simpson integration of the unit tangent.
            int n = 2 * Math.Max(8, (int)Math.Ceiling(Math.Abs(d) / 2));
            double h = d / n, x = 0, y = 0;
            for (int i = 0; i <= n; i++)
            {
                double w = (i == 0 || i == n) ? 1 : (i % 2 == 1 ? 4 : 2);
                double a = CalcDirectionAtDist(i * h);
                x += w * Math.Sin(a);
                y += w * Math.Cos(a);
            }
            return new Point3D(PointStart.X + x * h / 3, PointStart.Y + y * h / 3, PointStart.Z);
        }

        public override object Clone()
        {
            Clothoid c = (Clothoid)MemberwiseClone();
            c.PointStart = (Point3D)PointStart.Clone();
            c.PointEnd = (Point3D)PointEnd.Clone();
            return c;
        }
    }
}

namespace ZENLARIX.Geometry
{
    /// <summary>A vertical curve in profile space (X chainage, Y height): y = y0 + g1·x + x²/(2K).</summary>
    public class Parabola : SegmentBase
    {
        private readonly double _slopeIn;

        public Parabola(Point3D start, Point3D end, double slopeIn, double slopeOut)
        {
            PointStart = start;
            PointEnd = end;
            _slopeIn = slopeIn;
            Parameter = (end.X - start.X) / (slopeOut - slopeIn);
        }

        public override Point3D PointStart { get; set; }
        public override Point3D PointEnd { get; set; }
        /// <summary>K, the horizontal distance per unit change of grade.</summary>
        public double Parameter { get; private set; }

        /// <summary>The horizontal length, as a vertical curve's length is given.</summary>
        protected override double SegmentLength
        {
            get { return PointEnd.X - PointStart.X; }
        }

        public override Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.Parabola; }
        }

        public override Point3D ComputePointAlong(double d)
        {
            return new Point3D(PointStart.X + d, PointStart.Y + _slopeIn * d + d * d / (2 * Parameter));
        }

        public override double CalcDirectionAtDist(double d)
        {
            return Math.Atan2(1, _slopeIn + d / Parameter);
        }

        public override object Clone()
        {
            return new Parabola((Point3D)PointStart.Clone(), (Point3D)PointEnd.Clone(), _slopeIn, _slopeIn + Length / Parameter);
        }
    }

    /// <summary>A chain of straight pieces through the points of List.</summary>
    public class MultipointLine : SegmentBase
    {
        private Point3DCollection _list = new Point3DCollection();

        public Point3DCollection List
        {
            get { return _list; }
        }

        public override Point3D PointStart
        {
            get { return _list.Count > 0 ? _list[0] : null; }
            set { if (_list.Count > 0) _list[0] = value; else _list.Add(value); }
        }

        public override Point3D PointEnd
        {
            get { return _list.Count > 0 ? _list[_list.Count - 1] : null; }
            set { if (_list.Count > 1) _list[_list.Count - 1] = value; else _list.Add(value); }
        }

        private IEnumerable<Line> Pieces()
        {
            for (int i = 1; i < _list.Count; i++)
                yield return new Line(_list[i - 1], _list[i]);
        }

        protected override double SegmentLength
        {
            get
            {
                double length = 0;
                foreach (Line piece in Pieces()) length += piece.Length;
                return length;
            }
        }

        public override Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.MultipointLine; }
        }

        public override RectangleD BoundRect
        {
            get { return RectangleD.Around(_list); }
        }

        /// <summary>The piece holding distance d, and d from that piece's start; past the end, the last piece.</summary>
        private Line Locate(ref double d)
        {
            Line last = null;
            foreach (Line piece in Pieces())
            {
                last = piece;
                if (d <= piece.Length) return piece;
                d -= piece.Length;
            }
            if (last != null) d += last.Length;
            return last;
        }

        public override Point3D ComputePointAlong(double d)
        {
            Line piece = Locate(ref d);
            return piece != null ? piece.ComputePointAlong(d) : null;
        }

        public override double CalcDirectionAtDist(double d)
        {
            Line piece = Locate(ref d);
            return piece != null ? piece.CalcDirectionAtDist(d) : double.NaN;
        }

        public override void ProjectPoint(out Point3D closest, out double along, out double offset, Point3D point)
        {
            closest = PointStart;
            along = 0;
            offset = closest == null ? double.MaxValue : closest.ClosestDistance(point, true);
            double start = 0;
            foreach (Line piece in Pieces())
            {
                Point3D c;
                double a, o;
                piece.ProjectPoint(out c, out a, out o, point);
                if (o < offset) { closest = c; along = start + a; offset = o; }
                start += piece.Length;
            }
        }

        public override object Clone()
        {
            MultipointLine line = new MultipointLine();
            foreach (Point3D p in _list) line.List.Add((Point3D)p.Clone());
            return line;
        }
    }

    /// <summary>Segments joined end to end; distances run from the first segment's start.</summary>
    public class Polyline : ISegment, IEnumerable
    {
        private readonly List<ISegment> _segments = new List<ISegment>();

        public void Add(ISegment segment)
        {
            _segments.Add(segment);
        }

        public IEnumerator GetEnumerator()
        {
            return _segments.GetEnumerator();
        }

        public Point3D PointStart
        {
            get { return _segments.Count > 0 ? _segments[0].PointStart : null; }
        }

        public Point3D PointEnd
        {
            get { return _segments.Count > 0 ? _segments[_segments.Count - 1].PointEnd : null; }
        }

        public double Length
        {
            get
            {
                double length = 0;
                foreach (ISegment s in _segments) length += s.Length;
                return length;
            }
        }

        public Geometry.GeometryType GeometryType
        {
            get { return Geometry.GeometryType.Polyline; }
        }

        public RectangleD BoundRect
        {
            get
            {
                RectangleD rect = RectangleD.Empty;
                foreach (ISegment s in _segments) rect += s.BoundRect;
                return rect;
            }
        }

        /// <summary>The segment holding distance d, and d from that segment's start; null off the polyline.</summary>
        private ISegment Locate(ref double d)
        {
            if (d < -1.0E-9 || d > Length + 1.0E-9) return null;
            for (int i = 0; i < _segments.Count; i++)
            {
                double length = _segments[i].Length;
                if (d <= length || i == _segments.Count - 1) return _segments[i];
                d -= length;
            }
            return null;
        }

        public Point3D ComputePointAlong(double d)
        {
            if (_segments.Count == 0) return null;
            double length = Length;
            d = Math.Max(0, Math.Min(length, d));
            ISegment s = Locate(ref d);
            return s.ComputePointAlong(d);
        }

        /// <summary>Azimuth of the tangent at d; NaN off the polyline.</summary>
        public double CalcDirectionAtDist(double d)
        {
            ISegment s = Locate(ref d);
            return s == null ? double.NaN : s.CalcDirectionAtDist(d);
        }

        public void ProjectPoint(out Point3D closest, out double along, out double offset, Point3D point)
        {
            closest = null;
            along = 0;
            offset = double.MaxValue;
            double start = 0;
            foreach (ISegment s in _segments)
            {
                Point3D c;
                double a, o;
                s.ProjectPoint(out c, out a, out o, point);
                if (o < offset) { closest = c; along = start + a; offset = o; }
                start += s.Length;
            }
        }

        public object Clone()
        {
            Polyline polyline = new Polyline();
            foreach (ISegment s in _segments) polyline.Add((ISegment)s.Clone());
            return polyline;
        }
    }
}
