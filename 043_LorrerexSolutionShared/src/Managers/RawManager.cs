using System;
using System.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    /// <summary>
    /// A module's store of raw card punches (its journal table); each module supplies the reads and writes.
    /// </summary>
    public abstract class RawManager : BaseHandler
    {
        protected RawManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>The import template of the raw files (the "raw" param rows of the module).</summary>
        public Configure Config = new Configure();

        public class Configure
        {
            public string RawAlias;
            public string RawFormat;
            public string RawSeparator;
            public string RawDateFormat;
            public string RawTimeFormat;
            public string RawMapField;
            public string RawKey;
            public string SkipFirstLine;
        }

        /// <summary>The punches from minDate to maxDate, both inclusive.</summary>
        public abstract DataTable Get(DateTime minDate, DateTime maxDate);

        /// <summary>Stores one punch.</summary>
        public abstract int Insert(RawItem card);

        /// <summary>Deletes the punches from minDate to maxDate; a module without the step keeps them.</summary>
        public virtual void Clear(DateTime minDate, DateTime maxDate) { }

        /// <summary>Fills the employee number of punches that carry only mapField's value (card number …).</summary>
        public virtual void UpdateEmptyEmployee(DateTime dateFrom, DateTime dateTo, string mapField) { }
    }
}
