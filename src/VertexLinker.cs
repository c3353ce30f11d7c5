using System;
using System.Collections.Generic;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
	public abstract class VertexLinker
	{
		protected class VertexIndexesPair
		{
			public List<int>
				Rear = new List<int>(0),
				Front = new List<int>(0);

			public override string ToString()
			{
				return string.Format("Rear {0} Front {1}", Rear.Count, Front.Count);
			}
		}

		public class SubVertexCollection
		{
			public IList<CrVertex>
				SubCollection = new List<CrVertex>();
			public CrVertex
				LeftBoundary = null,
				RightBoundary = null;
		}

		private int
			_LayerIdx = 0;
		private bool
			_CreateGaps = true;
		private double
			_Chainage;
		private CrLayer
			_Layer,
			_LayerRear;
		private bool
			_LinksDiscontinuousLayers,
			_LinkingGap;

		protected abstract void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front);

		public int LayerIdx
		{
			get { return _LayerIdx; }
			set { _LayerIdx = value; }
		}
		public double Chainage
		{
			get { return _Chainage; }
		}
		public CrLayer Layer
		{
			get { return _Layer; }
		}
		public CrLayer LayerRear
		{
			get { return _LayerRear; }
		}

		/// <summary>
		/// Specifies when the Layer has discontinuous chainages, if the vertices should be linked between
		/// layers independently to the adjacent layer states in discontinuous value ranges. Default value is
		/// false. Set this property before linking.
		/// </summary>
		public bool LinksDiscontinuousLayers
		{
			get { return _LinksDiscontinuousLayers; }
			set { _LinksDiscontinuousLayers = value; }
		}
		/// <summary>
		/// Specifies wether buffer segments should be created in discontinuous chainage ranges.
		/// Set this property before linking.
		/// </summary>
		public bool CreateGaps
		{
			get { return _CreateGaps; }
			set { _CreateGaps = value; }
		}

		protected bool LinkingGap
		{
			get { return _LinkingGap; }
		}

		protected VertexLinker(int layerIdx)
		{
			_LayerIdx = layerIdx;
		}

		/// <summary>
		/// Walks layers in sequence and links each pair of consecutive non-null layers. Leading
		/// null entries are skipped; an empty sequence returns at once.
		/// </summary>
		public void Link(IEnumerator<XmlCrossSects.Layer> iterator)
		{
			if (iterator == null) throw new ArgumentNullException();

			if (iterator.Current == null && !iterator.MoveNext()) return;

			XmlCrossSects.Layer rear = iterator.Current;
			while (rear == null && iterator.MoveNext())
				rear = iterator.Current;


			// Linkage is performed between two adjacent layers.
			// The algorithm might not handle correct on faulty input,
			// such as duplicate chainages, chainages with decreasing
			// ascens, etc.
			while (iterator.MoveNext())
			{
				XmlCrossSects.Layer front = iterator.Current;


				// Checks if a subject is missing:
				// Since rear/front are set to null if the subject (Layer) is missing,
				// and current is always set to a newly issued, if a fitting one is found, 
				// that has not been linked before, the first surely missing chainage will 
				// set linkingGap to true on the second missing chainage and trigger the
				// backbreak of the rest of the linkage process as mentioned.
				if (front.CrLayer == null)
				{
					// With gaps allowed, the rear layer stays fixed, so the next present layer
					// links back across the missing chainage while LinkingGap is still set;
					// without, nothing links across it and the next link is an ordinary one.
					_LinkingGap = _LinksDiscontinuousLayers || _CreateGaps;
					if (_LinkingGap) continue;
				}
				if (rear.CrLayer != null && front.CrLayer != null)
				{
					_Chainage = front.Chainage;
					_Layer = front.CrLayer;
					_LayerRear = rear.CrLayer;
					Link(rear, front);
					// Cleared only after a real link, so every link across a missing chainage sees
					// the flag set.
					_LinkingGap = false;
				}

				rear = front;
			}
		}

		/// <summary>
		/// The front vertex always inherits the rear's name, even across a gap; only the connection
		/// itself is skipped there.
		/// </summary>
		protected void Connect(CrVertex rear, CrVertex front)
		{
			if (string.IsNullOrEmpty(rear.Name))
			{
				int idx = _LayerRear.CrVertexCollection.IndexOf(rear);
				rear.Name = VertexName(idx, rear.Offset);
			}
			
			front.Name = rear.Name;

			if (_LinkingGap && !_LinksDiscontinuousLayers) return;

			_Layer.CrConnections.Connect(front, rear);
		}

		protected void Continue(CrVertex vertex)
		{
			if (string.IsNullOrEmpty(vertex.Name))
			{
				int idx = _LayerRear.CrVertexCollection.IndexOf(vertex);
				vertex.Name = VertexName(idx, vertex.Offset);
			}
			_Layer.CrConnections.Continue(vertex);
		}
	
		protected static bool IsConnected(CrVertex vertex, CrLayer layer)
		{
			IList<CrVertexConnection> conns = layer.CrConnections.GetConnections(vertex);
			foreach (CrVertexConnection c in conns)
				if (c.CrVertexFront != null || c.CrVertexBack == vertex)
					return true;
			return false;
		}

		protected static bool AreConnected(CrVertex rearVertex, CrVertex frontVertex, CrLayer frontLayer)
		{
			if (rearVertex == null || frontVertex == null) return false;

			IList<CrVertexConnection> conns = frontLayer.CrConnections.GetConnections(frontVertex);
			foreach (CrVertexConnection c in conns)
				if (c.CrVertexBack == rearVertex && c.CrVertexFront == frontVertex)
					return true;
			return false;
		}
	
		/// <summary>
		/// Example: layer 3, chainage 12.5, offset -2.0, index 4 gives "03_0000012500L04". An
		/// offset equal to zero gives side C, a positive one side R.
		/// </summary>
		protected string VertexName(int vertexIdx, double offset)
		{
			char side = 'R';
            if (MyMath.Equal(offset, 0))
				side = 'C';
			else
				if (offset < 0)
					side = 'L';

			// Naming convention: <layerIdx>_<chainage><side><idx>
            return string.Format("{0:00}_{1:0000000000}{2}{3:00}", LayerIdx, Chainage * 1000, side, vertexIdx);
		}
	}
}
