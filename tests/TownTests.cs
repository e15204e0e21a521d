/*
 * Plays the town level through the example's commands: the avatar and its control lock, the chat,
 * the advisor's message queue, and the dialogue window with the robot, plot, gates and garage
 * dialogues. Dialogues open when their trigger objects are entered. Answers are clicked by their
 * zero-based index in the answer table, so each step reads the rows and answers that click left.
 * Advisor timings are counted in frames from the town's first frame. Where the town is reloaded
 * without Game.Start, the statics of the first run carry over.
 */
using System.Linq;
using UnityEngine;
using VirtualTownEngine;
using Xunit;

// Avatar, chat, advisor, dialogue window and the four dialogues of the town.
public class TownTests
{
	static avatarMng Avatar { get { return Game.Get<avatarMng>("Player"); } }
	static sovetnikMng Advisor { get { return Game.Get<sovetnikMng>("Main Camera/Sovetnik"); } }
	/// <summary>
	/// True while the town's dialogue system reports an open dialogue.
	/// </summary>
	static bool Talking { get { return TownMenager.mainTown.dlgSystem.isOpened; } }

	static string[] AnswerTexts()
	{
		// The answer labels' texts in table order, which is the order Answer indexes.
		return Game.Obj(Game.Answers).transform.Cast<Transform>().Select(t => t.GetComponent<UILabel>().text).ToArray();
	}

	static void Answer(int number)
	{
		Game.Run("click " + Game.Answers + "answItem" + number);
	}

	[Fact]
	public void AvatarSpawnsAsUserWithItsTutorialOnceAndTheMiddleButtonLocksIt()
	{
		Game.Town();
		Assert.Equal(new Vector3(0, 1, -10), Game.Obj("Player").transform.position);
		Citizen user = Avatar.CitizenMember;
		Assert.Equal("User", user.ctzName);
		// The new user starts with the first two statuses set to 1 and the third at 0.
		Assert.Equal("1", user.ctzStatuses["Родиться в городе"].stValue);
		Assert.Equal("1", user.ctzStatuses["Обучалка Котэмурэ"].stValue);
		Assert.Equal("0", user.ctzStatuses["Изменить аватар"].stValue);
		Game.Run("frames 5");
		Assert.True(Advisor.isOpen);

		// Releasing the middle mouse button toggles the lock: the first release turns off the
		// motor, the input and both mouse looks, and the second turns them on again.
		Game.Run("mouse up 2", "frames 1");
		Behaviour[] control = { Game.Get<CharacterMotor>("Player"), Game.Get<FPSInputController>("Player"),
			Game.Get<MouseLook>("Player"), Game.Get<MouseLook>("Player/Main Camera") };
		Assert.True(Avatar.inMenage);
		Assert.All(control, c => Assert.False(c.enabled));
		Game.Run("mouse up 2", "frames 1");
		Assert.All(control, c => Assert.True(c.enabled));

		// Reloading without Game.Reset keeps this run's statics, so the tutorial advisor does not
		// open a second time.
		Host.Start("centralScene");
		Game.Run("frames 5");
		Assert.False(Advisor.isOpen);
	}

	[Fact]
	public void ChatMessageIsLoggedWithItsAuthor()
	{
		Game.Town();
		Game.Run("type Main Camera/ChatWindowPanel/chatInput Всем привет!", "click Main Camera/ChatWindowPanel/sendButton");
		// Debug output goes to Game.Log, so the chat line appears there with its author's name.
		Assert.Contains("Autor: User, sayed: Всем привет!", Game.Log);
	}

	[Fact]
	public void AdvisorFadesHoldsAndGivesWayThenTheLastMessageCloses()
	{
		Game.Town();
		UILabel text = Game.Get<UILabel>("Main Camera/Sovetnik/textMsg");
		Game.Run("frames 10");
		Assert.StartsWith("Привет!", text.text);
		// At frame 10 the text is fading in, its alpha between 0.01 and 0.5, and its object is not
		// yet active. By frame 40 it is shown over a full background.
		Assert.InRange(text.alpha, 0.01f, 0.5f);
		Assert.False(text.gameObject.activeSelf);
		Game.Run("frames 30");
		Assert.True(text.gameObject.activeSelf);
		Assert.Equal(1f, Game.Get<UISprite>("Main Camera/Sovetnik/bckgMsg").alpha);
		Game.Run("frames 100");
		// The first message is still shown at frame 140, and the second shows by frame 200.
		Assert.StartsWith("Привет!", text.text);
		Game.Run("frames 60");
		Assert.StartsWith("Меня зовут", text.text);

		Game.Run("frames 3000");
		// Once the whole queue has played, the last message stays as the text, the panel closes
		// and the avatar tween plays in reverse.
		Assert.StartsWith("Отлично...", text.text);
		Assert.False(Advisor.isOpen);
		Assert.False(text.gameObject.activeSelf);
		Assert.Equal(AnimationOrTween.Direction.Reverse, Game.Get<TweenPosition>("Main Camera/Sovetnik/avatarka").direction);
	}

