/*
 * Calls the town core's static API directly, without a scene: quest creation and lookup, quest
 * conditions, citizen statuses, dialogue copying, the town's own citizen and building owner paths.
 * The constructor runs Game.Reset before each test, because xUnit makes a new instance for every
 * test, so the quest list and id counter start empty. Reset does not clear the Citizens or
 * ActiveCitizens lists, which the tests read.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using VirtualTownEngine;
using VirtualTownEngine.QuestSystem;
using VirtualTownEngine.DialogueEngineNS;
using Xunit;

// The town core's public calls.
public class TownCoreTests
{
	public TownCoreTests() { Game.Reset(); }

	[Fact]
	public void QuestsGetUniqueIdsAndAreFoundBySignatureAndTitle()
	{
		Citizen who = new Citizen();
		QuestAtom first = CoreVirtualTown.ProduceFromTownQuest(who, QuestType.SingleElement, "Деталь робота", 2);
		QuestAtom second = CoreVirtualTown.ProduceFromTownQuest(who, QuestType.SingleElement, "Пароль", 0);
		QuestAtom third = CoreVirtualTown.ProduceFromTownQuest(who, QuestType.SingleElement, "Луноход", 0);

		// After a reset, ids count up from 1 in the order quests are made.
		Assert.Equal(new[] { 1, 2, 3 }, new[] { first.QuestID, second.QuestID, third.QuestID });
		Assert.Equal("IGR0WL2FL0FC0ID1", first.IDSignature);
		// The quest's sender is the first citizen, which is the town itself.
		Assert.Same(CoreVirtualTown.Citizens[0], first.Sender);
		Assert.Same(third, CoreVirtualTown.GetCitizensQuest(who, third.IDSignature));
		Assert.Same(second, CoreVirtualTown.GetCitizensQuest(who, second.IDSignature));
		Assert.True(CoreVirtualTown.CitizenHaveQuest(who, first.IDSignature));
		// An unknown signature finds nothing, and so does another citizen.
		Assert.False(CoreVirtualTown.CitizenHaveQuest(who, "IGR0WL0FL0FC0ID99"));
		Assert.False(CoreVirtualTown.CitizenHaveQuest(new Citizen(), first.IDSignature));
		// Titles match regardless of case and of spaces around them.
		Assert.Same(first, CoreVirtualTown.GetCitizensQuestByTittle(who, "  деталь РОБОТА "));
		Assert.Null(CoreVirtualTown.GetCitizensQuestByTittle(who, "Нет такого"));
	}

	[Fact]
	public void FirstIdFollowsTheHighestExisting()
	{
		Citizen who = new Citizen();
		CoreVirtualTown.ProduceFromTownQuest(who, QuestType.SingleElement, "a", 0);
		CoreVirtualTown.ProduceFromTownQuest(who, QuestType.SingleElement, "b", 0);
		// With the counter reset to 0 while quests 1 and 2 still exist, the next id follows the
		// highest, giving 3 and then 4.
		CoreVirtualTown.LastIDQuest = 0;
		Assert.Equal(3, CoreVirtualTown.GetUniqueIDForQuest());
		Assert.Equal(4, CoreVirtualTown.GetUniqueIDForQuest());
	}

	[Fact]
	public void QuestIsCompleteOnceEveryEndingConditionIsExecuted()
	{
		QuestAtom quest = CoreVirtualTown.ProduceFromTownQuest(new Citizen(), QuestType.SingleElement, "q", 0);
		// A quest with no ending conditions counts as complete.
		Assert.True(quest.isComplite);
		quest.AddConditionEnding(SignCondition.ReachChoise, 2, "");
		quest.AddConditionEnding(SignCondition.GetingState, 1, "");
		// Only ending conditions decide completion: this getting condition is never executed yet
		// does not hold the quest back, and it is not found among the ending ones.
		quest.AddConditionGeting(SignCondition.LevelIsRight, 5, "");
		Assert.False(quest.isComplite);
		quest.GetConditionalsEndingByType(SignCondition.ReachChoise)[0].isExecuted = true;
		Assert.False(quest.isComplite);
		quest.GetConditionalsEndingByType(SignCondition.GetingState)[0].isExecuted = true;
		Assert.True(quest.isComplite);
		Assert.Empty(quest.GetConditionalsEndingByType(SignCondition.LevelIsRight));
	}

	[Fact]
	public void ConditionsCompareByValueAndIssueQuestMakesOne()
	{
		QuestAtom quest = CoreVirtualTown.ProduceFromTownQuest(new Citizen(), QuestType.SingleElement, "q", 0);
		QuestCondition level = CustomQuest.IssueQuest(quest, SignCondition.LevelIsRight, 3, "");
		Assert.Equal(SignCondition.LevelIsRight, level.signType);
		Assert.Equal(3, level.ConditionValue);
		Assert.False(level.isExecuted);

		// Two conditions are equal when type and value both match, so 3 against 3 is equal but 4,
		// or another type, is not.
		Assert.True(level.EqualCondition(CustomQuest.IssueQuest(quest, SignCondition.LevelIsRight, 3, "")));
		Assert.False(level.EqualCondition(CustomQuest.IssueQuest(quest, SignCondition.LevelIsRight, 4, "")));
		Assert.False(level.EqualCondition(CustomQuest.IssueQuest(quest, SignCondition.GetingState, 3, "")));
		Citizen person = new Citizen();
		// A person value matches the same citizen object.
		Assert.True(CustomQuest.IssueQuest(quest, SignCondition.PersonPositive, person, "")
			.EqualCondition(CustomQuest.IssueQuest(quest, SignCondition.PersonPositive, person, "")));
		// A time condition keeps the time it was made, not the value given.
		Assert.IsType<System.DateTime>(CustomQuest.IssueQuest(quest, SignCondition.ReachTime, "завтра", "").ConditionValue);
	}

	[Fact]
	public void StatusesAreNormalisedAndTheFirstAddWins()
	{
		StatusHandler statuses = new Citizen().ctzStatuses;
		// Names are trimmed and upper-cased and values trimmed and lower-cased, so " ДА " is
		// stored as "да". A second add under the same name keeps the first value.
		statuses.AddStatus(" Обучалка ", " ДА ");
		statuses.AddStatus("обучалка", "нет");
		Assert.Equal("ОБУЧАЛКА", statuses["  обучалка"].stName);
		Assert.Equal("да", statuses["ОБУЧАЛКА"].stValue);
		Assert.Null(statuses["Другое"]);

		// The indexer's setter replaces the value with a normalised one, while setting null leaves
		// the status in place.
		statuses["Обучалка"] = new StatusMember("Обучалка", "Потом");
		Assert.Equal("потом", statuses["обучалка"].stValue);
		statuses["Обучалка"] = null;
		Assert.Equal("потом", statuses["обучалка"].stValue);

		// An update drops the destroyable statuses whose time has passed.
		statuses.AddStatus("Прошло", "1", 5);
		// At town time 10 the status given 5 is dropped and the one given 20 kept, and the one
		// marked false is kept whatever its time. The time goes back to 0 so other tests see the
		// start value.
		statuses.AddStatus("Идёт", "1", 20);
		statuses.AddStatus("Вечное", "1", 5, false);
		CoreVirtualTown.TownTime = 10;
		statuses.StatusUpdate();
		CoreVirtualTown.TownTime = 0;
		Assert.Null(statuses["Прошло"]);
		Assert.NotNull(statuses["Идёт"]);
		Assert.NotNull(statuses["Вечное"]);
	}

	[Fact]
	public void ADialogueCopyHasItsOwnPhrasesWithTheirPictures()
	{
		UI2DSprite picture = new GameObject("picture").AddComponent<UI2DSprite>();
		SolidDialogue dialogue = new SolidDialogue();
		dialogue.DialogueName = "Робот";
		dialogue.isDialogueFinish = true;
		dialogue.CallBackFunc = (item, answer) => { };
		// AddItem returns the phrase it made, carrying the picture it was given.
		Assert.Same(picture, dialogue.AddItem("Привет!", "Да", picture).Picture);
		DialogueMember second = dialogue.AddItem("Помоги?", 1, 0, 0, "Нет", picture);
		Assert.Same(picture, second.Picture);

		// The copy takes the name, the finish flag and the same callback delegate. Each phrase
		// becomes a new object owned by the copy, with the same text, ids, picture and answers,
		// while the source keeps its own phrases.
		SolidDialogue copy = dialogue.CopyTo();
		Assert.Equal("Робот", copy.DialogueName);
		Assert.True(copy.isDialogueFinish);
		Assert.Same(dialogue.CallBackFunc, copy.CallBackFunc);
		DialogueMember copied = copy.GetItem(1);
		Assert.NotSame(second, copied);
		Assert.Same(copy, copied.OwnerDlg);
		Assert.Equal(new object[] { "Помоги?", 1, 0, 0, picture }, new object[] { copied.Text, copied.groupID, copied.groupOwner, copied.answerOwner, copied.Picture });
		Assert.Equal(new[] { "Нет" }, copied.AnswerItems);
		Assert.Same(dialogue, second.OwnerDlg);
		Assert.Equal(2, dialogue.ItemsCount);
	}

	[Fact]
	public void TheTownHasAllRightsAndANewCitizenNone()
	{
		Citizen town = CoreVirtualTown.Citizens[0];
		Assert.Equal("Gcuptown", town.ctzName);
		// The town citizen has level 9999999, while a new citizen starts at 0 and is added to the
		// active list when it is created.
		Assert.Equal(9999999, town.ctzLevelAssign);
		Citizen newcomer = new Citizen();
		Assert.Equal(0, newcomer.ctzLevelAssign);
		Assert.Contains(newcomer, CoreVirtualTown.ActiveCitizens);
	}

	[Fact]
	public void BuildingOwnerIsThePathBelowTheRoot()
	{
		GameObject root = new GameObject("Town");
		GameObject area = new GameObject("Area");
		area.transform.parent = root.transform;
		GameObject plot = new GameObject("Plot");
		plot.transform.parent = area.transform;
		// The owner is the path of names below the root, leaving the root out; the root itself
		// gives an empty string.
		Assert.Equal("Area/Plot", new TownBuilding(plot).Owner);
		Assert.Equal(string.Empty, new TownBuilding(root).Owner);
	}
}
