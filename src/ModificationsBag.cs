using System;
using System.Collections.Generic;
using System.Xml;
using SD = System.Diagnostics;

namespace ZENLARIX.LandXml {
	public class ModificationsBag {
		internal IEnumerable<ModificationBag> Items {
			get { return _Items; }
		}

		private List<ModificationBag> _Items = new List<ModificationBag>();

		public ModificationsBag() {
		}
		public ModificationsBag(ModificationsBag other) {
			if (other == null) throw new ArgumentNullException();
			foreach (ModificationBag modification in other.Items) {
				_Items.Add(modification);
			}
		}

		private void Add(ModificationBag elm) {
			// Only Feature elements are deduplicated, and a repeated Feature moves to the end of
			// the list; other tags may appear more than once.
			if (elm.XmlElement.Tag == "Feature" && _Items.Contains(elm)) {
				_Items.Remove(elm);
			}

			_Items.Add(elm);
			Log(elm);
		}

		public void AddElement(XmlElement parent, XmlElement element) {
			if (parent == null || element == null) {
				throw new ArgumentNullException();
			}

			ModificationBag item = new ModificationBag(element, ModificationBag.Modification.Add);
			// An added element is anchored at its parent's position, so it is inserted when the
			// writer reaches that parent.
			item.LineNumber = parent.LineNumber;
			item.LinePosition = parent.LinePosition;

			_Items.Add(item);
			Log(item);
		}

		public void ReplaceElement(XmlElement element) {
			if (element == null) {
				throw new ArgumentNullException();
			}

			ModificationBag item = new ModificationBag(element, ModificationBag.Modification.Replace);
			_Items.Add(item);
			Log(item);
		}

		public void ReplaceElementHeader(XmlElement element) {
			if (element == null) {
				throw new ArgumentNullException();
			}

			ModificationBag item = new ModificationBag(element, ModificationBag.Modification.ReplaceHeader);
			_Items.Add(item);
			Log(item);
		}

		public void RemoveElement(XmlElement element) {
			if (element == null) {
				throw new ArgumentNullException();
			}

			ModificationBag item = new ModificationBag(element, ModificationBag.Modification.Delete);
			_Items.Add(item);
			Log(item);
		}

