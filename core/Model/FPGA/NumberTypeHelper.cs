/*
 * Maps a NumberType edge to its fraction of the period, which GetIutputDelayValueResult multiplies
 * by the tap count.
 */
namespace Ixvotor.Core.Model.FPGA
{
    public static class NumberTypeHelper
    {
        /// <summary>
        /// 沿的位置，按周期的分数：Zero、Vo 为 0，Pie 为 0.5，One_Double 为 1
        /// </summary>
        public static double EnumToDouble(this NumberType numberType)
        {
            switch (numberType)
            {
                case NumberType.Pie:
                    return 0.5;
                case NumberType.One_Double:
                    return 1.0;
                default:
                    // Zero and Vo both land here, as does any out-of-range value cast to
                    // NumberType.
                    return 0;
            }
        }
    }
}
