/*
 * Register parser for hardware where every channel is addressed individually: each grouping method
 * returns the input channels as a new list with order and duplicates kept. Reading analog channel
 * mode returns 0x02 rather than the base's 0x00 when no channels are given.
 */
using Ixvotor.Core.Model.Ppmu;
using System.Collections.Generic;
using System.Linq;

namespace Ixvotor.Core.Hardware.Implementation
{
    internal class PPMU_256HarewareRegParser : PpmuHarewareRegParserBase
    {
        protected override List<int> GetPPMUShareChByCh(int[] channels)
        {
            return channels.ToList();
        }

        public override List<int> GetShareMinChannels(int[] channels)
        {
            return channels.ToList();
        }

        public override byte GetPPMUReadAnalogChannelModeReg(int[] channels)
        {
            if (channels == null || channels.Length == 0)
            {
                return 0x02;
            }
            else
            {
                return 0x01;
            }
        }

        protected override List<int> GetPPMUOSPinToPinShareChByCh(int[] channels)
        {
            return channels.ToList();
        }
    }
}
