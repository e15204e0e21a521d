using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the game from typed commands, one a line, starting at level "intro".
/// </summary>
static class Program
{
	static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Host.Execute(line);
	}
}

/// <summary>
/// The player's input and the host's view of the scene: runs frames, delivers triggers, clicks and
/// hovers, sets input, and shows what is on screen.
/// </summary>
public static class Host
{
	public static void Start(string level = "intro")
	{
		Engine.LevelBuilder = Levels.Build;
		Engine.LoadLevel(level);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	/// <summary>An active object by the path the scripts' Find takes, else any object by its full path.</summary>
	public static GameObject Resolve(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go) return go;
		string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
		foreach (GameObject root in Engine.Roots)
		{
			if (root.name != parts[0]) continue;
			Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ');
		string command = words[0];
		string rest = line.Trim().Substring(command.Length).Trim();
		try
		{
			switch (command)
			{
				case "": return;
				case "frames": Frames(int.Parse(rest)); return;
				case "mouse":
					(words[1] == "down" ? Input.mouseDown : Input.mouseUp).Add(int.Parse(words[2]));
					return;
				case "key": Input.keysUp.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest)); return;
				case "axis": Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture); return;
				case "show":
					if (rest == string.Empty) ShowScreen(); else Show(Find(rest));
					return;
			}
			if (command == "hover")
			{
				bool off = rest.EndsWith(" off");
				Deliver(Find(off ? rest.Substring(0, rest.Length - 4) : rest), "OnHover", !off);
				return;
			}
			if (Array.IndexOf(new[] { "enter", "click", "type", "pick", "set" }, command) < 0)
			{
				Console.WriteLine("unknown command: " + command);
				return;
			}
			// The others name an object, then what is done to it; object names may hold spaces.
			string path = PathOf(rest);
			GameObject target = Find(path);
			string value = rest.Substring(path.Length).Trim();
			switch (command)
			{
				case "enter":
					GameObject player = GameObject.FindGameObjectsWithTag("Player").FirstOrDefault();
					if (player == null) { Console.WriteLine("no player in this level"); return; }
					player.transform.position = target.transform.position;
					Deliver(target, "OnTriggerEnter", player.GetComponent<Collider>());
					return;
				case "click": Deliver(target, "OnClick", null); return;
				case "type": target.GetComponent<UIInput>().value = value; return;
				case "pick": target.GetComponent<UIPopupList>().value = value; return;
				default: Set(target, value); return;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException || e is OverflowException)
		{
			Console.WriteLine("cannot do \"" + line.Trim() + "\": " + e.Message);
		}
	}

	// The longest leading run of words that names an object.
	static string PathOf(string rest)
	{
		string[] words = rest.Split(' ');
		for (int n = words.Length; n > 0; n--)
		{
			string path = string.Join(" ", words, 0, n);
			if (Resolve(path) != null) return path;
		}
		return words[0];
	}

	static GameObject Find(string path)
	{
		GameObject go = Resolve(path);
		if (go == null) throw new ArgumentException("no object " + path);
		return go;
	}

	static void Deliver(GameObject target, string message, object value)
	{
		if (!target.activeInHierarchy)
			Console.WriteLine(PathTo(target) + " is not active");
		else if (!target.SendMessage(message, value))
			Console.WriteLine(PathTo(target) + " has no " + message);
	}

	// set PATH Component.member VALUE
	static void Set(GameObject target, string assignment)
	{
		string[] words = assignment.Split(new[] { ' ' }, 2);
		string[] names = words[0].Split('.');
		Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0]);
		if (component == null) throw new ArgumentException("no component " + names[0]);
		MemberInfo member = component.GetType().GetMember(names[1]).FirstOrDefault();
		FieldInfo field = member as FieldInfo;
		PropertyInfo property = member as PropertyInfo;
		if (field == null && property == null) throw new ArgumentException("no member " + words[0]);
		Type type = field != null ? field.FieldType : property.PropertyType;
		object value = words.Length < 2 || words[1] == "null" ? null : Convert.ChangeType(words[1], type, CultureInfo.InvariantCulture);
		if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
	}

	public static string PathTo(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}

	// The level, then each active and enabled label and input.
	static void ShowScreen()
	{
		Console.WriteLine("level: " + Engine.loadedLevel);
		foreach (GameObject go in Engine.AllObjects(true))
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled) Console.WriteLine(PathTo(go) + ": " + label.text);
			UIInput input = go.GetComponent<UIInput>();
			if (input != null && input.enabled) Console.WriteLine(PathTo(go) + ": " + input.value);
		}
	}

	// An object's state, transform, children and its components' public fields and properties.
	static void Show(GameObject go)
	{
		Transform t = go.transform;
		Console.WriteLine(PathTo(go) + (go.activeSelf ? " active" : " inactive") + ", position " + t.position
			+ ", rotation " + t.eulerAngles + ", scale " + t.localScale);
		if (t.childCount > 0)
			Console.WriteLine("  children: " + string.Join(", ", t.Cast<Transform>().Select(c => c.name + (c.gameObject.activeSelf ? "" : " (inactive)"))));
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			Console.WriteLine("  " + c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? " (disabled)" : ""));
			foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.DeclaringType.Namespace == "UnityEngine" && m.DeclaringType != c.GetType()) continue;
				object value;
				try
				{
					if (m is FieldInfo) value = ((FieldInfo)m).GetValue(c);
					else if (m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0) value = ((PropertyInfo)m).GetValue(c);
					else continue;
				}
				catch (TargetInvocationException) { continue; }
				Console.WriteLine("    " + m.Name + " = " + Format(value));
			}
		}
	}

	static string Format(object value)
	{
		if (value == null) return "null";
		if (value is UnityEngine.Object && !(UnityEngine.Object)value) return "null";
		if (value is Mesh) return "mesh, " + ((Mesh)value).vertices.Length + " vertices, " + ((Mesh)value).triangles.Length / 3 + " triangles";
		if (value is AnimationState)
		{
			AnimationState s = (AnimationState)value;
			return s.name + (s.enabled ? " playing" : " stopped") + ", layer " + s.layer + ", " + s.wrapMode;
		}
		if (value is UnityEngine.Object) return ((UnityEngine.Object)value).name;
		if (value is WheelFrictionCurve) return "stiffness " + Format(((WheelFrictionCurve)value).stiffness);
		if (value is MemoryStream) return "stream of " + ((MemoryStream)value).Length + " bytes";
		if (value is Delegate) return ((Delegate)value).Method.Name;
		if (value is float) return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
		if (value is IEnumerable && !(value is string))
			return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Take(12).Select(Format)) + "]";
		return value.ToString();
	}
}
