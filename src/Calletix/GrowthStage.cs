namespace Calletix{
    /// <summary>
    /// Saved as an enum, so the order stays. The id's last digit picks the stage, not this number.
    /// </summary>
    public enum GrowthStage{
        卵, 若虫, 幼体, 蛹, 成虫, 交配中, 树洞, 默认值, // Egg, Nymph, Juvenile, Pupa, Adult, Mating, Tree hole, Default
    }
}
