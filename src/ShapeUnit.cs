/*
 * Builds 2D outlines and extrudes them into meshes. generateShape returns an ellipse polygon or a
 * centred rectangle, and createMeshFromShape turns such an outline into the side walls of a prism.
 */
using UnityEngine;

[System.Serializable]
	public class ShapeUnit {
		public ShapeUnit (){}
		
		public static Vector2[] generateShape (int height, int width, int sides ){
			Vector2[] vertices=null;
			// More than four sides gives a polygon inscribed in an ellipse with radii width and
			// height, starting at (0, -height) and going counterclockwise. Otherwise it gives a
			// rectangle whose corners use integer division, so width 5 gives x from -2 to 2.
			if (sides > 4)
			{
				vertices = new Vector2[sides];
				float half_pi = -Mathf.PI*0.5f;
				for(int i=0; i< sides; i++)
				{
					vertices[i]=new Vector2(width*Mathf.Cos(2.0f*Mathf.PI*i/(sides)+half_pi),
					height*Mathf.Sin(2.0f*Mathf.PI*i/(sides)+half_pi));
				}
					
			} else {
				vertices = new Vector2[4];
				vertices[0]=new Vector2(-width/2, -height/2);
				vertices[1]=new Vector2(width/2, -height/2);
				vertices[2]=new Vector2(width/2, height/2);
				vertices[3]=new Vector2(-width/2, height/2);
			}
			return vertices;
		}
		
		public static Mesh createMeshFromShape (float  a_fExtrusionDepth, bool halfDepth, float  a_fScale, Vector3 a_f3PivotPoint, Vector2[] vertices ){
			int point_count = vertices.Length;
			if (point_count <2)
				return null;
			Vector3[] _ads3Verts = new Vector3[point_count*2];
			int num_tri_idx = ( point_count * 2 ) * 3;
			if(point_count == 2)
				num_tri_idx = 6;
			int[] _aiTriangles 	= new int[ point_count * 2  * 3 ];
			float _fHalfDepth = a_fExtrusionDepth * 0.5f;
			float _forwardExtrudeFactor = _fHalfDepth;
			// With halfDepth the walls span z from -d/2 to +d/2; otherwise from 0 to +d, so depth
			// 2 gives 0 to 2.
			if (!halfDepth)
			{
				_fHalfDepth = 0;
				_forwardExtrudeFactor  = a_fExtrusionDepth;
			}

			Vector3 v3Temp = Vector3.zero;	
			for(int i = 0; i < point_count; i++)
			{
				v3Temp = vertices[ i ];
	
				v3Temp = ( v3Temp - a_f3PivotPoint ) * a_fScale;

				//z height is zero due to orthogonal viewing angle.
				_ads3Verts[ i ] = v3Temp - _fHalfDepth * Vector3.forward;
				_ads3Verts[ i + point_count ] = v3Temp + _forwardExtrudeFactor * Vector3.forward;
			}
			int poly_count = point_count;
			// Two points make one quad with no closing edge. More points close the loop through
			// the modulo below: with four points, edge 3 uses vertices 3, 0, 7 and 0, 4, 7. No
			// caps are built, and all UVs are zero.
			if(point_count == 2)
				poly_count = 1;
			
			for(int i = 0; i < poly_count; i++)
			{
				int new_poly_idx = (i+1) % point_count;
				int vert_offset = i*6;
				_aiTriangles[vert_offset ] 	  = i;
				_aiTriangles[vert_offset + 1] = new_poly_idx;
				_aiTriangles[vert_offset + 2] = i + point_count;
				
				_aiTriangles[vert_offset + 3] = new_poly_idx;
				_aiTriangles[vert_offset + 4] = new_poly_idx + point_count;
				_aiTriangles[vert_offset + 5] = i + point_count;
			}
			Mesh mesh = new Mesh();
			mesh.vertices = _ads3Verts;
			// Assign default UV.
			mesh.uv = new Vector2[ point_count * 2 ];
			mesh.triangles 	= _aiTriangles;
			return mesh;

		}
		
}
