/*
 * Represents a profile: a segment that holds ProfAlign children. Reading keeps each ProfAlign that
 * has at least one PVI, writing opens the Profile element before the inherited attributes go on
 * it, and drawing draws only the ProfAligns that were kept.
 */
using System.Xml;
using System.Drawing;

namespace ZENLARIX.LandXml
{
    public sealed partial class XmlProfile: XmlSegment
    {
        public const string ProfileTag = "Profile";

        private XmlGeometryCollection _ProfAlignCollection;
        public XmlGeometryCollection ProfAlignCollection
        {
            get { return _ProfAlignCollection; }
        }

        public XmlProfile()
        {
            _ProfAlignCollection = new XmlGeometryCollection();
        }

        public XmlProfile(XmlReader oNode):
            this()
        {
            Read(oNode);
        }

        public XmlProfile(XmlProfile other)
            : base(other)
        {
            if (other.ProfAlignCollection != null)
                _ProfAlignCollection = (XmlGeometryCollection)other.ProfAlignCollection.Clone();
        }

        public override string Tag
        {
            get { return XmlProfile.ProfileTag; }
        }

        public override object Clone()
        {
            return new XmlProfile(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);

            if (oNode.IsEmptyElement)
                return;

            // Runs from the Profile start element until a node named Profile is reached or input
            // ends.
            do
            {
                switch (oNode.Name)
                {
                    case "ProfAlign":
                        XmlProfAlign profAlign = new XmlProfAlign(oNode);
                        // A ProfAlign without PVIs is dropped and gets no parent.
                        if (profAlign.PviCollection.Count > 0)
                        {
                            profAlign.Parent = this;
                            ProfAlignCollection.Add(profAlign);
                        }
                        break;
                    default:
                        break;
                }
            } while (oNode.Read() && oNode.Name != Tag);
        }

        public override void WriteHeader(XmlTextWriter writer, XmlElement.WriteMethod method)
        {
            // The start element has to be open before base.WriteHeader adds the name and staStart
            // attributes to it.
            writer.WriteStartElement(this.Tag);

            base.WriteHeader(writer, method);
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
            // The station label from XmlSegment.Draw does not appear for a profile, because the
            // base method is not called here.
            foreach (XmlGeometry xmlChild in ProfAlignCollection)
            {
                xmlChild.Draw(g, properties);
            }
        }
    }
}
