// PpmuHardwareBase.cs 引用此命名空间，但未使用其中的类型
namespace Ixvotor.Core.Model.Result
{
}
