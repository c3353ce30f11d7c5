/*
 * Extends XmlPVI with a length attribute that Read parses, WriteHeader emits after the base
 * attributes and ToString appends.
 */
using System.Xml;

namespace ZENLARIX.LandXml
{
    public sealed class XmlParaCurve : XmlPVI
    {
        /// <summary>
        /// Текст тега 'ParaCurve'
        /// </summary>
        public const string ParaCurveTag = "ParaCurve";
        /// <summary>
        /// Текст атрибута 'length'
        /// </summary>
        public const string LengthAttr = "length";

        public override string Tag
        {
            get
            {
                return ParaCurveTag;
            }
        }

        private double _Length;
        public double Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public XmlParaCurve()
        {
        }

        public XmlParaCurve(XmlReader oNode) : this()
        {
            this.Read(oNode);
        }

        public XmlParaCurve(XmlParaCurve other) : base(other)
        {
            Length = other.Length;
        }

        public override object Clone()
        {
            return new XmlParaCurve(this);
        }

        public override void Read(XmlReader oNode)
        {
            // A self-closing ParaCurve returns before base.Read, so neither its length nor any
            // base data is taken from it.
            if (oNode.IsEmptyElement) return;
            if (oNode.HasAttributes)
            {
                string sAtr = oNode.GetAttribute(XmlParaCurve.LengthAttr);
                if (sAtr != null)
                {
                    this.Length = XmlConvert.ToDouble(sAtr);
                }
            }
            base.Read(oNode);
        }

        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
            writer.WriteAttributeString(LengthAttr, ToString(Length));
        }

        public override string ToString()
        {
            // Length is shown with four decimals, so 120.5 appears as "Length: 120.5000" after the
            // base text.
            return string.Format("{0} Length: {1:f4}",base.ToString(),Length);
        }
    }
}
