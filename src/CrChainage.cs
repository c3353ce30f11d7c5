namespace ZENLARIX.LandXml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// A cross chainage for a roadway. A cross chainage is a set of cross layers 
    /// at a specific station along an alignment.
    /// </summary>
    /// <remarks>
    /// <para>CrChainage is the key class for this roadway simulation library 
    /// (Section[3/23/2007] = cross chainage + station, that is different from 
    /// "Section" defined in XMLSection). This class is operated by other 
    /// classes, such as CrVertex and CrLayer.</para>
    /// <para>A cross chainage contains a list of cross layers (CrLayer), each cross layer 
    /// contains a collection of cross vertexes (CrVertex), and their connection specified 
    /// by their connection collection (CrConnections). The CrChainage can be considered as 
    /// the key class for this roadway cross-section design. All the services about 
    /// the geological structure of the roadway is defined in this class, and the basic 
    /// services to the materials used is also defined in CrChainage.</para>
    /// <para>Note: Version 0.5</para>
    /// </remarks>
    public class CrChainage : ICloneable
    {
        /// <summary>
        /// Station value along the alignment; it is copied as is by the copy constructor and no
        /// range is enforced here.
        /// </summary>
        double m_Chainage;

        List<CrLayer> m_CrLayerCollection;
        #region Properties

        /// <summary>
        /// Gets or sets chainage.
        /// </summary>
        /// <value>The chainage.</value>
        public double Chainage
        {
            get { return m_Chainage; }
            set { m_Chainage = value; }
        }

        /// <summary>
        /// Gets or sets CrLayerCollection.
        /// </summary>
        /// <value>The CrLayerCollection.</value>
        public List<CrLayer> CrLayerCollection
        {
            get { return m_CrLayerCollection; }
            set { m_CrLayerCollection = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of CrChainage.
        /// </summary>
        public CrChainage()
        {
            // An initial capacity of 6 is only a sizing hint; the list still grows past six
            // layers.
            m_CrLayerCollection = new List<CrLayer>(6);
        }

        /// <summary>
        /// Initializes a new instance of the CrChainage from another.
        /// </summary>
        /// <param name="other"></param>
        public CrChainage(CrChainage other)
            : this()
        {
            m_Chainage = other.Chainage;

            // The setter can assign null to the layer list, so the copy checks for it and leaves
            // the new chainage with an empty list in that case.
            if (other.CrLayerCollection != null)
            {
                foreach (CrLayer oLayer in other.CrLayerCollection)
                {
                    // Each layer is cloned, so changing the copy's layers or vertices leaves the
                    // source chainage untouched.
                    m_CrLayerCollection.Add((CrLayer)oLayer.Clone());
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
            return new CrChainage(this);
        }

        #endregion

        /// <summary>
        /// Returns a layer specified by a string. If not find, return null.
        /// </summary>
        /// <param name="layerName">The name of specified layer.</param>
        /// <returns>Null or a layer specified by layerName</returns>
        public CrLayer GetLayer(string layerName)
        {
            // This is a linear, case-sensitive scan that returns the first match, so with
            // duplicate layer names the later ones are never returned.
            foreach (CrLayer oLayer in m_CrLayerCollection)
            {
                if (oLayer.Name == layerName) return oLayer;
            }

            // A miss is logged as a warning and returns null, so callers must null-check the
            // result.
            Trace.TraceWarning(" Layer {0} not found.", layerName);
            return null;
        }

    }
}
