/*
 * Builds the command with header 0x0E 0xE6 22 that carries compare-cycle and sample-cycle values
 * plus input delay and tap values, in a high group and a low group. Callers set the channel with
 * SetChx, chain the other setters, each of which only stores one byte in a field, and then call
 * GetCmd. GetCmd joins the header, the two channel bytes and eight setting bytes into a new
 * 13-byte array. SetChx must run before GetCmd. Any setting that is never set is sent as 0, except
 * the two input delays, which start at 6.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class AteSoc64CPxConfigNew
    {
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Fixed three-byte header at the start of every command GetCmd returns; the third byte,
        /// 22, sets it apart from the sibling commands built with 21 and 23.
        /// </summary>
        private byte[] CmdHead = { 0x0E, 0xE6, 22 };
        #region 命令属性字段

        private byte[] _chx;
        private byte _extendedcmpcycleHigh;
        private byte _extendedcmpcycleLow;
        private byte _extendedsmpcycleHigh;
        private byte _extendedsmpcycleLow;
        /// <summary>
        /// Input delays start at 6, so GetCmd sends 6 for either group whose setter is never
        /// called.
        /// </summary>
        private byte _inputdelayforvohvolHigh = 6;
        private byte _idelaye2_tapforvohvolHigh;
        private byte _inputdelayforvohvolLow = 6;
        private byte _idelaye2_tapforvohvolLow;
        #endregion
        /// <summary>
        /// 选通设置，1-256
        /// </summary>
        /// <param name="chx"></param>
        public void SetChx(UInt16 chx)
        {
            logger.Debug("参数chx:{0}",chx);
            // Accepts 1 to 256 and stores the value as two bytes, high byte first: 256 becomes 01
            // 00 and 5 becomes 00 05. Out-of-range values throw and keep any earlier channel. The
            // method returns void, so it cannot start a setter chain.
            if (chx >= 1 && chx <= 256)
            {
                _chx = new byte[] {(Byte)(chx >> 8), (Byte)(chx & 0xFF)};
            }
            else
                throw new ArgumentException(@"chx should between 1 to 256");
        }
        public AteSoc64CPxConfigNew SetExtendedCmpCycleHigh(bool extendedcmpcycle)
        {
            logger.Debug("_extendedcmpcycleHigh:{0}", extendedcmpcycle);
            // Convert.ToByte maps true to 1 and false to 0.
            _extendedcmpcycleHigh = Convert.ToByte(extendedcmpcycle);
            return this;
        }

        public AteSoc64CPxConfigNew SetExtendedCmpCycleLow(bool extendedcmpcycle)
        {
            logger.Debug("_extendedcmpcycleLow:{0}", extendedcmpcycle);
            _extendedcmpcycleLow = Convert.ToByte(extendedcmpcycle);
            return this;
        }

        public AteSoc64CPxConfigNew SetExtendedSmpCycleHigh(UInt16 extendedsmpcycle)
        {
            if (extendedsmpcycle >= 0)
            {
                logger.Debug("_extendedsmpcycleHigh:{0}", extendedsmpcycle);
                // Convert.ToByte checks the range, so values above 255 throw OverflowException
                // rather than being truncated.
                _extendedsmpcycleHigh = Convert.ToByte(extendedsmpcycle);
            }
            else
                throw new ArgumentException(@"extendedsmpcycle should between 1 to 3");

            return this;
        }

        public AteSoc64CPxConfigNew SetExtendedSmpCycleLow(UInt16 extendedsmpcycle)
        {
            if (extendedsmpcycle >= 0)
            {
                logger.Debug("_extendedcmpcycleLow:{0}", extendedsmpcycle);
                _extendedsmpcycleLow = Convert.ToByte(extendedsmpcycle);
            }
            else
                throw new ArgumentException(@"extendedsmpcycle should between 1 to 3");

            return this;
        }
        public AteSoc64CPxConfigNew SetInputdelayForVohVolHigh(UInt16 inputdelayforvohvol)
        {
            logger.Debug("inputdelayforvohvol:{0}", inputdelayforvohvol);
            // Values above 31 are clamped to 31 rather than rejected, so 40 is stored as 31 and
            // the stored byte always fits in five bits.
            if (inputdelayforvohvol > 31)
            {
                inputdelayforvohvol = 31;
            }
            if (inputdelayforvohvol >= 0 && inputdelayforvohvol <= 0x1f)
                _inputdelayforvohvolHigh = Convert.ToByte(inputdelayforvohvol);
            else
                throw new ArgumentException(@"inputdelayforvohvol should between 1 to 31");
            return this;
        }
        public AteSoc64CPxConfigNew SetInputdelayForVohVolLow(UInt16 inputdelayforvohvol)
        {
            logger.Debug("inputdelayforvohvol:{0}", inputdelayforvohvol);
            if (inputdelayforvohvol > 31)
            {
                inputdelayforvohvol = 31;
            }
            if (inputdelayforvohvol >= 0 && inputdelayforvohvol <= 0x1f)
                _inputdelayforvohvolLow = Convert.ToByte(inputdelayforvohvol);
            else
                throw new ArgumentException(@"inputdelayforvohvol should between 1 to 31");
            return this;
        }

        public AteSoc64CPxConfigNew SetIdelaye2TapForVohVolHigh(UInt16 idelaye2_tapforvohvol)
        {
            logger.Debug("idelaye2_tapforvohvol:{0}", idelaye2_tapforvohvol);
            // Clamped the same way as the input delays: anything above 31 is stored as 31.
            if (idelaye2_tapforvohvol > 31)
            {
                idelaye2_tapforvohvol = 31;
            }
            if (idelaye2_tapforvohvol >= 0 && idelaye2_tapforvohvol <= 0x1f)
                _idelaye2_tapforvohvolHigh = Convert.ToByte(idelaye2_tapforvohvol);
            else
                throw new ArgumentException(@"idelaye2_tapforvohvol should between 1 to 31");
            return this;
        }
        public AteSoc64CPxConfigNew SetIdelaye2TapForVohVolLow(UInt16 idelaye2_tapforvohvol)
        {
            logger.Debug("idelaye2_tapforvohvol:{0}", idelaye2_tapforvohvol);
            if (idelaye2_tapforvohvol > 31)
            {
                idelaye2_tapforvohvol = 31;
            }
            if (idelaye2_tapforvohvol >= 0 && idelaye2_tapforvohvol <= 0x1f)
                _idelaye2_tapforvohvolLow = Convert.ToByte(idelaye2_tapforvohvol);
            else
                throw new ArgumentException(@"idelaye2_tapforvohvol should between 1 to 31");
            return this;
        }
        public byte[] GetCmd()
        {
            List<byte> cmdList = new List<byte>();
            // Layout is header (3) and channel (2), then the high group in the order compare
            // cycle, sample cycle, input delay, tap, then the low group in the same order, for 13
            // bytes in total.
            cmdList.AddRange(CmdHead);
            // _chx starts null, so AddRange throws ArgumentNullException if SetChx was never
            // called.
            cmdList.AddRange(_chx);
            cmdList.Add(_extendedcmpcycleHigh);
            cmdList.Add(_extendedsmpcycleHigh);
            cmdList.Add(_inputdelayforvohvolHigh);
            cmdList.Add(_idelaye2_tapforvohvolHigh);
            cmdList.Add(_extendedcmpcycleLow);
            cmdList.Add(_extendedsmpcycleLow);
            cmdList.Add(_inputdelayforvohvolLow);
            cmdList.Add(_idelaye2_tapforvohvolLow);
            // The hex dump is built only when trace logging is on, which skips the extra array
            // copy and string formatting otherwise.
            if (logger.IsTraceEnabled)
                logger.Trace("Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));

            return cmdList.ToArray();
        }
    }
}
