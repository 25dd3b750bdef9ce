using System.Collections.Generic;
using Ixvotor.Core.Model.Ppmu;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// PPMU模拟硬件接口
    /// </summary>
    public interface IPpmuAnalogHardware
    {
        /// <summary>
        /// 获取开始PPMU电压电流分档数据采集
        /// </summary>
        /// <returns>指令集合</returns>
        List<byte> GetStartFigureCollectionCmd(int channel, int sampleCount, int sampleInterval);

        /// <summary>
        /// 获取PPMU电压电流分档统计
        /// </summary>
        /// <returns>指令集合</returns>
        List<byte> GetFigureCollectionStatisticCmd(int channel);

        /// <summary>
        /// 获取PPMU电压电流分档统计
        /// </summary>
        /// <returns>指令集合</returns>
        List<byte> GetFigureCollectionValueCmd(int channel, int groupId);

        /// <summary>
        /// 启动信号发生器
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="frequency">频率</param>
        /// <param name="amplitude">幅值</param>
        /// <param name="offset">偏置</param>
        /// <param name="dutyRatio">占空比</param>
        /// <param name="channel">通道</param>
        /// <returns>指令集合</returns>
        List<byte> GetStartSignalGenneratorConfigCmd(SignalType signalType, double frequency, double amplitude, double offset, double dutyRatio, int channel);

        /// <summary>
        /// 停止信号发生器
        /// </summary>
        /// <param name="channel">通道</param>
        /// <returns>指令集合</returns>
        List<byte> GetStopSignalGenneratorCmd(int channel);
    }
}
