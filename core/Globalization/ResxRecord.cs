/*
 * Message ids for IxvotorException; each constant's value equals its own name.
 */
namespace Ixvotor.Core.Globalization
{
    /// <summary>
    /// 资源消息编号
    /// </summary>
    public static class ResxRecord
    {
        public static class Id
        {
            public const string _10015 = "_10015";
            public const string _10036 = "_10036";
        }
    }
}
