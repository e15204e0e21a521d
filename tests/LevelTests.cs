/*
 * Plays the levels around the town (the intro, the personal cabinet with its character preview,
 * and the town's start) and checks which level is loaded and what the scene holds. Most tests
 * start a level with Game.Start and then run frames. The town test instead seeds the static list
 * of stored buildings between Game.Reset and Host.Start, so the town finds them when it starts.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using VirtualTownEngine;
using Xunit;

// Intro, character preview, cabinet, town start.
public class LevelTests
{
	[Fact]
	public void IntroEndsIntoTheCabinet()
	{
		Game.Start("intro");
		// The intro holds for 49 frames, and the 50th loads the cabinet.
		Game.Run("frames 49");
		Assert.Equal("intro", Engine.loadedLevel);
		Game.Run("frames 1");
		Assert.Equal("personal_cab", Engine.loadedLevel);
		Assert.NotNull(Game.Obj("Cabinet"));
	}

	[Fact]
	public void CharacterAppearsWalkingAndAPartSwapRegeneratesItInPlace()
	{
		Game.Start("personal_cab");
		Game.Run("frames 1");
		GameObject character = Game.Obj("CharacterStage/male");
		Assert.NotNull(character.GetComponent<BoxCollider>());
		Assert.Equal(1f, character.GetComponent<SpinWithMouse>().speed);
		AnimationState walk = character.animation["walk"];
		Assert.True(walk.enabled);
		Assert.Equal(WrapMode.Loop, walk.wrapMode);

		// Asking for a one-shot idle and marking the config stale makes the stage rebuild the
		// parts on the same root object.
		Game.Run("set CharacterStage CharacterRenvorix.nonLoopingAnimationToPlay idle",
			"set CharacterStage CharacterRenvorix.usingLatestConf false", "frames 1");
		Assert.Same(character, Game.Obj("CharacterStage/male"));
		Assert.Equal(5, character.transform.childCount);
		// Idle plays on layer 1 over the walk, which stays enabled, and the request field is
		// cleared once it has been taken.
		Assert.True(character.animation["idle"].enabled);
		Assert.Equal(1, character.animation["idle"].layer);
		Assert.True(walk.enabled);
		Assert.Null(Game.Get<CharacterRenvorix>("CharacterStage").nonLoopingAnimationToPlay);
	}

	/// <summary>
	/// An empty preset allows either gender and an empty config picks every part at random. A
	/// config fixes only the parts it names, so the regex allows any digit elsewhere.
	/// </summary>
	[Theory]
	[InlineData("", "", "(female|male)\\|face-\\d\\|hair-\\d\\|top-\\d\\|pants-\\d\\|shoes-\\d")]
	[InlineData("female", "", "female\\|face-\\d\\|hair-\\d\\|top-\\d\\|pants-\\d\\|shoes-\\d")]
	[InlineData("male", "hair-3|shoes-2", "male\\|face-\\d\\|hair-3\\|top-\\d\\|pants-\\d\\|shoes-2")]
	public void CharacterStartsRandomRandomForThePresetOrFromTheConfig(string character, string config, string expected)
	{
		Game.Start("personal_cab");
		CharacterRenvorix stage = Game.Get<CharacterRenvorix>("CharacterStage");
		stage.character = character;
		stage.config = config;
		Game.Run("frames 1");
		Assert.Matches("^" + expected + "$", stage.generator.GetConfig());
		// The character's root object is named after the first field of the config.
		Assert.Equal(stage.generator.GetConfig().Split('|')[0], stage.characterGO.name);
	}

	[Fact]
	public void CabinetSwitchesGenderAndSavesTheCitizenIntoTheTown()
	{
		Game.Start("personal_cab");
		UILabel loading = Game.Get<UILabel>("Cabinet/LoadingLabel");
		Assert.True(loading.enabled);
		Game.Run("frames 1");
		// The loading label stays shown until the first frame has run.
		Assert.False(loading.enabled);

		GameObject male = Game.Obj("CharacterStage/male");
		Game.Run("pick Cabinet/GenderPopup Женский", "frames 1");
		// A destroyed GameObject compares false, so this shows the male model is gone after the
		// switch.
		Assert.False(male);
		Assert.NotNull(Game.Obj("CharacterStage/female"));
		Game.Run("pick Cabinet/GenderPopup Мужской", "frames 1");
		Assert.NotNull(Game.Obj("CharacterStage/male"));

		cabMng cab = Game.Get<cabMng>("Cabinet");
		Game.Run("click Cabinet/SaveAndPlay", "frames 1");
		// Switching back to the second gender entry before saving gives a male config under the
		// name User, and saving loads the town.
		Assert.Equal("User", cab.citizen.ctzName);
		Assert.StartsWith("male|", cab.citizen.ctzAvatarConfig);
		Assert.Equal("centralScene", Engine.loadedLevel);
	}

	[Fact]
	public void TownStartsWiredAndPlacesStoredBuildingsAgain()
	{
		Game.Reset();
		// A plot under a Town root is built by hand, with a stored cube and an offset of (1, 0,
		// 2), before the level starts.
		GameObject town = new GameObject("Town"), plot = new GameObject("Plot1");
		plot.transform.parent = town.transform;
		LoadedObjectItem stored = new LoadedObjectItem();
		stored.TownPoint = new TownBuilding(plot);
		stored.unpackedStream = new MemoryStream(Encoding.UTF8.GetBytes(Game.Cube));
		stored.unzipMembers.Add(new unzipFileInfo { nameFile = "cube.obj", endOffset = Game.Cube.Length });
		stored.offsetModel = new Vector3(1, 0, 2);
		CoreVirtualTown.LoadedObjects.Add(stored);

		Host.Start("centralScene");
		Game.Run("frames 2");
		Assert.Same(Game.Get<UILabel>("Town_module/chatBody"), TownMenager.chatBody);
		Assert.Same(Game.Get<BuildingEngine>(Game.Panel), TownMenager.mainTown.buildSystem);
		GameObject building = Game.Obj("Town/Plot1/buildingObj");
		// The cube's quad is fanned into two triangles and added to its separate triangle, 3 in
		// all, and the plot's helper is hidden once the building is placed.
		Assert.Equal(new Vector3(11, 0, 12), building.transform.position);
		Assert.Equal(3, building.GetComponent<MeshFilter>().mesh.triangles.Length / 3);
		Assert.False(Game.Obj("Town/Plot1/helper").activeSelf);
	}
}
