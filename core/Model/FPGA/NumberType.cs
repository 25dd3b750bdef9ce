namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 时序沿在周期中的位置，NumberTypeHelper.EnumToDouble 换算成周期的分数(占空比 0 - 1)
    /// </summary>
    public enum NumberType
    {
        /// <summary>
        /// 周期起点，0
        /// </summary>
        Zero = 0,

        /// <summary>
        /// 未设置：ActimingHardware 遇到它保留寄存器的默认延时；换算为 0
        /// </summary>
        Vo,

        /// <summary>
        /// 半个周期(π 相位)，0.5
        /// </summary>
        Pie,

        /// <summary>
        /// 整个周期，1.0
        /// </summary>
        One_Double
    }
}
