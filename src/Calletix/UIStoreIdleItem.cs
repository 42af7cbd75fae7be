using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 仓库生物条目: one group of like creatures (same id and colour), shown by its first member
    /// with the group size; it also picks what the storehouse's batch sales may sell.
    /// </summary>
    public class UIStoreIdleItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI countText;
        [SerializeField] private Image icon;
        [SerializeField] private Image bgImage;
        [SerializeField] private GameObject mutationStar;

        private IdleObjectGroup _group;

        public void Init(IdleObjectGroup group)
        {
            _group = group;
            IdleObject first = group.idleObjects[0];
            nameText.text = first.GetBioName();
            countText.text = $"x {group.idleObjects.Count}";
            icon.sprite = first.icon;
            icon.SetNativeSize();
            bgImage.color = RM.instance.creatureColors[(int)first.colorType];
            mutationStar.SetActive(group.idleObjects.Any(x => x != null && x.isMutated));
        }

        /// <summary>
        /// 可出售的成虫 (locked ones are kept)
        /// </summary>
        public List<IdleObject> GetValidatedMatureIdles()
        {
            if (_group == null) return new List<IdleObject>();
            return _group.idleObjects.Where(x => IsSellable(x) && x.growthStage == GrowthStage.成虫).ToList();
        }

        /// <summary>
        /// 每组保留第一只, 其余可出售的都卖掉
        /// </summary>
        public List<IdleObject> GetValidatedIdlesFromSecond()
        {
            if (_group == null) return new List<IdleObject>();
            return _group.idleObjects.Skip(1).Where(IsSellable).ToList();
        }

        private static bool IsSellable(IdleObject idle)
        {
            return idle != null && idle.canSell;
        }
    }
}
