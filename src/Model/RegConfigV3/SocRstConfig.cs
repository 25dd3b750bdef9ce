/*
 * Encodes the reset register by placing ResMst, ResInf and ResOnor at bits 0, 1 and 2 of a 32-bit
 * word, which is sent big-endian.
 */
using System;
using System.Collections.Specialized;
using Ixvotor.Core.Hardware.Model.RegConfig;

namespace Ixvotor.Core.Hardware.Model.RegConfigV3
{
    public class SocRstConfig:IRegConfig
    {
        /// <summary>
        /// Bit widths for the fields. The shared value 1 is allowed because only the numbers are
        /// used. Nothing writes bits 3-31, so they always stay 0 in the output.
        /// </summary>
        private enum REG_DATA_WRI_MAP
        {
            RES_MST = 1,
            RES_INF = 1,
            RES_ONOR = 1,
            RESERVE = 29
        }
        /// <summary>
        /// 信号连接矩阵开关复位(默认状态为On-1)
        /// </summary>
        private ushort resMst;

        /// <summary>
        /// 点测机复位
        /// </summary>
        private ushort resInf;

        /// <summary>
        /// 存储器复位
        /// </summary>
        private ushort resOnor;

        private int reserved;

        /// <summary>
        /// 信号连接矩阵开关复位(默认状态为On-1)
        /// </summary>
        public ushort ResMst
        {
            get { return resMst; }
            set { resMst = value; }
        }

        /// <summary>
        /// 点测机复位
        /// </summary>
        public ushort ResInf
        {
            get { return resInf; }
            set { resInf = value; }
        }

        /// <summary>
        /// 存储器复位
        /// </summary>
        public ushort ResOnor
        {
            get { return resOnor; }
            set { resOnor = value; }
        }

        public int Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }

        public byte[] GetBytes()
        {
            BitVector32 regDataWri = new BitVector32(0);

            // 2^1 - 1 = 1 is the section mask, so each flag keeps only bit 0 of its value and 2
            // encodes as 0.
            BitVector32.Section section1 =
                BitVector32.CreateSection((short)(Math.Pow(2, (double)REG_DATA_WRI_MAP.RES_MST) - 1));
            regDataWri[section1] = ResMst;

            BitVector32.Section section2 =
                BitVector32.CreateSection((short)(Math.Pow(2, (double)REG_DATA_WRI_MAP.RES_INF) - 1), section1);
            regDataWri[section2] = ResInf;

            // Chained after section2, so this flag lands at bit 2.
            BitVector32.Section section3 = BitVector32.CreateSection((short)(Math.Pow(2, (double)REG_DATA_WRI_MAP.RES_ONOR) - 1), section2);
            regDataWri[section3] = ResOnor;

            // ResMst 1, ResInf 0 and ResOnor 1 give Data 5, sent as 00 00 00 05 on a little-endian
            // host.
            byte[] cmdBytes = BitConverter.GetBytes(regDataWri.Data);
            Array.Reverse(cmdBytes);
            return cmdBytes;
        }
    }
}
