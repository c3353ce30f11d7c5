/*
 * Holds the name and description of a LandXML Project element, taken from its attributes; child
 * elements are not read.
 */
using System.Xml;

namespace ZENLARIX.LandXml
{
    public sealed class XmlProject: XmlElement
    {
        public const string ProjectTag = "Project";

        public const string NameAttr = "name";
        public const string DescAttr = "desc";

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        
        private string _Desc;
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        public override string Tag
        {
            get { return ProjectTag; }
        }

        public XmlProject()
        {
        }

        public XmlProject(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        /// <summary>
        /// Copies the source position, the name and the description; the parent is not copied.
        /// </summary>
        public XmlProject(XmlProject other)
            : base(other)
        {
            if (other.Name != null)
                _Name = (string)other.Name.Clone();
            if (other.Desc != null)
                _Desc = (string)other.Desc.Clone();
        }

        public override object Clone()
        {
            return new XmlProject(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            if (oNode.HasAttributes == false)
                return;

            string value = null;

            // GetAttribute returns null for an absent attribute, so each field is only overwritten
            // when its attribute is present, and a missing desc leaves the earlier value, which is
            // null for a new project.
            value = oNode.GetAttribute(NameAttr);
            if (value != null)
                _Name = value;

            value = oNode.GetAttribute(DescAttr);
            if (value != null)
                _Desc = value;
        }
    }
}
