/*
 * Maps 1-based channel numbers onto fixed-size hardware groups: groups of four for force sharing
 * and groups of eight for the OS pin-to-pin configuration. Each method marks the group of every
 * input channel in a 64-slot flag array. It then reads the flags back in slot order, so results
 * come out ascending with duplicates merged.
 */
using Ixvotor.Core.Model.Ppmu;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Implementation
{
    internal class PPMUOriginHarewareRegParser : PpmuHarewareRegParserBase
    {
        private const int PPMU_MAX_GROUP_CHANNEL_COUNT = 64;
        private const int PPMU_SHARE = 4;
        private const int PPMU_OS_PIN_TO_PIN_CLAMP_SHARE = 8;

        protected override List<int> GetPPMUShareChByCh(int[] channels)
        {
            bool[] chArr = new bool[PPMU_MAX_GROUP_CHANNEL_COUNT];

            for (int ch = 0; ch < channels.Length; ch++)
            {
                // Subtracting one on exact multiples makes the group (ch - 1) / 4, so channels 1-4
                // land in slot 0 and 5-8 in slot 1. Channel numbers must be 1 to 256 to fit the
                // array.
                int index = channels[ch] / PPMU_SHARE;
                if (channels[ch] % PPMU_SHARE == 0)
                {
                    index--;
                }
                chArr[index] = true;
            }

            List<int> result = new List<int>();
            for (int i = 0; i < chArr.Length; i++)
            {
                if (chArr[i])
                {
                    // Each marked group is reported by its highest channel, e.g. input 5 or 7
                    // gives 8.
                    result.Add((i + 1) * PPMU_SHARE);
                }
            }

            return result;
        }

        protected override List<int> GetPPMUOSPinToPinShareChByCh(int[] channels)
        {
            bool[] chArr = new bool[PPMU_MAX_GROUP_CHANNEL_COUNT];

            for (int ch = 0; ch < channels.Length; ch++)
            {
                // Uses the same 1-based grouping but by eight, so valid input is 1 to 512.
                int index = channels[ch] / PPMU_OS_PIN_TO_PIN_CLAMP_SHARE;
                if (channels[ch] % PPMU_OS_PIN_TO_PIN_CLAMP_SHARE == 0)
                {
                    index--;
                }
                chArr[index] = true;
            }

            List<int> result = new List<int>();
            for (int i = 0; i < chArr.Length; i++)
            {
                if (chArr[i])
                {
                    // Reports the lowest channel of each group of eight, e.g. input 10 or 16 gives
                    // 9.
                    result.Add(i * PPMU_OS_PIN_TO_PIN_CLAMP_SHARE + 1);
                }
            }

            return result;
        }

        public override List<int> GetShareMinChannels(int[] channels)
        {
            List<int> shareMinChannels = new List<int>();
            bool[] chArr = new bool[PPMU_MAX_GROUP_CHANNEL_COUNT];
            for (int ch = 0; ch < channels.Length; ch++)
            {
                int index = channels[ch] / PPMU_SHARE;
                if (channels[ch] % PPMU_SHARE == 0)
                {
                    index--;
                }
                chArr[index] = true;
            }
            for (int i = 0; i < chArr.Length; i++)
            {
                if (chArr[i])
                {
                    // Adds the 1-based group number rather than a channel, e.g. inputs 5 and 6
                    // both give 2.
                    shareMinChannels.Add(i + 1);
                }
            }
            return shareMinChannels;
        }
    }
}
