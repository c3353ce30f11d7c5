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
                // A failure here is only logged, leaving _writer null; the later Update call then
                // returns false.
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
			// Additions to one element are written in the order they were recorded.
			List<ModifiedElement> recorded = new List<ModifiedElement>(modifiedCollection);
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
				// Additions waiting for the end tag of their target, by the target's depth.
				Dictionary<int, List<ModifiedElement>> pending = new Dictionary<int, List<ModifiedElement>>();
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
									// don't write 'end element' when finished, unless the original
									// is self-closing and has no end tag of its own
									if (_reader.IsEmptyElement)
										_writer.WriteEndElement();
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
									// element, when its own end tag is reached; a self-closing
									// target is opened and closed for them. A header replaced at
									// the same place sorts after them and is written here instead
									// of the original one.
									List<ModifiedElement> added = recorded.FindAll(delegate(ModifiedElement m)
									{
										return m.LineNumber == ln && m.LinePosition == lp && m.ModificationType == ModifiedElement.Modification.Add;
									});
									ModifiedElement header = recorded.Find(delegate(ModifiedElement m)
									{
										return m.LineNumber == ln && m.LinePosition == lp && m.ModificationType == ModifiedElement.Modification.ReplaceHeader;
									});
									if (_reader.IsEmptyElement)
									{
										if (header != null)
											header.XmlElement.WriteHeader(_writer, method);
										else
										{
											_writer.WriteStartElement(_reader.LocalName);
											_writer.WriteAttributes(_reader, false);
										}
										foreach (ModifiedElement m in added)
											m.XmlElement.Write(_writer, method);
										_writer.WriteEndElement();
									}
									else
									{
										if (header != null)
											header.XmlElement.WriteHeader(_writer, method);
										else
											XmlUtils.WriteTag(_writer, _reader);
										pending[_reader.Depth] = added;
									}
									break;
								case ModifiedElement.Modification.Delete:
									if (!_reader.IsEmptyElement)
									{
										_reader.Skip();
										alreadyRead = true;
									}
									break;
							}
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
							List<ModifiedElement> additions;
							if (pending.TryGetValue(_reader.Depth, out additions))
							{
								foreach (ModifiedElement m in additions)
									m.XmlElement.Write(_writer, method);
								pending.Remove(_reader.Depth);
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
							// WriteNode leaves the reader on the next node, which is then
							// processed without another Read, unless the file has ended.
							_writer.WriteNode(_reader, false);
							alreadyRead = !_reader.EOF;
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
			catch (Exception ex)
			{
				// Reached as well when the writer could not be created.
				Log.Error(ex, "LandXmlUpdater.SaveWithoutModification");
				return false;
			}
            finally
			{
				_reader.Close();
				if (_writer != null)
					_writer.Close();
            }
            return true;

        }
	}
}
