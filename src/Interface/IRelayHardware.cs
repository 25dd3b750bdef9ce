/*
 * Declares relay hardware that turns channel arrays and relay settings into command bytes, each
 * method returning one List<byte>; ChannelRange gives the channel span.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.Relay;

namespace Ixvotor.Core.Hardware.Interface
{
    public interface IRelayHardware : IHardware
    {
        List<byte> GetRelayCmd(int[] channels, RelayState[] relayStates, bool enable);
        List<byte> GetOSOrLeakageMarkCmd(int[] markChannels, bool isEnable);
        /// <summary>
        /// Takes PPMU and DPS channels as separate arrays but returns one byte list.
        /// </summary>
        List<byte> GetStopOnFailCmd(int[] ppmuMarkChannels, int[] dpsMarkChannels);
        List<byte> GetUnMarkStopOnFailCmd();
        List<byte> GetRelayCmdByPerPin(int[] channels, RelayMode relayMode);
        RangeInt ChannelRange { get; }
    }
}
