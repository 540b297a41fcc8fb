 
/*
 * Defines an internal enum with two values, Poll and Listen.
 */
namespace Dallara.Windows.Phone.Unity
{
    internal enum ControllerMode
    {
        Poll,
        Listen
    }
}
