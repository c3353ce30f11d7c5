/*
 * Tests three ways of writing edits back into a LandXML file while leaving the rest of it as it
 * was: LandXmlUpdater with a ModifiedCollection, a ModificationsBag applied to a reader and a
 * writer, and XmlElementAdder. Each test writes a fixed text to a temporary file and reads it into
 * a Model, whose elements carry their line and column in the file. It edits those elements, writes
 * the edits into a second file, and reads or compares the result. Files are compared by the
 * OuterXml of a parsed XmlDocument, which ignores whitespace between elements but keeps comments
 * and CDATA, so the Commented text checks that those nodes survive.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ZENLARIX.LandXml;
using Xunit;

namespace ZENLARIX.LandXml.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// Three points and one alignment. Under the alignment is a layers feature whose first
        /// child has a name property and whose second child is empty and self-closing.
        /// </summary>
        const string File = @"<LandXML>
 <CgPoints>
  <CgPoint name=""A"">1 2</CgPoint>
  <CgPoint name=""B"">3 4</CgPoint>
  <CgPoint name=""C"">5 6</CgPoint>
 </CgPoints>
 <Alignments>
  <Alignment name=""X"" staStart=""0"" length=""10"">
   <CoordGeom><Line><Start>0 0</Start><End>10 0</End></Line></CoordGeom>
   <Feature code=""RR Stringline Layers"">
    <Feature code=""RR Stringline Layer""><Property label=""name"" value=""L1""/></Feature>
    <Feature code=""Empty""/>
   </Feature>
  </Alignment>
 </Alignments>
</LandXML>";

        /// <summary>A file with a comment, a CDATA section, a self-closing alignment and a comment after its root.</summary>
        const string Commented = @"<LandXML>
 <CgPoints>
  <CgPoint name=""A"">1 2</CgPoint>
  <!-- surveyed 2026 -->
  <CgPoint name=""B"">3 4</CgPoint>
 </CgPoints>
 <Alignments>
  <Alignment name=""X"" staStart=""0"" length=""10"">
   <Feature code=""note""><![CDATA[a < b]]></Feature>
   <Feature code=""after""/>
  </Alignment>
  <Alignment name=""Stub"" staStart=""0"" length=""0""/>
 </Alignments>
 <Parcels/>
</LandXML>
<!-- end -->";

        /// <summary>The file as a caller reads it: its points, its alignment and the element positions.</summary>
        class Model
        {
            public List<XmlCgPoint> Points = new List<XmlCgPoint>();
            public XmlAlignment Alignment;
            /// <summary>
            /// This is the alignment's first feature, which in File is the RR Stringline Layers
            /// feature.
            /// </summary>
            public XmlFeature Layers { get { return Alignment.FeatureCollection[0]; } }
            public XmlFeature CgPoints = new XmlFeature();   // stands for the CgPoints element by its position

            /// <summary>
            /// The reader reports the line and column of each start tag, and the element
            /// constructors keep them for later edits. When a file has several alignments only the
            /// last one read is kept, so for Commented, Alignment is the self-closing Stub.
            /// </summary>
            public static Model Read(string path)
            {
                Model m = new Model();
                using (XmlTextReader reader = new XmlTextReader(path))
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element) continue;
                        // The CgPoints element is not modelled, so only its position is copied, to
                        // serve as the parent of points added later.
                        if (reader.Name == "CgPoints") { m.CgPoints.LineNumber = reader.LineNumber; m.CgPoints.LinePosition = reader.LinePosition; }
                        if (reader.Name == "CgPoint") m.Points.Add(new XmlCgPoint(reader));
                        if (reader.Name == "Alignment") m.Alignment = new XmlAlignment(reader);
                    }
                return m;
            }
        }

        static string Input(string text = File)
        {
            // GetTempFileName creates an empty file, which WriteAllText then overwrites.
            string path = Path.GetTempFileName();
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The commented file read, with point B (after the comment) moved and the self-closing alignment renamed.</summary>
        static Model EditedCommented(string input)
        {
            Model m = Model.Read(input);
            // Points[1] is B, the point that follows the comment, and m.Alignment is Stub, the
            // last alignment read.
            m.Points[1].Geometry.X = 9;
            m.Alignment.Name = "Stub-R";
            return m;
        }

        /// <summary>The output holds those two edits, and every other node, comments and CDATA included, unchanged.</summary>
        static void CheckCommented(Model m, string output)
        {
            // The expected text swaps B for exactly what its Write produces, and the quoted Stub
            // name for Stub-R. Any other difference in the output then fails the comparison.
            string expected = Commented.Replace(@"<CgPoint name=""B"">3 4</CgPoint>", Sample.Written(w => m.Points[1].Write(w, XmlElement.WriteMethod.SaveXml)))
                .Replace(@"""Stub""", @"""Stub-R""");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(expected);
            Assert.Equal(doc.OuterXml, XmlDocumentText(output));
        }

        static XmlCgPoint NewPoint(string name)
        {
            return new XmlCgPoint { Name = name, Geometry = new ZENLARIX.Geometry.Point3D(8, 7) };
        }

        /// <summary>The file read, with point A moved and the alignment renamed.</summary>
        static Model Edited(string input)
        {
            Model m = Model.Read(input);
            m.Points[0].Geometry.X = 9;
            m.Alignment.Name = "Y";
            return m;
        }

        static void CheckEdited(Model after)
        {
            // B was deleted and D appended, so the names read A, C, D. The alignment still holds
            // its one CoordGeom, showing that replacing its header kept its children.
            Assert.Equal(new[] { "A", "C", "D" }, after.Points.Select(p => p.Name));
            Assert.Equal(9, after.Points[0].Geometry.X);
            Assert.Equal("Y", after.Alignment.Name);
            Assert.Single(after.Alignment.CoordGeomCollection);
        }

        [Fact]
        public void J11_UpdaterAppliesEveryEdit()
        {
            string input = Input(), output = Path.GetTempFileName();
            Model m = Edited(input);
            ModifiedCollection edits = new ModifiedCollection();
            // An Add edit carries the parent's line and column, so D goes into CgPoints, after C.
            edits.Add(new ModifiedElement(NewPoint("D"), ModifiedElement.Modification.Add) { LineNumber = m.CgPoints.LineNumber, LinePosition = m.CgPoints.LinePosition });
            edits.Add(new ModifiedElement(m.Points[0], ModifiedElement.Modification.Replace));
            // ReplaceHeader rewrites only the alignment's start tag, renaming it from X to Y.
            edits.Add(new ModifiedElement(m.Alignment, ModifiedElement.Modification.ReplaceHeader));
            edits.Add(new ModifiedElement(m.Points[1], ModifiedElement.Modification.Delete));
            // Pointing at the alignment's own position appends the new feature as its last child,
            // after the layers feature.
            edits.Add(new ModifiedElement(new XmlFeature("added"), ModifiedElement.Modification.Add) { LineNumber = m.Alignment.LineNumber, LinePosition = m.Alignment.LinePosition });
            Assert.True(new LandXmlUpdater(input, output).Update(edits, XmlElement.WriteMethod.SaveXml));
            Model after = Model.Read(output);
            CheckEdited(after);
            Assert.Equal(2, after.Layers.XmlFeatureCollection.Count);
            Assert.Equal("added", after.Alignment.FeatureCollection.Last().Code);   // added beside the renamed header

            // With no edits, the output must parse to the same document as the input.
            Assert.True(new LandXmlUpdater(input, output).Update(new ModifiedCollection(), XmlElement.WriteMethod.SaveXml));
            Assert.Equal(XmlDocumentText(input), XmlDocumentText(output));

            input = Input(Commented);
            m = EditedCommented(input);
            edits = new ModifiedCollection();
            // Here B follows a comment, and the header belongs to the self-closing Stub. The rest
            // of the file, including the CDATA, must come through unchanged.
            edits.Add(new ModifiedElement(m.Points[1], ModifiedElement.Modification.Replace));
            edits.Add(new ModifiedElement(m.Alignment, ModifiedElement.Modification.ReplaceHeader));
            Assert.True(new LandXmlUpdater(input, output).Update(edits, XmlElement.WriteMethod.SaveXml));
            CheckCommented(m, output);
        }

        static string XmlDocumentText(string path)
        {
            // Because whitespace is not preserved, indentation does not affect the comparison,
            // while comments and CDATA still do.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = false };
            doc.Load(path);
            return doc.OuterXml;
        }

        [Fact]
        public void J12_BagAppliesEveryEdit()
        {
            string input = Input(), output = Path.GetTempFileName();
            Model m = Edited(input);
            ModificationsBag bag = new ModificationsBag();
            // AddElement takes the parent element itself, and the position the parent recorded
            // tells the bag where to insert.
            bag.AddElement(m.CgPoints, NewPoint("D"));
            // The new layer has no properties and goes after Empty, giving the layers feature
            // three children.
            bag.AddElement(m.Layers, new XmlFeature("RR Stringline Layer"));
            bag.ReplaceElement(m.Points[0]);
            bag.ReplaceElementHeader(m.Alignment);
            bag.RemoveElement(m.Points[1]);
            bag.AddElement(m.Alignment, new XmlFeature("added"));
            Assert.True(bag.Apply(new XmlTextReader(input), new XmlTextWriter(output, null), XmlElement.WriteMethod.SaveXml));
            Model after = Model.Read(output);
            CheckEdited(after);
            Assert.Equal("added", after.Alignment.FeatureCollection.Last().Code);
            Assert.Equal(new[] { "RR Stringline Layer", "Empty", "RR Stringline Layer" }, after.Layers.XmlFeatureCollection.Select(f => f.Code));
            Assert.Empty(after.Layers.XmlFeatureCollection[2].XmlPropertyCollection);

            input = Input(Commented);
            m = EditedCommented(input);
            bag = new ModificationsBag();
            bag.ReplaceElement(m.Points[1]);
            bag.ReplaceElementHeader(m.Alignment);
            Assert.True(bag.Apply(new XmlTextReader(input), new XmlTextWriter(output, null), XmlElement.WriteMethod.SaveXml));
            CheckCommented(m, output);
        }

        [Fact]
        public void J13_AdderAddsAsLastChildren()
        {
            string input = Input();
            Model m = Model.Read(input);
            // The adder holds one target element. CreateNewFile writes a copy of the input with
            // the new tags appended as the target's last children, and returns that copy's path.
            XmlElementAdder adder = new XmlElementAdder(m.Layers);
            adder.NewTagCollection.Add(new XmlFeature("first"));
            adder.NewTagCollection.Add(new XmlFeature("second"));
            Model after = Model.Read(adder.CreateNewFile(input));
            Assert.Equal(new[] { "RR Stringline Layer", "Empty", "first", "second" }, after.Layers.XmlFeatureCollection.Select(f => f.Code));
            // The first layer keeps its single property, so copying around the insertion left it
            // untouched.
            Assert.Single(after.Layers.XmlFeatureCollection[0].XmlPropertyCollection);

            // Empty is self-closing in File, so the adder must open it to take a child, while the
            // layer count and the points stay as they were.
            adder = new XmlElementAdder(m.Layers.XmlFeatureCollection[1]);
            adder.NewTagCollection.Add(new XmlFeature("inside"));
            after = Model.Read(adder.CreateNewFile(input));
            Assert.Equal("inside", after.Layers.XmlFeatureCollection[1].XmlFeatureCollection.Single().Code);
            Assert.Equal(2, after.Layers.XmlFeatureCollection.Count);
            Assert.Equal(new[] { "A", "B", "C" }, after.Points.Select(p => p.Name));

            // Comments and CDATA sections are copied, and a self-closing target is opened for its new child.
            input = Input(Commented);
            // Model.Read keeps the last alignment, the self-closing Stub, so Stub is the target
            // here.
            adder = new XmlElementAdder(Model.Read(input).Alignment);
            adder.NewTagCollection.Add(new XmlFeature("first"));
            string stub = @"<Alignment name=""Stub"" staStart=""0"" length=""0""";
            XmlDocument expected = new XmlDocument();
            // The expected text turns Stub into an open and a close tag around what the new
            // feature's Write produces.
            expected.LoadXml(Commented.Replace(stub + "/>", stub + ">" + Sample.Written(w => adder.NewTagCollection[0].Write(w, XmlElement.WriteMethod.SaveXml)) + "</Alignment>"));
            Assert.Equal(expected.OuterXml, XmlDocumentText(adder.CreateNewFile(input)));
        }
    }
}
