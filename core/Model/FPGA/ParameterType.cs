namespace Ixvotor.Core.Model.FPGA
{
    /// <summary>
    /// ResultFreeClk 用 driverValue 替换的沿；每个时序类用其中两个名字
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// ActimingHardware：替换换值沿(DriverData)
        /// </summary>
        Int3,

        /// <summary>
        /// ActimingHardware：替换回值沿(DriverReturn)
        /// </summary>
        Int4,

        /// <summary>
        /// ActimingHardwareNew：替换换值沿
        /// </summary>
        DriverData,

        /// <summary>
        /// ActimingHardwareNew：替换回值沿
        /// </summary>
        Driver_Return,

        /// <summary>
        /// ActimingHardwareV3：替换换值沿
        /// </summary>
        DriveOnOff,

        /// <summary>
        /// ActimingHardwareV3：替换回值沿
        /// </summary>
        DriveData
    }
}
