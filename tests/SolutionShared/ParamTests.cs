using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// Settings (CFG_PARAM) as SMTP Setup saves them: one entity for every setting, so a new setting is inserted
    /// carrying the stored row's id it updated before.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ParamTests
    {
        [Fact]
        public void ANewSettingAfterAStoredOneGetsARowOfItsOwn()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new ParamHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", Module = "System" });
                var port = System.Convert.ToInt32(db.Scalar("select ID from CFG_PARAM where MODULE = 'System' and CODE = 'smtp_port'"));
                var ent = new ParamEntity { Id = port, Module = "System", Code = "smtp_port", Value1 = "2526" };
                Assert.Equal(1, handler.Update(ent));

                ent.Code = "smtp_type"; ent.Value1 = "DotNet";
                Assert.Equal(1, handler.Insert(ent, true));

                Assert.Equal("2526", db.Scalar($"select VALUE1 from CFG_PARAM where ID = {port}").ToString().Trim());
                Assert.Equal("DotNet", db.Scalar("select VALUE1 from CFG_PARAM where MODULE = 'System' and CODE = 'smtp_type'").ToString().Trim());
            }
        }
    }
}
