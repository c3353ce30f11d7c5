// The calling program's part: reads a LandXML file into the library's objects, prints what it
// read, draws the plan into a PNG and writes the alignments back.
// Usage: Example.exe input.xml plan.png alignments.xml
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using ZENLARIX.Forms;
using ZENLARIX.Geometry;
using ZENLARIX.LandXml;

static class Program
{
    static int Main(string[] args)
    {
        // With fewer than three arguments the program prints the usage line and exits with code 1.
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Example input.xml plan.png alignments.xml");
            return 1;
        }
        // These stay null if the file has no Units or Project element, and the report below then
        // prints "-" for them.
        XmlUnits units = null;
        XmlProject project = null;
        List<XmlGeometry> plan = new List<XmlGeometry>();
        List<XmlAlignments> alignmentSets = new List<XmlAlignments>();
        using (XmlTextReader reader = new XmlTextReader(args[0]))
        {
            while (reader.Read())
            {
                // Only element start nodes are dispatched; end tags, text and whitespace are
                // skipped, and element names not listed in the switch fall through.
                if (reader.NodeType != XmlNodeType.Element) continue;
                switch (reader.Name)
                {
                    case "Units": units = new XmlUnits(reader); break;
                    case "Project": project = new XmlProject(reader); break;
                    case "CgPoint":
                        XmlCgPoint point = new XmlCgPoint(reader);
                        // Each point is kept twice: in the static CgPointCollection shared through
                        // XmlGeometry, and in the plan list that is printed and drawn.
                        XmlGeometry.CgPointCollection.Add(point);
                        plan.Add(point);
                        break;
                    case "Alignments":
                        // Each Alignments set goes into the plan for drawing and into
                        // alignmentSets for writing back at the end.
                        XmlAlignments alignments = new XmlAlignments(reader);
                        alignmentSets.Add(alignments);
                        plan.Add(alignments);
                        break;
                    case "Surfaces": plan.Add(new XmlSurfaces(reader)); break;
                    case "Parcel": plan.Add(new XmlParcel(reader)); break;
                    case "PlanFeature": plan.Add(new XmlPlanFeature(reader)); break;
                }
            }
        }

        Console.WriteLine("Project: {0} ({1}), linear unit {2}", project == null ? "-" : project.Name, project == null ? "-" : project.Desc, units == null ? "-" : units.Linear.ToString());
        foreach (XmlGeometry item in plan)
        {
            if (item is XmlAlignments)
            {
                // An alignment's length is taken from its geometry cast to ISegment, and a missing
                // CrossSects counts as 0 cross sections.
                foreach (XmlAlignment a in ((XmlAlignments)item).AlignmentCollection)
                    Console.WriteLine("Alignment {0}: length {1:0.000}, {2} CoordGeom, {3} Profile, {4} cross sections{5}",
                        a.Name, ((ISegment)a.GetGeometry()).Length, a.CoordGeomCollection.Count, a.ProfileCollection.Count,
                        a.CrossSects == null ? 0 : a.CrossSects.ChainageCollection.Count, a.IsEnable ? "" : ", disabled");
            }
            else if (item is XmlSurfaces)
            {
                foreach (XmlSurface s in ((XmlSurfaces)item).SurfaceCollection)
                    Console.WriteLine("Surface {0}: {1} points, {2} faces, {3} boundaries, {4} breaklines", s.Name,
                        s.Definition.Geometry.VertexCollection.Count, s.Definition.Geometry.FaceCollection.Count, s.Boundaries.Count, s.BreakLines.Count);
            }
            else
                Console.WriteLine("{0} {1}", item.Tag, item.Name);
        }
        // Lists the messages that ReadLog.Instance holds after all reading is done.
        foreach (ReportItem message in ReadLog.Instance)
            Console.WriteLine("Read log: {0}", message);

        DrawPlan(plan, args[1], 800, 600);
        Console.WriteLine("Plan drawn into {0}", args[1]);

        using (XmlTextWriter writer = new XmlTextWriter(args[2], System.Text.Encoding.UTF8))
        {
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("LandXML");
            writer.WriteStartElement("Alignments");
            // Only the individual alignments are written; the alignments of every set end up under
            // the single Alignments element opened above.
            foreach (XmlAlignments alignments in alignmentSets)
                foreach (XmlAlignment a in alignments.AlignmentCollection)
                    a.Write(writer, ZENLARIX.LandXml.XmlElement.WriteMethod.SaveXml);
            // This closes Alignments and then LandXML; disposing the writer afterwards closes the
            // file.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        Console.WriteLine("Alignments written into {0}", args[2]);
        return 0;
    }

    static void DrawPlan(List<XmlGeometry> plan, string file, int width, int height)
    {
        RectangleD bounds = RectangleD.Empty;
        // The bounds start from RectangleD.Empty and grow by each item's BoundRect, so they cover
        // the whole plan.
        foreach (XmlGeometry item in plan) bounds += item.BoundRect;
        // One factor serves both axes, so the plan keeps its shape, fitted within a 20-pixel
        // margin on each side. For example, 800x600 with bounds 1000 wide and 300 tall gives
        // Min(760/1000, 560/300) = 0.76. If the bounds have zero width, that quotient is +Infinity
        // and Min takes the other axis.
        double scale = Math.Min((width - 40) / (bounds.Right - bounds.Left), (height - 40) / (bounds.Top - bounds.Bottom));
        using (Bitmap bitmap = new Bitmap(width, height))
        using (Graphics g = Graphics.FromImage(bitmap))
        using (XmlDrawProperties prop = new XmlDrawProperties())
        {
            g.Clear(Color.White);
            // Easting Left maps to pixel column 20, and columns grow with easting.
            prop.TransformX = x => (float)(20 + (x - bounds.Left) * scale);
            // Image rows grow downward while northing grows upward, so y is measured down from
            // Top. With scale 0.76, Top maps to row 20 and Top - 100 maps to row 96.
            prop.TransformY = y => (float)(20 + (bounds.Top - y) * scale);
            // The |= keeps the visibility flags that are already set and adds names to them.
            prop.XmlCgPoint.Visibility |= DrawPropertyPoint.VisibilityFlags.Name;
            prop.XmlAlignment.Visibility |= DrawPropertySegment.VisibilityFlags.Name;
            foreach (XmlGeometry item in plan) item.Draw(g, prop);
            // The image is saved while the bitmap is still inside its using block, before it is
            // disposed.
            bitmap.Save(file, ImageFormat.Png);
        }
    }
}
