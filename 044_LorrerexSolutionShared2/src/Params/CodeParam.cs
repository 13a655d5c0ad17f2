/*
 * Query filters by CodeId, Category, an InCategory list that starts null, Type and IsActive. Field
 * adds Basic, Count and Custom.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class CodeParam : BaseParam
    {
        public enum Fields { Default, Basic, Count, Custom }
        public enum OrderBys { Default, Name, LongName, Category_Name_LongName, Id_Asc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string CodeId;
            public string Category;
            public List<string> InCategory;
            public string Type;
            /// <summary>
            /// IsActive is a plain bool, so it always holds true or false, starting false, and
            /// cannot be left unset like the string filters.
            /// </summary>
            public bool IsActive;
        }
    }
}
