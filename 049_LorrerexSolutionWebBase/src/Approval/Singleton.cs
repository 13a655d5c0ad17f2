/*
 * Gives one lazily created shared instance per type argument T, built on first read through T's
 * public parameterless constructor.
 */
using System;
namespace Lorrerex.Solution.Web.Base.Approval
{
    public class Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)System.Activator.CreateInstance(typeof(T));
                }
                return _instance;
            }
        }
    }
}
