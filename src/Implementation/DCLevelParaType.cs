namespace Ixvotor.Core.Hardware.Implementation
{
    /// <summary>
    /// DCLevel参数类型
    /// </summary>
    public enum DCLevelParaType
    {
        /// <summary>
        /// 输入高电平
        /// </summary>
        VIH = 0,

        /// <summary>
        /// 输入低电平
        /// </summary>
        VIL = 1,

        /// <summary>
        /// 输出高电平
        /// </summary>
        VOH = 2,

        /// <summary>
        /// 输出低电平
        /// </summary>
        VOL = 3,
    }
}
