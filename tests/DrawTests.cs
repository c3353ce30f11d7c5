/*
 * Draws the sample's plan elements and one profile into bitmaps through XmlDrawProperties
 * transforms. It then checks that pixels of the expected colours lie near worked points, and that
 * none lie where a wrong shape would have put them. Plan sets the plan transform, and Has probes a
 * small window around a mapped point. Both are internal static and shared across tests. J18 checks
 * that Resources lookups for unknown keys give null.
 */
using System;
using System.Drawing;
using System.Linq;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class DrawTests
    {
        /// <summary>Plan coordinates E 470..770, N 810..1110 at two pixels a metre.</summary>
        internal static XmlDrawProperties Plan()
        {
            // Worked: E 470 maps to pixel 0 and 770 to 600. N 1110 maps to row 0 and 810 to row
            // 600, flipped because bitmap rows count downward. So P2 at (552, 1100) lands on (164,
            // 20).
            XmlDrawProperties prop = new XmlDrawProperties();
            prop.TransformX = x => (float)((x - 470) * 2);
            prop.TransformY = y => (float)((1110 - y) * 2);
            return prop;
        }

        /// <summary>Whether a pixel of that colour lies within two pixels of the plan point.</summary>
        internal static bool Has(Bitmap bitmap, XmlDrawProperties prop, double x, double y, Color color)
        {
            // The pixel is truncated from float, and the 5×5 window absorbs that and the pen
            // width. The bounds checks keep GetPixel from being called outside the bitmap. Colours
            // are compared by ToArgb because Color equality also compares names.
            int px = (int)prop.TransformX(x), py = (int)prop.TransformY(y);
            for (int i = px - 2; i <= px + 2; i++)
                for (int j = py - 2; j <= py + 2; j++)
                    if (i >= 0 && j >= 0 && i < bitmap.Width && j < bitmap.Height && bitmap.GetPixel(i, j).ToArgb() == color.ToArgb())
                        return true;
            return false;
        }

        [Fact]
        public void J2_DrawsThePlanInItsColours()
        {
            Sample s = Sample.Read();
            s.Main.ComputeCrossSection();
            using (Bitmap bitmap = new Bitmap(600, 600))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (XmlDrawProperties prop = Plan())
            {
                g.Clear(Color.White);
                // Names are switched on for CgPoints so the dark-pixel count below has a label to
                // find.
                prop.XmlCgPoint.Visibility |= DrawPropertyPoint.VisibilityFlags.Name;
                foreach (XmlCgPoint point in s.Points) point.Draw(g, prop);
                s.Alignments.Draw(g, prop);
                s.Main.CrossSects.Draw(g, prop);
                s.Surfaces.Draw(g, prop);
                s.Parcel.Draw(g, prop);
                s.PlanFeature.Draw(g, prop);

                // Green is read from a Pen made on Brushes.Green, and red is built from ARGB. Has
                // compares only ARGB values.
                Color green = new Pen(Brushes.Green).Color, red = Color.FromArgb(255, 0, 0);
                Assert.True(Has(bitmap, prop, 552, 1100, green));                       // CgPoint P2's cross
                int black = 0;                                                            // and its name
                // Counts pixels darker than brightness 0.3 in a 20 by 15 box right of and below
                // P2's cross at pixel (164, 20). More than five such pixels counts as drawn text.
                for (int i = 165; i < 185; i++) for (int j = 25; j < 40; j++) if (bitmap.GetPixel(i, j).GetBrightness() < 0.3) black++;
                Assert.True(black > 5);
                Assert.True(Has(bitmap, prop, 550, 1000, red));                          // first line
                // The arc's midpoint: 45° round the radius-50 circle centred on (600, 950).
                Assert.True(Has(bitmap, prop, 600 + 50 * Math.Cos(Math.PI / 4), 950 + 50 * Math.Sin(Math.PI / 4), red));   // curve
                // (625, 975) is midway along the chord from (600, 1000) to (650, 950). It lies 50
                // - 35.36 ≈ 14.6 m (29 pixels) inside the arc, so red there would mean the curve
                // was drawn straight.
                Assert.False(Has(bitmap, prop, 625, 975, red));                          // not its chord
                // Worked from the clothoid with A² = 4000 at d = 20: 20³/(6 × 4000) = 1/3 west and
                // 20 - 0.005 = 19.995 south of (650, 950).
                Assert.True(Has(bitmap, prop, 650 - 1.0 / 3, 950 - 19.995, red));        // spiral, mid length
                Assert.True(Has(bitmap, prop, 575, 1050, Color.DarkGray));               // disabled alignment
                // The ground line across chainage 40 runs at X 540 from Y 994 to 1006, so Y 1004
                // lies on it.
                Assert.True(Has(bitmap, prop, 540, 1004, green));                        // cross section at 40
                Assert.True(Has(bitmap, prop, 530, 935, Color.Aqua));                    // outer boundary fill
                Assert.True(Has(bitmap, prop, 560, 910, green));                         // TIN edge 1-3
                Assert.True(Has(bitmap, prop, 540, 910, red));                           // breakline
                Assert.True(Has(bitmap, prop, 760, 990, Color.FromArgb(0, 255, 0)));     // parcel
                Assert.True(Has(bitmap, prop, 600, 1080, Color.FromArgb(255, 0, 255)));  // plan feature

                // Labels of elements without geometry and lines without points are passed over.
                prop.XmlAlignment.Visibility = prop.XmlParcel.Visibility = DrawPropertySegment.VisibilityFlags.Name;
                new XmlAlignment { Name = "empty" }.Draw(g, prop);
                new XmlParcel { Name = "empty" }.Draw(g, prop);
                // The lists from ReadTests.EmptyLists are drawn through a clone of a properties
                // object that has only the plan transforms set.
                ReadTests.EmptyLists().Draw(g, (XmlDrawProperties)new XmlDrawProperties { TransformX = prop.TransformX, TransformY = prop.TransformY }.Clone());
                Assert.NotNull(new XmlDrawProperties().Clone());
            }
        }

        [Fact]
        public void J3_DrawsTheProfileAndItsSelectedSegment()
        {
            XmlProfAlign profAlign = (XmlProfAlign)((XmlProfile)Sample.Read().Main.ProfileCollection[0]).ProfAlignCollection[0];
            using (Bitmap bitmap = new Bitmap(620, 420))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (XmlDrawProperties prop = new XmlDrawProperties())
            {
                // Chainage across at two pixels a metre, height up at fifty.
                prop.TransformX = x => (float)(x * 2);
                // Worked: height 106 maps to row 0 and 98 to row 400. Chainage 300, where the
                // profile ends, maps to pixel 600, inside the 620 by 420 bitmap.
                prop.TransformY = y => (float)((106 - y) * 50);
                // Green is the default pen colour, read before any drawing. Yellow is the colour
                // the selected segment is expected to take.
                Color green = prop.Pen.Color, yellow = Color.FromArgb(255, 255, 0);
                g.Clear(Color.White);
                profAlign.Draw(g, prop);
                foreach (XmlPVI pvi in profAlign.PviCollection)
                    Assert.True(Has(bitmap, prop, pvi.Station + 1.5, pvi.Height, green));   // the PVI's cross
                foreach (double ch in new[] { 30.0, 80, 125, 220, 260 })
                    Assert.True(Has(bitmap, prop, ch, profAlign.GetHeightAtChainage(ch), green));
                // At chainage 80 the curve lies near 103.536, which is row 123. 103.8 is row 110,
                // ten rows below the PVI at 104 and clear of the curve, so no green may appear
                // there.
                Assert.False(Has(bitmap, prop, 80, 104 - 0.2, green));                   // not the tangents at the ParaCurve

                // Element 1 of the geometry is the parabola, second after the first straight. Once
                // it is Selected, only that stretch is expected in yellow.
                ZENLARIX.Geometry.ISegment parabola = ((ZENLARIX.Geometry.Polyline)profAlign.GetGeometry()).Cast<ZENLARIX.Geometry.ISegment>().ElementAt(1);
                profAlign.Selected = parabola;
                profAlign.Draw(g, prop);
                Assert.True(Has(bitmap, prop, 80, profAlign.GetHeightAtChainage(80), yellow));
                Assert.False(Has(bitmap, prop, 30, profAlign.GetHeightAtChainage(30), yellow));
                // The shared pen is green again after the selected segment has been drawn.
                Assert.Equal(green, prop.Pen.Color);

                g.Clear(Color.White);
                // Draws one Segment alone. The first straight reaches 100 + 0.05 × 30 = 101.5 at
                // chainage 30, and nothing is drawn at 125.
                profAlign.Cast<XmlProfAlign.Segment>().First().Draw(g, prop);
                Assert.True(Has(bitmap, prop, 30, 101.5, green));
                Assert.False(Has(bitmap, prop, 125, profAlign.GetHeightAtChainage(125), green));
            }
        }

        [Fact]
        public void J18_MissingResourcesGiveNull()
        {
            // Each getter gives null for a missing key rather than throwing.
            Assert.Null(Resources.Instance.GetString("NoSuchKey"));
            Assert.Null(Resources.Instance.GetObject("NoSuchKey"));
            Assert.Null(Resources.Instance.GetBmp("NoSuchKey"));
        }
    }
}
