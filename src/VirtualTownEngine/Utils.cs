/*
 * Core town state and quests. Citizens register themselves as active when built, and the static
 * CoreVirtualTown registry keeps citizens, their rights, placed models and each citizen's quests;
 * its static constructor puts a town citizen at index 0, which later serves as sender for town
 * quests and system messages. A build request goes through OnEventOccur, which stores a copy of
 * the LoadedObjectItem and calls SetupBuildingInTown to hang an OBJ loader under the scene object
 * the building names, and TownRebuild replays that stored list. Quests are QuestAtom objects with
 * ending conditions, numbered by GetUniqueIDForQuest and found by signature or title.
 */
#pragma warning disable 0219
#pragma warning disable 0168
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#region CoreCode

namespace VirtualTownEngine
{		
	[Serializable]
	public class Citizen : CustomTownObject
	{
		public string ctzName;
		public StatusHandler ctzStatuses;
		public List<string> ctzSessionMessages = new List<string>();
		public string ctzSessionID;
		public string ctzDiviz;
		public string ctzObjectsOwner;		
		/// <summary>
		/// Read from CoreVirtualTown's rights table on each access; a citizen with no entry there
		/// has level 0.
		/// </summary>
		public int ctzLevelAssign
		{
			get {return CoreVirtualTown.GetCitizenRight(this);}
		}
		public string ctzAvatarConfig;

		public avatarMng ctzAvatarMenager;

		private bool fActive = false;
		public bool isActive 
		{
			get {return fActive; }
			set {fActive = value;}
		}

		/// <summary>
		/// Each new citizen gets a session ID, its own StatusHandler and a place in the active
		/// list; if this is the first use of CoreVirtualTown, its static constructor runs here.
		/// </summary>
		public Citizen ()
		{
			ctzSessionID = GetSessionID();
			ctzStatuses = new StatusHandler(this);
			
			CoreVirtualTown.AddActiveCitizen(this);
		}
		
		/// <summary>
		/// Returns the same fixed text on every call.
		/// </summary>
		public static string GetSessionID ()
		{
			return "15151-5f5ee-ss551-eef55-eq512";			
		}
	}
		
	/// <summary>
	/// Everything needed to place an uploaded model: unpacked archive, per-file byte ranges, owner,
	/// target point and placement vectors.
	/// </summary>
	[Serializable]
	public class LoadedObjectItem
	{
		public MemoryStream unpackedStream;
		public List<unzipFileInfo> unzipMembers;
		public Citizen Owner;
		
		[SerializeField]
		public CustomTownObject TownPoint;

		public string URLmodel = string.Empty;
		public string URLgame = string.Empty;
		public string nameObject = "Gcuptown object #";
		public Vector3 offsetModel;
		public Vector3 rotateModel;
		public Vector3 scaleModel;

		public LoadedObjectItem ()
		{
			unpackedStream = null;
			// Starts with no stream, so SetupBuildingInTown ignores an item built this way until
			// one is set.
			unzipMembers = new List<unzipFileInfo>();
			Owner = null;
			TownPoint = null;
		}
		
		/// <summary>
		/// Shallow copy: stream, member list, owner and town point are shared with copyItem, and
		/// the vectors are copied as values.
		/// </summary>
		public LoadedObjectItem (LoadedObjectItem copyItem)
		{
			unpackedStream = copyItem.unpackedStream;
			unzipMembers = copyItem.unzipMembers;
			Owner = copyItem.Owner;
			TownPoint = copyItem.TownPoint;
			URLmodel = copyItem.URLmodel;
			URLgame = copyItem.URLgame;
			nameObject = copyItem.nameObject;
			offsetModel = copyItem.offsetModel;
			rotateModel = copyItem.rotateModel;
			scaleModel = copyItem.scaleModel;
		}
	}

	
	public static class CoreVirtualTown
	{
		/// <summary>
		/// Index 0 holds the town citizen from the static constructor; ProduceFromTownQuest and the
		/// build error message rely on that slot.
		/// </summary>
		[SerializeField]
		public static List<Citizen> Citizens;
		
		public static List<Citizen> ActiveCitizens;
		
		[SerializeField]
		private static Dictionary<Citizen, int> CitizensRights;
		
