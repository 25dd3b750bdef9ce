using System.Collections.Generic;
using Ixvotor.Core.Model.MixSignal;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// 混合信号硬件接口
    /// </summary>
    public interface IMixSignalHardware : IHardware
    {
        /// <summary>
        /// 获取DAC指令
        /// </summary>
        /// <param name="mode">性能模块</param>
        /// <param name="channels">通道</param>
        /// <param name="unit">采集单位</param>
        /// <param name="sampleFrequency">采集频率</param>
        /// <param name="waveform">数据类型</param>
        /// <param name="dacFilterRange">滤波频率</param>
        /// <param name="gain">增益</param>
        /// <param name="commonVoltageUnit">输出幅度单位</param>
        /// <param name="commonVoltage">采集波形输出幅度</param>
        /// <param name="trigger">采集触发</param>
        /// <param name="staticVoltageUnit">静态电压单位</param>
        /// <param name="staticVoltage">静态电压</param>
        /// <param name="romWaveFrequencyUnit">频率单位</param>
        /// <param name="frequency">波形频率</param>
        /// <returns>DAC指令</returns>
        List<byte> GetDACCmd(PerformanceMode mode, int[] channels, SampleUnit unit, double sampleFrequency, WaveformType waveform, DACFilterRange dacFilterRange, GainRange gain, VoltageUnit commonVoltageUnit, double commonVoltage, TriggerMode trigger, VoltageUnit staticVoltageUnit, double staticVoltage,RomWaveFrequencyUnit romWaveFrequencyUnit, double frequency);

        /// <summary>
        /// 获取ADC指令
        /// </summary>
        /// <param name="mode">性能模式</param>
        /// <param name="channels">通道</param>
        /// <param name="adcNum">序号</param>
        /// <param name="unit">采集单位</param>
        /// <param name="sampleFrequency">采集频率</param>
        /// <param name="sampleMode">采集模式</param>
        /// <param name="averageNum">平均次数</param>
        /// <param name="depthUnit">采集深度单位</param>
        /// <param name="sampleDepth">采集深度</param>
        /// <param name="adcFilterRange">滤波频率</param>
        /// <param name="gain">增益</param>
        /// <param name="couplingMode">耦合方式</param>
        /// <param name="trigger">触发模式</param>
        /// <param name="romWaveFrequencyUnit">频率单位</param>
        /// <param name="frequency">波形频率</param>
        /// <returns>ADC指令</returns>
        List<byte> GetADCCmd(PerformanceMode mode, int[] channels,double adcNum, SampleUnit unit, double sampleFrequency, SampleMode sampleMode, double averageNum, SampleDepthUnit depthUnit, double sampleDepth, ADCFilterRange adcFilterRange, GainRange gain, CouplingMode couplingMode, TriggerMode trigger,RomWaveFrequencyUnit romWaveFrequencyUnit, double frequency);

        /// <summary>
        /// 获取DAC或ADC指令
        /// </summary>
        /// <param name="channels">通道集合</param>
        /// <param name="acOrDcMode">AC或DC模式</param>
        /// <param name="state">开关状态</param>
        /// <param name="startIndex">DAC起始地址</param>
        /// <returns>指令集合</returns>
        List<byte> GetDCOrACFunctionCmd(int[] channels, DACOrADCSel acOrDcMode, RunState state, int startIndex = 0);

        /// <summary>
        /// 获取复位指令
        /// </summary>
        /// <returns>复位指令</returns>
        List<byte> Reset();

        /// <summary>
        /// 获取DACADC连接指令
        /// </summary>
        /// <param name="source">Source端口</param>
        /// <param name="capture">Capture端口</param>
        /// <param name="loopback">Loopback端口</param>
        /// <param name="pmu">PMU端口</param>
        /// <param name="channels">通道集合</param>
        /// <returns>连接指令</returns>
        List<byte> GetConnectCmd(int[] channels, Direction source, Direction capture, Direction loopback, Direction pmu);

        /// <summary>
        /// 获取DACADC解除连接指令
        /// </summary>
        /// <param name="channels">通道集合</param>
        /// <returns>解除连接指令</returns>
        List<byte> GetDisConnectCmd(int[] channels);

        /// <summary>
        /// 获取波形个数及起始位置指令
        /// </summary>
        /// <param name="waveformNum">波形个数</param>
        /// <param name="startAdress">起始地址数组</param>
        /// <param name="depth">波形长度</param>
        /// <returns>波形个数及起始位置指令</returns>
        List<byte> GetWaveformCmd(int waveformNum, int[] startAdress, int[] depth);
        /// <summary>
        /// 获取波形加载指令
        /// </summary>
        /// <param name="waveform">波形号</param>
        /// <param name="source">波形源</param>
        /// <param name="wave">波形类型</param>
        /// <param name="amplitudeUnit">幅度单位</param>
        /// <param name="amplitude">幅度</param>
        /// <param name="frequencyUnit">频率单位</param>
        /// <param name="frequency">频率</param>
        /// <param name="phase">相位</param>
        /// <param name="depth">深度</param>
        /// <param name="waveformData">数据</param>
        /// <returns>波形加载指令</returns>
        List<byte> GetWaveformLoadCmd(int waveform, DataSource source, PrimitiveWaveType wave,VoltageUnit amplitudeUnit, double amplitude, RomWaveFrequencyUnit frequencyUnit, double frequency, double phase, int depth,int waveformData);

        /// <summary>
        /// 获取ADC读取值指令
        /// </summary>
        /// <param name="channel">通道</param>
        /// <param name="mode">性能模式</param>
        /// <returns>读取值指令</returns>
        List<byte> GetADCReadBackCmd(int channel, PerformanceMode mode);

        /// <summary>
        /// 获取ARM DNA读取指令
        /// </summary>
        /// <returns>读取值指令</returns>
        List<byte> GetArmDNAReadCmd();
    }
}
