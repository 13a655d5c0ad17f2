namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>Step bar of the claim entry pages (select, input, submit); the pages only show or hide it.</summary>
    public class BaseEntryNavigation : BaseControlBagePage
    {
    }

    /// <summary>Entitlement row of the claim input page; the page only shows or hides it.</summary>
    public class BaseEntitlementBar : BaseControlBagePage
    {
    }

    /// <summary>Legend of the claim input icons.</summary>
    public class BaseIconLegend : BaseControlBagePage
    {
    }

    /// <summary>Legend of the claim status colours.</summary>
    public class BaseStatusLegend : BaseControlBagePage
    {
    }

    /// <summary>The information legend of the claim input page.</summary>
    public class WebUserControl1 : BaseControlBagePage
    {
    }
}
