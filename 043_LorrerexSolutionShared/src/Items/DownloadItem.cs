/*
 * Plain record naming a file together with its company, URL, password and base path.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class DownloadItem
    {
        public string File { get; set; }
        public string Company { get; set; }
        public string FileUrl { get; set; }
        public string Password { get; set; }
        public string BasedPath { get; set; }
    }
}
