// Stand-in for NGUI's UILabel: the label holds its text and colour; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// The label's opacity, kept in the colour's alpha. It is not clamped.
	/// </summary>
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
