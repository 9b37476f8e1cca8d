/*
 * Runs the countdown between rounds. When enabled, it checks whether the match is over, meaning
 * one player is left with no AI or a winner has been found. If so, it shows the next-level button.
 * Otherwise it counts up to _betweenRoundsTime and shows the whole seconds left. When time runs
 * out it shows the waiting text and asks levelLoader to load the next level.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    private float _timer;
    [SerializeField] private int _betweenRoundsTime = 15;
    [SerializeField] private string _timerPrefix = "STARTING IN: ";
    [SerializeField] private string _waitingForPlayer = "WAITING FOR OPPONENT";
    [SerializeField] private UILabel _timerText;
    [SerializeField]
    private loadLevel levelLoader;

    [SerializeField]
    private GameObject NextLevelButton;
    
    private bool _doCountdown;

    private void OnEnable()
    {
       
        try
        {
            _timer = 0;
            _timerText.text = string.Empty;
            // && binds tighter than ||, so this reads (alone in the room and no AI) or a winner
            // exists; loadLevel.NextLevel repeats the same test.
            if (PhotonNetwork.room.playerCount <= 1 && !MultiplayerManager.instance.aiInGame || GameObject.Find("PlayerList").GetComponent<PlayerList>().CheckForWinner())
            {
                NextLevelButton.SetActive(true);
            }
            else
            {
                NextLevelButton.SetActive(false);
                _doCountdown = true;
            }
         
        }
        catch
        {

        }
    }

    void Update()
    {
        // The room is gone once the player has left; the scene unloads after this frame.
        if (PhotonNetwork.room == null) return;
        // Checked every frame, so a player leaving or a winner being decided during the countdown
        // stops it and shows the button.
        if (PhotonNetwork.room.playerCount <= 1 && !MultiplayerManager.instance.aiInGame || GameObject.Find("PlayerList").GetComponent<PlayerList>().CheckForWinner())
        {   
            NextLevelButton.SetActive(true);
            _doCountdown = false;
        }

        if (_doCountdown)
        {
            _timer += Time.deltaTime;
            // The time left is clamped to 0..99 and then cut to an int; with 15 seconds and _timer
            // at 3.7 the label shows 11.
            _timerText.text = _timerPrefix + (int)Mathf.Clamp((_betweenRoundsTime - _timer), 0, 99);

            // Clearing _doCountdown here means NextLevel is called only once until the component
            // is enabled again.
            if (_timer > _betweenRoundsTime)
            {
                _timerText.text = _waitingForPlayer;
                _doCountdown = false;
                levelLoader.NextLevel();
            }
        }
    }
}
