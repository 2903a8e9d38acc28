/*
 * Render queue values matching the numbers Unity uses for these queues.
 */
namespace TM.FX
{
	public enum RenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		Transparent = 3000,
		Overlay = 4000,
	}
}
