/*
 * Checks single components in-process: prefabs are cloned from Resources, frames are advanced
 * through RuleTests.Run at 30 per second, and results are read back from materials, meshes, GUI
 * text or captured console output. Every test except the package check starts from Engine.Reset.
 * The package check builds its games through Fresh.Game and changes the global DefaultPackageName,
 * so it restores the original name in a finally block before asserting, which keeps later tests on
 * the real name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The package check, and the components on prefabs under the frame driver.</summary>
public class ComponentTests
{
	/// <summary>
	/// A null child clones the whole template; otherwise transform.Find must locate the named
	/// child, and only that child's object is cloned.
	/// </summary>
	static GameObject FromPrefab(string path, string child)
	{
		GameObject template = (GameObject)Resources.Load(path, typeof(GameObject));
		return (GameObject)UnityEngine.Object.Instantiate(child == null ? template : template.transform.Find(child).gameObject);
	}

	/// <summary>What the action prints to the console.</summary>
	static string Printed(Action action)
	{
		// Console.Out is restored in the finally block, so an action that throws still leaves
		// later output going to the real console.
		TextWriter stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(stdout); }
		return log.ToString();
	}

	[Fact]
	public void PackageCheckQuitsOnAnotherIdentifier()
	{
		string own = GameConfigs.DefaultPackageName;
		string log;
		try
		{
			var validate = new ValidateManager(Fresh.Game());
			Assert.Equal(own, Application.bundleIdentifier);
			validate.UpdateValidate();
			Assert.True(validate.isValidPackage() && !Application.quitRequested);
			// Lower-casing the expected name is enough to make the same manager request a quit on
			// its next update, so the name comparison is case-sensitive.
			GameConfigs.DefaultPackageName = own.ToLowerInvariant();
			validate.UpdateValidate();
			Assert.True(Application.quitRequested);

			// A second fresh game with an unrelated identifier runs for 1.5 s (45 frames); the
			// asserts after the finally show it quits before the prompt call is logged and before
			// ui_root or scene objects exist.
			GameManager game = Fresh.Game();
			GameConfigs.DefaultPackageName = "com.other.Toss";
			game.enabled = true;
			log = Printed(() => RuleTests.Run(1.5f));
		}
		finally
		{
			GameConfigs.DefaultPackageName = own;
		}
		Assert.True(Application.quitRequested);
		Assert.DoesNotContain("Android: getPromptApkName", log);
		Assert.DoesNotContain(Engine.RootObjects(), o => o.name == "ui_root" || o.name == "scene");
	}

	[Fact]
	public void AminationAlphaFadesInLastThirdOfClip()
	{
		Engine.Reset();
		GameObject splash = FromPrefab("levels/basement", "water_splash");
		splash.SetActiveRecursively(true);
		Material shared = splash.renderer.sharedMaterial;
		// Alpha starts at 0.3 so that the 1.0 read after 0.6 s shows the component overwrote it;
		// at 0.85 s it is partway down, and at 1.1 s it is zero to three decimals.
		shared.color = new Color(1f, 1f, 1f, 0.3f);
		RuleTests.Run(0.6f);
		Assert.Equal(1f, shared.color.a);
		RuleTests.Run(0.25f);
		Assert.InRange(shared.color.a, 0.6f, 0.9f);
		RuleTests.Run(0.25f);
		Assert.Equal(0f, shared.color.a, 3);
	}

	[Fact]
	public void SheetsStepTextureOffsets()
	{
		Engine.Reset();
		GameObject sheet = new GameObject("sheet", typeof(MeshRenderer));
		sheet.renderer.material.mainTexture = new Texture2D(256, 128);
		((SpriteAmin)sheet.AddComponent(typeof(SpriteAmin))).SetupAmin(new v2i(64, 64), 1f, 0);
		Func<float, Vector2> offset = seconds => { RuleTests.Run(seconds); return sheet.renderer.material.mainTextureOffset; };
		// A 256x128 texture cut into 64x64 cells gives 4 columns and 2 rows, so offsets step by
		// 0.25 in u and 0.5 in v: 0.2 s reaches column 1, 0.7 s column 1 of row 1, and 1.1 s wraps
		// to the first cell.
		Assert.Equal(new Vector2(0.25f, 0f), offset(0.2f));
		Assert.Equal(new Vector2(0.25f, 0.5f), offset(0.5f));
		Assert.Equal(Vector2.zero, offset(0.4f));

		GameObject paper = FromPrefab("objects/paper", null), other = FromPrefab("objects/paper", null);
		PaperAmin flip = (PaperAmin)paper.GetComponent(typeof(PaperAmin));
		// Frame 7 on a 5-column, 4-row sheet (scale 0.2 by 0.25) is column 2, giving u = 0.4, and
		// the second row from the top, giving v = 0.75 - 0.25 = 0.5; frame 0 sits at (0, 0.75).
		flip.UpdateFrame(7);
		Assert.Equal(new Vector2(0.4f, 0.5f), paper.renderer.material.mainTextureOffset);
		Assert.Equal(new Vector2(0.2f, 0.25f), paper.renderer.material.mainTextureScale);
		flip.UpdateFrame(0);
		Assert.Equal(new Vector2(0f, 0.75f), paper.renderer.material.mainTextureOffset);
		// The untouched second clone's shared material still has a zero offset, so UpdateFrame
		// changes only the material of the paper it runs on.
		Assert.Equal(Vector2.zero, other.renderer.sharedMaterial.mainTextureOffset);
	}

	[Fact]
	public void ShowFpsWritesAfterASecond()
	{
		Engine.Reset();
		ShowFps fps = (ShowFps)new GameObject("fps").AddComponent(typeof(ShowFps));
		// After 27 frames nothing is shown; the display object appears once a full second has
		// passed, and at a steady 1/30 s step the reported FPS must round to 29 to 31.
		RuleTests.Run(0.9f);
		Assert.Null(GameObject.Find("FPS Display"));
		RuleTests.Run(0.3f);
		GameObject display = GameObject.Find("FPS Display");
		Match text = Regex.Match(display.guiText.text, @"^\d+[.,]\dms (\d+)[.,]\d\dFPS$");
		Assert.True(text.Success, display.guiText.text);
		Assert.InRange(int.Parse(text.Groups[1].Value), 29, 31);
		fps.enabled = false;
		// Disabling the component destroys the display, and a destroyed Unity object compares as
		// false.
		Assert.False(display);
	}

	[Fact]
	public void NinjaPlaysClip()
	{
		Engine.Reset();
		GameObject obj = new GameObject("ninja", typeof(Animation));
		// Playing a clip on an object that has an Animation component is expected to print exactly
		// one line naming the clip.
		Assert.Equal("Animation: kick\n", Printed(() => ((ninja)obj.AddComponent(typeof(ninja))).PlayAnimationClip("kick")));
	}

	[Fact]
	public void ComEnabledButtonSwitchesSpritesAndInput()
	{
		Engine.Reset();
		GameObject root = FromPrefab("menu/main/main_window", "highscores");
		ComEnabledButton button = (ComEnabledButton)root.GetComponent(typeof(ComEnabledButton));
		Func<bool[]> shown = () => new[] { "enabled", "disabled", "highlight" }.Select(n => root.transform.Find(n).gameObject.active).ToArray();
		button.SetEnabled(false);
		// Disabling shows only the disabled sprite, turns the UIButton off and points its tween at
		// the disabled sprite; enabling reverses all three.
		Assert.Equal(new[] { false, true, false }, shown());
		Assert.False(button._uiButton.isEnabled);
		Assert.Same(button._disabledSprite.gameObject, button._uiButton.tweenTarget);
		button.SetEnabled(true);
		Assert.Equal(new[] { true, false, true }, shown());
		Assert.True(button._uiButton.isEnabled);
		Assert.Same(button._enabledSprite.gameObject, button._uiButton.tweenTarget);

		// With no UIButton on the object, SetEnabled falls back to toggling the collider and still
		// hides the enabled sprite when disabling.
		GameObject plain = new GameObject("plain", typeof(Collider));
		ComEnabledButton noButton = (ComEnabledButton)plain.AddComponent(typeof(ComEnabledButton));
		noButton._enabledSprite = (UISprite)new GameObject("on").AddComponent(typeof(UISprite));
		noButton._disabledSprite = (UISprite)new GameObject("off").AddComponent(typeof(UISprite));
		noButton.SetEnabled(false);
		Assert.False(plain.collider.enabled || noButton._enabledSprite.gameObject.active);
		noButton.SetEnabled(true);
		Assert.True(plain.collider.enabled);
	}

	[Fact]
	public void CreateTestObjBuildsShapeMesh()
	{
		Engine.Reset();
		GameObject root = new GameObject("root");
		((Paper)new GameObject("paper").AddComponent(typeof(Paper))).createTestObj(root);
		GameObject test = root.transform.Find("test").gameObject;
		Mesh mesh = ((MeshFilter)test.GetComponent(typeof(MeshFilter))).sharedMesh;
		// 14 vertices are a 7-point outline at z = -25 and again at z = 25; 42 indices are 14
		// triangles, two per side for 7 sides, with no caps.
		Assert.Equal(new[] { 14, 14, 42 }, new[] { mesh.vertices.Length, mesh.uv.Length, mesh.triangles.Length });
		Assert.Equal(new[] { new Vector3(-160f, -102f, -25f), new Vector3(-160f, -102f, 25f) }, new[] { mesh.vertices[0], mesh.vertices[7] });
		Assert.Equal(new[] { 0, 1, 7, 1, 8, 7 }, mesh.triangles[..6]);
		// The last side wraps from point 6 back to point 0, pairing front vertices 6 and 0 with
		// back vertices 13 and 7.
		Assert.Equal(new[] { 6, 0, 13, 0, 7, 13 }, mesh.triangles[36..]);
		MeshCollider collider = (MeshCollider)test.GetComponent(typeof(MeshCollider));
		Assert.Same(mesh, collider.sharedMesh);
		Assert.True(collider.convex);
	}
}
