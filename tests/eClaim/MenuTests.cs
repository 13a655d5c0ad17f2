using System;
using System.IO;
using Lorrerex.eSolution.eClaim.Menu;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eClaim
{
    /// <summary>
    /// eClaim's left menu: LeftNew asks 030's MenuProvider for 009's builder by its assembly name, and the builder
    /// makes the company's menu file from the standard one beside it.
    /// </summary>
    public class MenuTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void LeftMenuFindsTheEClaimMenuBuilder()
        {
            Assert.IsType<MenuBuilder>(Lorrerex.eSolution.Class.MenuProvider.Provide("Lorrerex.eSolution.eClaim.Menu", "eClaim"));
        }

        [Fact]
        public void CompanyMenuIsCopiedFromTheStandardMenu()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "STD_Menu.XML"), "<DSMENU />");

            new MenuDataSet().NeedToCreateMenu(Path.Combine(dir, "DEMO_Menu.XML"), new LoginToken { Company = "DEMO" });

            Assert.Equal("<DSMENU />", File.ReadAllText(Path.Combine(dir, "DEMO_Menu.XML")));
        }
    }
}
