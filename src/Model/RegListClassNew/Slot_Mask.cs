/*
 * Builds a 6-byte slot-mask command: header 0x0E 0xA1 followed by four parameter bytes, of which
 * only the last carries bits. GetSlot_MaskCmd checks the slot numbers, sets bit (slot - 1) of the
 * last byte for each one through SetbitValue, and appends the parameter bytes to the header.
 * CmdParam is a field, so bits set by one call stay set in the commands returned by later calls on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// _ATE_SOC64BASE_ACTIONS_SLOT_MASK
    /// </summary>
    public class Slot_Mask
    {
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xA1 };

        /// <summary>
        /// Bytes 0 to 2 stay zero; only byte 3 is written.
        /// </summary>
        private byte[] CmdParam = new byte[4];

        /// <summary>
        /// 根据下标位置设置位的值
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte SetbitValue(byte data, int index, bool flag)
        {
            if (index > 8 || index < 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Maps positions 1 to 8 to one bit each: 1 gives 0x01, 2 gives 2<<0 = 0x02, 3 gives
            // 2<<1 = 0x04, 4 gives 0x08 and 8 gives 0x80.
            int bit = index < 2 ? index : (2 << (index - 2));

            if (flag)
            {
                data |= (byte)bit;
            }
            else
            {
                data &= (byte)~bit;
            }
            return data;
        }

        /// <summary>
        /// 设置槽位 1-4，SlotNum
        /// </summary>
        /// <param name="slotNum"></param>
        /// <returns></returns>
        public byte[] GetSlot_MaskCmd(IList<int> slotNum)
        {
            logger.Debug("GetSlot_MaskCmd slotNums:" + string.Join(",", slotNum));
            // Max and Min throw InvalidOperationException on an empty list, so at least one slot
            // is required; duplicates do no harm because setting a bit twice leaves it set.
            if (slotNum.Max() > 4 || slotNum.Min() < 1)
            {
                throw new Exception("SlotNum should between 1 to 4");
            }

            foreach (var item in slotNum)
            {
                // For example, slots 1 and 3 turn the last byte into 0x05, giving 0E A1 00 00 00
                // 05.
                CmdParam[3] = SetbitValue(CmdParam[3], item, true);
            }

            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.AddRange(CmdParam);
            logger.Debug("GetSlot_MaskCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }
    }
}
