/*
 * A serializable selector entry with a title, an icon, a linked index and a UnityEvent raised when
 * it is selected; the three constructors differ in how much they fill in.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Calletix
{
    [Serializable]
    public class SelectorItem
    {
        public string itemTitle;
        public int indexLinked;
        public Sprite itemIcon;
        public UnityEvent onSelected;

        public SelectorItem(string itemTitle)
        {
            this.itemTitle = itemTitle;
            indexLinked = -1; // -1 indicates it hasn't been linked yet.
        }

        public SelectorItem(string itemTitle, int indexLinked)
        {
            this.itemTitle = itemTitle;
            // The index is stored unchecked; -1 still means unlinked, as in the one-argument form.
            this.indexLinked = indexLinked;
        }

        public SelectorItem(string itemTitle, int indexLinked, UnityEvent onSelected)
        {
            this.itemTitle = itemTitle;
            this.indexLinked = indexLinked;
            // When built from code, the other two constructors leave onSelected null, so check it
            // before calling Invoke.
            this.onSelected = onSelected;
        }
    }
}
