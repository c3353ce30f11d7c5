namespace ZENLARIX.LandXml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using ZENLARIX.Geometry;

    /// <summary>
    /// A cross layer, containing a collection of cross vertexes and 
    /// connections of it.
    /// </summary>
    /// <remarks>
    /// <para>A cross layer contains a list of cross vertexes and their 
    /// connections. Cross layer does not only describe the data structure, but also 
    /// provide data services for efficient use of this structre.</para>
    /// <para>This class is basically an operator of a list of CrVertex. The 
    /// list of cross vertexes (List(XsVertex)) in a layer is permanently kept 
    /// sorted, and the sorting is relative to 1. Their connection (CrConnections) in 
    /// a layer, helping building the geological structure of a roadway model.</para>
    /// <para>Note: Version 0.5</para>
    /// </remarks>
    public class CrLayer : ICloneable
    {
        #region Properties

        string m_Name;
        List<CrVertex> m_CrVertexCollection;

        CrConnections m_CrConnections;

        /// <summary>
        /// Gets the name of this layer.
        /// </summary>
        /// <value>The name of this layer.</value>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets the cross vertex collection.
        /// </summary>
        /// <value>The cross vertex collection.</value>
        public List<CrVertex> CrVertexCollection
        {
            get { return m_CrVertexCollection; }
            set { m_CrVertexCollection = value; }
        }

        /// <summary>
        /// Gets the connections.
        /// </summary>
        /// <value>The connections.</value>
        public CrConnections CrConnections
        {
            get { return m_CrConnections; }
            set { m_CrConnections = value; }
        }

        /// <summary>
        /// Gets a value indicating whether has cross connections.
        /// </summary>
        /// <value>
        /// <c>true</c> if has connections; otherwise, <c>false</c>.
        /// </value>
        public bool HasConnections
        {
            // This throws if CrConnections has been set to null through its setter. A connections
            // object whose lists are all null reports false.
            get { return m_CrConnections.HasConnections(); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the CrLayer with default capacity (16).
        /// </summary>
        public CrLayer()
        {
            m_CrVertexCollection = new List<CrVertex>(16);
            m_CrConnections = new CrConnections();
        }

        /// <summary>
        /// Initializes a new instance of the CrLayer class.
        /// </summary>
        /// <param name="name">Name of this layer. Cannot be null.</param>
        public CrLayer(string name)
            :this()
        {
            m_Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the CrLayer from another. 
        /// </summary>
        /// <param name="other">Layer basis of clone operation.</param>
        public CrLayer(CrLayer other)
            :this()
        {
            // A null name is copied as null, as CrVertex does.
            if (other.Name != null)
                m_Name = (string)other.Name.Clone();

            if (other.CrVertexCollection != null)
            {
                foreach (CrVertex oVertex in other.CrVertexCollection)
                {
                    m_CrVertexCollection.Add((CrVertex)oVertex.Clone());
                }
            }

            if (other.CrConnections != null)
            {
                // Connections are cloned together with their own vertex copies. They do not point
                // at the vertices just cloned into this layer, so identity comparisons between the
                // two fail on a copy.
                m_CrConnections = (CrConnections)other.CrConnections.Clone();
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            return new CrLayer(this);
        }

        #endregion

        /// <summary>
        /// Returns a vertex specified by a string. If not find, return null.
        /// </summary>
        /// <param name="name">The name of specified layer.</param>
        /// <returns>Null or a vertex specified by name.</returns>
        public CrVertex GetCrVertex(string name)
        {
            foreach (CrVertex oVertex in m_CrVertexCollection)
            {
                if (String.Equals(oVertex.Name, name)) return oVertex;
            }

            Trace.TraceWarning(" CrVertex {0} not found", name);
            return null;
        }

        /// <summary>
        /// Vertex names to string.
        /// </summary>
        /// <returns></returns>
        public string VertexNamesToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (CrVertex oVertex in m_CrVertexCollection)
            {
                sb.Append(oVertex.Name);
                sb.Append(",");
            }

            // This drops the trailing comma. An empty layer yields an empty string.
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();

        }

        /// <summary>
        /// Vertexs the datas to string.
        /// </summary>
        /// <returns></returns>
        public string VertexDatasToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (CrVertex oVertex in m_CrVertexCollection)
            {
                // Each vertex writes an "offset height" pair, all separated by single spaces. For
                // example, two vertices give "o1 h1 o2 h2".
                sb.Append(XmlElement.ToString(oVertex.Offset));
                sb.Append(" ");
                sb.Append(XmlElement.ToString(oVertex.Height));
                sb.Append(" ");
            }

            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Itrerates the vertex.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CrVertex> VertexIterator()
        {
            foreach (CrVertex oVertex in m_CrVertexCollection)
                yield return oVertex;
        }

        /// <summary>
        /// Vertexes the left iterator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CrVertex> VertexLeftIterator()
        {
            return VertexLeftIterator(m_CrVertexCollection);
        }

        /// <summary>
        /// Vertexes the right iterator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CrVertex> VertexRightIterator()
        {
            int nCenterIndex = VertexCenter();
            // Nothing is yielded when the layer is empty or when every offset is negative. In that
            // case VertexCenter returns the last index, which has a negative offset.
            if (nCenterIndex >= 0 && !(m_CrVertexCollection[nCenterIndex].Offset < 0))
            {
                // Zero-offset centre vertices are skipped, so the right side starts at the first
                // strictly positive offset.
                while (nCenterIndex < m_CrVertexCollection.Count
                    && MyMath.Equal(m_CrVertexCollection[nCenterIndex].Offset, 0.0))
                {
                    nCenterIndex++;
                }

                for (; nCenterIndex < m_CrVertexCollection.Count; nCenterIndex++)
                    yield return m_CrVertexCollection[nCenterIndex];
            }
        }

        /// <summary>
        /// Vertexes the center iterator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CrVertex> VertexCenterIterator()
        {
            int nCenterIndex = VertexCenter();
            // The centre run is returned only when the first non-negative vertex lies at offset
            // zero within MyMath tolerance.
            if (nCenterIndex >= 0 && MyMath.Equal(m_CrVertexCollection[nCenterIndex].Offset, 0.0))
            {
                for (; nCenterIndex < m_CrVertexCollection.Count; nCenterIndex++)
                {
                    // This scans to the end and yields every zero offset. With a sorted list these
                    // are the contiguous centre vertices.
                    if (MyMath.Equal(m_CrVertexCollection[nCenterIndex].Offset, 0.0))
                        yield return m_CrVertexCollection[nCenterIndex];
                }
            }
        }

        /// <summary>
        /// Vertexes the center.
        /// </summary>
        /// <returns></returns>
        public int VertexCenter()
        {
            return VertexCenter(m_CrVertexCollection);
        }

        /// <summary>
        /// Vertexes the center.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        public static int VertexCenter(IList<CrVertex> collection)
        {
            // An empty collection returns -1, and callers test for this before indexing.
            if (collection.Count <= 0)
                return -1;

            int nCenterIndex = 0;
            for (; nCenterIndex < collection.Count; nCenterIndex++)
            {
                // This relies on the collection being sorted by ascending offset. It returns the
                // first vertex at or right of zero. For offsets -3, -1, 0, 2 it returns 2.
                if ((MyMath.Equal(collection[nCenterIndex].Offset, 0) || collection[nCenterIndex].Offset > 0))
                    return nCenterIndex;
            }

            // When all offsets are negative the loop ends at Count, so the last index is returned
            // instead of an index past the end.
            if (nCenterIndex == collection.Count)
                return nCenterIndex - 1;
            else
                return nCenterIndex;
        }

        /// <summary>
        /// Vertexes the left iterator.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        public static IEnumerable<CrVertex> VertexLeftIterator(IList<CrVertex> collection)
        {
            int nCenter = VertexCenter(collection);
            if (nCenter >= 0)
            {
                // This steps back past the centre and right vertices to the last negative offset.
                // For offsets -3, -1, 0, 2 the index goes from 2 to 1.
                while (nCenter >= 0
                    && (0 < collection[nCenter].Offset || MyMath.Equal(collection[nCenter].Offset, 0.0)))
                {
                    nCenter--;
                }

                // Left vertices are yielded from the centre outward, in descending index order, so
                // -1 comes before -3.
                for (; nCenter >= 0; nCenter--)
                    yield return collection[nCenter];
            }
        }

    }
}
