using Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext.Interface;

namespace AisApi2
{
    /// <summary>
    /// The API's name for the IRAS context factory of part 025 (the controllers name AisApi2.IRASDbContextFactory).
    /// </summary>
    public class IRASDbContextFactory : global::IRASDbContextFactory
    {
        public IRASDbContextFactory(ITenantProvider tenantProvider, SymmetricKeyInterceptor? symmetricKeyInterceptor = null) : base(tenantProvider, symmetricKeyInterceptor) { }
    }
}
