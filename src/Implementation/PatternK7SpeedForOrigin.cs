/*
 * Pattern speed handler for the original K7 boards. Memory frames come straight from the
 * MemoryCommand, and all the merge and link methods forward to one CmdUnionHandler owned by this
 * instance. Everything else is inherited from PatternK7SpeedForK7U1.
 */
using System.Collections.Generic;
using Ixvotor.Core.Hardware.Interface;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Rr;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// 原始K7板 (KC_7325 … K90_ISP)：指令合并由 CmdUnionHandler 完成，内存帧由 MemoryCommand 生成；
    /// 其余的测试项与复位同 K7U1
    /// </summary>
    public class PatternK7SpeedForOrigin : PatternK7SpeedForK7U1, IPatternK7Speed
    {
        /// <summary>
        /// Created with the object and reused by every merge and link call on it.
        /// </summary>
        private readonly CmdUnionHandler _cmdUnionHandler = new CmdUnionHandler();

        public PatternK7SpeedForOrigin(IPatternHardware patternHardware) : base(patternHardware)
        {
        }

        /// <summary>
        /// Overrides the base version; both lengths go straight to MemoryCommand.GetMemBytes, and
        /// readLen defaults to the ONOR_K7 read length.
        /// </summary>
        public override byte[] GetMemBytes(MemoryCommand memoryCommandClass, ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7)
        {
            return memoryCommandClass.GetMemBytes(writeLen, readLen);
        }

        /// <summary>
        /// new hides the base method instead of overriding it, so which version runs depends on the
        /// static type the caller uses; the same holds for the three methods below.
        /// </summary>
        public new List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            return _cmdUnionHandler.GetUnionk7Cmd(linkedListValidBytes);
        }

        public new LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            return _cmdUnionHandler.GetUnionk7Cmd(linkedListValidBytes);
        }

        /// <summary>
        /// Takes one dictionary per board and merges them through the same handler as the list
        /// overloads.
        /// </summary>
        public new LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            return _cmdUnionHandler.GetUnionk7Cmd(dicSendBytes);
        }

        /// <summary>
        /// Forwards the start-pattern frames to CmdUnionHandler.GetLindk7Cmd, which builds the
        /// linked start frames.
        /// </summary>
        public new LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern)
        {
            return _cmdUnionHandler.GetLindk7Cmd(linkedListStartPattern);
        }
    }
}
