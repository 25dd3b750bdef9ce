/*
 * The first member, value 0, sets both output levels.
 */
namespace Ixvotor.Core.Model.DCLevel
{
    /// <summary>
    /// 设置的输出电平：VOH和VOL，只VOH，只VOL
    /// </summary>
    public enum VOHVOL
    {
        VOHVOL,
        VOH,
        VOL
    }
}
