/*
 * Animates the end-of-match rewards: SetAmount notes XP and coin totals before and after the
 * reward, credits the coins at once and starts ShowAchievement. That coroutine fills the XP bar
 * one point per tick, with a banner on each level-up, then counts the coin label up. Only after
 * that is the XP granted, the save written and the name dialog opened.
 */
using UnityEngine;
using System.Collections;

public class SetResults : MonoBehaviour
{
    public UILabel coinAmount, xpAmount;
    public GameObject exitButton, levelUp;
    public UITexture xpBar;
    [SerializeField] AudioSource audio;
    [SerializeField] UILabel rewardText;
    private float _newXP, _oldXP, _CurrentXP;
    private int toAdd;
    private int _newCoins, _oldCoins;

    private void OnEnable()
    {
        Debug.Log("STARTING REWARDS");
    }

    public void SetAmount(int newXP, int newCoins)
    {
        // Kept for the AwardXP call at the end of ShowAchievement; no XP is granted here.
        toAdd = newXP;
        _oldXP = AchievementManager.Instance.GetCurrentXP();
        _newXP = _oldXP + newXP;
        _CurrentXP = _oldXP;
        _oldCoins = (int)Unibiller.GetCurrencyBalance("Coins");
        _newCoins = _oldCoins + newCoins;
        Debug.Log("current XP: " + _CurrentXP);
        Debug.Log("new XP: " + _newXP);
        // The coroutine runs up to its first one-second wait before the lines below, so the bar
        // reset and labels are set before any tick.
        StartCoroutine("ShowAchievement");

        xpBar.fillAmount = 0;
        xpAmount.text = AchievementManager.Instance.Level.ToString();
        coinAmount.text = _oldCoins.ToString();
        Unibiller.CreditBalance("Coins", newCoins);
    }


    IEnumerator ShowAchievement()
    {
        rewardText.text = string.Empty;
        // nextLevelXP is the XP width of the current level. For example, if the level spans 100 to
        // 150, it is 150 - 100 = 50.
        float nextLevelXP = AchievementManager.Instance.GetXPForLevel(AchievementManager.Instance.GetLevelForXP((int)_CurrentXP) + 1) - AchievementManager.Instance.GetXPForLevel(AchievementManager.Instance.GetLevelForXP((int)_CurrentXP));

        yield return new WaitForSeconds(1f);

        // This is the progress within the level. With _CurrentXP at 120 it is 20, so the first
        // tick shows 20/50 = 0.4.
        float newLevelXP = _CurrentXP - AchievementManager.Instance.GetXPForLevel(AchievementManager.Instance.GetLevelForXP((int)_CurrentXP));

        // Each pass adds one XP and moves the bar by 1/nextLevelXP, from the progress already
        // held in the current level.
        while (_CurrentXP < _newXP)
        {
            _CurrentXP++;
            xpBar.fillAmount = newLevelXP / nextLevelXP;
            newLevelXP++;

            SoundManager.PlayOnce(audio, "Beep");

            // Reaching the level width is a level-up: after the two-second banner, the width is
            // recomputed for the new level and the counter restarts at 0.
            if (newLevelXP == nextLevelXP)
            {

                levelUp.SetActive(true);
                Debug.Log("LEVEL UP");
                AchievementManager.Instance.AwardAchievement("level_5");

                xpAmount.text = AchievementManager.Instance.GetLevelForXP((int)_CurrentXP).ToString();

                SoundManager.PlayOnce(audio, "LevelUp");

                yield return new WaitForSeconds(2);

                levelUp.SetActive(false);
                nextLevelXP = AchievementManager.Instance.GetXPForLevel(AchievementManager.Instance.GetLevelForXP((int)_CurrentXP) + 1) - AchievementManager.Instance.GetXPForLevel(AchievementManager.Instance.GetLevelForXP((int)_CurrentXP));
                newLevelXP = 0;

                if (AchievementManager.Instance.GetLevelForXP((int)_CurrentXP) == 5)
                {
                    rewardText.text = "Unlocked Temple Theme, access it in the Shop";
                }
                    else if (AchievementManager.Instance.GetLevelForXP((int)_CurrentXP) == 10)
                    {
                        rewardText.text = "Unlocked Volcano Theme, access it in the Shop";
                    }    
            }
            

            yield return new WaitForSeconds(0.01f);

        }


        yield return new WaitForSeconds(0.5f);

        // Coins were already credited in SetAmount; this loop only animates the label, awarding
        // money_1 on each tick.
        while (_oldCoins < _newCoins)
        {
            _oldCoins ++;
            AchievementManager.Instance.AwardAchievement("money_1");

            SoundManager.PlayOnce(audio, "Coin");
            coinAmount.text = _oldCoins.ToString();
            yield return new WaitForSeconds(0.01f);
        }

        exitButton.SetActive(true);

        AchievementManager.Instance.AwardXP(toAdd);
		
		MultiplayerManager.instance.save.SaveToPrefs();

        GameObject.Find("BlueBarThing 1").GetComponent<BlueBarThing>().OpenChangeName();

    }
}
