using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gopher's lines, by the situation they comment on.
/// </summary>
public class PhraeManager : MonoBehaviour
{
	private static readonly Dictionary<string, string[]> phrases = new Dictionary<string, string[]>
	{
		{ "Time", new[] { "Tick tock! Take your shot!", "Hurry up, the clock is running!", "Any time now..." } },
		{ "Drawing", new[] { "Neck and neck!", "It's all square, keep your nerve!" } },
		{ "Winning", new[] { "You're ahead, keep it up!", "Looking good out there!" } },
		{ "Losing", new[] { "You're falling behind!", "Time for a comeback!" } },
		{ "Lost", new[] { "Ouch, that one got away.", "Better luck on the next hole!" } },
		{ "EndedBadly", new[] { "Oops! That didn't go to plan.", "Whoa, watch where you're hitting!" } }
	};

	/// <summary>
	/// A random line for the category, or an empty string for an unknown one.
	/// </summary>
	public static string GetRandomPhrase(string category)
	{
		string[] lines;
		if (!phrases.TryGetValue(category, out lines))
		{
			return string.Empty;
		}
		return lines[Random.Range(0, lines.Length)];
	}
}
