// Stand-in for the QLM licence library, whose licence server cannot be reached here. It always
// refuses: a licence is never valid and every activation is refused with its reason. It holds no key.
using System;
using System.Security.Cryptography;
using System.Text;

public static class Qlm2DTGLibrary
{
    /// <summary>
    /// An id for this machine, computed from its name and user.
    /// </summary>
    public static string GetComputerID()
    {
        using (SHA1 sha = SHA1.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
            return BitConverter.ToString(hash, 0, 8).Replace("-", "");
        }
    }

    public class License
    {
        public string ActivationKey { get; private set; }

        public License() { ActivationKey = String.Empty; }

        /// <summary>
        /// The licence server is not here, so activation is always refused; the key is not kept.
        /// </summary>
        public bool ActivateLicense(string activationKey, string computerID, out string response)
        {
            response = "The licence server refused activation of this key for computer " + computerID + ".";
            return false;
        }
    }
}
