/*
 * Closed interval of ints; IsInRange accepts Min and Max themselves, and ToString prints
 * "[Min,Max]".
 */
namespace Ixvotor.Core.Common
{
    /// <summary>
    /// 整数范围，两端都包含
    /// </summary>
    public class RangeInt
    {
        public int Min { get; set; }

        public int Max { get; set; }

        public bool IsInRange(int value)
        {
            // If Min exceeds Max the range is empty and every value fails.
            return value >= Min && value <= Max;
        }

        public override string ToString()
        {
            return $"[{Min},{Max}]";
        }
    }
}
