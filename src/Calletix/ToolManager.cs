/*
 * Serves the tool shop and its purchase effects. GetToolModels gathers the unlocked tools among
 * this object's children in their runtime order. Most other public methods take at most one simple
 * argument, a shape a UnityEvent set up in the inspector can call, and write a value or unlock
 * into DataManager, LandscapeManager or SteamAchievements. AddGuide spawns a guide into the active
 * box, and CheckEfficientFeeding compares two tool levels against the child counts of two
 * configured containers.
 */
using System.Collections.Generic;
using ScrollsBlowingProCalletix;
using UnityEngine;

namespace Calletix
{
    public class ToolManager : MonoBehaviour
    {
        [SerializeField] private Transform expTransform;
        [SerializeField] private Transform autoFeedTransform;
        
        
        /// <summary>
        /// Set by the first Awake; any later copy destroys its own GameObject.
        /// </summary>
        public static ToolManager Instance;
        
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        
        /// <summary>
        /// Each direct child should carry a ToolOrderModel; a child without one is logged and
        /// skipped, and locked tools are skipped without a log.
        /// </summary>
        public List<ToolModel> GetToolModels()
        {
            var validModels = new List<ToolOrderModel>();
            foreach (Transform child in transform)
            {
                var orderModel = child.GetComponent<ToolOrderModel>();
                if (orderModel == null)
                {
                    Debug.LogError("[ToolManager] ToolOrderModel component not found.");
                    continue;
                }

                if (!orderModel.IsToolUnlocked())
                {
                    continue;
                }
                
                validModels.Add(orderModel);
            }
            
            foreach (var orderModel in validModels)
            {
                // Every kept model refreshes its runtime index before the sort, since the sort
                // reads those values.
                orderModel.InitRuntimeOrderIndex();
            }
            
            // List.Sort is not stable, so models with equal RuntimeOrderIndex may come back in
            // either order.
            validModels.Sort((x, y) => x.RuntimeOrderIndex.CompareTo(y.RuntimeOrderIndex));
            
            var toolModels = new List<ToolModel>();
            foreach (var orderModel in validModels)
            {
                // A model whose GetToolModel returns null is logged and left out, so the result
                // can be shorter than the unlocked set.
                var toolModel = orderModel.GetToolModel();
                if (toolModel == null)
                {
                    Debug.LogError("[ToolManager] ToolModel component not found.");
                    continue;
                }
                
                toolModels.Add(toolModel);
            }
            
            return toolModels;
        }

        public void SetFeedExp(float exp)
        {
            DataManager.instance.expPerFeed = exp;
        }
        
        public void SetFoodLevel(int level)
        {
            DataManager.instance.foodLevel = level;
        }
        
        public void ChangeAutoFeedInterval(float interval)
        {
            DataManager.instance.autoFeedInterval = interval;
        }
        
        public void UnlockEcoBox(int boxIndex)
        {
            DataManager.instance.UnlockEcoBox(boxIndex);
        }
        
        /// <summary>
        /// One int carries two values: the thousands give the box index and the remainder gives the
        /// capacity. Example: 2150 gives box 2 and capacity 150, so one call adds at most 999 for a
        /// positive value.
        /// </summary>
        public void AddEcoBoxCapacity(int info)
        {
            var ecoBoxIndex = info / 1000;
            var capacity = info % 1000;
            
            DataManager.instance.AddEcoBoxCapacity(ecoBoxIndex, capacity);
        }
        
        public void SetLandscapeRefreshLevel(int level)
        {
            DataManager.instance.landscapeRefreshLevel = level;
        }
        
        public void SetLandscapeRefreshItemCount(int count)
        {
            DataManager.instance.landscapeRefreshItemCount = count;
        }
        
        public void UnlockBoxBase(int boxIndex)
        {
            LandscapeManager.instance.AddUnlockedBoxBaseIndex(boxIndex);
        }
        
