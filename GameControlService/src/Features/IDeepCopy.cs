/*
 * Generic contract whose DeepCopy returns a value of type T.
 */
namespace GameControlService.Features
{
    public interface IDeepCopy<T>
    {
        T DeepCopy();
    }
}
