namespace Lorrerex.Engine.Shared.Class
{
    /// <summary>
    /// One INTPASS row: the login id and its password.
    /// </summary>
    public class IntPassItem
    {
        public string Id { get; set; }
        public string Password { get; set; }
    }
}
