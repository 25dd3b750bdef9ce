namespace Ixvotor.Core.Model.VT
{
    /// <summary>
    /// VT通道模式; 本库不使用任何成员, 所以不含成员
    /// </summary>
    public enum VTChannelMode
    {
    }
}
