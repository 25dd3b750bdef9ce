namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 通道比较策略(CPx)参数，由调用方填写
    /// </summary>
    public class FPGACPXInfo : FPGAChannelInfo
    {
        /// <summary>
        /// 比较关闭沿
        /// </summary>
        public NumberType Close { get; set; }

        /// <summary>
        /// 扩展采样周期数
        /// </summary>
        public ushort Cross { get; set; }

        /// <summary>
        /// 驱动延时有改动、待下发(DRV按四个通道一组)
        /// </summary>
        public bool IsDriverSend { get; set; }
    }
}
