// Stand-in for CharacterGenerator, the character-customisation sample the cabinet uses: characters "female"
// and "male", one element picked per body part, a config as text ("male|hair-2|face-1|..."). The art is a
// blank placeholder: each element is an empty child object of the character.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterGenerator
{
	static readonly string[] characters = { "female", "male" };
	static readonly string[] parts = { "face", "hair", "top", "pants", "shoes" };
	const int elementsPerPart = 3;
	static readonly System.Random random = new System.Random();

	string character;
	Dictionary<string, string> elements;

	/// <summary>The shared resources are at hand at once here.</summary>
	public static bool ReadyToUse { get { return true; } }
	public bool ConfigReady { get { return elements != null; } }
	public float CurrentConfigProgress { get { return ConfigReady ? 1f : 0f; } }

	public static CharacterGenerator CreateWithRandomConfig()
	{
		return CreateWithRandomConfig(characters[random.Next(characters.Length)]);
	}

	public static CharacterGenerator CreateWithRandomConfig(string character)
	{
		CharacterGenerator g = new CharacterGenerator();
		g.character = character;
		g.PickElements(string.Empty);
		return g;
	}

	/// <summary>Reads a config that GetConfig wrote; a part it does not name gets a random element.</summary>
	public static CharacterGenerator CreateWithConfig(string config)
	{
		string[] fields = config.Split('|');
		CharacterGenerator g = new CharacterGenerator();
		g.character = fields[0];
		g.PickElements(string.Join("|", fields.Skip(1)));
		return g;
	}

	void PickElements(string config)
	{
		elements = new Dictionary<string, string>();
		foreach (string part in parts)
			elements[part] = part + "-" + (random.Next(elementsPerPart) + 1);
		foreach (string element in config.Split('|'))
		{
			string part = element.Split('-')[0];
			if (elements.ContainsKey(part)) elements[part] = element;
		}
	}

	public string GetConfig()
	{
		return character + "|" + string.Join("|", parts.Select(p => elements[p]));
	}

	/// <summary>Switches to the next (or previous) character with a random config.</summary>
	public void ChangeCharacter(bool next)
	{
		int i = Array.IndexOf(characters, character) + (next ? 1 : -1);
		character = characters[(i + characters.Length) % characters.Length];
		PickElements(string.Empty);
	}

	/// <summary>A new character object, named after the character, with its animation clips.</summary>
	public GameObject Generate()
	{
		GameObject root = new GameObject(character);
		Animation animation = root.AddComponent<Animation>();
		animation.AddClip("walk", 1f);
		animation.AddClip("idle", 2f);
		return Generate(root);
	}

	/// <summary>Puts the current elements on an existing character in place of the old ones.</summary>
	public GameObject Generate(GameObject root)
	{
		foreach (Transform child in root.transform) UnityEngine.Object.Destroy(child.gameObject);
		foreach (string part in parts)
			new GameObject(elements[part]).transform.parent = root.transform;
		return root;
	}
}
