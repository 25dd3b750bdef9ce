using System;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// FPGACHXInfo 与 FPGACPXInfo 共同的通道参数，由调用方填写
    /// </summary>
    public abstract class FPGAChannelInfo
    {
        /// <summary>
        /// 每块K7板的通道数
        /// </summary>
        private const int K7_CHANNEL_COUNT = 64;

        /// <summary>
        /// 第1..4块板；旧寄存器帧(RegCommand)与 CmdUnionHandler 按这些板码寻址
        /// </summary>
        private static readonly K7Type[] K7Boards = { K7Type.KC_7325, K7Type.KC_7410, K7Type.LV_7681, K7Type.LV_7686 };

        public ChannelInfo ChannelInfo { get; set; }

        /// <summary>
        /// 一个周期的tap数
        /// </summary>
        public double Coefficient { get; set; }

        public CompareMode CompareMode { get; set; }

        /// <summary>
        /// 比较(选通)开启沿
        /// </summary>
        public NumberType Open { get; set; }

        /// <summary>
        /// 参数有改动、待下发
        /// </summary>
        public bool IsSend { get; set; }

        /// <summary>
        /// 周期，ns
        /// </summary>
        public double Period { get; set; }

        /// <summary>
        /// 通道所在的K7板：通道号从1起每64个一块，64 属第一块，65 属第二块
        /// </summary>
        public K7Type ResultK7Type(int channelNo)
        {
            return K7Boards[(channelNo - 1) / K7_CHANNEL_COUNT];
        }

        /// <summary>
        /// 沿(周期的分数)对应的粗延时：一个周期 coefficient 个tap，四舍五入取整
        /// </summary>
        public ushort GetIutputDelayValueResult(double value, double coefficient)
        {
            return (ushort)Math.Round(coefficient * value);
        }
    }
}
