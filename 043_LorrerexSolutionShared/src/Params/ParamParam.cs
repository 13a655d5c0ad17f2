/*
 * Holds the options for a settings lookup: Field picks the columns, OrderBy picks the sort, and
 * Querys holds the filters by module, code, genre, role and values. Many enum names are aliases of
 * earlier members, so a number of spellings map to one value. GroupBys has no members, so an unset
 * GroupBy is an unnamed 0.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
   public class ParamParam : BaseParam {
        #region "Constructors"

        public ParamParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Token,
            /// <summary>
            /// SignIn, LongHeaderGet and Param all equal Token (1), so they select exactly the same
            /// case.
            /// </summary>
            SignIn = Token,
            DistinctGenre,
            /// <summary>
            /// All and Code1 select every column, as Default does.
            /// </summary>
            All,
            AllColumns = All,
            Code1,
            ModuleData,
            Value,
            SettingXmlMaster,
            SortedByValue1,
            LongHeaderGet = Token,
            Param = Token,
            ALL = All,
            /// <summary>
            /// VALUE1 has no initializer, so it takes the previous member ALL plus one: ALL is 3,
            /// which gives 4, the same value as Code1.
            /// </summary>
            VALUE1,
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {            
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Code,
            SortNo,
            Role_SortNo,
            Code_SortNo,
            ValueUp1,
            CodeAsc = Code,
            Order1 = SortNo,
            ValueAsc = ValueUp1,
            /// <summary>
            /// Here VALUE1 follows ValueAsc (5), so it is 6, a value of its own, unlike
            /// Fields.VALUE1.
            /// </summary>
            VALUE1,
            sort_no_plus = SortNo,
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();        
        public class Querys
        {
            public int? Id = null;
            public string Module = string.Empty;
            public string Value1 = string.Empty;
            public string Value2 = string.Empty;
            public string Value3 = string.Empty;
            public string Genre = string.Empty;
            public string Role = string.Empty;
            public string Category = string.Empty;
            public string LikeCategory = string.Empty;

            public bool IsCheckVisible = false;
            public bool IsVisible = false;
            public string Code = string.Empty;
            public List<string> InCode = null;
            public List<string> InModules = null;
        }

        #endregion


    }
}