        public void CheatRefreshLandscape()
        {
            DataManager.instance.CheatRefreshLandscape();
        }
        
        public void SetGuideOutput(float output)
        {
            DataManager.instance.guideOutput = output;
        }

        public void ChangeGuideColor(int colorIndex)
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[ToolManager] DataManager instance is null.");
                return;
            }
            
            // The int is cast straight to ColorType, so it must match that enum's underlying
            // values.
            DataManager.instance.ChangeGuideColor((ColorType)colorIndex);
        }
        
        public void ReduceToolLevel(int toolIndex)
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[ToolManager] DataManager instance is null.");
                return;
            }
            
            // An index outside toolLevels is logged instead of throwing.
            if (toolIndex < 0 || toolIndex >= DataManager.instance.toolLevels.Count)
            {
                Debug.LogError($"[ToolManager] Tool index {toolIndex} is out of range.");
                return;
            }
            
            DataManager.instance.toolLevels[toolIndex] -= 1;
        }

        /// <summary>
        /// Checks run in this order: the prefab, DataManager, no guide already present (so there is
        /// at most one), then the active box. Any failure logs and spawns nothing.
        /// </summary>
        public void AddGuide()
        {
            var guide = RM.instance.guideGameObject;
            
            if (guide == null)
            {
                Debug.LogError("[ToolManager] Guide prefab not found.");
                return;
            }

            if (DataManager.instance == null)
            {
                Debug.LogError("[ToolManager] DataManager instance is null.");
                return;
            }
            
            if (DataManager.instance.GetGuideIdleObject() != null)
            {
                Debug.LogError("[ToolManager] There is already an active guide.");
                return;
            }
            
            var parent = DataManager.instance.GetActiveBox().transform;
            if (parent == null)
            {
                Debug.LogError("[ToolManager] Active box not found.");
                return;
            }
            
            // The guide is parented under the active box and given a fixed name. It is then
            // recolored by the no-argument ChangeGuideColor and announced with a random purchase
            // popup.
            var g = Instantiate(guide, parent);
            g.name = "0003"; 
            
            DataManager.instance.ChangeGuideColor();
            UIManager.instance.UIPopupPanel.Initialize(RM.instance.GetRandomBuyGuideContent(), null, null, true, false);
        }
        
        public void CheckEfficientFeeding()
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[ToolManager] DataManager instance is null.");
                return;
            }
            
            // Example: 5 children under expTransform and 4 under autoFeedTransform give 9, so the
            // achievement fires once the two levels sum to at least 6. If either transform is
            // unassigned, the count is 0 and the threshold becomes -3.
            if (DataManager.instance.toolLevels[(int)ShopItemData.Type.ScrollsShitter] + DataManager.instance.toolLevels[(int)ShopItemData.Type.ScrollsDropper] >= GetTransformChildCountNeed() - 2 - 1)
            {
                SteamAchievements.Instance.EfficientFeeding();
            }
        }
        
        // 购买全部盒子 地景渔场
        public void BuyAllBoxTypes()
        {
            SteamAchievements.Instance.BuyAllBoxTypes();
        }
        
        // 购买全部工坊 基座渔场
        public void BuyAllEcoBoxes()
        {
            SteamAchievements.Instance.BuyAllEcoBoxes();
        }

        /// <summary>
        /// Sums the child counts of both containers. It returns 0 with an error when either is
        /// unassigned, and an empty container adds nothing.
        /// </summary>
        private int GetTransformChildCountNeed()
        {
            if (expTransform == null || autoFeedTransform == null)
            {
                Debug.LogError("[ToolManager] expTransform or autoFeedTransform is null.");
                return 0;
            }
            
            int count = 0;
            if (expTransform.childCount > 0)
            {
                count += expTransform.childCount;
            }
            if (autoFeedTransform.childCount > 0)
            {
                count += autoFeedTransform.childCount;
            }
            
            return count;
        }
    }
}
