/*
 * Runs one avatar slot that cycles blur images until a choice is made, then shows a fixed avatar
 * or a profile texture. The player-one slot settles in Start on the shared avatar index and name.
 * Update keeps copying the social user's image into Constants2.playerImage until one arrives, then
 * shows it in place of the avatar. Any other slot flickers every 0.03 seconds until
 * SelectYourImage or the flicker field stops it. After that, an opponent texture from
 * CourseController replaces the avatar once it is set.
 */
using UnityEngine;

public class AvatarFlickerer : MonoBehaviour {

	public GameObject[] blurs;
	public GameObject[] realAvatars;
	public UITexture googleAvatar;

	private float timeLeft;
	private int incrementer;
	public bool playerOne;
	public UILabel nameText;
	public AudioSource audio;

	public bool flicker = true;

	void Start ()
	{
		if(playerOne)
		{
			SelectYourImage (BlueBarThing.playerAvatar, BlueBarThing.playerName + " ( YOU)");

			if(Constants2.playerImage != null)
			{
					googleAvatar.gameObject.SetActive (true);
				 	googleAvatar.mainTexture = Constants2.playerImage;
					Debug.Log ("<b>Player image added</b>");
					realAvatars[BlueBarThing.playerAvatar].SetActive(false);
			}
			else
			{
				if(Social.localUser.authenticated)
					Constants2.playerImage = Social.localUser.image;
			}

			flicker = false;
		}
	}

	bool setPlayerImage;

	void Update ()
	{
		// setPlayerImage ends this block after the first texture is shown; until then each frame
		// retries the social image.
		if(!setPlayerImage && playerOne)
		{
			if(Constants2.playerImage != null)
			{
				googleAvatar.gameObject.SetActive (true);
				googleAvatar.mainTexture = Constants2.playerImage;
				Debug.Log ("<b>Playe image added</b>");
				realAvatars[BlueBarThing.playerAvatar].SetActive(false);
				setPlayerImage = true;
			}
			else
			{
				if(Social.localUser.authenticated)
					Constants2.playerImage = Social.localUser.image;
			}
		}

		if(CourseController.Instance != null &&
		   CourseController.Instance.opponentTexture != null &&
		   !playerOne && !flicker) 
		   {
				googleAvatar.gameObject.SetActive (true);
				googleAvatar.mainTexture = CourseController.Instance.opponentTexture;
				Debug.Log ("<b>Playe image added</b>");
				realAvatars[BlueBarThing.playerAvatar].SetActive(false);
				setPlayerImage = true;
				flicker = false;
		   }
		if(!flicker){ return; }
		timeLeft += Time.deltaTime;
		// The timer resets to zero rather than subtracting 0.03, so at low frame rates the steps
		// come less often than every 0.03 seconds.
		if(timeLeft >= 0.03f)
		{
			NextImage ();
			timeLeft = 0;
		}
	}

	void NextImage()
	{
		incrementer++;
		if(audio)
			SoundManager.PlayOnce(audio,"Rotate");

		if(incrementer >= blurs.Length)
		{
			incrementer = 0;
		}

		for(int i = 0;i< blurs.Length;i++)
		{
			if(i == incrementer)
				blurs[i].SetActive(true);
			else
				blurs[i].SetActive(false);
		}
		
	}

	public void SelectYourImage(int x,string name)
	{
		// An empty name leaves the label's current text unchanged.
		if(nameText != null && name != string.Empty)
		{
			nameText.text = name;
		}


		for(int i = 0;i<blurs.Length;i++)
		{
			blurs[i].SetActive(false);
		}

		for(int i = 0;i < realAvatars.Length;i++)
		{
			if(i == x)
				realAvatars[i].SetActive(true);
			else
				realAvatars[i].SetActive(false);
			
			if(CourseController.Instance != null &&
			   CourseController.Instance.opponentTexture != null && !playerOne && !flicker)
			   {
			   		realAvatars[i].SetActive(false);
			   }
			   
			if(Constants2.playerImage != null && playerOne)
			   {
			   		realAvatars[i].SetActive(false);
			   }
		}
		flicker = false;
	}
}
