/*
 * Builds Unity meshes from 2D outlines: a filled polygon from a closed outline and a strip along
 * an open edge. Each can carry a feather ring whose vertices share the body color at alpha 0, so
 * the border fades out. The closed-outline builders take interior triangles from MagicTriangulator
 * and append quad strips joining the body ring to the feather ring. The open-edge builder only
 * emits the strip. Vertex offsets follow a per-vertex direction derived from the angle between
 * neighbouring edges via MagicGeometry, and UVs are planar projections of vertex x and y.
 */
using System.Collections.Generic;
using System.Linq;
using Magic.Visual;
using UnityEngine;

namespace Magic.Helpers
{
    public class MagicMesh
    {
        public enum MeshBuilding_Type {angleNormals, barycenter}
        
        /// <summary>
        /// Settings read by BuildMesh and BuildMeshFromEdge. UV = (x·uvScale·uvRatio + uvOffsetX,
        /// y·uvScale + uvOffsetY). offsetFromPoint moves each offset vertex along its direction.
        /// featherOffset's magnitude is the feather width, and its sign decides whether the solid
        /// ring is also pushed along the direction (negative) or stays put (positive).
        /// </summary>
        public struct MeshBuilding_Param
        {
            public float uvScale;
            public float uvRatio;
            public float uvOffsetX, uvOffsetY;
            
            public float featherOffset;
            public Color vertexColor;
            public float offsetFromPoint;
            public float featherXratio;
        }
        
        /// <summary>
        /// edges holds three parallel rings. edges[0] is triangulated in 2D with z dropped,
        /// edges[1] supplies the solid vertices those triangle indices refer to, and edges[2] the
        /// transparent feather vertices. All three therefore need at least edges[0].Count points in
        /// matching order.
        /// </summary>
        public static Mesh BuildFillMesh(List<Vector3>[] edges, float uvScale, float uvRatio, Color color)
        {
            int totalCount = edges[0].Count;
            var points = new List<Vector3>(totalCount);
            var colors = new List<Color>(totalCount);
            
            // The UV scale is divided by 1000 here, unlike BuildMesh; e.g. uvScale 1 maps a
            // position of 1000 to UV 1.
            uvScale *= 0.001f;
            
            var pointsToTriangulate = new List<Vector2>();
            for (int i = 0; i < edges[0].Count; i++) pointsToTriangulate.Add(edges[0][i]);
            
            var triangulator = new MagicTriangulator(pointsToTriangulate);
            var triangles = triangulator.Triangulate();
            
            for (int i = 0; i < totalCount; i++)
            {
                points.Add(edges[1][i]);
                colors.Add(color);
            }
            
            // Body vertices occupy indices 0..n-1 and feather vertices n..2n-1, with the same RGB
            // at alpha 0.
            var zeroAlphaColor = new Color (color.r, color.g, color.b , 0);
            for (int i = 0; i < totalCount; i++)
            {
                points.Add(edges[2][i]);
                colors.Add(zeroAlphaColor);
            }
            
            var firstIndex = 0;
            var lastIndex = firstIndex + totalCount;
            var endIndex = lastIndex - 1;
            
            // Each step adds two triangles joining body edge i→i+1 to feather edge i+n→i+n+1.
            // Example: n=4 and i=0 give (0,4,1) and (1,4,5).
            for (int i = firstIndex; i < lastIndex; i++)
            {
                if (i < endIndex)
                {
                    triangles.Add(i);
                    triangles.Add(i + totalCount);
                    triangles.Add(i + 1);
                    triangles.Add(i + 1);
                    triangles.Add(i + totalCount);
                    triangles.Add(i + totalCount + 1);
                }
                else
                {
                    // The closing quad wraps to vertex 0 and to feather vertex n, which lastIndex
                    // equals here. For n=4, i=3 gives (3,7,0) and (4,0,7).
                    triangles.Add(i);
                    triangles.Add(i + totalCount);
                    triangles.Add(firstIndex);
                    triangles.Add(lastIndex);
                    triangles.Add(firstIndex);
                    triangles.Add(totalCount + i);
                }
            }
            
            var uvs =  new Vector2[points.Count];
            for (int i = 0; i < uvs.Length; ++i) uvs[i] = new Vector2(points[i].x * uvScale * uvRatio, points[i].y * uvScale); 
            
            var result = new Mesh { vertices = points.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray(), uv = uvs };
            
            result.RecalculateBounds();
            
            return result;
        }

