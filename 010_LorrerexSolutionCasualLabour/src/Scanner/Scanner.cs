// The shared scanner layer (Lorrerex.Solution.Shared.Scanner) that the CasualLabour bases derive
// from: thin layers over the Solution.Shared bases, plus the station/card state of a scan.
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Scanner.Items
{
    /// <summary>Where a scan is made (Core.Resource.Location) and its card action (Core.Resource.CardAction).</summary>
    public class ScannerItem
    {
        public string Location { get; set; }
        public string CardNo { get; set; }
    }
}

namespace Lorrerex.Solution.Shared.Scanner.Core
{
    public class Resource : Lorrerex.Solution.Shared.Resource
    {
        /// <summary>The scanner sign-in roles (SignIn's access list) and their display texts.</summary>
        public static System.Collections.Generic.Dictionary<string, string> Accesses => new System.Collections.Generic.Dictionary<string, string> { { "admin", "Admin" }, { "guard", "Guard" } };
    }
}

namespace Lorrerex.Solution.Shared.Scanner.Entities
{
    public class BaseEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public BaseEntity(string table, string key) : base(table, key) { }
        public BaseEntity() { }
    }
}

namespace Lorrerex.Solution.Shared.Scanner.Adapters
{
    public class BaseAdapter : Lorrerex.Solution.Shared.Adapters.BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer) : base(dbPointer) { }
    }
}

namespace Lorrerex.Solution.Shared.Scanner.Params
{
    public class BaseParam : Lorrerex.Solution.Shared.Params.BaseParam
    {
        /// <summary>The field choice of a param that declares none of its own.</summary>
        public enum Fields { Default }
    }
}

namespace Lorrerex.Solution.Shared.Scanner.Handlers
{
    using Lorrerex.Solution.Shared.Scanner.Items;

    public class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>Station and card action of the scanning page; a fresh item has neither.</summary>
        public ScannerItem ScannerItem { get; set; } = new ScannerItem();

        /// <summary>Set when running outside a signed-in session; user roles are then not loaded.</summary>
        public string ApplicationPath { get; set; }

        public void InitializeItem()
        {
            ScannerItem = new ScannerItem();
        }

        /// <summary>The first row as a T, or null when none (the scanner's Input Entry tells scan in from scan out by it).</summary>
        public new T GetEntity<T>(Lorrerex.Shared.Interfaces.IParam param)
        {
            return Lorrerex.Misc.Extensions.ToClass<T>(Get<T>(param), returnNull: true);
        }
    }

    public class EmpHandler : Lorrerex.Solution.Shared.Handlers.EmpHandler
    {
        public EmpHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>The employee's EMP_NO and PHOTO_ID row.</summary>
        public DataTable GetEmpPhoto(string empNo)
        {
            return Get(new Lorrerex.Solution.Shared.Params.EmpParam
            {
                Field = Lorrerex.Solution.Shared.Params.EmpParam.Fields.Custom,
                Column = { CustomField = "EMP_NO, PHOTO_ID" },
                Query = { EmpNo = empNo }
            });
        }
    }
}
