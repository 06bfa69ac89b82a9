/*
 * Makes a crow that watches for the player and, once it sees them or the G key is pressed, swaps
 * to its attack sprite and plays a sound. It then flies along an arc toward a point 15 units to
 * its left and destroys itself on arrival. The arc dips by the crow's height above the player. If
 * the player touches its trigger, its material flashes.
 */
using System.Collections;
using UnityEngine;

public class Character_Crow : MonoBehaviour, IColorShader
{
	private Vector3 startPos, endPos, bending;

	private float timeToTarget;
	private float timeStamp; //Time.time
	private float minDistanceToPlayer;
	private float totalDistanceToPlayer;

	private GameObject player;

	private bool isPlayerVisible;

	private RaycastHit2D playerDetect;
  private AudioSource a_detectPlayer;

	public LayerMask playerMask;

	public Sprite attackForm;
	public Material defaultMat;
	public Material detectMat;

	void Start()
	{
		isPlayerVisible = false;

		startPos = transform.position;
		// The flight target is 15 units left of where the crow spawned.
		endPos = transform.position - new Vector3(15, 0, 0);

		minDistanceToPlayer = 7.0f;
		timeToTarget = 2.5f;

    a_detectPlayer = gameObject.AddComponent<AudioSource>(); //Add AudioSource comp.
    a_detectPlayer.clip = (AudioClip)Resources.Load("Clips/bird_detect"); //Add clip
	}

	void Update()
	{
    // isPlayerVisible is set before the flight starts, which stops both this key check and the
    // detection from starting a second flight.
    if (Input.GetKeyDown(KeyCode.G) && player != null && !isPlayerVisible)
    {
      isPlayerVisible = true;
      Debug.Log("Flyyyy awwwayyyyy");
      StartCoroutine(StartFlyToTarget());
    }
    OnFindObjectPlayer();
	}

	private void OnFindObjectPlayer()
	{
		// The search stops once the flight has begun.
		if (!isPlayerVisible)
		{
			if (player == null)
			{
				player = GameObject.FindGameObjectWithTag("Player");
			}
			else
			{
				OnDetectPlayer();
			}
		}
	}

	private void OnDetectPlayer()
	{
		totalDistanceToPlayer = Vector3.Distance(player.transform.position, transform.position);
		Vector3 playerDir = (player.transform.position - transform.position);

		if (isPlayerVisible) //If player is detected, dynamically changes the dir. with player; also checks if player is still visible
		{
			playerDetect = Physics2D.Raycast(transform.position, (playerDir), totalDistanceToPlayer, playerMask);
			Debug.DrawRay(transform.position, playerDir, Color.red);
		}
		else
		{
			// The ray is 7 units long and stops at the first collider on playerMask. Detection
			// needs that first hit to be tagged Player.
			playerDetect = Physics2D.Raycast(transform.position, playerDir.normalized * minDistanceToPlayer, minDistanceToPlayer, playerMask);
			Debug.DrawRay(transform.position, playerDir.normalized * minDistanceToPlayer, Color.yellow);
		}

		if (playerDetect.collider != null && playerDetect.collider.gameObject.tag == "Player")
		{
			isPlayerVisible = true;
			StartCoroutine(StartFlyToTarget());
		}
	}

	private IEnumerator StartFlyToTarget()
	{
    a_detectPlayer.Play();
    GetComponent<SpriteRenderer>().sprite = attackForm;

    // For example, a crow at y 5 with the player at y 1 gives (0, -4, 0), so the path dips 4
    // units.
    bending = (Vector3.down * (transform.position.y - player.transform.position.y));
    timeStamp = Time.time;
    while (Time.time < (timeStamp + timeToTarget))
    {
      Vector3 currentPos = Vector3.Lerp(startPos, endPos, (Time.time - timeStamp) / timeToTarget);
      // Sin(progress × PI) rises from 0 to 1 and back to 0, so the dip is deepest halfway through,
      // at 1.25 s, and is zero at both ends.
      currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTarget) * Mathf.PI);
      currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTarget) * Mathf.PI);
      currentPos.z += bending.z * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTarget) * Mathf.PI);
      transform.position = currentPos;
      yield return 0;
    }
    // Removes the crow once timeToTarget (2.5 s) has passed.
    Destroy(gameObject);
	}

  public void ColorFlash()
  {
    StartCoroutine(StartColorFlash());
  }

  private IEnumerator StartColorFlash()
  {
    GetComponent<SpriteRenderer>().material = detectMat;
    yield return new WaitForSeconds(0.25f);
    GetComponent<SpriteRenderer>().material = defaultMat;
  }

  private void OnTriggerEnter2D(Collider2D collider)
  {
    if (collider.CompareTag("Player"))
    {
      ColorFlash();
    }
  }
}
