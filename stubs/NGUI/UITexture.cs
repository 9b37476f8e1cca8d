// Stand-in for NGUI's UITexture: the widget holds its texture, alpha, fill and top anchor; nothing is drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	/// <summary>
	/// One edge of the widget's anchoring: an offset in pixels.
	/// </summary>
	[System.Serializable]
	public struct AnchorPoint
	{
		public int absolute;
	}

	public Texture mainTexture;
	public float alpha = 1f;
	public float fillAmount = 1f;
	public AnchorPoint topAnchor;
}
