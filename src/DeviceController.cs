/*
 * A lazily created singleton that exposes the active InControl device's buttons and left stick
 * under game-specific names. GetInstance builds a GameObject marked DontDestroyOnLoad on first
 * use, so one instance persists across scene loads.
 */
using UnityEngine;
using InControl;

public class DeviceController : MonoBehaviour {

	InputDevice device;
	public InputControl jump_Btn;
	public InputControl attack_Btn;
	public InputControl kill_Btn;
	public InputControl leftStickX;
	public InputControl leftStickY;

	private static DeviceController instance;

	private DeviceController ()
	{
		// Mappings are read once, from whichever device is active when the component is created.
		device = InputManager.ActiveDevice;

		jump_Btn = device.Action1;
		attack_Btn = device.Action3;
		kill_Btn = device.Action4;
		leftStickX = device.LeftStickX;
		leftStickY = device.LeftStickY;

	}


	public static DeviceController GetInstance {
		get {
			if (instance == null) {
				GameObject master = new GameObject ("DeviceController");
				instance = master.AddComponent<DeviceController> ();
				DontDestroyOnLoad (master);
			}
			return instance;
		}

	}

	public InputDevice GetDevice ()
	{
		return device;
	}
}
