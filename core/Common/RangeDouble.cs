/*
 * Closed interval of doubles; IsInRange accepts Min and Max themselves, and ToString prints
 * "[Min,Max]".
 */
namespace Ixvotor.Core.Common
{
    /// <summary>
    /// 浮点范围，两端都包含
    /// </summary>
    public class RangeDouble
    {
        public double Min { get; set; }

        public double Max { get; set; }

        public bool IsInRange(double value)
        {
            // If Min exceeds Max no value passes, and NaN never passes.
            return value >= Min && value <= Max;
        }

        public override string ToString()
        {
            return $"[{Min},{Max}]";
        }
    }
}
