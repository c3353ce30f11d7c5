// Plain stand-in for the design model of the maker's tunnel editor, which cannot be had: own code
// written from XmlTunnelProfiles in src/. It reads and writes the TunnelProfiles element:
//   <TunnelProfiles>
//     <TheoreticalProfile label="p1"><PntList2D>offset height ...</PntList2D></TheoreticalProfile>
//     <TunnelLayer name="lay1" offStart="0">
//       <TunnelRing index="1"><ProfileLink staStart="100.0" label="p1" /></TunnelRing>
//     </TunnelLayer>
//   </TunnelProfiles>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace ZENLARIX.TunnelEditor
{
    /// <summary>A profile shape: offset and height pairs across the tunnel.</summary>
    public class TheoreticalProfile
    {
        private readonly List<PointF> _points = new List<PointF>();

        public TheoreticalProfile(string label)
        {
            Label = label;
        }

        public string Label { get; private set; }

        public IList<PointF> Points
        {
            get { return _points; }
        }

        /// <summary>The rectangle around the points, X offset and Y height.</summary>
        public RectangleF BoundingBox()
        {
            if (_points.Count == 0) return RectangleF.Empty;
            float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
            foreach (PointF p in _points)
            {
                left = Math.Min(left, p.X);
                right = Math.Max(right, p.X);
                bottom = Math.Min(bottom, p.Y);
                top = Math.Max(top, p.Y);
            }
            return RectangleF.FromLTRB(left, bottom, right, top);
        }
    }

    /// <summary>A profile placed at a chainage by a ProfileLink of a TunnelRing.</summary>
    public class Profile
    {
        private readonly DesignModel _model;

        public Profile(DesignModel model, int ringIndex, double chainage, string label)
        {
            _model = model;
            RingIndex = ringIndex;
            Chainage = chainage;
            Label = label;
        }

        public int RingIndex { get; private set; }
        public double Chainage { get; private set; }
        public string Label { get; private set; }

        /// <summary>The profile shape its label names, or null.</summary>
        public TheoreticalProfile GetTheoreticalProfile()
        {
            return _model.FindTheoreticalProfile(Label);
        }
    }

    public class Layer
    {
        private readonly List<Profile> _profiles = new List<Profile>();

        public Layer(string name, string offStart)
        {
            Name = name;
            OffStart = offStart;
        }

        public string Name { get; private set; }
        public string OffStart { get; private set; }

        public IList<Profile> ProfileCollection
        {
            get { return _profiles; }
        }
    }

    public class DesignModel : ICloneable
    {
        private readonly List<TheoreticalProfile> _theoreticalProfiles = new List<TheoreticalProfile>();
        private readonly List<Layer> _layers = new List<Layer>();

        public Units.LinearUnit LinearUnit { get; set; }

        public IList<Layer> Layers
        {
            get { return _layers; }
        }

        public bool IsEmpty
        {
            get { return _layers.Count == 0; }
        }

        public Layer FindLayer(string name)
        {
            return _layers.Find(l => l.Name == name);
        }

        public TheoreticalProfile FindTheoreticalProfile(string label)
        {
            return _theoreticalProfiles.Find(p => p.Label == label);
        }

        /// <summary>Reads a TunnelProfiles element to its end.</summary>
        public void ImportFromLandxml(XmlReader reader)
        {
            TheoreticalProfile shape = null;
            Layer layer = null;
            int ring = 0;
            bool read = true;
            while (!read || reader.Read())
            {
                read = true;
                if (reader.NodeType != XmlNodeType.Element) continue;
                switch (reader.Name)
                {
                    case "TheoreticalProfile":
                        shape = new TheoreticalProfile(reader.GetAttribute("label"));
                        _theoreticalProfiles.Add(shape);
                        break;
                    case "PntList2D":
                        read = false;
                        string[] items = reader.ReadElementContentAsString().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i + 1 < items.Length; i += 2)
                            shape.Points.Add(new PointF((float)XmlConvert.ToDouble(items[i]), (float)XmlConvert.ToDouble(items[i + 1])));
                        break;
                    case "TunnelLayer":
                        layer = new Layer(reader.GetAttribute("name"), reader.GetAttribute("offStart"));
                        _layers.Add(layer);
                        break;
                    case "TunnelRing":
                        ring = XmlConvert.ToInt32(reader.GetAttribute("index"));
                        break;
                    case "ProfileLink":
                        layer.ProfileCollection.Add(new Profile(this, ring, XmlConvert.ToDouble(reader.GetAttribute("staStart")), reader.GetAttribute("label")));
                        break;
                }
            }
            reader.Close();
        }

        /// <summary>Writes the whole TunnelProfiles element.</summary>
        public void ExportToLandXml(XmlWriter writer)
        {
            writer.WriteStartElement("TunnelProfiles");
            foreach (TheoreticalProfile shape in _theoreticalProfiles)
            {
                writer.WriteStartElement("TheoreticalProfile");
                writer.WriteAttributeString("label", shape.Label);
                List<string> values = new List<string>();
                foreach (PointF p in shape.Points)
                {
                    values.Add(p.X.ToString("R", CultureInfo.InvariantCulture));
                    values.Add(p.Y.ToString("R", CultureInfo.InvariantCulture));
                }
                writer.WriteElementString("PntList2D", string.Join(" ", values.ToArray()));
                writer.WriteEndElement();
            }
            foreach (Layer layer in _layers)
            {
                writer.WriteStartElement("TunnelLayer");
                writer.WriteAttributeString("name", layer.Name);
                if (layer.OffStart != null) writer.WriteAttributeString("offStart", layer.OffStart);
                int ring = int.MinValue;
                foreach (Profile profile in layer.ProfileCollection)
                {
                    if (profile.RingIndex != ring)
                    {
                        if (ring != int.MinValue) writer.WriteEndElement();
                        ring = profile.RingIndex;
                        writer.WriteStartElement("TunnelRing");
                        writer.WriteAttributeString("index", XmlConvert.ToString(ring));
                    }
                    writer.WriteStartElement("ProfileLink");
                    writer.WriteAttributeString("staStart", XmlConvert.ToString(profile.Chainage));
                    writer.WriteAttributeString("label", profile.Label);
                    writer.WriteEndElement();
                }
                if (ring != int.MinValue) writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>A deep copy.</summary>
        public object Clone()
        {
            DesignModel model = new DesignModel();
            model.LinearUnit = LinearUnit;
            foreach (TheoreticalProfile shape in _theoreticalProfiles)
            {
                TheoreticalProfile copy = new TheoreticalProfile(shape.Label);
                foreach (PointF p in shape.Points) copy.Points.Add(p);
                model._theoreticalProfiles.Add(copy);
            }
            foreach (Layer layer in _layers)
            {
                Layer copy = new Layer(layer.Name, layer.OffStart);
                foreach (Profile p in layer.ProfileCollection)
                    copy.ProfileCollection.Add(new Profile(model, p.RingIndex, p.Chainage, p.Label));
                model._layers.Add(copy);
            }
            return model;
        }
    }
}
