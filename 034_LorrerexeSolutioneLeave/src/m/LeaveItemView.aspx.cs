/*
 * Code-behind whose Load handler is empty, so the page adds no behavior beyond mBasePage.
 */
using System;
using System.Web;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveItemView : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
