/*
 * Shows the achievements one page at a time across a fixed set of window slots, refilling the
 * slots from AchievementManager whenever the page changes.
 */
using UnityEngine;

public class ShowAchievements : MonoBehaviour
{
    [SerializeField] AchievementWindow[] _achievements;

    private int _currentPage;

    private void OnEnable()
    {
        Debug.Log("Enabling Trophy Window");
        _currentPage = 0;
        DisplayPage();
    }

    public void NextPage()
    {
        _currentPage++;
        DisplayPage();
    }

    public void PreviousPage()
    {
        _currentPage--;
        DisplayPage();
    }

    private void DisplayPage()
    {
        int cnt = AchievementManager.Instance.GetAchievementCount();        

        // A negative page from PreviousPage is pulled back to the first page.
        if (_currentPage < 0)
        {
            _currentPage = 0;
        }

        Debug.Log("Current Page: " + _currentPage);

        foreach (AchievementWindow window in _achievements)
        {
            window.gameObject.SetActive(false);
        }

        Debug.Log("Starting iterator: " + _currentPage * _achievements.Length);

        int iterator = 0;

        // Page p covers indices p*L to (p+1)*L-1 for L slots. With 6 slots and 9 achievements,
        // page 1 fills slots 0-2 with achievements 6-8 and leaves the rest hidden by the loop
        // above.
        for (int i = _currentPage * _achievements.Length; i < (_currentPage + 1) * _achievements.Length; i++)
        {
            if (i < cnt)
            {
                _achievements[iterator].gameObject.SetActive(true);
                _achievements[iterator].SetDetails(AchievementManager.Instance.GetAchievement(i), AchievementManager.Instance.GetAchievement(i).earned);
            }
            else if (i < (_currentPage * _achievements.Length))
            {
                _achievements[iterator].gameObject.SetActive(false);                
            }

            iterator++;
        }
        
    }
    
}
