using System;
using System.Collections.Generic;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Tools for the cross-sections.
    /// </summary>
    public class XmlCrossSectsHelper
    {
        public XmlCrossSectsHelper(XmlCrossSects xmlCrossSection)
        {
            // The helper cannot work without a cross-section set, so a null one is refused at
            // once.
            if (xmlCrossSection == null) { throw new ArgumentNullException(); }
            _CrSec = xmlCrossSection;
        }

        #region Connections

        /// <summary>
        /// Deletes all connections for all layers.
        /// </summary>
        public void Disconnect()
        {
            foreach (CrChainage chainage in _CrSec.ChainagesIterator())
            {
                foreach (CrLayer layer in chainage.CrLayerCollection)
                {
                    Disconnect(layer);
                }
            }
        }

        /// <summary>
        /// Deletes all connections for all layers within a chainage range.
        /// </summary>
        /// <param name="chainageStart">Chainage start.</param>
        /// <param name="chainageEnd">Chainage end.</param>
        public void Disconnect(double chainageStart, double chainageEnd)
        {
            // Only the chainages that the iterator returns for this start and end are touched;
            // their order and inclusiveness depend on ChainagesIterator.
            foreach (CrChainage chainage in _CrSec.ChainagesIterator(chainageStart, chainageEnd))
            {
                foreach (CrLayer layer in chainage.CrLayerCollection)
                {
                    Disconnect(layer);
                }
            }
        }

        /// <summary>
        /// Deletes all connections for one layer throughout the chainages.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        public void Disconnect(string layerName)
        {
            foreach (XmlCrossSects.Layer layer in _CrSec.ChainagesIterator(layerName))
            {
                // The per-layer overload ignores a null layer, so a chainage without this layer is
                // skipped quietly.
                Disconnect(layer.CrLayer);
            }
        }

        /// <summary>
        /// Deletes all connections for one layer within a chainage range.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        /// <param name="chainageStart">Chainage start.</param>
        /// <param name="chainageEnd">chainage end.</param>
        public void Disconnect(string layerName, double chainageStart, double chainageEnd)
        {
            foreach (XmlCrossSects.Layer layer in _CrSec.ChainagesIterator(layerName, chainageStart, chainageEnd))
            {
                Disconnect(layer.CrLayer);
            }
        }

        /// <summary>
        /// Deletes all connections for a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void Disconnect(CrLayer layer)
        {
            if (layer == null) { return; }
            // Each connection collection is cleared and then set to null, so later code must check
            // for null rather than for an empty list.
            if (layer.CrConnections.InterpolateCollection != null)
            {
                layer.CrConnections.InterpolateCollection.Clear();
                layer.CrConnections.InterpolateCollection = null;
            }
            if (layer.CrConnections.LinkCollection != null)
            {
                layer.CrConnections.LinkCollection.Clear();
                layer.CrConnections.LinkCollection = null;
            }
            if (layer.CrConnections.ContinueCollection != null)
            {
                layer.CrConnections.ContinueCollection.Clear();
                layer.CrConnections.ContinueCollection = null;
            }
        }

        #endregion

        #region Vertex Naming

        /// <summary>
        /// Defines vertex names for all layers.
        /// </summary>
        public void VertexNaming()
        {
            foreach (CrChainage chainage in _CrSec.ChainagesIterator())
            {
                foreach (CrLayer layer in chainage.CrLayerCollection)
                {
                    VertexNaming(layer);
                }
            }
        }

        /// <summary>
        /// Defines vertex names for one layer.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        public void VertexNaming(string layerName)
        {
            foreach (XmlCrossSects.Layer layer in _CrSec.ChainagesIterator(layerName))
            {
                // A chainage without this layer yields a null layer, which is skipped because the
                // per-layer naming does not check for null.
                if(layer.CrLayer != null) { VertexNaming(layer.CrLayer); }
            }
        }

        /// <summary>
        /// Defines the vertex naming for a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void VertexNaming(CrLayer layer)
        {
            // The suffix is the layer's 1-based position among the layer names, e.g. the third
            // layer gives "C1:3", "L1:3", "R1:3". An unknown name gives IndexOf -1, so the suffix
            // becomes 0.
            int layerIndex = _CrSec.LayerNameCollection.IndexOf(layer.Name) + 1; // Start naming using the layer index
            
            // Vertex Center            
            layer.VertexCenter();
            // Each side is counted from 1 on its own, so names are unique only within one side of
            // one layer, e.g. "L2:1" and "R2:1" are both possible.
            int vertexCnt = 1;
            foreach (CrVertex vertex in layer.VertexCenterIterator())
            {
                vertex.Name = string.Format("C{0}:{1}", vertexCnt, layerIndex);
                vertexCnt++;
            }

            // Vertex Left
            vertexCnt = 1;
            foreach (CrVertex vertex in layer.VertexLeftIterator())
            {
                vertex.Name = string.Format("L{0}:{1}", vertexCnt, layerIndex);
                vertexCnt++;
            }

            // Vertex Right
            vertexCnt = 1;
            foreach (CrVertex vertex in layer.VertexRightIterator())
            {
                vertex.Name = string.Format("R{0}:{1}", vertexCnt, layerIndex);
                vertexCnt++;
            }
        }

        #endregion

        #region Vertex DeleteNaming

        /// <summary>
        /// Deletes vertex naming for all layers.
        /// </summary>
        public void DeleteVertexNames()
        {
            foreach (CrChainage chainage in _CrSec.ChainagesIterator())
            {
                foreach (CrLayer layer in chainage.CrLayerCollection)
                {
                    DeleteVertexNames(layer);
                }
            }
        }


        private void DeleteVertexNames(double chainageStart, double chainageEnd)
        {
            foreach (CrChainage chainage in _CrSec.ChainagesIterator(chainageStart, chainageEnd))
            {
                foreach (CrLayer layer in chainage.CrLayerCollection)
                {
                    DeleteVertexNames(layer);
                }
            }
        }

        /// <summary>
        /// Deletes vertex naming for one layer.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        private void DeleteVertexNames(string layerName)
        {
            // Unlike the public range overload, this one passes the layer straight on; a null
            // layer is handled by the per-layer overload.
            foreach (XmlCrossSects.Layer layer in _CrSec.ChainagesIterator(layerName))
            {
                DeleteVertexNames(layer.CrLayer);
            }
        }

        /// <summary>
        /// Deletes vertex naming for one layer within a chainage range.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        /// <param name="chainageStart">Chainage start.</param>
        /// <param name="chainageEnd">Chainage end.</param>
        public void DeleteVertexNames(string layerName, double chainageStart, double chainageEnd)
        {
            foreach (XmlCrossSects.Layer layer in _CrSec.ChainagesIterator(layerName, chainageStart, chainageEnd))
            {
                DeleteVertexNames(layer.CrLayer);
            }
        }

        /// <summary>
        /// Deletes vertex naming for a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void DeleteVertexNames(CrLayer layer)
        {
            if (layer == null) { return; }
            foreach (CrVertex vertex in layer.CrVertexCollection)
            {
                // Names are set to an empty string, not null, so callers that check for "no name"
                // must test for empty.
                vertex.Name = string.Empty;
            }
        }

        #endregion

        #region Auto-Connect

        /// <summary>
        /// Updates connections for all rules.
        /// at All chainages.
        /// </summary>
        public void AutoConnect()
        {
            // Every rule runs for each layer in LayerNameCollection order, so rules applied to
            // later layers see the links already made for earlier ones.
            foreach (string layerName in _CrSec.LayerNameCollection)
            {
                AutoConnect(layerName);
            }
        }
        
        /// <summary>
        /// Updates connections for all rules.
        /// at All chainages.
        /// </summary>
        /// <param name="layerName">Layer name.</param>
        public void AutoConnect(string layerName)
        {
            // LayerIdx is shared state on each rule object and is overwritten for every layer, so
            // a rule must not be used for two layers at once.
            int layerIdx = _CrSec.LayerNameCollection.IndexOf(layerName);
            
            foreach (VertexLinker rule in _AutoConnectRules)
            {
                rule.LayerIdx = layerIdx;
                // Each rule gets a fresh enumerator because an enumerator cannot be rewound for
                // the next rule.
                rule.Link(_CrSec.ChainagesIterator(layerName).GetEnumerator());
            }
        }

        /// <summary>
        /// Gets all the auto-connect rules.
        /// </summary>
        public IList<VertexLinker> AutoConnectRules
        {
            get
            {
                // The live list is returned, so callers add or remove rules directly; an empty
                // list makes AutoConnect do nothing.
                return _AutoConnectRules;
            }
        }

        #endregion

        #region Data

        private XmlCrossSects _CrSec;
        private IList<VertexLinker> _AutoConnectRules = new List<VertexLinker>();

        #endregion

    }
}
