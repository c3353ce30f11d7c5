/*
 * Connects vertices of adjacent cross-section layers whose offsets agree within a tolerance. Link
 * asks FindClosestVertexes for groups of near-equal offsets in the rear and front layers. It then
 * joins the vertices position by position inside each group through the inherited Connect. Groups
 * whose sizes differ between the two layers are left unconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Коннектор смещений для LandXml
    /// </summary>
    public sealed class OffsetVertexLinker : VertexLinker
    {
        /// <summary>
        /// Значение кординаты, при котором устанавливается соответствие
        /// </summary>
        public double Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }
        /// <summary>
        /// Default matching window: two offsets count as equal when they differ by at most this
        /// amount.
        /// </summary>
        private double _Tolerance = 0.0001;

        /// <summary>
        /// Конструктор по индексу слоя
        /// </summary>
        public OffsetVertexLinker(int layerIdx) : base(layerIdx) {}

        /// <summary>
        /// Конструктор по индексу слоя и коэффициенту точностис
        /// </summary>
        /// <param name="tolerance">Значение координаты</param>
        public OffsetVertexLinker(int layerIdx, double tolerance) : this(layerIdx) 
        {
            _Tolerance = tolerance;
        }

        
        /// <summary>
        /// Линкует вершины на соседних профилях
        /// </summary>
        /// <param name="rear">Задний профиль</param>
        /// <param name="front">Передний профиль</param>
        protected override void Link(XmlCrossSects.Layer rear, XmlCrossSects.Layer front)
        {
            // Within a group the first rear vertex joins the first front vertex, the second joins
            // the second, and so on. A group of two front vertices against three rear ones is
            // skipped whole.
            foreach (VertexIndexesPair p in FindClosestVertexes(rear.CrLayer, front.CrLayer))
                if (p.Front.Count == p.Rear.Count)
                    for (int i = 0; i < p.Front.Count; ++i)
                    {
                        CrVertex rearVertex = rear.CrLayer.CrVertexCollection[p.Rear[i]];
                        CrVertex frontVertex = front.CrLayer.CrVertexCollection[p.Front[i]];
                        Connect(rearVertex, frontVertex);

                    }
            
        }

        /// <summary>
        /// Walks the front vertices in order and scans the rear vertices from lastId. The scan
        /// stops once a rear offset passes the front offset by more than the tolerance, so the
        /// pairing depends on offsets ascending in both layers. Example with tolerance 0.0001,
        /// front offsets 0, 5, 5, 10 and rear offsets 0, 5, 5, 12: the groups are {0}/{0} and
        /// {1,2}/{1,2}, and front vertex 3 is left unmatched because rear offset 12 passes 10.
        /// </summary>
        private IEnumerable<VertexIndexesPair> FindClosestVertexes(CrLayer rear, CrLayer front)
        {
            List<VertexIndexesPair> ret = new List<VertexIndexesPair>();
            VertexIndexesPair p;
            int lastId = 0;
            for (int i = 0; i < front.CrVertexCollection.Count; ++i)
            {
                CrVertex frontVertex = front.CrVertexCollection[i];
                for (int j = lastId; j < rear.CrVertexCollection.Count; ++j)
                {
                    CrVertex rearVertex = rear.CrVertexCollection[j];
                    if (rearVertex.Offset - _Tolerance > frontVertex.Offset)
                    {
                        lastId = j;
                        break;
                    }
                    if (Math.Abs(frontVertex.Offset - rearVertex.Offset) <= _Tolerance)
                    {
                        p = new VertexIndexesPair();
                        do
                        {
                            // The run grows while the next vertex lies strictly within the
                            // tolerance of the first matched vertex, not of its neighbour.
                            p.Front.Add(i);
                            ++i;
                        } while (i < front.CrVertexCollection.Count &&
                                 Math.Abs(frontVertex.Offset - front.CrVertexCollection[i].Offset) < _Tolerance);
                        // Steps back to the last grouped front index, so the for loop's increment
                        // lands on the first ungrouped one.
                        --i;
                        do
                        {
                            p.Rear.Add(j);
                            ++j;
                        } while (j < rear.CrVertexCollection.Count &&
                                 Math.Abs(rearVertex.Offset - rear.CrVertexCollection[j].Offset) < _Tolerance);
                        ret.Add(p);
                        --j;
                        // The next front vertex resumes its scan at the last rear vertex of this
                        // group.
                        lastId = j;
                        break;
                    }
                }
            }
            return ret;
        }


    
    }

    
}
