namespace Ixvotor.Core.Model.Ppmu
{
    /// <summary>
    /// PPMU路由配置的测量方式
    /// </summary>
    public enum PpmuSettingMeasureMode
    {
        OSD
    }
}
