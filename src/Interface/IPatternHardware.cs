using Ixvotor.Core.Hardware.Command.ReadMemory;
using Ixvotor.Core.Hardware.Model;
using System.Collections.Generic;
using System.Security.Cryptography;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Hardware.Rr;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.ACTiming;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// 向量硬件接口
    /// </summary>
    public interface IPatternHardware:IHardware
    {
        /// <summary>
        /// FPGA配置命令
        /// </summary>
        /// <param name="k7Type">K7位置枚举类</param>
        /// <returns>字节数组</returns>
        byte[] GetCommandConfigurationFPGA(K7Type k7Type);

         

        /// <summary>
        /// 清错
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetCommandClearErrorMemory(K7Type k7Type);
             

        /// <summary>
        /// Patter版本
        /// </summary>
        PatternVersion PatternVersion { get; }

        /// <summary>
        /// 获取配置寄存器
        /// </summary>
        /// <param name="regCommand">命令</param>
        /// <param name="readLen">读取长度</param>
        /// <returns>字节数组</returns>
        byte[] GetCfgBytes(RegCommand regCommand, ushort readLen = 32);

        /// <summary>
        /// 向量开始命令
        /// </summary>
        byte[] Start_Pat { get; }

        /// <summary>
        /// Patter指令模式
        /// </summary>
        byte[] Command_Mode { get; }

        /// <summary>
        /// Pattern文件模式

        /// </summary>
        byte[] File_Mode { get; }

        /// <summary>
        /// PAT——DMA 0X6xx0;
        /// </summary>
        byte[] Str_Dmapt_U9 { get; }

        /// <summary>
        /// DDS指令，在clk3的后面，clk1的最前面
        /// </summary>
        byte[] DDS_Set(int ddsbefore, int ddsafter);

        /// <summary>
        /// 8k7指令
        /// </summary>
        byte[] Cmd_2K7 { get; }

        /// <summary>
        /// 16K7指令
        /// </summary>
        byte[] Cmd_4K7 { get; }

        /// <summary>
        /// 清错命令
        /// </summary>
        /// <param name="k7Count">k7_1的个数</param>
        List<byte[]> ClearErrorMemoryCMD(int k7Count);

        /// <summary>
        /// 获取寄存器读取命令
        /// </summary>
        /// <param name="writeEnable">写入标记</param>
        /// <param name="k7Type">K7类型</param>
        /// <param name="regListType">寄存器类型</param>
        /// <returns>字节数组</returns>
        byte[] GetCfgBytes(bool writeEnable, K7Type k7Type, RegListType regListType);

        /// <summary>
        /// 获取头部包含指令的数据
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="startSector"></param>
        /// <param name="sectorDeep"></param>
        /// <param name="patBlockSize"></param>
        /// <param name="startK7Type">开始的K7</param>
        /// <param name="surplusLines"></param>
        /// <returns></returns>
        List<byte[]> ReadFF(K7Type k7Type, int startSector, int sectorDeep, int patBlockSize = 0x1000, int surplusLines = 0, K7Type startK7Type = K7Type.K7_1);

        /// <summary>
        /// K7芯片上电配置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="maxK7Count">最大Ki数量</param>
        /// <param name="osrbdf">寄存器ID</param>
        /// <param name="osrace">寄存器值</param>
        /// <param name="dqsbdf"></param>
        /// <param name="dqsace"></param>
        /// <param name="siidelayebdf"></param>
        /// <param name="siidelayeace"></param>
        /// <param name="bitsbdf"></param>
        /// <param name="bitsace"></param>
        /// <param name="isClockSync">时钟同步</param>
        /// <param name="isSlv">是否是从机上电性配置</param>
        /// <returns>字节数据</returns>
        List<byte[]> K7PowerUpCfg(K7Type k7Type, int maxK7Count, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace, bool isClockSync, bool isSlv = false);

        /// <summary>
        /// 读取寄存器Crc
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组集合</returns>
        List<byte[]> ReadCrcReg(K7Type k7Type);

        /// <summary>
        /// 读取ONOR的FACE
        /// </summary>
        /// <param name="k7Type">K7板类型</param>
        /// <returns>字节数组集合</returns>
        List<byte[]> OnorAccess(K7Type k7Type);
        /// <summary>
        /// K7配置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="maxK7Count">最大K7数量</param>
        /// <param name="osrbdf">寄存器ID</param>
        /// <param name="osrace">寄存器值</param>
        /// <param name="dqsbdf"></param>
        /// <param name="dqsace"></param>
        /// <param name="siidelayebdf"></param>
        /// <param name="siidelayeace"></param>
        /// <param name="bitsbdf"></param>
        /// <param name="bitsace"></param>
        /// <param name="isClockSync"></param>
        /// <param name="isSlv"></param>
        /// <param name="ddsbefore">Dds的延时</param>
        /// <param name="ddsafte">DDS 160</param>
        /// <param name="ActimingCmd">ACtiming配置</param>
        /// <returns>字节数据</returns>
        List<byte[]> K7RegConfig(K7Type k7Type, int maxK7Count, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace, bool isClockSync, bool isSlv = false, int ddsbefore = 15, int ddsafte = 160, List<byte[]> ActimingCmd = null);

        /// <summary>
        /// 获取系统时钟
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="sckP8Vector"></param>
        /// <returns></returns>
        byte[] GetSysClk(K7Type k7Type, byte sckP8Vector);

        /// <summary>
        /// 设置采样配置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetSampleConfig(K7Type k7Type);

        /// <summary>
        /// 设置采样配置
        /// </summary>
        /// <param name="k7Type">K7板类型</param>
        /// <param name="subNum">子系统编号</param>
        /// <returns>命令集合</returns>
        byte[] GetSampleConfig(K7Type k7Type, ushort subNum = 1);

        /// <summary>
        /// 获取PrbsConfig
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        byte[] GetPrbsConfig(K7Type k7Type, ushort num);

        /// <summary>
        /// 获取PrbsConfig
        /// </summary>
        /// <param name="k7Type"></param>
        /// <returns></returns>
        byte[] GetPrbsConfig(K7Type k7Type);

        /// <summary>
        /// 获取采样寄存器设置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="regListType">寄存器类型 80或者84</param>
        /// <returns>字节数组</returns>
        byte[] GetOsrSampleConfig(K7Type k7Type, RegListType regListType);

        /// <summary>
        /// 获取采样寄存器设置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetOsrSampleConfig(K7Type k7Type);

        /// <summary>
        /// 获取ONOR的IO设置命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="regListType">寄存器类型</param>
        /// <param name="osrbdf">OSR读取</param>
        /// <param name="osrace">OSR开启</param>
        /// <param name="dqsbdf">DQS读取数据</param>
        /// <param name="dqsace">DQS使能使用</param>
        /// <param name="siidelayebdf">IDLY读取数据</param>
        /// <param name="siidelayeace">IDLY使能使用</param>
        /// <param name="bitsbdf">BITS读取数据</param>
        /// <param name="bitsace">BITS使能使用</param>
        /// <returns>字节数组</returns>
        byte[] GetOnorIOConfig(K7Type k7Type, RegListType regListType, ushort osrbdf, ushort osrace, ushort dqsbdf, ushort dqsace, ushort siidelayebdf, ushort siidelayeace, ushort bitsbdf, ushort bitsace);

        /// <summary>
        /// 获取Onor复位命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="item">芯片编号</param>
        /// <returns>命令</returns>
        byte[] GetOnorReset(K7Type k7Type, int item);

        /// <summary>
        /// 获取设置SPI开启命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>命令</returns>
        byte[] GetEnableSpi(K7Type k7Type, int item, ushort residue = 0);


        /// <summary>
        /// 获取读取ID命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>命令</returns>
        byte[] GetReadId(K7Type k7Type, int item, ushort type,ushort state,ushort cmd,ushort bytes);

        /// <summary>
        /// 获取Onor扇区擦除命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>命令</returns>
        byte[] GetOnorSectorErase(K7Type k7Type, int item, int startBlock, int blockDeep, int patBlockSize);


        /// <summary>
        /// 获取SPI快速读取命令 FF
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>命令</returns>
        byte[] GetSpiFastRead_FF(K7Type k7Type, int item, int startSector, int sectorDeep, int surplusLines, int patBlockSize);


        /// <summary>
        /// 获取读取ID8命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>命令</returns>
        byte[] GetReadId8(K7Type k7Type, int item);

        /// <summary>
        /// 获取命令对应的字节
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="regList">寄存器类型</param>
        /// <param name="readLen">读取长度</param>
        /// <returns>字节数据</returns>
        byte[] GetReadRegCfg(K7Type k7Type, RegListType regList, ushort readLen = 32);

        /// <summary>
        /// 获取开始运行流程的命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetStart(K7Type k7Type);

        /// <summary>
        /// 获取索引页开始的命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="startItem">开始位置</param>
        /// <param name="itemDeep">深度</param>
        /// <returns>字节数组</returns>
        byte[] GetStartPatternPage(K7Type k7Type, int startItem, int itemDeep);

        /// <summary>
        /// 获取onorMaster读取命令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetOnorMasterStatus(K7Type k7Type);

        /// <summary>
        /// 获取onorWr Copy Execute读取,通过状态读取
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetOnorWen(K7Type k7Type, int item);

        /// <summary>
        /// Onor 芯片整擦
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        byte[] GetOnorChipAllErase(K7Type k7Type, int item);

        /// <summary>
        /// 读取OSRID对应的CFG1到CFG4
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数据</returns>
        List<byte[]> ReadOsrId(K7Type k7Type);

        /// <summary>
        /// 添加K7_1复位命令
        /// </summary>
        /// <param name="listByteArray">集合</param>
        /// <param name="k7MaxCount">最大K7数量</param>
        void AddRstK7(List<byte[]> listByteArray, int k7MaxCount);

        /// <summary>
        /// 获取全区整擦指令的集合
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数据</returns>
        List<byte[]> GetChipAllEraseOrders(K7Type k7Type);

        /// <summary>
        /// Onor扇区擦除
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="startBlock">开始地址</param>
        /// <param name="blockDeep">读取深度</param>
        /// <param name="patBlockSize">Pat块大小</param>
        /// <returns>字节数组</returns>
        List<byte[]> OnorErase(K7Type k7Type, int startBlock, int blockDeep, int patBlockSize);

        /// <summary>
        /// 读取OSRID对应的CFG1到CFG4
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数据</returns>
        List<byte[]> GetReadOsrId(K7Type k7Type);
        /// <summary>
        /// 工程文件标记
        /// </summary>
        /// <param name="k7MaxCount">最大Ki数量</param>
        /// <returns>工程标记命令</returns>
        byte[] GetSendK7Cmd(int k7MaxCount);

        /// <summary>
        /// 工程文件开始前配置
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="patIndex">Pat索引</param>
        /// <returns>字节数组</returns>
        byte[] GetPatternPreSetting(K7Type k7Type, int patIndex = 0);

        /// <summary>
        /// 工程文件开始前配置
        /// </summary>
        /// <param name="dirData">dir数据</param>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetPatternPreSettingDir(byte[] dirData, K7Type k7Type);

        /// <summary>
        /// 设置Dir中的驱动器类型
        /// </summary>
        /// <param name="dirData">dir数据</param>
        /// <param name="k7Type">K7类型</param>
        byte[] GetPatternPreSettingDriverValue(byte[] dirData, K7Type k7Type);


        /// <summary>
        /// 工程文件开始前配置
        /// </summary>
        /// <param name="cpld">CPLD数据</param>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetPatternPreSettingCPLD(int cpld, K7Type k7Type);


       
        /// <summary>
        /// System clock configuration for one K7 board. Both sub numbers default to 1, so callers
        /// may pass only the board type.
        /// </summary>
        byte[] GetSystemClkConfig(K7Type k7Type, ushort subNum = 1, ushort subsubNum = 1);

        /// <summary>
        /// Delay timing configuration for one K7 board. It takes no parameters beyond the board
        /// type.
        /// </summary>
        byte[] GetDelayTimingConfig(K7Type k7Type);


        /// <summary>
        /// 取获自有时钟频率指令
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="Change_taps">系数</param>
        /// <param name="Return_taps">回采tap数量</param>
        /// <returns></returns>
        byte[] GetFreeRunningClk(K7Type k7Type, ushort Change_taps = 0x60, ushort Return_taps = 0x9);

        /// <summary>
        /// 获取对应工程文件的命令
        /// </summary>
        /// <param name="patIndex">向量下标</param>
        /// <param name="startAddr">起始地址</param>
        /// <param name="patLines">向量条目</param>
        /// <param name="config">常规配置</param>
        /// <returns>字节数组</returns>
        byte[] GetPatDriver(int patIndex, int startAddr, int patLines, FlowConfiguration config);
        /// <summary>
        /// 获取Refisrsh前的命令 用于计数复位
        /// </summary>
        /// <param name="k7Type">K7板类型</param>
        /// <returns>命令字节数组</returns>
        byte[] GetOB(K7Type k7Type);

        /// <summary>
        /// 获取通道字典
        /// </summary>
        /// <param name="patName"></param>
        /// <param name="channelArray"></param>
        /// <param name="k7Type"></param>
        /// <param name="fmtMode"></param>
        /// <param name="inPutDelay"></param>
        /// <param name="outPutDelay"></param>
        /// <returns></returns>
        Dictionary<int, byte[]> GetChannelPageCMD(string patName, int[] channelArray, K7Type k7Type, FmtMode fmtMode, int inPutDelay, int outPutDelay);


        /// <summary>
        /// Returns nothing, so any output goes through dicChannelPage. The caller has to supply
        /// that dictionary and read it afterwards.
        /// </summary>
        void GetVolVohPageCMD(Dictionary<int, byte[]> dicChannelPage, int[] channelArray, K7Type k7Type, int inPutVol, int inPutVoh);

        /// <summary>
        /// 获取pat驱动缓存
        /// </summary>
        /// <param name="k7Type">K7类型</param>
        /// <param name="patternIndex">向量文件位置</param>
        /// <param name="patternDeep">向量文件深度</param>
        /// <param name="startAddr">向量文件起始地址</param>
        /// <returns>命令字节数组</returns>
        byte[] GetPatDriverFromRam(K7Type k7Type, int patternIndex, int patternDeep, int startAddr);

        /// <summary>
        /// 获取方向个数
        /// </summary>
        /// <param name="dirSum">方向数量</param>
        /// <param name="k7Type">K7数组</param>
        /// <returns>字节数组</returns>
        byte[] GetDirectionSum(int dirSum, K7Type k7Type);
        /// <summary>
        /// 获取Dir驱动
        /// </summary>
        /// <param name="dirIndex">Dir驱动的下标</param>
        /// <param name="dirData">字节数组</param>
        /// <param name="k7Type">K7类型</param>
        /// <returns>字节数组</returns>
        byte[] GetDirections(int dirIndex, byte[] dirData, K7Type k7Type);
        /// <summary>
        /// 获取CPU中的硬件配置，并且无序的指令
        /// </summary>
        /// <param name="k7Type">3K7类型</param>
        /// <param name="linkedList">共享指令</param>
        void GetDefaultConfig(K7Type k7Type, LinkedList<byte[]> linkedList);

        /// <summary>
        /// 获取带有清空指令机的配置
        /// </summary>
        /// <param name="k7Type">3K7类型</param>
        /// <param name="linkedList">共享指令</param>
        void GetDefaultConfigDebug(K7Type k7Type, LinkedList<byte[]> linkedList);

        /// <summary>
        /// 通过K7Type
        /// </summary>
        /// <param name="k7Type"></param>
        /// <param name="linkedList"></param>
        void GetVolVohPage(K7Type k7Type, LinkedList<byte[]> linkedList);

        /// <summary>
        /// 获取通道切换命令
        /// </summary>
        /// <param name="k7Type">K7板</param>
        /// <param name="linkedList">共享命令</param>
        void GetChannelPage(K7Type k7Type, LinkedList<byte[]> linkedList);

        /// <summary>
        /// 获取读取页之前的头部
        /// </summary>
        /// <param name="writeLen">写长度</param>
        /// <param name="readLen">读长度</param>
        /// <returns>字节数组</returns>
        byte[] GetMemBytes(Ixvotor.Core.Hardware.Model.MemoryCommand memoryCommandClass, ushort writeLen = 0, ushort readLen = (ushort)MemReadByteLen.ONOR_K7);

        /// <summary>
        /// 第一步，组合2个K7指令
        /// </summary>
        /// <param name="linkedListValidBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        List<byte[]> GetUnionK7Cmd(List<byte[]>[] linkedListValidBytes);

        /// <summary>
        /// 根据值之反搜索链表的命令方式
        /// </summary>
        /// <param name="linkedListStartPattern">两个K7</param>
        /// <returns>通过值搜索的结果</returns>
        LinkedList<byte[]> GetLindK7Cmd(IEnumerable<byte[]> linkedListStartPattern);

        /// <summary>
        /// 第一步，组合2个K7指令
        /// </summary>
        /// <param name="linkedListValidBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        LinkedList<byte[]> GetUnionK7Cmd(LinkedList<byte[]>[] linkedListValidBytes);

        /// <summary>
        /// 第二步，以务步为近
        /// </summary>
        /// <param name="dicSendBytes">共享指令</param>
        /// <returns>组合后的命令</returns>
        LinkedList<byte[]> GetUnionK7Cmd(Dictionary<int, byte[]>[] dicSendBytes);

        /// <summary>
        /// SPI重置接受区
        /// </summary>
        void ResetSpiRecv();

        /// <summary>
        /// 检查CRC的值
        /// </summary>
        /// <param name="crcBytes">CRC字节数组</param>
        /// <param name="target">目标值</param>
        /// <returns>t-Pass</returns>
        bool CheckSpiRecv(string crcBytes, string target); 
        /// <summary>
        /// 清错命令
        /// </summary>
        /// <param name="k7Count">k7_1的个数</param>
        List<byte[]> ClearErrorMemoryAllCMD(int k7Count);
    }
}
