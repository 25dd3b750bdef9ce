/*
 * Relay states; OpenChannel has value 0 and is the default.
 */
namespace Ixvotor.Core.Model.Dps
{
    /// <summary>
    /// DPS继电器状态
    /// </summary>
    public enum DpsRelayState
    {
        OpenChannel,
        CloseTest
    }
}
