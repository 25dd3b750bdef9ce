/*
 * Exception whose Message is the message id, a colon, then the arguments joined by ", ", e.g.
 * "_10015: 3, VIH".
 */
using System;

namespace Ixvotor.Core.Globalization
{
    /// <summary>
    /// 带消息编号的异常；消息文本不在本代码中，Message 是编号加参数
    /// </summary>
    public class IxvotorException : Exception
    {
        /// <summary>
        /// A null args array is replaced by an empty one, leaving just the id, colon and space.
        /// </summary>
        public IxvotorException(Level level, Module module, string messageId, Exception innerException, params object[] args)
            : base($"{messageId}: {string.Join(", ", args ?? new object[0])}", innerException)
        {
        }
    }
}
