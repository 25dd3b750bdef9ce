namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// PPMU电流量程；寄存器按首字母之后的名称取值(I5uA 即 "5uA")
    /// </summary>
    public enum PpmuIRange
    {
        I5uA,
        I20uA,
        I200uA,
        I2mA,
        I60mA
    }
}
