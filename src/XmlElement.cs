/*
 * Base for every LandXML element. Each element names its tag, can clone itself, may point to a
 * parent element and records where in the source it was read. Read stores the reader's current
 * line and position, and ToString gives the fixed numeric text used when values are written.
 */
using System;
using System.Xml;
using System.Globalization;

namespace ZENLARIX.LandXml
{
    public abstract partial class XmlElement: System.ICloneable
    {
        public enum WriteMethod { ExportXml, SaveXml }

        public abstract string Tag { get; }
        public abstract object Clone();

        protected XmlElement m_Parent;
        public XmlElement Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        protected int m_LineNumber;
        public int LineNumber
        {
            get { return m_LineNumber; }
            set { m_LineNumber = value; }
        }

        protected int m_LinePosition;
        public int LinePosition
        {
            get { return m_LinePosition; }
            set { m_LinePosition = value; }
        }

        protected XmlElement()
        {
            m_Parent = null;
        }

        /// <summary>
        /// The copy keeps the source position but not the parent, so m_Parent stays null until the
        /// new owner sets it.
        /// </summary>
        protected XmlElement(XmlElement other)
        {
            m_LineNumber = other.LineNumber;
            m_LinePosition = other.LinePosition;
        }

        public virtual void Read(XmlReader oNode)
        {
            IXmlLineInfo li = oNode as IXmlLineInfo;
            m_LineNumber = li.LineNumber;
            m_LinePosition = li.LinePosition;
        }

        /// <summary>
        /// Always six decimals with a period, whatever the current culture: 1234.5 becomes
        /// 1234.500000.
        /// </summary>
        public static string ToString(double value)
        {
            return value.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
