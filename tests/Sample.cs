/*
 * Reads LandXML text the way the example program does. It walks every node with an XmlTextReader,
 * hands each recognised element to the matching model constructor, and keeps the results for tests
 * to inspect. Read first clears the static point collection and ReadLog.Instance, then registers
 * each CgPoint as it is met, so references in elements read after it resolve against this text's
 * points. ReadElement and Written are helpers for reading a single fragment and for capturing what
 * a Write call produces.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZENLARIX.LandXml;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLARIX.LandXml.Tests
{
    /// <summary>The sample read as the example program reads it.</summary>
    public class Sample
    {
        public XmlUnits Units;
        public XmlProject Project;
        public List<XmlCgPoint> Points = new List<XmlCgPoint>();
        public XmlAlignments Alignments;
        public XmlSurfaces Surfaces;
        public XmlParcel Parcel;
        public XmlPlanFeature PlanFeature;

        /// <summary>
        /// Both properties look the alignment up by name on each call.
        /// </summary>
        public XmlAlignment Main { get { return Alignments.AlignmentCollection.Find<XmlAlignment>("Main"); } }
        public XmlAlignment Old { get { return Alignments.AlignmentCollection.Find<XmlAlignment>("Old"); } }

        /// <summary>example/sample.xml, embedded in the test assembly.</summary>
        public static string Xml
        {
            get
            {
                // The manifest resource is named sample.xml. If it is absent,
                // GetManifestResourceStream gives null and the StreamReader constructor throws.
                using (StreamReader reader = new StreamReader(typeof(Sample).Assembly.GetManifestResourceStream("sample.xml")))
                    return reader.ReadToEnd();
            }
        }

        public static Sample Read()
        {
            return Read(Xml);
        }

        public static Sample Read(string xml)
        {
            // Clearing first keeps points from an earlier read out of this text's reference
            // lookups.
            XmlGeometry.CgPointCollection.Clear();
            ReadLog.Instance.Clear();
            Sample sample = new Sample();
            using (XmlTextReader reader = new XmlTextReader(new StringReader(xml)))
            {
                while (reader.Read())
                {
                    // Only start tags are dispatched, and each constructor is handed the reader
                    // positioned on its element.
                    if (reader.NodeType != XmlNodeType.Element) continue;
                    switch (reader.Name)
                    {
                        case "Units": sample.Units = new XmlUnits(reader); break;
                        case "Project": sample.Project = new XmlProject(reader); break;
                        case "CgPoint":
                            XmlCgPoint point = new XmlCgPoint(reader);
                            // The point enters the shared collection before later elements are
                            // read, so their point references can find it.
                            XmlGeometry.CgPointCollection.Add(point);
                            sample.Points.Add(point);
                            break;
                        case "Alignments": sample.Alignments = new XmlAlignments(reader); break;
                        case "Surfaces": sample.Surfaces = new XmlSurfaces(reader); break;
                        case "Parcel": sample.Parcel = new XmlParcel(reader); break;
                        case "PlanFeature": sample.PlanFeature = new XmlPlanFeature(reader); break;
                    }
                }
            }
            return sample;
        }

        /// <summary>Reads one element of a LandXML fragment with the reader the constructor takes.</summary>
        public static T ReadElement<T>(string xml, string tag, System.Func<XmlTextReader, T> create)
        {
            using (XmlTextReader reader = new XmlTextReader(new StringReader(xml)))
            {
                // The first element with the given tag goes to create. If no element matches, the
                // result is default(T), which is null for the model classes.
                while (reader.Read())
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == tag)
                        return create(reader);
            }
            return default(T);
        }

        /// <summary>What Write gives for an element, as a string.</summary>
        public static string Written(System.Action<XmlTextWriter> write)
        {
            StringWriter text = new StringWriter();
            // Disposing the writer flushes it into the StringWriter, so the text is read only
            // after the using block ends.
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                write(writer);
            }
            return text.ToString();
        }
    }
}
