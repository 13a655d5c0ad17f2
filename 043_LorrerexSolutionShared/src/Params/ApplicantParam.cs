/*
 * Describes applicant lookups, offering a TopMostRecord field set and Id_Desc ordering besides
 * Default.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ApplicantParam : BaseParam
    {
        public enum Fields { Default, TopMostRecord }
        public enum OrderBys { Default, Id_Desc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string AppNo;
            public string Email1;
            public int? Id;
            public List<string> InAppNo;
            public bool? LastCompleteApplicant;
            public string Nric;
            /// <summary>
            /// Unlike LastCompleteApplicant, this is a plain bool, so a new Query always holds
            /// false rather than null.
            /// </summary>
            public bool OnlyActivatedapplicant;
        }
    }
}
