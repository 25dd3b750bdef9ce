/*
 * Message reads "module TypeName: value", e.g. "PPMU PpmuMode: FVZ2".
 */
using System;

namespace Ixvotor.Core.Globalization
{
    /// <summary>
    /// 不支持的枚举值
    /// </summary>
    public class NotSupportEnumException<T> : Exception
    {
        public NotSupportEnumException(Module module, T value)
            : base($"{module} {typeof(T).Name}: {value}")
        {
        }
    }
}
