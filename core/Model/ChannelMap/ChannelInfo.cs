using Ixvotor.Core.Model.FPGA;

namespace Ixvotor.Core.Model.ChannelMap
{
    /// <summary>
    /// 通道，由调用方填写
    /// </summary>
    public class ChannelInfo
    {
        /// <summary>
        /// 通道号，从1起，每块K7板64个通道
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// 通道所在FPGA的时序补偿，可为空
        /// </summary>
        public FpgaInfo FpgaInfo { get; set; }
    }
}
