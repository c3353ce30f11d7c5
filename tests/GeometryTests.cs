/*
 * Checks computed geometry against hand-worked values. It covers profile heights on straights and
 * on parabolic and circular vertical curves, and positions and directions along an alignment with
 * a curve and a clothoid. It also covers nearest-element searches, bounding rectangles, and cross
 * sections with their renaming and lookup collections. Expected values are written as closed-form
 * formulas inside the asserts, and each precision argument sets how many decimals must agree.
 * Short XML snippets read through Sample.ReadElement cover layouts the sample lacks.
 */
using System;
using System.Linq;
using ZENLARIX.Geometry;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// First ProfAlign of the first profile on Main. The J4 numbers are worked from its PVIs.
        /// </summary>
        static XmlProfAlign SampleProfAlign(Sample s)
        {
            return (XmlProfAlign)((XmlProfile)s.Main.ProfileCollection[0]).ProfAlignCollection[0];
        }

        [Fact]
        public void J4_ProfileHeightsMatchTheDesign()
        {
            XmlProfAlign profAlign = SampleProfAlign(Sample.Read());
            // Grades as rise over run between successive PVIs: g2 is a 3 m fall over 70 (about
            // -0.042857), and g4 is a 3.1 m rise over 80 (0.03875).
            double g1 = 0.05, g2 = -3.0 / 70, g3 = -0.03, g4 = 3.1 / 80;
            // ComputeSlope gives the grade between two PVIs. Twelve decimals leaves room only for
            // floating-point rounding.
            Assert.Equal(g2, XmlProfAlign.ComputeSlope(profAlign.PviCollection[1], profAlign.PviCollection[2]), 12);
            // Enumerating the ProfAlign yields seven Segment entries ending in End, one more than
            // the six geometric segments GetGeometry lists below.
            Assert.Equal(new[] { "Straight", "Parabolic", "Straight", "Straight", "Circular", "Straight", "End" },
                profAlign.Cast<XmlProfAlign.Segment>().Select(seg => seg.SegmentType.ToString()));

            // On the first straight from height 100: 100 + 0.05 × 40 = 102.
            Assert.Equal(100 + g1 * 40, profAlign.GetHeightAtChainage(40), 9);
            // ParaCurve of length 40 at 80: middle ordinate L(g2 - g1)/8 at the PVI, x²/2K after its start.
            Assert.Equal(104 + 40 * (g2 - g1) / 8, profAlign.GetHeightAtChainage(80), 9);
            // Chainage 90 is 30 into the parabola, which starts 20 before the PVI at height 103
            // (104 - 0.05 × 20). That gives 103 + 1.5 - 1.0446 ≈ 103.455.
            Assert.Equal(103 + g1 * 30 + 30 * 30 * (g2 - g1) / (2 * 40), profAlign.GetHeightAtChainage(90), 9);
            // Past the curve's end at 100, the g2 grade line runs through the PVI (80, 104). So at
            // 120 the height is 104 - 40 × 0.042857 ≈ 102.286.
            Assert.Equal(104 + g2 * 40, profAlign.GetHeightAtChainage(120), 9);
            // CircCurve of radius 1000 at 220: the circle above both grades, tangent to each.
            double r = 1000, cx = 220 + r * (Math.Sqrt(1 + g3 * g3) - Math.Sqrt(1 + g4 * g4)) / (g4 - g3);
            double cy = r * Math.Sqrt(1 + g3 * g3) + 98.9 + g3 * (cx - 220);
            // At 220 this gives about 99.49, some 0.59 above the PVI height of 98.9. Six decimals
            // allow for the square roots.
            foreach (double ch in new[] { 200.0, 220.0, 240.0 })
                Assert.Equal(cy - Math.Sqrt(r * r - (ch - cx) * (ch - cx)), profAlign.GetHeightAtChainage(ch), 6);
            // The profile ends at (300, 102), so 20 back on grade g4 the height is 102 - 0.775 =
            // 101.225.
            Assert.Equal(102 - g4 * 20, profAlign.GetHeightAtChainage(280), 9);
            // Before the first PVI the height stays exactly at that PVI's 100 rather than
            // following the grade.
            Assert.Equal(100, profAlign.GetHeightAtChainage(-10));

            Polyline geometry = (Polyline)profAlign.GetGeometry();
            // The six geometric segments. The two straights after the parabola stay separate
            // Lines.
            Assert.Equal(new[] { "Line", "Parabola", "Line", "Line", "Arc", "Line" },
                geometry.Cast<ISegment>().Select(seg => seg.GeometryType.ToString()));
            Parabola parabola = geometry.Cast<ISegment>().OfType<Parabola>().Single();
            // The parabola's point 30 along matches the height at chainage 90. So distance along
            // it is counted in chainage from its start at 60, not along the curve.
            Assert.Equal(profAlign.GetHeightAtChainage(90), parabola.ComputePointAlong(30).Y, 9);
            CircularArc arc = geometry.Cast<ISegment>().OfType<CircularArc>().Single();
            // In this Polyline, X is chainage and Y is height, ending at the last PVI.
            Assert.Equal(300, geometry.PointEnd.X, 9);
            Assert.Equal(102, geometry.PointEnd.Y, 9);
            // The grade goes from -0.03 to 0.03875, so this sag curve's centre lies above its
            // points.
            Assert.True(arc.Center.Y > arc.PointStart.Y);   // a sag curve bends up

            // Arcs between two rising and two falling grades keep the file's radius and its heights.
            profAlign = Sample.ReadElement(@"<ProfAlign name='B'><PVI>0 50</PVI><CircCurve length='79.86' radius='2000'>100 52</CircCurve>
  <ParaCurve length='60'>200 58</ParaCurve><PVI>300 57</PVI><CircCurve length='149.78' radius='3000'>400 56</CircCurve><PVI>500 50</PVI></ProfAlign>",
                "ProfAlign", reader => new XmlProfAlign(reader));
            // In B, the CircCurve at 100 joins grades 0.02 and 0.06, and the one at 400 joins
            // -0.01 and -0.06. Their lengths are near radius times grade change: 2000 × 0.04 = 80
            // and 3000 × 0.05 = 150.
            CircularArc[] arcs = ((Polyline)profAlign.GetGeometry()).Cast<ISegment>().OfType<CircularArc>().ToArray();
            Assert.Equal(new[] { 2000.0, 3000 }, arcs.Select(a => Math.Round(a.Radius, 6)));
            foreach (CircularArc a in arcs)
                foreach (double along in new[] { 0.25, 0.5, 0.75 }.Select(f => f * a.Length))
                {
                    // Points at a quarter, half and three quarters of each arc must lie on the
                    // heights GetHeightAtChainage reports for their X.
                    Point3D p = a.ComputePointAlong(along);
                    Assert.Equal(profAlign.GetHeightAtChainage(p.X), p.Y, 6);
                }
        }

        [Fact]
        public void J5_AlignmentGeometryAlongItsLength()
        {
            Sample s = Sample.Read();
            XmlAlignment main = s.Main;
            Polyline polyline = (Polyline)main.GetGeometry();
            // Lengths in order: the 100 m line, a radius-50 quarter circle (25π ≈ 78.54), the 40 m
            // spiral, a 50 m line, and the tail.
            double curve = 25 * Math.PI, tail = Math.Sqrt(5.407476 * 5.407476 + 21.156375 * 21.156375) + Math.Sqrt(404);
            Assert.Equal(100 + curve + 40 + 50 + tail, polyline.Length, 4);

            // Directions are azimuths from north, turning clockwise. The first line runs east
            // along Y 1000 from X 500, so 50 along is (550, 1000) at π/2.
            Point3D p = polyline.ComputePointAlong(50);
            Assert.Equal(550, p.X, 9);
            Assert.Equal(1000, p.Y, 9);
            Assert.Equal(Math.PI / 2, polyline.CalcDirectionAtDist(50), 9);
            // Halfway round the quarter circle centred on (600, 950), the heading has turned π/4,
            // to 3π/4.
            p = polyline.ComputePointAlong(100 + curve / 2);
            Assert.Equal(600 + 50 * Math.Sqrt(0.5), p.X, 6);
            Assert.Equal(950 + 50 * Math.Sqrt(0.5), p.Y, 6);
            Assert.Equal(3 * Math.PI / 4, polyline.CalcDirectionAtDist(100 + curve / 2), 6);
            // Clothoid from a tangent, A² = R·L = 4000: x = d - d⁵/40A⁴, y = d³/6A², heading south, turning west.
            p = polyline.ComputePointAlong(100 + curve + 20);
            // With d = 20, the offset is d³/6A² = 8000/24000 = 1/3, less the d⁷/336A⁶ term,
            // measured westward from X 650.
            Assert.Equal(650 - (8000.0 / 24000 - Math.Pow(20, 7) / (336 * Math.Pow(4000, 3))), p.X, 4);
            // Along the heading: 20 - 20⁵/(40 × 4000²) = 20 - 0.005 = 19.995, measured southward
            // from Y 950.
            Assert.Equal(950 - (20 - Math.Pow(20, 5) / (40 * 4000.0 * 4000)), p.Y, 4);
            // The heading turns by d²/2A² = 400/8000 = 0.05 from due south, π.
            Assert.Equal(Math.PI + 0.05, polyline.CalcDirectionAtDist(100 + curve + 20), 9);
            p = polyline.ComputePointAlong(100 + curve + 40);
            Assert.Equal(647.340943, p.X, 4);
            Assert.Equal(910.159704, p.Y, 4);
            // Distances outside 0 to Length give NaN rather than an end direction.
            Assert.True(double.IsNaN(polyline.CalcDirectionAtDist(polyline.Length + 1)));
            Assert.True(double.IsNaN(polyline.CalcDirectionAtDist(-1)));

            double offset;
            // (645, 985) is sqrt(45² + 35²) ≈ 57.01 from the curve's centre (600, 950), so 7.01
            // outside its radius of 50.
            XmlSegment nearest = main.FindNearest(out offset, 645, 985);
            Assert.IsType<XmlCurve>(nearest);
            Assert.Equal(Math.Sqrt(45 * 45 + 35 * 35) - 50, offset, 6);
            XmlCoordGeom coordGeom = (XmlCoordGeom)main.CoordGeomCollection[0];
            // Searches one CoordGeom alone. (646, 930) lies about 3.7 m west of the spiral's point
            // 20 along, at X ≈ 649.67.
            Assert.IsType<XmlSpiral>(coordGeom.FindNearest(out offset, 646, 930));
            Assert.Same(s.Points[1], NearestPoint(s, 560, 1090));
            Assert.Same(s.Old, s.Alignments.AlignmentCollection.FindNearest<XmlAlignment>(out offset, 560, 1045));
            Assert.Equal(5, offset, 9);

            XmlGeometryCollection segments = coordGeom.GeometryCollection;
            Assert.IsType<XmlCurve>(segments.Find<XmlCurve>());
            // Name matching is case-sensitive: Tail is found, tail is not.
            Assert.Equal("Tail", segments.Find<XmlIrregularLine>("Tail").Name);
            Assert.Null(segments.Find<XmlIrregularLine>("tail"));
            Assert.Equal(2, segments.Gets<XmlLine>().Count());
            RectangleD bounds = main.BoundRect;
            // Top is the largest Y and Bottom the smallest: the main line runs at Y 1000, and the
            // tail reaches down to 820.
            Assert.Equal(new[] { 500, 650, 1000, 820.0 }, new[] { bounds.Left, bounds.Right, bounds.Top, bounds.Bottom });
            segments.Remove(segments.Find<XmlIrregularLine>());
            segments.RefreshBoundRect();
            // After the removal and refresh, the bottom rises from 820 to 861.156375, so the
            // lowest point belonged to the tail.
            Assert.Equal(861.156375, segments.BoundRect.Bottom, 9);

            Assert.Equal(240, ((ISegment)s.Parcel.GetGeometry()).Length, 9);
            Assert.Equal(220, ((ISegment)s.PlanFeature.GetGeometry()).Length, 9);
            Assert.Equal(960, s.Parcel.BoundRect.Bottom);
        }

        [Fact]
        public void J5_FindNearestOverSeveralCoordGeoms()
        {
            // Point text is read northing first, so both lines run along X, from 0 to 100 and from
            // 100 to 200, at Y 0, one in each CoordGeom.
            XmlAlignment alignment = Sample.ReadElement(@"<Alignment name='Two'>
  <CoordGeom><Line name='first'><Start>0 0</Start><End>0 100</End></Line></CoordGeom>
  <CoordGeom><Line name='second'><Start>0 100</Start><End>0 200</End></Line></CoordGeom>
</Alignment>", "Alignment", r => new XmlAlignment(r));
            double offset;
            // (50, 1) lies one unit off the first line.
            Assert.Equal("first", alignment.FindNearest(out offset, 50, 1).Name);
            Assert.Equal(1, offset, 9);
            // (150, -2) lies on the other side of the second line, yet the offset comes back as 2,
            // without a sign.
            Assert.Equal("second", alignment.FindNearest(out offset, 150, -2).Name);
            Assert.Equal(2, offset, 9);
        }

        /// <summary>
        /// Loads the sample's points into a fresh XmlGeometryCollection so
        /// FindNearest&lt;XmlCgPoint&gt; can search them. The distance is discarded.
        /// </summary>
        static XmlCgPoint NearestPoint(Sample s, double x, double y)
        {
            XmlGeometryCollection points = new XmlGeometryCollection();
            foreach (XmlCgPoint point in s.Points) points.Add(point);
            double distance;
            return points.FindNearest<XmlCgPoint>(out distance, x, y);
        }

        [Fact]
        public void J6_CrossSectionsOnTheAlignment()
        {
            Sample s = Sample.Read();
            XmlAlignment main = s.Main;
            XmlCrossSects sections = main.CrossSects;
            main.ComputeCrossSection();
            // ChainageCollection[1] is chainage 40, since the keys are 20, 40 and 60.
            CrVertex left = sections.ChainageCollection[1].GetLayer("Ground").CrVertexCollection[1];
            Assert.Equal(-2, left.Offset);
            Assert.Equal(540, left.Point.X, 9);    // the line runs east, so left is north
            Assert.Equal(1002, left.Point.Y, 9);

            main.TunnelProfiles = null;
            XmlGeometryCollection ground = main.GenerateCrossSections("Ground");
            // Twelve points over the three chainages, four at each.
            Assert.Equal(12, ground.Gets<XmlCgPoint>().Count());
            XmlLine across = ground.Gets<XmlLine>().ElementAt(1);
            // At chainage 40 the line lies at Y 1000, and the ground line spans 6 each side, from
            // Y 1006 to 994.
            Assert.Equal(40, across.StaStart);
            Assert.Equal(1006, across.Geometry.PointStart.Y, 9);
            Assert.Equal(994, across.Geometry.PointEnd.Y, 9);
            XmlGeometryCollection section = sections.GenerateCrossSection("Road", 40);
            // The section comes in its own frame: X is offset and Y is height.
            Assert.Equal(new[] { -3.5, 0, 3.5 }, section.Gets<XmlCgPoint>().Select(c => c.Geometry.X));
            Assert.Equal(101.1, ((XmlCgPoint)section[1]).Geometry.Y);
            Assert.Equal(5, sections.GenerateStringLines("Road").Gets<XmlLine>().Count());   // 1 interpolation and 4 links

            // Renames C1:1 to CL in Road between chainages 30 and 70. Only 40 and 60 qualify,
            // hence 2, and chainage 20 keeps its name.
            Assert.Equal(2, sections.RenameVertex("Road", 0, 30, 70, "C1:1", "CL"));
            Assert.Equal("L1:1,C1:1,R1:1", sections.ChainageCollection[0].GetLayer("Road").VertexNamesToString());
            Assert.Equal("L1:1,CL,R1:1", sections.ChainageCollection[2].GetLayer("Road").VertexNamesToString());
            sections.RenameLayerName("Ground", "Terrain");
            Assert.Equal(new[] { "Road", "Terrain" }, sections.LayerNameCollection);
            Assert.NotNull(sections.ChainageCollection[2].GetLayer("Terrain"));
            // After 40 comes 60, and after the last chainage there is none, hence null.
            Assert.Equal(60, sections.GetChainageNext(40).Chainage);
            Assert.Null(sections.GetChainageNext(60));
            // Only chainages inside 30 to 70 are returned, in order.
            Assert.Equal(new[] { 40.0, 60 }, sections.ChainagesIterator(30, 70).Select(c => c.Chainage));
            Assert.True(s.Alignments.HasCrossSections());

            // Both collections index the sections by layer name, so the renamed Terrain is found
            // under its new name.
            CrSecLayerCollection byName = new CrSecLayerCollection(sections);
            Assert.Equal(new[] { 20.0, 40, 60 }, byName["Terrain"].Keys);
            CrossSectionLayers layers = new CrossSectionLayers(sections);
            Assert.Equal(1, layers.LayerCollection["Road"].VertexLeftCount);
            Assert.Equal(2, layers.LayerCollection["Terrain"].VertexRightCount);
            Assert.Equal(1, layers.LayerCollection["Road"][40].CenterCount);

            // Lists without text hold nothing; a connection to a vertex the station before lacks, and an entry without its pair, are passed over.
            sections = Sample.ReadElement(@"<CrossSects>
  <CrossSect sta='10'><CrossSectSurf name='a'><PntList2D>-1 0 1 0</PntList2D><Feature code='RR Vertex Name'>L,R</Feature></CrossSectSurf>
    <CrossSectSurf name='b'><PntList2D></PntList2D><Feature code='RR Vertex Name'></Feature></CrossSectSurf></CrossSect>
  <CrossSect sta='20'><CrossSectSurf name='a'><PntList2D>-1 0 1 0</PntList2D><Feature code='RR Vertex Name'>L,R</Feature>
    <Feature code='RR Vertex Connections'><Feature code='RR Vertex Interpolate'>L,L,X,R</Feature><Feature code='RR Vertex Link'>R,R,L</Feature></Feature></CrossSectSurf></CrossSect>
</CrossSects>", "CrossSects", r => new XmlCrossSects(r));
            // Layer b has empty point and name texts, which yield no vertices rather than an
            // error.
            Assert.Empty(sections.ChainageCollection[0].GetLayer("b").CrVertexCollection);
            CrConnections connections = sections.ChainageCollection[1].GetLayer("a").CrConnections;
            // Entries are read in pairs. In L,L,X,R the pair X,R is dropped because chainage 10
            // has no X, and in R,R,L the lone L has no partner.
            Assert.Equal("L,L", connections.InterpolateToString());
            Assert.Equal("R,R", connections.LinkToString());
            // Two string lines remain: one interpolation and one link.
            Assert.Equal(2, sections.GenerateStringLines("a").Gets<XmlLine>().Count());
        }
    }
}
