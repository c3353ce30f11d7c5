/*
 * Represents a Property element as a label and value pair. Read takes both from attributes, Write
 * emits them as attributes of an element with no content, and Equals compares the pair.
 */
using System;
using System.Xml;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for XmlProperty.
	/// </summary>
	public sealed class XmlProperty : XmlElement, IEquatable<XmlProperty>
	{
		public const string PropertyTag = "Property";
		public const string LabelAttr = "label";
		public const string ValueAttr = "value";

		private string m_Label;
		private string m_Value;

		public override string Tag
		{
			get { return PropertyTag; }
		}
		public string Label
		{
			get
			{
				return m_Label; 
			}
			set
			{
				m_Label = value; 
			}
		}
		public string Value
		{
			get
			{
				return m_Value; 
			}
			set
			{
				m_Value = value; 
			}
		}
		public XmlProperty() : base()
		{
		}

		public XmlProperty(string label, string value) : this()
		{
			// Both arguments must be non-null, since Clone is called on them. string.Clone returns
			// the same instance, so no copy is made.
			m_Label = (string)label.Clone();
			m_Value = (string)value.Clone();
		}

		public XmlProperty(XmlReader oNode) : this()
		{
			Read(oNode);
		}

		public XmlProperty(XmlProperty other) : base(other)
		{
			// Unlike the two-argument constructor, this one allows a null label or value, which
			// stays null.
			if(other.Label != null)
				m_Label = (string)other.Label.Clone();
			if(other.Value != null)
				m_Value = (string)other.Value.Clone();
		}

		#region ICloneable Members

		public override object Clone()
		{
			return new XmlProperty(this);
		}

		#endregion

		public override void Read(XmlReader oNode)
		{
			base.Read(oNode);
			// Without attributes, label and value keep their earlier values. GetAttribute yields
			// null for an attribute that is missing.
			if(oNode.HasAttributes)
			{
				m_Label = oNode.GetAttribute(LabelAttr);
				m_Value = oNode.GetAttribute(ValueAttr);
			}
		}

		public override void Write(XmlTextWriter writer, XmlElement.WriteMethod method)
		{
			writer.WriteStartElement(PropertyTag);
			writer.WriteStartAttribute(LabelAttr,null);
			writer.WriteString(m_Label);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute(ValueAttr,null);
			writer.WriteString(m_Value);
			writer.WriteEndAttribute();
			writer.WriteEndElement();
		}

		public override string ToString()
		{
			return string.Format("Label: '{0}' Value: '{1}'",m_Label,m_Value);
		}

		#region IEquatable<XmlProperty> Members

		public bool Equals(XmlProperty other)
		{
			// string.Equals is ordinal and treats two nulls as equal. Only label and value are
			// compared, not any base state such as the name.
			return other != null && string.Equals(m_Label, other.Label) && string.Equals(m_Value, other.Value);
		}
		#endregion
	}
}
