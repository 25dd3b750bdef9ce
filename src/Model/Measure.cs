// IPpmuHardware.cs 引用此命名空间但未使用其中的类型；其中的 MeasureMode 属于 DPS
namespace Ixvotor.Core.Model.Measure
{
}
