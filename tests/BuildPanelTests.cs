/*
 * Drives the building panel through text commands given to Game.Run (enter, click, type, hover,
 * mouse, key, frames) and checks its widgets, the preview objects and the plot afterwards. Most
 * tests start from OpenAndLoad, which opens the panel at Plot1 and loads a zip built by Game.Zip,
 * so each assertion sees a loaded preview. Params and StatusText read the panel's nine fields and
 * its status label after each step. The later tests go on past the panel, through Send, a level
 * reload and TownRebuild, to check how the building is placed on the plot.
 */
using System.Linq;
using UnityEngine;
using VirtualTownEngine;
using Xunit;

// The build panel loads a zipped OBJ, adjusts it, builds it on the plot, closes; the preview camera.
public class BuildPanelTests
{
	/// <summary>
	/// Plain status text is trimmed and put in place of {0}, so " готово " reads back as "- готово
	/// -" inside the yellow tag.
	/// </summary>
	const string Status = "[83D2FF]ТЕКУЩИЙ СТАТУС:[-] [FFFF00] - {0} -[-]";
	/// <summary>
	/// Three vertices and one face give one triangle, set against Game.Cube, which loads as 4
	/// vertices and 3 triangles.
	/// </summary>
	const string Triangle = "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n";

	/// <summary>
	/// Fields 0 to 2 move, 3 to 5 rotate and 6 to 8 scale; the nudge test shows steps of 0.25, 2
	/// and 0.05.
	/// </summary>
	static string[] Params()
	{
		return Enumerable.Range(0, 9).Select(i => Game.Get<UIInput>(Game.Panel + "param" + i).value).ToArray();
	}

	static string StatusText { get { return Game.Get<UILabel>(Game.Panel + "statusLbl").text; } }
	static BuildingEngine Engine { get { return Game.Get<BuildingEngine>(Game.Panel); } }

	/// <summary>The town with Plot1 bought and the zip loaded into the preview.</summary>
	static void OpenAndLoad(string zip)
	{
		Game.Town();
		// Answering the first choice at the plot's trigger opens the panel, so Game.Panel paths
		// can be found from here on.
		Game.Run("enter Town/Plot1/triggerer", "click " + Game.Answers + "answItem0");
		Load(zip);
	}

	static void Load(string zip)
	{
		// Two frames pass before callers read the status or the preview mesh.
		Game.Run("type " + Game.Panel + "urlModel_local " + zip, "click " + Game.Panel + "Load", "frames 2");
	}

