/*
 * Holds a voltage value together with a list of channel integers; the constructor stores the given
 * list itself, not a copy.
 */
using System;
using System.Collections.Generic;

namespace Ixvotor.Core.Hardware.Model
{
    public class VTVoltageInfo
    {
        public List<int> Channels { get; set; }
        public Double VTVoltage { get; set; }

        public VTVoltageInfo(Double VTVoltage, List<int> channels)
        {
            this.VTVoltage = VTVoltage;
            this.Channels = channels;
        }
    }
}
