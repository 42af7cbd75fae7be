// Stand-in for Chimeforest TabManager (Chimeforest.TabManager.TabManager): tab buttons that show one page at a time; currentTab is the selected index.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Chimeforest.TabManager
{
    public class TabManager : MonoBehaviour
    {
        public List<Button> tabs = new List<Button>();
        public List<GameObject> pages = new List<GameObject>();
        public int currentTab;

        private void Awake()
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                int index = i;
                if (tabs[i] != null) tabs[i].onClick.AddListener(() => Select(index));
            }
        }

        private void OnEnable() => Select(currentTab);

        private void Select(int index)
        {
            currentTab = index;
            for (int i = 0; i < pages.Count; i++)
                if (pages[i] != null) pages[i].SetActive(i == index);
        }
    }
}
