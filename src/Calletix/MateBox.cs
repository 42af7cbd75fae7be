/*
 * Holds one breeding box's state: two parent slots, an egg slot, unlock status, style, level and
 * the speed multipliers set by upgrades. While unlocked, Update scans the box's direct children
 * each frame and stores the first one in stage 若虫, 幼体 or 交配中 as the egg. Each slot setter
 * broadcasts "OnMateBoxIdleChanged" only when the reference actually changes, so the per-frame
 * reassignment does not resend it. RemoveIdleReference clears a departing parent and destroys an
 * egg still in 交配中.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

namespace Calletix
{
    public class MateBox : MonoBehaviour
    {
        public List<MateBoxLevelConfig> configs;

        [SerializeField]
        private IdleObject firstIdle;
        [SerializeField]
        private IdleObject secondIdle;
        [SerializeField]
        private IdleObject eggIdle;

        public string mateBoxName;
        public bool isUnlocked;
        public int style;
        public int level;
        public float mateSpeedMul;
        public float eggSpeedMul;
        public bool hasNewMessage;

        public IdleObject FirstIdle
        {
            get => firstIdle;
            set
            {
                if (firstIdle != value)
                {
                    firstIdle = value;

                    MessageDispatcher.SendMessageData("OnMateBoxIdleChanged", this, 0f);
                }
            }
        }

        public IdleObject SecondIdle
        {
            get => secondIdle;
            set
            {
                if (secondIdle != value)
                {
                    secondIdle = value;

                    MessageDispatcher.SendMessageData("OnMateBoxIdleChanged", this, 0f);
                }
            }
        }

        public IdleObject EggIdle
        {
            get => eggIdle;
            set
            {
                if (eggIdle != value)
                {
                    eggIdle = value;

                    // The flag is raised only when a different object is assigned whose stage is
                    // 若虫 at that moment; this class never clears it.
                    if (eggIdle != null && eggIdle.growthStage == GrowthStage.若虫)
                    {
                        hasNewMessage = true;
                    }

                    MessageDispatcher.SendMessageData("OnMateBoxIdleChanged", this, 0f);
                }
            }
        }

        private void Update()
        {
            if (!isUnlocked) return;

            UpdateEggIdle();
        }

        private void UpdateEggIdle()
        {
            IdleObject targetChild = null;
            // 遍历直接子对象检索指定类型的对象
            foreach (Transform child in transform)
            {
                IdleObject idleObject = child.GetComponent<IdleObject>();

                if (idleObject == null)
                {
                    Debug.LogError("IdleObject component not found in child object of MateBox.");
                    continue;
                }

                GrowthStage stage = idleObject.growthStage;
                // Children are checked in hierarchy order, so with two qualifying children the
                // earlier sibling wins; if none qualifies the egg slot becomes null.
                if (stage == GrowthStage.若虫 || stage == GrowthStage.幼体 || stage == GrowthStage.交配中)
                {
                    targetChild = idleObject;
                    break;
                }
            }

            EggIdle = targetChild;
        }

        public void RemoveIdleReference(IdleObject idleObject)
        {
            // An object in neither parent slot leaves the box untouched.
            if (idleObject != firstIdle && idleObject != secondIdle) return;

            // 清除对应的父母引用
            if (idleObject == firstIdle)
                FirstIdle = null;
            if (idleObject == secondIdle)
                SecondIdle = null;

            // 如果正在交配，销毁蛋并将引用数据重置
            if (eggIdle != null && eggIdle.growthStage == GrowthStage.交配中)
            {
                // A 交配中 egg is destroyed once a parent leaves; eggs in later stages are kept.
                Destroy(eggIdle.gameObject);
                EggIdle = null;
            }
        }


        public bool HasBothParents()
        {
            return firstIdle != null && secondIdle != null;
        }

        public bool HasSpecialColorBaby()
        {
            if (eggIdle == null) return false;
            if (eggIdle.growthStage != GrowthStage.若虫) return false;

            ColorType type = eggIdle.colorType;

            // True only for an egg at 若虫 whose color is neither A nor B; a null egg or any other
            // stage gives false.
            if (type == ColorType.A || type == ColorType.B) return false;

            return true;
        }
    }
}
