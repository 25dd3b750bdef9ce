/*
 * How a mixed-signal pin is connected; INPUT has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 信号连接方式
    /// </summary>
    public enum Direction
    {
        INPUT,
        OUTPUT,
        GND,
        HIZ
    }
}
