/*
 * Handler for EventSystem: the event key as an int, plus the sent arguments.
 */
namespace Ixberex
{
    public delegate void OnEvent(int key, params object[] args);
}
