/*
 * Builds in code the scenes that LoadScene would load. Load installs Build as Host.build,
 * SceneManager.LoadScene clears the scene and calls it, and the static fields keep the built
 * objects for the run and the tests. Only "Menu" and "Scene1" build anything, so "winScene" stays
 * empty, and fields from an earlier load keep pointing at removed objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start's part of the engine: builds in code the scenes that the engine would load, the menu,
/// "Scene1" and an empty "winScene". The tests reuse it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The hero's layer and the crows' playerMask, 1 &lt;&lt; 8 = 256, must agree; the tests put
	/// the hero on layer 0 to hide it from a crow.
	/// </summary>
	public const int PlayerLayer = 8;

	public static GameObject menu, hero, feet, ground, farGround, platform, hazard, finish, mainCamera;
	public static GameObject[] checkPoints, crows;

	public static void Load (string sceneName)
	{
		// Set before LoadScene, which calls Host.build once the old scene is cleared.
		Host.build = Build;
		SceneManager.LoadScene (sceneName);
	}

	static void Build (string sceneName)
	{
		if (sceneName == "Menu")
			Menu ();
		if (sceneName == "Scene1")
			Scene1 ();
	}

	static void Menu ()
	{
		menu = new GameObject ("Menu");
		var script = menu.AddComponent<MenuScript> ();
		script.quitMenu = new GameObject ("QuitMenu").AddComponent<Canvas> ();
		script.start = new GameObject ("StartButton").AddComponent<Button> ();
		script.exit = new GameObject ("ExitButton").AddComponent<Button> ();
	}

	static GameObject Box (string name, string tag, float x, float y, float width, float height)
	{
		var box = new GameObject (name) { tag = tag };
		// The position is the box's centre and size its full extent: Ground at x -2 with width 16
		// spans -10 to 6, and its top at -0.5 is where a 1-high hero at y 0 has its bottom.
		box.transform.position = new Vector3 (x, y, 0);
		box.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
		return box;
	}

	/// <summary>
	/// The level, left to right: ground to x 6, a pit with a platform to x 12, ground to x 40.
	/// </summary>
	static void Scene1 ()
	{
		hazard = Box ("Spikes", "DamageDealing", -8, 0, 1, 1);
		ground = Box ("Ground", "Ground", -2, -1, 16, 1);
		farGround = Box ("FarGround", "Ground", 26, -1, 28, 1);
		checkPoints = new[] { Box ("CheckPoint1", "CheckPoint", 3, 0, 1, 2), Box ("CheckPoint2", "CheckPoint", 14, 0, 1, 2) };
		foreach (var checkPoint in checkPoints)
			checkPoint.AddComponent<Object_Spawner> ();
		platform = Box ("Platform", "Platform", 7, -0.75f, 2, 0.5f);
		platform.AddComponent<Rigidbody2D> ();
		finish = Box ("Finish", "Finish", 36, 0, 1, 2);

		// Out of the scene, this template is neither found by tag nor run by Host.Frame; the hero
		// keeps it as shadowCore.
		var shadowCore = Host.Prefab (Box ("ShadowCore", "ShadowCore", 0, 0, 1, 1));
		shadowCore.AddComponent<Character_ShadowCore> ();

		hero = Box ("Hero", "Player", 0, 0, 1, 1);
		hero.layer = PlayerLayer;
		// AddComponent runs Awake at once, so the body, Animator and SpriteRenderer are attached
		// before Character_Player to be visible to its Awake.
		hero.AddComponent<Rigidbody2D> ();
		hero.AddComponent<Animator> ();
		hero.AddComponent<SpriteRenderer> ();
		var player = hero.AddComponent<Character_Player> ();
		player.defaultMat = new Material { name = "defaultMat" };
		player.hitMat = new Material { name = "hitMat" };
		player.shadowCore = shadowCore;
		feet = Box ("Feet", "Untagged", 0, -0.5f, 0.8f, 0.1f);
		feet.GetComponent<BoxCollider2D> ().isTrigger = true;
		// The parent setter keeps the world position, so the feet stay 0.5 below the hero's
		// centre, at its bottom, and move with it.
		feet.transform.parent = hero.transform;
		feet.AddComponent<Character_Player_GroundCheck> ();

		mainCamera = new GameObject ("Camera");
		var follow = mainCamera.AddComponent<Camera_PlayerFollow> ();
		follow.smoothTimeX = follow.smoothTimeY = 0.2f;

		crows = new[] { Crow ("Crow1", 19, 3), Crow ("Crow2", 31, 3) };
	}

	static GameObject Crow (string name, float x, float y)
	{
		var crow = Box (name, "Crow", x, y, 1, 1);
		crow.AddComponent<SpriteRenderer> ();
		var script = crow.AddComponent<Character_Crow> ();
		script.playerMask = 1 << PlayerLayer;
		script.attackForm = new Sprite { name = "attackForm" };
		script.defaultMat = new Material { name = "defaultMat" };
		script.detectMat = new Material { name = "detectMat" };
		return crow;
	}
}
