/*
 * Makes sure the program's own appSettings section holds every key the program expects, and writes
 * a default for each key that is absent. VerifyKonfig checks the keys one at a time with
 * ReadSetting, which reads through ConfigurationManager.AppSettings. For each missing key it calls
 * AddUpdateAppSettings, which opens the executable's configuration file, adds the key, saves the
 * file and refreshes the section so that later reads see the new key. A key that is already
 * present is never overwritten, so values chosen earlier survive repeated calls. A
 * ConfigurationErrorsException is reported in a message box and not rethrown.
 */
using System;
using System.Windows.Forms;
using System.Configuration;

namespace IDWedgePro
{
    class ApKonfig
    {
        /// <summary>
        /// The return value only tells whether IDNumberPhotoNaming was already present when the
        /// method was called; it says nothing about the other keys. On a configuration without that
        /// key the method returns false, even though the key has just been added as False. Each
        /// absent key causes its own open, save and refresh of the configuration file.
        /// </summary>
        public static Boolean VerifyKonfig()
        {
            // ReadSetting returns false both for an absent key and after a read error, so a read
            // failure also leads to an attempt to write the default.
            if (!ReadSetting("ImageClipboard"))
            {
                AddUpdateAppSettings("ImageClipboard", "False");
            }

            if (!ReadSetting("SaveImage"))
            {
                AddUpdateAppSettings("SaveImage", "False");
            }

            if (!ReadSetting("HideTips"))
            {
                AddUpdateAppSettings("HideTips", "False");
            }

            if (!ReadSetting("EnableLogFile"))
            {
                AddUpdateAppSettings("EnableLogFile", "False");
            }

            if (!ReadSetting("FM420"))
            {
                AddUpdateAppSettings("FM420", "False");
            }
            if (!ReadSetting("DisableMsg"))
            {
                AddUpdateAppSettings("DisableMsg", "False");
            }

            if (!ReadSetting("GlobStr1"))
            {
                AddUpdateAppSettings("GlobStr1", "");
            }

            if (!ReadSetting("GlobStr2"))
            {
                AddUpdateAppSettings("GlobStr2", "");
            }

            if (!ReadSetting("GlobStr3"))
            {
                AddUpdateAppSettings("GlobStr3", "");
            }

            if (!ReadSetting("GlobStr4"))
            {
                AddUpdateAppSettings("GlobStr4", "");
            }

            if (!ReadSetting("GlobStr5"))
            {
                AddUpdateAppSettings("GlobStr5", "");
            }

            if (!ReadSetting("GlobStr6"))
            {
                AddUpdateAppSettings("GlobStr6", "");
            }

            if (!ReadSetting("UseHttps"))
            {
                AddUpdateAppSettings("UseHttps", "False");
            }

            if (!ReadSetting("ClearScreen"))
            {
                AddUpdateAppSettings("ClearScreen", "False");
            }

            if (!ReadSetting("PINenabled"))
            {
                AddUpdateAppSettings("PINenabled", "False");
            }

            if (!ReadSetting("exitPINon"))
            {
                AddUpdateAppSettings("exitPINon", "False");
            }

            if (!ReadSetting("PWCode"))
            {
                AddUpdateAppSettings("PWCode", "NTY3OA==");
            }

            if (!ReadSetting("GlobalContainsOrEnd"))
            {
                AddUpdateAppSettings("GlobalContainsOrEnd", "Ends");
            }

            if (!ReadSetting("WriteToFile"))
            {
                AddUpdateAppSettings("WriteToFile", "False");
            }

            if (!ReadSetting("FolderToWriteInto"))
            {
                AddUpdateAppSettings("FolderToWriteInto", "");
            }

            if (!ReadSetting("FileNameToWriteTo"))
            {
                AddUpdateAppSettings("FileNameToWriteTo", "");
            }

            // BrightnessLevel is stored as text like every other setting; its default is the
            // string 0, and no parsing happens here.
            if (!ReadSetting("BrightnessLevel"))
            {
                AddUpdateAppSettings("BrightnessLevel", "0");
            }

            if (!ReadSetting("GlobStr7"))
            {
                AddUpdateAppSettings("GlobStr7", "");
            }

            if (!ReadSetting("GlobStr8"))
            {
                AddUpdateAppSettings("GlobStr8", "");
            }

            if (!ReadSetting("GlobStr9"))
            {
                AddUpdateAppSettings("GlobStr9", "");
            }

            if (!ReadSetting("GlobStr10"))
            {
                AddUpdateAppSettings("GlobStr10", "");
            }

            if (!ReadSetting("OverwriteToFile"))
            {
                AddUpdateAppSettings("OverwriteToFile", "False");
            }

            if (!ReadSetting("SaveSinglePhoto"))
            {
                AddUpdateAppSettings("SaveSinglePhoto", "False");
            }

            if (!ReadSetting("SinglePhotoName"))
            {
                AddUpdateAppSettings("SinglePhotoName", "");
            }

            if (!ReadSetting("UseCustomSeparator"))
            {
                AddUpdateAppSettings("UseCustomSeparator", "False");
            }

            if (!ReadSetting("CustomSeparator"))
            {
                AddUpdateAppSettings("CustomSeparator", "|");
            }

            if (!ReadSetting("AlternativeFormatLogFile"))
            {
                AddUpdateAppSettings("AlternativeFormatLogFile", "False");
            }

            if (!ReadSetting("AlternativePhotoNaming"))
            {
                AddUpdateAppSettings("AlternativePhotoNaming", "");
            }

            if (!ReadSetting("SaveFaceImage"))
            {
                AddUpdateAppSettings("SaveFaceImage", "False");
            }
            if (!ReadSetting("AutoStart"))
            {
                AddUpdateAppSettings("AutoStart", "False");
            }
            if (!ReadSetting("CaptureFaceImage"))
            {
                AddUpdateAppSettings("CaptureFaceImage", "False");
            }
            if (!ReadSetting("UseCR5400"))
            {
                AddUpdateAppSettings("UseCR5400", "False");
            }
            if (!ReadSetting("SaveDataFile"))
            {
                AddUpdateAppSettings("SaveDataFile", "False");
            }
            if (!ReadSetting("DataFileFolder"))
            {
                // The default data folder is an absolute path on drive C; nothing in this class
                // creates that folder.
                AddUpdateAppSettings("DataFileFolder", "C:\\Velrator\\IDWedgePro\\ScannedImages");
            }
            if (!ReadSetting("DataFileName"))
            {
                AddUpdateAppSettings("DataFileName", "data");
            }
            if (!ReadSetting("DataFileExtension"))
            {
                AddUpdateAppSettings("DataFileExtension", "txt");
            }
            if (!ReadSetting("DataFileUNCEnabled"))
            {
                AddUpdateAppSettings("DataFileUNCEnabled", "False");
            }
            if (!ReadSetting("DataFileNameFormat"))
            {
                AddUpdateAppSettings("DataFileNameFormat", "FirstLastDate");
            }
            if (!ReadSetting("DataFileDelimiter"))
            {
                AddUpdateAppSettings("DataFileDelimiter", ",");
            }
            if (!ReadSetting("DataFileAppend"))
            {
                AddUpdateAppSettings("DataFileAppend", "False");
            }
            if (!ReadSetting("ImageExtension"))
            {
                AddUpdateAppSettings("ImageExtension", "jpeg");
            }
            if (!ReadSetting("ImageUNCEnabled"))
            {
                AddUpdateAppSettings("ImageUNCEnabled", "False");
            }
            if (!ReadSetting("SaveDataFileAfterPhoto"))
            {
                AddUpdateAppSettings("SaveDataFileAfterPhoto", "False");
            }
            if (!ReadSetting("DataUseDLFormula"))
            {
                AddUpdateAppSettings("DataUseDLFormula", "False");
            }
            if (!ReadSetting("DataFormulaName"))
            {
                AddUpdateAppSettings("DataFormulaName", "");
            }
            // The result is kept before the default is written. After AddUpdateAppSettings runs, a
            // second ReadSetting would return true, and the return value could no longer show
            // whether the key was new.
            Boolean idNumberPhotoNamingExists = ReadSetting("IDNumberPhotoNaming");
            if (!idNumberPhotoNamingExists)
            {
                AddUpdateAppSettings("IDNumberPhotoNaming", "False");
            }
            return idNumberPhotoNamingExists;
        }

