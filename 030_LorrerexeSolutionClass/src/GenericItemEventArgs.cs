/*
 * Event data carrying one item of type T, set in the constructor and not changeable by other code
 * afterwards.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Lorrerex.eSolution.Class
{
    public class GenericItemEventArgs<T> : EventArgs
    {
        public T Item { get; private set; }

        public GenericItemEventArgs(T item)
        {
            Item = item;
        }
    }
}
