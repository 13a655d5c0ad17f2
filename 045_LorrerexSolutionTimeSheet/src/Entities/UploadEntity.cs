namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Maps BRIRENEX_FILE keyed on ID; no columns are declared in this class.
    /// </summary>
    public class UploadEntity : BaseEntity
    {
        #region Constructor

        public UploadEntity()
            : base(_table, _key)
        {

        }

        #endregion

        private const string _table = "BRIRENEX_FILE";
        private const string _key = "ID";
    }
}
