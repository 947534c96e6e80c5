/*
 * Builds WMI connection options and a connected ManagementScope for a machine. ConnectionScope
 * puts two backslashes, machineName and path together, so machine PC1 with path \root\cimv2
 * connects to \\PC1\root\cimv2. The path must therefore begin with a backslash.
 */
using System.Management;
namespace IDWedgePro
{
    class ProcessConnection
    {
        public static ConnectionOptions ProcessConnectionOptions()
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.Authentication = AuthenticationLevel.Default;
            options.EnablePrivileges = true;
            return options;
        }

        public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
        {
            ManagementScope connectScope = new ManagementScope();
            connectScope.Path = new ManagementPath("\\\\" + machineName + path);
            connectScope.Options = options;
            connectScope.Connect();
            return connectScope;
        }
    }
}
