/*
 * Ten SfxType values, implicitly numbered 0 to 9 by position.
 */
namespace Calletix{
    public enum SfxType{
            飞行, 多足, 小型, 水生, 弹跳, 
            软体, 甲虫, 飞行慢, 无, 特殊
        }
}
