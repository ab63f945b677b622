/*
 * Lists the manager's achievements as rows and shows a completed/total counter. Awake builds one
 * row per achievement from the prefab under the grid, and OnEnable refreshes each row's progress
 * and the counter every time the screen opens. OpenAchievements opens the Google Play achievements
 * view, signing in first when the player is not authenticated.
 */
using RENNOTIA.Social;
using UnityEngine;
using System.Collections.Generic;
using RENNOTIA;

public class UIScreen_Achievements : UIScreen
{
    [SerializeField]
    private GameObject m_achievementsGrid;
    [SerializeField]
    private GameObject m_achievementPrefab;
    [SerializeField]
    private UILabel m_counter;

    private List<UIAchievement> m_achievements = new List<UIAchievement>();
    private SGAchievementsManager m_achievementsManager = null;

    public override void Awake()
    {
        base.Awake();

        m_achievementsManager = SGAchievementsManager.Instance;
        // Without the manager no rows are built, and OnEnable skips the refresh and the counter.
        if (m_achievementsManager == null)
        {
            return;
        }

        // Rows are created only here, once, from the count reported at Awake.
        for (int i = 0; i < m_achievementsManager.GetAchievementsCount(); ++i)
        {
            GameObject achievementInstantiatedGo = NGUITools.AddChild(m_achievementsGrid, m_achievementPrefab);
            UIAchievement achievement = achievementInstantiatedGo.GetComponent<UIAchievement>();
            achievement.Populate(m_achievementsManager.GetAchievement(i));
            m_achievements.Add(achievement);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (m_achievementsManager == null)
        {
            return;
        }

        for (int i = 0; i < m_achievements.Count; ++i)
        {
            m_achievements[i].UpdateProgress();
        }

        // Shows completed over total, e.g. 3 done of 12 gives "3/12".
        m_counter.text = string.Format("{0}/{1}", m_achievementsManager.GetCompletedAchievementsCount(), m_achievementsManager.GetAchievementsCount());
    }

    public override void OnKeyBack()
    {
        Close();
    }

    public override void Close()
    {
        GameSceneManager.GetInstance().ClosePopup();
    }

    public void OpenAchievements()
    {
        GooglePlayManager gpm = GooglePlayManager.Instance;
        if (gpm.IsAuthenticated == false)
        {
            // The view opens only if sign-in succeeds; a failed sign-in does nothing further.
            gpm.SignIn(true, delegate (bool success)
            {
                if (success == true)
                {
                    GooglePlayManager.Instance.ShowAchievements();
                }
            });
        }
        else
        {
            GooglePlayManager.Instance.ShowAchievements();
        }
    }
}
