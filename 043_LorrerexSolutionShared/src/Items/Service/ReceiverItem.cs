namespace Lorrerex.Solution.Shared.Items.Service
{
    /// <summary>
    /// Parameter that send from client to server
    /// </summary>
    public class ReceiverItem
    {
        public ReceiverItem()
        {
            RawInsert = false;
        }
        public string Id { get; set; }
        public string TableName { get; set; }
        public string DatabaseName { get; set; }
        public string Ip { get; set; }

        public string UserId { get; set; }//login user

        /// <summary>
        /// Each DataItem gives one column name and its value as text.
        /// </summary>
        public DataItem[] ReceivedData { get; set; }
        /// <summary>
        /// When set, the default insert path is skipped.
        /// </summary>
        public bool RawInsert { get; set; }//don't go through default insert

        /// <summary>
        /// These four name a type, method and arguments for the server to invoke.
        /// </summary>
        public string AssemblyName { get; set; }
        public string AssemblyClassFullName { get; set; }
        public string AssemblyMethodName { get; set; }
        public object[] AssemblyParam { get; set; }
    }
}
