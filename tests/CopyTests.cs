/*
 * Checks that Clone on alignments and their container, a surface, a parcel, a spiral and nested
 * features gives copies that match the source in described content, colours, bounds and geometry.
 * Each object comes from Sample.Read, is cloned, and is compared through Assert, with bounds going
 * through SameBounds. The hand-built feature tree at the end checks that children are copied
 * rather than shared.
 */
using System.Linq;
using ZENLARIX.Geometry;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class CopyTests
    {
        /// <summary>
        /// Compares all four edges as one array, so a failure reports every edge at once. There is
        /// no tolerance, so a copy must reproduce its bounds exactly.
        /// </summary>
        static void SameBounds(RectangleD a, RectangleD b)
        {
            Assert.Equal(new[] { a.Left, a.Top, a.Right, a.Bottom }, new[] { b.Left, b.Top, b.Right, b.Bottom });
        }

        [Fact]
        public void J19_CopiesHoldTheSameValues()
        {
            Sample s = Sample.Read();
            foreach (XmlAlignment a in s.Alignments.AlignmentCollection)
            {
                XmlAlignment copy = (XmlAlignment)a.Clone();
                Assert.Equal(WriteTests.Describe(a), WriteTests.Describe(copy));
                Assert.Equal(a.LGOColor, copy.LGOColor);
                Assert.Equal(a.CoordGeomCollection[0].LGOColor, copy.CoordGeomCollection[0].LGOColor);
                SameBounds(a.BoundRect, copy.BoundRect);
                SameBounds(a.CoordGeomCollection.BoundRect, copy.CoordGeomCollection.BoundRect);
            }
            XmlAlignments alignments = (XmlAlignments)s.Alignments.Clone();
            SameBounds(s.Alignments.AlignmentCollection.BoundRect, alignments.AlignmentCollection.BoundRect);

            XmlSurface surface = (XmlSurface)s.Surfaces.SurfaceCollection[0];
            // Changed before cloning, so a Void on the copy can only come from the current state
            // of the source.
            surface.Boundaries[0].BndType = XmlBoundary.BoundaryType.Void;
            XmlSurface surfaceCopy = (XmlSurface)surface.Clone();
            // Single fails unless the copy holds exactly one boundary, so a dropped or duplicated
            // boundary is caught as well.
            XmlBoundary boundary = surfaceCopy.Boundaries.Single();
            Assert.Equal(XmlBoundary.BoundaryType.Void, boundary.BndType);
            Assert.True(boundary.EdgeTrim);
            Assert.Equal(surface.Boundaries[0].Geometry.List, boundary.Geometry.List);
            Assert.Equal(surface.BreakLines[0].Geometry.List, surfaceCopy.BreakLines.Single().Geometry.List);
            Assert.Equal(9, surfaceCopy.BreakLines[0].LGOColor);
            Assert.Equal(surface.Definition.Geometry.m_LineHash.Count, surfaceCopy.Definition.Geometry.m_LineHash.Count);
            SameBounds(surface.BoundRect, surfaceCopy.BoundRect);

            XmlParcel parcel = (XmlParcel)s.Parcel.Clone();
            Assert.Equal(17, parcel.LGOColor);
            Assert.Equal(17, ((XmlCoordGeom)parcel.CoordGeomCollection[0]).GeometryCollection[0].LGOColor);
            Assert.Equal("0x00FF00", parcel.FeatureCollection[0].GetProperty("color").Value);
            SameBounds(s.Parcel.BoundRect, parcel.BoundRect);

            XmlSpiral spiral = ((XmlCoordGeom)s.Main.CoordGeomCollection[0]).GeometryCollection.Find<XmlSpiral>();
            XmlSpiral spiralCopy = (XmlSpiral)spiral.Clone();
            Assert.Equal(XmlSpiral.SpiralType.clothoid, spiralCopy.SpiType);
            // Comparing a point computed 30 along, and not only SpiType, shows that the copy keeps
            // the spiral's shape.
            Assert.Equal(WriteTests.P(spiral.Geometry.ComputePointAlong(30)), WriteTests.P(spiralCopy.Geometry.ComputePointAlong(30)));

            // Nested features are copied with the copy as their parent, and a layer without a name is copied too.
            XmlFeature layers = new XmlFeature("RR Stringline Layers");
            // The chained AddProperty acts on the value AddFeature returns. The later check finds
            // that value as the nested feature holding L1.
            layers.AddFeature(new XmlFeature("RR Stringline Layer", layers)).AddProperty(new XmlProperty("name", "L1"));
            XmlFeature layersCopy = (XmlFeature)layers.Clone();
            XmlFeature nested = layersCopy.XmlFeatureCollection.Single();
            Assert.NotSame(layers.XmlFeatureCollection[0], nested);
            // Same, not Equal: the copied child must point back to the copy itself, not to the
            // source tree.
            Assert.Same(layersCopy, nested.Parent);
            Assert.Equal("L1", nested.XmlPropertyCollection.Single().Value);
            // A CrLayer whose Name was never set must clone without error and keep Name null.
            Assert.Null(((CrLayer)new CrLayer().Clone()).Name);
        }
    }
}
