/*
 * Declares a delegate that takes an Event and returns nothing.
 */
namespace Common
{
    public delegate void Eventlistener(Event e);
}
