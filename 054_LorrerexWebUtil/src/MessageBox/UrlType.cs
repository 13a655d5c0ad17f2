/*
 * Button link kinds stored as a byte; HTML aliases Href (0).
 */
namespace Lorrerex.WebUtil.MessageBox
{
	public enum UrlType :  byte
	{
		Href = 0,
		JavaScript = 1,
		VBScript = 2,
		HTML = Href
	}
}
