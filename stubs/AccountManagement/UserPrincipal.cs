// Stand-in for System.DirectoryServices.AccountManagement, which Mono lacks (not the real thing): only the machine
// context and FindByIdentity by account name, answered from this machine's own accounts (/etc/passwd).
using System;
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine
    }

    public enum IdentityType
    {
        SamAccountName
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType)
        {
        }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal
    {
        private UserPrincipal(string samAccountName)
        {
            SamAccountName = samAccountName;
        }

        public string SamAccountName { get; }

        /// <summary>
        /// The machine account of that name, or null when this machine has none.
        /// </summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            var exists = File.ReadLines("/etc/passwd").Any(line => string.Equals(line.Split(':')[0], identityValue, StringComparison.OrdinalIgnoreCase));
            return exists ? new UserPrincipal(identityValue) : null;
        }
    }
}
