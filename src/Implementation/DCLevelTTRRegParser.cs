/*
 * Converts DC-level voltages and channel numbers into two-byte register values. VIH/VIL values are
 * split by hand into a high byte and a low byte, while VOH/VOL values and channel numbers are
 * encoded by FunctionHandler.GetBytesByIndex.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Implementation
{
    public class DCLevelTTRRegParser
    {
        #region 常量

        private const int VALUE_BYTE_COUNT = 2;
        public const int VIHVIL_DAC_VALID = 1000;

        public const int VOHVOL_DAC_VALID = 1000;

        #endregion 常量

        #region 公共方法
        public List<byte> GetVIHVILDACRegValue(double voltage, double gain)
        {
            List<byte> result = new List<byte>();
            // The voltage is scaled by 1000 and the gain, then truncated toward zero. For example,
            // 1.5 V at gain 1 gives 1500, which becomes the bytes 0x05 and 0xDC.
            int dac = (int)(voltage * VIHVIL_DAC_VALID * gain);
            result.Add((byte)(dac / 256));//高字节
            result.Add((byte)(dac % 256));//低字节
            return result;
        }

        public List<byte> GetVOHVOLDacRegValue(double voltage)
        {
            List<byte> result = new List<byte>();
            int dac = (int)(voltage * VOHVOL_DAC_VALID);//转换为DAC值
            result.AddRange(FunctionHandler.GetBytesByIndex(dac, VALUE_BYTE_COUNT));
            return result;
        }

        public List<byte> GetChannlsDataCmd(int[] channles)
        {
            List<byte> result = new List<byte>();

            for (int i = 0; i < channles.Length; i++)
            {
                // Each channel adds two bytes, so the result holds twice as many bytes as there
                // are channels.
                result.AddRange(FunctionHandler.GetBytesByIndex(channles[i], VALUE_BYTE_COUNT));
            }

            return result;
        }
        #endregion

    }
}
