/*
 * Declares a generic delegate that takes one argument and returns nothing.
 */
namespace Common
{
    public delegate void CallbackFunction<T>(T arg);
}
