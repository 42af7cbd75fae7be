/*
 * Eleven members, implicitly numbered 0 to 10 by order; reordering renumbers them.
 */
namespace Calletix{
    public enum SideEffectType
    {
        SingleHabitat,
        RichHabitat,
        AquaticWorld,
        AerialWorld,
        CrawlingWorld,
        Predation,
        Cooperation,
        Mutualism,
        Parasitism,
        Antagonism,
        Competition
    }
}
