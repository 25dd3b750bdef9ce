/*
 * Mixed-signal run modes; Asynchronous has value 0.
 */
namespace Ixvotor.Core.Model.MixSignal
{
    /// <summary>
    /// 运行方式
    /// </summary>
    public enum RunState
    {
        Asynchronous,
        Synchronous
    }
}
