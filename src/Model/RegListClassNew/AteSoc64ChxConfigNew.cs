/*
 * Builds the per-channel waveform command with header 0x0E 0xE6 21. It holds the channel set by
 * SetChx as two bytes, then ten setting bytes holding the flags and taps that the setters store.
 * SetChx must be called first and returns void; the other setters return this for chaining and
 * each stores one byte. GetCmd reads the fields in a fixed order that differs from the order of
 * the setters and returns 15 bytes.
 */
using System;
using System.Collections.Generic;
using Ixvotor.Core.Common;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class AteSoc64ChxConfigNew
    {
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The third header byte, 21, sets this command apart from the 22 and 23 commands built by
        /// the sibling CPx and Drv builders.
        /// </summary>
        private byte[] CmdHead = { 0x0E, 0xE6, 21 };
        #region 命令属性字段

        private byte[] _chx;
        byte _channelfixenb;
        /// <summary>
        /// Keep-live starts at 1, so GetCmd sends 1 unless SetChWfmKeepLive(false) is called; every
        /// other setting byte starts at 0.
        /// </summary>
        private byte _ch_wfm_keep_live = 1;

        private byte _ch_wfm_rh_rz;
        private byte _wfm_pinversionsel;
        private byte _wfm_finversionsel;
        private byte _ch_wfm_enbs;
        private byte _changetapforwfm0;
        private byte _returntapforwfm0;
        byte _odelaye2_tap;
        byte _idelaye2_tap;
        #endregion
        /// <summary>
        /// 选通设置，1-256
        /// </summary>
        /// <param name="chx"></param>
        public void SetChx(UInt16 chx)
        {
            logger.Debug("参数chx:{0}",chx);
            // Accepts 1 to 256 and stores the high byte first, so 256 becomes 01 00; out-of-range
            // values throw and keep the earlier channel.
            if (chx >= 1 && chx <= 256)
            {
                _chx = new byte[] {(Byte)(chx >> 8), (Byte)(chx & 0xFF)};
            }
            else
                throw new ArgumentException(@"chx should between 1 to 256");
        }
        public AteSoc64ChxConfigNew SetChannelfixenb(bool channelfixenb)
        {
            logger.Debug("channelfixenb:{0}", channelfixenb);
            // Booleans are stored as 1 for true and 0 for false.
            _channelfixenb =Convert.ToByte( channelfixenb);
            return this;
        }
        public AteSoc64ChxConfigNew SetChWfmKeepLive(bool ch_wfm_keep_live)
        {
            logger.Debug("ch_wfm_keep_live:{0}", ch_wfm_keep_live);
            _ch_wfm_keep_live = Convert.ToByte(ch_wfm_keep_live);
            return this;
        }

        public AteSoc64ChxConfigNew SetChWfmRhRze(bool ch_wfm_rh_rz)
        {
            logger.Debug("ch_wfm_rh_rz:{0}", ch_wfm_rh_rz);
            _ch_wfm_rh_rz = Convert.ToByte(ch_wfm_rh_rz);
            return this;
        }
        public AteSoc64ChxConfigNew SetWfm_Pinversionsel(bool wfm_pinversionsel)
        {
            logger.Debug("wfm_pinversionsel:{0}", wfm_pinversionsel);
            _wfm_pinversionsel = Convert.ToByte(wfm_pinversionsel);
            return this;
        }
        public AteSoc64ChxConfigNew SetWfm_Finversionsel(bool wfm_Finversionsel)
        {
            logger.Debug("wfm_pinversionsel:{0}", wfm_Finversionsel);
            _wfm_finversionsel = Convert.ToByte(wfm_Finversionsel);
            return this;
        }
        public AteSoc64ChxConfigNew SetChWfmElanbss(bool ch_pll_wfm_enbs)
        {
            logger.Debug("ch_pll_wfm_enbs:{0}", ch_pll_wfm_enbs);
            _ch_wfm_enbs = Convert.ToByte(ch_pll_wfm_enbs);
            return this;
        }

        public AteSoc64ChxConfigNew SetChangetapforWfm(UInt16 changetapforwfm0)
        {
            logger.Debug("changetapforwfm0:{0}", changetapforwfm0);
            // Parsing the decimal text accepts exactly 0 to 255. For example, 300 gives "300",
            // which Byte.TryParse rejects, so an ArgumentException is thrown and the old tap
            // stays.
            if (Byte.TryParse(changetapforwfm0.ToString(), out byte tap))
            {
                _changetapforwfm0 =  tap;
            }
            else
                throw new ArgumentException(@"argument changetapforwfm06 cant change to byte");
            return this;
        }

        public AteSoc64ChxConfigNew SetReturntapforWfm(UInt16 returntapforwfm0)
        {
            logger.Debug("returntapforwfm0:{0}", returntapforwfm0);
            if (Byte.TryParse(returntapforwfm0.ToString(), out byte tap))
            {
                _returntapforwfm0 = tap;
            }
            else
                throw new ArgumentException(@"argument returntapforwfm0 cant change to byte");
            return this;
        }

        /// <summary>
        /// 继电器时延,single-end 试验次数 38 Hz每增加31.25 ps左右，all-end 试验次数 50 Hz每增加31.25 ps左右
        /// </summary>
        /// <param name="odelaye2_tap"></param>
        /// <exception cref="ArgumentException"></exception>
        public AteSoc64ChxConfigNew SetOdelaye2Tap(UInt16 odelaye2_tap)
        {
            logger.Debug("odelaye2_tap:{0}", odelaye2_tap);
            // Input above 31 is clamped to 31, so 50 is stored as 31.
            if (odelaye2_tap > 31)
            {
                odelaye2_tap = 31;
            }
            if (_odelaye2_tap >=0 && _odelaye2_tap <= 0x1f)
            {
                _odelaye2_tap = Convert.ToByte(odelaye2_tap);
            }
            else
                throw new ArgumentException(@"odelaye2_tap should between 1 to 31");

            return this;
        }
        /// <summary>
        /// 数据选通时延 38 Hz设置11,50Hz设置9，运行测试向量建议从正值逐一递减进行测试，一般需要测试多组数据确定最佳数值。
        /// </summary>
        /// <param name="idelaye2_tap"></param>
        /// <exception cref="ArgumentException"></exception>
        public AteSoc64ChxConfigNew SetIdelaye2Tap(UInt16 idelaye2_tap)
        {
            logger.Debug("idelaye2_tap:{0}", idelaye2_tap);
            // Clamped to 31 like the output tap, so the stored value always lies in 0..31.
            if (idelaye2_tap > 31)
            {
                idelaye2_tap = 31;
            }
            if (idelaye2_tap >=0 && idelaye2_tap <= 0x1f)
            {
                _idelaye2_tap = Convert.ToByte(idelaye2_tap);
            }
            else
                throw new ArgumentException(@"idelaye2_tap should between 1 to 31");

            return this;
        }

        public byte[] GetCmd()
        {
            List<byte> cmdList = new List<byte>();
            // Layout is header (3) and channel (2), then channel fix enable, keep-live, rh_rz,
            // waveform enable, the P and F inversion selections, change tap, return tap, output
            // tap and input tap.
            cmdList.AddRange(CmdHead);
            // AddRange throws ArgumentNullException if SetChx was never called, because _chx
            // starts null.
            cmdList.AddRange(_chx);

            cmdList.Add(_channelfixenb);
            cmdList.Add(_ch_wfm_keep_live);
            cmdList.Add(_ch_wfm_rh_rz);
            // Waveform enable is sent before the two inversion selections even though its setter
            // is declared after them; the byte order here, not the setter order, defines the
            // command.
            cmdList.Add(_ch_wfm_enbs);
            cmdList.Add(_wfm_pinversionsel);
            cmdList.Add(_wfm_finversionsel);
            cmdList.Add(_changetapforwfm0);
            cmdList.Add(_returntapforwfm0);

            cmdList.Add(_odelaye2_tap);
            cmdList.Add(_idelaye2_tap);

            if (logger.IsTraceEnabled)
                logger.Trace("Cmd:" + HexHelper.ByteArrayToString(cmdList.ToArray()));

            return cmdList.ToArray();
        }
    }
}