		[SerializeField]
		public static Dictionary<Citizen, List<QuestSystem.CustomQuest>> AllQuests;
		
		/// <summary>
		/// 0 means not yet seeded from existing quests; see GetUniqueIDForQuest.
		/// </summary>
		[SerializeField]
		public static int LastIDQuest = 0;

		[SerializeField]
		public static List<LoadedObjectItem> LoadedObjects;

		[SerializeField]
		public static long TownTime = -1;
		
		static CoreVirtualTown ()
		{
			// Creating a Citizen here re-enters this class through AddActiveCitizen before the
			// lists exist, which is why AddActiveCitizen creates ActiveCitizens itself, and the
			// list it made, holding the town, is kept.
			Citizen inlinePerson = new Citizen();
			inlinePerson.ctzName = "Gcuptown";
			inlinePerson.LevelAccess = 9999999;
			inlinePerson.isActive = true;
			
			Citizens = new List<Citizen>();
			if (ActiveCitizens == null)
				ActiveCitizens = new List<Citizen>();
			CitizensRights = new Dictionary<Citizen, int>();
			LoadedObjects = new List<LoadedObjectItem>();
			AllQuests = new Dictionary<Citizen, List<VirtualTownEngine.QuestSystem.CustomQuest>>();
			
			Citizens.Insert(0, inlinePerson);
			// The town citizen's ctzLevelAssign comes from this entry.
			CitizensRights.Add(inlinePerson, 9999999);

			TownTime = 0;
		}
		
		public static void AddActiveCitizen (Citizen who)
		{
			if (ActiveCitizens == null)
				ActiveCitizens =  new List<Citizen>();
			
			// A reference already in the list is not added again.
			if (!ActiveCitizens.Contains(who))
				ActiveCitizens.Add(who);
		}
		
		public static int GetCitizenRight (Citizen who)
		{
			if (CitizensRights.ContainsKey(who))
				return CitizensRights[who];
			else
				return 0;
		}

