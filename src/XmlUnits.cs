/*
 * Reads the linear unit from a LandXML Units element. Read walks the Metric or Imperial child
 * elements and maps their linearUnit attribute to a LinearUnit value; the other unit attributes
 * named here are not read.
 */
using System.Xml;

namespace ZENLARIX.LandXml
{
    public class XmlUnits: XmlElement
    {
        public const string UnitsTag = "Units";
        public const string MetricTag = "Metric";
        public const string ImperialTag = "Imperial";

        public const string AreaUnitAttr = "areaUnit";
        public const string LinearUnitAttr = "linearUnit";
        public const string VolumeUnitAttr = "volumeUnit";
        public const string TemperatureUnitAttr = "temperatureUnit";
        public const string PressureUnitAttr = "pressureUnit";

        private Units.LinearUnit m_LinearUnit;
        public override string Tag
        {
            get { return UnitsTag; }
        }
        public Units.LinearUnit Linear
        {
            get { return m_LinearUnit; }
            set { m_LinearUnit = value; }
        }

        /// <summary>
        /// Private, so instances come only from a reader or from copying another XmlUnits.
        /// </summary>
        private XmlUnits()
            : base()
        {
        }

        public XmlUnits(XmlReader oNode)
            : this()
        {
            Read(oNode);
        }

        public XmlUnits(XmlUnits other)
            : base(other)
        {
            m_LinearUnit = other.Linear;
        }

        public override object Clone()
        {
            return new XmlUnits(this);
        }

        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            // An empty Units element leaves the linear unit at its default enum value.
            if (oNode.IsEmptyElement)
                return;

            // The loop stops when reading fails, at a node named Units, or when the current
            // content node is not a start element. IsStartElement first moves past whitespace and
            // comments, so the walk ends at the first end tag it meets.
            do
            {
                switch (oNode.Name)
                {
                    case MetricTag:
                    case ImperialTag:
                        // An unknown or missing attribute falls to Meter, and when both Metric and
                        // Imperial appear, the later one wins; for example,
                        // linearUnit="USSurveyFoot" gives USSurveyFoot, while "feet" gives Meter.
                        switch (oNode.GetAttribute(LinearUnitAttr))
                        {
                            case "foot":
                                m_LinearUnit = Units.LinearUnit.Foot;
                                break;
                            case "USSurveyFoot":
                                m_LinearUnit = Units.LinearUnit.USSurveyFoot;
                                break;
                            case "inch":
                                m_LinearUnit = Units.LinearUnit.Inch;
                                break;
                            case "mile":
                                m_LinearUnit = Units.LinearUnit.Mile;
                                break;
                            case "millimeter":
                                m_LinearUnit = Units.LinearUnit.Millimeter;
                                break;
                            case "centimeter":
                                m_LinearUnit = Units.LinearUnit.Centimeter;
                                break;
                            case "meter":
                                m_LinearUnit = Units.LinearUnit.Meter;
                                break;
                            case "kilometer":
                                m_LinearUnit = Units.LinearUnit.Kilometer;
                                break;
                            default:
                                m_LinearUnit = Units.LinearUnit.Meter;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            } while (oNode.Read() && (oNode.Name != XmlUnits.UnitsTag && oNode.IsStartElement()));
        }

    }
}
