/*
 * Requests a normal-size banner from a singleton once, when the scene starts.
 */
using UnityEngine;

using MG.Utils;
using MG.Enums;

public class Example : MonoBehaviour {
   private void Start ()
   {
	Singleton<MoreGamers>.Instance.banner (BannerSize.NORMAL);
   }
}
