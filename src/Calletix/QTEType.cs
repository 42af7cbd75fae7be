/*
 * Four QTE kinds, implicitly numbered 0 to 3 in declaration order.
 */
namespace Calletix{
    public enum QTEType
    {
        Normal,
        Chain,
        Storm,
        Move
    }
}
