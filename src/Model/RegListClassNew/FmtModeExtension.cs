/*
 * Maps an AC timing format to the expected format sent for all-zero channels. Only RH and RL keep
 * their own value; every other format goes out as nrz.
 */
using Ixvotor.Core.Model.ACTiming;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public static class FmtModeExtension
    {
        /// <summary>
        /// RH、RL 各自对应，其余格式按 NRZ，与 ActimingHardwareV3 单沿通道的分法相同
        /// </summary>
        public static ExpectFormatConfig.ExpectFormatMode FmtToExpectFormatMode(this FmtMode fmtMode)
        {
            switch (fmtMode)
            {
                case FmtMode.RH:
                    return ExpectFormatConfig.ExpectFormatMode.return_high;
                case FmtMode.RL:
                    return ExpectFormatConfig.ExpectFormatMode.return_low;
                default:
                    return ExpectFormatConfig.ExpectFormatMode.nrz;
            }
        }
    }
}
