/*
 * Writes the mesh on the same GameObject to an OBJ text file under persistentDataPath, named after
 * the object, from an editor context-menu command. MeshToString emits one group, then the vertex
 * positions, normals and UVs, then a usemtl/usemap block and face list for each submesh.
 */
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class MeshExporter : MonoBehaviour
{
	[ContextMenu("Export Mesh")]
		 public void ExportMesh()
	{
		MeshToFile(GetComponent<MeshFilter>(), Application.persistentDataPath + "/" + name + ".obj");
	}
	
	public static string MeshToString(MeshFilter mf) {
		
		Mesh mesh = null;
		// In the editor the shared asset is read, so no per-object mesh instance is made.
		if(Application.isEditor)
		{
			mesh = mf.sharedMesh;
		}
		else
		{
			mesh = mf.mesh;
		}
		
			Material[] mats = mf.renderer.sharedMaterials;
			
			StringBuilder sb = new StringBuilder();
			
			sb.Append("g ").Append(mf.name).Append("\n");
			foreach(Vector3 v in mesh.vertices) {
					// InvariantCulture keeps a dot as decimal separator whatever the device
					// locale.
					sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n",v.x,v.y,v.z));
			}
			sb.Append("\n");
			foreach(Vector3 v in mesh.normals) {
					sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n",v.x,v.y,v.z));
			}
			sb.Append("\n");
			foreach(Vector3 v in mesh.uv) {
					sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n",v.x,v.y));
			}
			for (int subMesh=0; subMesh < mesh.subMeshCount; subMesh ++) {
					sb.Append("\n");
					// Submesh i is paired with material i, so the renderer needs at least as many
					// materials as the mesh has submeshes.
					sb.Append("usemtl ").Append(mats[subMesh].name).Append("\n");
					sb.Append("usemap ").Append(mats[subMesh].name).Append("\n");
				
					int[] triangles = mesh.GetTriangles(subMesh);
					for (int i=0;i<triangles.Length;i+=3) {
							// OBJ indices start at 1, hence the +1; each corner uses one index for
							// position, UV and normal, since Unity keeps them in parallel arrays.
							sb.Append(string.Format("f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n",
									triangles[i]+1, triangles[i+1]+1, triangles[i+2]+1));
					}
			}
			return sb.ToString();
	}
	
	public static void MeshToFile(MeshFilter mf, string filename) {
			// The using block closes the file even if MeshToString throws.
			using (StreamWriter sw = new StreamWriter(filename)) 
			{
				sw.Write(MeshToString(mf));
			}
	}
}
