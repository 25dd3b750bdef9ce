namespace Ixvotor.Core.Model.VT
{
    /// <summary>
    /// VT电阻模式; 本库不使用任何成员, 所以不含成员
    /// </summary>
    public enum VTResistanceMode
    {
    }
}
