/*
 * Gives lazy access to the Message resource strings through a single ResourceManager, which is
 * created from this assembly on first use.
 */
using System.Resources;

namespace Lorrerex.Solution.Language
{
    /// <summary>
    /// Message texts of notifications (Message.resx).
    /// </summary>
    public class Message
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The manager is built on the first read and reused by every later read.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Lorrerex.Solution.Language.Message", typeof(Message).Assembly));
    }
}