	[Fact]
	public void ClickingTheMessageSkipsItAndTheAvatarClosesUnlessInTheTutorial()
	{
		Game.Town();
		UILabel text = Game.Get<UILabel>("Main Camera/Sovetnik/textMsg");
		// A click on the text skips to the next message.
		Game.Run("frames 40", "click Main Camera/Sovetnik/textMsg");
		Assert.StartsWith("Меня зовут", text.text);

		Game.Run("click Main Camera/Sovetnik/avatarka");
		// During the tutorial a click on the avatar shows a different message, and the skipped-to
		// message returns within 250 frames.
		Assert.StartsWith("Извини, сейчас нельзя", text.text);
		Game.Run("frames 250");
		Assert.StartsWith("Меня зовут", text.text);

		// Once closing on the avatar is allowed, the click closes the panel and its background
		// fades to 0. No further message is shown while it is closed.
		Game.Run("set Main Camera/Sovetnik sovetnikMng.canCloseOnAva true", "click Main Camera/Sovetnik/avatarka", "frames 40");
		Assert.False(Advisor.isOpen);
		Assert.Equal(0f, Game.Get<UISprite>("Main Camera/Sovetnik/bckgMsg").alpha);
		Game.Run("frames 300");
		Assert.StartsWith("Меня зовут", text.text);
	}

	[Fact]
	public void AMessageThatClosesOnItsEndClearsTheQueue()
	{
		Game.Town();
		// The advisor is closed first, so the new messages start from a closed panel.
		Game.Run("frames 40", "set Main Camera/Sovetnik sovetnikMng.canCloseOnAva true", "click Main Camera/Sovetnik/avatarka", "frames 40");
		// The true flag closes the advisor at the end of this message and drops the message queued
		// after it.
		Advisor.AddStackMssg("Пока", 0.5f, true);
		Advisor.AddStackMssg("Не покажется", 0.5f);
		Game.Run("frames 20");
		Assert.True(Advisor.isOpen);
		Game.Run("frames 200");
		Assert.Equal("Пока", Advisor.TextOfMessage);
		Assert.False(Advisor.isOpen);
		Assert.True(Advisor.isEndShowText);
	}

