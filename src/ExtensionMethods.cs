/*
 * Adds a Rigidbody2D helper that sets linear velocity to zero.
 */
using UnityEngine;

public static class ExtensionMethods
{
	public static void ResetAllVelocities2D (this Rigidbody2D rb)
	{
		rb.velocity = Vector3.zero;
	}
}
