using System.Collections.Generic;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Описывает множество кодов обектов
    /// </summary>
    public interface IFeatureCollection
    {
        // Коллекция кодов объектов
        IList<XmlFeature> FeatureCollection { get;}
    }

}
