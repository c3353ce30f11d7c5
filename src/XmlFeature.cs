/*
 * Models a LandXML Feature element: a code attribute, free text, and child Property and Feature
 * elements kept in two lists. Read fills these from an XmlReader and gives every child this
 * feature as its parent. Write emits them back in the order code, text, properties, nested
 * features. The copy constructor clones the whole subtree, and equality looks only at the code.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Класс реализует интерфейс элемента Feature
    /// </summary>
    public sealed class XmlFeature : XmlElement, IEquatable<XmlFeature>
    {
        /// <summary>
        /// Строка, отражающая тэг
        /// </summary>
        public const string FeatureTag = "Feature";
        /// <summary>
        /// Строка, отражающая аттрибут кода
        /// </summary>
        public const string CodeAttr = "code";

        public override string Tag
        {
            get
            {
                return FeatureTag;
            }
        }

        private string m_Code;
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }

        /// <summary>
        /// Starts null, and appending a character to null in Read yields just that character.
        /// </summary>
        private string m_Text = null;
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }


        private List<XmlProperty> _propertyCollection = new List<XmlProperty>();
        public List<XmlProperty> XmlPropertyCollection
        {
            get { return _propertyCollection; }
            set { _propertyCollection = value; }
        }

        public List<XmlFeature> XmlFeatureCollection
        {
            get { return _featureCollection; }
            set { _featureCollection = value; }
        }
        private List<XmlFeature> _featureCollection = new List<XmlFeature>();

        public XmlFeature()
        {

        }

        public XmlFeature(string code)
            : this()
        {
            if (code != null)
                m_Code = (string)code.Clone();
            
        }

        /// <summary>
        /// Sets the parent field directly, whereas the copy constructor that takes a parent goes
        /// through the Parent property.
        /// </summary>
        public XmlFeature(string code, XmlElement parent)
            : this()
        {
            m_Parent = parent;
            if (code != null)
                m_Code = (string)code.Clone();
            
        }

        public XmlFeature(XmlReader oNode)
            : this()
        {
            this.Read(oNode);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="other">Другой объект</param>
        public XmlFeature(XmlFeature other) : base(other)
        {
            // Копируем уникальные элементы
            if (other.Code != null)
                this.m_Code = (string)other.Code.Clone();
            if (other.Text != null)
                this.m_Text = (string)other.Text.Clone();
            // Properties and nested features are deep-cloned, the nested ones with this copy as
            // their parent.
            foreach (XmlProperty prop in other.XmlPropertyCollection)
                this._propertyCollection.Add((XmlProperty)prop.Clone());
            foreach (XmlFeature feature in other.XmlFeatureCollection)
                this._featureCollection.Add(new XmlFeature(feature, this));
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public XmlFeature(XmlFeature other, XmlElement parent)
            : this(other)
        {
            Parent = parent;
        }

        public override object Clone()
        {
            return new XmlFeature(this);
        }

        public override void Read(XmlReader oNode)
        {
            // Read Attributes 
            base.Read(oNode);

            // GetAttribute gives null when the element has no code attribute, and that null then
            // becomes the code.
            if (oNode.HasAttributes)
            {
                this.m_Code = oNode.GetAttribute(XmlFeature.CodeAttr);
            }

            // A self-closing Feature has no text, no children and no end tag, so reading stops
            // here with only the attributes taken.
            if (oNode.IsEmptyElement) return;
            // Read Value 
            if (oNode.HasValue) {
                // The text is trimmed, and control characters such as tabs and line breaks are
                // dropped before it is appended, so "  a\tb\n" contributes "ab".
                CharEnumerator e = oNode.ReadString().Trim().GetEnumerator();
                while (e.MoveNext())
                    if(!Char.IsControl(e.Current))
                       m_Text += e.Current;
            }

            // Reads nodes until the first end tag. Property and Feature children are parsed by
            // their own constructors and take this feature as parent. Text nodes are cleaned as
            // above and appended, and any other node is ignored.
            while (oNode.Read() && oNode.NodeType != XmlNodeType.EndElement)
            {
                if (oNode.Name == "Property")
                {
                    XmlProperty prop = new XmlProperty(oNode);
                    prop.Parent = this;
                    _propertyCollection.Add(prop);
                }
                else if (oNode.Name == FeatureTag)
                {
                    XmlFeature feat = new XmlFeature(oNode);
                    feat.Parent = this;
                    _featureCollection.Add(feat);
                }
                else if (oNode.NodeType == XmlNodeType.Text)
                {
                    CharEnumerator e = oNode.Value.Trim().GetEnumerator();
                    while (e.MoveNext())
                        if (!Char.IsControl(e.Current))
                            m_Text += e.Current;
                }
              
            }
        }

        public override void Write(XmlTextWriter writer, XmlElement.WriteMethod method)
        {
            // A feature without a code is not written at all, which also drops its text,
            // properties and nested features.
            if (string.IsNullOrEmpty(m_Code)) return;
            writer.WriteStartElement(FeatureTag);
            writer.WriteStartAttribute(CodeAttr, null);
            writer.WriteString(m_Code);
            writer.WriteEndAttribute();
            writer.WriteString(m_Text);
            // Children follow the text, properties before nested features, and each writes itself
            // with the same method.
            foreach (XmlProperty prop in _propertyCollection)
            {
                prop.Write(writer, method);
            }
            foreach (XmlFeature feat in _featureCollection)
            {
                feat.Write(writer, method);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the code, which is null for a feature built with a null code or read without a
        /// code attribute.
        /// </summary>
        public override string ToString()
        {
            return m_Code;
        }

        public XmlProperty AddProperty(XmlProperty property)
        {
            // A null argument is ignored and returned as null. A non-null one is appended as is,
            // and unlike in Read its Parent is not set here.
            if (property == null) return null ;
            _propertyCollection.Add(property);
            return property;
        }

        public XmlFeature AddFeature(XmlFeature feature)
        {
            // Same rule as AddProperty, applied to nested features.
            if (feature == null) return null;
            _featureCollection.Add(feature);
            return feature;
        }


        public XmlProperty GetProperty(string propertyName)
        {
            // The lookup is handed to XmlUtils.SearchProperty over this feature's own property
            // list only.
            return XmlUtils.SearchProperty(_propertyCollection, propertyName);
        }

        /// <summary>
        /// Equality compares codes only; no feature equals null.
        /// </summary>
        public bool Equals(XmlFeature other)
        {
            return other != null && string.Equals(m_Code, other.Code);
        }
    }

    public class NammingVertex
    {
    }

}
