/*
 * Severity levels passed to the IxvotorException constructor.
 */
namespace Ixvotor.Core.Globalization
{
    /// <summary>
    /// 异常等级
    /// </summary>
    public enum Level
    {
        ERROR,
        Error,
        L2,
        Warning
    }
}
