/*
 * Public fields of a pattern header, each packed into the 8-byte header.
 */
namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// 向量头，PatternHeadCmd 打包成8字节
    /// </summary>
    public class PatternHead
    {
        public int cycle_num;
        public int cycle_cfg;
        public int pattern_rate;
        public int misc_cfg;
        public ushort cpld_index;
        public int repeat_num;
    }
}
