/*
 * Tests for naming the vertices of cross-section layers and for linking the vertices of one
 * station to those of the station before. Small documents of stations are parsed into
 * XmlCrossSects. The helper then names, connects, disconnects and unnames the vertices, and each
 * result is checked in turn. Links turns a layer's connections into short offset strings so whole
 * results can be compared at once. The last test drives CrConnections on its own, without any
 * document.
 */
using System.Collections.Generic;
using System.Linq;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class VertexTests
    {
        /// <summary>
        /// Three stations, at 10, 20 and 30, each with a layer "a" whose point list is read as
        /// offset and elevation pairs, all at elevation 0. Only station 10 also has a layer "b".
        /// </summary>
        const string Sections = @"<CrossSects>
  <CrossSect sta='10'><CrossSectSurf name='a'><PntList2D>-4 0 -2 0 0 0 1 0 2 0 4 0</PntList2D></CrossSectSurf>
    <CrossSectSurf name='b'><PntList2D>-1 0 1 0</PntList2D></CrossSectSurf></CrossSect>
  <CrossSect sta='20'><CrossSectSurf name='a'><PntList2D>-4 0 -2 0 0 0 2 0 4 0</PntList2D></CrossSectSurf></CrossSect>
  <CrossSect sta='30'><CrossSectSurf name='a'><PntList2D>-4 0 -3 0 0 0 3 0</PntList2D></CrossSectSurf></CrossSect>
</CrossSects>";

        /// <summary>
        /// The station argument is a position in ChainageCollection, not a station value: 0, 1 and
        /// 2 stand for stations 10, 20 and 30.
        /// </summary>
        static CrLayer Layer(XmlCrossSects sections, int station)
        {
            return sections.ChainageCollection[station].GetLayer("a");
        }

        /// <summary>Each connection of a layer as "back offset>front offset", a continue as "back offset>".</summary>
        static IEnumerable<string> Links(CrLayer layer)
        {
            CrConnections c = layer.CrConnections;
            // Connections come out as interpolations, then links, then continues, so expected
            // arrays follow that order; a null collection adds nothing.
            foreach (List<CrVertexConnection> list in new[] { c.InterpolateCollection, c.LinkCollection, c.ContinueCollection })
                if (list != null)
                    foreach (CrVertexConnection conn in list)
                        yield return conn.CrVertexBack.Offset + ">" + (conn.CrVertexFront == null ? "" : conn.CrVertexFront.Offset.ToString());
        }

        [Fact]
        public void J7_NamesAndLinksVertices()
        {
            XmlCrossSects sections = Sample.ReadElement(Sections, "CrossSects", r => new XmlCrossSects(r));
            XmlCrossSectsHelper helper = sections.Helper;
            helper.VertexNaming();
            // Names count outward from the zero offset: at station 10, offsets -4 and -2 are L2
            // and L1, 0 is C1, and 1, 2 and 4 are R1, R2 and R3.
            Assert.Equal("L2:1,L1:1,C1:1,R1:1,R2:1,R3:1", Layer(sections, 0).VertexNamesToString());
            Assert.Equal("L1:2,R1:2", sections.ChainageCollection[0].GetLayer("b").VertexNamesToString());
            Assert.Equal("L2:1,L1:1,C1:1,R1:1", Layer(sections, 2).VertexNamesToString());

            // By name: each vertex to the one of the same name in the station before.
            helper.AutoConnectRules.Add(new NameVertexLinker(0));
            helper.AutoConnect();
            // Connections are listed at the front station, so index 1 holds the links from station
            // 10 to station 20. R1 is offset 1 at station 10 and offset 2 at station 20, giving
            // "1>2". R3 at station 10 has no namesake at station 20, so offset 4 stays unlinked.
            Assert.Equal(new[] { "-4>-4", "-2>-2", "0>0", "1>2", "2>4" }, Links(Layer(sections, 1)));
            Assert.Equal(new[] { "-4>-4", "-2>-3", "0>0", "2>3" }, Links(Layer(sections, 2)));
            // All five connections are interpolations, and each adds the names of both of its
            // vertices, back then front.
            Assert.Equal("L2:1,L2:1,L1:1,L1:1,C1:1,C1:1,R1:1,R1:1,R2:1,R2:1", Layer(sections, 1).CrConnections.InterpolateToString());

            helper.Disconnect();
            Assert.False(Layer(sections, 1).HasConnections);
            helper.DeleteVertexNames();
            // Station 30 has four vertices, so four empty names give three commas.
            Assert.Equal(",,,", Layer(sections, 2).VertexNamesToString());

            // Equal offsets, then the ends, then the nearest free vertex, then continue what is left.
            helper.AutoConnectRules.Clear();
            foreach (VertexLinker rule in new VertexLinker[] { new OffsetVertexLinker(0), new EndVertexLinker(0), new ProximityVertexLinker(0), new ContinueUnconnectedLinker(0) })
                helper.AutoConnectRules.Add(rule);
            helper.AutoConnect("a");
            // Offsets -4 to 4 match exactly at stations 10 and 20. Offset 1 at station 10 is left
            // over and is continued, with no front vertex.
            Assert.Equal(new[] { "-4>-4", "-2>-2", "0>0", "2>2", "4>4", "1>" }, Links(Layer(sections, 1)));
            // From station 20 to 30, -4 and 0 match by offset, and the right ends 4 and 3 are
            // joined by the end rule. Then -2 takes -3 as the nearest free vertex.
            Assert.Equal(new[] { "-4>-4", "0>0", "4>3", "-2>-3" }, Links(Layer(sections, 2)));
            Assert.Equal("00_0000020000R03", Layer(sections, 0).CrVertexCollection[3].Name);
            // Vertices joined by a connection carry the same name: offset 4 at station 20 and
            // offset 3 at station 30 were linked as "4>3".
            Assert.Equal(Layer(sections, 1).CrVertexCollection[4].Name, Layer(sections, 2).CrVertexCollection[3].Name);

            // The range 25 to 35 covers only station 30. Because connections belong to the front
            // station, station 30 loses its own and station 20 keeps its own.
            helper.Disconnect("a", 25, 35);
            Assert.False(Layer(sections, 2).HasConnections);
            Assert.True(Layer(sections, 1).HasConnections);
        }

        /// <summary>
        /// Builds stations at 10, 20, 30 and so on, each with a layer "a" holding the given point
        /// list. A null entry gives that station only a layer "b" with one point, so layer "a" is
        /// missing there.
        /// </summary>
        static XmlCrossSects Read(params string[] stations)
        {
            string xml = "<CrossSects>";
            for (int i = 0; i < stations.Length; i++)
                xml += "<CrossSect sta='" + (i + 1) * 10 + "'><CrossSectSurf name='" + (stations[i] == null ? "b'><PntList2D>0 0" : "a'><PntList2D>" + stations[i]) + "</PntList2D></CrossSectSurf></CrossSect>";
            return Sample.ReadElement(xml + "</CrossSects>", "CrossSects", r => new XmlCrossSects(r));
        }

        [Fact]
        public void J7_RulesKeepToTheirSideAndAcrossGaps()
        {
            // The nearest free rear vertex takes the lone front vertex, past two equally far ones,
            // and a run open to the left takes its partners on its own side of the centre line.
            XmlCrossSects sections = Read("-2 0 0 0 3 0 3 0 4.5 0 8 0", "-2 0 0 0 5 0 8 0", "-3 0 0 0 8 0");
            sections.Helper.AutoConnectRules.Add(new OffsetVertexLinker(0));
            sections.Helper.AutoConnectRules.Add(new ProximityVertexLinker(0));
            sections.Helper.AutoConnect();
            // The results are sorted ordinally, so the check does not depend on which connection
            // collection holds each link.
            Assert.Equal(new[] { "-2>-2", "0>0", "4.5>5", "8>8" }, Links(Layer(sections, 1)).OrderBy(l => l, System.StringComparer.Ordinal));
            Assert.Equal(new[] { "-2>-3", "0>0", "8>8" }, Links(Layer(sections, 2)).OrderBy(l => l, System.StringComparer.Ordinal));

            // Without gaps, a station missing the layer leaves the next two stations linked as usual.
            sections = Read("-1 0 1 0", null, "-1 0 1 0", "-1 0 1 0");
            sections.Helper.AutoConnectRules.Add(new OffsetVertexLinker(0) { CreateGaps = false });
            sections.Helper.AutoConnect("a");
            // Station 20 has no layer "a", so station 30 has nothing behind it to link to.
            Assert.Empty(Links(Layer(sections, 2)));
            Assert.Equal(new[] { "-1>-1", "1>1" }, Links(Layer(sections, 3)));
        }

        [Fact]
        public void J7_ConnectionsOfOneLayer()
        {
            CrVertex a = new CrVertex("a", -1), b = new CrVertex("b", -1), x = new CrVertex("x", 1);
            CrConnections c = new CrConnections();
            c.Connect(b, a);
            // The second argument is taken as the vertex already interpolated, so this connection
            // goes to the link collection instead.
            c.Connect(x, a);   // a is already interpolated, so this one is a link
            c.Continue(x);
            Assert.Equal("a,b", c.InterpolateToString());
            Assert.Equal("a,x", c.LinkToString());
            Assert.Equal("x", c.ContinueToString());
            Assert.Equal("x,", c.ContinueCollection[0].ToString());
            Assert.Equal("a,b", c.InterpolateCollection[0].ToString());
            // x has two connections, the link to a and its continue.
            Assert.Equal(2, c.GetConnections(x).Count);
            c.Disconnect(x, a);
            Assert.Equal("", c.LinkToString());
            c.Break(x);
            Assert.Equal("", c.ContinueToString());
            // The interpolation between a and b is still present after the link and the continue
            // are removed.
            Assert.True(c.HasConnections());
            c.Clear();
            Assert.False(c.HasConnections());
        }
    }
}
