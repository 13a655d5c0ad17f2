using System.Text;

namespace Lorrerex.Engine.Shared
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Blanks the characters from start to end (both included) with spaces, keeping every index in place.
        /// </summary>
        public static void Clear(this StringBuilder sb, int start, int end)
        {
            for (int i = start; i <= end; i++) sb[i] = ' ';
        }
    }
}
