/*
 * Pattern compare modes; Compare has value 0.
 */
namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// 比较模式
    /// </summary>
    public enum CompareMode
    {
        Compare,
        DC,
        Infrequent
    }
}
