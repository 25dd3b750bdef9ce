/*
 * Lists every value of enum type T, in the order Enum.GetValues returns them.
 */
using System;
using System.Collections.Generic;

namespace Ixvotor.Core.Common
{
    public static class EnumEx
    {
        /// <summary>
        /// 枚举的全部值
        /// </summary>
        public static IEnumerable<T> GetAll<T>() where T : struct, Enum
        {
            return Enum.GetValues<T>();
        }
    }
}
