/*
 * Holds a list of LandXML geometries and keeps a running bounding rectangle that grows as items
 * are added through Add. Copying clones every item, so a copied collection owns separate geometry
 * objects. The lookups filter the list by runtime type through the lazy Gets iterator, which
 * FindNearest and the named Find build on. RefreshBoundRect recomputes the bounds from scratch
 * from the current items.
 */
using System;
using ZENLARIX.Geometry;

namespace ZENLARIX.LandXml
{
    public class XmlGeometryCollection : System.Collections.CollectionBase
    {
        RectangleD m_BoundRect;
        public RectangleD BoundRect
        {
            get { return m_BoundRect; }
            set { m_BoundRect = value; }
        }

        public XmlGeometryCollection()
        {
            // Each edge starts at the opposite extreme, giving an empty, inverted rectangle that
            // the bounds of the first merged geometry can replace. Clear and RefreshBoundRect
            // reset the bounds to this same state.
            m_BoundRect.Left = double.MaxValue;
            m_BoundRect.Top = double.MinValue;
            m_BoundRect.Right = double.MinValue;
            m_BoundRect.Bottom = double.MaxValue;
        }

        public XmlGeometryCollection(XmlGeometryCollection rOther)
            : this()
        {
            // Each item is cloned, so edits to the copy's geometries leave the source collection
            // untouched. The bounds are rebuilt as Add merges each clone.
            foreach (XmlGeometry oXGeom in rOther)
            {
                this.Add((XmlGeometry)oXGeom.Clone());
            }
        }
        public object Clone()
        {
            return new XmlGeometryCollection(this);
        }

        public XmlGeometry this[int index]
        {
            get { return (XmlGeometry)List[index]; }
            set { List[index] = value; }
        }

        public void Add(XmlGeometry geometry)
        {
            // The running bounds are merged with each new item's own bounds.
            List.Add(geometry);
            m_BoundRect += geometry.BoundRect;
        }
        public void Add(XmlGeometryCollection geometryCollection)
        {
            // Items are cloned as in the copy constructor. The bounds, however, are merged once
            // from the other collection's BoundRect rather than item by item.
            foreach(XmlGeometry oXGeom in geometryCollection)
            {
                List.Add(oXGeom.Clone());
            }
            m_BoundRect += geometryCollection.BoundRect;
        }
        public void Remove(XmlGeometry geometry)
        {
            // List.Remove throws when the item is absent. The exception is swallowed, so removing
            // a missing item quietly does nothing.
            try 
            {
                List.Remove(geometry);
            }
            catch (Exception ) {}
        }
        public int IndexOf(XmlGeometry geometry)
        {
            return List.IndexOf(geometry);
        }
        public bool Contains(XmlGeometry geometry)
        {
            return List.Contains(geometry);
        }
        public void Insert(int index, XmlGeometry geometry)
        {
            List.Insert(index, geometry);
        }
        /// <summary>
        /// Because this is declared new rather than overridden, only calls made through an
        /// XmlGeometryCollection reference reach it and reset the bounds.
        /// </summary>
        new public void Clear()
        {
            base.Clear();
            m_BoundRect.Left = double.MaxValue;
            m_BoundRect.Right = double.MinValue;
            m_BoundRect.Top = double.MinValue;
            m_BoundRect.Bottom = double.MaxValue;
        }

        /// <summary>
        /// Nearstest Geometry
        /// </summary>
        /// <param name="offsetClosest"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public T FindNearest<T>(out double offsetClosest, double x, double y)
            where T : XmlGeometry
        {
            // If there is no candidate of the requested kind, the result is null and offsetClosest
            // stays at double.MaxValue. The strict less-than comparison keeps the first of several
            // equally distant items.
            T ret = default(T);
            offsetClosest = double.MaxValue;

            Point3D Pnt = new Point3D(x, y);
            double dProjStationOffset;    // not used
            double dOffset;

            // find nearest geometry
            if (typeof(T) == typeof(XmlCgPoint))
            {   // TunnelBaseHole/FirstBore/CgPoint
                // Points are ranked by ClosestDistance to the query point. Any entry whose
                // geometry is not a Point3D is skipped.
                foreach (XmlCgPoint oXmlPnt in Gets<XmlCgPoint>())
                {
                    if (oXmlPnt.GetGeometry() is Point3D)
                    {
                        Point3D oPnt2D = (Point3D)oXmlPnt.GetGeometry();
                        double d = oPnt2D.ClosestDistance(Pnt, true);
                        if (d < offsetClosest)
                        {
                            offsetClosest = d;
                            ret = oXmlPnt as T;
                        }
                    }
                }
            }
            else
            {   // Alignment/TunnelBaseCl/[Spiral] (DeflectionAngle|Radius|RadiusChange)
                // Other types are ranked by projecting the query point onto their segment and
                // using the returned offset. Geometries that are not segments are ignored.
                foreach (T oT in Gets<T>())
                {
                    if (oT.GetGeometry() is ISegment)
                    {
                        Point3D ptProj;
                        ((ISegment)oT.GetGeometry()).ProjectPoint(out ptProj, out dProjStationOffset, out dOffset, Pnt);
                        if (dOffset < offsetClosest)
                        {
                            offsetClosest = dOffset;
                            ret = oT;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Find first geometry of specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Find<T>() where T : XmlGeometry
        {
            // Returns the first item, in list order, that is a T or derives from one, or null when
            // there is none.
            foreach (XmlGeometry oT in this.List)
            {
                T oTX = oT as T;
                if (oTX != null)
                {
                    return oTX;
                }
            }
            return null;
        }

        /// <summary>
        /// Find Geometry of specified type and name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public T Find<T>(string name) where T : XmlGeometry
        {
            foreach (T oT in Gets<T>())
            {
                // Names match case-sensitively and ordinally, so "CL1" does not match "cl1". The
                // first match in list order wins.
                if (string.Equals(oT.Name, name, StringComparison.Ordinal))
                {
                    return oT;
                }
            }
            return null;
        }

        public System.Collections.Generic.IEnumerable<T> Gets<T>() where T : XmlGeometry
        {
            // Iteration is lazy, so the list is read only as the caller enumerates. Changing the
            // collection during that enumeration makes the underlying enumerator throw.
            foreach (XmlGeometry oT in this.List)
            {
                T oTX = oT as T;
                if (oTX != null)
                {
                    yield return oTX;
                }
            }
            yield break;
        }

        public void RefreshBoundRect()
        {
            // Starting from the empty state and merging every item yields bounds that match the
            // current contents. This includes changes made through Insert, the indexer or Remove,
            // none of which update the bounds themselves.
            m_BoundRect.Left = double.MaxValue;
            m_BoundRect.Right = double.MinValue;
            m_BoundRect.Top = double.MinValue;
            m_BoundRect.Bottom = double.MaxValue;
            foreach (XmlGeometry g in this.List)
            {
                m_BoundRect += g.BoundRect;
            }
        }
    }
}
