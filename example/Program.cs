/*
 * Plays one scripted run through the game by acting as the engine would. It loads scenes through
 * Scenes, calls the menu's handlers directly, sets keys, axes and pad controls, and delivers
 * trigger and collision messages with SendMessage, because bodies only move by their velocity.
 * Setting or zeroing the hero's velocity takes the place of gravity and friction. Time moves only
 * through Step and Until, which call Host.Frame at 0.02 s a frame, so every wait is counted in
 * frames.
 */
using System;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: does the engine's part for one run through the game. It clicks the menu as its
/// buttons would, presses keys and pad controls, delivers the contacts that the layout of Scenes
/// gives, stands in for gravity and friction, steps frames and prints what happens.
/// </summary>
public static class Program
{
	/// <summary>
	/// Read through Scenes on each use, so after a scene load these point at the newly built hero
	/// and its body, not at removed objects.
	/// </summary>
	static GameObject hero => Scenes.hero;
	static Rigidbody2D body => hero.GetComponent<Rigidbody2D> ();
	static InputDevice pad => InputManager.ActiveDevice;

	public static void Main ()
	{
		Scenes.Load ("Menu");
		Step (1);
		var menu = Scenes.menu.GetComponent<MenuScript> ();
		Host.Print ("the pointer enters the menu");
		Scenes.menu.SendMessage ("OnPointerEnter", new PointerEventData ());
		menu.ExitPress ();
		ShowMenu ("Exit clicked");
		menu.NoPress ();
		ShowMenu ("No clicked");
		Host.Print ("Start clicked");
		menu.StartLevel ();
		Until (() => Host.sceneName == "Scene1");
		Step (1);

		// The hero is built at y 0, on the ground's top, so the fall ends at once and only the
		// landing contacts are delivered.
		Fall (Scenes.ground, 0);
		Show ("landed");
		Input.SetAxis ("Horizontal", 1);
		Step (25);
		Show ("after 0.5 s of the Horizontal axis at 1");
		Input.SetAxis ("Horizontal", 0);
		pad.LeftStickX.Value = -1;
		Step (25);
		Show ("after 0.5 s of the left stick at -1");
		pad.LeftStickX.Value = 0;
		// Nothing slows a body here, so stopping it plays the part of friction.
		body.velocity = Vector2.zero;

		Input.Press (KeyCode.Space);
		Step (1);
		// The end of the ground contact has to be sent by hand; the tests see the hero stay
		// grounded until the feet's trigger exit arrives.
		Leave (Scenes.feet, Scenes.ground);
		Step (9);
		body.velocity = Vector2.zero;
		Show ("at the top of the jump");
		pad.Action1.Press ();
		// As in the tests, the cube is looked up only after two frames: the press frame and one
		// more.
		Step (2);
		var cube = GameObject.FindGameObjectWithTag ("ShadowCore");
		ShowCube (cube, "summoned in midair");
		Input.Press (KeyCode.Space);
		Step (1);
		Host.Print ($"jump again: {GameObject.FindGameObjectsWithTag ("ShadowCore").Length} cube(s)");
		pad.GetControl (InputControlType.RightStickX).Value = 1;
		Step (10);
		pad.GetControl (InputControlType.RightStickX).Value = 0;
		ShowCube (cube, "after 0.2 s of the right stick");
		Until (() => !Host.scene.Contains (cube));
		Host.Print ("the cube is gone");

		Input.Press (KeyCode.Space);
		Step (2);
		cube = GameObject.FindGameObjectWithTag ("ShadowCore");
		// One unit above the cube's centre puts the bottom of the 1-high hero on the top of the
		// 1-high cube.
		Fall (cube, cube.transform.position.y + 1);
		ShowCube (cube, "the hero stands on it");
		Leave (Scenes.feet, cube);
		Fall (Scenes.ground, 0);
		Show ($"off the cube, back on the ground, material {hero.GetComponent<SpriteRenderer> ().material.name}");
		Until (() => !Host.scene.Contains (cube));
		Host.Print ("the cube is gone");

		Run (2);
		Touch (hero, Scenes.checkPoints[0]);
		Touch (Scenes.feet, Scenes.checkPoints[0]);
		Show ($"CheckPoint1 activated: {Scenes.checkPoints[0].GetComponent<Object_Spawner> ().isActivated}");
		// The ground ends at x 6, so at 6.5 the feet leave it, and a downward velocity takes
		// gravity's place until y -8, below which the tests see the hero die.
		Run (6.5f);
		Leave (Scenes.feet, Scenes.ground);
		body.velocity = new Vector2 (0, -10);
		Until (() => hero.transform.position.y < -8);
		Show ("fell into the pit");
		// A dead hero is parked at (100, 100, 100) and then respawns at the activated checkpoint,
		// here (3, 0, 0).
		Until (() => hero.transform.position.y > 50);
		Show ("parked");
		Until (() => hero.transform.position.y < 50);
		Show ("respawned");
		Fall (Scenes.ground, 0);

		// The platform's box spans x 6 to 8, so at 6.2 the hero is over it, and touching the
		// platform makes it the hero's parent.
		Run (6.2f);
		Leave (Scenes.feet, Scenes.ground);
		Touch (Scenes.feet, Scenes.platform);
		Touch (hero, Scenes.platform);
		Show ($"on the platform, parent {hero.transform.parent.gameObject.name}");
		Scenes.platform.GetComponent<Rigidbody2D> ().velocity = new Vector2 (2, 0);
		// 100 frames at 2 units/s carry the platform from x 7 to 11, and the parented hero with
		// it.
		Step (100);
		Scenes.platform.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		Show ($"the platform moved to {Scenes.platform.transform.position}");
		Run (11.8f);
		Leave (hero, Scenes.platform);
		Leave (Scenes.feet, Scenes.platform);
		Touch (Scenes.feet, Scenes.farGround);
		Show ($"off the platform, parent {hero.transform.parent?.gameObject.name ?? "none"}");

		var crow = Scenes.crows[0];
		Run (12.5f);
		// Crow1 sits at (19, 3); once it has swooped within 2.5 units the attack starts, so the
		// touch comes inside the half second in which the tests see a touched crow die.
		Until (() => Vector3.Distance (crow.transform.position, hero.transform.position) < 2.5f);
		Input.Press (KeyCode.Q);
		Until (() => Vector3.Distance (crow.transform.position, hero.transform.position) < 1);
		Touch (hero, crow);
		Show ($"attacked Crow1, which is in the scene: {Host.scene.Contains (crow)}");

		Run (13.2f);
		Touch (hero, Scenes.checkPoints[1]);
		crow = Scenes.crows[1];
		Input.SetAxis ("Horizontal", 1);
		Until (() => Vector3.Distance (crow.transform.position, hero.transform.position) < 1);
		Input.SetAxis ("Horizontal", 0);
		Touch (hero, crow);
		Show ($"Crow2 touched the hero; its material {crow.GetComponent<SpriteRenderer> ().material.name}");
		Until (() => !Host.scene.Contains (crow));
		Host.Print ($"Crow2 is gone at {crow.transform.position}");
		Until (() => hero.transform.position.y < 50);
		Show ("respawned");
		Fall (Scenes.farGround, 0);

		Run (35);
		Touch (hero, Scenes.finish);
		Input.SetAxis ("Horizontal", 0);
		Show ("reached the Finish");
		Until (() => Host.sceneName == "winScene");

		Scenes.Load ("Menu");
		Step (1);
		menu = Scenes.menu.GetComponent<MenuScript> ();
		menu.ExitPress ();
		Host.Print ("Exit, then Yes clicked");
		menu.ExitGame ();
		Until (() => Host.quit);
	}

