namespace ScrollsBlowingProCalletix{
    public class ShopItemData{
        /// <summary>
        /// Tool indices into DataManager.toolLevels: 0 the exp feeder, 1 the auto feeder, 2 the box
        /// types tool.
        /// </summary>
        public enum Type{
            ScrollsShitter, ScrollsDropper, MilleniumBox
        }
    }
}
