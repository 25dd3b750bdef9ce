/*
 * Numbers the four operation types of a test item, from 1 through 4.
 */
namespace Ixvotor.Core.Hardware.Rr
{
    /// <summary>
    /// 测试项的操作类型
    /// </summary>
    public enum OperationType
    {
        WR_Bram = 1,
        WR_Nor = 2,
        WR_PAT = 3,
        WR_SREC = 4
    }
}
