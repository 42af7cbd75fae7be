/*
 * Moves adult objects into breeding boxes, pairs them, spawns eggs, upgrades boxes and returns
 * objects to storage boxes. TryMoveToMateBox fills parent slots and, once both are set,
 * GeneratePreEgg instantiates the first parent's baby prefab under the box with a chosen color.
 * MoveIdleObjectFromMateBoxToBox reverses this, and for a departing egg with both parents present
 * it immediately starts the next one. The moving methods return a (success, isMateSuccess,
 * hintMsg) tuple with localized text and broadcast "OnIdleObjectMoved".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.ootii.Messages;

namespace Calletix
{
    public class MateBoxController : MonoBehaviour
    {
        public List<MateBox> mateBoxes;

        /// <summary>
        /// 让所有 Idle 随着离线时长自动成长
        /// </summary>
        public void AddOfflineExp(long timePassed)
        {
            // Every box is visited, locked or not, and only direct children carrying an IdleObject
            // receive the elapsed time.
            foreach (MateBox box in mateBoxes)
            {
                foreach (Transform child in box.transform)
                {
                    IdleObject childIdleObject = child.GetComponent<IdleObject>();
                    if (childIdleObject != null)
                        childIdleObject.AddOfflineExp(timePassed);
                }
            }
        }

        /// <summary>
        /// 尝试将成蚁加入配蚁室，成功后返回 true
        /// </summary>
        public (bool success, bool isMateSuccess, string hintMsg) TryMoveToMateBox(IdleObject idleObject)
        {
            // Only 成虫 objects may enter; boxes are tried in list order, skipping locked ones and
            // any already holding an egg, and a box with both parents set matches no branch and is
            // passed over.
            if (idleObject.growthStage != GrowthStage.成虫)
            {
                return (false, false, LocHelper.GetTranslation("S_MateBoxController_TryMoveToMateBox_Fail1"));
            }

            var unlockedMateBoxesWithoutEgg = mateBoxes.Where(box => box.isUnlocked).Where(box => box.EggIdle == null);

            foreach (var mateBox in unlockedMateBoxesWithoutEgg)
            {
                if (mateBox.FirstIdle == null && mateBox.SecondIdle == null)
                {
                    // An empty box takes the object as first parent and reports success without
                    // mating.
                    mateBox.FirstIdle = idleObject;


                    MoveToMateBox(idleObject, mateBox);

                    string message = LocHelper.GetTranslation("S_MateBoxController_TryMoveToMateBox_Success1", LocHelper.GetTranslation(mateBox.mateBoxName));

                    return (true, false, message);
                }
                else if (mateBox.FirstIdle != null && mateBox.SecondIdle == null)
                {
                    // A box with only a first parent accepts the newcomer as second parent only
                    // when its id equals the first parent's id; otherwise the search moves to the
                    // next box.
                    if (mateBox.FirstIdle.id != idleObject.id)
                        continue;

                    mateBox.SecondIdle = idleObject;


                    MoveToMateBox(idleObject, mateBox);

                    GeneratePreEgg(mateBox);

                    string message = LocHelper.GetTranslation("S_MateBoxController_TryMoveToMateBox_Success2", LocHelper.GetTranslation(mateBox.mateBoxName));
                    return (true, true, message);
                }
                else if (mateBox.FirstIdle == null && mateBox.SecondIdle != null && mateBox.SecondIdle.id == idleObject.id)
                {
                    mateBox.FirstIdle = idleObject;


                    MoveToMateBox(idleObject, mateBox);

                    GeneratePreEgg(mateBox);

                    string message = LocHelper.GetTranslation("S_MateBoxController_TryMoveToMateBox_Success2", LocHelper.GetTranslation(mateBox.mateBoxName));
                    return (true, true, message);
                }

            }

            return (false, false, LocHelper.GetTranslation("S_MateBoxController_TryMoveToMateBox_Fail2"));
        }

        private void MoveToMateBox(IdleObject idleObject, MateBox mateBox)
        {
            idleObject.transform.SetParent(mateBox.transform);
            MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
            Debug.Log("Successfully moved to mate box");
        }

        private void GeneratePreEgg(MateBox mateBox)
        {
            // The egg is cloned from the first parent's babyIdleObject, so the first slot decides
            // which prefab is used.
            GameObject preEgg = GameObject.Instantiate(mateBox.FirstIdle.babyIdleObject.gameObject, mateBox.transform);
            // Color rules, in order: RM's mix of both parents' colors; overridden to A when both
            // parents are single-colored; overridden to C when both are multicolored and
            // hasFirstSpecialColor is still false, after which the flag blocks that case. Example:
            // one single and one multicolored parent keeps RM's result.
            ColorType colorType = RM.instance.GetBabyColor(mateBox.FirstIdle.colorType, mateBox.SecondIdle.colorType);

            if (mateBox.FirstIdle.isSingleColor && mateBox.SecondIdle.isSingleColor)
            {
                colorType = ColorType.A;
            }

            if (!mateBox.FirstIdle.isSingleColor && !mateBox.SecondIdle.isSingleColor && !DataManager.instance.hasFirstSpecialColor)
            {
                colorType = ColorType.C;
                DataManager.instance.hasFirstSpecialColor = true;
            }

            preEgg.GetComponent<IdleObject>().InitColorOnBorn(colorType);
            // The counter rises for every generated egg, including those started when an egg
            // returns to storage.
            DataManager.instance.mateBoxHatchCount++;
            Debug.Log("[MateBoxController] Generate preEgg");
        }

        /// <summary>
        /// 尝试购买配蚁室或升级，成功后返回 true
        /// </summary>
        public bool TryUpgradeMateBox(int boxIndex, int styleIndex)
        {
            // Level is both the count of purchases and the index of the next config: with three
            // configs, level 0 pays configs[0] and becomes 1, and at level 3 the method returns
            // false.
            MateBox mateBox = mateBoxes[boxIndex];


            if (mateBox.level >= mateBox.configs.Count)
            {
                Debug.Log("Max level reached");
                return false;
            }

            MateBoxLevelConfig levelConfig = mateBox.configs[mateBox.level];

            if (DataManager.instance.GetTotalMoney() < levelConfig.price)
            {
                Debug.Log("Not enough money");
                return false;
            }

            DataManager.instance.SpentMoney(levelConfig.price);

            mateBox.level++;
            // The multipliers come from the config just paid for, not the next one.
            mateBox.mateSpeedMul = levelConfig.mateSpeedMultiplier;
            mateBox.eggSpeedMul = levelConfig.eggSpeedMultiplier;

            // A styleIndex of -1 means a plain upgrade; any other value also unlocks the box and
            // is stored as its style.
            if (styleIndex == -1)
            {
                Debug.Log($"Upgrade mate box {boxIndex}");
            } else
            {
                mateBox.isUnlocked = true;
                mateBox.style = styleIndex;
                Debug.Log($"Unlock mate box {boxIndex}");
            }

            SFXManager.Main.Play(RM.instance.spendSfx);

            return true;
        }

        public (bool success, bool isMateSuccess, string hintMsg) MoveIdleObjectFromMateBoxToBox(IdleObject idleObject, int boxIndex)
        {
            BoxData boxData = DataManager.instance.unlockedBoxes[boxIndex];
            // A full target box rejects the move before the mate-box UI is touched.
            if (boxData.IsFull())
            {
                return (false, false, LocHelper.GetTranslation("S_MateBoxController_ReturnToBox_Fail1"));
            }

            UIManager.instance.UIMateBox.OnBgClick();

            MateBox mateBox = idleObject.GetMateBox();

            if (idleObject == mateBox.EggIdle)
            {
                // Removing an egg while both parents remain immediately creates the next egg in
                // the same box, and the result reports a mating.
                if (mateBox.HasBothParents())
                {
                    idleObject.transform.SetParent(boxData.transform);
                    GeneratePreEgg(mateBox);
                    MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
                    return (true, true, LocHelper.GetTranslation("S_MateBoxController_ReturnToBox_Success1"));
                }

                idleObject.transform.SetParent(boxData.transform);
                MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
                return (true, false, LocHelper.GetTranslation("S_MateBoxController_ReturnToBox_Success2"));
            }
            else
            {
                idleObject.transform.SetParent(boxData.transform);
                // A parent is reparented first, then its slot is cleared, which also destroys an
                // egg still in 交配中.
                mateBox.RemoveIdleReference(idleObject);
                MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
                return (true, false, LocHelper.GetTranslation("S_MateBoxController_ReturnToBox_Success2"));
            }
        }

        public bool HasNewMessage()
        {
            return mateBoxes.Any(mateBox => mateBox.hasNewMessage);
        }

        public bool IsAllUnlocked()
        {
            // An empty list counts as all unlocked.
            foreach (MateBox mateBox in mateBoxes)
            {
                if (!mateBox.isUnlocked) return false;
            }

            return true;
        }
    }
}
