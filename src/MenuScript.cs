/*
 * Handles the main menu. Button callbacks show or hide a quit-confirmation canvas, start Scene1,
 * or quit the application, and each load or quit first plays the click sound and waits on it.
 * Pointer entry on this object plays a hover sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using InControl;

public class MenuScript : MonoBehaviour, IPointerEnterHandler{

	public Canvas quitMenu;

	public Button start;
	public Button exit;

	private AudioSource a_mouseHover;
	private AudioSource a_mouseClick;

	// Use this for initialization

	void Start () {
		quitMenu.enabled = false;
		quitMenu = quitMenu.GetComponent<Canvas> ();
		start = start.GetComponent<Button> ();
		exit = exit.GetComponent<Button> ();

		a_mouseHover = gameObject.AddComponent<AudioSource> ();
		a_mouseHover.clip = (AudioClip)Resources.Load ("Clips/mouseHover");
		a_mouseClick = gameObject.AddComponent<AudioSource> ();
		a_mouseClick.clip = (AudioClip)Resources.Load ("Clips/mouseClick");
	}

	// Update is called once per frame
	void Update () {
	}

	public void ExitPress () {
		// Hides the start and exit buttons while the confirmation canvas is shown; NoPress
		// restores both.
		quitMenu.enabled = true;
		start.gameObject.SetActive (false);
		exit.gameObject.SetActive (false);
	}

	public void NoPress () {
		quitMenu.enabled = false;
		start.enabled = true;
		exit.enabled = true;
		start.gameObject.SetActive (true);
		exit.gameObject.SetActive (true);
	}

	public void StartLevel () {
		StartCoroutine (StartLoadGameScene ("Scene1"));
	}

	public void ExitGame () {
		StartCoroutine (StartLoadGameScene ());
	}

	public void OnPointerEnter (PointerEventData ped)
	{
		a_mouseHover.Play ();
	}

	IEnumerator StartLoadGameScene (string scene)
	{
		a_mouseClick.Play ();
		// Waits half a second less than the click clip's length, so a 1.5 s clip loads the scene
		// after 1 s.
		yield return new WaitForSeconds (a_mouseClick.clip.length - 0.5f);
		SceneManager.LoadScene (scene);
	}

	IEnumerator StartLoadGameScene ()
	{
		a_mouseClick.Play ();
		yield return new WaitForSeconds (a_mouseClick.clip.length - 0.5f);
		// Uses the same shortened wait as the scene load before quitting.
		Application.Quit ();
	}
}
