/*
 * Merges up to four parallel sequences of byte commands into combined commands that start with
 * 0x0e 0x57 and a flag byte, and expands single 0x0e 0x54 commands into the same combined form.
 * Each GetUnionk7Cmd overload takes the j-th command from each of the first four sequences and
 * appends its bytes after the two-byte header to one buffer per index. ReplaceHead records which
 * recognised headers added bytes to that buffer. Sequences that are missing or too short are
 * filled from the longest one. ResetFlag then writes the collected bits into byte 2 and emits only
 * buffers that received a payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvotor.Core.Hardware
{
    public class CmdUnionHandler
    {
        /// <summary>
        /// Dictionary input is read through Values in the dictionary's enumeration order, so the
        /// position of an entry there decides which combined command it joins.
        /// </summary>
        public LinkedList<byte[]> GetUnionk7Cmd(Dictionary<int, byte[]>[] dicSendBytes)
        {
            // The longest input sequence sets how many combined commands are built. For example,
            // counts 3, 5 and 4 give five buffers.
            var cmdCount = GetCommonCmdCount(dicSendBytes);
            // The first sequence whose length equals that maximum supplies filler payloads for
            // slots in shorter or absent sequences.
            var commonRf = dicSendBytes.FirstOrDefault(x => x.Count == cmdCount);
            var result = new LinkedList<byte[]>();
            var list = new List<List<byte>>();
            for (var i = 0; i < cmdCount; i++)
            {
                // Byte 2 is a placeholder that ResetFlag overwrites with the flag bits after all
                // four slots are filled.
                list.Add(new List<byte> { 0x0e, 0x57, 0 });
            }

            var flag = new List<byte>();
            for (var i = 0; i < cmdCount; i++)
            {
                flag.Add(0);
            }

            for (var j = 0; j < cmdCount; j++)
            {
                for (var k = 0; k < 4; k++)
                {
                    var tempList = new List<byte[]>();
                    if (dicSendBytes.Length > k)
                    {
                        tempList = dicSendBytes[k].Values.ToList();
                    }

                    // This branch runs when the slot index k is past the array length or sequence
                    // k has no j-th command. The filler payload is appended without setting a flag
                    // bit.
                    if (tempList.Count() <= j)
                    {
                        list[j].AddRange(commonRf.Values.ToList()[j].Skip(2));
                        continue;
                    }

                    var item = dicSendBytes[k].Values.ToList()[j];
                    // A command with an unrecognised header appends nothing and leaves its flag
                    // unchanged.
                    ReplaceHead(list, flag, j, item);
                }
            }

            // This runs only after every slot of every index has been processed, so each flag is
            // complete before it is written.
            ResetFlag(cmdCount, list, flag, result);

            return result;
        }


        /// <summary>
        /// Same merge as the dictionary overload, reading each linked list in its own order.
        /// </summary>
        public LinkedList<byte[]> GetUnionk7Cmd(LinkedList<byte[]>[] linkedListValidBytes)
        {
            var cmdCount = this.GetCommonCmdCount(linkedListValidBytes);
            var commonRf = linkedListValidBytes.FirstOrDefault(x => x.Count == cmdCount);
            var result = new LinkedList<byte[]>();
            var list = new List<List<byte>>();
            for (var i = 0; i < cmdCount; i++)
            {
                list.Add(new List<byte> { 0x0e, 0x57, 0 });
            }

            var flag = new List<byte>();
            for (var i = 0; i < cmdCount; i++)
            {
                flag.Add(0);
            }

            for (var j = 0; j < cmdCount; j++)
            {
                for (var k = 0; k < 4; k++)
                {
                    var tempList = new List<byte[]>();
                    if (linkedListValidBytes.Length > k)
                    {
                        tempList = linkedListValidBytes[k].ToList();
                    }

                    if (tempList.Count() <= j)
                    {
                        list[j].AddRange(commonRf.ToList()[j].Skip(2));
                        continue;
                    }

                    var item = linkedListValidBytes[k].ToArray()[j];
                    ReplaceHead(list, flag, j, item);
                }
            }

            ResetFlag(cmdCount, list, flag, result);

            return result;
        }


        /// <summary>
        /// A 0x0e 0x54 command becomes 0x0e 0x57 0x0f followed by its payload four times. For
        /// example, {0x0e,0x54,x,y} gives {0x0e,0x57,0x0f,x,y,x,y,x,y,x,y}. The value 0x0f has all
        /// four bits that ReplaceHead can set. Other commands pass through unchanged.
        /// </summary>
        public LinkedList<byte[]> GetLindk7Cmd(IEnumerable<byte[]> linkedListStartPattern)
        {
            var result = new LinkedList<byte[]>();
            foreach (var pattern in linkedListStartPattern)
            {
                if (pattern[0] == 0x0e && pattern[1] == 0x54)
                {
                    var list = new List<byte> { 0x0e, 0x57, 0x0f };
                    var tempList = pattern.ToList().Skip(2);
                    for (var i = 0; i < 4; i++)
                    {
                        list.AddRange(tempList);
                    }

                    result.AddLast(list.ToArray());
                }
                else
                {
                    result.AddLast(pattern);
                }
            }

            return result;
        }


        /// <summary>
        /// List-based variant of the same merge, returning a List instead of a LinkedList.
        /// </summary>
        public List<byte[]> GetUnionk7Cmd(List<byte[]>[] linkedListValidBytes)
        {
            var cmdCount = GetCommonCmdCount(linkedListValidBytes);
            var commonRf = linkedListValidBytes.FirstOrDefault(x => x.Count == cmdCount);
            var result = new List<byte[]>();
            var list = new List<List<byte>>();
            for (var i = 0; i < cmdCount; i++)
            {
                list.Add(new List<byte> { 0x0e, 0x57, 0 });
            }

            var flag = new List<byte>();
            for (var i = 0; i < cmdCount; i++)
            {
                flag.Add(0);
            }

            for (var j = 0; j < cmdCount; j++)
            {
                for (var k = 0; k < 4; k++)
                {
                    var tempList = new List<byte[]>();
                    if (linkedListValidBytes.Length > k)
                    {
                        tempList = linkedListValidBytes[k].ToList();
                    }

                    if (tempList.Count() <= j)
                    {
                        list[j].AddRange(commonRf[j].Skip(2));
                        continue;
                    }

                    var item = linkedListValidBytes[k].ToArray()[j];
                    ReplaceHead(list, flag, j, item);
                }
            }

            ResetFlag(cmdCount, list, flag, result);
            return result;
        }

        #region private

        private int GetCommonCmdCount<T>(IEnumerable<IEnumerable<T>> bytes)
        {
            // Enumerable.Max throws InvalidOperationException when the outer sequence is empty.
            return bytes.Select(item => item.Count()).Max();
        }

        private void ResetFlag(int cmdCount, IReadOnlyList<List<byte>> list, IReadOnlyList<byte> flag,
            ICollection<byte[]> result)
        {
            for (var i = 0; i < cmdCount; i++)
            {
                // A buffer still holding only its three header bytes got no payload from any slot
                // and is dropped from the result.
                if(list[i].Count <= 3)continue;
                list[i][2] = flag[i];
                result.Add(list[i].ToArray());
            }
        }

        /// <summary>
        /// Each recognised second header byte sets its own bit: 0x0e sets bit 3, 0x11 bit 2, 0x50
        /// bit 1 and 0x52 bit 0. The bit depends on the header, not on the slot position k. For
        /// example, commands with headers 0x0e 0x11 and 0x0e 0x52 at the same index give flag 0x05.
        /// </summary>
        private void ReplaceHead(IReadOnlyList<List<byte>> list, IList<byte> flag, int j, IReadOnlyList<byte> item)
        {
            if (item[0] == 0x0e && item[1] == 0x0e)
            {
                list[j].AddRange(item.Skip(2));
                flag[j] = (byte)(flag[j] | 0x01 << 3);
            }

            if (item[0] == 0x0e && item[1] == 0x11)
            {
                list[j].AddRange(item.Skip(2));
                flag[j] = (byte)(flag[j] | 0x01 << 2);
            }

            if (item[0] == 0x0e && item[1] == 0x50)
            {
                list[j].AddRange(item.Skip(2));
                flag[j] = (byte)(flag[j] | 0x01 << 1);
            }

            if (item[0] == 0x0e && item[1] == 0x52)
            {
                list[j].AddRange(item.Skip(2));
                flag[j] = (byte)(flag[j] | 0x01 << 0);
            }
        }

        #endregion
    }
}
