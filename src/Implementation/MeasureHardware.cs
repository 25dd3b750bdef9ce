/*
 * Declares an empty class implementing IMeasureHardware that adds no members of its own.
 */
using Ixvotor.Core.HardWare.Implementation;
using Ixvotor.Core.Hardware.Interface;

namespace Ixvotor.Core.Hardware.Implementation
{
   public class MeasureHardware:  IMeasureHardware
    {
    }
}
