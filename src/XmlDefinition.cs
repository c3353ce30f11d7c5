/*
 * Reads and writes a triangulated surface (TIN) and draws its edges. Read turns each P element
 * into a vertex that keeps its file id, then turns each F element into a face whose three ids are
 * swapped for positions in the vertex collection. WriteContent reverses this, writing vertex ids
 * back out in place of those positions. The face order in WriteContent matches the order GetFace
 * reads, so a surface that is read and written again keeps its faces as they were.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace ZENLARIX.LandXml
{
    public sealed class XmlDefinition : XmlGeometry
    {
        public override string Tag { get { return DefinitionTag; } }
        
        public const string DefinitionTag = "Definition";
      
        //
        // Public Properties
        //
        public ZENLARIX.Geometry.TerrainModel Geometry
        {
            // The getter casts the stored base geometry back to a terrain model.
            get { return (ZENLARIX.Geometry.TerrainModel)m_Geometry; }
            set { m_Geometry = value; }
        }
        //
        // Constructors
        //
        public XmlDefinition() 
        {
            m_Geometry = new ZENLARIX.Geometry.TerrainModel();
        }

        public XmlDefinition(XmlReader oNode) : this()
        {
            Read(oNode);
        }
        public XmlDefinition(XmlDefinition other) : base(other)
        {
            // The copy gets its own clone of the terrain model, so later edits to it do not change
            // the source.
            if (other.Geometry != null)
            {
                m_Geometry = (ZENLARIX.Geometry.TerrainModel)other.Geometry.Clone();  
            }
       
        }

        //
        // ICloneable Members
        //
        public override object Clone()
        {
            return new XmlDefinition(this);
        }

        //
        // Public Methods
        //
        public override void Read(XmlReader oNode)
        {
            base.Read(oNode);
            // The surface type is checked only when the element has attributes; any value other
            // than TIN throws ArgumentException.
            if (oNode.HasAttributes)
            {
                // Get the surface name.
                m_Name = oNode.GetAttribute(NameAttr);

                // Get the surface type.
                if (oNode.GetAttribute("surfType") != "TIN")
                {
                    // Only triangulated surfaces supported.
                    throw new System.ArgumentException();
                }
            }
            
            // An empty element has no points or faces, so there is nothing more to read.
            if (oNode.IsEmptyElement) 
            {
                return;
            }
            bool verticesSorted = false;
            // Reading goes on until an element named like this one, normally the closing
            // Definition tag, or the end of input.
            while (oNode.Read() && oNode.Name != Tag)   // <SourceData> or </Definition>
            {
                switch (oNode.Name)
                {
                    case "P":   // Vertex
                        int iVertexId = XmlConvert.ToInt32(oNode.GetAttribute("id"));
                        ZENLARIX.Geometry.Point3D point = XmlUtils.GetPoint(oNode);
                        // A P element whose text does not parse to two or three values gives a
                        // null point and is skipped.
                        if (null != point)
                        {
                            ZENLARIX.Geometry.Vertex vertexPoint3d = new ZENLARIX.Geometry.Vertex(point);
                            vertexPoint3d.Id = iVertexId;
                            this.Geometry.AddVertex(vertexPoint3d);
                        }
                        break;
                    case "F":   // Face
                        // The vertices are sorted once, at the first face, so every P element must
                        // come before the F elements, as WriteContent writes them.
                        if (!verticesSorted)
                        {
                            this.Geometry.SortVertexCollection();
                            verticesSorted = true;
                        }
                        ZENLARIX.Geometry.Face face = XmlUtils.GetFace(oNode.ReadString());
                        if (null != face)
                        {
                            // GetVertexIndex returns -1 for an unknown id; that corner then keeps
                            // its raw id.
                            int vertexIndex = this.Geometry.VertexCollection.GetVertexIndex(face.Pt1);
                            if (vertexIndex != -1) { face.Pt1 = vertexIndex; }
                            vertexIndex = this.Geometry.VertexCollection.GetVertexIndex(face.Pt2);
                            if (vertexIndex != -1) { face.Pt2 = vertexIndex; }
                            vertexIndex = this.Geometry.VertexCollection.GetVertexIndex(face.Pt3);
                            if (vertexIndex != -1) { face.Pt3 = vertexIndex; }
                            this.Geometry.AddFace(face);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Writing surfType as TIN lets Read accept the output.
        /// </summary>
        public override void WriteHeader(XmlTextWriter writer, WriteMethod method)
        {
            base.WriteHeader(writer, method);
            writer.WriteAttributeString("surfType", "TIN");
        }

        /// <summary>
        /// Vertices by their ids, and faces by those ids in the order GetFace reads them.
        /// </summary>
        protected override void WriteContent(XmlTextWriter writer, WriteMethod method)
        {
            writer.WriteStartElement("Pnts");
            foreach (ZENLARIX.Geometry.Vertex vertex in Geometry.VertexCollection)
            {
                writer.WriteStartElement("P");
                writer.WriteAttributeString("id", XmlConvert.ToString(vertex.Id));
                writer.WriteString(XmlUtils.PointToString(vertex));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Faces");
            foreach (ZENLARIX.Geometry.Face face in Geometry.FaceCollection)
            {
                // GetFace puts the second value in Pt1 and the first in Pt2, so writing Pt2, Pt1,
                // Pt3 restores the file order. For example, "5 7 9" reads as Pt1=7, Pt2=5, Pt3=9,
                // and this line writes "5 7 9" again.
                writer.WriteElementString("F", string.Format("{0} {1} {2}", Geometry.VertexCollection[face.Pt2].Id,
                    Geometry.VertexCollection[face.Pt1].Id, Geometry.VertexCollection[face.Pt3].Id));
            }
            writer.WriteEndElement();
        }

        public override ZENLARIX.Geometry.IGeometry GetGeometry()
        {
            return Geometry;
        }

        public override void Draw(Graphics g, XmlDrawProperties properties)
        {
      
            ZENLARIX.Geometry.Point3D p1, p2;
            // Each line-hash entry holds the vertex positions of one edge; its end points are
            // mapped to the screen and truncated to whole pixels.
            IDictionaryEnumerator HashEnum = Geometry.m_LineHash.GetEnumerator();
            while (HashEnum.MoveNext())
            {
                ZENLARIX.Geometry.LineDict val = (ZENLARIX.Geometry.LineDict)HashEnum.Value;

                p1 = Geometry.VertexCollection[val.BegLine];
                p2 = Geometry.VertexCollection[val.EndLine];

                g.DrawLine(properties.Pen,
                    (int)(properties.TransformX(p1.X)), (int)(properties.TransformY(p1.Y)),
                    (int)(properties.TransformX(p2.X)), (int)(properties.TransformY(p2.Y)));
            }
            

        }

    }
}
