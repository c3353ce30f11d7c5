/*
 * Reads the embedded sample with Sample.Read and checks each kind of element it holds: units,
 * project, points, the main alignment's geometry, profile, cross sections and tunnel profiles,
 * surfaces, and the colours of the parcel and the plan feature. Short fragments read through
 * Sample.ReadElement then fix how point lists without text, runs of spaces and blank coordinates
 * are read. EmptyLists builds one such surface fragment.
 */
using System.Drawing;
using System.Linq;
using ZENLARIX.Geometry;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class ReadTests
    {
        [Fact]
        public void J1_ReadsEveryElementOfTheSample()
        {
            Sample s = Sample.Read();
            Assert.Equal(ZENLARIX.Units.LinearUnit.Meter, s.Units.Linear);
            Assert.Equal("Sample", s.Project.Name);
            Assert.Equal("Made-up coordinates", s.Project.Desc);
            Assert.Equal(2, s.Points.Count);
            Assert.Equal("BM", s.Points[1].Code);
            Assert.Equal(550.0, s.Points[1].Geometry.X);
            Assert.Equal(1100.0, s.Points[1].Geometry.Y);
            Assert.Equal(12.5, s.Points[1].Geometry.Z);

            XmlAlignment main = s.Main;
            XmlGeometryCollection segments = ((XmlCoordGeom)main.CoordGeomCollection[0]).GeometryCollection;
            Assert.Equal(new[] { "Line", "Curve", "Spiral", "Line", "IrregularLine" }, segments.Cast<XmlGeometry>().Select(g => g.Tag));
            XmlLine first = (XmlLine)segments[0];
            // Point references resolve through XmlGeometry.CgPointCollection, which Sample.Read
            // fills, so the line's start is the very object that holds point P1's geometry.
            Assert.Same(s.Points[0].Geometry, first.Geometry.PointStart);   // pntRef="P1"
            XmlCurve curve = (XmlCurve)segments[1];
            Assert.True(curve.Geometry.IsClockwise);
            // Radius 50 and length 78.539816, which is 50 × π/2, describe a clockwise quarter
            // circle.
            Assert.Equal(50.0, curve.Geometry.Radius, 6);
            Assert.Equal(78.539816, curve.Geometry.Length, 5);
            XmlSpiral spiral = (XmlSpiral)segments[2];
            Assert.Equal(XmlSpiral.SpiralType.clothoid, spiral.SpiType);
            // The clothoid starts with infinite radius, running straight, and tightens to radius
            // 100.
            Assert.True(double.IsPositiveInfinity(spiral.Geometry.RadiusStart));
            Assert.Equal(100.0, spiral.Geometry.RadiusEnd);
            Assert.Equal(System.Math.PI, spiral.Geometry.Direction, 9);   // from the PI
            Assert.Equal(3, ((XmlIrregularLine)segments[4]).Geometry.List.Count);
            // LGOColor is a palette index, and the main alignment's pen is pure red.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), XmlDrawProperties.LGOPens[main.LGOColor].Color.ToArgb());

            XmlProfAlign profAlign = (XmlProfAlign)((XmlProfile)main.ProfileCollection[0]).ProfAlignCollection[0];
            // The vertical profile keeps PVIs and curves in file order. A CircCurve carries its
            // own station and height as a PVI does, here 220 and 98.9.
            Assert.Equal(new[] { "PVI", "ParaCurve", "PVI", "CircCurve", "PVI" }, profAlign.PviCollection.Select(p => p.Tag));
            Assert.Equal(40.0, ((XmlParaCurve)profAlign.PviCollection[1]).Length);
            Assert.Equal(1000.0, ((XmlCircCurve)profAlign.PviCollection[3]).Radius);
            Assert.Equal(220.0, profAlign.PviCollection[3].Station);
            Assert.Equal(98.9, profAlign.PviCollection[3].Height);

            XmlCrossSects sections = main.CrossSects;
            Assert.Equal(new[] { 20.0, 40.0, 60.0 }, sections.ChainageCollection.Select(c => c.Chainage));
            Assert.Equal(new[] { "Road", "Ground" }, sections.LayerNameCollection);
            // Each layer names its vertices. The road layer at chainage 40 links back into the
            // layer at chainage 20, so the back vertex of its first interpolate link is the object
            // read there.
            CrLayer road40 = sections.ChainageCollection[1].GetLayer("Road");
            Assert.Equal("L1:1,C1:1,R1:1", road40.VertexNamesToString());
            Assert.Equal(-3.5, road40.CrVertexCollection[0].Offset);
            Assert.Equal(101.0, road40.CrVertexCollection[0].Height);
            Assert.Equal("L1:1,L1:1", road40.CrConnections.InterpolateToString());
            Assert.Equal("C1:1,C1:1,R1:1,R1:1", road40.CrConnections.LinkToString());
            Assert.Same(sections.ChainageCollection[0].GetLayer("Road").CrVertexCollection[0], road40.CrConnections.InterpolateCollection[0].CrVertexBack);
            Assert.Equal("R1:1", sections.ChainageCollection[2].GetLayer("Road").CrConnections.ContinueToString());

            Assert.Equal(2, main.TunnelProfiles.TunnelModel.FindLayer("lay1").ProfileCollection.Count);
            Assert.True(main.IsEnable);
            Assert.False(s.Old.IsEnable);

            XmlSurface surface = (XmlSurface)s.Surfaces.SurfaceCollection[0];
            Assert.Equal(4, surface.Definition.Geometry.VertexCollection.Count);
            Assert.Equal(2, surface.Definition.Geometry.FaceCollection.Count);
            // Four vertices in two triangles that share one edge give 3 + 3 − 1 = 5 distinct edges
            // in m_LineHash.
            Assert.Equal(5, surface.Definition.Geometry.m_LineHash.Count);
            Assert.Equal(XmlBoundary.BoundaryType.Outer, surface.Boundaries[0].BndType);
            Assert.True(surface.Boundaries[0].EdgeTrim);
            Assert.Equal(5, surface.Boundaries[0].Geometry.List.Count);
            Assert.Equal(99.2, surface.BreakLines[0].Geometry.List[1].Z);

            Assert.Equal(17, s.Parcel.LGOColor);          // lineCode color 0x00FF00, green
            Assert.Equal(4, ((XmlCoordGeom)s.Parcel.CoordGeomCollection[0]).GeometryCollection.Count);
            Assert.Equal(48, s.PlanFeature.LGOColor);     // DisplayAttributes LineColor 0xFF00FF, magenta
            // The plan feature's colour carries down to its geometry, so its first line also uses
            // pen 48.
            Assert.Equal(48, ((XmlCoordGeom)s.PlanFeature.CoordGeomCollection[0]).GeometryCollection[0].LGOColor);

            // Point lists without text hold no points and reading goes on after them; values may stand several spaces apart.
            XmlGeometryCollection read = Sample.ReadElement(@"<CoordGeom><IrregularLine><PntList2D/></IrregularLine><IrregularLine><PntList3D></PntList3D></IrregularLine>
  <Line><Start>1  2</Start><End>3 4</End></Line><IrregularLine><PntList2D>5  6   7 8</PntList2D></IrregularLine></CoordGeom>", "CoordGeom", r => new XmlCoordGeom(r)).GeometryCollection;
            // The empty PntList2D and PntList3D give no points, and the line and list after them
            // are still read. The values 5 6 7 8 make two 2D points.
            Assert.Equal(new[] { 0, 0, 2 }, read.Gets<XmlIrregularLine>().Select(l => l.Geometry.List.Count));
            // The first value of a pair is Y and the second X. Start 1 2 gives X 2 and Y 1, and
            // End 3 4 gives X 4 and Y 3, so the joined values read 2 1 4 3.
            Assert.Equal("2 1 4 3", string.Join(" ", new[] { read.Find<XmlLine>().Geometry.PointStart, read.Find<XmlLine>().Geometry.PointEnd }.SelectMany(p => new[] { p.X, p.Y })));
            // A Start that holds only a space yields no point, while End is still read normally.
            XmlLine blank = Sample.ReadElement("<Line><Start> </Start><End>3 4</End></Line>", "Line", r => new XmlLine(r));
            Assert.Null(blank.Geometry.PointStart);
            Assert.Equal(4, blank.Geometry.PointEnd.X);
            surface = EmptyLists();
            Assert.Empty(surface.Boundaries.Single().Geometry.List);
            Assert.Equal(new[] { 0, 2 }, surface.BreakLines.Select(l => l.Geometry.List.Count));
        }

        /// <summary>A surface whose boundary and first breakline have empty point lists.</summary>
        internal static XmlSurface EmptyLists()
        {
            // The second breakline's six values make two 3D points, so the breakline counts come
            // out as 0 and 2.
            return Sample.ReadElement(@"<Surface name='s'><SourceData><Boundaries><Boundary bndType='outer'><PntList2D/></Boundary></Boundaries>
  <Breaklines><Breakline><PntList2D></PntList2D></Breakline><Breakline><PntList3D>1 2 3 4 5 6</PntList3D></Breakline></Breaklines></SourceData></Surface>", "Surface", r => new XmlSurface(r));
        }
    }
}
