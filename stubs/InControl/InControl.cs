// Stand-in for the InControl gamepad library: one pad whose controls the host sets. Plain own code
// with only the members that src/, the start and the tests call; it is not the library.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		Action1, Action3, Action4, LeftStickX, LeftStickY, RightStickX, RightStickY
	}

	public class InputControl
	{
		int pressedIn = -1;

		/// <summary>The stick's or button's value, which the host sets.</summary>
		public float Value;

		public bool WasPressed => pressedIn == Time.frameCount;

		/// <summary>Host side: the control is pressed in the next frame.</summary>
		public void Press ()
		{
			pressedIn = Time.frameCount + 1;
		}
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl> ();

		public InputControl Action1 => GetControl (InputControlType.Action1);
		public InputControl Action3 => GetControl (InputControlType.Action3);
		public InputControl Action4 => GetControl (InputControlType.Action4);
		public InputControl LeftStickX => GetControl (InputControlType.LeftStickX);
		public InputControl LeftStickY => GetControl (InputControlType.LeftStickY);

		public InputControl GetControl (InputControlType type)
		{
			if (!controls.ContainsKey (type))
				controls[type] = new InputControl ();
			return controls[type];
		}
	}

	public static class InputManager
	{
		public static readonly InputDevice ActiveDevice = new InputDevice ();
	}
}
