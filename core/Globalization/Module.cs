/*
 * Source module passed to both exception types; NotSupportEnumException prints its name at the
 * start of the message.
 */
namespace Ixvotor.Core.Globalization
{
    /// <summary>
    /// 抛出异常的模块
    /// </summary>
    public enum Module
    {
        HARDWARE,
        Hardware,
        HW,
        Shell,
        PPMU,
        OPERATE,
        INSTRUMENT,
        Prt,
        ATE,
        Department,
        DataModel
    }
}
