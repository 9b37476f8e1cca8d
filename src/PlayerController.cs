/*
 * A serializable holder with an eighteen-slot integer score array.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController {
    public int[] _Score;

    public PlayerController()
    {
        _Score=new int[18] ;
    }

}
