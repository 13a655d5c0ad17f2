/*
 * Holds ten text properties over private fields, each initialised to string.Empty. Reading any of
 * them before assignment gives "" rather than null, unless a caller explicitly sets null.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    public class QueryCodeItem
    {
        private string sCode = string.Empty; public string Code { set { sCode = value; } get { return sCode; } }

        private string sDesc = string.Empty; public string Desc { set { sDesc = value; } get { return sDesc; } }

        private string sId = string.Empty;

        public string Id { set { sId = value; } get { return sId; } }

        private string sRelation = string.Empty;

        public string Relation { set { sRelation = value; } get { return sRelation; } }

        private string sField = string.Empty;

        public string Field { set { sField = value; } get { return sField; } }

        private string sOP = string.Empty;

        public string OP { set { sOP = value; } get { return sOP; } }

        private string sValue = string.Empty;

        public string Value { set { sValue = value; } get { return sValue; } }

        private string sType = string.Empty;

        /// <summary>
        /// Inside this class, the simple name Type binds to this property, not System.Type.
        /// </summary>
        public string Type { set { sType = value; } get { return sType; } }

        private string sStatus = string.Empty;

        public string Status { set { sStatus = value; } get { return sStatus; } }


        private string sStatus2 = string.Empty;

        public string Status2 { set { sStatus2 = value; } get { return sStatus2; } }
    }
}
