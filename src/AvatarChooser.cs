/*
 * Shows the avatar at the shared BlueBarThing.playerAvatar index and steps that index with
 * wraparound, saving it before refreshing the display.
 */
using UnityEngine;

public class AvatarChooser : MonoBehaviour {

	public GameObject[] avatars;

	void Start ()
	{	
		for(int i = 0;i<avatars.Length;i++)
		{
			if(i == BlueBarThing.playerAvatar)
				avatars[i].SetActive(true);
			else
				avatars[i].SetActive(false);
		}
	}

	public void NextAvatar()
	{
		BlueBarThing.playerAvatar++;
		if(BlueBarThing.playerAvatar > avatars.Length-1)
			BlueBarThing.playerAvatar = 0;
		
		MultiplayerManager.instance.save.SetAvatar(BlueBarThing.playerAvatar);

		Start ();
	}

	public void PreAvatar()
	{
		BlueBarThing.playerAvatar--;
		// With 4 avatars, stepping back from 0 gives -1, which wraps to 3.
		if(BlueBarThing.playerAvatar < 0)
			BlueBarThing.playerAvatar = avatars.Length-1;
		
		MultiplayerManager.instance.save.SetAvatar(BlueBarThing.playerAvatar);

		Start ();
	}
}
