/*
 * Links the vertices of a front cross-section layer to those of the rear layer, working on gaps of
 * front vertices that are still unconnected. SearchUnconnectedVertexes splits the front layer into
 * runs of consecutive unconnected vertices on one side of the centre line, each bounded by the
 * connected vertices around it where they exist. Link then gathers the rear vertices lying between
 * the rear partners of those bounds. It pairs them with the run by index, or, when the counts
 * differ, by the one-to-several, several-to-one or several-to-several rule, matching by offset
 * distance or by position in the lists.
 */
using System;
using System.Collections.Generic;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Proximity rule: connect the first vertex connected with the nearest vertex unconnected
    /// </summary>
    public sealed class ProximityVertexLinker : VertexLinker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layerIdx">Index of the layer, 0 for the rear layer</param>
        public ProximityVertexLinker(int layerIdx)
            : base(layerIdx)
        {
        }
        
        /// <summary>
        /// Rear vertices are collected in two states. Before the left bound is found, each is
        /// tested against the run's left boundary. Afterwards each is added until one is connected
        /// to the right boundary, or, for a run without a right boundary, until the first rear
        /// vertex with a non-negative offset.
        /// </summary>
        protected override void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front)
        {
            IList<SubVertexCollection> subs = SearchUnconnectedVertexes(front.CrLayer);
            foreach (SubVertexCollection sub in subs)
            {
                IList<CrVertex> neighbors = new List<CrVertex>();
                bool leftBoundaryIsFound = false;
                foreach (CrVertex rearVertex in rear.CrLayer.CrVertexCollection)
                {
                    if (leftBoundaryIsFound == true)
                    {
                        // The && binds before the ||, so either an open right side meeting a
                        // non-negative offset or a rear vertex connected to the right boundary
                        // ends the collection; that vertex itself is not added.
                        if (sub.RightBoundary == null && rearVertex.Offset >= 0 ||
                            AreConnected(rearVertex, sub.RightBoundary, front.CrLayer))
                            break;
                        neighbors.Add(rearVertex);
                    }
                    else
                    {
                        // An open left side starts at the first rear vertex on the run's side of
                        // the centre line.
                        if (sub.LeftBoundary == null && Math.Sign(rearVertex.Offset) == Math.Sign(sub.SubCollection[0].Offset))
                        {
                            leftBoundaryIsFound = true;
                            if (!AreConnected(rearVertex, sub.RightBoundary, front.CrLayer))
                                neighbors.Add(rearVertex);
                        }
                        else if (AreConnected(rearVertex, sub.LeftBoundary, front.CrLayer))
                            leftBoundaryIsFound = true;
                    }
                }
                // Equal counts pair the k-th rear vertex with the k-th front vertex of the run. A
                // run with no collected rear vertices matches none of the rules below and stays
                // unconnected.
                if (sub.SubCollection.Count == neighbors.Count)
                {
                    for (int i = 0; i < sub.SubCollection.Count; i++)
                    {
                        Connect(neighbors[i], sub.SubCollection[i]);
                    }
                }
                else
                {
                    // One to Several rule
                    if (sub.SubCollection.Count == 1 && neighbors.Count > 1)
                    {
                        foreach (CrVertex vertex in sub.SubCollection)
                            OneToSeveral(neighbors, vertex);
                        continue;
                    }
                    // Several to One rule
                    if (sub.SubCollection.Count > 1 && neighbors.Count == 1)
                    {
                        foreach (CrVertex vertex in neighbors)
                        {
                            SeveralToOne(vertex, sub.SubCollection);
                        }
                        continue;
                    }
                    // Several to Several rule
                    if (sub.SubCollection.Count > 0 && neighbors.Count > 0)
                    {
                        SeveralToSeveral(neighbors, sub.SubCollection);
                        continue;
                    }
                }
            }
        }


        /// <summary>
        /// Only the first entry from FindNearests, the closest front vertex with the same sign, is
        /// connected. Any equally near vertices, and vertices on the other side, are left
        /// unconnected here.
        /// </summary>
        private void SeveralToOne(CrVertex rearVertex, IList<CrVertex> frontVertexes)
        {
            // Connect using the closest vertex
            IList<CrVertex> nearests = FindNearests(rearVertex, frontVertexes);
            for (int i = 0; i < nearests.Count; i++)
            {
                CrVertex vertex = nearests[i];
                if (i != 0)
                {
                    break;
                }
                else
                {
                    Connect(rearVertex, vertex);
                }
            }
        }

        /// <summary>
        /// Called with one front vertex. The nearest same-sign rear vertex is connected to it, and
        /// rear vertices equally near within tolerance are passed to Continue. Each handled rear
        /// vertex is removed from the list, which is the local neighbour list built in Link.
        /// </summary>
        private void OneToSeveral(IList<CrVertex> rearVertexes, CrVertex frontVertex)
        {
            IList<CrVertex> nearests = FindNearests(frontVertex, rearVertexes);
            for (int i = 0; i < nearests.Count; i++)
            {
                CrVertex vertex = nearests[i];
                if (i == 0)
                {
                    Connect(vertex, frontVertex);
                }
                else
                {
                    Continue(vertex);
                }
                rearVertexes.Remove(vertex);
            }
        }

        /// <summary>
        /// Pairs min(count) vertices by index. When the first rear vertex has a positive offset the
        /// lists are aligned at their starts; otherwise they are aligned at their ends, skipping
        /// the surplus d at the start of the longer list. Example: 5 rear and 3 front on the
        /// negative side give d = 2 and pair rear[2..4] with front[0..2].
        /// </summary>
        private void SeveralToSeveral(IList<CrVertex> rearVertexes, IList<CrVertex> frontVertexes)
        {
            int count = Math.Min(rearVertexes.Count, frontVertexes.Count);
            // One to One rule

            if (rearVertexes[0].Offset > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Connect(rearVertexes[i], frontVertexes[i]);
                }
            }
            else
            {
                int d = Math.Abs(rearVertexes.Count - frontVertexes.Count);
                if (rearVertexes.Count > frontVertexes.Count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        Connect(rearVertexes[i + d], frontVertexes[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        Connect(rearVertexes[i], frontVertexes[i + d]);
                    }
                }
            }

        }

        /// <summary>
        /// Example: front offsets -3 (connected), -2, -1, 1, 2 (connected) give two runs. The first
        /// has left bound -3, holds [-2, -1] and has no right bound, because the sign changes
        /// before the next connected vertex. The second holds [1], has no left bound and has right
        /// bound 2. A connected vertex closes the current run and opens the next one as its left
        /// bound.
        /// </summary>
        public static IList<SubVertexCollection> SearchUnconnectedVertexes(CrLayer layer)
        {
            IList<SubVertexCollection> collection = new List<SubVertexCollection>();
            if (layer.CrVertexCollection.Count <= 0)
                return collection;
            SubVertexCollection subCollection = new SubVertexCollection();
            // The sentinel offset has sign -1, so a first unconnected vertex with a negative
            // offset joins the initial run, while any other sign starts a new one.
            CrVertex last = new CrVertex(string.Empty,double.NegativeInfinity);
            foreach (CrVertex vertex in layer.CrVertexCollection)
            {
                if (IsConnected(vertex, layer))
                {
                    if (subCollection.SubCollection.Count == 0)
                        subCollection.LeftBoundary = vertex;
                    else
                    {
                        // A right bound is set only when it lies on the same side as the previous
                        // vertex; across the centre line the run is closed without one.
                        if( Math.Sign(last.Offset) == Math.Sign(vertex.Offset) )
                            subCollection.RightBoundary = vertex;
                        collection.Add(subCollection);
                        subCollection = new SubVertexCollection();
                        subCollection.LeftBoundary = vertex;
                    }
                }
                else
                {
                    // Math.Sign gives 0 for a zero offset, so a vertex on the centre line never
                    // shares a run with vertices on either side.
                    if (Math.Sign(last.Offset) == Math.Sign(vertex.Offset))
                        subCollection.SubCollection.Add(vertex);
                    else
                    {
                        if (subCollection.SubCollection.Count > 0)
                            collection.Add(subCollection);
                        subCollection = new SubVertexCollection();
                        subCollection.SubCollection.Add(vertex);
                    }
                }
                last = vertex;
            }
            if (subCollection.SubCollection.Count > 0)
                collection.Add(subCollection);

            return collection;
        }

        /// <summary>
        /// Find the nearest vertex with the same sign
        /// </summary>
        /// <param name="toVertex"></param>
        /// <param name="vertexCollection"></param>
        /// <returns>A collection of vertexes at the same distance, on the same direction and with the same sign</returns>
        private IList<CrVertex> FindNearests(CrVertex toVertex, IEnumerable<CrVertex> vertexCollection)
        {
            // Returns the closest same-sign vertex first, followed by the others within 0.0001 of
            // its distance; an empty list if no vertex has the same sign.
            double min = Double.MaxValue;
            double d;
            CrVertex closest = null;
            List<CrVertex> nearests = new List<CrVertex>();
            foreach (CrVertex vertex in vertexCollection)
            {
                if (Math.Sign(toVertex.Offset) == Math.Sign(vertex.Offset))
                {
                    d = Math.Abs(vertex.Offset - toVertex.Offset);
                    // Example: toward offset 2 over 1, 3, 2.5, -1. Offset 1 sets min to 1; 3 ties
                    // and is added; 2.5 is closer and clears the list; -1 has the other sign.
                    // Result: [2.5].
                    if (d < min)
                    {
                        // Vertices as far as the former closest one are no longer nearest.
                        nearests.Clear();
                        min = d;
                        closest = vertex;
                    }
                    else if (Math.Abs(d-min) < 0.0001)
                    {
                        nearests.Add(vertex);
                        // A tie within tolerance also moves min to the tied distance, so later
                        // comparisons use that value.
                        min = d;
                    }
                }
            }
            if( closest != null )
                nearests.Insert(0, closest);
            return nearests;
        }
    }
}
