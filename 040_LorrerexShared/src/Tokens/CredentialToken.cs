/*
 * Serializable holder for whether login succeeded, plus the database type, user and password for
 * the connection. Autheticate starts false until it is set.
 */
using System;

namespace Lorrerex.Shared.Tokens
{
    [Serializable]
    public class CredentialToken
    {
        bool _autheticate = false;
        public bool Autheticate
        { 
            get 
            { 
                return _autheticate; 
            } 
            set 
            { 
                _autheticate = value; 
            } 
        }

        public string DbType { get; set; }
        public string DbUser { get; set; }
        public string DbPassword { get; set; }
    }
}
