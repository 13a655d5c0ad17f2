using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Typed list of items (audit details and the like).
    /// </summary>
    [Serializable]
    public class GenericList<T> : List<T>
    {
    }
}
