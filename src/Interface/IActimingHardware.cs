using System.Collections.Generic;
using Ixvotor.Core.Hardware;
using Ixvotor.Core.Hardware.Model;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.FPGA;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// 时序硬件接口
    /// </summary>
    public interface IActimingHardware : IHardware
    {
        /// <summary>
        /// 工程文件流程配置
        /// </summary>
        IFlowConfiguration FlowConfiguration { get; set; }

        /// <summary>
        /// 获取FPGA写入时钟方程4个轴的指令集合
        /// </summary>
        /// <param name="fPGACLKInfo">时钟参数</param>
        /// <param name="k7Type">K7板类型</param>
        /// <param name="coefficientTaps2">数据tap系数，在字产品中是2.5f，在比特产品中是128f</param>
        /// <param name="numDataTaps2">数据tap数量</param>
        /// <param name="numReturnTaps2">回采tap数量</param>
        /// <returns>命令字节数组</returns>
        byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double coefficientTaps2, NumberType numDataTaps2, NumberType numReturnTaps2);

        /// <summary>
        /// 获取FPGA写入时钟方程4个轴的指令集合
        /// </summary>
        /// <param name="fPGACLKInfo">时钟参数</param>
        /// <param name="k7Type">K7板类型</param>
        /// <param name="driverValue">数值</param>
        /// <param name="parameterType">参数类型</param>
        /// <returns>命令字节数组</returns>
        byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type, double driverValue, ParameterType parameterType);

        /// <summary>
        /// 获取FPGA写入时钟方程4个轴的指令集合
        /// </summary>
        /// <param name="fPGACLKInfo">时钟参数</param>
        /// <returns>指令集合</returns>
        byte[] ResultFreeClk(FPGACLKInfo fPGACLKInfo, K7Type k7Type);


        /// <summary>
        /// 获取FPGA写入通道策略指令的方程
        /// </summary>
        /// <param name="fPGACHXInfo">通道波形参数</param>
        /// <returns>FPGA指令</returns>
        byte[] ResultChx(FPGACHXInfo fPGACHXInfo);

        /// <summary>
        /// 获取FPGA写入输出使能波形指令的方程
        /// </summary>
        /// <param name="fPGACHXInfo1">输出使能通道</param>
        /// <param name="fPGACHXInfo2">输出使能通道</param>
        /// <param name="fPGACHXInfo3">输出使能通道</param>
        /// <param name="fPGACHXInfo4">输出使能通道</param>
        /// <returns>FPGA指令</returns>
        byte[] ResultDrv(FPGACHXInfo fPGACHXInfo1, FPGACHXInfo fPGACHXInfo2, FPGACHXInfo fPGACHXInfo3, FPGACHXInfo fPGACHXInfo4);

        /// <summary>
        /// 获取FPGA写入比较策略指令的方程
        /// </summary>
        /// <param name="fPGACPXInfo">比较策略波形参数</param>
        /// <returns>FPGA指令</returns>
        byte[] ResultCpx(FPGACPXInfo fPGACPXInfo);

        /// <summary>
        /// 获取FPGA写入比较策略指令的方程
        /// </summary>
        /// <param name="fPGACPXInfoHigh">比较策略高字节波形参数</param>
        /// <param name="fPGACPXInfoLow">比较策略低字节波形参数</param>
        /// <returns>FPGA指令</returns>
        byte[] ResultCpx(FPGACPXInfo fPGACPXInfoHigh, FPGACPXInfo fPGACPXInfoLow);

        /// <summary>
        /// 获取配置时钟指令集合
        /// </summary>
        /// <param name="period">当前6位小数的时钟周期</param>
        /// <param name="sysNum">当前四位小数时钟周期ID</param>
        /// <param name="k7Type">K7类型</param>
        /// <param name="addsys">是否通过ddssys</param>
        /// <param name="Frecency_Doubling"></param>
        /// <param name="SinglePeriod">自的周期</param>
        /// <param name="IdelayToTap">FPGA的固定延时</param>
        /// <returns></returns>
        List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = 8, double SinglePeriod = 66.66666666666667, int IdelayToTap = 15);


        /// <summary>
        /// 获取DDS配置指令集合
        /// </summary>
        /// <param name="period">当前6位小数的时钟周期</param>
        /// <param name="sysNum">当前四位小数时钟周期ID</param>
        /// <param name="subsysNum">当前第五位小数的周期</param>
        /// <param name="k7Type">K7个数</param>
        /// <param name="addsys">是否通过ddssys</param>
        /// <param name="Frecency_Doubling">令系数</param>
        /// <param name="SinglePeriod">自身的周期 如果在6.4产品下 是66.667  6.5下 72</param>
        /// <param name="EnableL2FreqCoef">是否使用第二套配置计算</param>
        /// <returns>配置指令</returns>
        List<List<byte>> GetDDSConfigCmd(double period, ushort sysNum, ushort subsysNum, K7Type k7Type, bool addsys = false, int Frecency_Doubling = 8, double SinglePeriod = 66.66666666666667, bool EnableL2FreqCoef = false);

        /// <summary>
        /// 获取时钟配置的指令
        /// </summary>
        /// <param name="sysNum">4位小数系统ID，标识周期</param>
        /// <param name="k7Type">K7板类型</param>
        /// <returns>指令</returns>
        byte[] GetSystemClkConfigCmd(ushort sysNum, K7Type k7Type);

        /// <summary>
        /// 获取配置时钟相位
        /// </summary>
        /// <param name="sysNum">四位小数的系统ID</param>
        /// <param name="StartK7Type">开始的K7</param>
        /// <returns>命令</returns>
        byte[] GetSlvSyncPhaseCfgCmd(ushort sysNum, K7Type StartK7Type);


        /// <summary>
        /// 获取FPGA指令顺序
        /// </summary>
        /// <param name="channelChxInfos">通道CHX</param>
        /// <param name="channelCpxInfos">通道CPX</param>
        /// <param name="fPGAClks">时钟轴</param>
        /// <param name="k7Type">K7板组类型</param>
        /// <param name="SinglePeriod">单次运算后延时20次时钟延时的时候特殊处理</param>
        /// <returns>FPGA指令</returns>

        LinkedList<byte[]> GetFPGABuffer(List<FPGACHXInfo> channelChxInfos, List<FPGACPXInfo> channelCpxInfos, List<FPGACLKInfo> fPGAClks, K7Type k7Type, double SinglePeriod = 66.66666666666667);
    }
}
