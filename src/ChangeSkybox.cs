using UnityEngine;

public class ChangeSkybox : MonoBehaviour {
    public Material skyBox;	//Skybox we want

    void Start()
    {
        // Applied once at start, so later changes to skyBox are not picked up.
        RenderSettings.skybox = skyBox;	//apply the skybox
    }
}
