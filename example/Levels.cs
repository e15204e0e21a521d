using System;
using UnityEngine;
using VirtualTownEngine;

/// <summary>
/// The host's part of the game's levels: each level's objects with the names that the scripts look
/// up, and the fields, buttons and tween events that Unity's inspector would wire. No game logic.
/// </summary>
public static class Levels
{
	public static void Build(string level)
	{
		switch (level)
		{
			case "intro": Intro(); break;
			case "personal_cab": PersonalCab(); break;
			case "centralScene": CentralScene(); break;
			case "level_1_crater": Crater(); break;
			default: throw new ArgumentException("no level " + level);
		}
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static UIButton Button(string name, GameObject parent, Action onClick)
	{
		UIButton button = Obj(name, parent).AddComponent<UIButton>();
		button.onClick = onClick;
		return button;
	}

	static UIInput Input(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<UIInput>();
	}

	static void Intro()
	{
		GameObject intro = Obj("Intro");
		intro.AddComponent<startLevel1>();
		Animation animation = intro.AddComponent<Animation>();
		animation.AddClip("intro", 1f, "OnFinishAnim");
		animation.Play("intro");
	}

	static void PersonalCab()
	{
		GameObject cabinet = Obj("Cabinet");
		cabMng cab = cabinet.AddComponent<cabMng>();
		cab.loadLebel = Obj("LoadingLabel", cabinet).AddComponent<UILabel>();
		cab.loadLebel.text = "Загрузка...";
		cab.sigInp = Input("SignInput", cabinet);
		UIPopupList gender = Obj("GenderPopup", cabinet).AddComponent<UIPopupList>();
		gender.value = "Мужской";
		gender.onChange = () => cab.OnChangeGamder(gender);
		Button("SaveAndPlay", cabinet, cab.OnSaveAndPlay);

		CharacterRenvorix stage = Obj("CharacterStage").AddComponent<CharacterRenvorix>();
		stage.character = "male";
		stage.config = "";
	}

	static void CentralScene()
	{
		GameObject town = Obj("Town");
		Obj("respawnPoint", town, 0, 1, -10);
		GameObject plot = Obj("Plot1", town, 10, 0, 10);
		Obj("helper", plot);
		GameObject triggerer = Obj("triggerer", plot);
		triggerer.AddComponent<BoxCollider>();
		triggerer.AddComponent<buildAreaTrigger>().areaForBuild = plot;
		Obj("Robot001", town, -5, 0, 5).AddComponent<Robot001Mng>();
		Obj("GcupTowerGates", town, 0, 0, 30).AddComponent<gcuptowerGates>();
		Obj("LunohodGarage", town, 30, 0, 0).AddComponent<lunohodTrgMng>();

		GameObject module = Obj("Town_module");
		TownMenager manager = module.AddComponent<TownMenager>();
		Obj("chatBody", module).AddComponent<UILabel>();
		GameObject panel = Obj("UploadBuildings", module);
		panel.SetActive(false);
		panel.AddComponent<UIWidget>();
		BuildingEngine engine = panel.AddComponent<BuildingEngine>();
		manager.buildSystem = engine;

		GameObject mainCamera = Obj("Main Camera", null, 0, 2, -15);
		mainCamera.AddComponent<Camera>();
		GameObject chat = Obj("ChatWindowPanel", mainCamera);
		manager.chtInput = chat.AddComponent<UIWidget>();
		Input("chatInput", chat);
		UIButton send = Button("sendButton", chat, null);

		GameObject window = Obj("DialogueWindow", mainCamera);
		window.SetActive(false);
		foreach (string view in new[] { "mainTextScrollView", "answersScrollView" })
		{
			GameObject scroll = Obj(view, window);
			scroll.AddComponent<UIScrollView>();
			Obj("Table", scroll).AddComponent<UITable>();
		}

		GameObject advisor = Obj("Sovetnik", mainCamera);
		sovetnikMng sovetnik = advisor.AddComponent<sovetnikMng>();
		manager.Sovetnik = sovetnik;
		GameObject avatarka = Obj("avatarka", advisor);
		avatarka.SetActive(false);
		sovetnik.avatarka = avatarka.AddComponent<UITexture>();
		TweenPosition slide = avatarka.AddComponent<TweenPosition>();
		slide.enabled = false;
		slide.from = new Vector3(-200, 0, 0);
		slide.onFinished = sovetnik.OnFinishAvaTween;
		avatarka.AddComponent<UIButton>().onClick = sovetnik.OnClickAva;
		GameObject text = Obj("textMsg", advisor);
		text.SetActive(false);
		sovetnik.textMsg = text.AddComponent<UILabel>();
		text.AddComponent<UIButton>().onClick = sovetnik.OnClickMessage;
		GameObject background = Obj("bckgMsg", advisor);
		background.SetActive(false);
		sovetnik.bckgMsg = background.AddComponent<UISprite>();
		TweenScale grow = background.AddComponent<TweenScale>();
		grow.enabled = false;
		grow.from = new Vector3(0.1f, 0.1f, 1);
		TweenAlpha fade = background.AddComponent<TweenAlpha>();
		fade.enabled = false;
		fade.from = 0;
		fade.onFinished = sovetnik.OnFinishBckgTween;

		DialogueEngine dialogues = Obj("DialogueSystem").AddComponent<DialogueEngine>();
		dialogues.dlgWindow = window.AddComponent<UIWidget>();
		dialogues.dlgItemEasyPrf = Prefab("dlgItemEasy");
		dialogues.dlgItemPictPrf = Prefab("dlgItemPict");
		dialogues.answerPrf = Prefab("answer");
		dialogues.answerPrf.AddComponent<AnswerClick>();

		GameObject player = Obj("Player");
		player.tag = "Player";
		avatarMng avatar = player.AddComponent<avatarMng>();
		player.AddComponent<CharacterMotor>();
		player.AddComponent<FPSInputController>();
		player.AddComponent<MouseLook>();
		player.AddComponent<BoxCollider>();
		Obj("Main Camera", player, 0, 1.6f, 0).AddComponent<MouseLook>();
		send.onClick = avatar.SendChatMessage;

		GameObject preview = Obj("BuildingPreview", null, 1000, 0, 0);
		GameObject model = Obj("model", preview);
		model.AddComponent<OBJ>().enabled = false;
		GameObject previewCamera = Obj("PreviewCamera", preview, 0, 2, -8);
		previewCameraOrbit orbit = previewCamera.AddComponent<previewCameraOrbit>();
		orbit.target = model.transform;

		engine.buildingArea = preview;
		engine.previewCam = previewCamera.AddComponent<Camera>();
		engine.nameModel = Input("nameModel", panel);
		engine.urlModel = Input("urlModel", panel);
		engine.urlModel_local = Input("urlModel_local", panel);
		engine.urlGameForModel = Input("urlGameForModel", panel);
		engine.paramInputs = new UIInput[9];
		for (int i = 0; i < 9; i++)
			engine.paramInputs[i] = Input("param" + i, panel);
		engine.statusLbl = Obj("statusLbl", panel).AddComponent<UILabel>();
		Button("Load", panel, engine.LoadModelInPreview);
		Button("Review", panel, engine.ReviewBuilding);
		Button("Send", panel, engine.SendBuildQuery);
		Button("Close", panel, engine.OnClose);
		foreach (string group in new[] { "Rotate", "Move", "Scale" })
		{
			GameObject nudges = Obj(group, panel);
			foreach (string name in new[] { "incr_X", "incr_Y", "incr_Z", "decr_X", "decr_Y", "decr_Z" })
			{
				UIButton button = Button(name, nudges, null);
				button.onClick = group == "Rotate" ? (Action)(() => engine.AllRotateEvevnt(button))
					: group == "Move" ? (Action)(() => engine.AllMoveEvevnt(button))
					: () => engine.AllScaleEvevnt(button);
			}
		}
		string[] cameraButtons = { "camLeft", "camRight", "camUp", "camDown", "camZoomOut", "camZoomIn" };
		for (int i = 0; i < cameraButtons.Length; i++)
		{
			GameObject go = Obj(cameraButtons[i], panel);
			go.AddComponent<UISprite>();
			go.AddComponent<BoxCollider>();
			myButtonCtrl control = go.AddComponent<myButtonCtrl>();
			control.camOrbit = orbit;
			control.TypeEvent = i + 1;
			UIEventTrigger trigger = go.AddComponent<UIEventTrigger>();
			trigger.onHoverOver = control.OnHoverOver;
			trigger.onHoverOut = control.OnHoverOut;
		}
	}

	// A dialogue row: a label, outside the scene until the dialogue window copies it.
	static GameObject Prefab(string name)
	{
		GameObject go = Engine.MakePrefab(new GameObject(name));
		go.AddComponent<UILabel>();
		return go;
	}

	static void Crater()
	{
		GameObject rover = Obj("Lunohod", null, 0, 0.5f, 0);
		rover.AddComponent<Rigidbody>();
		lunahodMng.lunahodMng drive = rover.AddComponent<lunahodMng.lunahodMng>();
		drive.centerMass = Obj("centerMass", rover, 0, -0.3f, 0).transform;
		drive.leftWheels = new Transform[4];
		drive.rightWheels = new Transform[4];
		drive.leftWheelsCldr = new WheelCollider[4];
		drive.rightWheelsCldr = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			float z = 1.5f - i;
			drive.leftWheels[i] = Obj("wheelL" + i, rover, -1, 0, z).transform;
			drive.leftWheelsCldr[i] = Obj("colliderL" + i, rover, -1, 0, z).AddComponent<WheelCollider>();
			drive.rightWheels[i] = Obj("wheelR" + i, rover, 1, 0, z).transform;
			drive.rightWheelsCldr[i] = Obj("colliderR" + i, rover, 1, 0, z).AddComponent<WheelCollider>();
		}
		foreach (string name in new[] { "smokeLeft", "smokeRight" })
		{
			GameObject smoke = Obj(name, rover, name == "smokeLeft" ? -1 : 1, 0, -2);
			smoke.tag = "smokes";
			smoke.AddComponent<ParticleEmitter>();
		}

		GameObject camera = Obj("Camera", null, 0, 8, -12);
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollowWithPosition>().target = rover.transform;
	}
}
