/*
 * Gives lazy access to the Password resource strings through a single ResourceManager, which is
 * created from this assembly on first use.
 */
using System.Resources;

namespace Lorrerex.Solution.Language
{
    /// <summary>
    /// Password and sign-in messages (Password.resx).
    /// </summary>
    public class Password
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The manager is built on the first read and reused by every later read.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Lorrerex.Solution.Language.Password", typeof(Password).Assembly));
    }
}
