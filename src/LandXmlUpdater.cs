using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZENLARIX.Diagnostic;

namespace ZENLARIX.LandXml
{
	public class LandXmlUpdater
	{
		private XmlTextWriter _writer;
		private XmlTextReader _reader;
		private ModifiedCollection _modifiedCollection;

		public LandXmlUpdater(string fileName, string fileNameNew)
		{
			_reader = new XmlTextReader(fileName);
			_reader.XmlResolver = null;
			try
			{
                // A failure here is only logged, leaving _writer null for the later Update call.
                _writer = new XmlTextWriter(fileNameNew, null);
				_writer.Formatting = Formatting.Indented;
				_writer.Indentation = 1;
			}
			catch (Exception ex)
			{
				Log.Message(string.Format("Exception when creating the XmlTextWriter for file {0}", fileName));
				Log.Error(ex, "LandXmlUpdater");
			}
		}

        // constructor for unit test
        public LandXmlUpdater(XmlTextReader reader, XmlTextWriter writer)
        {
            _reader = reader;
            _writer = writer;
        }

		public bool Update(ModifiedCollection modifiedCollection, XmlElement.WriteMethod method)
		{
			if (modifiedCollection.Count == 0)
                return SaveWithoutModification();

			_modifiedCollection = modifiedCollection;
			// Sorting puts the changes in document order so they can be applied in one forward
			// pass over the reader.
			_modifiedCollection.Sort();
            IEnumerator<ModifiedElement> it = _modifiedCollection.GetEnumerator();
			ModifiedElement elm = null;
			int ln = -1;
		    int lp = -1;

			// Entries with a zero line or position have no place in the source and are passed
			// over.
			while (it.MoveNext())
			{
                elm = it.Current;
				if (elm.LineNumber != 0 && elm.LinePosition != 0)
					break;
			}
			// Once the enumerator has run past the end, Current is null, meaning no positioned
			// change remains and the file is copied unchanged.
			if (it.Current == null)
                return SaveWithoutModification();

			ln = elm.LineNumber;
			lp = elm.LinePosition;

			try
			{
				_reader.WhitespaceHandling = WhitespaceHandling.None;
				bool alreadyRead = false;
                bool changed = false;
				while (alreadyRead || _reader.Read())
				{
				    alreadyRead = false;
					switch (_reader.NodeType)
					{
						case XmlNodeType.Element:
							// Elements are matched by their exact start position, which is why
							// whitespace handling must stay the same as when the positions were
							// recorded.
							if (ln != _reader.LineNumber || lp != _reader.LinePosition) // no need to modify
							{
								XmlUtils.WriteTag(_writer, _reader);
								continue;
							}
							switch (elm.ModificationType)
							{
								case ModifiedElement.Modification.ReplaceHeader:
                                    elm.XmlElement.WriteHeader(_writer, method);
									// don't write 'end element' when finished
									// read but don't write the original header
									// next read will read element sibling or children
                                    _writer.Flush();
									// alreadyRead stops the loop from calling Read again, so the
									// node the reader now sits on is not skipped.
									_reader.ReadStartElement();
									alreadyRead = true;
									break;
								case ModifiedElement.Modification.Replace:
									if (!_reader.IsEmptyElement)
									{
										// Skip moves past the whole subtree to the next node,
										// which must then be processed without another Read; an
										// empty element has no subtree to skip.
										_reader.Skip();
										alreadyRead = true;
									}
									elm.XmlElement.Write(_writer, method);
									break;
								case ModifiedElement.Modification.Add:
									// Additions are written as the last children of the target
									// element, when its end tag is reached.
									changed = true;
									XmlUtils.WriteTag(_writer, _reader);
									break;
								case ModifiedElement.Modification.Delete:
									if (!_reader.IsEmptyElement)
									{
										_reader.Skip();
										alreadyRead = true;
									}
									break;
							}
                            // Skips advancing to the next change, because the pending additions
                            // are still needed at the end tag.
                            if (changed)
                                continue;
							while (it.MoveNext())
							{
								elm = it.Current;
								if (elm.LineNumber != ln || elm.LinePosition != lp)
									break;
							}
							if (it.Current == null)
							{
								// Setting ln to -1 matches no element, so the rest of the file is
								// copied as is.
								ln = -1;
								continue;
							}
							ln = elm.LineNumber;
							lp = elm.LinePosition;
							break;
						case XmlNodeType.EndElement:
							if (changed)
							{
								// The first addition is written here; the loop then writes any
								// further additions at the same position, stopping at the first
								// entry that differs in place or kind.
								elm.XmlElement.Write(_writer, method);
                                changed = false;
								while (it.MoveNext())
								{
									elm = it.Current;
                                    if (elm.LineNumber != ln || elm.LinePosition != lp || elm.ModificationType != ModifiedElement.Modification.Add)
                                        break;
                                    elm.XmlElement.Write(_writer, method);
                                }
                                ln = elm.LineNumber;
                                lp = elm.LinePosition;
                            }
                            // Written explicitly because start tags are copied without closing
                            // them.
                            _writer.WriteEndElement();
                            break;
						case XmlNodeType.Text:
							_writer.WriteString(_reader.Value);
							break;
						// Dropped; the writer does not write a declaration on its own.
						case XmlNodeType.XmlDeclaration:
							break;
						case XmlNodeType.Attribute:
						case XmlNodeType.EndEntity:
						case XmlNodeType.Comment:
						case XmlNodeType.DocumentType:
						case XmlNodeType.EntityReference:
						case XmlNodeType.ProcessingInstruction:
						case XmlNodeType.Whitespace:
						default:
							_writer.WriteNode(_reader, false);
							break;
					}
				}
			}
            catch (XmlException ex)
            {
                Log.Error(ex, this.ToString());
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, this.ToString());
                return false;
            }
            finally
			{
				if (_reader != null)
					_reader.Close();
				if (_writer != null)
					_writer.Close();
			}
			return true;
		}

        private bool SaveWithoutModification()
        {
			// The whole input stream is copied node by node.
			Trace.WriteLine("No modification, then write all landxml");
			try
			{
				_writer.WriteNode(_reader, false);
            }
			catch (XmlException ex)
			{
			    Log.Error(ex, "LandXmlUpdater.SaveWithoutModification");
                return false;
            }
            finally
			{
				_reader.Close();
				_writer.Close();
            }
            return true;

        }
	}
}