		public void Clear() {
			_Items.Clear();
		}
		public bool Apply(XmlTextReader reader, XmlTextWriter writer, XmlElement.WriteMethod method) {
			if (reader == null || writer == null) {
				throw new ArgumentNullException();
			}
			// Check if no modification
			if (_Items.Count == 0) {
				return SaveWithoutModification(reader, writer);
			}

			// Additions to one element are written in the order they were recorded.
			List<ModificationBag> recorded = new List<ModificationBag>(_Items);
			// Sort with placed in the document
			_Items.Sort();

			// Look for first modification to apply with line info
			List<ModificationBag>.Enumerator enumerator = _Items.GetEnumerator();
			ModificationBag modification = null;
			int actLine = -1;
			int actPosition = -1;
			while (enumerator.MoveNext()) {
				modification = enumerator.Current;
				// Entries with zero for line or position have no place in the source, so they are
				// skipped and never applied.
				if (modification.LineNumber != 0 && modification.LinePosition != 0) {
					break;
				}
			}
			// All items doesn't have line info, then do nothing
			if (enumerator.Current == null) {
				return SaveWithoutModification(reader, writer);
			}
			// Get line info
			actLine = modification.LineNumber;
			actPosition = modification.LinePosition;

			try {
				reader.WhitespaceHandling = WhitespaceHandling.None;
				bool skipRead = false;
				// Additions waiting for the end tag of their target, by the target's depth.
				Dictionary<int, Queue<XmlElement>> elementBefore = new Dictionary<int, Queue<XmlElement>>();

				// Read all xml and insert
				while (skipRead || reader.Read()) {
					skipRead = false;
					switch (reader.NodeType) {
						case XmlNodeType.Element:
							// The reader must keep line information, which XmlTextReader provides,
							// so element positions can be matched against the stored line and
							// position.
							if (actLine != reader.LineNumber || actPosition != reader.LinePosition) {
								// If not the line, only copy
								XmlUtils.WriteTag(writer, reader);
							} else {
								// Let program when to next modification
								switch (modification.ModificationType) {
									case ModificationBag.Modification.ReplaceHeader:
										modification.XmlElement.WriteHeader(writer, method);
										// A self-closing original has no end tag to close the new
										// header, so it is closed here.
										if (reader.IsEmptyElement) {
											writer.WriteEndElement();
										}
										writer.Flush();
										// ReadStartElement already moves to the next node, so
										// skipRead stops the loop from reading again and losing
										// that node.
										reader.ReadStartElement();
										skipRead = true;
										break;

									case ModificationBag.Modification.Replace:
										// Has child?
										if (!reader.IsEmptyElement) {
											// Skip leaves the reader on the node after the end
											// tag, so that node must be processed without another
											// Read.
											reader.Skip();
											skipRead = true;
										}
										modification.XmlElement.Write(writer, method);
										break;

									case ModificationBag.Modification.Add:
										// Added children, all those recorded for this parent, are
										// queued by the parent's depth and written just before
										// that parent's own end tag, so they become its last
										// children. A header replaced at the same place sorts
										// after them and is written here instead of the original.
										Queue<XmlElement> queue = new Queue<XmlElement>();
										XmlElement header = null;
										foreach (ModificationBag item in recorded) {
											if (item.LineNumber != actLine || item.LinePosition != actPosition) {
												continue;
											}
											if (item.ModificationType == ModificationBag.Modification.Add) {
												queue.Enqueue(item.XmlElement);
											} else if (item.ModificationType == ModificationBag.Modification.ReplaceHeader) {
												header = item.XmlElement;
											}
										}
										if (!reader.IsEmptyElement) {
											if (header != null) {
												header.WriteHeader(writer, method);
											} else {
												XmlUtils.WriteTag(writer, reader);
											}
											elementBefore[reader.Depth] = queue;
										} else {
											// A self-closing parent is opened as a full element
											// here and closed after its new children.
											if (header != null) {
												header.WriteHeader(writer, method);
											} else {
												writer.WriteStartElement(reader.LocalName);
												if (reader.HasAttributes) {
													writer.WriteAttributes(reader, false);
												}
											}
											foreach (XmlElement elm in queue) {
												elm.Write(writer, method);
											}
											writer.WriteEndElement();
										}
										break;

									case ModificationBag.Modification.Delete:
										if (!reader.IsEmptyElement) {
											reader.Skip();
											skipRead = true;
										}
										break;
								}

								// go to next element
								while (enumerator.MoveNext()) {
									modification = enumerator.Current;
									if (modification.LineNumber != actLine || modification.LinePosition != actPosition) {
										break;
									}
								}

								// Set the next position
								if (enumerator.Current == null) {
									// Minus one never matches a reader line, so no further element
									// is treated as modified.
									actLine = -1;
								} else {
									actLine = modification.LineNumber;
									actPosition = modification.LinePosition;
								}
							}
							break;
						case XmlNodeType.EndElement:
							if (elementBefore.Count > 0) {
								Queue<XmlElement> queue;
								if (elementBefore.TryGetValue(reader.Depth, out queue)) {
									foreach (XmlElement elm in queue) {
										elm.Write(writer, method);
									}
									elementBefore.Remove(reader.Depth);
								}
							}
							writer.WriteEndElement();
							break;
						case XmlNodeType.Text:
							writer.WriteString(reader.Value);
							break;
						case XmlNodeType.XmlDeclaration:
							writer.WriteStartDocument();
							break;
						default:
							// WriteNode leaves the reader on the next node, which is then
							// processed without another Read, unless the file has ended.
							writer.WriteNode(reader, false);
							skipRead = !reader.EOF;
							break;
					}
				}
			} catch (XmlException e) {
				ZENLARIX.Diagnostic.Log.Error(e, this.ToString());
				return false;
			} catch (Exception e) {
				ZENLARIX.Diagnostic.Log.Error(e, this.ToString());
				return false;
			} finally {
				// The reader and writer are always closed here, whether the copy succeeds or
				// fails, so the caller must not use them afterwards.
				if (reader != null) reader.Close();
				if (writer != null) writer.Close();
			}

			return true;
		}

		private bool SaveWithoutModification(XmlTextReader reader, XmlTextWriter writer) {
			SD.Trace.WriteLine("No modification, then write all landxml");

			try {
				// this copy all document
				writer.WriteNode(reader, false);
			} catch (System.Xml.XmlException e) {
				ZENLARIX.Diagnostic.Log.Error(e, "LandXmlUpdater.SaveWithoutModification");
				return false;
			} catch (Exception e) {
				ZENLARIX.Diagnostic.Log.Error(e, "LandXmlUpdater.SaveWithoutModification");
				return false;
			} finally {
				if (reader != null) reader.Close();
				if (writer != null) writer.Close();
			}

			return true;
		}

		private void Log(ModificationBag elm) {
			ZENLARIX.Diagnostic.Log.Message(string.Format("{0} {1} at line {2}, position {3}", elm.ModificationType, elm.XmlElement.Tag, elm.LineNumber, elm.LinePosition));
		}
	}
}
