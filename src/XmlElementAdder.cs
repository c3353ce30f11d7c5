/*
 * Copies a LandXML file node by node into a new temporary file and inserts the elements of
 * NewTagCollection as the last children of the destination element. The destination is found by
 * the line and position of its start tag in the source file, both taken from the element given to
 * the constructor, so that element must come from the same unchanged file. Callers fill
 * NewTagCollection before calling CreateNewFile and receive the temp file path, or an empty string
 * when the source is missing or the copy fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ZENLARIX.Diagnostic;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Asist you to add element to another LandXmlElement.
    /// </summary>
    public sealed class XmlElementAdder
    {
        private XmlElement _element;
        /// <summary>
        /// Written in list order, each in SaveXml form, at the destination's end.
        /// </summary>
        private List<XmlElement> _newTagCollection = new List<XmlElement>();
        public List<XmlElement> NewTagCollection
        {
            get { return _newTagCollection; }
        }

        /// <summary>
        /// XmlElementAdder
        /// </summary>
        /// <param name="element">The destination of parent element</param>
        public XmlElementAdder(XmlElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Create a new file with the new elements added inside the destination element.
        /// </summary>
        /// <param name="landXmlFile"></param>
        /// <returns>The temp file</returns>
        public string CreateNewFile(string landXmlFile)
        {
            string tempFileName = string.Empty;
            if( !File.Exists(landXmlFile) )
                return tempFileName;

            // GetTempFileName creates an empty file, which the writer then overwrites.
            tempFileName = Path.GetTempFileName();

            XmlTextWriter writer = null;
            XmlTextReader reader = null;
            try
            {
                writer = new XmlTextWriter(tempFileName, null);
                reader = new XmlTextReader(landXmlFile);
                // A null resolver keeps the reader from fetching external DTDs or entities.
                reader.XmlResolver = null;

                writer.Formatting = Formatting.Indented;
                // Whitespace nodes of the source fall to the default branch and are dropped, so
                // the output layout comes from the writer's one-character indentation.
                writer.Indentation = 1;

                // Depth of the destination element while its new elements wait for its end tag.
                int targetDepth = -1;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Only the start tag at exactly the recorded line and position is the
                            // destination. If none matches, the file is copied without additions.
                            if (reader.LineNumber == _element.LineNumber && reader.LinePosition == _element.LinePosition)
                            {
                                if (reader.IsEmptyElement)
                                {
                                    // A self-closing destination is opened and closed for them.
                                    writer.WriteStartElement(reader.LocalName);
                                    writer.WriteAttributes(reader, false);
                                    WriteNewTags(writer);
                                    writer.WriteEndElement();
                                    break;
                                }
                                // Remembering the depth, rather than counting end tags, lets
                                // nested children with their own end tags pass through.
                                targetDepth = reader.Depth;
                            }
                            XmlUtils.WriteTag(writer, reader);
                            break;

                        case XmlNodeType.EndElement:
                            // Insertion waits for the destination's own end tag.
                            if (reader.Depth == targetDepth)
                            {
                                WriteNewTags(writer);
                                targetDepth = -1;
                            }
                            writer.WriteEndElement();
                            break;

                        case XmlNodeType.Text:
                            writer.WriteString(reader.Value);
                            break;

                        case XmlNodeType.CDATA:
                            writer.WriteCData(reader.Value);
                            break;

                        case XmlNodeType.Comment:
                            writer.WriteComment(reader.Value);
                            break;

                        case XmlNodeType.ProcessingInstruction:
                            writer.WriteProcessingInstruction(reader.Name, reader.Value);
                            break;

                        case XmlNodeType.Attribute:
                            break;

                        case XmlNodeType.EndEntity:
                            break;

                        case XmlNodeType.XmlDeclaration:
                            // The source's XML declaration is not copied to the output.
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "XmlElementAdder: CreateNewFile");
                // The partial temp file is closed and deleted.
                if (writer != null)
                    writer.Close();
                // The temp path is not returned on failure.
                File.Delete(tempFileName);
                return string.Empty;
            }
            finally
            {
                // Both are closed even on failure.
                if (writer != null)
                    writer.Close();
                if (reader != null)
                    reader.Close();
            }
            return tempFileName;
        }

        private void WriteNewTags(XmlTextWriter writer)
        {
            foreach (XmlElement ele in _newTagCollection)
            {
                ele.Write(writer, XmlElement.WriteMethod.SaveXml);
            }
        }
    }
}