        /// <summary>
        /// Make sure the edge is closed and right sided ! All coordinates in pixels.
        /// </summary>
        public static Mesh BuildMesh(Vector2[] _points, MeshBuilding_Param param, List<float> featherSizes = null) 
        {
            var points = new List<Vector2>(_points);
            
            int totalCount = points.Count();
            
            var points3 = new List<Vector3>(totalCount);
            var colors = new List<Color>(totalCount); 
            
            var normals = new List<Vector2>();
            
            // Triangulates the outline before offsetting. The offsets keep vertex order, so the
            // same indices stay valid for the moved points.
            MagicTriangulator triangulator = new MagicTriangulator(points);
            var triangles = triangulator.Triangulate();
            
            var newPoints = new List<Vector2>(points);
            
            for (int i = 0; i < Mathf.Max(points.Count, 0); ++i)
            { 
                // p0 and p1 point from vertex i to its previous and next neighbours, wrapping at
                // both ends because the outline is closed.
                var p0 = points[i == 0 ? totalCount - 1 : i - 1] - points[i];
                var p1 = points[i == totalCount - 1 ? 0 : i + 1] - points[i];
                
                float angle = MagicGeometry.SignedAngleBetween(p0, p1, Vector3.forward);

                // Negative signed angles are folded into 0..360 and then halved, e.g. -90 becomes
                // 270 then 135, while 90 becomes 45. p0 turned by that half angle gives the
                // direction used for both the offset and the feather.
                if (angle < 0) angle = 360f - Mathf.Abs(angle);
                    
                angle *= 0.5f;
                
                var rotatedVector = MagicGeometry.RotateWithQuat(p0, angle);
                
                var offsetDirection = ((Vector2) rotatedVector).normalized * param.offsetFromPoint;
                
                normals.Add(rotatedVector.normalized);
                
                // With a negative featherOffset f, the body vertex is pushed |f| along the
                // direction, times featherSizes[i] when given. featherSizes then needs an entry
                // for every point.
                if (param.featherOffset < 0)
                {
                    if (featherSizes == null)
                    {
                        offsetDirection += -(rotatedVector.normalized * param.featherOffset);  // offset sign is reciprocally inverted
                    }
                    else
                    {
                        offsetDirection += -(rotatedVector.normalized * param.featherOffset * featherSizes[i]);  // offset sign is reciprocally inverted
                    }
                }
                    
                newPoints[i] += offsetDirection;
            }
            
            points = newPoints;
            
            for (int i = 0; i < totalCount; i++)
            {
                points3.Add(new Vector3(points[i].x, points[i].y, 0));
                colors.Add(param.vertexColor);
            }
            
            // Each feather vertex lands |featherOffset| behind its body vertex along the
            // direction, whatever the sign: f=-2 gives sign +1 and offset -2·dir, while f=2 gives
            // sign -1 and again -2·dir. Combined with the push above, a negative f puts the
            // transparent ring at point plus offsetFromPoint, with the solid ring |f| further
            // along.
            if (param.featherOffset != 0)
            {
                var zeroAlphaColor = new Color (param.vertexColor.r, param.vertexColor.g, param.vertexColor.b , 0);
            
                for (int i = 0; i < normals.Count; i++)
                {
                    float sign = param.featherOffset < 0 ? 1f : -1f; // Sign of the feather offset
                    
                    var offset = (Vector3) normals[i].normalized * sign;
                    
                    points3.Add(points3[i] + (offset * param.featherOffset) * (featherSizes == null ? 1f : featherSizes[i]));
                    
                    colors.Add(zeroAlphaColor);
                }
                
                var firstIndex = 0;
                // lastIndex here is n-1, so the closing quad at i = n-1 names feather vertex
                // totalCount directly; the layout matches BuildFillMesh.
                var lastIndex = points.Count - 1;
            
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    if (i < lastIndex)
                    {
                        triangles.Add(i);
                        triangles.Add(i + totalCount);
                        triangles.Add(i + 1);
                        triangles.Add(i + 1);
                        triangles.Add(i + totalCount);
                        triangles.Add(i + totalCount + 1);
                    }
                    else
                    {
                        triangles.Add(i);
                        triangles.Add(i + totalCount);
                        triangles.Add(firstIndex);
                        triangles.Add(totalCount);
                        triangles.Add(firstIndex);
                        triangles.Add(totalCount + i);
                    }
                }
            }

            var uvs =  new Vector2[points3.Count];
            
            
            
            
            // UVs cover both rings and use param.uvScale directly, without BuildFillMesh's 1/1000
            // factor.
            for (int i = 0; i < points3.Count; ++i)
            {
                uvs[i] = 
                    new Vector2(points3[i].x * param.uvScale * param.uvRatio + param.uvOffsetX, 
                        points3[i].y * param.uvScale + param.uvOffsetY); 
            }
            
            
            var result = new Mesh { vertices = points3.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray(), uv = uvs};
            
            result.RecalculateBounds();
            
