/*
 * Fixed user-facing status messages for insert, update and delete results, kept as constants so
 * every caller shows the same wording.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public class MsgStatement
    {
        public const string UpdateError = "Error Caught : Update Record.";
        public const string UpdateSuccess = "Record Updated Successfully.";
        public const string DeleteError = "Error Caught : Delete Record.";
        public const string DeleteSuccess = "Record Deleted Successfully.";
        public const string InsertError = "Error Caught : Insert Record.";
        public const string InsertSuccess = "Record Added Successfully.";
    }
}
