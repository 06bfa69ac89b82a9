using UnityEngine;

/// <summary>
/// Checkpoint. It is activated when the Player enters its trigger; Character_Player respawns at
/// the last activated one.
/// </summary>
public class Object_Spawner : MonoBehaviour {

	public bool isActivated;

	private void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.CompareTag ("Player"))
			isActivated = true;
	}
}
