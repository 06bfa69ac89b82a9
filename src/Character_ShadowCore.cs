/*
 * Controls a spawned shadow core. It trails the hero while spinning, at a height fixed from the
 * hero's position at spawn, until any trigger contact or right-stick input detaches it. Once
 * detached, it stops spinning and starts a single destroy timer, and the right stick can still
 * move it. The timer is shortened by the despawn clip's length, so that sound ends as the object
 * is destroyed.
 */
using UnityEngine;
using System.Collections;
using InControl;

public class Character_ShadowCore : MonoBehaviour {

	private GameObject player;

	private float spawnHeight;
	private float offSet;
	private float destroyTimer;
	private float speed;

	private bool canFollow;
	private bool timerStarted;

	private Vector3 rotateAngle;
	private AudioSource a_cubeSpawn;
	private AudioSource a_cubeDespawn;

	InputDevice device;
	InputControl rsxCtrl;
	InputControl rsyCtrl;

	private void Awake ()
	{
		// The device and right-stick controls are captured once, when the core is created.
		device = InputManager.ActiveDevice;
		rsxCtrl = device.GetControl (InputControlType.RightStickX);
		rsyCtrl = device.GetControl (InputControlType.RightStickY);
	}

	private void Start ()
	{
		//Set up the initial variables and their default value
		player = GameObject.FindGameObjectWithTag ("Player");
		// The height is fixed 1.5 below the hero at spawn, so following tracks only x, offset by
		// 0.25.
		spawnHeight = player.transform.position.y - 1.5f;
		canFollow = true;
		destroyTimer = 3f;
		offSet = 0.25f;
		speed = 5f;
		// Spins at -600 degrees per second about z, scaled by deltaTime in OnCubeFollow.
		rotateAngle = new Vector3 (0, 0, -600f);
		timerStarted = false;

		//Set up the initial audioclips
		a_cubeSpawn = gameObject.AddComponent<AudioSource> ();
		a_cubeSpawn.clip = (AudioClip)Resources.Load ("Clips/cube_spawn");
		a_cubeSpawn.Play ();

		a_cubeDespawn = gameObject.AddComponent<AudioSource> ();
		a_cubeDespawn.clip = (AudioClip)Resources.Load ("Clips/cube_despawn");
	}

	private void Update ()
	{
		OnCubeFollow ();
		OnCubeMovement ();
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		Debug.Log ("Is there trigger");
		canFollow = false;
		OnStopRotation ();
	}

	void OnCubeFollow ()
	{
		if (canFollow) {
			transform.position = new Vector3 (player.transform.position.x + offSet, spawnHeight, 0f);
			transform.Rotate (rotateAngle * Time.deltaTime);
		}
	}

	void OnCubeMovement ()
	{
		if (!canFollow) {
			OnStopRotation ();
		}

		// Each axis moves at 5 units/s, so a diagonal push moves about 7.07 units/s.
		if (rsxCtrl.Value > 0) {
			canFollow = false;
			transform.position += Vector3.right * speed * Time.deltaTime;
		}

		if (rsxCtrl.Value < 0) {
			canFollow = false;
			transform.position -= Vector3.right * speed * Time.deltaTime;

		}

		if (rsyCtrl.Value > 0) {
			canFollow = false;
			transform.position += Vector3.up * speed * Time.deltaTime;
		}

		if (rsyCtrl.Value < 0) {
			canFollow = false;
			transform.position -= Vector3.up * speed * Time.deltaTime;

		}
	}

	void OnStopRotation ()
	{
		transform.rotation = Quaternion.identity;
		// Called every frame while detached, so timerStarted keeps the destroy coroutine from
		// starting more than once.
		if (!timerStarted)
			StartCoroutine (StartDestroyTimer (destroyTimer));
		
	}

	IEnumerator StartDestroyTimer (float timer)
	{
		timerStarted = true;
		// With the 3 s timer and, say, a 1 s clip, the sound starts at 2 s and the object is
		// destroyed at 3 s.
		yield return new WaitForSeconds (timer - a_cubeDespawn.clip.length);
		a_cubeDespawn.PlayOneShot (a_cubeDespawn.clip);
		yield return new WaitForSeconds (a_cubeDespawn.clip.length);
		Destroy (gameObject);
		timerStarted = false;
	}
}
