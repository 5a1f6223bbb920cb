/*
 * Declares two callback signatures: one receives a CEvent, the other takes no arguments.
 */
namespace LormeVel.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);

    public delegate void EventHandlerFunction();
}
