/*
 * Converts RegListType to RegListTypeV130 by casting through int, so the numbers carry over
 * unchanged.
 */
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    public static class RegListTypeV130Converter
    {
        public static RegListTypeV130 RegListTypeToRegListTypeV130(RegListType regListType)
        {
            return (RegListTypeV130)(int)regListType;
        }
    }
}
