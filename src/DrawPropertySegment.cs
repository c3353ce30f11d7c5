/*
 * Holds how a segment is displayed: visibility flags plus the icons drawn at its start and its
 * end. The parameterless constructor reads the static fields of the nested Default struct, and
 * Clone goes through the copy constructor, which copies all three fields.
 */
using System;

namespace ZENLARIX.LandXml
{
    public class DrawPropertySegment: System.ICloneable
    {
        /// <summary>
        /// Bits combine; XmlSegment.Draw labels the start station only when Sta (4) is set, and
        /// XmlParcel.Draw writes the parcel name only when Name (2) is set, so Visible | Sta gives
        /// 5.
        /// </summary>
        [Flags]
        public enum VisibilityFlags
        {
            None = 0,
            Visible = 1,
            Name = 2,
            Sta = 4,
            StartSymbol = 8
        }

        private VisibilityFlags m_Visibility;
        public VisibilityFlags Visibility
        {
            get { return m_Visibility; }
            set { m_Visibility = value; }
        }

        private MakeIcons.Icons m_SymbolStart;
        public  MakeIcons.Icons SymbolStart
        {
            get { return m_SymbolStart; }
            set { m_SymbolStart = value; }
        }

        private MakeIcons.Icons m_SymbolEnd;
        public  MakeIcons.Icons SymbolEnd
        {
            get { return m_SymbolEnd; }
            set { m_SymbolEnd = value; }
        }

        public DrawPropertySegment()
        {
            m_Visibility = Default.Visibility;
            m_SymbolStart = Default.SymbolStart;
            m_SymbolEnd = Default.SymbolEnd;
        }

        public DrawPropertySegment(DrawPropertySegment other)
        {
            m_Visibility = other.Visibility;
            m_SymbolStart = other.SymbolStart;
            m_SymbolEnd = other.SymbolEnd;
        }

        public object Clone()
        {
            return new DrawPropertySegment(this);
        }

        /// <summary>
        /// These static fields are writable, so assigning them changes what each later
        /// parameterless construction starts with, while existing instances keep their values.
        /// </summary>
        public struct Default
        {
            public static VisibilityFlags Visibility = VisibilityFlags.Visible;
            public static MakeIcons.Icons SymbolStart = MakeIcons.Icons.Triangle;
            public static MakeIcons.Icons SymbolEnd = MakeIcons.Icons.None;
        }
    }
}
