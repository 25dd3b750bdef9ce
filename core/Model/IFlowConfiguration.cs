namespace Ixvotor.Core.Model
{
    /// <summary>
    /// 工程文件流程配置，时序硬件读取的部分
    /// </summary>
    public interface IFlowConfiguration
    {
        /// <summary>
        /// 单沿模式杂项时钟的频率区间表，以分号分隔，每项为
        /// [MHz下限,MHz上限,hfix,idelay,seed1)，括号表示区间端点是否包含，如 "[15,25,9,7,1)"
        /// </summary>
        string ACTimingSingeEdgeRangeForMiSC { get; }
    }
}
