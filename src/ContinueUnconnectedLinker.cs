/*
 * For each vertex of the rear layer, looks up its connections in the rear layer's connection list
 * and then in the front layer's, and calls Continue on the vertex only when both lookups return
 * none.
 */
using System.Collections.Generic;

namespace ZENLARIX.LandXml
{
    public sealed class ContinueUnconnectedLinker : VertexLinker
    {
        public ContinueUnconnectedLinker(int layerIdx)
            : base(layerIdx)
        {
        }

        protected override void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front)
        {
            foreach (CrVertex vertex in rear.CrLayer.CrVertexCollection)
            {
                IList<CrVertexConnection> connections = CrConnections.GetConnectionsRear(vertex, rear.CrLayer.CrConnections);
                if (connections.Count <= 0) // dont dupe
                {
                    connections = CrConnections.GetConnectionsFront(vertex, front.CrLayer.CrConnections);
                    if (connections.Count <= 0) // dont dupe
                    {
                        // Vertices with any connection are skipped, so running the link again adds
                        // nothing for them.
                        Continue(vertex);
                    }
                }
            }
        }
    }
}
