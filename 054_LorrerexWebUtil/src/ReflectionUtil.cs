/*
 * Loads types by assembly name and full class name, creates instances with Activator, and reads,
 * writes or invokes public members by name. GetInstanceType is the shared lookup: a load failure
 * or a missing type gives null rather than an exception. The name-based helpers then return null
 * or do nothing instead of failing. The Session region resolves a property on a loaded type and
 * applies it to an object stored in ASP.NET session state, which must be of that type.
 */
using System;
using System.Web;
using System.Reflection;
using System.Web.Security;
using System.Runtime.CompilerServices;

namespace Lorrerex.WebUtil
{
    public class ReflectionUtil
    {
        /// <summary>
        /// The type needs a public parameterless constructor. GetMethod by name alone throws
        /// AmbiguousMatchException when the method is overloaded. objs must match its parameters.
        /// The result is null for a missing type or method and for a void method.
        /// </summary>
        public object InvokeMethod(string sAssemblyName, string sClassFullName, string sMethodName, object[] objs)
        {
            Type oType = GetInstanceType(sAssemblyName, sClassFullName);
            object oInstance = null;
            object oResult = null;
            
            if (oType != null)
            {
                oInstance = Activator.CreateInstance(oType);
                if (oInstance != null)
                {
                   MethodInfo mI = oType.GetMethod(sMethodName);
                    if(mI != null)
                        oResult = mI.Invoke(oInstance, objs);                
                }
            }
            return oResult;
        }

        /// <summary>
        /// oInstance must not be null, since GetType is called on it before any check. The call
        /// goes to the public method with that name on the object's runtime type.
        /// </summary>
        public object InvokeMethod(object oInstance, string sMethodName, object[] objs)
        {
            Type oType = oInstance.GetType();
            object oResult = null;

            if (oType != null)
            {
                if (oInstance != null)
                {
                    MethodInfo mI = oType.GetMethod(sMethodName);
                    if (mI != null)
                        oResult = mI.Invoke(oInstance, objs);                   
                }
            }
            return oResult;
        }

        /// <summary>
        /// Any exception from Assembly.Load, such as an unknown assembly name, is swallowed and
        /// yields null. GetType also returns null when the class name is not in the assembly.
        /// </summary>
        private Type GetInstanceType(string sAssemblyName, string sClassFullName)
        {
            Type classType = null;

            try
            {
                Assembly lib = Assembly.Load(sAssemblyName);
                if (lib != null)
                    classType = lib.GetType(sClassFullName);               
            }
            catch 
            {
                return null;
            }
            return classType;	
        }

        /// <summary>
        /// Activator picks the constructor whose parameters fit args. An unresolved type gives
        /// null.
        /// </summary>
        public object CreateInstance(string sAssemblyName, string sClassFullName, params object[] args)
        {
            Type classType = GetInstanceType(sAssemblyName, sClassFullName);

            return CreateInstance(classType, args);
        }

        public object CreateInstance(Type tp)
        {
            return CreateInstance(tp, null);
        }

        /// <summary>
        /// A null args array selects the parameterless constructor.
        /// </summary>
        public object CreateInstance(Type tp, object[] args)
        {
            object oResult = null;
            
            if(tp != null)
                oResult = Activator.CreateInstance(tp, args);

            return oResult;
        }

        /// <summary>
        /// Builds a fresh instance, sets the named property and does not return the instance. Only
        /// effects made by the setter itself outlast the call. The property must accept a string,
        /// or SetValue throws.
        /// </summary>
        public void SetInstanceValue(string sAssemblyName, string sClassFullName, string sPropertyName, string sPropertyValue)
        {
            Type classType = GetInstanceType(sAssemblyName, sClassFullName);
            object objectInstance = CreateInstance(classType);

            if (objectInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName);
                if(pinfo != null)
                    pinfo.SetValue(objectInstance, sPropertyValue, null);
            }
        }

        /// <summary>
        /// A null oInstance throws at GetType. A property that is missing is skipped silently.
        /// </summary>
        public void SetInstanceValue(object oInstance, string sPropertyName, string sPropertyValue)
        {
            Type classType = oInstance.GetType();            

            if (oInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName);
                if(pinfo != null)
                    pinfo.SetValue(oInstance, sPropertyValue, null);
            }
        }

        /// <summary>
        /// Unlike the other helpers, this lookup ignores case, so "empno" finds a property named
        /// EmpNo.
        /// </summary>
        public object GetPropertyValue(object oInstance, string sPropertyName)
        {
            Type classType = oInstance.GetType();

            if (oInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                if (pinfo != null)
                    return pinfo.GetValue(oInstance, null);
            }

            return null;
        }

        /// <summary>
        /// Reads the property from a newly constructed instance, so it sees only what the
        /// constructor and initializers set.
        /// </summary>
        public object GetInstanceValue(string sAssemblyName, string sClassFullName, string sPropertyName)
        {
            object oResult=null;

            Type classType = GetInstanceType(sAssemblyName, sClassFullName);
            object objectInstance = CreateInstance(classType);

            if (objectInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName);
                if (pinfo != null)
                    oResult = pinfo.GetValue(objectInstance, null);
            }

            return oResult;
        }

        #region Session

        /// <summary>
        /// The property is resolved on the loaded type but set on the session object. If the
        /// session holds an object while the type cannot be loaded, GetProperty is called on null
        /// and throws.
        /// </summary>
        public void SetSessionInstanceValue(string sSessionName, string sAssemblyName, string sClassFullName, string sPropertyName, object oPropertyValue)
        {
            Type classType = GetInstanceType(sAssemblyName, sClassFullName);
            object objectInstance = GetSessionInstance(sSessionName);

            if (objectInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName);
                if(pinfo != null)
                pinfo.SetValue(objectInstance, oPropertyValue, null);
            }
        }

        /// <summary>
        /// Returns null when the session has nothing under sSessionName or the property is not
        /// found.
        /// </summary>
        public object GetSessionInstanceValue(string sSessionName, string sAssemblyName, string sClassFullName, string sPropertyName)
        {
            object oResult = null;

            Type classType = GetInstanceType(sAssemblyName, sClassFullName);
            object objectInstance = GetSessionInstance(sSessionName);

            if (objectInstance != null)
            {
                PropertyInfo pinfo = classType.GetProperty(sPropertyName);
                if(pinfo != null)
                    oResult = pinfo.GetValue(objectInstance, null);
            }

            return oResult;
        }

        /// <summary>
        /// Stores or replaces the object under sSessionName in the current request's session.
        /// </summary>
        public void SetSessionInstance(string sSessionName, object oInstance)
        {
            HttpContext.Current.Session[sSessionName] = oInstance;
        }

        public object GetSessionInstance(string sSessionName)
        {
            return HttpContext.Current.Session[sSessionName];
        }
        #endregion
    }
}
