/*
 * Exercises small helpers one at a time: the stringline layer manager, the pen palette and colour
 * matching, feature and property searches, ordering of elements by file position, and reading of
 * units and project headers. Most tests build their input in memory, from constructors or from
 * short LandXML fragments read through Sample.ReadElement. J16 and J20 instead read the embedded
 * sample through Sample.Read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class MiscTests
    {
        [Fact]
        public void J14_ManagesStringLineLayers()
        {
            // The manager's XmlFeature holds the layers as child features. Each layer's Text lists
            // its stringline names joined by commas, as the asserts on road.Text show.
            RRStringLineLayersManager manager = RRStringLineLayersManager.Create();
            XmlFeature road = manager.AddLayer("Road");
            // A second layer with the same name is refused: the call gives null and adds nothing.
            Assert.Null(manager.AddLayer("Road"));
            manager.AddLayer("Kerb");
            manager.AddStrLnToLayer("CL", "Road");
            manager.AddStrLnToLayer("E1", "Road");
            // Adding E1 a second time leaves the list at CL,E1, so names within a layer stay
            // unique.
            manager.AddStrLnToLayer("E1", "Road");
            Assert.Equal("CL,E1", road.Text);
            Assert.Same(road, manager.GetLayerWithStringline("E1"));

            manager.SetCenterLineName(road, "CL");
            Assert.Equal("CL", manager.GetCenterLineName(road));
            // The centre line name is kept as a layer property. Removing the centerline property
            // and adding one spelled centreline shows that GetCenterLineName reads that spelling
            // too.
            road.XmlPropertyCollection.RemoveAll(p => p.Label == "centerline");
            road.AddProperty(new XmlProperty("centreline", "E1"));
            Assert.Equal("E1", manager.GetCenterLineName(road));
            // Removing E1 from the layer also clears the centre line name that pointed at it,
            // which then reads as an empty string rather than null.
            manager.RemoveStrLnFromLayer("E1", "Road");
            Assert.Equal("CL", road.Text);
            Assert.Equal("", manager.GetCenterLineName(road));

            Assert.False(manager.IsSorted(road));
            manager.SetSorted(road, true);
            Assert.True(manager.IsSorted(road));
            manager.SetDisabled(road, true);
            Assert.True(manager.IsDisabled(road));
            manager.SetDisabled(road, false);
            Assert.False(manager.IsDisabled(road));

            // Moving CL out of Road leaves Road's text empty. Moving it on to New, a layer that
            // does not yet exist, creates that layer after Kerb.
            manager.MoveStringLine("CL", "Road", "Kerb");
            Assert.Equal("", road.Text);
            Assert.Equal("CL", manager.GetLayer("Kerb").Text);
            manager.MoveStringLine("CL", "Kerb", "New");
            Assert.Equal("CL", manager.GetLayer("New").Text);

            List<string> names = new List<string>();
            // GetLayerName and SetDisabled(bool), called without a layer, act on the layer the
            // enumerator stands on, so they are only meaningful inside the loop after each
            // MoveNext.
            IEnumerator layers = manager.GetEnumerator();
            while (layers.MoveNext())
            {
                names.Add(manager.GetLayerName());
                manager.SetDisabled(manager.GetLayerName() == "Kerb");
            }
            Assert.Equal(new[] { "Road", "Kerb", "New" }, names);
            Assert.True(manager.IsDisabled(manager.GetLayer("Kerb")));
            // By now both moves have emptied Road and Kerb, and only New holds a stringline, CL.
            Assert.Equal(new[] { "CL" }, manager.GetStringLinesNames());

            // Once New is removed, Road and Kerb remain without stringlines, so RemoveEmptyLayers
            // leaves the manager's feature with no children.
            manager.RemoveLayer("New");
            manager.RemoveEmptyLayers();
            Assert.Empty(manager.XmlFeature.XmlFeatureCollection);
        }

        [Fact]
        public void J15_MapsColoursToThePalette()
        {
            // The palette holds 49 pens, indexed 0 to 48. Colours are packed with red in the low
            // byte, green in the next and blue in the third, as the loop below builds them.
            Assert.Equal(49, XmlDrawProperties.LGOPens.Count);
            Assert.Equal(9, XmlDrawProperties.GetLGOPen(0x0000FF));     // red, in the low byte
            Assert.Equal(25, XmlDrawProperties.GetLGOPen(0x00FFFF));    // yellow
            Assert.Equal(3, XmlDrawProperties.GetLGOPen(0x606060));
            // GetLGOPen needs an exact palette match and gives -1 otherwise, whereas ToLGOPen
            // below picks the nearest entry.
            Assert.Equal(-1, XmlDrawProperties.GetLGOPen(0x010203));
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), XmlDrawProperties.LGOPens[PenColor.YELLOW].Color.ToArgb());

            using (XmlDrawProperties prop = new XmlDrawProperties())
            {
                Assert.Same(XmlDrawProperties.LGOPens[17], prop.GetPen(17));
                // GetPen maps -2 to PenResalt, and -1 or an index past the palette, such as 49, to
                // the default Pen. An index from 0 to 48 gives the shared palette pen object
                // itself.
                Assert.Same(prop.PenResalt, prop.GetPen(-2));
                Assert.Same(prop.Pen, prop.GetPen(-1));
                Assert.Same(prop.Pen, prop.GetPen(49));
                Assert.Same(XmlDrawProperties.LGOPens[8], prop.LGOPen(0xFFFFFF));
            }
            // Each channel goes to a multiple of 32: 100 gives 96, 120 gives 128, 230 gives 224
            // and 16 gives 0. 245 gives 255, the top of the byte range, rather than 256.
            Assert.Equal(new[] { 96, 128, 224, 255, 0 }, new[] { 100, 120, 230, 245, 16 }.Select(XmlDrawProperties.RoundColorX20));
            Assert.Equal(0, XmlDrawProperties.ToLGOPen(0));
            Assert.Equal(8, XmlDrawProperties.ToLGOPen(0xFFFFFF));
            // 0x5A6266 has red 102, green 98 and blue 90, and each is nearest to 96, so it lands
            // on the same grey as 0x606060.
            Assert.Equal(3, XmlDrawProperties.ToLGOPen(0x5A6266));      // a grey near 96
            // Every channel of 0xF5F5F5 is 245, which goes to 255, so the colour falls on pen 8,
            // the same as 0xFFFFFF.
            Assert.Equal(8, XmlDrawProperties.ToLGOPen(0xF5F5F5));
            // Every palette colour, packed with red in the low byte, maps back to its own index.
            for (int i = 0; i < 49; i++)
            {
                Color c = XmlDrawProperties.LGOPens[i].Color;
                Assert.Equal(i, XmlDrawProperties.ToLGOPen((ulong)(c.R | c.G << 8 | c.B << 16)));
            }
            // Colours near a family: red, yellow, green, cyan, (128, 0, 255), magenta, and blue, nearest to (0, 31, 255).
            Assert.Equal(new[] { 9, 25, 17, 40, 44, 48, 33 }, new ulong[] { 0x0A00F8, 0x00F8FF, 0x08FF00, 0xFFFF06, 0xFF0082, 0xF504FF, 0xFF0000 }.Select(XmlDrawProperties.ToLGOPen));
            // LGOPen resolves a packed colour to the palette pen object itself, here magenta at
            // 48.
            using (XmlDrawProperties prop = new XmlDrawProperties())
                Assert.Same(XmlDrawProperties.LGOPens[48], prop.LGOPen(0xFF00FF));

            // LineColor 65280 is 0x00FF00, green in this packing, which maps to pen 17. The
            // lineCode colour 0xFF is red, pen 9.
            XmlPlanFeature plan = Sample.ReadElement(@"<PlanFeature name='f'><CoordGeom><Line><Start>0 0</Start><End>1 1</End></Line></CoordGeom>
  <Feature code='lineCode'><Property label='color' value='0xFF'/></Feature>
  <Feature code='DisplayAttributes'><Property label='LineColor' value='65280'/></Feature></PlanFeature>", "PlanFeature", r => new XmlPlanFeature(r));
            Assert.Equal(17, plan.LGOColor);   // DisplayAttributes wins over lineCode
            // A parcel that has only a lineCode feature takes its colour from it: 0xFF, red, pen
            // 9.
            XmlParcel parcel = Sample.ReadElement(@"<Parcel name='p'><CoordGeom><Line><Start>0 0</Start><End>1 1</End></Line></CoordGeom>
  <Feature code='lineCode'><Property label='color' value='0xFF'/></Feature></Parcel>", "Parcel", r => new XmlParcel(r));
            Assert.Equal(9, parcel.LGOColor);
        }

        [Fact]
        public void J16_SearchesFeaturesAndProperties()
        {
            Sample s = Sample.Read();
            // SearchFeature matches the feature code with case, so the all-lowercase query finds
            // nothing.
            Assert.Same(s.Main.FeatureCollection[0], XmlUtils.SearchFeature(s.Main.FeatureCollection, "DisplayAttributes"));
            Assert.Null(XmlUtils.SearchFeature(s.Main.FeatureCollection, "displayattributes"));
            XmlFeature feature = new XmlFeature("f");
            feature.AddProperty(new XmlProperty("Name", "1"));
            feature.AddProperty(new XmlProperty("name", "2"));
            feature.AddProperty(new XmlProperty("other", "3"));
            // Property labels match without case. SearchProperties returns both matches in
            // collection order, and SearchProperty returns the first of them.
            Assert.Equal(new[] { "1", "2" }, XmlUtils.SearchProperties(feature.XmlPropertyCollection, "NAME").Select(p => p.Value));
            Assert.Equal("1", XmlUtils.SearchProperty(feature.XmlPropertyCollection, "name").Value);
            Assert.Null(XmlUtils.SearchProperty(feature.XmlPropertyCollection, "none"));
            Assert.Equal("3", feature.GetProperty("OTHER").Value);
            // A null property or feature is not added. The call gives null, and the counts stay at
            // three properties and no features.
            Assert.Null(feature.AddProperty(null));
            Assert.Null(feature.AddFeature(null));
            Assert.Equal(3, feature.XmlPropertyCollection.Count);
            Assert.Empty(feature.XmlFeatureCollection);
            // A default-constructed property or feature does not equal a filled one, and
            // Equals(null) gives false rather than throwing.
            Assert.False(new XmlProperty().Equals(feature.XmlPropertyCollection[0]));
            Assert.False(feature.XmlPropertyCollection[0].Equals(null));
            Assert.False(new XmlFeature().Equals(feature));
        }

        [Fact]
        public void J20_OrdersElementsByPosition()
        {
            Sample s = Sample.Read();
            XmlCurve curve = ((XmlCoordGeom)s.Main.CoordGeomCollection[0]).GeometryCollection.Find<XmlCurve>();
            XmlElement[] elements = { s.Parcel, curve, null, s.Points[1], s.Points[0] };
            // This feature sits on the first point's line, one column after it, so it must sort
            // between that point and the next.
            XmlElement line = new XmlFeature { LineNumber = s.Points[0].LineNumber, LinePosition = s.Points[0].LinePosition + 1 };
            ArrayList list = new ArrayList(elements) { line };
            // XmlElementComparer puts null first and then orders by line and by position within
            // the line. In the sample the points come before the alignment curve, and the curve
            // before the parcel.
            list.Sort(new XmlElementComparer());
            Assert.Equal(new object[] { null, s.Points[0], line, s.Points[1], curve, s.Parcel }, list.ToArray());
        }

        [Fact]
        public void J21_ReadsUnitsAndProject()
        {
            string[] words = { "foot", "USSurveyFoot", "inch", "mile", "millimeter", "centimeter", "meter", "kilometer", "furlong" };
            // Each word goes through the linearUnit attribute. The unknown word furlong reads as
            // Meter.
            ZENLARIX.Units.LinearUnit[] units = words.Select(w => Sample.ReadElement("<Units><Imperial linearUnit='" + w + "'/></Units>", "Units", r => new XmlUnits(r)).Linear).ToArray();
            Assert.Equal(new[] { ZENLARIX.Units.LinearUnit.Foot, ZENLARIX.Units.LinearUnit.USSurveyFoot, ZENLARIX.Units.LinearUnit.Inch,
                ZENLARIX.Units.LinearUnit.Mile, ZENLARIX.Units.LinearUnit.Millimeter, ZENLARIX.Units.LinearUnit.Centimeter,
                ZENLARIX.Units.LinearUnit.Meter, ZENLARIX.Units.LinearUnit.Kilometer, ZENLARIX.Units.LinearUnit.Meter }, units);
            XmlProject project = Sample.ReadElement("<Project name='N' desc='D'/>", "Project", r => new XmlProject(r));
            Assert.Equal("N", project.Name);
            Assert.Equal("D", project.Desc);
        }
    }
}
