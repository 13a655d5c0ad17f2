namespace Lorrerex.Engine.Shared.Class
{
    /// <summary>
    /// Which company database an adapter works on (the suite's DbPointer of Lorrerex.Shared.Items).
    /// </summary>
    public class DbPointer : Lorrerex.Shared.Items.DbPointer
    {
    }
}
