/*
 * Round-trip tests for writing: an alignment, a point, a surface and a feature are each written to
 * XML and read back, and the result is compared with the source. Describe flattens an alignment
 * into lines of formatted values, so whole alignments compare as lists of strings. The alignment
 * tests cover saving, exporting with a subset of layers, and how the enabled flag and its Viewer
 * feature survive repeated saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZENLARIX.Geometry;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class WriteTests
    {
        /// <summary>
        /// Five decimals in the invariant culture make comparisons independent of locale and of
        /// differences below that precision.
        /// </summary>
        static string F(double v) { return v.ToString("0.00000", CultureInfo.InvariantCulture); }
        internal static string P(Point3D p) { return F(p.X) + " " + F(p.Y) + " " + F(p.Z); }

        /// <summary>What an alignment holds, one line a value.</summary>
        internal static List<string> Describe(XmlAlignment a)
        {
            List<string> d = new List<string> { a.Name + " " + F(a.StaStart) + " " + F(a.Length) + " " + a.IsEnable };
            foreach (XmlCoordGeom geom in a.CoordGeomCollection)
                foreach (XmlSegment seg in geom.GeometryCollection)
                {
                    // The fields added depend on the geometry type: an arc adds its centre, radius
                    // and direction, a spiral its end radii, direction and type, and a multipoint
                    // line its points.
                    ISegment g = (ISegment)seg.GetGeometry();
                    string line = seg.Tag + " " + P(g.PointStart) + " " + P(g.PointEnd) + " " + F(g.Length);
                    CircularArc arc = g as CircularArc;
                    if (arc != null) line += " " + P(arc.Center) + " " + F(arc.Radius) + " " + arc.IsClockwise;
                    Clothoid spiral = g as Clothoid;
                    if (spiral != null) line += " " + spiral.RadiusStart + " " + spiral.RadiusEnd + " " + spiral.IsClockwise + " " + F(spiral.Direction) + " " + ((XmlSpiral)seg).SpiType;
                    MultipointLine points = g as MultipointLine;
                    if (points != null) line += " " + string.Join(",", points.List.Select(P));
                    d.Add(line);
                }
            foreach (XmlProfile profile in a.ProfileCollection)
                foreach (XmlProfAlign profAlign in profile.ProfAlignCollection)
                    foreach (XmlPVI pvi in profAlign.PviCollection)
                        d.Add(profile.Name + " " + profAlign.Name + " " + pvi.ToString());
            if (a.CrossSects != null)
                foreach (CrChainage ch in a.CrossSects.ChainageCollection)
                    foreach (CrLayer layer in ch.CrLayerCollection)
                        d.Add(F(ch.Chainage) + " " + layer.Name + " " + layer.VertexDatasToString() + " " + layer.VertexNamesToString() + " "
                            + layer.CrConnections.InterpolateToString() + "|" + layer.CrConnections.LinkToString() + "|" + layer.CrConnections.ContinueToString());
            // Tunnel profiles are compared through the section lines they generate for "lay1", not
            // through their stored form.
            if (a.TunnelProfiles != null)
                foreach (XmlLine line in a.TunnelProfiles.GenerateCrossSections("lay1", a))
                    d.Add("tunnel " + F(line.StaStart) + " " + P(line.Geometry.PointStart) + " " + P(line.Geometry.PointEnd));
            foreach (XmlFeature f in a.FeatureCollection)
                d.Add(f.Code + " " + string.Join(",", f.XmlPropertyCollection.Select(p => p.ToString())));
            return d;
        }

        /// <summary>
        /// Writes the alignment inside an Alignments element and parses the Alignment element back.
        /// As the test shows, an export of a disabled alignment reads back as null.
        /// </summary>
        static XmlAlignment WrittenAndRead(XmlAlignment a, XmlElement.WriteMethod method)
        {
            string xml = Sample.Written(w => { w.WriteStartElement("Alignments"); a.Write(w, method); w.WriteEndElement(); });
            return Sample.ReadElement(xml, "Alignment", r => new XmlAlignment(r));
        }

        [Fact]
        public void J9_SavedAndExportedAlignmentsReadBack()
        {
            Sample s = Sample.Read();
            XmlAlignment main = s.Main;
            List<string> original = Describe(main);
            Assert.Equal(original, Describe(WrittenAndRead(main, XmlElement.WriteMethod.SaveXml)));

            main.CrossSects.LayersToExportCollection.Add("Road");
            XmlAlignment exported = WrittenAndRead(main, XmlElement.WriteMethod.ExportXml);
            // Only "Road" is listed for export, so every described layer named Ground is absent
            // from the exported alignment.
            Assert.Equal(original.Where(l => !l.Contains(" Ground ")), Describe(exported));
            // The export list affects only ExportXml; a later save still writes the Ground layer.
            Assert.Equal(original, Describe(WrittenAndRead(main, XmlElement.WriteMethod.SaveXml)));   // saving keeps every layer
            Assert.Null(WrittenAndRead(s.Old, XmlElement.WriteMethod.ExportXml));

            // A disabled alignment keeps one Viewer feature, and one enabled again loses it.
            XmlAlignment old = WrittenAndRead(WrittenAndRead(s.Old, XmlElement.WriteMethod.SaveXml), XmlElement.WriteMethod.SaveXml);
            Assert.False(old.IsEnable);
            Assert.Single(old.FeatureCollection);
            old.IsEnable = true;
            old = WrittenAndRead(old, XmlElement.WriteMethod.SaveXml);
            Assert.True(old.IsEnable);
            Assert.Empty(old.FeatureCollection);

            // One the caller enabled again is exported, and reads back enabled.
            s.Old.IsEnable = true;
            // Unlike the disabled alignment, which exported as null, this one is written and
            // carries no Viewer feature.
            old = WrittenAndRead(s.Old, XmlElement.WriteMethod.ExportXml);
            Assert.True(old.IsEnable);
            Assert.Empty(old.FeatureCollection);
        }

        [Fact]
        public void J10_SingleElementsReadBack()
        {
            Sample s = Sample.Read();
            XmlCgPoint point = s.Points[1];
            XmlCgPoint pointBack = Sample.ReadElement(Sample.Written(w => point.Write(w, XmlElement.WriteMethod.SaveXml)), "CgPoint", r => new XmlCgPoint(r));
            Assert.Equal(new[] { "P2", "BM", "bench mark" }, new[] { pointBack.Name, pointBack.Code, pointBack.Desc });
            Assert.Equal(point.Geometry, pointBack.Geometry);

            XmlSurface surface = (XmlSurface)s.Surfaces.SurfaceCollection[0];
            XmlSurface back = Sample.ReadElement(Sample.Written(w => surface.Write(w, XmlElement.WriteMethod.SaveXml)), "Surface", r => new XmlSurface(r));
            Assert.Equal(surface.Name, back.Name);
            TerrainModel tin = surface.Definition.Geometry, tinBack = back.Definition.Geometry;
            Assert.Equal(tin.VertexCollection.Select(v => v.Id + " " + P(v)), tinBack.VertexCollection.Select(v => v.Id + " " + P(v)));
            Assert.Equal(tin.FaceCollection.Select(f => f.Pt1 + " " + f.Pt2 + " " + f.Pt3), tinBack.FaceCollection.Select(f => f.Pt1 + " " + f.Pt2 + " " + f.Pt3));
            XmlBoundary boundary = back.Boundaries.Single();
            // The read-back boundary must keep its name, its outer type and its edge-trim flag.
            Assert.Equal(new object[] { "Outline", XmlBoundary.BoundaryType.Outer, true }, new object[] { boundary.Name, boundary.BndType, boundary.EdgeTrim });
            Assert.Equal(surface.Boundaries[0].Geometry.List, boundary.Geometry.List);
            Assert.Equal(surface.BreakLines[0].Geometry.List, back.BreakLines.Single().Geometry.List);

            XmlFeature feature = new XmlFeature("RR Stringline Layers");
            feature.AddProperty(new XmlProperty("sorted", "YES"));
            feature.AddFeature(new XmlFeature("RR Stringline Layer")).AddProperty(new XmlProperty("name", "A"));
            XmlFeature featureBack = Sample.ReadElement(Sample.Written(w => feature.Write(w, XmlElement.WriteMethod.SaveXml)), "Feature", r => new XmlFeature(r));
            Assert.Equal("YES", featureBack.GetProperty("sorted").Value);
            Assert.Equal("A", featureBack.XmlFeatureCollection.Single().GetProperty("name").Value);

            // WriteHeader leaves the element open for what the caller writes inside it.
            string xml = Sample.Written(w => { s.Main.WriteHeader(w, XmlElement.WriteMethod.SaveXml); w.WriteElementString("Child", "x"); w.WriteEndElement(); });
            Assert.StartsWith("<Alignment name=\"Main\"", xml);
            Assert.EndsWith("<Child>x</Child></Alignment>", xml);
        }
    }
}
