/*
 * Pairs a scene component with a town building and a dialogue, with an empty virtual dialogue
 * method, and defines the serializable base for town objects: access and visibility levels, a
 * quest flag and an owning quest.
 */
using UnityEngine;
using VirtualTownEngine;

public class CustomTownHandler : MonoBehaviour
{
	public TownBuilding townObject;
	public VirtualTownEngine.DialogueEngineNS.SolidDialogue dialogue;

	void Start()
	{
	}
	
	void Update ()
	{
	}

	protected virtual void DialogueHandler (VirtualTownEngine.DialogueEngineNS.DialogueMember dlgItem, int answer)
	{ 
	}
}

namespace VirtualTownEngine
{
	[System.Serializable]
	public class CustomTownObject
	{
		private bool fQuested;
		private int fLevelAccess;
		private int fLevelVisible;
		public int LevelVisible;
		public QuestSystem.CustomQuest QuestOwner;

		public int LevelAccess
		{
			get {return fLevelAccess;}
			set {}
		}

		public bool isQuested
		{
			get {return fQuested;}
			set {fQuested = value;}
		}

		/// <summary>
		/// True when the citizen's level from the rights table is at least the access level; equal
		/// counts.
		/// </summary>
		private bool GetRightLevel (Citizen Inquaerer)
		{
			if (Inquaerer.ctzLevelAssign >= fLevelAccess)
				return true;
			else
				return false;
		}
	}
}
