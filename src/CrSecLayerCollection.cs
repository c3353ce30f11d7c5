/*
 * Groups the layers of every cross-section chainage by name in one pass over the chainages. Each
 * entry is a chainage-sorted list of that name's layers, keyed by the name of the list's first
 * layer.
 */
using System;
using System.Collections.Generic;

namespace ZENLARIX.LandXml
{
	/// <summary>
	/// Summary description for CrSecLayerCollection
	/// </summary>
	public class CrSecLayerCollection : System.Collections.ObjectModel.KeyedCollection<string, SortedList<double,CrLayer>>
	{
		public CrSecLayerCollection(XmlCrossSects crossSections) : base(null, -1)
		{
			SortedList<double,CrLayer> layers;
			foreach(CrChainage ch in crossSections.ChainageCollection)
			{
				foreach(CrLayer layer in ch.CrLayerCollection)
				{
					if(this.Contains(layer.Name))
					{
						this[layer.Name].Add(ch.Chainage,layer);
					}
					else
					{
						layers = new SortedList<double,CrLayer>(crossSections.ChainageCollection.Count);
						layers.Add(ch.Chainage,layer);

						// Add reads the key from Values[0], so the layer must be in the list
						// before the list is added.
						this.Add(layers);
					}
				}
			}
		}
		
		protected override string GetKeyForItem(SortedList<double, CrLayer> item)
		{
			return item.Values[0].Name;
		}
	}
}
