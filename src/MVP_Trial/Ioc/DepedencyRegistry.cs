/*
 * Declares a class with no members, so it holds no state and does no work.
 */
namespace MVP_Trial.Ioc
{
    public class DepedencyRegistry
    {
    }
}
