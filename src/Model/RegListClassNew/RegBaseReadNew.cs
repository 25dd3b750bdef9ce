/*
 * Builds the 6-byte register read command: header 0x0E 0xE6 48, the two register-number bytes and
 * the K7 mask byte. SetReg must run before GetCmd, because the register bytes start null and
 * AddRange throws on null. SetReg and Setk7_mask return this, so both can be chained before
 * GetCmd.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class RegBaseReadNew
    {
        public RegBaseReadNew SetReg(ushort regNum)
        {
            logger.Debug("RegReadCmd: RegListType:{0}", (RegListType)regNum);
            // Split by Converter_HL_16_Byte and stored H then L; the RegListType cast is used only
            // for the log.
            var bytes = Converter_HL_16_Byte.GetHLByte(regNum);
            _regNum = new byte[] { bytes.H, bytes.L };
            return this;
        }

        public RegBaseReadNew Setk7_mask(K7Type k7Mask)
        {
            logger.Debug("RegReadCmd: K7Type:{0}", k7Mask);
            // Unlike the configuration builders, this switch has no case for Continus4 or
            // Continus8, so those go to default and leave the mask as it was, 0 if never set.
            switch (k7Mask)
            {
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


        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xE6, 48 };
        private byte[] _regNum;
        private byte _k7_mask;

        public byte[] GetCmd()
        {
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            // Header, register bytes and mask go in this fixed order.
            cmdList.AddRange(_regNum);
            cmdList.Add(_k7_mask);

            if(logger.IsTraceEnabled)
                logger.Trace("RegReadCmd: Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }
    }
}
