/*
 * Makes the camera follow the object tagged "Player", starting one second after Start so the
 * player has time to spawn. Start launches the delayed search coroutine, and Update does nothing
 * until FindPlayer has run. Each axis is smoothed on its own, and the height never goes below a
 * floor.
 */
using System.Collections;
using UnityEngine;

public class Camera_PlayerFollow : MonoBehaviour
{
	private Vector2 velocity;
	private Vector3 initialPosition;

	private float minPosY;
	private float playerSpawnTimer;

	private bool isPlayerFound;
	public float smoothTimeY;
	public float smoothTimeX;

	public GameObject player;
	public Transform boundaries;

	void Start()
	{
		minPosY = -0.45f;
		playerSpawnTimer = 1.0f; //Wait for UI stuff to initialize first

    isPlayerFound = false;
    StartCoroutine(StartFindPlayer());

    initialPosition = new Vector3(0, 0, -10);
	}

	void Update()
	{
		OnCameraMove();
	}

	private void FindPlayer()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		boundaries = GetComponent<Transform>();
		// Snaps the camera to the origin at z -10 before following begins.
		transform.position = initialPosition;
    isPlayerFound = true;
	}

	void OnCameraMove()
	{
		if (player != null && isPlayerFound)
		{
			// The velocity components are passed by ref, so SmoothDamp carries each axis's speed
			// from frame to frame.
			float posX = Mathf.SmoothDamp(transform.position.x, player.transform.position.x, ref velocity.x, smoothTimeX);
			float posY = Mathf.SmoothDamp(transform.position.y, player.transform.position.y, ref velocity.y, smoothTimeY);

			//clamp camera height
			if (posY < minPosY)
			{
				posY = minPosY;
			}

			// The z value stays at -10, the same as initialPosition.
			transform.position = new Vector3(posX, posY, -10);
		}
	}

  private IEnumerator StartFindPlayer()
	{
    yield return new WaitForSeconds(playerSpawnTimer);
    FindPlayer();
    Debug.Log("Camera: Player Found!");
	}
}