	public static void Step (int frames)
	{
		for (int i = 0; i < frames; i++)
			Host.Frame ();
	}

	/// <summary>
	/// done is checked before every frame, so a condition that is already true runs no frame; after
	/// 2000 frames, 40 s of game time, the loop returns anyway and does not tell the caller.
	/// </summary>
	public static void Until (Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done (); i++)
			Host.Frame ();
	}

	/// <summary>Runs right by keyboard until the hero reaches x, then stops (friction).</summary>
	static void Run (float x)
	{
		// The loop stops on the first frame at or past x, so at 3 units/s the hero can overshoot x
		// by up to 0.06.
		Input.SetAxis ("Horizontal", 1);
		Until (() => hero.transform.position.x >= x);
		Input.SetAxis ("Horizontal", 0);
		body.velocity = Vector2.zero;
	}

	/// <summary>Gravity's part: drops the hero to height y on what lies there, and its contacts.</summary>
	public static void Fall (GameObject onto, float y)
	{
		// At 5 units/s the drop can pass y by up to 0.1 in its last frame, so the position is set
		// to exactly y afterwards.
		body.velocity = new Vector2 (0, -5);
		Until (() => hero.transform.position.y <= y);
		body.velocity = Vector2.zero;
		hero.transform.position = new Vector3 (hero.transform.position.x, y, 0);
		Touch (Scenes.feet, onto);
		Touch (hero, onto);
		hero.SendMessage ("OnCollisionEnter2D", new Collision2D { collider = onto.GetComponent<Collider2D> () });
	}

	public static void Touch (GameObject a, GameObject b)
	{
		// Both sides get the message, each with the other's collider; Box gives every object it
		// builds one BoxCollider2D, which GetComponent<Collider2D> finds.
		a.SendMessage ("OnTriggerEnter2D", b.GetComponent<Collider2D> ());
		b.SendMessage ("OnTriggerEnter2D", a.GetComponent<Collider2D> ());
	}

	public static void Leave (GameObject a, GameObject b)
	{
		a.SendMessage ("OnTriggerExit2D", b.GetComponent<Collider2D> ());
		b.SendMessage ("OnTriggerExit2D", a.GetComponent<Collider2D> ());
	}

	static void Show (string what)
	{
		var player = hero.GetComponent<Character_Player> ();
		Host.Print ($"{what}: hero at {hero.transform.position}, velocity {body.velocity}, facing {hero.transform.localScale.x}, grounded {player.isGrounded}; camera at {Scenes.mainCamera.transform.position}");
	}

	static void ShowCube (GameObject cube, string what)
	{
		Host.Print ($"cube {what}: at {cube.transform.position}, turned {cube.transform.rotation.eulerAngles.z:0}; hero at {hero.transform.position}");
	}

	static void ShowMenu (string what)
	{
		var menu = Scenes.menu.GetComponent<MenuScript> ();
		Host.Print ($"{what}: quit menu enabled {menu.quitMenu.enabled}, Start shown {menu.start.gameObject.activeSelf}, Exit shown {menu.exit.gameObject.activeSelf}");
	}
}
