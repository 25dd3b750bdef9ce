/*
 * Settings for DPS current monitoring: whether to sample, whether to clear the DPS error state,
 * the sample interval, and the over-voltage, under-voltage and current thresholds.
 */
namespace Ixvotor.Core.Model.Dps
{
    /// <summary>
    /// DPS电流监控配置
    /// </summary>
    public class DpsCurrentMonitorConfigInfo
    {
        public bool EnSample { get; set; }

        public bool ClearDPSError { get; set; }

        /// <summary>
        /// 采样间隔(ms)，按16位发送
        /// </summary>
        public int SampleIntervalsMs { get; set; }

        public double OverVoltageThresholdValue { get; set; }

        public double UnderVoltageThresholdValue { get; set; }

        public double CurrentThresholdValue { get; set; }
    }
}