	[Fact]
	public void AShownMessageGoesFirstAndOneAddedToTheOpenPanelIsShown()
	{
		Game.Town();
		Game.Run("frames 40", "set Main Camera/Sovetnik sovetnikMng.canCloseOnAva true", "click Main Camera/Sovetnik/avatarka", "frames 40");
		Advisor.AddStackMssg("Первое", 0.5f);
		Advisor.AddStackMssg("Второе", 0.5f);
		// A message shown directly goes ahead of the queued ones.
		Advisor.ShowSovetnik("Срочно");
		System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 1300; i++)
		{
			// A message added at frame 1000, while the queue is still playing, is shown last; the
			// loop records each change of text.
			if (i == 1000) Advisor.AddStackMssg("Потом", 0.5f);
			Game.Run("frames 1");
			if (shown.Count == 0 || shown.Last() != Advisor.TextOfMessage) shown.Add(Advisor.TextOfMessage);
		}
		Assert.Equal(new[] { "Срочно", "Первое", "Второе", "Потом" }, shown);
	}

	[Fact]
	public void DialogueWindowShowsPhrasesEchoesAnswersAndEndsTheTalk()
	{
		Game.Town();
		Game.Run("enter Town/Robot001");
		// Entering the robot's trigger opens the dialogue and locks the avatar.
		Assert.True(Talking);
		Assert.True(Avatar.inMenage);
		Assert.Equal(new[] { "Привет! Можешь помочь?" }, Game.RowTexts());
		Assert.Equal(new[] { "Да", "Нет", "Отстань.. Некогда мне." }, AnswerTexts());

		Answer(1);
		// The chosen answer is echoed as a row before the robot's reply, coloured with the checked
		// blue part, and the answers change.
		Assert.Equal(new[] { "Привет! Можешь помочь?", "Нет", "Да ладно тебе.. Помоги! Кто, если не ты??!" }, Game.RowTexts());
		Assert.Equal(new Color(0.52f, 0.56f, 1.0f).b, Game.Get<UILabel>(Game.Rows + "/dlgItem1").color.b);
		Assert.Equal("ммм.. Хорошо... Сейчас..", AnswerTexts()[0]);

		Answer(0);
		// Answer 0 here ends the talk, clears the rows and releases the lock.
		Assert.False(Talking);
		Assert.Empty(Game.RowTexts());
		Assert.False(Avatar.inMenage);
	}

	[Fact]
	public void AnOpenDialogueStaysOnANullOpenOrASecondTrigger()
	{
		Game.Town();
		Game.Run("enter Town/Robot001");
		// Neither a null open nor entering the other dialogue triggers replaces the open
		// dialogue's first phrase.
		TownMenager.mainTown.dlgSystem.OpenDialogueWith(null, Avatar);
		Game.Run("enter Town/Plot1/triggerer", "enter Town/LunohodGarage");
		Assert.Equal(new[] { "Привет! Можешь помочь?" }, Game.RowTexts());
	}

	[Fact]
	public void RobotRepliesToEachAnswerAndAnswerTwoStartsItsQuestChain()
	{
		Game.Town();
		string[] replies = { "У меня пропала важная деталь!", "Да ладно тебе..", "Ну.. ну.. Гцуп все видит" };
		for (int i = 0; i < 3; i++)
		{
			Game.Run("enter Town/Robot001");
			// Each first answer gets its own reply, and answer 0 after it ends the talk.
			Answer(i);
			Assert.StartsWith(replies[i], Game.RowTexts().Last());
			Answer(0);
			Assert.False(Talking);
		}

		Game.Run("enter Town/Robot001");
		Answer(0);
		// Answer 0 followed by answer 2 starts the quest chain, and three more first answers lead
		// to its next request.
		Answer(2);
		Assert.StartsWith("Ух, здорово!!", Game.RowTexts().Last());
		Answer(0);
		Answer(0);
		Answer(0);
		Assert.StartsWith("У меня батареи разряжены!", Game.RowTexts().Last());
		Answer(0);
		Assert.False(Talking);
	}

	[Fact]
	public void PlotIsBoughtAtOnceOrAfterItsReply()
	{
		Game.Town();
		Game.Run("enter Town/Plot1/triggerer");
		// The plot dialogue offers two answers, and answer 1 gives a reply that points back to
		// answer 0.
		Assert.Equal(new[] { "Беру...", "Пойду еще посмотрю..." }, AnswerTexts());
		Answer(1);
		Assert.Equal("Выбери ответ \"Беру...\" и будет тебе счатье!", Game.RowTexts().Last());
		Answer(0);
		Assert.False(Talking);
		BuildingEngine panel = Game.Get<BuildingEngine>(Game.Panel);
		Assert.True(panel.gameObject.activeSelf);
		// Buying opens the building panel for the trigger's town object and the avatar's citizen,
		// and the avatar stays locked.
		Assert.Same(Game.Get<buildAreaTrigger>("Town/Plot1/triggerer").townObject, panel.TargetAreaObject);
		Assert.Same(Avatar.CitizenMember, panel.CitizenOwner);
		Assert.True(Avatar.inMenage);

		// The lock stays while the panel is open.
		Game.Run("mouse up 2", "frames 1");
		// The middle button does not release the lock while the panel is open.
		Assert.True(Avatar.inMenage);
		Assert.False(Game.Get<CharacterMotor>("Player").enabled);

		// After the panel is closed, buying again opens it again.
		Game.Run("click " + Game.Panel + "Close", "enter Town/Plot1/triggerer");
		Answer(0);
		Assert.True(panel.gameObject.activeSelf);
	}

	[Fact]
	public void GatesAskThreeStepsThenEnd()
	{
		Game.Town();
		Game.Run("enter Town/GcupTowerGates");
		Assert.Equal("Войти?", Game.RowTexts().Last());
		Answer(0);
		Assert.Equal("Знаешь пароль?", Game.RowTexts().Last());
		Answer(0);
		Assert.Equal("Какой?", Game.RowTexts().Last());
		// The third step offers four answers, and answer 3 ends the talk.
		Assert.Equal(new[] { "Password", "\"Потому что гладиолус\"", "Слоны идут на север", "Я админ!!" }, AnswerTexts());
		Answer(3);
		Assert.False(Talking);
	}

	[Fact]
	public void GarageTakesThePlayerToTheCraterAndBackToItsDoor()
	{
		Game.Town();
		Game.Run("enter Town/LunohodGarage");
		// Answer 1 leaves the garage at once. Answer 2 gives a reply, and answer 0 after it loads
		// the crater on the next frame.
		Answer(1);
		Assert.False(Talking);
		Game.Run("enter Town/LunohodGarage");
		Answer(2);
		Assert.StartsWith("Внутри пример", Game.RowTexts().Last());
		Answer(0);
		Game.Run("frames 1");
		Assert.Equal("level_1_crater", Engine.loadedLevel);

		Game.Town();
		Game.Run("enter Town/LunohodGarage");
		Answer(0);
		// After answer 0 the respawn point is at (30, 2, 0), and returning from the crater with F5
		// places the player there.
		Assert.Equal(new Vector3(30, 2, 0), Game.Obj("Town/respawnPoint").transform.position);
		Game.Run("frames 1", "key F5", "frames 2");
		Assert.Equal("centralScene", Engine.loadedLevel);
		Assert.Equal(new Vector3(30, 2, 0), Game.Obj("Player").transform.position);
		Game.Run("enter Town/LunohodGarage");
		// The first entry after returning opens no dialogue, while the second does.
		Assert.False(Talking);
		Game.Run("enter Town/LunohodGarage");
		Assert.True(Talking);

		// The avatar of the town loaded again is the one the plot locks.
		Answer(1);
		// Buying the plot locks the avatar of the reloaded town.
		Game.Run("enter Town/Plot1/triggerer");
		Answer(0);
		Assert.True(Avatar.inMenage);
	}
}
