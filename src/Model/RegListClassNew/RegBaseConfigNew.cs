/*
 * Builds the direct register configuration command with header 0x0E 0xE6 24, followed by two
 * register-number bytes, the K7 mask byte and the parameter bytes. SeReg must be called before
 * GetCmd, since the register bytes start null. The parameter can be set from a byte array, from an
 * int written as four bytes high first, or from an array that may be null, in which case GetCmd
 * sends four zero bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// _ATE_SOC64BASE_DIRECT_REGCONFIG_CMD
    /// 寄存器配置命令
    /// </summary>
    public class RegBaseConfigNew
    {
        public void SeReg(ushort regNum)
        {
            logger.Debug("RegCmd: RegListType:{0}",(RegListTypeV130)regNum);
            // The register number is split by Converter_HL_16_Byte and written H then L; the
            // RegListTypeV130 cast only formats the log.
            var bytes = Converter_HL_16_Byte.GetHLByte(regNum);
            _regNum = new byte[]{bytes.H, bytes.L};
        }
        public RegBaseConfigNew Setk7_mask(K7Type k7Mask)
        {
            logger.Debug("RegCmd: K7Type:{0}", k7Mask);
            // Same bit mapping as the memory builders; values not listed leave the mask unchanged.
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

        public RegBaseConfigNew SetJointPara(byte[] bytes)
        {
            // This overload ignores null and keeps the earlier parameter, whereas
            // SetJointParaWithBytes stores null as given.
            if (bytes != null)
            {
                this.joint_para = bytes;
            }

            return this;
        }

        public RegBaseConfigNew SetJointPara(int bytes)
        {
            // On a little-endian machine this writes the int high byte first: 0x01020304 becomes
            // 01 02 03 04, and -1 becomes FF FF FF FF.
            this.joint_para = BitConverter.GetBytes(bytes).Reverse().ToArray();
            return this;
        }

        public RegBaseConfigNew SetJointParaWithBytes(byte[] bytes)
        {
            this.joint_para = bytes;
            return this;
        }

        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = { 0x0E, 0xE6, 24 };
        private byte[] _regNum;
        private byte _k7_mask;
        private byte[] joint_para = new byte[4];


        public byte[] GetCmd()
        {
           
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(CmdHead);
            cmdList.AddRange(_regNum);
            cmdList.Add(_k7_mask);
            // A null parameter becomes four zero bytes, so with four parameter bytes the command
            // is 3 + 2 + 1 + 4 = 10 bytes; other arrays are sent at their own length.
            cmdList.AddRange((joint_para==null)?new byte[4]:joint_para);
            if(logger.IsTraceEnabled)
                logger.Trace("RegCmd: Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));
            return cmdList.ToArray();
        }
    }
}
