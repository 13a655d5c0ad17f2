/*
 * Creates a claim processor by reflection: it loads the named assembly, scans its types for one
 * that implements T and carries a ClaimProcess attribute whose Name matches the requested process
 * method, then constructs it with the credential and claim tokens. Provider wraps this in one
 * static call that builds a new Factory each time.
 */
using System;
using System.Reflection;

using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Interfaces;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Tokens;

namespace Lorrerex.Solution.Claim.Core.Factory
{
    public class Factory<T> where T : IBase
    {
        public T Generic(CredentialToken token, ClaimToken claimToken, String namespaceName, String processMethod)
        {
            T result = default(T);

            Assembly assembly = Assembly.Load(namespaceName);
            Type[] typeArray = assembly.GetTypes();
            foreach (Type type in typeArray)
            {
                // GetInterface matches on the interface's simple name only.
                if (type.GetInterface(typeof(T).Name) != null)
                {
                    ClaimProcess attribute = (ClaimProcess)System.Attribute.GetCustomAttribute(type, typeof(ClaimProcess));
                    if (attribute == null)
                        continue;
                    String attributeName = attribute.Name;
                    // Case is ignored using the current culture, and the first match in GetTypes
                    // order is used.
                    if (attributeName.Equals(processMethod, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The type needs a public constructor taking the two tokens in this order,
                        // or Activator throws.
                        result = (T)Activator.CreateInstance(type, new Object[] { token, claimToken });
                        break;
                    }
                }
            }
            // Returns default(T) when no type matches.
            return result;
        }
    }

    public static class Provider<T> where T : IBase
    {
        public static T Provide(CredentialToken token, ClaimToken claimToken, String namespaceName, String processMethod)
        {
            Factory<T> factory = new Factory<T>();
            return factory.Generic(token, claimToken, namespaceName, processMethod);
        }
    }
}
