namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// ADC耦合模式
    /// </summary>
    public enum CouplingMode
    {
        AC,
        DC
    }
}
