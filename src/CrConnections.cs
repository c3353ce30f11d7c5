namespace ZENLARIX.LandXml
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// A collection of vertex connections.
    /// </summary>
    /// <remarks>
    /// Basically, there are three vertex connection collections 
    /// owned by this class, including Interpolate, Link, and
    /// Continue. Interpolation and Linked collections are 
    /// collections of vertex connection that both sides are 
    /// cross vertex, and Continue connection is a collection 
    /// of vertex connections that the front is null. 
    /// 
    /// Currileer, the function implemented in this class including 
    /// ManuL connect/disconnect this points, and searching connection.
    /// A collection of points is stored in their host layer (Xs or Cr) 
    /// but not their host chainage.
    /// 
    /// Note: Version 0.5
    /// </remarks>
    public class CrConnections : ICloneable
    {
        #region Properties

        /// <summary>
        /// All three lists start as null and are created lazily by Connect and Continue. Clear sets
        /// them back to null, so code reading them must check for null.
        /// </summary>
        List<CrVertexConnection> m_InterpolateCollection;
        List<CrVertexConnection> m_LinkCollection;
        List<CrVertexConnection> m_ContinueCollection;

        /// <summary>
        /// Gets the interpolate collection.
        /// </summary>
        /// <value>The interpolate collection.</value>
        public List<CrVertexConnection> InterpolateCollection
        {
            get { return m_InterpolateCollection; }
            set { m_InterpolateCollection = value; }
        }

        /// <summary>
        /// Gets the linked collection.
        /// </summary>
        /// <value>The linked collection.</value>
        public List<CrVertexConnection> LinkCollection
        {
            get { return m_LinkCollection; }
            set { m_LinkCollection = value; }
        }

        /// <summary>
        /// Gets the continue collection.
        /// </summary>
        /// <value>The continue collection.</value>
        public List<CrVertexConnection> ContinueCollection
        {
            get { return m_ContinueCollection; }
            set { m_ContinueCollection = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the CrConnections class.
        /// </summary>
        public CrConnections()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CrConnections from another.
        /// </summary>
        /// <param name="other"></param>
        public CrConnections(CrConnections other)
        {
            if (other.InterpolateCollection != null)
            {
                m_InterpolateCollection = new List<CrVertexConnection>(other.InterpolateCollection.Count);
                foreach (CrVertexConnection vertexConnection in other.InterpolateCollection)
                {
                    m_InterpolateCollection.Add(
                        (CrVertexConnection)vertexConnection.Clone());
                }
            }

            if (other.ContinueCollection != null)
            {
                m_ContinueCollection = new List<CrVertexConnection>(other.ContinueCollection.Count);
                foreach (CrVertexConnection vertexConnection in other.ContinueCollection)
                {
                    m_ContinueCollection.Add(
                        (CrVertexConnection)vertexConnection.Clone());
                }
            }

            if (other.LinkCollection != null)
            {
                m_LinkCollection = new List<CrVertexConnection>(other.LinkCollection.Count);
                foreach (CrVertexConnection vertexConnection in other.LinkCollection)
                {
                    m_LinkCollection.Add(
                        (CrVertexConnection)vertexConnection.Clone());
                }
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
            return new CrConnections(this);
        }

        #endregion

        /// <summary>
        /// Removes all the connections.
        /// </summary>
        public void Clear()
        {
            if (m_InterpolateCollection != null)
            {
                m_InterpolateCollection.Clear();
                // The lists are nulled as well as emptied, so that HasConnections reports false
                // after Clear.
                m_InterpolateCollection = null;
            }

            if (m_LinkCollection != null)
            {
                m_LinkCollection.Clear();
                m_LinkCollection = null;
            }

            if (m_ContinueCollection != null)
            {
                m_ContinueCollection.Clear();
                m_ContinueCollection = null;
            }

        }

        /// <summary>
        /// Disconnect the points which is formerly connected.
        /// </summary>
        /// <param name="vertexFront">The vertex front.</param>
        /// <param name="vertexBack">The vertex back.</param>
        public void Disconnect(CrVertex vertexFront, CrVertex vertexBack)
        {
            int nConnectionIndex;

            // Matching is by vertex name, and only the first match is removed. Links are searched
            // before interpolations, so when a pair sits in both lists only its link entry goes.
            // Continue connections are not touched here.
            if (m_LinkCollection != null)
            {
                nConnectionIndex = SearchConnection(vertexFront, vertexBack, m_LinkCollection);
                if (nConnectionIndex >= 0)
                {
                    m_LinkCollection.RemoveAt(nConnectionIndex);
                    return;
                }
            }

            if (m_InterpolateCollection != null)
            {
                nConnectionIndex = SearchConnection(vertexFront, vertexBack, m_InterpolateCollection);
                if (nConnectionIndex >= 0)
                {
                    m_InterpolateCollection.RemoveAt(nConnectionIndex);
                    return;
                }
            }

        }

        /// <summary>
        /// Automatically connects the specified points, by detecting
        /// another connection exists includes their endpoint, then use 
        /// interpolation or Link (LK).
        /// </summary>
        /// <param name="vertexFront">The vertex front.</param>
        /// <param name="vertexBack">The vertex back.</param>
        public void Connect(CrVertex vertexFront, CrVertex vertexBack)
        {

            int nConnectionIndex;
            bool bShouldLink = false;

            // Detecte whether another connection exists

            if (m_InterpolateCollection != null)
            {
                for (nConnectionIndex = 0; nConnectionIndex < m_InterpolateCollection.Count; nConnectionIndex++)
                {
                    CrVertexConnection vertexConnection = m_InterpolateCollection[nConnectionIndex];
                    // A new pair becomes a Link when an existing interpolation already uses the
                    // same front vertex or the same back vertex, compared by reference. Otherwise
                    // it becomes an interpolation. Duplicate pairs are not rejected.
                    if (vertexConnection.CrVertexFront == vertexFront ||
                        vertexConnection.CrVertexBack == vertexBack)
                    {
                        bShouldLink = true;
                        break;
                    }
                }
            }
            else
            {
                // The first Connect creates the interpolate list. Since no earlier interpolation
                // can exist then, the pair is always added as an interpolation.
                m_InterpolateCollection = new List<CrVertexConnection>();
            }

            if (bShouldLink)
            {
                if (m_LinkCollection == null)
                {
                    m_LinkCollection = new List<CrVertexConnection>(2);
                }
                // Add link
                m_LinkCollection.Add(new CrVertexConnection(vertexFront, vertexBack));
            }
            else
            {
                m_InterpolateCollection.Add(new CrVertexConnection(vertexFront, vertexBack));
            }
        }

        /// <summary>
        /// Adds a Continue connection to a cross vertex.
        /// </summary>
        /// <param name="vertex">The Continue connection belong to.</param>
        public void Continue(CrVertex vertex)
        {
            if (m_ContinueCollection == null)
            {
                m_ContinueCollection = new List<CrVertexConnection>(2);
            }

            // A Continue connection stores null as Front and the vertex as Back, which is the
            // shape SearchConnection and CollectionToString both expect.
            m_ContinueCollection.Add(new CrVertexConnection(null, vertex));

        }

        /// <summary>
        /// Breaks the specified vertex.
        /// </summary>
        /// <param name="vertex">The vertex.</param>
        public void Break(CrVertex vertex)
        {
            if (m_ContinueCollection != null)
            {
                // Only the back name is compared for Continue entries, so passing the vertex as
                // both arguments finds the first entry with that vertex name.
                int nConnectionIndex = SearchConnection(vertex, vertex, m_ContinueCollection);
                if (nConnectionIndex >= 0)
                {
                    m_ContinueCollection.RemoveAt(nConnectionIndex);
                }
            }
        }

        /// <summary>
        /// Interpolates the string representation of this class.
        /// </summary>
        /// <returns>The string representation.</returns>
        public string InterpolateToString()
        {
            return CollectionToString(m_InterpolateCollection, false);

        }

        /// <summary>
        /// Links the string representation.
        /// </summary>
        /// <returns>The string representation.</returns>
        public string LinkToString()
        {
            return CollectionToString(m_LinkCollection, false);
        }

        /// <summary>
        /// Continues the string representation.
        /// </summary>
        /// <returns>The string representation</returns>
        public string ContinueToString()
        {
            return CollectionToString(m_ContinueCollection, true);
        }

        /// <summary>
        /// Gets a value indicating whether has connections.
        /// </summary>
        /// <value>
        /// <c>true</c> if has connections; otherwise, <c>false</c>.
        /// </value>
        public bool HasConnections()
        {
            // This reports true whenever any list exists, even an empty one, for example after
            // Disconnect removes the last entry.
            if (InterpolateCollection != null || LinkCollection != null || ContinueCollection != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Get connections that given specified a cross vertex.
        /// </summary>
        /// <param name="vertex">The vertex basis for generate searching.</param>
        /// <returns>A collection of connections.</returns>
        public IList<CrVertexConnection> GetConnections(CrVertex vertex)
        {
            // This passes its own collections to the static rear search.
            return GetConnectionsRear(vertex,this);
        }

        /// <summary>
        /// Gets the rear connections.
        /// </summary>
        /// <param name="vertex">The vertex.</param>
        /// <param name="connections">The connections.</param>
        /// <returns>A collection of connections.</returns>
        public static IList<CrVertexConnection> GetConnectionsRear(CrVertex vertex,
            CrConnections connections)
        {
            List<CrVertexConnection> tempConnections = new List<CrVertexConnection>();
            // A null vertex gives an empty list, not null.
            if (vertex == null)
                return tempConnections;

            if (connections.InterpolateCollection != null)
            {
                foreach (CrVertexConnection connec in connections.InterpolateCollection)
                {
                    // For Interpolate and Link entries the match is on Front. For Continue entries
                    // it is on Back, because their Front is always null. The comparison is by
                    // reference.
                    if (connec.CrVertexFront == vertex)
                        tempConnections.Add(connec);
                }
            }

            if (connections.LinkCollection != null)
            {
                foreach (CrVertexConnection connec in connections.LinkCollection)
                {
                    if (connec.CrVertexFront == vertex)
                        tempConnections.Add(connec);
                }
            }

            if (connections.ContinueCollection != null)
            {
                foreach (CrVertexConnection connec in connections.ContinueCollection)
                {
                    if (connec.CrVertexBack == vertex)
                        tempConnections.Add(connec);
                }
            }

            return tempConnections;
        }

        /// <summary>
        /// Gets the front connections.
        /// </summary>
        /// <param name="vertex">The vertex.</param>
        /// <param name="connections">The connections.</param>
        /// <returns>A collection of connections.</returns>
        public static IList<CrVertexConnection> GetConnectionsFront(CrVertex vertex,
            CrConnections connections)
        {
            List<CrVertexConnection> tempConnections = new List<CrVertexConnection>();
            if (vertex == null)
                return tempConnections;

            if (connections.InterpolateCollection != null)
            {
                foreach (CrVertexConnection connec in connections.InterpolateCollection)
                {
                    // This is the mirror of the rear search, matching Back for every list type, so
                    // Continue entries appear in both the front and rear results.
                    if (connec.CrVertexBack == vertex)
                        tempConnections.Add(connec);
                }
            }

            if (connections.LinkCollection != null)
            {
                foreach (CrVertexConnection connec in connections.LinkCollection)
                {
                    if (connec.CrVertexBack == vertex)
                        tempConnections.Add(connec);
                }
            }

            if (connections.ContinueCollection != null)
            {
                foreach (CrVertexConnection connec in connections.ContinueCollection)
                {
                    if (connec.CrVertexBack == vertex)
                        tempConnections.Add(connec);
                }
            }

            return tempConnections;
        }


        /// <summary>
        /// Search the specified connection in a connection collection,
        /// return an index of connection if success. If cannot find, 
        /// return -1.
        /// </summary>
        /// <param name="vertexFront">The vertex front.</param>
        /// <param name="vertexBack">The vertex back.</param>
        /// <param name="connecCollection">The connec collection.</param>
        public static int SearchConnection(CrVertex vertexFront, CrVertex vertexBack,
            List<CrVertexConnection> connecCollection)
        {
            if (connecCollection == null)
            {
                return -1;
            }

            for (int connIndex = 0; connIndex < connecCollection.Count; connIndex++)
            {
                CrVertexConnection connection = connecCollection[connIndex];
                // When Front is null the entry is a Continue connection, and only the back name
                // has to match. vertexFront is ignored in that case.
                if (connection.CrVertexFront == null) // Continue
                {
                    // Names are compared rather than references, so cloned vertices still match.
                    // Duplicate names make the first entry win, and a null vertexBack throws.
                    if (connection.CrVertexBack.Name == vertexBack.Name)
                        return connIndex;
                }
                else
                {
                    // A null vertexFront throws here once a non-Continue entry is reached.
                    if (connection.CrVertexFront.Name == vertexFront.Name
                    && connection.CrVertexBack.Name == vertexBack.Name)
                        return connIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// Continue lists pass true, Front first, and the null Front is skipped. The others write
        /// Back then Front. For example, a back B and front F give "B,F".
        /// </summary>
        static string CollectionToString(List<CrVertexConnection> collection, bool frontFirst)
        {
            if (collection != null)
            {
                StringBuilder sb = new StringBuilder();

                CrVertex connFirst;
                CrVertex connSecond;
                foreach (CrVertexConnection conn in collection)
                {
                    if (frontFirst)
                    {
                        connFirst = conn.CrVertexFront;
                        connSecond = conn.CrVertexBack;
                    }
                    else
                    {
                        connFirst = conn.CrVertexBack;
                        connSecond = conn.CrVertexFront;
                    }

                    // Null ends are skipped, so a Continue entry adds only its vertex name.
                    if (connFirst != null)
                    {
                        sb.Append(connFirst.Name);
                        sb.Append(",");
                    }
                    if (connSecond != null)
                    {
                        sb.Append(connSecond.Name);
                        sb.Append(",");
                    }

                }

                if (sb.Length > 0)
                    sb.Remove(sb.Length - 1, 1);

                return sb.ToString();
            }

            // A null list gives an empty string, so an absent list and an empty one print the
            // same.
            return String.Empty;
        }
    }
}
