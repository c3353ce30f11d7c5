/*
 * Builds the profile's geometry by chaining each ProfAlign's geometry, in collection order, into
 * one Polyline that is cached in m_Geometry. WriteContent writes the same ProfAligns as the
 * profile's children, between the header and the end tag that Write emits.
 */
using System.Xml;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public sealed partial class XmlProfile
    {
        /// <summary>
        /// Built once and cached, as the coordinate geometries build theirs: a polyline of the
        /// ProfAligns' geometries.
        /// </summary>
        public override IGeometry GetGeometry()
        {
            if (m_Geometry == null)
            {
                Polyline polyline = new Polyline();
                foreach (XmlProfAlign profAlign in ProfAlignCollection)
                {
                    // The cast throws InvalidCastException if a ProfAlign's geometry is not an
                    // ISegment.
                    polyline.Add((ISegment)profAlign.GetGeometry());
                }
                m_Geometry = polyline;
            }
            return m_Geometry;
        }

        protected override void WriteContent(XmlTextWriter writer, XmlElement.WriteMethod method)
        {
            foreach (XmlProfAlign profAlign in ProfAlignCollection)
            {
                profAlign.Write(writer, method);
            }
        }
    }
}
