using UnityEngine;

/// <summary>
/// Has no behaviour of its own. Start and Update do nothing.
/// </summary>
public class rotateThis : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
