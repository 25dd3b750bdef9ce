/*
 * Lets each register configuration serialize itself to bytes through GetBytes.
 */
namespace Ixvotor.Core.Hardware.Model.RegConfig
{
    public interface IRegConfig
    {
        byte[] GetBytes();
    }

}
