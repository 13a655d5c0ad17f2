using System;

namespace Lorrerex.Web.Controls
{

  /// <summary>
  /// CustomPageChangedEventArgs Class.
  /// </summary>
  public class CustomPageChangeArgs : EventArgs
  {

    public int CurrentPageNumber { get; set; }
    public int TotalPages { get; set; }
    public int CurrentPageSize { get; set; }



  }
}
