/*
 * Each frame while RotatePlanet's tournament mode is on, copies its total hits, total par and the
 * length of its level queue into three labels.
 */
using UnityEngine;

public class TournamentWindow : MonoBehaviour
{
    public UILabel hits;
    public UILabel par;
    public UILabel levels;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (RotatePlanet.TournamentMode == true)
        {
            hits.text = "Total hits: " + RotatePlanet.TournamentHits.ToString();
            par.text = "Total par: " + RotatePlanet.TournamentPar.ToString();
            levels.text = "Total levels: " + RotatePlanet.TournamentQueue.Length.ToString();
        }
    }
}
