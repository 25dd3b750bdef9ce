/*
 * Builds the memory command with header 0x0E 0xE6 0x19. After the header come the K7 mask byte,
 * the memory number byte, the address bytes and, if set, the data bytes. Setters only store
 * values; GetCmd reads them in that fixed order and returns a new array on each call. The address
 * starts as four zero bytes, and the data is left out while it is null.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class MemoryConfigNew
    {
        public void SeMemNum(ushort memNum)
        {
            logger.Debug("MemoryConfigCmd MemoryType:{0}",(MemoryType)memNum);
            // The cast keeps only the low byte, so 0x0102 is stored as 0x02; the enum cast is used
            // only for the log text.
            _memNum = (byte)memNum;
        }
        public MemoryConfigNew Setk7_mask(K7Type k7Mask)
        {
            logger.Debug("MemoryConfigCmd K7Type:{0}", k7Mask);
            switch (k7Mask)
            {
                // Each K7 choice becomes a bit mask: Inf, Group1, Group2 and Group3 own bits 0x01,
                // 0x02, 0x04 and 0x08, and both continuous types select all four, 0x0F.
                case K7Type.Continus4:
                case K7Type.Continus8:
                    _k7_mask = 0x0F;
                    break;
                case K7Type.Inf:
                    _k7_mask = 0x01;
                    break;
                case K7Type.Group1:
                    _k7_mask = 0x02;
                    break;
                case K7Type.Group2:
                    _k7_mask = 0x04;
                    break;
                case K7Type.Group3:
                    _k7_mask = 0x08;
                    break;
                // Any other value leaves the previous mask, which is 0 if none was set.
                default:
                    break;
            }
            return this;
        }

        public MemoryConfigNew SetMemAddr(byte[] bytes)
        {
            if (bytes != null)
            {
                // Null is ignored and keeps the earlier address. A non-null array is kept by
                // reference and may have any length, which changes the command length to match.
                this.mem_addr = bytes;
            }

            return this;
        }

        public MemoryConfigNew SetMemData(byte[] bytes)
        {
            if (bytes != null)
            {
                this.mem_data = bytes;
            }

            return this;
        }

        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xE6, 0x19 };
        private byte _memNum;
        private byte _k7_mask;
        private byte[] mem_addr = new byte[4];

        private byte[] mem_data;

        public byte[] GetCmd()
        {

            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add(_k7_mask);
            cmdList.Add(_memNum);
            cmdList.AddRange(mem_addr);
            // Without data the command is 3 + 1 + 1 + 4 = 9 bytes with the default address.
            if (mem_data != null)
            {
                cmdList.AddRange(mem_data);
            }
            if(logger.IsTraceEnabled)
                logger.Trace("MemoryConfigCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }
    }
}
