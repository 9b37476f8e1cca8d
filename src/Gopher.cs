/*
 * Slides a character portrait into view with a speech label and plays a periodic blink using three
 * eye objects. ChangeText shows the portrait and sets the label. HideGopher parks the portrait off
 * screen and clears the label; Update also calls it each frame while the player count is at most
 * one and the local player is not in the goal. Update does the slide and the blink only while the
 * portrait is visible.
 */
using System;
using System.Linq;
using UnityEngine;

public class Gopher : MonoBehaviour
{
	public GameObject[] eyes;
	public UITexture gopher;
	public UILabel text;
	public bool hidden;

	float blinkTimer;
	float gopherLeft;
	
	void Start()
	{
		eyes[0].SetActive(false);
		eyes[1].SetActive(false);
		eyes[2].SetActive(false);
	}

	public void ChangeText(string text)
	{
		ShowGopher();
		this.text.text = text;
	}

	public void HideGopher()
	{
		hidden = true;
		text.text = string.Empty;
	}

	private void ShowGopher()
	{
		hidden = false;
		eyes[0].SetActive(false);
		eyes[1].SetActive(false);
		eyes[2].SetActive(false);
	}

	void Update()
	{
		if(MultiplayerManager.instance._localPlayer == null) return;

		if(MultiplayerManager.instance.players.players.Count <= 1 && MultiplayerManager.instance._localPlayer.IsInGoal == false)
		{
			HideGopher();
		}

		if (hidden == true)
		{
			gopher.topAnchor.absolute = -2086;
			return;
		}

		// Eases the anchor toward 0 by deltaTime*0.9 of the gap each frame, and the int cast
		// truncates toward zero: for example, -2086 at 0.016 s becomes -2055.
		gopher.topAnchor.absolute = (int)Mathf.Lerp(gopher.topAnchor.absolute, 0, Time.deltaTime*0.9f );


		blinkTimer += Time.deltaTime;

		if (blinkTimer < 3.0f) {
			eyes[0].SetActive(false);
			eyes[1].SetActive(false);
			eyes[2].SetActive(false);
		} else if (blinkTimer > 3.0f && blinkTimer < 3.1) {
			eyes[0].SetActive(true);
		} else if (blinkTimer < 3.4) {
			eyes[0].SetActive(false);
			eyes[1].SetActive(true);
		} else if (blinkTimer < 3.5) {
			eyes[0].SetActive(false);
			eyes[1].SetActive(false);
			eyes[2].SetActive(true);
		} else {
			eyes[0].SetActive(false);
			eyes[1].SetActive(false);
			eyes[2].SetActive(false);
			blinkTimer = 0.0f;
		}

	}
}
