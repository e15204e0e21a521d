using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Model loader for Wavefront OBJ. With objPath "memory" it reads the member whose name ends in .obj
/// out of fromMemoryStream, between its offsets. Each o/g group becomes a child object with its own
/// mesh, unless EnforceSingleObj, when all faces go into one mesh on this object; faces outside any
/// group stay on this object. Loads in Update, once for each stream it is handed.
/// </summary>
public class OBJ : MonoBehaviour
{
	public MemoryStream fromMemoryStream;
	public List<unzipFileInfo> unzipMembers;
	public string objPath;
	public bool EnforceSingleObj = false;

	private MemoryStream loadedStream;
	private List<GameObject> builtParts = new List<GameObject>();

	/// <summary>
	/// Vertices, normals, uv and triangles of one mesh; a vertex for each distinct v/vt/vn corner.
	/// </summary>
	private class MeshPart
	{
		public string name;
		public Dictionary<string, int> corners = new Dictionary<string, int>();
		public List<Vector3> vertices = new List<Vector3>();
		public List<Vector3> normals = new List<Vector3>();
		public List<Vector2> uv = new List<Vector2>();
		public List<int> triangles = new List<int>();

		public MeshPart (string aName)
		{
			name = aName;
		}

		public int Corner (string token, List<Vector3> v, List<Vector2> vt, List<Vector3> vn)
		{
			string[] refs = token.Split('/');
			int vi = Index(refs, 0, v.Count), ti = Index(refs, 1, vt.Count), ni = Index(refs, 2, vn.Count);
			string key = vi + "/" + ti + "/" + ni;
			int index;
			if (corners.TryGetValue(key, out index))
				return index;

			vertices.Add(v[vi]);
			uv.Add(ti < 0 ? new Vector2(0, 0) : vt[ti]);
			normals.Add(ni < 0 ? Vector3.zero : vn[ni]);
			index = vertices.Count - 1;
			corners.Add(key, index);
			return index;
		}

		// Indices are 1-based; negative ones count back from the last element read so far. -1 when
		// the corner gives none.
		static int Index (string[] refs, int n, int count)
		{
			if (refs.Length <= n || refs[n] == string.Empty)
				return -1;
			int i = int.Parse(refs[n], CultureInfo.InvariantCulture);
			return i < 0 ? count + i : i - 1;
		}
	}

	void Update ()
	{
		if (fromMemoryStream == null || fromMemoryStream == loadedStream)
			return;

		loadedStream = fromMemoryStream;
		string text = ReadObjText();
		if (text == null)
		{
			Debug.Log("OBJ: no .obj member to read");
			return;
		}

		Build(text);
	}

	string ReadObjText ()
	{
		if (objPath != "memory" || unzipMembers == null)
			return null;

		foreach (unzipFileInfo member in unzipMembers)
		{
			if (member.nameFile.ToLower().Trim().EndsWith(".obj"))
				return Encoding.UTF8.GetString(fromMemoryStream.ToArray(), (int)member.startOffset, (int)(member.endOffset - member.startOffset));
		}

		return null;
	}

	static float ParseFloat (string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	void Build (string text)
	{
		List<Vector3> v = new List<Vector3>();
		List<Vector2> vt = new List<Vector2>();
		List<Vector3> vn = new List<Vector3>();
		MeshPart current = new MeshPart(null);
		List<MeshPart> parts = new List<MeshPart>();
		parts.Add(current);

		foreach (string line in text.Split('\n'))
		{
			string[] fields = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (fields.Length == 0)
				continue;

			switch (fields[0])
			{
				case "v": v.Add(new Vector3(ParseFloat(fields[1]), ParseFloat(fields[2]), ParseFloat(fields[3]))); break;
				case "vt": vt.Add(new Vector2(ParseFloat(fields[1]), ParseFloat(fields[2]))); break;
				case "vn": vn.Add(new Vector3(ParseFloat(fields[1]), ParseFloat(fields[2]), ParseFloat(fields[3]))); break;
				case "o":
				case "g":
				{
					if (EnforceSingleObj)
						break;
					string name = fields.Length > 1 ? string.Join(" ", fields, 1, fields.Length - 1) : "default";
					current = parts.Find(p => p.name == name);
					if (current == null)
					{
						current = new MeshPart(name);
						parts.Add(current);
					}
					break;
				}
				case "f":
				{
					// A polygon is fanned into triangles from its first corner.
					int[] corners = new int[fields.Length - 1];
					for (int i = 1; i < fields.Length; i++)
						corners[i - 1] = current.Corner(fields[i], v, vt, vn);
					for (int i = 2; i < corners.Length; i++)
						current.triangles.AddRange(new int[] { corners[0], corners[i - 1], corners[i] });
					break;
				}
			}
		}

		// A new model replaces the one built before.
		foreach (GameObject old in builtParts)
			Destroy(old);
		builtParts.Clear();
		MeshFilter ownFilter = GetComponent<MeshFilter>();
		if (ownFilter)
			ownFilter.mesh = null;

		foreach (MeshPart part in parts)
		{
			if (part.triangles.Count == 0)
				continue;

			GameObject target = gameObject;
			if (part.name != null)
			{
				target = new GameObject(part.name);
				target.transform.parent = transform;
				target.transform.localPosition = Vector3.zero;
				target.transform.localRotation = Quaternion.identity;
				target.transform.localScale = Vector3.one;
				builtParts.Add(target);
			}

			MeshFilter filter = target.GetComponent<MeshFilter>() ?? target.AddComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.name = part.name ?? name;
			mesh.vertices = part.vertices.ToArray();
			mesh.normals = part.normals.ToArray();
			mesh.uv = part.uv.ToArray();
			mesh.triangles = part.triangles.ToArray();
			filter.mesh = mesh;
		}
	}
}
