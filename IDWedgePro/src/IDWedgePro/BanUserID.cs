/*
 * Checks a numeric user ID against a list of IDs embedded in the assembly as a text resource with
 * one ID per line. CompareUserID turns the ID into its decimal text and searches the lines that
 * LoadEmbedText returns. When the resource is missing the list is empty, and no ID is reported as
 * banned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace IDWedgePro
{
    class BanUserID
    {
        public static bool CompareUserID(UInt32 UserID)
        {
            Boolean isUserIDBanned = false;
            // Matching compares whole lines exactly, so the ID 4711 matches a line of 4711 but not
            // one with spaces around it.
            string userId = UserID.ToString();
            List<string> items = new List<string>();

            items = LoadEmbedText();

            if (items.Count > 0)
            {
                if (items.IndexOf(userId) > 0)
                {
                    isUserIDBanned = true;
                }
            }

            return isUserIDBanned;
        }

        /// <summary>
        /// Reads the resource line by line on every call; nothing is cached between calls.
        /// </summary>
        private static List<string> LoadEmbedText()
        {
            var assembly = Assembly.GetExecutingAssembly();
            const string resourceName = "IDWedgePro.UserID_BanList_IDWedgePro.txt";

            List<string> BannedUserIDList = new List<string>();

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        while (!reader.EndOfStream)
                        {
                            string item = reader.ReadLine();
                            BannedUserIDList.Add(item);
                        }
                        return BannedUserIDList;
                    }
                }
                else
                {
                    return BannedUserIDList;
                }
            }
        }
    }
}
