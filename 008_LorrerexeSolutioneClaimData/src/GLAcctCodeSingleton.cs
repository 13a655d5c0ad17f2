/*
 * Keeps one GLAcctCodeAdapter for the whole program in Nested's static readonly field, which the
 * runtime initializes a single time.
 */
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class GLAcctCodeSingleton
    {
        public static GLAcctCodeAdapter Instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly GLAcctCodeAdapter instance = new GLAcctCodeAdapter();
        }
    }
}
