/*
 * NetUseAdd opens the share connection under the given user, domain and password, and NetUseDel
 * removes it again on Dispose. A caller calls NetUseWithCredentials first, works on the share,
 * then disposes, ideally in a using block. _uncPath is the state the two share: it holds a path
 * only after a successful connect.
 */
using System;
using System.Runtime.InteropServices;

namespace IDWedgePro
{
    /// <summary>
    /// Connects to a network share with given credentials through the Windows network calls, and
    /// drops the connection when disposed. Where those calls are not present, the failure is
    /// reported through LastError.
    /// </summary>
    public class UNCAccessWithCredentials : IDisposable
    {
        /// <summary>
        /// Windows system error 50, ERROR_NOT_SUPPORTED, stored when NetApi32 or its entry point
        /// cannot be loaded.
        /// </summary>
        private const int ERROR_NOT_SUPPORTED = 50;

        /// <summary>
        /// Marshalled by position onto the Windows USE_INFO_2 layout, so field order and types must
        /// stay as they are; ui2_local left null asks for a connection with no local drive letter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct USE_INFO_2
        {
            public string ui2_local;
            public string ui2_remote;
            public string ui2_password;
            public uint ui2_status;
            public uint ui2_asg_type;
            public uint ui2_refcount;
            public uint ui2_usecount;
            public string ui2_username;
            public string ui2_domainname;
        }

        [DllImport("NetApi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint NetUseAdd(string uncServerName, uint level, ref USE_INFO_2 buf, out uint parmError);

        [DllImport("NetApi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint NetUseDel(string uncServerName, string useName, uint forceCond);

        private string _uncPath;

        public int LastError { get; private set; }

        public bool NetUseWithCredentials(string uncPath, string user, string domain, string password)
        {
            _uncPath = uncPath;
            USE_INFO_2 useInfo = new USE_INFO_2
            {
                ui2_remote = uncPath,
                ui2_username = user,
                ui2_domainname = domain,
                ui2_password = password,
                ui2_usecount = 1
            };
            try
            {
                uint parmError;
                // Level 2 tells NetUseAdd the buffer is a USE_INFO_2, a null server name means the
                // local computer, and 0 is success; parmError is not read.
                LastError = (int)NetUseAdd(null, 2, ref useInfo, out parmError);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                LastError = ERROR_NOT_SUPPORTED;
            }
            if (LastError != 0)
            {
                // Clearing the path keeps Dispose from deleting a connection that was never made.
                _uncPath = null;
            }
            return LastError == 0;
        }

        public void Dispose()
        {
            if (_uncPath != null)
            {
                // A forceCond of 2 is USE_LOTS_OF_FORCE, which drops the connection even with
                // files still open; clearing the path afterwards makes a second Dispose do
                // nothing.
                LastError = (int)NetUseDel(null, _uncPath, 2);
                _uncPath = null;
            }
        }
    }
}
