/*
 * DPS current ranges; NoSet has value 0, so an unset field reads as NoSet.
 */
namespace Ixvotor.Core.Model.Dps
{
    /// <summary>
    /// DPS电流量程。名字去掉首字母后就是量程寄存器查的文字(I5uA → "5uA")
    /// </summary>
    public enum DpsIRange
    {
        NoSet,
        I5uA,
        I20uA,
        I200uA,
        I2mA,
        I60mA,
        I1A,
        IR9mA,
        IR80mA,
        IR500mA,
        IR4000mA,
        IR17000mA,
        CRANGE
    }
}
