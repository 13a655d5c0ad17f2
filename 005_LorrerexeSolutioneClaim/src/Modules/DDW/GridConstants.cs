namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    /// <summary>
    /// Cells of the DDW setup grids: the edit button first, the delete button next (as InterComAccCodeSetup
    /// reads them); N1 is the EditIndex of a grid with no row in edit.
    /// </summary>
    public enum eGrdCol
    {
        N1 = -1,
        Action = 0,
        Delete = 1
    }

    /// <summary>Plain numbers by name (edit index none, first page).</summary>
    public enum eGeneric
    {
        MinusOne = -1,
        Zero = 0,
        One = 1
    }

    /// <summary>CODE categories by name (COM: companies).</summary>
    public enum Tables
    {
        COM
    }
}
