/*
 * Feeds the parent Character_Player's isGrounded from triggers on this object, and removes shadow
 * cores that the feet step off of.
 */
using UnityEngine;
using System.Collections;

public class Character_Player_GroundCheck : MonoBehaviour {

	private Character_Player player;
	private bool canDestroy;

	// Use this for initialization
	void Start () {
		player = gameObject.GetComponentInParent<Character_Player> ();
	}

	// Update is called once per frame
	void Update () {
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		// Every trigger except CheckPoint counts as ground, cores included. Stay sets it again
		// each step, so leaving one collider while still inside another is corrected on the next
		// step.
		if (!collider.CompareTag ("CheckPoint"))
			player.isGrounded = true;
		
		if (collider.CompareTag ("ShadowCore"))
			canDestroy = false;
	}

	private void OnTriggerStay2D (Collider2D collider)
	{
		if (!collider.CompareTag ("CheckPoint"))
			player.isGrounded = true;

		if (collider.CompareTag ("ShadowCore"))
			canDestroy = false;
	}

	private void OnTriggerExit2D (Collider2D collider)
	{
		if (!collider.CompareTag ("CheckPoint"))
			player.isGrounded = false;
		
		if (collider.CompareTag ("ShadowCore")) {
			// Leaving a core starts a 0.5 s timer. If the feet enter or stay on any core before it
			// ends, the shared canDestroy flag goes false and the core is kept.
			canDestroy = true;
			StartCoroutine (StartCubeDestroyTimer (collider));
		}
	}

	void OnDestroyShadowCore (Collider2D collidingShadowcore)
	{
		if (collidingShadowcore != null && canDestroy)
			Destroy (collidingShadowcore.gameObject);
	}

	IEnumerator StartCubeDestroyTimer (Collider2D collidingShadowcore)
	{
		yield return new WaitForSeconds (0.5f);
		OnDestroyShadowCore (collidingShadowcore);
	}

}
