/*
 * Splits a list of pattern presetting items into one or more commands of at most MaxCmdLength
 * items each. Each command carries header 0E E6 26 and then the doubled start index and doubled
 * item count as big-endian ushorts. After those come each item's Presetting bytes followed by its
 * PatternDriver bytes.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public class PatternPresettingCmdItem
    {
        public PatternPresettingCmdItem(byte[] preSetting, byte[] patternDriver)
        {
            Presetting = preSetting;
            PatternDriver = patternDriver;
        }

        public byte[] Presetting { get; set; }
        public byte[] PatternDriver { get; set; }
    }
    public class PatternPresettingNew
    {
        //帧头
        int MaxCmdLength = 2047;
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        private byte[] CmdHead = new byte[] { 0x0E, 0xE6, 0x26 };

        List<PatternPresettingCmdItem> _patternPresettingCmdItems = new List<PatternPresettingCmdItem>();

        public PatternPresettingNew(int pageCount)
        {
            // The 2047 default is always replaced by this value; a value of 0 makes GetCmd throw
            // DivideByZeroException.
            MaxCmdLength = pageCount;
        }
        public PatternPresettingNew SetkPatternItem(PatternPresettingCmdItem patternPresettingCmdItem)
        {
            _patternPresettingCmdItems.Add(patternPresettingCmdItem);
            return this;
        }

        //可能有多条指令，一条指令中最多支持2047个Page（其Page数不能超过模式所分配的page数，比如5）加载完成后需要加载下一指令
        //循环指令条数,因为Nios指令RAM限制
        public List<byte[]> GetCmd()
        {
            List<byte[]> retList = new List<byte[]>();

            // For example, 5 items with a limit of 2 give chunks starting at 0, 2 and 4, holding
            // 2, 2 and 1 items. No items give an empty list.
            int exactDivisionCount = _patternPresettingCmdItems.Count / MaxCmdLength;
            int mod = _patternPresettingCmdItems.Count % MaxCmdLength;

            for (int i = 0; i < exactDivisionCount; i++)
            {
                retList.Add(getOneCmd(i * MaxCmdLength, MaxCmdLength));
            }
            if (mod != 0)
            {
                retList.Add(getOneCmd(exactDivisionCount * MaxCmdLength, mod));
            }

            return retList;
        }


        byte[] getOneCmd(int startIndex, int length)
        {
            List<byte> cmd = new List<byte>();
            cmd.AddRange(CmdHead);

            // Both fields are doubled and cast to ushort, which keeps only their low 16 bits. The
            // chunks above go out as 0/4, 4/4 and 8/2.
            cmd.AddRange(BitConverter.GetBytes((ushort)(startIndex * 2)).Reverse());//B_PointNum
            cmd.AddRange(BitConverter.GetBytes((ushort)(length * 2)).Reverse());//B_Length

            //循环指令余下条数：模块个数*页数*页长度
            for (int i = 0; i < length; i++)
            {
                // Takes item startIndex + i; its arrays are appended as they are, with no length
                // check.
                var item = _patternPresettingCmdItems.Skip(startIndex + i).Take(1).First();
                cmd.AddRange(item.Presetting);

                cmd.AddRange(item.PatternDriver);
            }

            return cmd.ToArray();
        }

    }
}
