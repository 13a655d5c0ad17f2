/*
 * Holds a Field string that starts as "*", its own new Query, and GroupBy and OrderBy strings that
 * start empty.
 */
using System;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.eLeave.Class
{
    public class EmpLeaveItem
    {
        public String Field = "*";
        public Query Query = new Query();
        public String GroupBy = String.Empty;
        public String OrderBy = String.Empty;
    }
}
