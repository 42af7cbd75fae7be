/*
 * Fills a quest card. The frame reuses the hero quality colours, and the card shows the content
 * text and a random progress count. One reward slot is enabled per reward id and filled from the
 * item table.
 */
using Es;
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    public Image frame;
    public Image icon;
    public Text questName;
    public Text Progress;

    public RewardUI[] Rewards;

    public void SetConfig(Quest cfg)
    {
        frame.color = HeroUI.QualityColor(cfg.Quality);
        icon.sprite = Resources.Load<Sprite>(cfg.Icon);
        questName.text = cfg.Content;
        // Unity's integer Random.Range excludes its maximum, so the shown progress runs from 0 to
        // TargetNum−1.
        Progress.text = string.Format("{0}/{1}", Random.Range(0, cfg.TargetNum), cfg.TargetNum);

        for (int i = 0; i < Rewards.Length; i++)
        {
            var rewardUI = Rewards[i];
            rewardUI.gameObject.SetActive(i < cfg.RewardId.Count);

            if (i < cfg.RewardId.Count)
            {
                int id = cfg.RewardId[i];
                // RewardNum is read at the same index, so it needs at least as many entries as
                // RewardId.
                int num = cfg.RewardNum[i];
                Item item = DataTables.GetItem(id);
                rewardUI.SetData(item, num);
            }
        }
    }
}
