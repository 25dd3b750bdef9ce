/*
 * Builds the memory read command with header 0x0E 0xE6 49, followed by the K7 mask byte, the
 * memory number byte and the address bytes. With the default four-byte address the command is nine
 * bytes. It matches the layout of MemoryConfigNew without the data part: setters store values and
 * GetCmd puts them together in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// _ATE_SOC64BASE_MEMORYREADCMD
    /// </summary>
    public class MemoryReadNew
    {
        public void SeMemNum(ushort memNum)
        {
            logger.Debug("MemoryReadCmd MemoryType:{0}",(MemoryType)memNum);
            // The cast keeps only the low byte of memNum.
            _memNum = (byte)memNum;
           
        }
        public MemoryReadNew Setk7_mask(K7Type k7Mask)
        {
            logger.Debug("MemoryReadCmd K7Type:{0}", k7Mask);
            // Same mapping as MemoryConfigNew: one bit each for Inf, Group1, Group2 and Group3,
            // and 0x0F for both continuous types; any value not listed keeps the old mask.
            switch (k7Mask)
            {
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
                default:
                    break;
            }
            return this;
        }

        public MemoryReadNew SetMemAddr(byte[] bytes)
        {
            if (bytes != null)
            {
                // A null array is ignored; otherwise the caller's array is stored by reference, so
                // changing it afterwards changes the next command.
                this.mem_addr = bytes;
            }

            return this;
        }


        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xE6, 49 };
        private byte _memNum;
        private byte _k7_mask;
        private byte[] mem_addr = new byte[4];


        public byte[] GetCmd()
        {

            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.Add(_k7_mask);
            cmdList.Add(_memNum);
            // Header, mask, memory number and address go in this order, and the address is
            // appended at whatever length it has.
            cmdList.AddRange(mem_addr);

            if (logger.IsTraceEnabled)
                logger.Trace("MemoryReadCmd Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));

            return cmdList.ToArray();
        }
    }
}
