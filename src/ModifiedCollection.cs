/*
 * Keeps recorded modifications, where adding a Feature modification equal to one already held
 * drops the old entry so the new one is last.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZENLARIX.LandXml
{
    public class ModifiedCollection : List<ModifiedElement>
    {
        public ModifiedCollection()
        {
        }

        public void Add(ModifiedElement elm)
        {
            if ((elm.XmlElement.Tag == "Feature") && this.Contains(elm))
                this.Remove(elm);

            base.Add(elm);
        }
    }
}