		/// <summary>
		/// Returns without effect on a null item, a missing stream or member list, a null point, an
		/// occupied point outside a rebuild, or when no scene object has the building's Owner as
		/// name. Otherwise it adds a "buildingObj" child with the item's offset, Euler rotation and
		/// scale, gives it an OBJ loader over the shared stream, marks the point busy and hides the
		/// "helper" and "triggerer" children.
		/// </summary>
		private static void SetupBuildingInTown (LoadedObjectItem Item, bool aTownRebuild = false)
		{
			if (Item == null)
				return;
			
			if (Item.unpackedStream == null || Item.unzipMembers == null)
				return;

			if (Item.TownPoint == null)
				return;

			TownBuilding tblInfo = Item.TownPoint as TownBuilding;
			if (!aTownRebuild && tblInfo.isBusy)
				return;
			
			GameObject foundObj = GameObject.Find(tblInfo.Owner);
			if (foundObj == null)
				return;
			
			GameObject newModelSpace = new GameObject("buildingObj");
			newModelSpace.transform.parent = foundObj.transform;
			newModelSpace.transform.localPosition = Item.offsetModel;
			newModelSpace.transform.localRotation = Quaternion.Euler(Item.rotateModel);
			// A zero scale becomes (1,1,1); e.g. (0,0,0) becomes (1,1,1), while (2,2,2) is kept.
			newModelSpace.transform.localScale = (Item.scaleModel == Vector3.zero) ? Vector3.one : Item.scaleModel;

			OBJ newGenerator = newModelSpace.AddComponent<OBJ>();
			newGenerator.fromMemoryStream = Item.unpackedStream;
			newGenerator.objPath = "memory";
			newGenerator.unzipMembers = Item.unzipMembers;
			newGenerator.EnforceSingleObj = true;
			newGenerator.enabled = true;

			tblInfo.isBusy = true;

			Transform deactiveObj = foundObj.transform.FindChild("helper");
			if(deactiveObj)
			{
				deactiveObj.gameObject.SetActive(false);
			}
			
			Transform deactiveObj2 = foundObj.transform.FindChild("triggerer");
			if(deactiveObj2)
			{
				deactiveObj2.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Places every stored item again with the busy check off, so each call adds another
		/// buildingObj per item.
		/// </summary>
		public static bool TownRebuild ()
		{
			if (LoadedObjects.Count > 0 )
			{
				foreach (LoadedObjectItem item in LoadedObjects)
				{
					SetupBuildingInTown(item,true);
				}
			}

			return true;
		}

		/// <summary>
		/// A null sender is ignored. For BuildingEngRequest, a first parameter that is exactly a
		/// LoadedObjectItem (derived types are rejected) is stored as a copy for TownRebuild and
		/// the original is placed, so an item for a busy point is still stored. With no parameters
		/// the town citizen sends a SystemNeedMessage naming the sender; a first parameter of
		/// another type is dropped without a message.
		/// </summary>
		public static void OnEventOccur (object Sender, TypeTownEvents TypeEvent, CallbackEventHandler callBack, params object[] Param)
		{	
			if (Sender == null)
				return;
			
			switch (TypeEvent)
			{	
				case TypeTownEvents.SystemNeedMessage:
				{
					if (Param != null && Param.Length > 0)
					{
						Citizen Dummy = Sender as Citizen;
						
						return;
					}
					
					return;
				}
					
				case TypeTownEvents.BuildingEngRequest:
				{
					if (Param != null && Param.Length > 0)
					{
						if (Param[0] != null && Param[0].GetType() == typeof(LoadedObjectItem))
						{
							LoadedObjectItem Item = Param[0] as LoadedObjectItem;
							
							LoadedObjects.Add(new LoadedObjectItem(Item));
							SetupBuildingInTown(Item);
						}
					}
					else
						OnEventOccur(CoreVirtualTown.Citizens[0], 
						             TypeTownEvents.SystemNeedMessage, null, 
						             Sender, "TextMessage", "Неверная модель или ошибка загрузки!");
					
					return;
				}
				
				default:
					return;
			}
		}
		
		/// <summary>
		/// Adds the quest to the recipient's list, creating the list on first use.
		/// </summary>
		public static VirtualTownEngine.QuestSystem.QuestAtom ProduceQuestFor (CustomTownObject Sender, Citizen aRecipient, VirtualTownEngine.QuestSystem.QuestType aType,
		                                                                       string title, int aQstLevel)
		{
			// The QuestAtom constructor draws the next quest ID, so each call uses one ID.
			VirtualTownEngine.QuestSystem.QuestAtom quest = new VirtualTownEngine.QuestSystem.QuestAtom();
			quest.Tittle = title;
			quest.TypeQuest = aType;
			quest.QuestWeightLevel = aQstLevel;
			quest.Sender = Sender;
			
			if (!AllQuests.ContainsKey(aRecipient))
			{
				List<VirtualTownEngine.QuestSystem.CustomQuest> newList = new List<VirtualTownEngine.QuestSystem.CustomQuest>();
				newList.Add(quest);
				
				AllQuests.Add(aRecipient, newList);
			}
			else
				AllQuests[aRecipient].Add(quest);
			
			return quest;
		}
		
		public static VirtualTownEngine.QuestSystem.QuestAtom ProduceFromTownQuest (Citizen aRecipient, VirtualTownEngine.QuestSystem.QuestType aType,
		                                                                            string title, int aQstLevel)
		{
			// Citizens[0] is the town citizen, used here as sender.
			return ProduceQuestFor(CoreVirtualTown.Citizens[0], aRecipient, aType, title, aQstLevel);			
		}
		
		public static bool CitizenHaveQuest (Citizen aOwner, string aIdSignature)
		{
			if (GetCitizensQuest(aOwner, aIdSignature) != null)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Matches on IDSignature, so group, weight, level, clan and ID must all agree; returns the
		/// first match, or null when the citizen has no list or nothing matches.
		/// </summary>
		public static VirtualTownEngine.QuestSystem.CustomQuest GetCitizensQuest (Citizen aOwner, string aIdSignature)
		{
			if (AllQuests.ContainsKey(aOwner) && AllQuests[aOwner] != null)
			{
				foreach (QuestSystem.CustomQuest item in AllQuests[aOwner])
				{
					if ((item as VirtualTownEngine.QuestSystem.QuestAtom).IDSignature == aIdSignature)
						return item;
				}
				
				return null;
			}
			else
				return null;
		}
		
		/// <summary>
		/// Titles are trimmed and compared case-insensitively, so " Find Key" finds "find key"; the
		/// first match wins.
		/// </summary>
		public static VirtualTownEngine.QuestSystem.CustomQuest GetCitizensQuestByTittle (Citizen aOwner, string tittle)
		{
			if (AllQuests.ContainsKey(aOwner) && AllQuests[aOwner] != null)
			{
				foreach (QuestSystem.CustomQuest item in AllQuests[aOwner])
				{
					if ((item as VirtualTownEngine.QuestSystem.QuestAtom).Tittle.Trim().ToLower() == tittle.Trim().ToLower())
						return item;
				}
				
				return null;
			}
			else
				return null;
		}
		
		/// <summary>
		/// The first call takes the highest existing ID plus one; each later call stores and returns
		/// the next one. Example: existing IDs 3 and 7 give 8, then 9, 10...
		/// </summary>
		public static int GetUniqueIDForQuest ()
		{
			if (LastIDQuest == 0)
			{
				List<int> buffArr = new List<int>();
				
				foreach (KeyValuePair<Citizen, List<QuestSystem.CustomQuest>> item in AllQuests)
				{
					foreach (QuestSystem.CustomQuest quest in item.Value)
					{
						buffArr.Add((quest as QuestSystem.QuestAtom).QuestID);
					}
				}
				
				if (buffArr.Count > 0)
				{
					// Sorted ascending, so the last element is the highest ID.
					buffArr.Sort();
					LastIDQuest = buffArr[buffArr.Count - 1] + 1;
					return LastIDQuest;
				}
				else
				{
					// With no quests at all, numbering starts at 1.
					LastIDQuest = 1;
					return LastIDQuest;
				}
			}
			else
				return ++LastIDQuest;
		}
		
		
	}
}

namespace VirtualTownEngine
{
	namespace QuestSystem
	{
		/// <summary>
		/// The value lives in the field chosen by signType, so signType must be set before
		/// ConditionValue, as IssueQuest and the Add methods do.
		/// </summary>
		public class QuestCondition
		{
			public SignCondition signType; 
			public string LevelClassificator;
			public bool isExecuted = false;
			
			private DateTime dateTime;
			private int level;
			private string information;
			private Citizen person;
			private int choise; // для диалогов
			private CustomTownObject objectBag;
			private CustomTownObject location;
			private int state; // состояния
			
			public object ConditionValue 
			{
				get { return GetConditionValue(); }
				set { SetConditionValue(value); }
			}
			
			private void SetConditionValue (object value)
			{
				switch(signType)
				{
				// ReachTime ignores the given value and records the current time.
				case SignCondition.ReachTime: 			dateTime = System.DateTime.Now; break;
				// Unboxing needs the exact type: an int here, while a boxed long or a string
				// throws InvalidCastException.
				case SignCondition.LevelIsRight:		level = (int) value; break;
				case SignCondition.ReachInformation:	information = (string) value; break;	
				case SignCondition.PersonPositive:
				case SignCondition.PersonNegative:		person = (Citizen) value; break;
				case SignCondition.ReachChoise:			choise = (int) value; break;
				case SignCondition.ObjectInBag:			objectBag = (CustomTownObject) value; break;
				case SignCondition.ReachLocation:		location = (CustomTownObject) value; break;
				case SignCondition.GetingState:			state = (int) value; break;
				}
				
			}
			
			private object GetConditionValue ()
			{
				switch(signType)
				{
				case SignCondition.ReachTime: 			return dateTime;
				case SignCondition.LevelIsRight:		return level;
				case SignCondition.ReachInformation:	return information;
				case SignCondition.PersonPositive:
				case SignCondition.PersonNegative:		return person;
				case SignCondition.ReachChoise:			return choise;
				case SignCondition.ObjectInBag:			return objectBag;
				case SignCondition.ReachLocation:		return location;
				case SignCondition.GetingState:			return state;
				// Signs without a case read as null.
				default: return null;
				}
			}
			
			/// <summary>
			/// Values are compared by value, so two conditions with the same level, choice or state
			/// are equal.
			/// </summary>
			public bool EqualCondition (QuestCondition aIncome)
			{
				// Two ReachTime conditions each hold their own set time, so they match only if
				// both were set at the same instant.
				if (aIncome.signType == signType && object.Equals(aIncome.ConditionValue, ConditionValue))
					return true;
				else
					return false;
			}
		}
		
		/// <summary>
		/// Shared quest data; QuestAtom builds its IDSignature from these fields.
		/// </summary>
		public class CustomQuest
		{
			public QuestType TypeQuest = QuestType.SingleElement;
			public int ForLevel = 0;
			public int ForClan = 0;
			public int QuestGroup = 0;
			public int QuestWeightLevel = 0;
			public bool isTypeSymbol = false;
			public CustomTownObject Sender;
			
			/// <summary>
			/// Returns a new unexecuted condition with the value stored by sign; it is not added to
			/// any quest's lists.
			/// </summary>
			public static QuestCondition IssueQuest (CustomQuest aOwner, SignCondition aSign, object aValue, string aAdditionalSignature)
			{
				QuestCondition condit = new QuestCondition();
				condit.isExecuted = false;
				condit.signType = aSign;
				condit.ConditionValue = aValue;
				
				return condit;
			}
		}
		
		/// <summary>
		/// A quest with entry and ending conditions and an optional next step; its ID is fixed at
		/// construction.
		/// </summary>
		public class QuestAtom : CustomQuest
		{
			public string Tittle;
			public string Detail;
			
			private List<QuestCondition> fConditionGeting = new List<QuestCondition>();
			private List<QuestCondition> fConditionEnding = new List<QuestCondition>();
			private int fID;
			private bool fAborted = false;
			
			private QuestAtom fNextStep = null;
			public QuestAtom NextStep
			{
				get {return fNextStep;}
				set {fNextStep = value;}
			}
			
			public int QuestID 
			{
				get {return fID;}
			}
			
			/// <summary>
			/// True when not aborted and every ending condition is executed; an atom with no ending
			/// conditions counts as complete.
			/// </summary>
			public bool isComplite 
			{
				get 
				{
					if (fAborted)
						return false;
					
					foreach (QuestCondition item in fConditionEnding)
					{
						if (item.isExecuted == false)
							return false;
					}
					
					return true;
				}
			}
			
			public string IDSignature 
			{
				get 
				{
					string retStr = string.Empty;
					retStr += (!this.isTypeSymbol) ? "I" : "T" ;
					retStr += "GR" + QuestGroup;
					retStr += "WL" + QuestWeightLevel;
					retStr += "FL" + ForLevel;
					retStr += "FC" + ForClan;
					retStr += "ID" + fID;
					
					
					return retStr;
				}
			}
			
			public QuestAtom ()
			{
				// An ID is drawn even if the quest never reaches AllQuests, so stored IDs may have
				// gaps.
				fID = CoreVirtualTown.GetUniqueIDForQuest();
				fNextStep = null;
				isTypeSymbol = false;
			}
			
			/// <summary>
			/// Sign is set before value so the setter stores it in the matching field.
			/// </summary>
			public void AddConditionEnding (SignCondition aSign, object aValue, string aAdditionSignature)
			{
				QuestCondition condit = new QuestCondition();
				condit.isExecuted = false;
				condit.signType = aSign;
				condit.ConditionValue = aValue;
				
				fConditionEnding.Add(condit);
			}
			
			public void AddConditionGeting (SignCondition aSign, object aValue, string aAdditionSignature)
			{
				QuestCondition condit = new QuestCondition();
				condit.isExecuted = false;
				condit.signType = aSign;
				condit.ConditionValue = aValue;
				
				fConditionGeting.Add(condit); 
			}
			
			/// <summary>
			/// Returns a new array of the same condition objects, so marking one executed affects
			/// isComplite.
			/// </summary>
			public QuestCondition[] GetConditionalsEndingByType (SignCondition aType)
			{
				List<QuestCondition> buffArray = new List<QuestCondition>();
				
				foreach(QuestCondition item in fConditionEnding)
				{
					if (item.signType == aType)
						buffArray.Add(item);
				}
				
				return buffArray.ToArray();
			}
		}
	}
}

#endregion
