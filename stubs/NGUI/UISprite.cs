// Stand-in for NGUI's UISprite: only whether it is shown (enabled) matters; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
}
