/*
 * Holds how a point is displayed: a set of visibility flags and the icon used as its symbol. A new
 * instance takes its values from the static fields of the nested Default struct, and Clone goes
 * through the copy constructor, which copies both fields.
 */
using System;

namespace ZENLARIX.LandXml
{
    public class DrawPropertyPoint: System.ICloneable
    {
        /// <summary>
        /// These are bit flags meant to be combined, for example Visible | Name | Height gives 1 +
        /// 2 + 8 = 11.
        /// </summary>
        [Flags]
        public enum VisibilityFlags
        {
            None = 0,
            Visible = 1,
            Name = 2,
            Code = 4,
            Height = 8,
            Desc = 16
        }

        private VisibilityFlags m_Visibility;
        public VisibilityFlags Visibility
        {
            get { return m_Visibility; }
            set { m_Visibility = value; }
        }

        private MakeIcons.Icons m_Symbol;
        public MakeIcons.Icons Symbol
        {
            get { return m_Symbol; }
            set { m_Symbol = value; }
        }

        public DrawPropertyPoint()
        {
            m_Visibility = Default.Visibility;
            m_Symbol = Default.Symbol;
        }

        public DrawPropertyPoint(DrawPropertyPoint other)
        {
            m_Visibility = other.Visibility;
            m_Symbol = other.Symbol;
        }

        public object Clone()
        {
            return new DrawPropertyPoint(this);
        }

        public struct Default
        {
            public static VisibilityFlags Visibility = VisibilityFlags.Visible;
            public static MakeIcons.Icons Symbol = MakeIcons.Icons.Cross;
        }
    }
}
