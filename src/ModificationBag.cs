/*
 * Records a pending change to a LandXML element, keyed by the line and position where the element
 * starts together with the kind of change. The position is copied from the element when the bag is
 * built, and its setters can change it later without touching the element. Equality and ordering
 * use only the position and kind, never the element itself, so sorting a list of bags puts them in
 * line, then position order.
 */
using System;

namespace ZENLARIX.LandXml
{
    internal class ModificationBag : IEquatable<ModificationBag>, IComparable<ModificationBag>, ICloneable
    {
        private int _lineNumber;
        private int _linePosition;
        private Modification _modificationType;
        private XmlElement _xmlElement;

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

        /// <summary>
        /// Read-only: the kind of change is fixed by the constructor that creates the bag.
        /// </summary>
        public Modification ModificationType
        {
            get { return _modificationType; }
        }

        public XmlElement XmlElement
        {
            get { return _xmlElement; }
            set { _xmlElement = value; }
        }

        public enum Modification
        {
            Delete,
            Add,
            Replace,
            ReplaceHeader
        }

        /// <summary>
        /// The element must be non-null, because its line and position are read here.
        /// </summary>
        public ModificationBag(XmlElement element, Modification modification)
        {
            _xmlElement = element;
            _lineNumber = element.LineNumber;
            _linePosition = element.LinePosition;
            _modificationType = modification;
        }

        public ModificationBag(ModificationBag other)
        {
            _xmlElement = other.XmlElement;
            _lineNumber = other.LineNumber;
            _linePosition = other.LinePosition;
            _modificationType = other.ModificationType;
        }

        #region IEquatable<ModificationBag> Members

        /// <summary>
        /// Two bags for different element objects are equal when they share line, position and
        /// kind.
        /// </summary>
        public bool Equals(ModificationBag other)
        {
            return !(_lineNumber != other.LineNumber || 
                _linePosition != other.LinePosition || 
                _modificationType != other._modificationType);
        }

        #endregion

        #region IComparable<ModificationBag> Members

        public int CompareTo(ModificationBag other)
        {
            if (other == null)
                return 1;
            if (Equals(other))
                return 0;
            int c = _lineNumber.CompareTo(other.LineNumber);
            if (c != 0)
                return c;
            c = _linePosition.CompareTo(other.LinePosition);
            if (c != 0)
                return c;
            // Ties at the same position order by the enum's declaration order: Delete, Add,
            // Replace, ReplaceHeader.
            c = _modificationType.CompareTo(other.ModificationType);
            return c;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy refers to the same XmlElement object as this bag; only the position and kind
        /// are held separately.
        /// </summary>
        public object Clone()
        {
            return new ModificationBag(this);
        }

        #endregion
    }
}
