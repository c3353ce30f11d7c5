/*
 * Connects each front-layer vertex to the rear-layer vertex of the same name, skipping names the
 * rear layer lacks and pairs that AreConnected already reports connected for the front layer.
 */
namespace ZENLARIX.LandXml
{
    public sealed class NameVertexLinker : VertexLinker
    {
        public NameVertexLinker(int layerIdx)
            : base(layerIdx)
        {
            LinksDiscontinuousLayers = true;
        }

        protected override void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front)
        {
            foreach (CrVertex crVertex in front.CrLayer.CrVertexCollection)
            {
                CrVertex vertex = rear.CrLayer.GetCrVertex(crVertex.Name);
                // A null lookup result skips the vertex.
                if (vertex != null)
                {
                    if (!AreConnected(vertex, crVertex, front.CrLayer))
                    {
                        Connect(vertex, crVertex);
                    }
                }
            }
        }
    }
}
