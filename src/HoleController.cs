/*
 * Turns on every start cube whenever the component is enabled. SetStartCubes lets other code show
 * or hide them together.
 */
using UnityEngine;

public class HoleController : MonoBehaviour
{
    public Transform _Start;
    public Transform _End;
    public GameObject[] _StartCubes;

    public void OnEnable()
    {
       
        SetStartCubes(true);
    }
    public void SetStartCubes(bool state)
    {
        foreach (GameObject cube in _StartCubes)
        {
            cube.SetActive(state);
        }
    }
}
