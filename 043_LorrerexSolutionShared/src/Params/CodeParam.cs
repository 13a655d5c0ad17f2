/*
 * Describes code lookups in which many enum names are aliases that share one value.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class CodeParam : BaseParam
    {
        public enum Fields { Default, Basic, Custom, Id_Code_Desc_Category_Mapcode_Ch_N1claim, Count, Id_Code_Desc_Category_End, Description, MCode, List, Code, ApproverHierarchyJob, Category, Group, AllLanguages, ShortCode = Basic, Desc = Basic }
        /// <summary>
        /// Numbering resumes after aliases: CodeAsc, CodeASC and Code_Asc all equal Code (6), so
        /// SortAsc is 7; DescAsc is Desc (2), and CATEGORY_ASC is 1.
        /// </summary>
        public enum OrderBys { Default, Category_Code_Desc, Desc, Category, Description, NameAsc, Code, CodeAsc = Code, CodeASC = Code, Code_Asc = Code, SortAsc, DescriptionAndCode, TimeSheet, ID, DescAsc = Desc, ByCode = Code, CATEGORY_ASC = Category_Code_Desc, CODE_ASC = Code, CodeSorting2 = Code }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys.CodeQuerys Query = new Querys.CodeQuerys();
    }
}
