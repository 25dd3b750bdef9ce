/*
 * Base for DC level hardware that keeps the channel range given at construction and lets derived
 * classes reject channels outside it with ArgumentOutOfRangeException.
 */
using System;
using Ixvotor.Core.Common;
using Ixvotor.Core.Globalization;
using Ixvotor.Core.Hardware.Interface;

namespace Ixvotor.Core.Hardware.Implementation
{
    public abstract class DCLevelHardwareBase
    {
        protected readonly RangeInt _ChannelRange;

        public DCLevelHardwareBase(RangeInt channelRange)
        {
            this._ChannelRange = channelRange;
        }

        protected void CheckChannel(int channel)
        {
            if (!_ChannelRange.IsInRange(channel))
            {
                throw new ArgumentOutOfRangeException($"DCLevel 通道值大于{_ChannelRange.Max} channel={channel}");
            }
        }
    }
}
