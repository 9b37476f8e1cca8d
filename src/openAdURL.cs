/*
 * Exposes two click handlers, OnClick and click, whose bodies are empty.
 */
using UnityEngine;

public class openAdURL : MonoBehaviour
{

    void OnClick()
    {
    }

    public void click()
    {
    }
}
