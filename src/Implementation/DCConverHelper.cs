/*
 * Reshapes PPMU measurement data read back from the FPGA into per-channel arrays. Shared-pin reads
 * of 64 values are expanded so each value covers four consecutive channels, giving 256; then the
 * block of channels 64–127 is swapped with 128–191. Pattern results are split instead: a byte
 * queue is consumed two bytes per distinct channel, one block per requested measure type, and each
 * block goes through the same PPMU swap when it is long enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Model.ChannelMap;

namespace Ixvotor.Core.Hardware.Implementation
{
    internal class DCConverHelper
    {
        protected static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private const int DEFALUT_ADD_MAX_RANGE = 128;
        private const int DEFAULT_ADD_OR_SUB_VALUE = 64;
        /// <summary>
        /// Minimum byte length, 256 two-byte channels, for SwapPPMUBytes to reorder anything.
        /// </summary>
        private const int DEFALUT_PPMU_MAX_DATA_LENGTH = 512;//每次到达的 PPMU单位数据长度
        //256个通道:4个共享1个引脚
        private const int PPMU_CHANNEL_FOUR_SHARE_ONE = 4;
        private const int PPMU_SHARE_READ_DATA_LENGTH = 128; //从FPGA返回的数据为128个字节
        private const int PPMU_SHARE_READ_4_BYTE_DATA_LENGTH = 256; //从FPGA返回的数据为 256 个32位的值（4个字节）
        /// <summary>
        /// 是一通道两个字节
        /// </summary>
        private const int CHANNEL_DATA_LENGTH = 2; //一个通道2位16进制数值
        private const int CHANNEL_DATA_LENGTH_4 = 4; //高速4个结果为一个通道

        /// <summary>
        /// Places two queued bytes per 1-based channel at offset (channel - 1) * 2, so channel 3
        /// fills bytes 4 and 5. Unlisted channels stay zero, and the queue must hold two bytes per
        /// listed channel, since Queue.Dequeue throws InvalidOperationException when empty.
        /// </summary>
        private static byte[] GetMeasureBytes(Queue<byte> queue, int[] channels, int defaultDataLength)
        {
            var measureBytes = new byte[defaultDataLength];

            foreach (var item in channels)
            {
                var startIndex = (item - 1) * CHANNEL_DATA_LENGTH;

                measureBytes[startIndex] = queue.Dequeue();
                measureBytes[startIndex + 1] = queue.Dequeue();

            }
            return measureBytes;
        }
        /// <summary>
        /// 交换 64~127 与 128~191 的值
        /// </summary>
        /// <param name="array"></param>
        private static void SwapRanges<T>(T[] array, int start1 = DEFAULT_ADD_OR_SUB_VALUE, int end1 = 127, int start2 = DEFALUT_ADD_MAX_RANGE, int end2 = 191)
        {
            // Swaps element by element over equal-length ranges whose length comes from the first
            // range; with the defaults that is 64 elements, so the array needs at least 192
            // entries.
            for (int i = 0; i <= end1 - start1; i++)
            {
                T temp = array[start1 + i];
                array[start1 + i] = array[start2 + i];
                array[start2 + i] = temp;
            }
        }

        private static void ExplandSharePinChannelValue<T>(List<T> bytes, IEnumerable<T> channelData)
        {
            // Appends the whole channelData sequence four times in a row, so one shared pin's
            // value fills four consecutive channel slots: bytes [a, b] become a b a b a b a b.
            for (var i = 0; i < PPMU_CHANNEL_FOUR_SHARE_ONE; i++)
            {
                foreach (var item in channelData)
                {
                    bytes.Add(item);
                }

            }
        }
        /// <summary>
        /// 交换针对Ppmu
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] SwapPPMUBytes(byte[] source)
        {
            // Shorter inputs are returned as the same array with no reordering; longer ones are
            // cloned first, so the caller's array is left as it was.
            if (source.Length >= DEFALUT_PPMU_MAX_DATA_LENGTH)
            {
                byte[] destArray = (byte[])source.Clone();
                var start2 = DEFALUT_ADD_MAX_RANGE;
                // 数量越大越明显性能优化： 用交换法
                for (int i = DEFAULT_ADD_OR_SUB_VALUE; i < DEFALUT_ADD_MAX_RANGE; i++)
                {
                    // Channel i's two bytes start at i * 2 and are exchanged with the pair 128
                    // bytes later, 64 channels on: channel 64 (bytes 128, 129) swaps with channel
                    // 128 (bytes 256, 257).
                    var index = i * CHANNEL_DATA_LENGTH;
                    var temp1 = destArray[index];
                    var temp2 = destArray[index + 1];
                    destArray[index] = destArray[index + start2];
                    destArray[index + 1] = destArray[index + start2 + 1];

                    destArray[index + start2] = temp1;
                    destArray[index + start2 + 1] = temp2;
                }
                return destArray;
            }
            return source;
        }

        public static (byte[] bytes, double[] doubleValues) ExplandTo256ChannelData(byte[] source)
        {
            // A 256-byte read is taken as 64 four-byte values and a 128-byte read as 64 two-byte
            // values; any other length throws the _20011 IxvotorException.
            var isShareDataLength = source.Length == PPMU_SHARE_READ_4_BYTE_DATA_LENGTH;
            var length = isShareDataLength ? PPMU_SHARE_READ_4_BYTE_DATA_LENGTH : PPMU_SHARE_READ_DATA_LENGTH;
            var spanLength = isShareDataLength ? CHANNEL_DATA_LENGTH_4 : CHANNEL_DATA_LENGTH;

            if (source.Length != length)
            {
                var ex = new IxvotorException(Level.ERROR, Module.PPMU, "_20011", null, source.Length, length);
                logger.Error(ex);
                throw ex;
            }

            var expandedBytes = new List<byte>();
            var expandedValues = new List<double>();

            for (int i = 0; i < source.Length; i += spanLength)
            {
                var bytes = new byte[spanLength];
                Array.Copy(source, i, bytes, 0, spanLength);

                if (isShareDataLength)
                {
                    // Four-byte values arrive most significant byte first; reversing before
                    // BitConverter.ToInt32 reads them as big-endian on a little-endian host.
                    Array.Reverse(bytes);
                    var newvalue = BitConverter.ToInt32(bytes, 0);
                    var doubleValue = new List<double>() { newvalue };
                    ExplandSharePinChannelValue(expandedValues, doubleValue);
                }
                else
                {
                    ExplandSharePinChannelValue(expandedBytes, bytes);
                }
            }
            // Only one element of the returned pair is filled, with the other null: 256 doubles
            // for four-byte reads, or 512 swapped bytes for two-byte reads.
            if (isShareDataLength)
            {
                var expandedValueArray = expandedValues.ToArray();

                SwapRanges(expandedValueArray);
                return (null, expandedValueArray);
            }
            else
            {
                var srcByte = expandedBytes.ToArray();
                //交换
                var destByte = SwapPPMUBytes(srcByte);
                return (destByte, null);
            }
        }

        /// <summary>
        /// 扩充64数据为256-byte[]数组,分离从Pattern返回的结果
        /// </summary>
        /// <param name="source"></param>
        /// <param name="channels"></param>
        /// <param name="measureType"></param>
        /// <param name="allChannelDataMaxByteCount">PPMU最大是128字节</param>
        /// <returns></returns>
        public static (List<byte[]> measurebytesList, List<MeasureType> measureTypeList) ExtensionMeasureBytes(byte[] source, int[] channels, MeasureType measureType, int allChannelDataMaxByteCount = DEFALUT_ADD_MAX_RANGE)
        {
            var measurebytesList = new List<byte[]>();
            var measureTypeList = new List<MeasureType>();
            var source_queue = new Queue<byte>(source);
            // Duplicate channels are dropped, keeping first occurrences, so each channel consumes
            // its bytes once per block.
            var distinctChannels = channels.Distinct();
            channels = distinctChannels.ToArray();
            // Blocks are read from the one queue in fixed order RLoad, Current, Voltage, so source
            // must be laid out that way; the two returned lists stay index-aligned. With the
            // default 128-byte block, SwapPPMUBytes leaves the data unswapped.
            if ((measureType & MeasureType.RLoad) == MeasureType.RLoad)
            {
                var measureBytes = SwapPPMUBytes(GetMeasureBytes(source_queue, channels, allChannelDataMaxByteCount));

                measureTypeList.Add(MeasureType.RLoad);
                measurebytesList.Add(measureBytes);
            }
            if ((measureType & MeasureType.Current) == MeasureType.Current)
            {
                var measureBytes = SwapPPMUBytes(GetMeasureBytes(source_queue, channels, allChannelDataMaxByteCount));

                measureTypeList.Add(MeasureType.Current);
                measurebytesList.Add(measureBytes);
            }
            if ((measureType & MeasureType.Voltage) == MeasureType.Voltage)
            {
                var measureBytes = SwapPPMUBytes(GetMeasureBytes(source_queue, channels, allChannelDataMaxByteCount));

                measureTypeList.Add(MeasureType.Voltage);
                measurebytesList.Add(measureBytes);
            }
            return (measurebytesList, measureTypeList);
        }
    }
}
