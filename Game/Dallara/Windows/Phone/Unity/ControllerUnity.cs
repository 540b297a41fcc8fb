/*
 * Declares an internal class whose only constructor takes no arguments and sets nothing.
 */
namespace Dallara.Windows.Phone.Unity
{
	internal class ControllerUnity
	{
		public ControllerUnity ()
		{
		}
	}
}
