/*
 * Drives the player hero. Each frame it reads gamepad input through DeviceController and keyboard
 * input, updates the animator, faces the sprite, and handles jump, attack and the kill button;
 * horizontal forces are applied separately in FixedUpdate and then clamped. A death plays a sound,
 * and a coroutine parks the hero away and then returns it to an activated checkpoint with its
 * velocity cleared. In the air, the jump input spawns a shadow core from three charges, which
 * refill on respawn or on landing on Ground after touching a core. isGrounded is written from
 * outside, by the ground-check child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Character_Player : MonoBehaviour, IColorShader {

	/// <summary>
	/// maxSpeed caps horizontal velocity in units per second, while acceleration and jumpVelocity
	/// are force magnitudes passed to AddForce.
	/// </summary>
	private const float maxSpeed = 3;
	private const float acceleration = 25;
	private const float jumpVelocity = 350;

	/// <summary>
	/// Rebuilt in Start from every object tagged CheckPoint, so any list set in the inspector is
	/// replaced.
	/// </summary>
	public List<GameObject> Spawners;

	private int cubeCharges;
	private bool isAttacking;
	private bool hasTouchedCube;
	private bool hasFallen;
	/// <summary>
	/// Counts attack presses so that only the newest attack coroutine clears isAttacking.
	/// </summary>
	private int attacks;
	private Rigidbody2D rb2d;
	private Animator animator;
	private Vector3 cubeLocation;
	private Vector3 prevCheckPointLoc;
	private AudioSource a_playerSpawn;
	private AudioSource a_playerDespawn;
	private AudioSource a_playerJump;
	private AudioSource a_playerLand;
	private AudioSource a_playerSword1;
	private AudioSource a_playerSword2;

	public Material defaultMat;
	public Material hitMat;
	/// <summary>
	/// Written each physics step by Character_Player_GroundCheck on a child object.
	/// </summary>
	public bool isGrounded;

	public GameObject shadowCore;
	private GameObject existingCube;

	private void Awake ()
	{
		hasTouchedCube = false;
		cubeCharges = 3;
	}

	private void Start ()
	{
		rb2d = gameObject.GetComponent <Rigidbody2D> ();
		animator = gameObject.GetComponent <Animator> ();
		Spawners = new List<GameObject> ();
		Spawners.AddRange (GameObject.FindGameObjectsWithTag ("CheckPoint"));

		isAttacking = false;
		a_playerSpawn = gameObject.AddComponent<AudioSource> ();
		a_playerSpawn.clip = (AudioClip)Resources.Load ("Clips/player_spawn");

		a_playerDespawn = gameObject.AddComponent<AudioSource> ();
		a_playerDespawn.clip = (AudioClip)Resources.Load ("Clips/player_despawn");

		a_playerJump = gameObject.AddComponent<AudioSource> ();
		a_playerJump.clip = (AudioClip)Resources.Load ("Clips/player_jump");

		a_playerLand = gameObject.AddComponent<AudioSource> ();
		a_playerLand.clip = (AudioClip)Resources.Load ("Clips/player_land");

		a_playerSword1 = gameObject.AddComponent<AudioSource> ();
		a_playerSword1.clip = (AudioClip)Resources.Load ("Clips/player_sword1");

		a_playerSword2 = gameObject.AddComponent<AudioSource> ();
		a_playerSword2.clip = (AudioClip)Resources.Load ("Clips/player_sword2");

		a_playerSpawn.Play ();

	}

	// Update is called once per frame
	void Update ()
	{
		OnSpriteDirectionChange ();
		OnJump ();
		OnAttack ();

		if (DeviceController.GetInstance.kill_Btn.WasPressed || Input.GetKeyDown (KeyCode.P))
			OnDeath ();

		// Falling below y = -8 counts as one death, until the hero is back above it.
		if (transform.position.y < -8f && !hasFallen) {
			OnDeath ();
		}
		hasFallen = transform.position.y < -8f;
	}

	void FixedUpdate ()
	{
		OnMove ();
	}

	void OnSpriteDirectionChange ()
	{
		animator.SetBool ("Grounded", isGrounded);
		animator.SetFloat ("Speed", Mathf.Abs (rb2d.velocity.x));

		// Input beyond a 0.1 dead zone mirrors the x scale to face left or right; if both
		// directions read past it, the right check runs second and wins.
		if ((DeviceController.GetInstance.leftStickX.Value < -0.1f) || (Input.GetAxis ("Horizontal") < -0.1f))
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);

		if (DeviceController.GetInstance.leftStickX.Value > 0.1f || (Input.GetAxis ("Horizontal") > 0.1f)) {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}

	void OnSpeedLimitReached ()
	{
		
		if (rb2d.velocity.x > maxSpeed) {
			rb2d.velocity = new Vector2 (maxSpeed, rb2d.velocity.y);
		}

		if (rb2d.velocity.x < -maxSpeed) {
			rb2d.velocity = new Vector2 (-maxSpeed, rb2d.velocity.y);
		}
	}

	void OnMove ()
	{
		
		float stickValue = DeviceController.GetInstance.leftStickX.Value;
		
		if (DeviceController.GetInstance.leftStickX.Value == 0f)
			stickValue = 0f;

		float keyBoardValue = Input.GetAxis ("Horizontal");

		if (Input.GetAxis ("Horizontal") == 0f)
			keyBoardValue = 0f;

		// Stick and keyboard each add force, so using both at once doubles the push (25 per step
		// at full input each). The clamp after this caps speed at 3 in either direction.
		rb2d.AddForce (Vector2.right * acceleration * stickValue);
		rb2d.AddForce (Vector2.right * acceleration * keyBoardValue);
		OnSpeedLimitReached ();
	}

	void OnJump ()
	{
		if (DeviceController.GetInstance.jump_Btn.WasPressed || Input.GetKeyDown (KeyCode.Space)) {
			if (isGrounded) {
				a_playerJump.Play ();
				rb2d.AddForce (Vector2.up * jumpVelocity);
			} else {
				// Pressing jump while airborne tries to spawn a shadow core instead.
				OnSpawnCube ();
			}
		}
	}

	void OnAttack ()
	{
		animator.SetBool ("isAttacking", isAttacking);

		if (DeviceController.GetInstance.attack_Btn.WasPressed || Input.GetKeyDown (KeyCode.Q)) {
			StartCoroutine (StartAttacking ());
		}
	}

	void OnSpawnCube ()
	{
		// Any object tagged ShadowCore in the scene blocks a new spawn, as does having no charges
		// left. The core overwrites this position, 10 below the hero, during its first frame.
		existingCube = GameObject.FindGameObjectWithTag ("ShadowCore");
		if (existingCube == null && cubeCharges > 0) {
			cubeLocation = new Vector3 (transform.position.x, transform.position.y - 10, transform.position.z);
			Instantiate (shadowCore, cubeLocation, transform.rotation);
			cubeCharges--;
		}
	}

	void OnDeath ()
	{
		a_playerDespawn.Play ();
		// Each activated spawner stores its position and starts its own teleport. Every teleport
		// reads the field after 2 s, so the last activated spawner in list order decides where the
		// hero reappears; with none activated, only the sound plays.
		foreach (var item in Spawners) {
			if (item.GetComponent<Object_Spawner> ().isActivated) {
				prevCheckPointLoc = item.transform.position;
				StartCoroutine (StartTeleport ());
			}
		}
	}

	private void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.collider.CompareTag ("Ground")) {
			a_playerLand.Play ();
		}
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.CompareTag ("ShadowCore")) {
			hasTouchedCube = true;
		}

		// Landing on Ground after touching a core flashes the sprite, and the flash restores all
		// three charges.
		if (collider.CompareTag ("Ground") && hasTouchedCube) {
			ColorFlash ();
		}
			
		if (collider.CompareTag ("Platform")) {
			// Parenting to the platform makes the hero ride along with it; leaving the trigger
			// detaches it again.
			transform.parent = collider.transform;
		}

		if (collider.CompareTag ("Finish")) {
			StartCoroutine (StartWinSequence ());
		}

		if (collider.CompareTag ("DamageDealing") || collider.CompareTag ("Lazorz")) {
			OnDeath ();
		}

		if (collider.CompareTag ("Crow")) {
			// A crow is destroyed only during the attack window; otherwise touching one counts as
			// a death.
			if (isAttacking) {
				Destroy (collider.gameObject);
			} else {
				OnDeath ();
			}
		} 
			
	}

	private void OnTriggerExit2D (Collider2D collider)
	{
		if (collider.CompareTag ("Platform")) {
			transform.parent = null;
		}
	}

	IEnumerator StartTeleport ()
	{
		yield return new WaitForSeconds (0.05f);
		// The hero waits at (100, 100, 100) for 2 s, then returns with full charges and zero
		// velocity.
		transform.position = new Vector3 (100, 100, 100);
		yield return new WaitForSeconds (2f);
		cubeCharges = 3;
		a_playerSpawn.Play ();
		transform.position = prevCheckPointLoc;
		rb2d.ResetAllVelocities2D ();
	}

	IEnumerator StartAttacking ()
	{
		// A crow dies only if it is touched within 0.5 s of the last attack. Touching one at any
		// other time kills the hero.
		int attack = ++attacks;
		isAttacking = true;
		a_playerSword1.Play ();
		yield return new WaitForSeconds (0.5f);
		a_playerSword2.Play ();
		// Presses at 0 s and 0.3 s keep isAttacking true until 0.8 s, because the first coroutine
		// sees a newer count and leaves the flag alone.
		if (attack == attacks)
			isAttacking = false;
	}

	IEnumerator StartWinSequence ()
	{
		yield return new WaitForSeconds (2f);
		SceneManager.LoadScene ("winScene");
	}

	IEnumerator StartColorFlash ()
	{
		// Swaps to hitMat for 0.05 s, then back to defaultMat, and re-arms the touch-then-land
		// check.
		GetComponent<SpriteRenderer> ().material = hitMat;
		yield return new WaitForSeconds (0.05f);
		GetComponent<SpriteRenderer> ().material = defaultMat;
		hasTouchedCube = false;
		cubeCharges = 3;
	}

	public void ColorFlash ()
	{
		StartCoroutine (StartColorFlash ());
	}
}
