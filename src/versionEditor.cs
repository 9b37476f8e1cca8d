/*
 * Steps levelVersion and aiLevel on MultiplayerManager.instance up or down from UI calls and
 * mirrors each value into its label. Start fills both labels once. Each step method rewrites its
 * label even when a bound blocks the change. levelVersion cannot go below 1 and has no upper
 * limit.
 */
using UnityEngine;

public class versionEditor : MonoBehaviour
{
    [SerializeField] private UILabel versionText;
    [SerializeField] private UILabel levelText;

    private void Start()
    {
        versionText.text = MultiplayerManager.instance.levelVersion.ToString();
        levelText.text = MultiplayerManager.instance.aiLevel.ToString();
    }

    public void NextVersion()
    {
        MultiplayerManager.instance.levelVersion++;
        versionText.text = MultiplayerManager.instance.levelVersion.ToString();
    }

    public void previousVersion()
    {
        // At 1 the version stays at 1, but the label is still refreshed.
        if( MultiplayerManager.instance.levelVersion > 1 )
        {
            MultiplayerManager.instance.levelVersion--;
        }

        versionText.text = MultiplayerManager.instance.levelVersion.ToString();
    }

    public void NextLevel()
    {
        // aiLevel is only raised while below CourseController.MAX_LEVEL and only lowered while
        // above 1.
        if (MultiplayerManager.instance.aiLevel < CourseController.MAX_LEVEL)
        {
            MultiplayerManager.instance.aiLevel++;
        }
        
        levelText.text = MultiplayerManager.instance.aiLevel.ToString();
    }

    public void PreviousLevel()
    {
        if (MultiplayerManager.instance.aiLevel > 1)
        {
            MultiplayerManager.instance.aiLevel--;
        }
        
        levelText.text = MultiplayerManager.instance.aiLevel.ToString();
    }


}
