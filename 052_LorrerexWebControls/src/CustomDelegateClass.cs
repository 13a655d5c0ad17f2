/*
 * Declares the handler type of the pager's PageChanged event, which receives CustomPageChangeArgs.
 */
namespace Lorrerex.Web.Controls
{
  public class CustomDelegateClass
  {
    //variable used to inherit page according to page changed event
    //so that once pagechanged event occured it informs the page using the pager
    public delegate void PageChangedEventHandler(object sender, CustomPageChangeArgs e);


  }
}
