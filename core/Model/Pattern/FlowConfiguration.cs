namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// 流程配置，由调用方填写
    /// </summary>
    public class FlowConfiguration : IFlowConfiguration
    {
        /// <summary>
        /// 启动向量的K7
        /// </summary>
        public K7Type StartK7Type { get; set; }

        /// <summary>
        /// 一个向量扇区的字节数
        /// </summary>
        public int PAT_SECTOR_SIZE_BYTES { get; set; }

        /// <summary>
        /// 一个向量扇区的行数
        /// </summary>
        public int PAT_SECTOR_SIZE_LINES { get; set; }

        /// <summary>
        /// 单沿模式杂项时钟的频率区间表
        /// </summary>
        public string ACTimingSingeEdgeRangeForMiSC { get; set; }
    }
}
