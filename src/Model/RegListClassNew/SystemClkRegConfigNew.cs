/*
 * Builds the system clock register command: header 0E E6 82, one K7 mask byte and the joint
 * parameter bytes, which default to four zeros. Setk7_mask and SetJointPara set the two fields
 * through chained calls before GetCmd.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class SystemClkRegConfigNew
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        //命令头
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x82 };
        //K7值
        private byte _k7_mask = 0;

        /// <summary>
        /// Sent as is after the mask, so its length sets the frame length, which is 8 bytes with
        /// the default.
        /// </summary>
        private byte[] joint_para = new byte[] { 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// K7_mask
        /// </summary>
        /// <param name="k7Mask"></param>
        public SystemClkRegConfigNew Setk7_mask(K7Type k7Mask)
        {
            logger.Debug("RegCmd: K7Type:{0}", k7Mask);
            // Each type sets one bit: VCC 0x1, IO 0x2, 0 0x4 and Z 0x8. 4VCC sets all four, giving
            // 0x0F. An unlisted value leaves the previous mask, which starts at 0.
            switch (k7Mask)
            {
                case K7Type.K7_4VCC:
                    {
                        this._k7_mask = 0x08 | 0x4 | 0x2 | 0x1;
                        break;
                    }
                case K7Type.K7_VCC:
                    {
                        this._k7_mask = 0x1;
                        break;
                    }
                case K7Type.K7_IO:
                    {
                        this._k7_mask = 0x2;
                        break;
                    }
                case K7Type.K7_0:
                    {
                        this._k7_mask = 0x4;
                        break;
                    }
                case K7Type.K7_Z:
                    {
                        this._k7_mask = 0x8;
                        break;
                    }
                default: break;
            }
            return this;
        }
        /// <summary>
        /// 模式联动时间
        /// </summary>
        /// <param name="bytes">联动时间</param>
        public SystemClkRegConfigNew SetJointPara(byte[] bytes)
        {
            // A null argument is ignored and the old value kept. The array is stored by reference
            // and its length is not checked.
            if (null != bytes)
                joint_para = bytes;
            return this;
        }

        /// <summary>
        /// 获取命令byte[]
        /// </summary>
        /// <returns></returns>
        public byte[] GetCmd()
        {
            List<byte> cmd = new List<byte>();
            cmd.AddRange(CmdHead);
            cmd.Add(this._k7_mask);
            cmd.AddRange(null == joint_para ? new byte[] { 0x00, 0x00, 0x00, 0x00 } : joint_para);

            //主版本V1.71:灵敏管脚扫描相关校验指令，会发大量数据，过于频繁记录日志
            if (logger.IsTraceEnabled)
                logger.Trace($"SystemClkRegConfigNew: Cmd:{Common.HexHelper.ByteArrayToString(cmd.ToArray())}");
            return cmd.ToArray();
        }

    }
}
