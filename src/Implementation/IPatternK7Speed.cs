using System.Collections.Generic;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Hardware.Rr;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// K7向量速度相关接口
    /// </summary>
    public interface IPatternK7Speed
    {
        /// <summary>
        /// 工程文件开始前配置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="patIndex">Pat索引</param>
        /// <returns>字节数组</returns>
        byte[] GetPatternPreSetting(K7Type k7Type, int patIndex = 0);

        /// <summary>
        /// 获取从Nor中运行工程文件的命令
        /// </summary>
        /// <param name="patIndex">向量下标</param>
        /// <param name="startAddr">起始地址</param>
        /// <param name="patLines">向量条目</param>
        /// <param name="config">常规配置</param>
        /// <returns>字节数组</returns>
        byte[] GetPatDriverFromNor(int patIndex, int startAddr, int patLines, FlowConfiguration config);

        /// <summary>
        /// 获取读取页之前的头部
        /// </summary>
        /// <param name="memoryCommandClass">内存命令</param>
        /// <param name="writeLen">写长度</param>
        /// <param name="readLen">读长度</param>
        /// <returns>字节数组</returns>
        byte[] GetMemBytes(MemoryCommand memoryCommandClass, ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7);

        /// <summary>
        /// 组合K7指令
        /// </summary>
        /// <param name="linkedListValidBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes);

        /// <summary>
        /// 连接K7指令
        /// </summary>
        /// <param name="linkedListStartPattern">K7指令</param>
        /// <returns>连接后的命令</returns>
        LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern);

        /// <summary>
        /// 组合K7指令
        /// </summary>
        /// <param name="linkedListValidBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes);

        /// <summary>
        /// 组合K7指令
        /// </summary>
        /// <param name="dicSendBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes);

        /// <summary>
        /// 全部清错命令
        /// </summary>
        /// <param name="k7Count">k7_1的个数</param>
        List<byte[]> ClearErrorMemoryAllCMD(int k7Count);

        /// <summary>
        /// 清错命令
        /// </summary>
        /// <param name="k7Count">k7_1的个数</param>
        List<byte[]> ClearErrorMemoryCMD(int k7Count);

        /// <summary>
        /// 获取Ram内存页命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="patternIndex">向量文件位置</param>
        /// <param name="patternDeep">向量文件深度</param>
        /// <param name="startAddr">向量文件起始地址</param>
        /// <returns>命令字节数组</returns>
        byte[] GetRamMemPageBytes(K7Type k7Type, int patternIndex, int patternDeep, int startAddr);

        /// <summary>
        /// 获取读取ID8命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="item">芯片编号</param>
        /// <returns>命令</returns>
        byte[] GetReadId8(K7Type k7Type, int item);

        /// <summary>
        /// 添加K7_1复位命令
        /// </summary>
        /// <param name="listByteArray">集合</param>
        /// <param name="k7MaxCount">最大K7数量</param>
        void AddRstK7(List<byte[]> listByteArray, int k7MaxCount);
    }
}
