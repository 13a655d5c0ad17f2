/// <summary>
/// The EmailItem has all the properties for manage the EMAIL file.
/// The EMAIL file is a table for sending email
/// </summary>
namespace Lorrerex.eSolution.Class {
  /// <summary>
  /// Entity mapping to table EMAIL
  /// </summary>
  public class EmailItem {

    #region Private Field

    /// <summary>
    /// Every field starts as string.Empty, so a new EmailItem reads empty strings, not null, until
    /// a setter assigns one.
    /// </summary>
    private string sMailID = string.Empty;
    private string sCategory = string.Empty;
    private string sMailFrom = string.Empty;
    private string sMailTo = string.Empty;
    private string sMailCC = string.Empty;
    private string sMailSubject = string.Empty;
    private string sMailBody = string.Empty;
    /// <summary>
    /// The HTML flag is held as a string, not a bool, and nothing in this class checks or converts
    /// its value.
    /// </summary>
    private string sIsBodyHtml = string.Empty;
    /// <summary>
    /// QueueOn and SendOn are string timestamps; this class neither parses nor orders them.
    /// </summary>
    private string sQueueOn = string.Empty;
    private string sSendOn = string.Empty;
    private string sGroupId = string.Empty;

    #endregion Private Field

    #region Public Properties

    /// <summary>
    /// The setters store whatever they are given, including null, so the empty-string defaults hold
    /// only until a setter assigns a value.
    /// </summary>
    public string MailID{
       get { return sMailID;}
       set { sMailID = value; }
     }
    public string Category{
       get { return sCategory; }
       set { sCategory = value; }
    }
    public string MailFrom{
      get { return sMailFrom; }
      set { sMailFrom = value; }
    }
    /// <summary>
    /// MailTo and MailCC are each a single string; any splitting of several addresses is left to
    /// the code that reads them.
    /// </summary>
    public string MailTo{
      get { return sMailTo; }
      set { sMailTo = value; }
    }
    public string MailCC{
      get { return sMailCC; }
      set { sMailCC = value; }
    }
    public string MailSubject{
      get { return sMailSubject; }
      set { sMailSubject = value; }
    }
    public string MailBody{
      get { return sMailBody; }
      set { sMailBody = value; }
    }
    public string IsBodyHtml{
      get { return sIsBodyHtml; }
      set { sIsBodyHtml = value; }
    }
    public string QueueOn{
      get { return sQueueOn; }
      set { sQueueOn = value; }
    }
    public string SendOn{
      get { return sSendOn; }
      set { sSendOn = value; }
    }
    public string GroupId{
      get { return sGroupId; }
      set { sGroupId = value; }
    }

    #endregion Public Properties

  }
}
