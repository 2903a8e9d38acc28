/*
 * Internal contract for anything that can be toggled with one Switch call.
 */
namespace DRARITEC.Manipulation.Switch
{
	interface ISwitch
	{
		void Switch();
	}
}
