using System.Xml;

namespace ZENLARIX.LandXml
{
    public abstract partial class XmlElement
    {
        public const string NameAttr = "name";

        /// <summary>
        /// Opens the element and writes its attributes; the element is left open for the caller.
        /// </summary>
        public virtual void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            writer.WriteStartElement(Tag);
        }

        /// <summary>
        /// Writes the whole element: its header, its content and its end tag.
        /// </summary>
        public virtual void Write(XmlTextWriter writer, WriteMethod method)
        {
            WriteHeader(writer, method);
            WriteContent(writer, method);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes what stands between the header and the end tag; nothing by default.
        /// </summary>
        protected virtual void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
        }
    }
}
