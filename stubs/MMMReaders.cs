// Stand-in for the MMM.Readers document reader SDK and its reader device, which are not here. The
// stand-in reader raises DEVICE_CONNECTED once initialised, then, on a thread of its own as a device
// would, reads each document file in the folder named by the environment variable
// MMM_READER_DOCUMENTS: DOCUMENT_INSERTED, READY_FOR_PROCESSING, the data computed from the file
// (PDF417 bytes as PluginData when the file starts with '@', a passport MRZ of two 44-character
// lines as CodelineData, the images <name>.jpg/.png as GRAPHICS and <name>_face.jpg/.png as FACE),
// then DOCUMENT_READ_SUCCESS.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace MMM.Readers
{
    public enum ErrorCode { SUCCESS, ERROR_NOT_INITIALISED }
    public enum WarningCode { NONE }
    public enum EventCode { DEVICE_CONNECTED, DEVICE_DISCONNECTED, DOCUMENT_INSERTED, READY_FOR_PROCESSING, DOCUMENT_READ_SUCCESS }
    public enum DataType { CODELINE_ICAO, MSR, AAMVA, GRAPHICS, FACE, PLUGIN_RESERVED_BASE = 1000, PDF }
    public enum CheckDigitResult { UNKNOWN, INVALID, VALID }
    public enum ReaderState { DISCONNECTED, CONNECTED }

    public class CodelineDate
    {
        public int Day;
        public int Month;
        /// <summary>Two digits, as the MRZ holds it.</summary>
        public int Year;
    }

    public class CodelineData
    {
        public string Data;
        public string DocType;
        public string Forename;
        public string Surname;
        public CodelineDate DateOfBirth;
        public CodelineDate ExpiryDate;
        public string Sex;
        public string Nationality;
        public string DocNumber;
        public string IssuingState;
        public CheckDigitResult CodelineValidationResult;
    }

    public class PluginData
    {
        public string puFeatureName;
        public string puFieldName;
        public object puData;
    }

    public class AAMVAParsed
    {
        public string FullName;
        public string LicenceNumber;
    }

    public class AAMVAData
    {
        public AAMVAParsed Parsed = new AAMVAParsed();
    }
}

namespace MMM.Readers.Modules.Swipe
{
    public class MsrData
    {
        public string Track1;
        public string Track2;
        public string Track3;
    }
}

namespace MMM.Readers.Modules.RF
{
    public enum CertType { CERT_CSCA }
}

namespace MMM.Readers.Modules.Camera
{
    public enum AmbientRemovalMethod { NONE, FULL }
}

namespace MMM.Readers.FullPage
{
    public delegate void DataDelegate(DataType aDataType, object aData);
    public delegate void EventDelegate(EventCode aEventType);
    public delegate void ErrorDelegate(ErrorCode aErrorCode, string aErrorMessage);
    public delegate void WarningDelegate(WarningCode aWarningCode, string aWarningMessage);
    public delegate bool CertificateDelegate(byte[] aCertIdentifier, MMM.Readers.Modules.RF.CertType aCertType, out byte[] aCertBuffer);

    public class BarcodeSettings
    {
        public bool puUseAntiGlare;
        public float scaleBrightness;
        public MMM.Readers.Modules.Camera.AmbientRemovalMethod puAmbientRemoval;
    }

    public class CameraSettings
    {
        public char[] scannerSerial = new char[32];
        public int scaleFactor;
        public BarcodeSettings barcode = new BarcodeSettings();
    }

    public class DataToSendSettings { public int autoOrientation; }
    public class ImageSettings { public bool faceFind; public int useVisibleForBarcode; }
    public class LoggingSettings { public int logLevel; public uint logMask; }

    public class ReaderSettings
    {
        public CameraSettings puCameraSettings = new CameraSettings();
        public DataToSendSettings puDataToSend = new DataToSendSettings();
        public ImageSettings puImageSettings = new ImageSettings();
        public LoggingSettings puLoggingSettings = new LoggingSettings();
    }

    public static class Reader
    {
        private static ReaderSettings _settings;
        private static ReaderState _state = ReaderState.DISCONNECTED;
        private static readonly HashSet<string> _plugins = new HashSet<string>();
        private static volatile bool _running;