	[Fact]
	public void LoadPutsTheModelInThePreviewAndResetsTheFields()
	{
		OpenAndLoad(Game.Zip("house/house.mtl", "newmtl wall\n", "house/house.obj", Game.Cube));
		Assert.Equal(string.Format(Status, "модель загружена"), StatusText);
		// A load resets move and rotate to 0 and scale to 1.
		Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "1", "1", "1" }, Params());
		Mesh mesh = Game.Get<MeshFilter>("BuildingPreview/model").mesh;
		Assert.Equal(4, mesh.vertices.Length);
		Assert.Equal(3, mesh.triangles.Length / 3);

		// A second load replaces the preview mesh, so only the triangle's one face remains.
		Load(Game.Zip("tri.obj", Triangle));
		Assert.Equal(1, Game.Get<MeshFilter>("BuildingPreview/model").mesh.triangles.Length / 3);
	}

	[Fact]
	public void LoadRefusesNoneOrTwoObjAndLogsAMissingFile()
	{
		OpenAndLoad(Game.Zip("house/house.mtl", "newmtl wall\n"));
		Assert.Equal(string.Format(Status, "нет файла OBJ"), StatusText);
		Load(Game.Zip("a.obj", Triangle, "b.obj", Triangle));
		Assert.Equal(string.Format(Status, "слишком много OBJ"), StatusText);
		// After two failed loads nothing has been put in the preview.
		Assert.Null(Game.Get<MeshFilter>("BuildingPreview/model"));
		// A missing file after a good load leaves the adjusted fields as they were.
		Load(Game.Zip("house.obj", Game.Cube));
		// From 0, incr_X gives 0.25, and the failed load below must keep that value.
		Game.Run("click " + Game.Panel + "Move/incr_X");
		Load("/nonexistent/house.zip");
		Assert.Contains(Game.Log, line => line.Contains("/nonexistent/house.zip"));
		Assert.Equal("0.25", Params()[0]);
	}

	[Fact]
	public void StatusLineKeepsAHeaderOrColourTagAndWrapsPlainText()
	{
		Game.Town();
		BuildingEngine engine = Engine;
		Game.Call(engine, "SetBuildingStatus", " готово ");
		Assert.Equal(string.Format(Status, "готово"), StatusText);
		// Text that opens with a colour tag keeps its own colour instead of the yellow wrap, but
		// still gets the header.
		Game.Call(engine, "SetBuildingStatus", "[FF0000]ошибка[-]");
		Assert.Equal("[83D2FF]ТЕКУЩИЙ СТАТУС:[-] [FF0000]ошибка[-]", StatusText);
		// Text that already carries a header is shown as given.
		Game.Call(engine, "SetBuildingStatus", "Текущий статус: свой");
		Assert.Equal("Текущий статус: свой", StatusText);
		// An empty status leaves the label as it was.
		Game.Call(engine, "SetBuildingStatus", "");
		Assert.Equal("Текущий статус: свой", StatusText);
	}

	[Fact]
	public void NudgesStepTheirFieldAndReviewPutsTheFieldsOnThePreview()
	{
		OpenAndLoad(Game.Zip("house.obj", Game.Cube));
		Game.Run("click " + Game.Panel + "Rotate/incr_Y", "click " + Game.Panel + "Rotate/incr_Y", "click " + Game.Panel + "Rotate/decr_Z",
			"click " + Game.Panel + "Move/decr_X", "click " + Game.Panel + "Move/incr_Z", "click " + Game.Panel + "Scale/incr_Z",
			"click " + Game.Panel + "Scale/decr_X", "click " + Game.Panel + "Review");
		// Two Rotate/incr_Y clicks give 4 and Rotate/decr_Z gives -2, while Scale/decr_X and
		// Scale/incr_Z give 0.95 and 1.05.
		Assert.Equal(new[] { "-0.25", "0", "0.25", "0", "4", "-2", "0.95", "1", "1.05" }, Params());
		Transform model = Game.Obj("BuildingPreview/model").transform;
		Assert.Equal(new Vector3(-0.25f, 0, 0.25f), model.localPosition);
		Assert.Equal(4, model.localRotation.eulerAngles.y, 3);
		// The field holds -2, but eulerAngles wraps into 0 to 360, so it reads back as 358.
		Assert.Equal(358, model.localRotation.eulerAngles.z, 3);
		Assert.Equal(new Vector3(0.95f, 1, 1.05f), model.localScale);

		// One field that is not a number makes the whole scale zero, not just its y.
		Game.Run("type " + Game.Panel + "param7 abc", "click " + Game.Panel + "Review");
		Assert.Equal(Vector3.zero, model.localScale);
	}

	[Fact]
	public void FieldsOutOfRangeOrNotNumbersGiveZero()
	{
		OpenAndLoad(Game.Zip("house.obj", Game.Cube));
		// Index 6 reads the three scale fields 6 to 8, each 1 after a load, while 7 and -1 fall
		// outside the fields and give zero.
		Assert.Equal(Vector3.zero, Game.Call(Engine, "InputToVector", 7));
		Assert.Equal(Vector3.zero, Game.Call(Engine, "InputToVector", -1));
		Assert.Equal(Vector3.one, Game.Call(Engine, "InputToVector", 6));
		// A nudge on a field that is not a number leaves the step alone in it.
		Game.Run("type " + Game.Panel + "param3 abc", "click " + Game.Panel + "Rotate/incr_X");
		Assert.Equal("2", Params()[3]);
	}

	[Fact]
	public void SendBuildsOnThePlotAndTheTownPlacesItAgainAfterTheCrater()
	{
		// Group a holds the cube's 3 faces and group b one more, and they become one mesh of 4
		// triangles with no child objects.
		OpenAndLoad(Game.Zip("house/house.obj", "g a\n" + Game.Cube + "g b\nf 2 3 4\n"));
		// Field 1 as 0.5, field 4 as 90 and field 6 as 2 become the building's y position, y angle
		// and x scale below.
		Game.Run("type " + Game.Panel + "param1 0.5", "type " + Game.Panel + "param4 90", "type " + Game.Panel + "param6 2",
			"type " + Game.Panel + "nameModel Дом", "click " + Game.Panel + "Send", "frames 2");
		Assert.False(Engine.gameObject.activeSelf);
		Assert.False(Game.Get<avatarMng>("Player").inMenage);
		Assert.Equal("Дом", CoreVirtualTown.LoadedObjects.Single().nameObject);
		Assert.False(Game.Obj("Town/Plot1/helper").activeSelf);
		Assert.False(Game.Obj("Town/Plot1/triggerer").activeSelf);

		// The first pass checks the building just after Send; the second checks it again after the
		// centralScene reload.
		foreach (bool back in new[] { false, true })
		{
			Transform building = Game.Obj("Town/Plot1/buildingObj").transform;
			Assert.Equal(new Vector3(0, 0.5f, 0), building.localPosition);
			Assert.Equal(90, building.localRotation.eulerAngles.y, 3);
			Assert.Equal(new Vector3(2, 1, 1), building.localScale);
			Assert.Equal(0, building.childCount);
			Assert.Equal(4, building.GetComponent<MeshFilter>().mesh.triangles.Length / 3);
			if (back) break;
			// This sequence ends with centralScene loaded, and the second pass then finds the
			// building placed as before.
			Game.Run("enter Town/LunohodGarage", "click " + Game.Answers + "answItem0", "frames 1", "key F5", "frames 3");
			Assert.Equal("centralScene", UnityEngine.Engine.loadedLevel);
		}
	}

	[Fact]
	public void ABusyPlotTakesNoSecondBuildingAndAZeroScaleIsPlacedAsOne()
	{
		OpenAndLoad(Game.Zip("house.obj", Game.Cube));
		// Fields 6 to 8 all set to 0; the building is still placed at scale one.
		for (int i = 0; i < 3; i++) Game.Run("type " + Game.Panel + "param" + (6 + i) + " 0");
		Game.Run("click " + Game.Panel + "Send", "frames 2");
		Assert.Equal(Vector3.one, Game.Obj("Town/Plot1/buildingObj").transform.localScale);

		// Reopens the panel on the plot that already has a building.
		Game.Run("enter Town/Robot001", "click " + Game.Answers + "answItem1", "click " + Game.Answers + "answItem0");
		TownMenager.OpenBuildingDlg(Game.Get<avatarMng>("Player").CitizenMember, Game.Get<buildAreaTrigger>("Town/Plot1/triggerer").townObject);
		Load(Game.Zip("tri.obj", Triangle));
		// Loading another model leaves the first loaded object's file list as house.obj.
		Assert.Equal("house.obj", CoreVirtualTown.LoadedObjects[0].unzipMembers.Single().nameFile);
		Game.Run("click " + Game.Panel + "Send", "frames 2");
		// Send records a second loaded object, but the plot still holds one buildingObj.
		Assert.Equal(2, CoreVirtualTown.LoadedObjects.Count);
		Assert.Single(Game.Obj("Town/Plot1").transform.Cast<Transform>(), t => t.name == "buildingObj");

		Assert.True(CoreVirtualTown.TownRebuild());
		Game.Run("frames 1");
		// After TownRebuild and one frame, the plot holds three objects named buildingObj.
		Assert.Equal(3, Game.Obj("Town/Plot1").transform.Cast<Transform>().Count(t => t.name == "buildingObj"));
	}

	[Fact]
	public void CloseHidesThePanel()
	{
		OpenAndLoad(Game.Zip("house.obj", Game.Cube));
		Game.Run("click " + Game.Panel + "Close");
		Assert.False(Engine.gameObject.activeSelf);
	}

	[Fact]
	public void HeldCameraButtonsTurnAndZoomThePreviewUntilReleased()
	{
		Game.Town();
		Game.Run("enter Town/Plot1/triggerer", "click " + Game.Answers + "answItem0");
		Transform camera = Game.Obj("BuildingPreview/PreviewCamera").transform, model = Game.Obj("BuildingPreview/model").transform;
		UISprite left = Game.Get<UISprite>(Game.Panel + "camLeft");
		Game.Run("hover " + Game.Panel + "camLeft", "mouse down 0", "frames 1");
		// While the button is held, its sprite takes the pressed green, checked by the g channel
		// only.
		Assert.Equal(new Color(0.4797f, 0.6084f, 0.7137f).g, left.color.g);
		Vector3 before = camera.position;
		Game.Run("frames 5");
		Vector3 turned = camera.position;
		Assert.NotEqual(before, turned);
		// Holding camLeft turns the camera so its yaw ends between 180 and 360.
		Assert.True(camera.eulerAngles.y > 180 && camera.eulerAngles.y < 360);
		Game.Run("mouse up 0", "frames 1");
		// Releasing the button restores white and stops the turn; moving the pointer off then
		// gives the idle green 0.721.
		Assert.Equal(Color.white.g, left.color.g);
		Vector3 stopped = camera.position;
		Game.Run("frames 5");
		Assert.Equal(stopped, camera.position);
		Game.Run("hover " + Game.Panel + "camLeft off");
		Assert.Equal(0.721f, left.color.g);
		// Released off the button, it stops too.
		Game.Run("hover " + Game.Panel + "camRight", "mouse down 0", "frames 1", "hover " + Game.Panel + "camRight off", "mouse up 0", "frames 1");
		stopped = camera.position;
		Game.Run("frames 5");
		Assert.Equal(stopped, camera.position);
		Assert.Equal(0.721f, Game.Get<UISprite>(Game.Panel + "camRight").color.g);

		float distance = Vector3.Distance(camera.position, model.position);
		Game.Run("hover " + Game.Panel + "camZoomIn", "mouse down 0", "frames 20", "mouse up 0", "frames 30");
		float nearer = Vector3.Distance(camera.position, model.position);
		// Twenty frames held on zoom in must bring the camera more than 0.5 closer; zoom out must
		// then move it more than 0.5 away.
		Assert.True(nearer < distance - 0.5f);
		Game.Run("hover " + Game.Panel + "camZoomIn off", "hover " + Game.Panel + "camZoomOut", "mouse down 0", "frames 20", "mouse up 0", "frames 30");
		Assert.True(Vector3.Distance(camera.position, model.position) > nearer + 0.5f);
	}
}
