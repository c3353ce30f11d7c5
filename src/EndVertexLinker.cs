/*
 * Links the end vertices of a layer to those of the layer at the previous chainage. Link skips the
 * pair if either layer has no vertices, then ConnectSide joins the first vertices (left side) and
 * the last vertices (right side).
 */
using System;

namespace ZENLARIX.LandXml
{
	public sealed class EndVertexLinker : VertexLinker
	{
		public EndVertexLinker(int layerIdx) : base(layerIdx)
		{
		}

		protected override void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front)
		{
			if (rear.CrLayer.CrVertexCollection.Count <= 0 ||
				front.CrLayer.CrVertexCollection.Count <= 0) return;

			ConnectSide(false,
						rear.CrLayer,
						front.CrLayer);
			ConnectSide(true,
						rear.CrLayer,
						front.CrLayer);
		}

		private void ConnectSide(bool right, CrLayer rear, CrLayer front)
		{
			int	rearIdx = 0,
				frontIdx = 0;
			if (right)
			{
				rearIdx = rear.CrVertexCollection.Count - 1;
				frontIdx = front.CrVertexCollection.Count - 1;
			}

			CrVertex rearVertex = rear.CrVertexCollection[rearIdx], 
					 frontVertex = front.CrVertexCollection[frontIdx];
			if (!IsConnected(frontVertex, front))
			{
				if (front.CrVertexCollection.Count > 1)
				{
					CrVertex nextFrontVertex = front.CrVertexCollection[frontIdx + (frontIdx == 0 ? 1 : -1)];
					if (AreConnected(rearVertex, nextFrontVertex, front))
						return;	// Workaround
				}
				// Links only when both offsets have the same sign. For example, rear -2.5 and
				// front 1.0 give signs -1 and 1, so no link is made, and a zero offset matches
				// only another zero.
				if (Math.Sign(frontVertex.Offset) == Math.Sign(rearVertex.Offset))
					Connect(rearVertex, frontVertex);
			}
		}
	}
}
