namespace Lorrerex.Shared.Items
{
    /// <summary>The kinds of CustomException, each with its standard message.</summary>
    public enum ExceptionType
    {
        DeveloperCatchError = 10000,
        FailToOpenDb,
        FailToOpenTable = 10005,
        FailToInsert = 10006,
        FailToUpdate = 10007,
        FailToDelete = 10008,
        FailToSave = 10009,
        BeingUsed = 10010,
        RecordExist,
        CannotRetrieveData,
        ExceptionDataBase,
        ExceptionWrite,
        ExecutionFailed,
        UpdateFail,
        DbOpenIssue,
        DbInsertIssue,
        DbUpdateIssue,
        DbDeleteIssue,
        MethodException,
        Select,
        Insert,
        Update,
        Retrieving,
        Inserting,
        Updating,
        Deleting,
        AdapterError,
        DA_DataAdapterTableAdapterError,
        DA_DataAdapterInsertError,
        DA_DataAdapterUpdateError,
        DA_DataAdapterDeleteError,
        GetJournalFailed,
        SaveJournalFailed
    }
}
