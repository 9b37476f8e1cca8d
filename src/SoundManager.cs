/*
 * Registers named clips and clip groups from the inspector into static dictionaries and plays them
 * by name on a given AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	[System.Serializable]
	public struct SoundAsset {public string name; public AudioClip sound;};
	[System.Serializable]
	public struct SoundGroup {public string groupName; public string[] soundName;};
	public SoundAsset[] sounds;
	public SoundGroup[] soundGroups;

	public static Dictionary<string, AudioClip> soundClip = new Dictionary<string, AudioClip>();
	public static Dictionary<string, string[]> soundGroup = new Dictionary<string, string[]>();

	/// <summary>
	/// Static, so only the first SoundManager to start fills the dictionaries; later instances skip
	/// their own arrays.
	/// </summary>
	static bool loaded = false;

	void Start () {
		if (loaded)
			return;
		foreach(SoundAsset sound in sounds)
		{
			soundClip.Add(sound.name, sound.sound);
		}

		foreach(SoundGroup group in soundGroups)
		{
			soundGroup.Add(group.groupName, group.soundName);
		}

		loaded = true;
	}
	
	public static void PlayOnce(AudioSource source, string clipName)
	{
		// Unknown names are ignored here, while the other helpers throw KeyNotFoundException for a
		// missing key.
		if (soundClip.ContainsKey(clipName))
		{
			source.PlayOneShot(soundClip[clipName]);
		}
	}

	public static void PlayRandomOnce(AudioSource source, string groupName)
	{
		// Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
		// be picked.
		source.PlayOneShot(soundClip[soundGroup[groupName][Random.Range(0, soundGroup[groupName].Length)]]);
	}

	public static void PlayLoop(AudioSource source, string clipName)
	{
		source.loop = true;
		source.clip = soundClip[clipName];
		source.Play();
	}

	public static void StopLoop(AudioSource source)
	{
		source.loop = false;
		source.Stop();
	}
}
