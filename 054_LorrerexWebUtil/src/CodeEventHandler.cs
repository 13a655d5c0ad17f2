/*
 * Delegate for events that pass their sender and a CodeEventArgs.
 */
namespace Lorrerex.WebUtil
{
	public delegate void CodeEventHandler(object sender, CodeEventArgs e);
}
