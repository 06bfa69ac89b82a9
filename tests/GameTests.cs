/*
 * Checks the game's features through the scenes that Scenes builds, stepping Host.Frame as the run
 * does and asserting on object state and on the lines Host.Print writes, such as "sound
 * player_jump". Each test starts by loading its scene. Because the engine's state is static, test
 * runs are kept serial. Console output goes to a writer owned by each test instance, and held
 * input is zeroed on every load because axes and sticks keep their values from one test to the
 * next.
 */
using System;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a feature, then the rules they rest on, through src/ in the scenes that the start
/// builds, stepped as the start steps them.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, and the constructor points Console at this writer,
	/// so Log holds only this test's prints.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	static GameObject hero => Scenes.hero;
	static Rigidbody2D body => hero.GetComponent<Rigidbody2D> ();
	static Character_Player player => hero.GetComponent<Character_Player> ();
	static InputDevice pad => InputManager.ActiveDevice;
	static InputControl rightStickX => pad.GetControl (InputControlType.RightStickX);
	static Material material => hero.GetComponent<SpriteRenderer> ().material;

	public GameTests ()
	{
		Console.SetOut (output);
	}

	string Log => output.ToString ();

	/// <summary>
	/// Counts by splitting: "a x b x" split on "x" gives three parts, so two.
	/// </summary>
	static int Count (string text, string part) => text.Split (part).Length - 1;

	static int Cubes () => GameObject.FindGameObjectsWithTag ("ShadowCore").Length;

	static void Load (string sceneName)
	{
		// Axis and stick values stay until they are set again, so they are cleared before the
		// load; the frame after the load runs Start on the new objects.
		Input.SetAxis ("Horizontal", 0);
		pad.LeftStickX.Value = rightStickX.Value = 0;
		Scenes.Load (sceneName);
		Host.Frame ();
	}

	static void Press (KeyCode key)
	{
		// The key counts as down only in the frame after Press, and this Host.Frame is that frame.
		Input.Press (key);
		Host.Frame ();
	}

	[Fact]
	public void StartLoadsScene1WhenTheClickHasHalfASecondLeft ()
	{
		Load ("Menu");
		Scenes.menu.GetComponent<MenuScript> ().StartLevel ();
		Assert.Contains ("sound mouseClick", Log);
		// The scene changes on the 15th frame after the click, 0.3 s of game time, and not before.
		Program.Step (14);
		Assert.Equal ("Menu", Host.sceneName);
		Program.Step (1);
		Assert.Equal ("Scene1", Host.sceneName);
	}

	[Fact]
	public void ExitAsksNoReturnsAndExitGameQuitsAfterTheClick ()
	{
		Load ("Menu");
		var menu = Scenes.menu.GetComponent<MenuScript> ();
		menu.ExitPress ();
		Assert.True (menu.quitMenu.enabled);
		Assert.False (menu.start.gameObject.activeSelf || menu.exit.gameObject.activeSelf);
		menu.NoPress ();
		Assert.False (menu.quitMenu.enabled);
		Assert.True (menu.start.gameObject.activeSelf && menu.exit.gameObject.activeSelf);
		// Host.quit is static and may be left set by an earlier run, so it is cleared here.
		Host.quit = false;
		menu.ExitGame ();
		Program.Step (14);
		Assert.False (Host.quit);
		Program.Step (1);
		Assert.True (Host.quit);
	}

	[Fact]
	public void HoverPlaysTheHoverSound ()
	{
		Load ("Menu");
		Scenes.menu.SendMessage ("OnPointerEnter", new PointerEventData ());
		Assert.Contains ("sound mouseHover", Log);
	}

	[Fact]
	public void KeyboardAndStickRunAtMostThreeAndTurnPastTheDeadZone ()
	{
		Load ("Scene1");
		Program.Fall (Scenes.ground, 0);
		Input.SetAxis ("Horizontal", 1);
		Program.Step (25);
		Assert.Equal (3, body.velocity.x);
		Assert.Equal (1, hero.transform.localScale.x);
		Assert.Equal (3, hero.GetComponent<Animator> ().GetFloat ("Speed"));
		Assert.True (hero.GetComponent<Animator> ().GetBool ("Grounded"));
		Input.SetAxis ("Horizontal", 0);
		pad.LeftStickX.Value = -1;
		Program.Step (25);
		Assert.Equal (-3, body.velocity.x);
		Assert.Equal (-1, hero.transform.localScale.x);
		pad.LeftStickX.Value = 0.05f;
		Program.Step (1);
		Assert.Equal (-1, hero.transform.localScale.x);
	}

	[Fact]
	public void FeetGroundTheHeroWhoJumpsAndLands ()
	{
		Load ("Scene1");
		Program.Fall (Scenes.ground, 0);
		Assert.True (player.isGrounded);
		Assert.Contains ("sound player_land", Log);
		Press (KeyCode.Space);
		Assert.Contains ("sound player_jump", Log);
		Assert.Equal (7, body.velocity.y, 3);
		// Nothing solves contacts, so the hero stays grounded until the feet's trigger exit is
		// sent.
		Program.Leave (Scenes.feet, Scenes.ground);
		Assert.False (player.isGrounded);
	}

	[Fact]
	public void FeetIgnoreCheckPoints ()
	{
		Load ("Scene1");
		Program.Touch (Scenes.feet, Scenes.checkPoints[0]);
		Assert.False (player.isGrounded);
		Program.Fall (Scenes.ground, 0);
		Program.Leave (Scenes.feet, Scenes.checkPoints[0]);
		Assert.True (player.isGrounded);
	}

	[Fact]
	public void CubeFollowsBelowTheHeroUntilTheStickMovesItAndGoesThreeSecondsLater ()
	{
		Load ("Scene1");
		hero.transform.position = new Vector3 (1, 2, 0);
		Press (KeyCode.Space);
		Host.Frame ();
		var cube = GameObject.FindGameObjectWithTag ("ShadowCore");
		Assert.Contains ("sound cube_spawn", Log);
		// x follows the hero plus 0.25 while y stays at 0.5: the hero at (1, 2) puts the cube at
		// (1.25, 0.5), and at (2, 3) at (2.25, 0.5).
		Assert.Equal (new Vector3 (1.25f, 0.5f, 0), cube.transform.position);
		Assert.NotEqual (0, cube.transform.rotation.eulerAngles.z);
		hero.transform.position = new Vector3 (2, 3, 0);
		Host.Frame ();
		Assert.Equal (new Vector3 (2.25f, 0.5f, 0), cube.transform.position);
		rightStickX.Value = 1;
		Program.Step (10);
		rightStickX.Value = 0;
		// Ten frames of the held stick move the cube 1 unit, which is 5 units/s, and set its angle
		// to 0.
		Assert.Equal (3.25f, cube.transform.position.x, 3);
		Assert.Equal (0, cube.transform.rotation.eulerAngles.z);
		Program.Step (90);
		Assert.DoesNotContain ("cube_despawn", Log);
		// The despawn sound comes in the 91st to 95th frame after the stick is released, and the
		// cube is removed within 50 frames after that.
		Program.Step (5);
		Assert.Contains ("sound cube_despawn", Log);
		Assert.Contains (cube, Host.scene);
		Program.Step (50);
		Assert.DoesNotContain (cube, Host.scene);
	}

	[Fact]
	public void CubeOneAtATimeThreeALifeRefilledByCubeThenGroundAndByRespawn ()
	{
		Load ("Scene1");
		// Three summons spend the charges, so the next press gives no cube; touching the ground
		// refills them with a hitMat flash that ends within 3 frames.
		Spend (3);
		Press (KeyCode.Space);
		Assert.Equal (0, Cubes ());
		Program.Touch (hero, Scenes.ground);
		Assert.Equal ("hitMat", material.name);
		Program.Step (3);
		Assert.Equal ("defaultMat", material.name);
		Spend (3);
		Press (KeyCode.Space);
		Assert.Equal (0, Cubes ());
		Program.Touch (hero, Scenes.checkPoints[0]);
		// P kills the hero; by the respawn, 103 frames later, the charges are back and one more
		// summon succeeds.
		Press (KeyCode.P);
		Program.Step (103);
		Spend (1);
	}

	/// <summary>Summons cubes one at a time, no second while one exists; the hero touches each.</summary>
	static void Spend (int charges)
	{
		for (int i = 0; i < charges; i++) {
			Press (KeyCode.Space);
			// A second press while a cube exists must not add one, so the count stays 1.
			Press (KeyCode.Space);
			Assert.Equal (1, Cubes ());
			var cube = GameObject.FindGameObjectWithTag ("ShadowCore");
			Program.Touch (hero, cube);
			UnityEngine.Object.Destroy (cube);
		}
	}

	[Fact]
	public void CubeStopsOnContactAndGoesHalfASecondAfterTheFeetLeaveUnlessTheyTouchItAgain ()
	{
		Load ("Scene1");
		Press (KeyCode.Space);
		Host.Frame ();
		var cube = GameObject.FindGameObjectWithTag ("ShadowCore");
		Program.Touch (Scenes.feet, cube);
		hero.transform.position = new Vector3 (3, 0, 0);
		Host.Frame ();
		// The feet's touch stops the cube from following: the hero moves to x 3 but the cube stays
		// at 0.25.
		Assert.Equal (0.25f, cube.transform.position.x);
		Program.Leave (Scenes.feet, cube);
		Program.Step (10);
		Program.Touch (Scenes.feet, cube);
		Program.Step (25);
		Assert.Contains (cube, Host.scene);
		Program.Leave (Scenes.feet, cube);
		// After the feet leave, the cube is still there 24 frames later and gone by 26, which is
		// half a second at 0.02 s a frame.
		Program.Step (24);
		Assert.Contains (cube, Host.scene);
		Program.Step (2);
		Assert.DoesNotContain (cube, Host.scene);
	}

	[Fact]
	public void ACrowTouchedInTheHalfSecondAttackDiesAfterItTheHero ()
	{
		Load ("Scene1");
		Press (KeyCode.Q);
		Assert.Contains ("sound player_sword1", Log);
		Program.Step (15);
		Press (KeyCode.Q);
		Program.Step (15);
		// This touch comes 15 frames after the second Q, inside the attack, and kills Crow1; Crow2
		// is touched 40 frames, 0.8 s, after that Q, so the hero dies instead.
		Program.Touch (hero, Scenes.crows[0]);
		Assert.DoesNotContain (Scenes.crows[0], Host.scene);
		Program.Step (25);
		Assert.Contains ("sound player_sword2", Log);
		Program.Touch (hero, Scenes.crows[1]);
		Assert.Contains (Scenes.crows[1], Host.scene);
		Assert.Contains ("sound player_despawn", Log);
	}

	[Fact]
	public void DeathParksTheHeroThenRespawnsItAtTheCheckPoint ()
	{
		Load ("Scene1");
		Program.Touch (hero, Scenes.checkPoints[0]);
		Assert.True (Scenes.checkPoints[0].GetComponent<Object_Spawner> ().isActivated);
		body.velocity = new Vector2 (1, 1);
		Press (KeyCode.P);
		Assert.Contains ("sound player_despawn", Log);
		// The hero is parked on the third frame after the death frame, then respawned by 100
		// frames later at CheckPoint1 with its velocity zeroed.
		Program.Step (2);
		Assert.NotEqual (new Vector3 (100, 100, 100), hero.transform.position);
		Program.Step (1);
		Assert.Equal (new Vector3 (100, 100, 100), hero.transform.position);
		Program.Step (100);
		Assert.Equal (new Vector3 (3, 0, 0), hero.transform.position);
		Assert.Equal (Vector2.zero, body.velocity);
		Assert.Equal (2, Count (Log, "sound player_spawn"));
	}

	[Fact]
	public void EveryDeathTriggerKills ()
	{
		var deaths = new Action[] {
			() => hero.transform.position = new Vector3 (0, -9, 0),
			() => pad.Action4.Press (),
			() => Program.Touch (hero, Scenes.hazard)
		};
		foreach (var die in deaths) {
			Load ("Scene1");
			output.GetStringBuilder ().Clear ();
			die ();
			Host.Frame ();
			Assert.Contains ("sound player_despawn", Log);
		}
	}

	[Fact]
	public void RespawnNeedsAnActivatedCheckPointAndTakesTheLastInOrder ()
	{
		Load ("Scene1");
		Press (KeyCode.P);
		Program.Step (110);
		// With no activated checkpoint, the hero respawns at the origin.
		Assert.Equal (new Vector3 (0, 0, 0), hero.transform.position);
		Program.Touch (hero, Scenes.checkPoints[1]);
		// CheckPoint2 is touched first, yet the respawn is at its x 14, so the later entry in
		// checkPoints wins over the later touch.
		Program.Touch (hero, Scenes.checkPoints[0]);
		Press (KeyCode.P);
		Program.Step (110);
		Assert.Equal (new Vector3 (14, 0, 0), hero.transform.position);
	}

	[Fact]
	public void ThePlatformCarriesTheHeroUntilItLeaves ()
	{
		Load ("Scene1");
		Program.Touch (hero, Scenes.platform);
		Assert.Equal (Scenes.platform.transform, hero.transform.parent);
		Scenes.platform.GetComponent<Rigidbody2D> ().velocity = new Vector2 (2, 0);
		Program.Step (50);
		// 50 frames at 2 units/s carry the parented hero from x 0 to 2; after Leave the parent is
		// cleared, and the hero stays at 2 while the platform goes on.
		Assert.Equal (2, hero.transform.position.x, 3);
		Program.Leave (hero, Scenes.platform);
		Assert.Null (hero.transform.parent);
		Program.Step (50);
		Assert.Equal (2, hero.transform.position.x, 3);
	}

	[Fact]
	public void TheFinishLoadsTheWinSceneTwoSecondsLater ()
	{
		Load ("Scene1");
		Program.Touch (hero, Scenes.finish);
		// The win scene loads on the 100th frame, 2 s after the touch.
		Program.Step (99);
		Assert.Equal ("Scene1", Host.sceneName);
		Program.Step (1);
		Assert.Equal ("winScene", Host.sceneName);
	}

	[Fact]
	public void ACrowThatSeesTheHeroSwoopsOnceAndFlashesWhenTouched ()
	{
		Load ("Scene1");
		var crow = Scenes.crows[0];
		// At x 13 the hero is 6 units left of Crow1 at x 19, and the crow sees it in the next
		// frame.
		hero.transform.position = new Vector3 (13, 0, 0);
		Host.Frame ();
		Assert.Contains ("sound bird_detect", Log);
		Assert.Equal ("attackForm", crow.GetComponent<SpriteRenderer> ().sprite.name);
		Program.Step (62);
		Assert.Equal (11.5f, crow.transform.position.x, 0.1);
		Assert.Equal (0, crow.transform.position.y, 0.1);
		crow.SendMessage ("OnTriggerEnter2D", hero.GetComponent<Collider2D> ());
		Assert.Equal ("detectMat", crow.GetComponent<SpriteRenderer> ().material.name);
		Program.Step (13);
		Assert.Equal ("defaultMat", crow.GetComponent<SpriteRenderer> ().material.name);
		Assert.Equal (1, Count (Log, "bird_detect"));
		Program.Step (52);
		Assert.DoesNotContain (crow, Host.scene);
		Press (KeyCode.G);
		Host.Frame ();
		Assert.True (Scenes.crows[1].transform.position.x < 31);
	}

	[Fact]
	public void ACrowDoesNotSeeBeyondSevenUnitsNorOffTheMasksLayer ()
	{
		Load ("Scene1");
		hero.transform.position = new Vector3 (11, 0, 0);
		// At x 11 the hero is 8 units from the crow, too far; at x 13 it is near enough but on
		// layer 0, outside the mask 1 << 8.
		Program.Step (5);
		hero.transform.position = new Vector3 (13, 0, 0);
		hero.layer = 0;
		Program.Step (5);
		Assert.DoesNotContain ("bird_detect", Log);
	}

	[Fact]
	public void TheCameraFindsTheHeroAfterASecondFollowsItAndStaysAboveTheFloor ()
	{
		Load ("Scene1");
		hero.transform.position = new Vector3 (5, 2, 0);
		Program.Step (49);
		// The camera holds at the origin for 49 frames, and on the 50th, after 1 s, it moves to z
		// -10.
		Assert.Equal (Vector3.zero, Scenes.mainCamera.transform.position);
		Program.Step (1);
		Assert.Equal (new Vector3 (0, 0, -10), Scenes.mainCamera.transform.position);
		Program.Step (100);
		Assert.Equal (5, Scenes.mainCamera.transform.position.x, 0.1);
		Assert.Equal (2, Scenes.mainCamera.transform.position.y, 0.1);
		hero.transform.position = new Vector3 (5, -5, 0);
		Program.Step (100);
		// With the hero at y -5, the camera stops at y -0.45 instead of following it down.
		Assert.Equal (-0.45f, Scenes.mainCamera.transform.position.y);
	}
}
