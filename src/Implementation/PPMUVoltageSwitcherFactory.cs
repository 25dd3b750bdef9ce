/*
 * Builds the two-byte command head for PPMU writes and holds a pair of DAC offset values fixed by
 * the voltage mode. The factory picks the high- or low-voltage subclass. Each subclass only passes
 * its own constants to the base constructor, which exposes them as InitVoltageOffsetValue and
 * DACCodeOffset alongside the TTR flag used when choosing heads.
 */
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Implementation
{
    internal abstract class PPMUVoltageSwitcherBase
    {

        /// <summary>
        /// Only affects per-channel heads; force-all heads do not look at it.
        /// </summary>
        private bool _ppmuTTRMode;

        private const byte DEFAULT_PPMU_CMD_HEAD_FIRST = 0x0E;
        private const byte DEFAULT_PPMU_CH_CMDHEAD = 0xC2;
        private const byte DEFAULT_PPMU_CH_TTR_CMD_HEAD = 0x08;
        private const byte DEFAULT_PPMU_ALL_CMDHEAD = 0x02;
        private byte PPMU_OFFSET_CMD_HEAD = 0x37;


        public PPMUVoltageSwitcherBase(int initVoltageOffsetValue, int dacCodeOffset, bool ppmuTTRMode)
        {
            this.InitVoltageOffsetValue = initVoltageOffsetValue;
            this.DACCodeOffset = dacCodeOffset;
            this._ppmuTTRMode = ppmuTTRMode;
        }

        public int DACCodeOffset { get; }

        public int InitVoltageOffsetValue { get; }

        /// <summary>
        /// The result is always two bytes, and the first is always 0x0E. The second byte selects
        /// the all-channel or per-channel path, each with an offset variant, plus a TTR variant on
        /// the per-channel path.
        /// </summary>
        public virtual List<byte> AddCmdHead(bool isForceAll, bool ppmuOffset)
        {
            List<byte> cmdHeads = new List<byte>();

            if (isForceAll)
            {
                byte headByte = ppmuOffset ? PPMU_OFFSET_CMD_HEAD : DEFAULT_PPMU_ALL_CMDHEAD;
                cmdHeads.Add(DEFAULT_PPMU_CMD_HEAD_FIRST);
                cmdHeads.Add(headByte);//所有通道
            }
            else
            {
                // TTR mode takes precedence over ppmuOffset here, so a TTR switcher never emits
                // the offset head for specific channels.
                byte headByte = _ppmuTTRMode ? DEFAULT_PPMU_CH_TTR_CMD_HEAD : ppmuOffset ? PPMU_OFFSET_CMD_HEAD : DEFAULT_PPMU_CH_CMDHEAD;

                cmdHeads.Add(DEFAULT_PPMU_CMD_HEAD_FIRST);
                cmdHeads.Add(headByte);//指定通道
            }

            return cmdHeads;
        }

        /// <summary>
        /// Yields the single byte 0x07 when ppmuOffset is set and an empty list otherwise.
        /// </summary>
        public List<byte> AddPpmuRegFlag(byte ppmuRegFlag, bool ppmuOffset)
        {
            List<byte> registerFlag = new List<byte>();
            if (ppmuOffset)
            {
                registerFlag.Add(0x07);
            }

            return registerFlag;
        }

    }

    internal class PPMUHighVoltageSwitcher : PPMUVoltageSwitcherBase
    {
        /// <summary>
        /// The high-voltage pair uses 32768 as DAC code offset and 25486 as initial offset; the
        /// low-voltage class reverses which of its two values is 32768.
        /// </summary>
        private const int HIGH_VOLTAGE_MODE_DAC_CODE_OFFSET = 32768;
        private const int INIT_HIGH_VOLTAGE_OFFSET = 25486;
        public PPMUHighVoltageSwitcher(bool ppmuTTRMode) : base(INIT_HIGH_VOLTAGE_OFFSET, HIGH_VOLTAGE_MODE_DAC_CODE_OFFSET, ppmuTTRMode)
        {
        }
    }

    internal class PPMULowVoltageSwitcher : PPMUVoltageSwitcherBase
    {
        private const int INIT_LOW_VOLTAGE_OFFSET = 32768;
        private const int LOW_VOLTAGE_MODE_DAC_CODE_OFFSET = 42130;

        public PPMULowVoltageSwitcher(bool ppmuTTRMode) : base(INIT_LOW_VOLTAGE_OFFSET, LOW_VOLTAGE_MODE_DAC_CODE_OFFSET, ppmuTTRMode)
        {
        }

    }

    internal class PPMUVoltageSwitcherFactory
    {
        /// <summary>
        /// Returns a new switcher on each call, passing the TTR flag through unchanged.
        /// </summary>
        public static PPMUVoltageSwitcherBase Create(bool isHighVoltage, bool ppmuTTRMode)
        {
            if (isHighVoltage)
            {
                return new PPMUHighVoltageSwitcher(ppmuTTRMode);
            }
            else
            {
                return new PPMULowVoltageSwitcher(ppmuTTRMode);
            }

        }

    }
}
