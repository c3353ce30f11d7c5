/*
 * Checks tunnel profile handling on one small alignment, and the read log's reports on cross
 * sections. The tunnel test reads the Tunnel fragment and generates cross-section lines from the
 * profiles linked to a layer. It then round-trips the TunnelProfiles through Write and a fresh
 * read, and draws them onto a bitmap to see where the pixels land. The log test reads two cross
 * sections whose vertex names fall short or repeat, and checks which reports ReadLog collects.
 */
using System.Drawing;
using System.Linq;
using ZENLARIX.Forms;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class TunnelAndLogTests
    {
        /// <summary>
        /// The alignment starts at chainage 50 and runs 80, covering chainages 50 to 130. Ring 1 at
        /// 100 falls inside that range, and ring 2 at 150 falls past the end.
        /// </summary>
        const string Tunnel = @"<Alignment name='T' staStart='50' length='80'>
  <CoordGeom><Line><Start>0 0</Start><End>80 0</End></Line></CoordGeom>
  <CrossSects><CrossSect sta='100'><CrossSectSurf name='lay1'><PntList2D>-1 0 1 0</PntList2D></CrossSectSurf></CrossSect></CrossSects>
  <TunnelProfiles>
    <TheoreticalProfile label='p1'><PntList2D>-5.0 0.0 -5.0 4.0 0.0 6.0 5.0 4.0 5.0 0.0</PntList2D></TheoreticalProfile>
    <TunnelLayer name='lay1' offStart='0'>
      <TunnelRing index='1'><ProfileLink staStart='100.0' label='p1' /></TunnelRing>
      <TunnelRing index='2'><ProfileLink staStart='150.0' label='p1' /></TunnelRing>
    </TunnelLayer>
  </TunnelProfiles>
</Alignment>";

        [Fact]
        public void J8_TunnelProfilesGiveOneLinePerProfile()
        {
            XmlAlignment alignment = Sample.ReadElement(Tunnel, "Alignment", r => new XmlAlignment(r));
            Assert.NotNull(alignment.CrossSects);
            // The generated line sits at the ring's chainage, and its ends at X −5 and 5 match the
            // outer offsets of profile p1.
            XmlGeometryCollection lines = alignment.TunnelProfiles.GenerateCrossSections("lay1", alignment);
            // The line runs north; chainage 100 is 50 along it, and 150 lies off its end.
            XmlLine line = (XmlLine)lines.Cast<XmlGeometry>().Single();
            Assert.Equal(100, line.StaStart);
            Assert.Equal(-5, line.Geometry.PointStart.X, 9);
            Assert.Equal(50, line.Geometry.PointStart.Y, 9);
            Assert.Equal(5, line.Geometry.PointEnd.X, 9);
            Assert.Equal(50, line.Geometry.PointEnd.Y, 9);
            Assert.IsType<XmlLine>(alignment.GenerateCrossSections("lay1").Cast<XmlGeometry>().Single());

            // Writing with SaveXml and reading the result back must give the same line and keep
            // both ring links.
            string written = Sample.Written(w => alignment.TunnelProfiles.Write(w, XmlElement.WriteMethod.SaveXml));
            XmlTunnelProfiles back = Sample.ReadElement(written, "TunnelProfiles", r => new XmlTunnelProfiles(r));
            XmlLine again = (XmlLine)back.GenerateCrossSections("lay1", alignment)[0];
            Assert.Equal(line.Geometry.PointStart, again.Geometry.PointStart);
            Assert.Equal(line.Geometry.PointEnd, again.Geometry.PointEnd);
            Assert.Equal(2, back.TunnelModel.FindLayer("lay1").ProfileCollection.Count);

            using (Bitmap bitmap = new Bitmap(40, 80))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (XmlDrawProperties prop = new XmlDrawProperties())
            {
                g.Clear(Color.White);
                // The transforms map x to x + 20 and y to 70 − y. The line at Y 50 from X −5 to 5
                // therefore becomes a row of pixels at y 20, running from x 15 to 25.
                prop.TransformX = x => (float)(x + 20);
                prop.TransformY = y => (float)(70 - y);
                alignment.TunnelProfiles.Draw(g, prop);
                // Pixel (17, 20) lies on that row. Pixel (17, 30) stands for Y 40, where nothing
                // is drawn.
                Assert.Equal(prop.Pen.Color.ToArgb(), bitmap.GetPixel(17, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(17, 30).ToArgb());
            }
        }

        [Fact]
        public void J17_ReadLogTellsOfMissingAndDuplicatedNames()
        {
            // ReadLog.Instance is shared, so it is cleared first and then holds only this
            // fragment's reports.
            ReadLog.Instance.Clear();
            // Station 10 has three points but only two vertex names, which is reported as an
            // error. Station 20 repeats L1, which is reported as a warning.
            Sample.ReadElement(@"<CrossSects>
  <CrossSect sta='10'><CrossSectSurf name='a'><PntList2D>-1 0 0 0 1 0</PntList2D><Feature code='RR Vertex Name'>L1,C1</Feature></CrossSectSurf></CrossSect>
  <CrossSect sta='20'><CrossSectSurf name='a'><PntList2D>-1 0 0 0 1 0</PntList2D><Feature code='RR Vertex Name'>L1,C1,L1</Feature></CrossSectSurf></CrossSect>
</CrossSects>", "CrossSects", r => new XmlCrossSects(r));
            Assert.Equal(new[] { ReportItem.MessageType.Error, ReportItem.MessageType.Warning }, ReadLog.Instance.Select(m => m.Type).ToArray());
            Assert.Contains("station 10", ReadLog.Instance[0].Message);
            Assert.Contains("station 20", ReadLog.Instance[1].Message);
        }
    }
}
