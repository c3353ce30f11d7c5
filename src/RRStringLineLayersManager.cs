/*
 * Manages a container feature whose children with code "RR Stringline Layer" each describe a
 * layer: a "name" property, a comma-separated list of stringline names held in the child's text,
 * and optional "sorted", "Enabled", "DisabledStrLns" and centerline properties. Methods taking a
 * layer name look the child up by its name property and edit its text or properties in place. The
 * parameterless getters and SetDisabled(bool) act on m_CurrentLayer, which only GetEnumerator sets
 * as it yields each layer. They therefore see the layer last yielded, and return empty values
 * before any enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using ZENLARIX;

namespace ZENLARIX.LandXml
{
    public class RRStringLineLayersManager
    {
        #region constants
            /// <summary>
            /// Property name and its two values; a layer counts as disabled only when this property
            /// holds exactly "False".
            /// </summary>
            public const string EnabledValue = "Enabled";
            public const string EnabledTrueValue = "True";
            public const string EnabledFalseValue = "False";
            /// <summary>
            /// Property holding a comma-separated list of disabled stringline names, read by
            /// GetStringLinesDisabled.
            /// </summary>
            public const string DisabledStrLnsValue = "DisabledStrLns";
            /// <summary>
            /// Values of the "sorted" property; only "YES" is read as sorted.
            /// </summary>
            public const string YESValue = "YES";
            public const string NOValue = "NO";
        #endregion
        #region members
            /// <summary>
            /// Layer most recently yielded by GetEnumerator; it stays null until then and keeps the
            /// last layer after enumeration ends.
            /// </summary>
            private XmlFeature m_CurrentLayer;
            /// <summary>
            /// Container whose child features are the layers; the list constructor leaves it null
            /// when no feature matches, and methods that read its children then fail with a null
            /// reference.
            /// </summary>
            private XmlFeature m_Feature;
        #endregion 
        #region properties

            public XmlFeature XmlFeature
            {
                get { return m_Feature; }
            }

        #endregion
        #region constructors    
            public RRStringLineLayersManager(XmlFeature feature)
            {
                // The assertion reports a wrong code without stopping, so the feature is stored
                // either way.
                Trace.Assert(feature.Code == "RR Stringline Layers");
                m_Feature = feature;
            }

            /// <summary>
            /// Takes the first feature whose code matches; an empty list or no match leaves
            /// m_Feature null.
            /// </summary>
            public RRStringLineLayersManager(List<XmlFeature> featureCollection)
            {
                m_Feature = null;
                foreach (XmlFeature f in featureCollection)
                {
                    if (f.Code == "RR Stringline Layers")
                    {
                        m_Feature = f;
                        break;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Wraps a new container feature that has no layers yet.
            /// </summary>
            public static RRStringLineLayersManager Create()
            {
                XmlFeature feature = new XmlFeature("RR Stringline Layers");
                return new RRStringLineLayersManager(feature);
            }
        #region public methods
            /// <summary>
            /// Does nothing when no layer has this name or the name is already listed.
            /// </summary>
            public void AddStrLnToLayer(string strLnName, string layerName)
            {
                XmlFeature layer = GetLayer(layerName);
                if (null != layer)
                {
                    string[] strLn = GetStringLinesNames(layer);
                    int ind = Array.IndexOf(strLn, strLnName);
                    if (ind >= 0)
                        return;
                    // With empty text this gives ",B", and the leading comma is then stripped, so
                    // "" becomes "B" while "A" becomes "A,B".
                    layer.Text += "," + strLnName;
                    if (layer.Text.StartsWith(","))
                        layer.Text = layer.Text.Remove(0, 1);
                }
            }
            /// <summary>
            /// Removes the name from the layer's list and clears the layer's centerline when it
            /// pointed to that name.
            /// </summary>
            public void RemoveStrLnFromLayer(string strLnName, string layerName)
            {
                XmlFeature layer = GetLayer(layerName);
                if (null != layer)
                {
                    string[] strLn = GetStringLinesNames(layer);
                    // Only the last occurrence is removed, so a duplicated name stays listed once
                    // more.
                    int ind = Array.LastIndexOf(strLn, strLnName);
                    if (ind < 0)
                        return;
                    // The cleared entry becomes null and is skipped while rebuilding, as are empty
                    // entries; "A,,B,C" minus "B" rebuilds as ",A,C" and then "A,C".
                    Array.Clear(strLn, ind, 1);
                    layer.Text = String.Empty;
                    foreach (string s in strLn)
                    {
                        if (!String.IsNullOrEmpty(s))
                            layer.Text += "," + s;
                    }
                    if (layer.Text.StartsWith(","))
                        layer.Text = layer.Text.Remove(0, 1);

                    // remove to reference
                    if (GetCenterLineName(layer) == strLnName)
                        SetCenterLineName(layer, String.Empty);
                }
            }
        #region enumerator
            /// <summary>
            /// Yields each child with the layer code, skipping other children, and sets
            /// m_CurrentLayer before each yield so the parameterless getters see that layer; being
            /// public, it also lets foreach run directly over the manager.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                foreach (XmlFeature layer in m_Feature.XmlFeatureCollection)
                {
                    if (layer.Code == "RR Stringline Layer")
                    {
                        m_CurrentLayer = layer;
                        yield return m_CurrentLayer;
                    }
                }
            }
        #endregion      
            #region MoveNext
                /// <summary>
                /// True once enumeration has set a current layer.
                /// </summary>
                private bool CheckEnumerator()
                {
                    if (null != m_CurrentLayer)
                        return true;
                    return false;
                }
            #endregion

            # region get methods
            /// <summary>
            /// Returns the layer last yielded by enumeration, or null before any.
            /// </summary>
            public XmlFeature GetLayer()
            {
                if (CheckEnumerator())
                    return m_CurrentLayer;
                return null;
            }

            public String GetLayerName()
            {
                if (CheckEnumerator())
                    return GetLayerName(m_CurrentLayer);
                return String.Empty;
            }

            /// <summary>
            /// Without a current layer this returns a one-element array holding an empty string,
            /// not an empty array.
            /// </summary>
            public string[] GetStringLinesNames()
            {
                if (CheckEnumerator())
                    return GetStringLinesNames(m_CurrentLayer);
                return String.Empty.Split(',');
            }

            /// <summary>
            /// Entries are returned as split, without the trimming GetStringLinesNames applies; a
            /// missing property gives a single empty entry.
            /// </summary>
            public string[] GetStringLinesDisabled()
            {
                if (CheckEnumerator())
                {
                    XmlProperty strLnsDisabledProperty = XmlUtils.SearchProperty(m_CurrentLayer.XmlPropertyCollection, DisabledStrLnsValue);
                    if (null != strLnsDisabledProperty)
                    {
                        return strLnsDisabledProperty.Value.Split(',');
                    }
                }
                return String.Empty.Split(',');
            }

            public string GetCenterLineName()
            {
                if (CheckEnumerator())
                    return GetCenterLineName(m_CurrentLayer);
                return String.Empty;
            }


            /// <summary>
            /// False both when no layer is current and when the current layer is enabled.
            /// </summary>
            public bool IsDisabled()
            {
                return CheckEnumerator() && IsDisabled(m_CurrentLayer);
            }

            #endregion
            #region set methods
            /// <summary>
            /// Does nothing when no layer is current; true disables the layer.
            /// </summary>
            public void SetDisabled(bool value)
            {
                if (CheckEnumerator())
                    SetDisabled(m_CurrentLayer, value);
            }

            #endregion

            #region layer feature methods
            /// <summary>
            /// Creates a layer with the given name, marked unsorted, with an empty name list;
            /// returns null and adds nothing when a layer of that name already exists.
            /// </summary>
            public XmlFeature AddLayer(string layerName)
            {
                if (null == GetLayer(layerName))
                {
                    XmlFeature layer = new XmlFeature("RR Stringline Layer");
                    layer.AddProperty(new XmlProperty("name", layerName));
                    layer.AddProperty(new XmlProperty("sorted", NOValue));
                    m_Feature.AddFeature(layer);
                    return layer;
                }
                else
                    return null;
            }
            /// <summary>
            /// Matches the name property exactly and case-sensitively, and returns the first match;
            /// children with another code are ignored even if their name matches, and a missing
            /// child collection gives null.
            /// </summary>
            public XmlFeature GetLayer(string layerName)
            {
                if (null == m_Feature.XmlFeatureCollection)
                    return null;

                foreach (XmlFeature layer in m_Feature.XmlFeatureCollection)
                {
                    if ("RR Stringline Layer" == layer.Code)
                    {
                        XmlProperty nameProperty = XmlUtils.SearchProperty(layer.XmlPropertyCollection, "name");
                        if (null != nameProperty && nameProperty.Value == layerName)
                            return layer;
                    }
                }
                return null;
            }

            public string GetLayerName(XmlFeature layerFeature)
            {
                Trace.Assert(null != layerFeature);
                XmlProperty nameProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "name");
                if (null != nameProperty)
                    return nameProperty.Value;
                return string.Empty;
            }

            /// <summary>
            /// Trims tabs, spaces and newlines only at both ends of the whole text, not around each
            /// name, so "A, B" yields "A" and " B"; empty or null text yields one empty entry.
            /// </summary>
            public string[] GetStringLinesNames(XmlFeature layerFeature)
            {
                String names = String.Empty;
                if (!String.IsNullOrEmpty(layerFeature.Text))
                {
                    names = layerFeature.Text.Trim(new char[] { '\t', ' ', '\n' });
                }
                return names.Split(',');
            }

            /// <summary>
            /// Reads "centerline" and falls back to the "centreline" spelling; empty when neither
            /// property exists.
            /// </summary>
            public string GetCenterLineName(XmlFeature layerFeature)
            {
                string centerLineName = string.Empty;
                XmlProperty centerlineProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "centerline");
                if (null == centerlineProperty)
                    centerlineProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "centreline");
                if (null != centerlineProperty)
                    centerLineName = centerlineProperty.Value;
                return centerLineName;
            }

            /// <summary>
            /// Updates whichever spelling exists, preferring "centerline", and adds a "centerline"
            /// property only when neither is present.
            /// </summary>
            public void SetCenterLineName(XmlFeature layerFeature, string centerLineName)
            {
                XmlProperty centerlineProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "centerline");
                if (null == centerlineProperty)
                    centerlineProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "centreline");
                if (null != centerlineProperty)
                {
                    centerlineProperty.Value = centerLineName;
                    return;
                }
                centerlineProperty = new XmlProperty("centerline", centerLineName);
                layerFeature.AddProperty(centerlineProperty);
            }

            /// <summary>
            /// Only the exact value "YES" counts as sorted; "yes" or a missing property gives
            /// false.
            /// </summary>
            public bool IsSorted(XmlFeature layerFeature)
            {
                Trace.Assert(null != layerFeature);
                XmlProperty sortedProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "sorted");
                if (null != sortedProperty && sortedProperty.Value == RRStringLineLayersManager.YESValue)
                    return true;
                return false;
            }

            /// <summary>
            /// Updates an existing "sorted" property in place, otherwise adds one.
            /// </summary>
            public void SetSorted(XmlFeature layerFeature, bool value)
            {
                Trace.Assert(null != layerFeature);
                XmlProperty sortedProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, "sorted");
                if (null != sortedProperty)
                {
                    if (value)
                        sortedProperty.Value = RRStringLineLayersManager.YESValue;
                    else
                        sortedProperty.Value = NOValue;
                    return;
                }
                sortedProperty = new XmlProperty("sorted", (value) ? RRStringLineLayersManager.YESValue : NOValue);
                layerFeature.AddProperty(sortedProperty);
            }
            /// <summary>
            /// A missing "Enabled" property or any value other than exactly "False", such as
            /// "false", means enabled.
            /// </summary>
            public bool IsDisabled(XmlFeature layerFeature)
            {
                Trace.Assert(null != layerFeature);
                XmlProperty enabledProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, EnabledValue);
                if (null == enabledProperty || enabledProperty.Value != EnabledFalseValue)
                    return false;
                return true;
            }

            /// <summary>
            /// A true value writes "False" to the "Enabled" property, so a true argument disables
            /// the layer.
            /// </summary>
            public void SetDisabled(XmlFeature layerFeature, bool value)
            {
                Trace.Assert(null != layerFeature);
                if (null != layerFeature)
                {
                    XmlProperty disabledProperty = XmlUtils.SearchProperty(layerFeature.XmlPropertyCollection, EnabledValue);
                    if (null != disabledProperty)
                    {
                        disabledProperty.Value = (value) ? EnabledFalseValue : EnabledTrueValue;
                        return;
                    }
                    disabledProperty = new XmlProperty(EnabledValue, (value) ? EnabledFalseValue : EnabledTrueValue);
                    layerFeature.AddProperty(disabledProperty);
                }
            }
        #endregion
            #region xml feature methods
            /// <summary>
            /// Move the stringline from layer source to the layer target
            /// </summary>
            /// <param name="stringLineName">string line name</param>
            /// <param name="layerSource">layer source name</param>
            /// <param name="layerTarget">layer target name</param>
            public void MoveStringLine(string stringLineName, string layerSource, string layerTarget)
            {
                // Creates the target layer when it is missing. It does nothing when the source
                // layer is missing.
                XmlFeature layer = GetLayer(layerSource);
                XmlFeature layer2 = GetLayer(layerTarget);
                if (null == layer2)
                    layer2 = AddLayer(layerTarget);
                if (null != layer && null != layer2)
                {
                    // Every occurrence of the name is dropped from the source, unlike
                    // RemoveStrLnFromLayer, and the source's centerline is left unchanged; "A,B,C"
                    // moving "B" becomes "A,C".
                    string[] strLn = GetStringLinesNames(layer);
                    StringBuilder lnNames = new StringBuilder();
                    foreach (string s in strLn)
                        if (s != stringLineName)
                            lnNames.Append("," + s);
                    string tmp = lnNames.ToString();
                    if (tmp.Length > 0 && tmp[0] == ',')
                        tmp = tmp.Remove(0, 1);
                    layer.Text = tmp;
                    // The name is appended even if the source did not list it or the target
                    // already does; when source and target are the same layer, the name moves to
                    // the end of its list.
                    if (String.IsNullOrEmpty(layer2.Text))
                        layer2.Text = stringLineName;
                    else
                        layer2.Text += "," + stringLineName;
                }
            }
            #endregion    
        #region get methods
            /// <summary>
            /// Gets the layer feature that contains a stringlline name
            /// </summary>
            /// <param name="lineName">name to search</param>
            /// <returns>layer feature</returns>
            public XmlFeature GetLayerWithStringline(string lineName)
            {
                // Returns the first layer whose trimmed list contains the name exactly, or null; a
                // missing child collection makes the loop throw.
                foreach (XmlFeature layer in m_Feature.XmlFeatureCollection)
                {
                    if (layer.Code == "RR Stringline Layer")
                    {
                        string[] strLns = GetStringLinesNames(layer);
                        if (Array.IndexOf(strLns, lineName) >= 0)
                            return layer;
                    }
                }
                return null;
            }
        #endregion 
            #region remove methods

            /// <summary>
            /// Matches on the name property whatever the child's code, and removes only the first
            /// match; stopping right after RemoveAt also avoids reading shifted indices.
            /// </summary>
            public void RemoveLayer(string layerName)
            {
                if (null == m_Feature.XmlFeatureCollection)
                    return;

                for (int i = 0; i < m_Feature.XmlFeatureCollection.Count; i++)
                {
                    XmlFeature layer = m_Feature.XmlFeatureCollection[i];
                    XmlProperty nameProperty = XmlUtils.SearchProperty(layer.XmlPropertyCollection, "name");
                    if (null != nameProperty && nameProperty.Value == layerName)
                    {
                        m_Feature.XmlFeatureCollection.RemoveAt(i);
                        break;
                    }
                }
            }

            public void RemoveEmptyLayers()
            {
                if (null == m_Feature.XmlFeatureCollection)
                    return;
                // Keeps every non-layer child and each layer with non-empty text, then replaces
                // the collection with the new list; a layer whose text is only whitespace is kept.
                List<XmlFeature> list = new List<XmlFeature>(m_Feature.XmlFeatureCollection.Count);
                foreach (XmlFeature layer in m_Feature.XmlFeatureCollection)
                {
                    if ("RR Stringline Layer" != layer.Code)
                        list.Add(layer);
                    else
                    {
                        if (!String.IsNullOrEmpty(layer.Text))
                            list.Add(layer);
                    }
                }
                m_Feature.XmlFeatureCollection = list;
            }
            #endregion
        #endregion
    }
}
