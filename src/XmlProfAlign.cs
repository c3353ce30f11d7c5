/*
 * Models a vertical profile as a list of PVIs, some of them parabolic or circular curves, kept in
 * file order. Enumerating it slides a three-PVI window over the list and yields Segment objects:
 * straight runs between tangent points, one segment per curve, and a zero-length End marker at the
 * last PVI, with the pending straight carried in _LastPVI between yields. GetGeometry turns that
 * sequence into a cached Polyline that Read uses for the bounding box and Draw for drawing, while
 * GetHeightAtChainage walks the same sequence to evaluate a height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// group of PVIs and curves to make up vertical geometry
    /// </summary>
    public sealed class XmlProfAlign : XmlGeometry, IEnumerable
    {
        public const string ProfAlignTag = "ProfAlign";
        /// <summary>
        /// Kept in read order; GetHeightAtChainage takes the first and last entries as the lowest
        /// and highest stations.
        /// </summary>
        private List<XmlPVI> _PviCollection;
        /// <summary>
        /// Only set from outside; Draw redraws this segment over the profile in the yellow pen's
        /// colour.
        /// </summary>
        private ISegment _Selected;
        /// <summary>
        /// Pending straight of the enumerator: its start is known, but its length is only set when
        /// the next tangent point or PVI is reached.
        /// </summary>
        private Segment _LastPVI;

        public override string Tag
        {
            get { return ProfAlignTag; }
        }

        public Collection<XmlPVI> PviCollection
        {
            // Collection<T> wraps the list rather than copying it, so changes made through the
            // returned object reach the internal list.
            get { return new Collection<XmlPVI>(_PviCollection); }
        }

        public ISegment Selected
        {
            set { _Selected = value; }
        }

        public XmlProfAlign()
        {
            _PviCollection = new List<XmlPVI>();
        }

        public XmlProfAlign(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        public XmlProfAlign(XmlProfAlign other)
            : base(other)
        {
            _PviCollection = new List<XmlPVI>();
            if (other.PviCollection != null)
            {
                foreach (XmlPVI pvi in other.PviCollection)
                {
                    // Each PVI is cloned, so the copy and the source share no PVI objects.
                    _PviCollection.Add((XmlPVI) pvi.Clone());
                }
            }
        }

        public override object Clone()
        {
            return new XmlProfAlign(this);
        }


        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);

            // Read Elements
            if (oNode.IsEmptyElement) return;
            // Only PVI, ParaCurve and CircCurve nodes become list entries, the curve types stored
            // as XmlPVI, each with this profile as Parent; other nodes are skipped until the
            // reader ends or reaches the ProfAlign end tag.
            do
            {
                XmlPVI pvi = null;
                switch (oNode.Name)
                {
                    case "PVI":
                        pvi = new XmlPVI(oNode);
                        break;
                    case "ParaCurve":
                        pvi = new XmlParaCurve(oNode);
                        break;
                    case "CircCurve":
                        pvi = new XmlCircCurve(oNode);
                        break;
                }
                if (pvi != null)
                {
                    _PviCollection.Add(pvi);
                    pvi.Parent = this;
                }
            } while (oNode.Read() && oNode.Name != Tag);
            // Builds and caches the polyline now; GetGeometry builds only while m_Geometry is
            // null, so later edits to the PVIs do not change the cached geometry.
            m_BoundRect = GetGeometry().BoundRect;
        }

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
        }

        protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
            foreach (XmlPVI pvi in _PviCollection)
            {
                pvi.Write(writer, method);
            }
        }

        /// <summary>
        /// Draw the PVIs and segments
        /// </summary>
        public override void Draw(Graphics g, XmlDrawProperties prop)
        {
            // One point object is reused for every PVI, its geometry reset before each draw.
            XmlCgPoint cgPoint = new XmlCgPoint();
            if (prop.XmlAlignment.Visibility != 0 &&
                (prop.XmlAlignment.Visibility & DrawPropertySegment.VisibilityFlags.Sta) == DrawPropertySegment.VisibilityFlags.Sta)
            {
                // With the Sta flag set, each PVI is labelled with its station to three decimals
                // (1234.5 gives "1234.500"); name visibility on the shared point settings is
                // forced on for these draws and restored afterwards so later point drawing is
                // unaffected.
                DrawPropertyPoint.VisibilityFlags origVis = prop.XmlCgPoint.Visibility;
                prop.XmlCgPoint.Visibility |= DrawPropertyPoint.VisibilityFlags.Name;
                foreach (XmlPVI cgp in _PviCollection)
                {
                    cgPoint.OfficialId = cgp.Station.ToString("0.000");
                    cgPoint.Geometry.Set(cgp.Station, cgp.Height, cgp.Height);
                    cgPoint.Draw(g, prop);
                }
                prop.XmlCgPoint.Visibility = origVis;
            }
            else
            {
                foreach (XmlPVI cgp in _PviCollection)
                {
                    cgPoint.Geometry.Set(cgp.Station, cgp.Height, cgp.Height);
                    cgPoint.Draw(g, prop);
                }
            }

            Polyline polyline = (Polyline) GetGeometry();
            foreach (ISegment segment in polyline)
            {
                Draw(g, prop, segment);
            }
            // With the Name flag set, the profile name is drawn far-aligned at a point 5 pixels
            // right of and below the polyline start, so the text ends at that point.
            if (prop.XmlAlignment.Visibility != 0 &&
                (prop.XmlAlignment.Visibility & DrawPropertySegment.VisibilityFlags.Name) == DrawPropertySegment.VisibilityFlags.Name)
            {
                int x = (int) prop.TransformX(polyline.PointStart.X);
                int y = (int) prop.TransformY(polyline.PointStart.Y);
                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Far;
                g.DrawString(Name, prop.Font, Brushes.Black, x + 5, y + 5, strFormat);
                strFormat.Dispose();
            }
            if (_Selected != null)
            {
                // The selected segment is drawn again with prop.Pen switched to the yellow pen's
                // colour, then the original colour is put back for later drawing.
                Color origColor = prop.Pen.Color;
                prop.Pen.Color = prop.GetPen(PenColor.YELLOW).Color;
                Draw(g, prop, _Selected);
                prop.Pen.Color = origColor;
            }
        }


        /// <summary>
        /// Get the geometry
        /// </summary>
        public override IGeometry GetGeometry()
        {
            // Pairs each segment with the next: the earlier segment's kind picks the shape and the
            // next segment's start gives its end point, so a straight becomes a Line, a parabolic
            // one a Parabola with both slopes, and a circular one an arc. The End marker closes
            // the last shape and adds none itself.
            if (m_Geometry == null)
            {
                Polyline polyline = new Polyline();
                Segment lastPVI = null;
                foreach (Segment current in this)
                {
                    if (lastPVI != null)
                    {
                        ISegment segment = null;
                        switch (lastPVI.SegmentType)
                        {
                            case Segment.Kind.Straight:
                                segment = new Line(new Point3D(lastPVI.Chainage, lastPVI.Height),
                                                   new Point3D(current.Chainage, current.Height));
                                break;
                            case Segment.Kind.Parabolic:
                                segment = new Parabola(new Point3D(lastPVI.Chainage, lastPVI.Height),
                                                       new Point3D(current.Chainage, current.Height),
                                                       lastPVI.Slope, lastPVI.SlopeOut);
                                break;
                            case Segment.Kind.Circular:
                                // Deflection: the change of grade angle between the two tangents,
                                // the slopes taken as angles, then a quarter tangent as the arc
                                // bulge with the radius sign giving the bend direction. E.g. slopes
                                // 0.02 and 0.06 give delta about 0.04 and bulge about 0.01.
                                double delta = Math.Abs(Math.Atan(lastPVI.SlopeOut) - Math.Atan(lastPVI.Slope));
                                segment = new CircularArc(new Point3D(lastPVI.Chainage, lastPVI.Height),
                                                          new Point3D(current.Chainage, current.Height),
                                                          Math.Sign(lastPVI.Radius) * Math.Tan(delta / 4));
                                break;
                            case Segment.Kind.End:
                                break;
                        }
                        if (segment != null)
                        {
                            polyline.Add(segment);
                        }
                    }
                    lastPVI = current;
                }

                // last line
                if (lastPVI != null && lastPVI.SegmentType == Segment.Kind.Straight)
                {
                    ISegment s = lastPVI.GetGeometry();
                    if (s != null)
                    {
                        polyline.Add(s);
                    }
                }

                m_Geometry = polyline;
            }
            return m_Geometry;
        }

        public static void Draw(Graphics g, XmlDrawProperties prop, ISegment segment)
        {
            // Draws one profile segment by type: lines and arcs through the LandXML line and curve
            // drawers, parabolas as a sampled curve; a null segment or any other type draws
            // nothing.
            if (segment == null) return;
            switch (segment.GeometryType)
            {
                case Geometry.Geometry.GeometryType.Line:
                    XmlLine xl = new XmlLine();
                    xl.Geometry = (Line) segment;
                    xl.Draw(g, prop);
                    break;
                case Geometry.Geometry.GeometryType.Parabola:
                    Parabola parabola = (Parabola) segment;
                    // Screen pixels per unit of height near the parabola start, measured over a
                    // rise of Parameter units; CalcDivisions takes it with the parameter and
                    // length to choose how many pieces to draw.
                    double dy = (prop.TransformY(parabola.PointStart.Y + parabola.Parameter) - prop.TransformY(parabola.PointStart.Y)) /
                                parabola.Parameter;
                    int divisions = XmlCurve.CalcDivisions(dy, parabola.Parameter, parabola.Length);
                    if (divisions <= 2)
                    {
                        // Two or fewer divisions are drawn as one chord from start to end.
                        XmlLine xp = new XmlLine();
                        xp.Geometry.PointStart = parabola.PointStart;
                        xp.Geometry.PointEnd = parabola.PointEnd;
                        xp.Draw(g, prop);
                        return;
                    }
                    // Ends are placed exactly and the interior points are sampled at equal steps
                    // of Length / divisions. E.g. length 100 and 4 divisions sample at 25, 50 and
                    // 75.
                    Point[] points = new Point[divisions + 1];
                    points[0].X = (int) prop.TransformX(parabola.PointStart.X);
                    points[0].Y = (int) prop.TransformY(parabola.PointStart.Y);
                    double stepDist = parabola.Length / divisions;
                    double along = 0;
                    Point3D pt;
                    for (int i = 1; i < divisions; i++)
                    {
                        along += stepDist;
                        pt = parabola.ComputePointAlong(along);
                        points[i].X = (int) prop.TransformX(pt.X);
                        points[i].Y = (int) prop.TransformY(pt.Y);
                    }
                    points[divisions].X = (int) prop.TransformX(parabola.PointEnd.X);
                    points[divisions].Y = (int) prop.TransformY(parabola.PointEnd.Y);
                    // DrawCurve fits a smooth spline through the samples with prop.Pen.
                    g.DrawCurve(prop.Pen, points);
                    break;
                case Geometry.Geometry.GeometryType.Arc:
                    XmlCurve xc = new XmlCurve();
                    xc.Geometry = (CircularArc) segment;
                    xc.Draw(g, prop);
                    break;
            }
        }


        public double GetHeightAtChainage(double chainage)
        {
            // Returns NaN for an empty profile and holds the first or last PVI height flat outside
            // the station range, with no extrapolation along the end grades. Inside it,
            // enumeration stops at the first segment starting past the chainage, keeping the one
            // before, and the height is evaluated on that segment.
            if (_PviCollection.Count == 0) return double.NaN;
            if ((chainage - _PviCollection[0].Station) <= 0)
            {
                return _PviCollection[0].Height;
            }
            if ((chainage - _PviCollection[_PviCollection.Count - 1].Station) >= 0)
            {
                return _PviCollection[_PviCollection.Count - 1].Height;
            }
            Segment lastPVI = null;
            foreach (Segment current in this)
            {
                if (!(current.Chainage <= chainage))
                    break;
                lastPVI = current;
            }
            
            double height = double.NaN;
            double length = chainage - lastPVI.Chainage;
            // Height on the incoming grade, e.g. start height 10, slope 0.02 and 50 past the start
            // give 11.
            double straightHeight = lastPVI.Height + (length * lastPVI.Slope);
            switch (lastPVI.SegmentType)
            {
                case Segment.Kind.Straight:
                    height = straightHeight;
                    break;
                case Segment.Kind.Parabolic:
                    // The offset from the tangent grows with the square of distance. With
                    // Parameter = length / (slopeOut - slopeIn) from the enumerator, a 100-long
                    // curve from -0.01 to 0.01 has parameter 5000, so 50 past its start the offset
                    // is 2500 / 10000 = 0.25.
                    double dist = (length * length) / (lastPVI.Parameter * 2);
                    height = straightHeight + dist;
                    break;
                case Segment.Kind.Circular:
                    // The circle's centre lies |Radius| away, perpendicular to the incoming grade:
                    // above the start for a positive radius, below it for a negative one.
                    double lastPVISlopeAngle = Math.Atan(lastPVI.Slope);
                    double absLastPVISlopeAngle = Math.Abs(lastPVISlopeAngle);
                    double absRadius = Math.Abs(lastPVI.Radius);
                    double circCenterChainage = lastPVI.Chainage;
                    double circCenterHeight = lastPVI.Height;
                    if (lastPVI.Radius < 0)
                    {
                        circCenterChainage += Math.Sign(lastPVISlopeAngle) * absRadius * Math.Sin(absLastPVISlopeAngle);
                        circCenterHeight -= absRadius * Math.Cos(absLastPVISlopeAngle);
                    }
                    else
                    {
                        circCenterChainage -= Math.Sign(lastPVISlopeAngle) * absRadius * Math.Sin(absLastPVISlopeAngle);
                        circCenterHeight += absRadius*Math.Cos(absLastPVISlopeAngle);
                    }
                    // Height from the circle equation, taking the lower half of a circle centred
                    // above and the upper half of one centred below. E.g. slope 0, start 100 at
                    // height 50, radius 1000: centre (100, 1050), and 10 past the start the height
                    // is 1050 - sqrt(1000000 - 100), about 50.05.
                    double chDistToPt = lastPVI.Chainage+length - circCenterChainage;
                    height = circCenterHeight - (Math.Sign(lastPVI.Radius)*
                                                 Math.Sqrt(lastPVI.Radius*lastPVI.Radius - chDistToPt*chDistToPt));
                    break;
                // An End segment leaves the height NaN.
                case Segment.Kind.End:
                    break;
            }
            return height;
        }

        /// <summary>
        /// Implicit implementation of IEnumerable enables foreach
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Lazily yields segments in increasing chainage. pvi0, pvi1 and pvi2 slide over the
            // list so each step handles pvi1 with its neighbours; the first PVI only opens the
            // pending straight, and fewer than two PVIs yield nothing.
            XmlPVI pvi2 = null, pvi1 = null, pvi0 = null;
            // Nothing is left over from an earlier enumeration.
            _LastPVI = null;
            foreach (XmlPVI pvi in PviCollection)
            {
                pvi0 = pvi1;
                pvi1 = pvi2;
                pvi2 = pvi;
                if (pvi1 == null)
                {
                    continue;
                }
                if (pvi0 == null)
                {
                    // Length is NaN until the next tangent point or PVI fixes where this straight
                    // ends.
                    _LastPVI = new Segment(pvi1.Station, pvi1.Height, double.NaN, ComputeSlope(pvi1, pvi2));
                    continue;
                }
                
                if (pvi1 is XmlParaCurve)
                {
                    XmlParaCurve theCurve = pvi1 as XmlParaCurve;
                    double slopeIn = ComputeSlope(pvi0, pvi1);
                    double slopeOut = ComputeSlope(pvi1, pvi2);
                    // PVIs in constants.dat can be at the same location as the curve start
                    // we need to account for that 
                    double curveStart = theCurve.Station - (theCurve.Length * 0.5);
                    // A parabolic curve is centred on its PVI: it starts half its length back
                    // along the incoming grade and ends half forward along the outgoing one. E.g.
                    // PVI at 200, height 20, length 100, slopes 0.01 and -0.01: it starts at 150
                    // height 19.5, ends at 250 height 19.5, and the parameter is 100 / -0.02 =
                    // -5000.
                    double elevationCurveStart = theCurve.Height - (theCurve.Length * 0.5) * slopeIn;
                    // Equal grades in and out give an infinite parameter, and the offset in
                    // GetHeightAtChainage is then zero.
                    double parameter = theCurve.Length / (slopeOut - slopeIn);
                    double diff = curveStart - _LastPVI.Chainage;
                    // A gap over 0.001 either way is emitted as a straight; a smaller gap drops
                    // the pending straight and snaps the curve start onto it, so no
                    // near-zero-length straight appears.
                    if (Math.Abs(diff) > 0.001)
                    {
                        _LastPVI.Length = diff;
                        yield return _LastPVI;
                    }
                    else
                    {
                        curveStart = _LastPVI.Chainage;
                    }
                    yield return new Segment(curveStart, elevationCurveStart, theCurve.Length, slopeIn, slopeOut, double.NaN, parameter);
                    double curveEnd = theCurve.Station + (theCurve.Length * 0.5);
                    double elevationCurveEnd = theCurve.Height + (theCurve.Length * 0.5) * slopeOut;
                    _LastPVI = new Segment(curveEnd, elevationCurveEnd, double.NaN, slopeOut);
                    continue;
                }
                else if (pvi1 is XmlCircCurve)
                {
                    XmlCircCurve theCurve = pvi1 as XmlCircCurve;
                    double slope0, slope1;
                    slope0 = ComputeSlope(pvi0, pvi1);
                    slope1 = ComputeSlope(pvi1, pvi2);
                    double delta;
                    // The deflection between the grade angles sets the tangent length |R|
                    // tan(delta/2), and its horizontal part on each side places the tangent
                    // points. E.g. radius 1000, slopes 0 and 0.02: delta about 0.02, tangent
                    // length about 10, so the curve starts 10 before the PVI.
                    delta = Math.Abs(Math.Atan(slope0) - Math.Atan(slope1));
                    double tangentLength = Math.Abs(theCurve.Radius * Math.Tan(delta * 0.5));
                    double xDist0 = tangentLength * Math.Cos(Math.Atan(slope0));
                    double xDist1 = tangentLength * Math.Cos(Math.Atan(slope1));

                    double cStationStart = theCurve.Station - xDist0;
                    double cHeightStart = theCurve.Height - xDist0 * slope0;
                    
                    double diff = cStationStart - _LastPVI.Chainage;
                    if (Math.Abs(diff) > 0.001)
                    {
                        _LastPVI.Length = diff;
                        yield return _LastPVI;
                    }
                    else
                    {
                        cStationStart = _LastPVI.Chainage;
                    }
                    // The sign follows the bend: positive when the grade rises through the curve,
                    // negative when it falls; GetGeometry and GetHeightAtChainage read the side of
                    // the centre from it.
                    double radius = (slope1 - slope0 < 0 ? -1 : 1) *
                                      Math.Abs(theCurve.Radius);
                    // The segment's Length here is the tangent length.
                    yield return new Segment(cStationStart, cHeightStart, tangentLength, slope0, slope1, radius, double.NaN);
                    double cStationEnd = theCurve.Station + xDist1;
                    double cHeightEnd = theCurve.Height + xDist1 * slope1;
                    _LastPVI = new Segment(cStationEnd, cHeightEnd, double.NaN, slope1);
                    continue;
                }
                else
                {
                    // A plain PVI ends the pending straight only when it lies more than 0.001
                    // ahead; otherwise that straight is discarded and a new one starts at this
                    // PVI.
                    double dist = pvi1.Station - _LastPVI.Chainage;
                    if (dist > 0.001)
                    {
                        _LastPVI.Length = dist;
                        yield return _LastPVI;
                    }
                }

                _LastPVI = new Segment(pvi1.Station, pvi1.Height, double.NaN, ComputeSlope(pvi1, pvi2));
            }
            // Shifts the window once more so pvi1 is the last PVI, which only closes the pending
            // straight.
            pvi0 = pvi1;
            pvi1 = pvi2;
            pvi2 = null;
            if (pvi1 == null || _LastPVI == null)
            {
                yield break;
            }
            _LastPVI.Length = pvi1.Station - _LastPVI.Chainage;
            // A pending straight of about zero length, compared to 3 places by MyMath.Equal, is
            // dropped and only the End marker follows.
            if (MyMath.Equal(_LastPVI.Length, 0, 3))
            {
                // Length double.Epsilon marks the End segment, which SegmentType reports as
                // Kind.End.
                yield return new Segment(pvi1.Station, pvi1.Height, double.Epsilon, _LastPVI.Slope);
            }
            else
            {
                yield return _LastPVI;
                yield return new Segment(pvi1.Station, pvi1.Height, double.Epsilon, _LastPVI.Slope);
            }
        }

        public static double ComputeSlope(XmlPVI startPvi, XmlPVI endPvi)
        {
            // Rise over run between two PVIs, e.g. (100, 10) to (200, 12) gives 0.02; coincident
            // or backwards stations give 0, a flat grade.
            double horizDist = endPvi.Station - startPvi.Station;
            if (horizDist > 0)
            {
                return (endPvi.Height - startPvi.Height)/horizDist;
            }
            return 0;
        }

        /// <summary>
        /// One piece of the profile starting at Chainage and Height; its kind is read from which of
        /// Radius and Parameter are NaN, with a Length of exactly double.Epsilon marking the End.
        /// </summary>
        public class Segment
        {
            private double _Chainage;
            private double _Height;
            private double _Length;
            private double _Radius;
            private double _Parameter;
            private double _Slope;
            private double _SlopeOut;

            public Kind SegmentType
            {
                get
                {
                    // Compared exactly, as a marker value rather than a measured length.
                    if (_Length == double.Epsilon)
                    {
                        return Kind.End;
                    }
                    if (double.IsNaN(_Parameter) && double.IsNaN(_Radius))
                    {
                        return Kind.Straight;
                    }
                    if (double.IsNaN(_Radius))
                    {
                        return Kind.Parabolic;
                    }
                    if (double.IsNaN(_Parameter))
                    {
                        return Kind.Circular;
                    }
                    // Both radius and parameter set is a case the enumerator does not produce.
                    return Kind.Unknown;
                }
            }

            public double Chainage
            {
                get { return _Chainage; }
            }

            public double Height
            {
                get { return _Height; }
            }

            public double Length
            {
                get { return _Length; }
                set { _Length = value; }
            }

            public double Radius
            {
                get { return _Radius; }
            }

            public double Parameter
            {
                get { return _Parameter; }
                set { _Parameter = value; }
            }

            public double Slope
            {
                get { return _Slope; }
            }

            public double SlopeOut
            {
                get { return _SlopeOut; }
            }

            public Segment(double station, double height, double length, double slope)
            {
                // Straight segment: SlopeOut equals Slope and both Radius and Parameter are NaN.
                _Chainage = station;
                _Height = height;
                _Length = length;
                _Slope = slope;
                _SlopeOut = slope;
                _Radius = double.NaN;
                _Parameter = double.NaN;
            }

            public Segment(double station, double height, double length, double slope, double slopeOut, double radius, double parameter)
                : this(station, height, length, slope)
            {
                // SegmentType reports Parabolic or Circular only when exactly one of radius and
                // parameter is a number.
                _Radius = radius;
                _Parameter = parameter;
                _SlopeOut = slopeOut;
            }

            public ISegment GetGeometry()
            {
                // Only a straight gives geometry, a Line running Length along the start grade;
                // every other kind returns null. A pending straight whose Length is still NaN
                // gives a Line with a NaN end point.
                ISegment segment = null;
                switch (SegmentType)
                {
                    case Kind.Straight:
                        segment = new Line(new Point3D(_Chainage, _Height),
                                           new Point3D(_Chainage + _Length, _Height + _Length * _Slope));
                        break;
                    case Kind.Parabolic:
                        break;
                }
                return segment;
            }

            public void Draw(Graphics g, XmlDrawProperties prop)
            {
                // Non-straight segments draw nothing, since the static Draw ignores null.
                XmlProfAlign.Draw(g, prop, GetGeometry());
            }

            public override string ToString()
            {
                return string.Format(" Station: {0} Elevation: {1} Length: {2} Slope: {3} Kv: {4} R: {5}",
                                     _Chainage, _Height, _Length, _Slope, _Parameter, _Radius);
            }

            public enum Kind
            {
                Unknown = 0,
                Straight = 1,
                Parabolic = 2,
                Circular = 3,
                End = 4,
            }
        }
    }
}
