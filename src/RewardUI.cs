/*
 * Shows one reward: the item's icon loaded from Resources by path, and the count prefixed with
 * "x".
 */
using Es;
using UnityEngine;
using UnityEngine.UI;

public class RewardUI : MonoBehaviour
{
    public Image icon;
    public Text Num;

    public void SetData(Item cfg, int num)
    {
        icon.sprite = Resources.Load<Sprite>(cfg.Icon);
        Num.text = string.Format("x{0}", num);
    }
}
