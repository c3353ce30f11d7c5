/*
 * Describes one change to a source element: where its start tag sits (line and position), what
 * kind of change it is, and the element to write. Equality uses only location and kind, never the
 * element. Ordering sorts by line, then position, then kind in enum order, so at one place Delete
 * sorts first and ReplaceHeader last. Clone makes a new record that refers to the same element.
 */
using System;
using System.Xml;

namespace ZENLARIX.LandXml
{
	public class ModifiedElement : IEquatable<ModifiedElement>, IComparable<ModifiedElement>, ICloneable
	{
	    public enum Modification
	    {
	        Delete,					// deletion of existing element
	        Add,					// insertion of new element
	        Replace,				// replace an existing element
	        ReplaceHeader,			// replace the start tag only
	    }

		private int _lineNumber;
		private int _linePosition;
	    private Modification _modificationType;
        private XmlElement _xmlElement;

        #region Properties

        public int LineNumber
        {
            get { return _lineNumber; }
            set { _lineNumber = value; }
        }

		public int LinePosition
		{
			get { return _linePosition; }
			set { _linePosition = value; }
		}

        public Modification ModificationType
        {
            get { return _modificationType; }
        }

        public XmlElement XmlElement
        {
            get { return _xmlElement; }
            set { _xmlElement = value; }
        }

        #endregion

        #region Constructors

        protected ModifiedElement() { }

        public ModifiedElement(XmlElement element, Modification modification)
        {
            _xmlElement = element;
            // The location is copied once here, so later changes to the element's own line number
            // or position do not move this record.
            _lineNumber = element.LineNumber;
            _linePosition = element.LinePosition;
            _modificationType = modification;
        }

        public ModifiedElement(ModifiedElement other)
        {
            _xmlElement = other.XmlElement;
            _lineNumber = other.LineNumber;
            _linePosition = other.LinePosition;
            _modificationType = other.ModificationType;
        }

        #endregion

        #region IEquatable Members

        /// <summary>
        /// The element is not compared, so two different replacements recorded at the same place
        /// and kind count as equal; a null argument is dereferenced here, unlike in CompareTo.
        /// </summary>
        public bool Equals(ModifiedElement other)
        {
            return
                _lineNumber == other.LineNumber &&
                _linePosition == other.LinePosition &&
                _modificationType == other._modificationType;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(ModifiedElement other)
        {
            if (other == null) return 1;
            if (Equals(other)) return 0;

            int ret = _lineNumber.CompareTo(other.LineNumber);
            if (ret != 0) return ret;

            ret = _linePosition.CompareTo(other.LinePosition);
            if (ret != 0) return ret;

            ret = _modificationType.CompareTo(other.ModificationType);
            return ret;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new ModifiedElement(this);
        }

        #endregion
    }
}
