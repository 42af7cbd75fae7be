/*
 * Data component for one shop tool: display values (price, name, description, icon), state flags
 * (index, first and max level, demo lock) and an onPurchase UnityEvent. ToolManager.GetToolModels
 * returns these.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Calletix
{
    public class ToolModel : MonoBehaviour
    {
        [Header("配置")]
        public double price;
        public string toolName;
        public string description;
        public Sprite icon;
        
        [Header("数据")]
        public int toolIndex;
        public bool isFirstLevel;
        public bool isMaxLevel;
        public bool isDemoLocked;
        
        public UnityEvent onPurchase;
    }
}
