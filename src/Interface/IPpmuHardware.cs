using System.Collections.Generic;
using Ixvotor.Core.Model.ChannelMap;
using Ixvotor.Core.Model.Enums;
using Ixvotor.Core.Model.Measure;
using Ixvotor.Core.Model.Ppmu;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// PPMU接口
    /// </summary>
    public interface IPpmuHardware : IHardware
    {
        /// <summary>
        /// 获取ppmu钳位值的命令集合
        /// </summary>
        /// <param name="ppmuClampMode"></param>
        /// <param name="clampValue"></param>
        /// <returns></returns>
        List<List<byte>> GetPpmuClampCmd(PpmuClampMode ppmuClampMode, double clampValue);

        /// <summary>
        /// 设置Ppmu通道
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="force"></param>
        /// <param name="range"></param>
        /// <param name="voltageRange"></param>
        /// <param name="clampMin"></param>
        /// <param name="clameMax"></param>
        /// <param name="pmuRegFlag"></param>
        /// <param name="ppmuOffset"></param>
        /// <param name="repeatCount"></param>
        /// <param name="delayNanoSec"></param>
        /// <returns></returns>
        List<byte> GetPpmuCmd(int[] channels, PpmuMode mode, double force, PpmuIRange range, VRange voltageRange, double clampMin, double clameMax, byte pmuRegFlag, bool ppmuOffset = false, int repeatCount = 1, int delayNanoSec = 1920, double repeatOffset = 0);

        /// <summary>
        /// 设置Ppmu通道
        /// </summary>
        /// <param name="ppmuMode"></param>
        /// <param name="value"></param>
        /// <param name="ppmuRange"></param>
        /// <param name="ppmuSettingMeasureMode"></param>
        /// <returns></returns>
        List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, PpmuSettingMeasureMode ppmuSettingMeasureMode);

        /// <summary>
        /// 获取PPMU路由配置命令
        /// </summary>
        /// <param name="ppmuMode">PPMU模式</param>
        /// <param name="value">值</param>
        /// <param name="ppmuRange">电压范围</param>
        /// <param name="ppmuSettingMeasureMode">是绑定强制Pin 还是绑定测试Pin</param>
        /// <param name="delay">延时</param>
        /// <returns>配置命令集合</returns>
        List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, PpmuSettingMeasureMode ppmuSettingMeasureMode, double delay);

        /// <summary>
        /// 获取PPMU路由配置命令
        /// </summary>
        /// <param name="ppmuMode">PPMU模式</param>
        /// <param name="value">值</param>
        /// <param name="ppmuRange">电压范围</param>
        /// <param name="delayUs">延时</param>
        /// <returns>配置命令集合</returns>
        List<byte> GetPpmuSettingCmd(PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, double delayUs);
        /// <summary>
        /// 获取PPMU Mark的命令
        /// </summary>
        /// <param name="mardedChannels">通道编号</param>
        /// <param name="isMark">标记PPMU</param>
        /// <returns>字节数组</returns>
        List<byte> GetPpmuSettingMarkCmd(int[] mardedChannels, bool isMark);


        /// <summary>
        /// 获取PPMU读取数据的路由命令
        /// </summary>
        /// <param name="channels">通道编号</param>
        /// <param name="times">采样数</param>
        /// <param name="delay">延时</param>
        /// <returns>字节数组</returns>
        List<byte> GetPpmuTriggerCmd(int[] channels, int times, int delay);

        /// <summary>
        /// 获取PPMU触发采集命令
        /// </summary>
        /// <returns>字节数组</returns>
        List<byte> GetPpmuTriggerReadCmd();

        /// <summary>
        /// 读取平均值命令
        /// </summary>
        /// <param name="times">采样数</param>
        /// <param name="intervalTime">采样间隔</param>
        /// <param name="update">是否刷新</param>
        /// <returns>命令序列</returns>
        List<byte> GetReadAverageCmd(int times, double intervalTime, bool update);
        
        /// <summary>
        /// 获取PPMU模拟调制数据命令
        /// </summary>
        /// <returns>指令集合</returns>
        List<byte> GetPPMUReadAnalogCmd(int[] channels, int readTimes, int readInterval, MeasureType measureType, int readGroup = 0);

        /// <summary>
        /// PinToPin采集命令 仅支持强制电压读取
        /// </summary>
        /// <param name="channels">通道集合</param>
        /// <param name="ppmuMode">PPMU模式</param>
        /// <param name="value">值</param>
        /// <param name="ppmuRange">电压范围</param>
        /// <param name="delayUs">延时命令</param>
        /// <returns>路由命令</returns>
        List<byte> GetPinToPinPpmuSettingCmd(int[] channels, PpmuMode ppmuMode, double value, PpmuIRange ppmuRange, double delayUs);

        /// <summary>
        /// 返回PPMU钳位相关的命令
        /// </summary>
        /// <param name="channels">通道</param>
        /// <param name="mode">PPMU模式</param>
        /// <param name="iRange">IRange</param>
        /// <param name="vRange">VRange</param>
        /// <param name="clampValue">钳位值</param>
        /// <param name="isClampHigh">是否是Clamp High</param>
        /// <param name="isOSPinToPinClamp">是否是OS PinToPin测试需要的钳位</param>
        /// <returns>钳位命令集合</returns>
        List<List<byte>> GetPpmuClampCmd(int[] channels, PpmuMode mode, PpmuIRange iRange, VRange vRange, double clampValue, bool isClampHigh, bool isOSPinToPinClamp);

        /// <summary>
        /// 返回Ppmu测量值的命令
        /// </summary>
        /// <returns>字节数组</returns>
        List<byte> GetPPMUReadCmd();

        /// <summary>
        /// Ppmu模拟部分
        /// </summary>
        IPpmuAnalogHardware PpmuAnalogHardware { get; }
        /// <summary>
        /// 计算PPMU模拟数据
        /// </summary>
        /// <param name="rawData">原始数据</param>
        /// <param name="channels">通道列表</param>
        /// <param name="measureType">测量类型</param>
        /// <returns>解析结果</returns>
        (List<byte[]> result, List<MeasureType> measureType) ParserAnalogRawData(byte[] rawData, int[] channels, MeasureType measureType);

        /// <summary>
        /// 处理Ppmu测量原始数据
        /// </summary>
        /// <param name="rawData">原始数据</param>
        /// <returns>处理结果</returns>
        byte[] ParseMeasureRawData(byte[] rawData, bool isRead64ChannelData);

        /// <summary>
        /// 处理PPMU平均采样原始数据
        /// </summary>
        /// <param name="rawData">原始数据</param>
        /// <returns>处理结果</returns>
        (byte[] data, double[] average) ParseAverageMeasureRawData(byte[] rawData, bool isRead64ChannelData);
        /// <summary>
        /// 获取强制测试电压偏差应用值配置命令
        /// </summary>
        /// <param name="fv_mi_delay">强制测量延时</param>
        /// <returns>配置命令</returns>
        List<byte> GetForceOffsetConfigCmd(ushort fv_mi_delay);
        /// <summary>
        /// 获取读取强制测试电压偏差应用值命令
        /// </summary>
        /// <param name="fvmi_avg_times">读取均值次数</param>
        /// <param name="fvmi_avg_delay">读取平均间隔</param>
        /// <returns>指令集合</returns>
        List<byte> GetForceOffsetReadConfigCmd(ushort fvmi_avg_times, ushort fvmi_avg_delay);
        /// <summary>
        /// 生成PPMU设置命令
        /// </summary>
        /// <param name="channels">通道集合</param>
        /// <param name="mode">模式</param>
        /// <param name="force">设置值</param>
        /// <param name="range">电流范围</param>
        /// <param name="vRange">电压范围</param>
        /// <param name="delayUs">延时</param>
        /// <param name="testMode">测试类型</param>
        /// <param name="otherPinVoltage">其它通道电压</param>
        /// <returns>指令集合</returns>
        List<byte> GetPPMUSettingCmd(int[] channels, PpmuMode mode, double force, PpmuIRange range, VRange vRange, double delayUs, TestMode testMode, double otherPinVoltage);
    }
}
