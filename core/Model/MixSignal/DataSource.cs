namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 波形源
    /// </summary>
    public enum DataSource
    {
        Generate,
        User
    }
}
