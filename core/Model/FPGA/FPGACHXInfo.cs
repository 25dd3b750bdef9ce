using Ixvotor.Core.Model.ACTiming;

namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 通道波形(CHx)参数，由调用方填写
    /// </summary>
    public class FPGACHXInfo : FPGAChannelInfo
    {
        /// <summary>
        /// 驱动开启沿
        /// </summary>
        public NumberType DriverOn { get; set; }

        /// <summary>
        /// 换值沿
        /// </summary>
        public NumberType DriverData { get; set; }

        /// <summary>
        /// 回值沿
        /// </summary>
        public NumberType DriverReturn { get; set; }

        /// <summary>
        /// 单沿模式下非50%占空比的换值点，周期的分数
        /// </summary>
        public double DriverDataValue { get; set; }

        /// <summary>
        /// 单沿模式下非50%占空比的回值点，周期的分数
        /// </summary>
        public double DriveReturnValue { get; set; }

        public FmtMode Fmt { get; set; }

        /// <summary>
        /// 保持最后一级的输出状态
        /// </summary>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// 波形换值/回值所用的时钟选择(3位)
        /// </summary>
        public ushort TapsType { get; set; }

        /// <summary>
        /// 沿(周期的分数)对应的输出粗延时，与输入延时同样计
        /// </summary>
        public ushort GetOutputDelayValueResult(double value, double coefficient)
        {
            return GetIutputDelayValueResult(value, coefficient);
        }

        /// <summary>
        /// 低速波形使能位，与 PatternHardware.GetChannelPageCMD 的表一致：
        /// Toggle_Nrz、Toggle_Abt、Roz 为 1；其余(RH、RL 同 Rz)为 0
        /// </summary>
        public ushort ResultChxWfmEnb(FmtMode fmtMode)
        {
            switch (fmtMode)
            {
                case FmtMode.Toggle_Nrz:
                case FmtMode.Toggle_Abt:
                case FmtMode.Roz:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 回高/回零位：只有 RH 回到高电平为 1；GetChannelPageCMD 的六种格式都写 0
        /// </summary>
        public ushort ResultChxRhRz(FmtMode fmtMode)
        {
            return (ushort)(fmtMode == FmtMode.RH ? 1 : 0);
        }
    }
}
