/*
 * Holds one instance of T per closed type, created through Activator.CreateInstance when Instance
 * is first read, so T needs a public parameterless constructor.
 */
using System;

namespace Lorrerex.eSolution.Adapter
{
    /* Singleton pattern. */
    public class Singleton<T>
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)Activator.CreateInstance(typeof(T));
                }
                return _instance;
            }

        }
    }
}
