// Stand-in for the maker's Units library, which cannot be had: the linear units that src/ names.
namespace ZENLARIX.Units
{
    public enum LinearUnit { Foot, USSurveyFoot, Inch, Mile, Millimeter, Centimeter, Meter, Kilometer }
}
