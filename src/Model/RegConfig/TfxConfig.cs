/*
 * Packs two int settings into a 32-bit register image, splitting each into a low and a high byte,
 * and returns the bytes reversed from host order. On a little-endian host each value therefore
 * appears as a big-endian pair.
 */
using System;
using System.Collections.Specialized;

namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    /// <summary>
    /// TFX配置
    /// </summary>
    public sealed class TfxConfig : IRegConfig
    {

        /// <summary>
        /// 设置的是当前tf值执行的深度(TF_EXT_DEPTH)
        /// </summary>
        private int executionDepthOfTestItemMemForCurrentTf;
        public int ExecutionDepthOfTestItemMemForCurrentTf { get => executionDepthOfTestItemMemForCurrentTf; set => executionDepthOfTestItemMemForCurrentTf = value; }

        /// <summary>
        /// 设置的是当前TF值在TIM模块中的head值(TFX_HEAD_TO_EXE)
        /// 设置了之后，会使得访问test_item_memory模块的时候会将当前tf对应的头变为0.
        /// 这里需要注意的是当TF运算需要寻址运算的时候必须设置。
        /// </summary>
        private int headOfCurrentTfInTestItemMem;
        public int HeadOfCurrentTfInTestItemMem { get => headOfCurrentTfInTestItemMem; set => headOfCurrentTfInTestItemMem = value; }

        public TfxConfig() { }

        public byte[] GetBytes()
        {
            BitVector32 bitVector32 = new BitVector32(0);//初始化
            BitVector32.Section i1 = BitVector32.CreateSection(255);
            // % 256 and / 256 split the value into its low and high byte. Above 65535 the quotient
            // exceeds 255, and the section keeps only its low 8 bits.
            bitVector32[i1] = ExecutionDepthOfTestItemMemForCurrentTf % 256;//assign
            BitVector32.Section i2 = BitVector32.CreateSection(255, i1);
            bitVector32[i2] = ExecutionDepthOfTestItemMemForCurrentTf / 256;//assign
            BitVector32.Section i3 = BitVector32.CreateSection(255, i2);
            bitVector32[i3] = HeadOfCurrentTfInTestItemMem % 256;//assign
            BitVector32.Section i24 = BitVector32.CreateSection(255, i3);
            bitVector32[i24] = HeadOfCurrentTfInTestItemMem / 256;//assign
            // For depth 300 and head 5, 44 | 1<<8 | 5<<16 gives 0x0005012C, returned as 00 05 01
            // 2C, with head before depth.
            var bits = BitConverter.GetBytes(bitVector32.Data);
            Array.Reverse(bits);
            return bits;
        }
    }
}
