/*
 * Declares VT hardware whose builders return lists of byte lists, so one request can yield several
 * commands. Resistance and voltage each have an all-channel form and a per-channel form.
 */
using System.Collections.Generic;
using Ixvotor.Core.Common;
using Ixvotor.Core.Model.VT;
namespace Ixvotor.Core.Hardware.Interface
{
    public interface IVTHardware : IHardware
    {

        List<List<byte>> GetVTMolexTmuxCmds(VTChannelMode vtChannelMode, VTTMUXRelayMode vtTmuxRelayMode, int[] channels);
        List<List<byte>> GetVTResistanceCmdAll(VTResistanceMode VTResistanceMode, double resistance);
        /// <summary>
        /// Takes a single resistance value, not one per channel.
        /// </summary>
        List<List<byte>> GetVTResistanceCmdByChannel(VTResistanceMode VTResistanceMode, int[] channels, double resistances);
        List<List<byte>> GetVTVoltageCmdAll(double voltage);
        List<List<byte>> GetVTVoltageCmdByChannel(double voltage, int[] channels);
        int[] GetShareAllChannels(int[] channels);

        RangeInt ChannelRange { get; }
    }

}
