// 被 using 引用、但没有类型的命名空间
namespace Ixvotor.Core.Model.FlowLog
{
}

namespace Ixvotor.Core.Model.Result
{
}
