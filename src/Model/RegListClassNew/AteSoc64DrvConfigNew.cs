/*
 * Builds the output delay command with header 0x0E 0xE6 23. It holds the channel set by SetChx as
 * two bytes, followed by one delay byte each for ch3, ch2, ch1 and ch0 in that order, nine bytes
 * in total. Each delay setter accepts 0 to 32, raises 0 to 1 and throws for larger values. Delays
 * that are never set are sent as 0. SetChx must be called before GetCmd because the channel bytes
 * start null.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class AteSoc64DrvConfigNew
    {
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xE6, 23 };
        #region 命令属性字段

        private byte[] _chx;
        private byte _outputdelayforch3;
        private byte _outputdelayforch2;
        private byte _outputdelayforch1;
        private byte _outputdelayforch0;

        #endregion
        /// <summary>
        /// 选通设置，1-256
        /// </summary>
        /// <param name="chx"></param>
        public void SetChx(UInt16 chx)
        {
            logger.Debug("参数chx:{0}",chx);
            // Channel 1 to 256 is stored high byte first, so 256 becomes 01 00; other values
            // throw.
            if (chx >= 1 && chx <= 256)
            {
                _chx = new byte[] {(Byte)(chx >> 8), (Byte)(chx & 0xFF)};
            }
            else
                throw new ArgumentException(@"chx should between 1 to 256");
        }
        public AteSoc64DrvConfigNew SetOutputdelayForCh3(UInt16 outputdelayforch3)
        {
            logger.Debug("outputdelayforch3:{0}", outputdelayforch3);
            // The upper bound is 0x20, which is 32, so 32 is stored and 33 throws.
            if (outputdelayforch3 >= 0 && outputdelayforch3 <= 0x20)
            {
                // Zero is replaced by 1, so once this setter has run the stored delay lies in
                // 1..32.
                if (outputdelayforch3 == 0)
                {
                    outputdelayforch3 = 0x01;
                }
                _outputdelayforch3 = Convert.ToByte(outputdelayforch3);
            }
            else
                throw new ArgumentException(@"outputdelayforch3 should between 1 to 31");
            return this;
        }
        public AteSoc64DrvConfigNew SetOutputdelayForCh2(UInt16 outputdelayforch2)
        {
            logger.Debug("outputdelayforch2:{0}", outputdelayforch2);
            if (outputdelayforch2 >= 0 && outputdelayforch2 <= 0x20)
            {
                if (outputdelayforch2 == 0)
                {
                    outputdelayforch2 = 0x01;
                }
                _outputdelayforch2 = Convert.ToByte(outputdelayforch2);
            }
            else
                throw new ArgumentException(@"outputdelayforch2 should between 1 to 31");
            return this;
        }
        public AteSoc64DrvConfigNew SetOutputdelayForCh1(UInt16 outputdelayforch1)
        {
            logger.Debug("outputdelayforch1:{0}", outputdelayforch1);
            if (outputdelayforch1 >= 0 && outputdelayforch1 <= 0x20)
            {
                if (outputdelayforch1 == 0)
                {
                    outputdelayforch1 = 0x01;
                }
                _outputdelayforch1 = Convert.ToByte(outputdelayforch1);
            }
            else
                throw new ArgumentException(@"outputdelayforch1 should between 1 to 31");
            return this;
        }
        public AteSoc64DrvConfigNew SetOutputdelayForCh0(UInt16 outputdelayforch0)
        {
            logger.Debug("outputdelayforch0:{0}", outputdelayforch0);
            if (outputdelayforch0 >= 0 && outputdelayforch0 <= 0x20)
            {
                if (outputdelayforch0 == 0)
                {
                    outputdelayforch0 = 0x01;
                }
                _outputdelayforch0 = Convert.ToByte(outputdelayforch0);
            }
            else
                throw new ArgumentException(@"outputdelayforch0 should between 1 to 31");
            return this;
        }
        public byte[] GetCmd()
        {
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.AddRange(_chx);
            // Delays are sent ch3 first and ch0 last, the reverse of the channel numbering.
            cmdList.Add(_outputdelayforch3);
            cmdList.Add(_outputdelayforch2);
            cmdList.Add(_outputdelayforch1);
            cmdList.Add(_outputdelayforch0);

            if(logger.IsTraceEnabled)
                logger.Trace("Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));

            return cmdList.ToArray();
        }
    }
}
