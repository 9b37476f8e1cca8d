/*
 * Sets an error box's title and message, keeps a screen reference in mainMenu, and hides the box
 * on request.
 */
using UnityEngine;

public class ErrorMessage : MonoBehaviour {
	
	public UILabel title;
	public UILabel message;
	public GameObject mainMenu;
	
	public void ChangeMessage(string title, string message, GameObject Screen)
	{
		this.title.text = title;
		this.message.text = message;
		mainMenu = Screen;
	}
	
	public void HideMessageBox()
	{
		gameObject.SetActive (false);
	}
}
