/*
 * Keeps this object across scene loads and additively loads scene 1.
 */
using UnityEngine;

public class StartController : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
        Application.LoadLevelAdditive(1);
    }
}