        public static ErrorCode Initialise(DataDelegate dataCallback, EventDelegate eventCallback, ErrorDelegate errorCallback,
            CertificateDelegate certificateCallback, WarningDelegate warningCallback)
        {
            _settings = new ReaderSettings();
            string serial = Environment.GetEnvironmentVariable("MMM_READER_SERIAL") ?? "CR5400-STANDIN";
            serial.CopyTo(0, _settings.puCameraSettings.scannerSerial, 0, Math.Min(serial.Length, 31));
            _running = true;
            Thread device = new Thread(() =>
            {
                _state = ReaderState.CONNECTED;
                eventCallback(EventCode.DEVICE_CONNECTED);
                string folder = Environment.GetEnvironmentVariable("MMM_READER_DOCUMENTS");
                if (String.IsNullOrEmpty(folder) || !Directory.Exists(folder)) { return; }
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f))
                {
                    if (!_running) { return; }
                    if (ImageOf(file) != null) { continue; }
                    eventCallback(EventCode.DOCUMENT_INSERTED);
                    eventCallback(EventCode.READY_FOR_PROCESSING);
                    ReadDocument(file, dataCallback);
                    eventCallback(EventCode.DOCUMENT_READ_SUCCESS);
                }
            });
            device.IsBackground = true;
            device.Start();
            return ErrorCode.SUCCESS;
        }

        public static void Shutdown()
        {
            _running = false;
            _state = ReaderState.DISCONNECTED;
        }

        public static ErrorCode GetSettings(out ReaderSettings settings)
        {
            settings = _settings;
            return settings == null ? ErrorCode.ERROR_NOT_INITIALISED : ErrorCode.SUCCESS;
        }

        public static ErrorCode UpdateSettings(ReaderSettings settings)
        {
            _settings = settings;
            return ErrorCode.SUCCESS;
        }

        /// <summary>
        /// This stub ignores every argument and logs nothing, whereas the SDK's call turns on
        /// logging to the named file.
        /// </summary>
        public static ErrorCode EnableLogging(bool enable, int logLevel, int logMask, string fileName) { return ErrorCode.SUCCESS; }

        public static ErrorCode EnablePlugin(string name, bool enable)
        {
            if (enable) { _plugins.Add(name); } else { _plugins.Remove(name); }
            return ErrorCode.SUCCESS;
        }

        public static ReaderState GetState() { return _state; }

        private static string ImageOf(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".bmp" ? ext : null;
        }

        private static void ReadDocument(string file, DataDelegate dataCallback)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string[] lines = Encoding.ASCII.GetString(bytes).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 2 && lines.All(l => l.Length == 44 && l.All(c => c == '<' || Char.IsDigit(c) || (c >= 'A' && c <= 'Z'))))
            {
                dataCallback(DataType.CODELINE_ICAO, ParseTD3(lines[0], lines[1]));
            }
            else if (bytes.Length > 0 && bytes[0] == '@' && _plugins.Contains("PDF417"))
            {
                dataCallback(DataType.PDF, new PluginData { puFeatureName = "PDF417", puFieldName = "Data", puData = bytes });
            }
            string stem = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
            foreach (string ext in new[] { ".jpg", ".jpeg", ".png", ".bmp" })
            {
                if (File.Exists(stem + ext)) { dataCallback(DataType.GRAPHICS, new Bitmap(stem + ext)); }
                if (File.Exists(stem + "_face" + ext)) { dataCallback(DataType.FACE, new Bitmap(stem + "_face" + ext)); }
            }
        }

        private static int CheckDigit(string s)
        {
            int[] weights = { 7, 3, 1 };
            int sum = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int v = Char.IsDigit(c) ? c - '0' : (c == '<' ? 0 : c - 'A' + 10);
                sum += v * weights[i % 3];
            }
            return sum % 10;
        }

        private static bool Checks(string field, char digit) { return digit - '0' == CheckDigit(field); }

        private static CodelineDate Date(string yymmdd)
        {
            return new CodelineDate { Year = int.Parse(yymmdd.Substring(0, 2)), Month = int.Parse(yymmdd.Substring(2, 2)), Day = int.Parse(yymmdd.Substring(4, 2)) };
        }

        /// <summary>
        /// Reads a passport's two-line machine readable zone and verifies its check digits.
        /// </summary>
        private static CodelineData ParseTD3(string line1, string line2)
        {
            string[] names = line1.Substring(5).Split(new[] { "<<" }, 2, StringSplitOptions.None);
            bool valid = Checks(line2.Substring(0, 9), line2[9]) && Checks(line2.Substring(13, 6), line2[19])
                && Checks(line2.Substring(21, 6), line2[27]) && Checks(line2.Substring(28, 14), line2[42])
                && Checks(line2.Substring(0, 10) + line2.Substring(13, 7) + line2.Substring(21, 22), line2[43]);
            return new CodelineData
            {
                Data = line1 + "\r\n" + line2,
                DocType = line1[0] == 'P' ? "PASSPORT" : "UNKNOWN DOCUMENT",
                IssuingState = line1.Substring(2, 3).Replace("<", ""),
                Surname = names[0].Replace('<', ' ').Trim(),
                Forename = names.Length > 1 ? names[1].Replace('<', ' ').Trim() : "",
                DocNumber = line2.Substring(0, 9).Replace("<", ""),
                Nationality = line2.Substring(10, 3).Replace("<", ""),
                DateOfBirth = Date(line2.Substring(13, 6)),
                Sex = line2.Substring(20, 1).Replace("<", ""),
                ExpiryDate = Date(line2.Substring(21, 6)),
                CodelineValidationResult = valid ? CheckDigitResult.VALID : CheckDigitResult.INVALID
            };
        }
    }
}