        /// <summary>
        /// Returns whether key has a value in appSettings as loaded by ConfigurationManager; the
        /// value itself is thrown away. A null lookup is replaced by the sentinel Missing and then
        /// compared with it. So a key holding True returns true, an absent key returns false, and a
        /// key whose stored value is exactly Missing also returns false.
        /// </summary>
        public static Boolean ReadSetting(string key)
        {
            try
            {
                var appSettings = ConfigurationManager.AppSettings;
                var result = appSettings[key] ?? "Missing";
                if (result.Equals("Missing"))
                {
                    return false;
                }
            }
            catch (ConfigurationErrorsException)
            {
                // A read failure is shown and then treated like an absent key.
                MessageBox.Show("Error reading app settings");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds key with value only when the key is absent. An existing key keeps its current value
        /// and value is ignored. It writes the application's own exe configuration, because it uses
        /// ConfigurationUserLevel.None, not a per-user file.
        /// </summary>
        public static void AddUpdateAppSettings(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }

                // ConfigurationSaveMode.Modified writes only what changed since the file was
                // opened.
                configFile.Save(ConfigurationSaveMode.Modified);
                // RefreshSection makes ConfigurationManager reread appSettings on its next access.
                // Without it, ReadSetting would keep using the cached section and would still
                // report the key just added as missing.
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException)
            {
                // Write failures are shown and swallowed, so the caller cannot tell whether the
                // default was stored.
                MessageBox.Show("Error writing app settings");
            }
        }

    }
}
