/*
 * Feeds the OBJ loader a single memory stream that holds a material member followed by the model
 * member, each located by its start and end offsets, and checks the meshes it builds after one
 * frame. Each call to Loader starts the intro level afresh, so a loader from an earlier call does
 * not carry over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The model loader: the .obj member out of a stream that holds several members.
public class ObjTests
{
	static OBJ Loader(string obj, bool single)
	{
		Game.Start("intro");
		MemoryStream stream = new MemoryStream();
		List<unzipFileInfo> members = new List<unzipFileInfo>();
		// Members are written back to back, so each start offset is the stream position before its
		// bytes and each end offset the position after them.
		foreach (string[] member in new[] { new[] { "m/house.mtl", "newmtl wall\n" }, new[] { "m/house.OBJ", obj } })
		{
			unzipFileInfo info;
			info.nameFile = member[0];
			info.folderOwner = string.Empty;
			info.startOffset = stream.Position;
			byte[] bytes = Encoding.UTF8.GetBytes(member[1]);
			stream.Write(bytes, 0, bytes.Length);
			info.endOffset = stream.Position;
			members.Add(info);
		}
		OBJ loader = new GameObject("model").AddComponent<OBJ>();
		loader.fromMemoryStream = stream;
		loader.unzipMembers = members;
		loader.objPath = "memory";
		loader.EnforceSingleObj = single;
		// The loader reads its stream during this frame.
		Game.Run("frames 1");
		return loader;
	}

	const string TwoGroups = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 1\nvn 0 0 -1\n"
		+ "g front\nf 1/1/1 2/1/1 3/2/1 4/2/1\ng back\nf -4 -2 -3\n";

	[Fact]
	public void GroupsBecomeChildrenAndPolygonsAreFanned()
	{
		OBJ loader = Loader(TwoGroups, false);
		Assert.Null(loader.GetComponent<MeshFilter>());
		Transform[] children = loader.transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { "front", "back" }, children.Select(c => c.name));

		Mesh front = children[0].GetComponent<MeshFilter>().mesh;
		Assert.Equal(4, front.vertices.Length);
		// The quad 1 2 3 4 is fanned from its first vertex into triangles 0 1 2 and 0 2 3.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, front.triangles);
		Assert.Equal(new Vector3(0, 0, -1), front.normals[0]);
		// The third corner uses texture coordinate 2, which is (1, 1).
		Assert.Equal(1f, front.uv[2].y);

		// Negative indices count back: -4 -2 -3 are vertices 1, 3 and 2.
		Mesh back = children[1].GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) }, back.vertices);
	}

	[Fact]
	public void SingleObjectPutsEveryFaceIntoOneMeshAndANewStreamReplacesIt()
	{
		OBJ loader = Loader(TwoGroups, true);
		Assert.Equal(0, loader.transform.childCount);
		// Fanning the quad into 2 triangles and adding the other triangle gives 3, all in a single
		// mesh on the loader itself.
		Assert.Equal(3, loader.GetComponent<MeshFilter>().mesh.triangles.Length / 3);

		OBJ grouped = Loader(TwoGroups, false);
		// Given a new stream holding a cube with no groups, the grouped loader replaces its two
		// children with one mesh on itself.
		grouped.fromMemoryStream = new MemoryStream(Encoding.UTF8.GetBytes(Game.Cube));
		grouped.unzipMembers = new List<unzipFileInfo> { new unzipFileInfo { nameFile = "cube.obj", endOffset = Game.Cube.Length } };
		Game.Run("frames 1");
		Assert.Equal(0, grouped.transform.childCount);
		Assert.Equal(3, grouped.GetComponent<MeshFilter>().mesh.triangles.Length / 3);
	}
}
