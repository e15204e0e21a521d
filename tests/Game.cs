using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using UnityEngine;
using VirtualTownEngine;

/// <summary>
/// Starts a level of the example afresh (the scene, the input and the statics a run keeps) and plays
/// it with the example's own commands.
/// </summary>
static class Game
{
	public static readonly List<string> Log = new List<string>();

	public static void Start(string level)
	{
		Reset();
		Host.Start(level);
	}

	/// <summary>The statics that a run keeps, as at the start of a run.</summary>
	public static void Reset()
	{
		foreach (string name in new[] { "citizen", "fLastRespawn", "fInHole" })
		{
			FieldInfo field = typeof(avatarMng).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
			field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		}
		CoreVirtualTown.LoadedObjects.Clear();
		CoreVirtualTown.AllQuests.Clear();
		CoreVirtualTown.LastIDQuest = 0;
		Input.axes.Clear();
		Log.Clear();
		Debug.Output = Log.Add;
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Host.Execute(command);
	}

	public static GameObject Obj(string path) { return Host.Resolve(path); }
	public static T Get<T>(string path) { return Host.Resolve(path).GetComponent<T>(); }

	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	public const string Answers = "Main Camera/DialogueWindow/answersScrollView/Table/";
	public const string Rows = "Main Camera/DialogueWindow/mainTextScrollView/Table";
	public const string Panel = "Town_module/UploadBuildings/";

	/// <summary>The texts of the dialogue window's main table, in order.</summary>
	public static List<string> RowTexts()
	{
		List<string> texts = new List<string>();
		foreach (Transform row in Obj(Rows).transform)
			texts.Add(row.GetComponent<UILabel>().text);
		return texts;
	}

	/// <summary>Town level with its first frame run (Start).</summary>
	public static void Town()
	{
		Start("centralScene");
		Run("frames 1");
	}

	/// <summary>A zip in a temporary folder holding the given members.</summary>
	public static string Zip(params string[] nameAndText)
	{
		string path = Path.Combine(Path.GetTempPath(), "town-test-" + Guid.NewGuid().ToString("N") + ".zip");
		using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			for (int i = 0; i < nameAndText.Length; i += 2)
				using (Stream s = zip.CreateEntry(nameAndText[i]).Open())
				{
					byte[] bytes = Encoding.UTF8.GetBytes(nameAndText[i + 1]);
					s.Write(bytes, 0, bytes.Length);
				}
		return path;
	}

	public const string Cube = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\nf 1 3 2\n";
}