            return result;
        }
        
        
        /// <summary>
        /// Make sure the edge is opened and right sided ! All coordinates in pixels.
        /// </summary>
        public static Mesh BuildMeshFromEdge(Vector2[] pointsParam, MeshBuilding_Param param) 
        {
            // Widens each point to a Vector3 with z 0 and delegates to the Vector3 overload.
            return BuildMeshFromEdge(pointsParam.Select(point => (Vector3) point).ToArray(), param);
        }

        
        /// <summary>
        /// Make sure the edge is opened and right sided ! All coordinates in pixels.
        /// </summary>
        public static Mesh BuildMeshFromEdge(Vector3[] pointsParam, MeshBuilding_Param param) 
        {
            // Three points are needed for at least one interior vertex; shorter edges return null
            // rather than a mesh.
            if (pointsParam.Count() < 3) return null;
            
            int totalCount = pointsParam.Count();
            
            var points = new List<Vector2>(totalCount);
            var points3 = new List<Vector3>(totalCount);
            var colors = new List<Color>(totalCount); 
            
            var normals = new List<Vector2>();
            
            for (int i = 0; i < totalCount; ++i)
            {
                points.Add(pointsParam[i]);
            }
            
            var triangles = new List<int>();

            var newPoints = new List<Vector2>(points);
            
            // Only interior vertices 1..n-2 get a direction and offset. Both endpoints keep their
            // positions and get no normal, so normals ends with n-2 entries.
            for (int i = 1; i < Mathf.Max(points.Count - 1, 0); ++i)
            { 
                var p0 = points[i == 0 ? totalCount - 1 : i - 1] - points[i];
                var p1 = points[i == totalCount - 1 ? 0 : i + 1] - points[i];
                
                float angle = MagicGeometry.SignedAngleBetween(p0, p1, Vector3.forward);

                if (angle < 0) angle = 360f - Mathf.Abs(angle);
                    
                angle *= 0.5f;
                
                var rotatedVector = MagicGeometry.RotateWithQuat(p0, angle);
                
                var offsetDirection = ((Vector2) rotatedVector).normalized * param.offsetFromPoint;
                
                normals.Add(rotatedVector.normalized);
                
                if (param.featherOffset < 0)
                {
                    offsetDirection += -(rotatedVector.normalized * param.featherOffset);  // offset sign is reciprocally inverted
                    
                }
                    
                newPoints[i] += offsetDirection;
            }
            
            points = newPoints;
            
            // Colors follow vertex order: both endpoints transparent black and the interior
            // vertices vertexColor, n colors in total.
            colors.Add(new Color(0, 0, 0, 0));
            
            for (int i = 0; i < totalCount; i++)
            {
                points3.Add(new Vector3(points[i].x, points[i].y, 0));
                
                if (i != 0 && i != totalCount - 1) colors.Add(param.vertexColor);
            }
            
            colors.Add(new Color(0, 0, 0, 0));
            
            // With featherOffset 0 the triangle list stays empty, so the mesh has vertices but no
            // faces.
            if (param.featherOffset != 0)
            {
                var zeroAlphaColor = new Color (param.vertexColor.r, param.vertexColor.g, param.vertexColor.b , 0);
            
                for (int i = 0; i < normals.Count; i++)
                {
                    float sign = param.featherOffset < 0 ? 1f : -1f; // Sign of the feather offset
                    
                    var offset = (Vector3) normals[i].normalized * sign;
                    
                    // The feather vertex for interior vertex k sits at index n+k-1, filling
                    // n..2n-3. Unlike BuildMesh, there is no featherSizes scaling.
                    points3.Add(points3[i + 1] + (offset * param.featherOffset));
                    
                    colors.Add(zeroAlphaColor);
                }


                // The first triangle joins endpoint 0, the first feather vertex n and interior
                // vertex 1.
                triangles.Add(0);
                triangles.Add(totalCount);
                triangles.Add(1);

                var lastIndex = totalCount - 2;
            
                // Each step joins interior vertices i and i+1 to feather vertices i+n-1 and i+n.
                // Example with n=5 and feathers 5, 6, 7: i=1 gives (1,5,2),(2,5,6), and i=2 gives
                // (2,6,3),(3,6,7).
                for (int i = 1; i < lastIndex; i++)
                {
                    triangles.Add(i);
                    triangles.Add(i + totalCount - 2 + 1);
                    triangles.Add(i + 1);
                    triangles.Add(i + 1);
                    triangles.Add(i + totalCount - 2 + 1);
                    triangles.Add(i + totalCount - 2 + 1 + 1);
                }
                
                // The final triangle (n-2, n-1, 2n-3) reaches the last endpoint; for n=5 it is
                // (3,4,7).
                triangles.Add(totalCount - 3 + 1);
                triangles.Add(totalCount - 2 + 1);
                triangles.Add(totalCount - 3 + 1 + totalCount - 2 + 1);
            }

            var uvs =  new Vector2[points3.Count];
            
            for (int i = 0; i < points3.Count; ++i)
            {
                uvs[i] = 
                    new Vector2(points3[i].x * param.uvScale * param.uvRatio + param.uvOffsetX, 
                        points3[i].y * param.uvScale + param.uvOffsetY); 
            }
            
            var result = new Mesh { vertices = points3.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray(), uv = uvs};
            
            result.RecalculateBounds();
            
            return result;
        }
    }
}
