/*
 * Shows a rewarded video for a named reward and, on success, passes that name to the matching
 * handler. ShowRewardedVideo must run first, since it stores the name that RewardSuccess reads.
 */
using UnityEngine;

public class S_Rewardedvideo : MonoBehaviour
{
    public GameObject NovideoAvlaible_Dialog;
    /// <summary>
    /// Static, so every instance shares it and the latest request decides the reward.
    /// </summary>
    static string Name;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void RewardSuccess()
    {
        // Null until ShowRewardedVideo has run. Unknown names reach default and grant nothing.
        if (Name == null)
        {
            return;
        }
        switch (Name)
        {

            case "health":
                GameManager.obj.afterWatchVideo(Name);
                break;

            case "time":
                GameManager.obj.afterWatchVideo(Name);
                break;

            case "fuel":
                GameManager.obj.afterWatchVideo(Name);
                break;
            case "selection":
                SelectionMenuManager.instance.OnVideoReward();
                break;
            default:

                break;
        }


    }
    public void ShowRewardedVideo(string RewardName)
    {
        Name = RewardName;
        S_AdsSetting.reward_obj = this;
        // When this returns false, the dialog is shown, if assigned, and timerRevive is cleared.
        if (!S_Ads.instance.ShowRewardedVideo())
        {
            if (NovideoAvlaible_Dialog != null)
            {
                NovideoAvlaible_Dialog.SetActive(true);
                GameManager.timerRevive = false;
            }
        }
    }
}
