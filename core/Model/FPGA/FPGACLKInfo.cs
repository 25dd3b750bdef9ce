namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// 自由运行时钟的参数，由调用方填写
    /// </summary>
    public class FPGACLKInfo
    {
        /// <summary>
        /// 一个周期的tap数
        /// </summary>
        public double Coefficient { get; set; }

        /// <summary>
        /// 换值沿
        /// </summary>
        public NumberType DriverData { get; set; }

        /// <summary>
        /// 回值沿，须在换值沿之后
        /// </summary>
        public NumberType DriverReturn { get; set; }

        /// <summary>
        /// 时钟编号，只出现在提示信息中
        /// </summary>
        public ushort TapsType { get; set; }
    }
}
