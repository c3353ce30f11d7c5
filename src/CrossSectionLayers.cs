/*
 * Groups cross-section data by layer name. For every chainage in the given XmlCrossSects, and
 * every layer at that chainage, a ChainageInfo is built and added to the LayerInfo stored under
 * that layer's name, so each layer ends up with one entry per chainage. ChainageInfo splits the
 * layer's vertices into left, center and right counts by offset sign. LayerInfo keeps the largest
 * left and right counts seen across its chainages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SD = System.Diagnostics;

namespace ZENLARIX.LandXml {

	public class CrossSectionLayers {

		#region Public Classes

		public class ChainageInfo {

			private double _Chainage = 0;
			private IList<CrVertex> _CrVertexCollection = null;
			private CrLayer _CrLayer = null;
			private int _LeftCount;
			private int _RightCount;
			private int _CenterCount;

			public double Chainage { get { return _Chainage; } }
			public IList<CrVertex> CrVertexCollection { get { return _CrVertexCollection; } }
			public CrLayer Layer { get { return _CrLayer; } }
			public int LeftCount { get { return _LeftCount; } }
			public int RightCount { get { return _RightCount; } }
			public int CenterCount { get { return _CenterCount; } }


			/// <summary>
			/// The counts assume vertices are ordered by offset, negatives first. The loop stops at
			/// the first positive offset, so leftCount holds the negative and zero offsets before
			/// it, and the zeros are then subtracted out. Example offsets -3, -1, 0, 2, 4: the loop
			/// counts 3 with one center, giving left 2, center 1 and right 5 - 3 = 2.
			/// </summary>
			private ChainageInfo(double chainage, IList<CrVertex> vertexCollection) {
				_Chainage = chainage;
				_CrVertexCollection = vertexCollection;
				int leftCount = 0;
				foreach (CrVertex vertex in vertexCollection) {
					if (Math.Sign(vertex.Offset) == 0) _CenterCount++;
					if (Math.Sign(vertex.Offset) > 0) break;
					leftCount++;
				}
				_LeftCount = leftCount - _CenterCount;
				_RightCount = vertexCollection.Count - leftCount;
			}

			public ChainageInfo(double chainage, CrLayer layer)
				: this(chainage, layer.CrVertexCollection) {
					_CrLayer = layer;
			}
		}

		/// <summary>
		/// Items are keyed by chainage, so adding a second ChainageInfo with the same chainage
		/// throws, because KeyedCollection rejects duplicate keys.
		/// </summary>
		public class LayerInfo : KeyedCollection<double, ChainageInfo> {
			private int _VertexLeftCount;
			private int _VertexRightCount;

			public int VertexLeftCount { get { return _VertexLeftCount; } }
			public int VertexRightCount { get { return _VertexRightCount; } }

			public LayerInfo()
				: base() {
			}

			protected override double GetKeyForItem(ChainageInfo item) {
				return item.Chainage;
			}

			/// <summary>
			/// The maxima are raised only here, on insert; removing items leaves VertexLeftCount
			/// and VertexRightCount at their earlier highs.
			/// </summary>
			protected override void InsertItem(int index, ChainageInfo newItem) {
				base.InsertItem(index, newItem);
				_VertexLeftCount = Math.Max(newItem.LeftCount, _VertexLeftCount);
				_VertexRightCount = Math.Max(newItem.RightCount, _VertexRightCount);
			}
		}

		#endregion

		#region Own Members

		private Dictionary<string, LayerInfo> _LayerCollection;

		public IDictionary<string, LayerInfo> LayerCollection {
			get { return _LayerCollection; }
		}

		#endregion

		/// <summary>
		/// The initial capacity comes from LayerNameCollection, but entries are created from the
		/// layers actually found at each chainage.
		/// </summary>
		public CrossSectionLayers(XmlCrossSects crossSections) {
			this._LayerCollection = new Dictionary<string, LayerInfo>(crossSections.LayerNameCollection.Count);
			SD.Stopwatch sw = new SD.Stopwatch();
			sw.Start();
			foreach (CrChainage chainage in crossSections.ChainageCollection) {
				foreach (CrLayer layer in chainage.CrLayerCollection) {
					if (!_LayerCollection.ContainsKey(layer.Name)) {
						_LayerCollection.Add(layer.Name, new LayerInfo());
					}
					// Chainages are added in the order ChainageCollection yields them, and a layer
					// name seen twice at one chainage raises a duplicate-key error here.
					_LayerCollection[layer.Name].Add(new ChainageInfo(chainage.Chainage, layer));
				}
			}

			sw.Stop();
		}
	}
}
