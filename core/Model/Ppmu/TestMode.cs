namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// PPMU测试类型
    /// </summary>
    public enum TestMode
    {
        Voltage
    }
}
