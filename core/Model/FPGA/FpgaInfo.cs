namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 通道所在FPGA的时序补偿，由调用方填写；与沿一样按周期的分数计
    /// </summary>
    public class FpgaInfo
    {
        /// <summary>
        /// 加到驱动开启沿上的补偿
        /// </summary>
        public double DriveOn { get; set; }

        /// <summary>
        /// 比较模式下加到两个比较沿上的补偿
        /// </summary>
        public double Compare { get; set; }
    }
}
