namespace ZENLARIX.LandXml
{
    using System;
    using System.Diagnostics;
    using ZENLARIX.Geometry;

    /// <summary>
    /// A cross vertex of a cross-layer, including 3d point and 
    /// cross name.
    /// </summary>
    public class CrVertex: ICloneable
    {
        #region Properties

        string m_Name;
        double m_Offset;

        double m_Height;

        /// <summary>
        /// The point is optional. The copy constructor clones it only when it is set.
        /// </summary>
        Point3D m_Point;

        /// <summary>
        /// Gets or sets the name of this cross vertex.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public double Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>
        /// Gets the point.
        /// </summary>
        /// <value>The point.</value>
        public Point3D Point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the CrVertex class.
        /// </summary>
        public CrVertex()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CrVertex class with specified name and offset.
        /// </summary>
        /// <param name="name">The name of this CrVertex. Cannot be null.</param>
        /// <param name="offset">The offset of this CrVertex</param>
        public CrVertex(string name, double offset)
        {
            // This check runs only in debug builds. A release build accepts a null name, which
            // other code then compares by name.
            Debug.Assert(name != null);

            m_Name = name;
            m_Offset = offset;
        }

        /// <summary>
        /// Initializes a new instance of the CrVertex from another.
        /// </summary>
        /// <param name="other"></param>
        public CrVertex(CrVertex other)
        {
            if (other.Name != null)
            {
                // A null name stays null in the copy instead of throwing.
                m_Name = (string)other.Name.Clone();
            }

            if (other.Point != null)
            {
                m_Point = (Point3D)other.Point.Clone();
            }

            m_Offset = other.Offset;
            m_Height = other.Height;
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
            return new CrVertex(this);
        }

        #endregion

        /// <summary>
        /// Return the string expression of this class.
        /// </summary>
        /// <returns>A string expression of this class.</returns>
        public override string ToString()
        {
            // This returns the name, which may be null when the default constructor was used.
            return m_Name;
        }
    }

    /// <summary>
    /// A cross vertex connection. A cross vertex connection specifies 
    /// the times relationship between the connection's two end vertex,
    /// which will be used when did the interpolation.
    /// </summary>
    /// <remarks>
    /// A vertex connection member is owned by a cross layer (not chainage). 
    /// This class does not provide manipulation service to program, but 
    /// provides their properties.
    /// </remarks>
    public class CrVertexConnection : ICloneable
    {
        #region Properties

        /// <summary>
        /// Back is the vertex a connection hangs on. Continue connections set only Back and leave
        /// Front null.
        /// </summary>
        CrVertex m_BackCrVertex;
        CrVertex m_FrontCrVertex;

        /// <summary>
        /// Gets or sets the cross vertex back.
        /// </summary>
        /// <value>The cross vertex back.</value>
        public CrVertex CrVertexBack
        {
            get { return m_BackCrVertex; }
            set { m_BackCrVertex = value; }
        }

        /// <summary>
        /// Gets or sets the cross vertex front.
        /// </summary>
        /// <value>The cross vertex front.</value>
        public CrVertex CrVertexFront
        {
            get { return m_FrontCrVertex; }
            set { m_FrontCrVertex = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new cross vertex connection with default value.
        /// </summary>
        public CrVertexConnection()
        {
        }

        /// <summary>
        /// Initializes a new cross vertex connection with given specified front and back cross vertex.
        /// </summary>
        /// <param name="vertexFront">The vertex front.</param>
        /// <param name="vertexBack">The vertex back.</param>
        public CrVertexConnection(CrVertex vertexFront, CrVertex vertexBack)
        {
            m_FrontCrVertex = vertexFront;
            m_BackCrVertex = vertexBack;
        }

        /// <summary>
        /// Initializes a new instance of the CrVertexConnection from another.
        /// </summary>
        /// <param name="other"></param>
        public CrVertexConnection(CrVertexConnection other)
        {
            if(other.CrVertexBack != null)
            {
                // The end vertices are cloned, so the copy's ends are new objects. Lookups that
                // compare by reference will not match them against the original vertices.
                m_BackCrVertex = (CrVertex)other.CrVertexBack.Clone();
            }

            if(other.CrVertexFront != null)
            {
                m_FrontCrVertex = (CrVertex)other.CrVertexFront.Clone();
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
            return new CrVertexConnection(this);
        }

        #endregion

        /// <summary>
        /// Return the string expression of this vertex connection.
        /// </summary>
        /// <returns>A string expression of this vertex connection.</returns>
        public override string ToString()
        {
            // A null end gives an empty name, so a Continue connection, whose Front is null,
            // gives "B,".
            return m_BackCrVertex + "," + m_FrontCrVertex;
        }
    }
}
