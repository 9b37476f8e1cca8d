// Stand-in for NGUI's UIButton: the button holds the names of its sprites; nothing is drawn.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public string normalSprite;
	public string pressedSprite;
}
