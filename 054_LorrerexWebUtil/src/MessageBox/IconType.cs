/*
 * Message box icon choices stored as a byte; Ok and Info alias OK and Alert.
 */
namespace Lorrerex.WebUtil.MessageBox
{
	public enum IconType :  byte
	{
		OK = 0,
		Alert = 1,
		Error = 2,
		Ok = OK,
		Info = Alert
	}
}
