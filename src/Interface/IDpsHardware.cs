using System.Collections.Generic;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Dps;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Measure;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// DPS接口
    /// </summary>
    public interface IDpsHardware : IHardware
    {
        /// <summary>
        /// 获取DPS命令
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="force"></param>
        /// <param name="range"></param>
        /// <param name="voltageRange"></param>
        /// <param name="dpsOffset"></param>
        /// <param name="repeatCount"></param>
        /// <param name="delayTime"></param>
        /// <param name="repeatOffset"></param>
        /// <returns></returns>
        List<byte> GetDPSCmd(int[] channels, DpsMode mode, double force, DpsIRange range, VRange voltageRange, bool dpsOffset = false, int repeatCount = 1, int delayTime = 1920, double repeatOffset = 0);


        /// <summary>
        /// 获取连续回读DPS电压
        /// </summary>
        /// <param name="startVoltage"></param>
        /// <param name="endVoltage"></param>
        /// <param name="stepVoltage"></param>
        /// <param name="startSleepTime"></param>
        /// <param name="stepSleepTime"></param>
        /// <param name="measureMode"></param>
        /// <param name="channels"></param>
        /// <param name="resistance"></param>
        /// <returns></returns>
        List<byte> GetDPSContinuousReadBackCmd(double startVoltage, double endVoltage, double stepVoltage, double startSleepTime, double stepSleepTime, MeasureMode measureMode, int[] channels, out int resistance);

        /// <summary>
        /// 获取DPS钳位命令
        /// </summary>
        /// <param name="dpsClampMode"></param>
        /// <param name="clampValue"></param>
        /// <returns></returns>
        List<List<byte>> GetDPSClampCmdByValueAndMode(DpsClampMode dpsClampMode, double clampValue);

        /// <summary>
        /// 获取DPS钳位命令
        /// </summary>
        /// <param name="clampValue"></param>
        /// <returns></returns>
        List<byte> GetDPSClampCmd(double clampValue);

        /// <summary>
        /// 设置Dps通道
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="dpsRelayState"></param>
        /// <returns></returns>
        List<List<byte>> GetDPSRelayCmd(int[] channels, DpsRelayState dpsRelayState);
        /// <summary>
        /// 检查最大Dps通道
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        int[] CheckChannelMax(int[] channels);

        /// <summary>
        /// 检查DPS模式
        /// </summary>
        /// <param name="mode"></param>
        void CheckDpsMode(DpsMode mode);


        /// <summary>
        /// 检查DPS范围
        /// </summary>
        /// <param name="mode"></param>
        void CheckDpsRange(DpsIRange mode);

        /// <summary>
        /// 检查强制范围
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="force"></param>
        /// <param name="range"></param>
        /// <param name="vRange"></param>
        void CheckForceModeRange(DpsMode mode, double force, DpsIRange range, VRange vRange, int stepCount, int delayTime, double stepOffset);


        /// <summary>
        /// 获取平均值
        /// </summary>
        /// <param name="times"></param>
        /// <param name="intervalTime"></param>
        /// <returns></returns>
        List<byte> GetReadAverageCmd(int times, double intervalTime);

        /// <summary>
        /// 设置Dps通道
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="range"></param>
        /// <param name="vRange"></param>
        /// <param name="clamp"></param>
        /// <param name="isClampH"></param>
        /// <returns></returns>
        List<byte> GetDPSClampCmd(int[] channels, DpsMode mode, DpsIRange range, VRange vRange, double clamp, bool isClampH);
        /// <summary>
        /// 获取最大通道数量
        /// </summary>
        /// <returns></returns>
        int GetMaxDPSChannel();

        /// <summary>
        /// 计算DPS模拟数据
        /// </summary>
        /// <param name="rowData">原始数据</param>
        /// <param name="channels">通道列表</param>
        /// <returns>数据字符串</returns>
        (List<byte[]> result, List<MeasureType> measureType) ParserAnalogRawData(byte[] rowData, int[] channels, MeasureType measureType);
        /// <summary>
        /// 获取读取DPS模拟调制数据命令
        /// </summary>
        /// <returns>指令集合</returns>
        List<byte> GetReadDPSAnalogDataCmd(int[] channels, int readTimes, int readInterval, MeasureType measureType);
        /// <summary>
        /// 绘制DPS电流监控波形配置
        /// </summary>
        /// <param name="channel">绘制通道</param>
        /// <param name="range">电流绘制量程范围</param>
        /// <param name="vRange">绘制电压量程范围</param>
        /// <param name="config">绘制配置</param>
        /// <param name="voltageInit">强制电压范围</param>
        /// <param name="currentInit">强制电流范围</param>
        /// <param name="resistance">绘制负载电阻</param>
        /// <returns>指令集合</returns>
        List<byte> GetDpsCurrentMonitorConfigCmd(int channel, DpsIRange range, VRange vRange, DpsCurrentMonitorConfigInfo config, int voltageInit, int currentInit, double resistance);
    }
}
