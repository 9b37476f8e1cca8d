/*
 * Shows a short fading message. SetMessage sets the text, makes both widgets fully transparent and
 * restarts the DisplayMessage coroutine, so a new message cuts off any fade in progress.
 */
using System.Collections;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
	[SerializeField]
	private UILabel messageText;
	[SerializeField]
	private UITexture background;
	private volatile bool windowOpen;

	public void SetMessage( string t )
	{
		this.messageText.text = t;
		this.messageText.enabled = true;
		this.background.enabled = true;
		this.background.alpha = 0f;
		this.messageText.alpha = 0f;
		StopCoroutine("DisplayMessage");
		StartCoroutine("DisplayMessage");
	}

	private IEnumerator DisplayMessage()
	{
		Debug.Log("<b>Starting core routine display message</B>");
		// Text alpha rises 0.1 per frame and reaches full in about ten frames, while the
		// background only reaches about 0.1. After a one-second hold, both fade back by the same
		// steps and are then disabled.
		while (this.messageText.alpha < 1f)
		{
			this.messageText.alpha += 0.1f;
			this.background.alpha += 0.01f;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1f);
		while (this.messageText.alpha > 0f)
		{
			this.messageText.alpha -= 0.1f;
			this.background.alpha -= 0.01f;
			yield return new WaitForEndOfFrame();
		}
		this.messageText.enabled = false;
		this.background.enabled = false;
	}
}
