/*
 * Wraps a native PDF417 parsing library that turns the raw text of a scanned identity-card barcode
 * into separate fields such as names, address, dates and physical descriptors. Parse sends the
 * text to the library's parse entry point, then calls one getter per field and copies each
 * returned ANSI string into a private field. The getters take no arguments, so they read whatever
 * the library kept from the most recent parse call, and must run only after it. Read-only
 * properties expose those fields, and PDF417Process gathers them into a dictionary under fixed key
 * names for the rest of the program.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Management;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using Ekc.Comp;
using Upd.Comp;


namespace IDWedgePro
{
    /// <summary>
    /// One instance holds the results of one parse at a time; each successful call to Parse
    /// replaces every field.
    /// </summary>
    internal class LibraryPDF417 
    {
        /// <summary>
        /// Receives the barcode text as a byte array and its length, plus the license ID and
        /// product/version numbers from GlobalVars; its integer return is kept as Result, where 0
        /// counts as success.
        /// </summary>
        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_Parse417", CharSet = CharSet.Ansi)]
        public static extern
            int PDF417_Parse417([MarshalAs(UnmanagedType.LPArray)] Byte[] buf, int buf_size, int id, int productID, int majorVersion, int minorVersion);

        /// <summary>
        /// Each of these getters returns a pointer to an ANSI string held by the native library;
        /// the managed side converts it right away and never frees it.
        /// </summary>
        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_firstName")]
        public static extern IntPtr PDF417_firstName();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_lastName")]
        public static extern IntPtr PDF417_lastName();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_address")]
        public static extern IntPtr PDF417_address();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_address2")]
        public static extern IntPtr PDF417_address2();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_city")]
        public static extern IntPtr PDF417_city();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_state")]
        public static extern IntPtr PDF417_state();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_zip")]
        public static extern IntPtr PDF417_zip();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_title")]
        public static extern IntPtr PDF417_title();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_midname")]
        public static extern IntPtr PDF417_midname();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_dl")]
        public static extern IntPtr PDF417_dl();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_expdate")]
        public static extern IntPtr PDF417_expdate();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_dobyear")]
        public static extern IntPtr PDF417_dobyear();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_dobMMDD")]
        public static extern IntPtr PDF417_dobMMDD();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_height")]
        public static extern IntPtr PDF417_height();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_eyeColor")]
        public static extern IntPtr PDF417_eyeColor();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_sex")]
        public static extern IntPtr PDF417_sex();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_IssueDate_DL")]
        public static extern IntPtr PDF417_IssueDate_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_addr2P_DL")]
        public static extern IntPtr PDF417_addr2P_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_countryP_DL")]
        public static extern IntPtr PDF417_countryP_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_hairP_DL")]
        public static extern IntPtr PDF417_hairP_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_weight_DL")]
        public static extern IntPtr PDF417_weight_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_classP_DL")]
        public static extern IntPtr PDF417_classP_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_RestrictP_DL")]
        public static extern IntPtr PDF417_RestrictP_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_EndorsP_DL")]
        public static extern IntPtr PDF417_EndorsP_DL();

        [DllImport("WindowsCParsingLib.dll", EntryPoint = "PDF417_version_DL")]
        public static extern IntPtr PDF417_version_DL();


        /// <summary>
        /// Raw text of the last non-empty input; its length decides IsParsed.
        /// </summary>
        string _contents;
        /// <summary>
        /// Status code from the native parse call, where 0 means success for the Success property.
        /// </summary>
        int _result;
        string _firstName;
        string _lastName;
        string _address;
        string _address2;
        string _city;
        string _state;
        string _zip;
        string _title;
        string _midname;
        string _dl;
        string _expdate;
        string _dobyear;
        string _dobMMDD;
        string _height;
        string _eyeColor;
        string _sex;
        string _IssueDate_DL;
        string _addr2P_DL;
        string _countryP_DL;
        string _hairP_DL;
        string _weight_DL;
        string _classP_DL;
        string _RestrictP_DL;
        string _EndorsP_DL;
        string _version_DL;
        /// <summary>
        /// Taken from the license in the constructor and passed to the native parse call on every
        /// Parse.
        /// </summary>
        int qlmLicense_id;
        string qlmLicense_computerID;

        private const string libraryFilename = "WindowsCParsingLib.dll";

        /// <summary>
        /// Stores the license values before Clear runs, so every string field starts as "" and the
        /// status properties can be read before any parse.
        /// </summary>
        public LibraryPDF417(Qlm2BELLAVANLibrary.License license)
        {
            qlmLicense_computerID = license.ComputerID;
            qlmLicense_id = license.getID();
            Clear();
        }

        /// <summary>
        /// Resets every parsed field to "" and Result to 0, which leaves IsParsed and Success false
        /// until the next non-empty Parse.
        /// </summary>
        public void Clear()
        {
            _contents = "";
            _result = 0;
            _firstName = "";
            _lastName = "";
            _address = "";
            _address2 = "";
            _city = "";
            _state = "";
            _zip = "";
            _title = "";
            _midname = "";
            _dl = "";
            _expdate = "";
            _dobyear = "";
            _dobMMDD = "";
            _height = "";
            _eyeColor = "";
            _sex = "";
            _IssueDate_DL = "";
            _addr2P_DL = "";
            _countryP_DL = "";
            _hairP_DL = "";
            _weight_DL = "";
            _classP_DL = "";
            _RestrictP_DL = "";
            _EndorsP_DL = "";
            _version_DL = "";
        }

        /// <summary>
        /// Parses one barcode string and fills every field from the native library's getters in one
        /// pass.
        /// </summary>
        public void Parse(string contents)
        {
            // Empty input returns here without calling Clear, so the fields and Result from the
            // previous parse stay in place.
            if (contents.Length == 0)
            {
                return;
            }

            // Clearing first means a field the native library does not set is not left over from
            // an earlier scan.
            Clear();
            _contents = contents;

            // Encoding.ASCII yields one byte per character, so contents.Length equals the byte
            // count; for example, a 300-character scan gives a 300-byte buffer and buf_size 300.
            // Any non-ASCII character is replaced by '?' before the library sees it.
            _result = PDF417_Parse417(Encoding.ASCII.GetBytes(contents), contents.Length, qlmLicense_id, GlobalVars.productID, GlobalVars.majorVersion, GlobalVars.minorVersion);
            // Each getter call is followed at once by Marshal.PtrToStringAnsi, which copies the
            // native string into a managed one; a zero pointer would give null here instead of "".
            IntPtr ptr = PDF417_firstName();
            _firstName = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_lastName();
            _lastName = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_address();
            _address = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_address2();
            _address2 = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_city();
            _city = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_state();
            _state = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_zip();
            _zip = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_midname();
            _midname = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_title();
            _title = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_dl();
            _dl = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_expdate();
            _expdate = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_dobyear();
            _dobyear = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_dobMMDD();
            _dobMMDD = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_height();
            _height = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_eyeColor();
            _eyeColor = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_sex();
            _sex = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_IssueDate_DL();
            _IssueDate_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_addr2P_DL();
            _addr2P_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_countryP_DL();
            _countryP_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_hairP_DL();
            _hairP_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_weight_DL();
            _weight_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_classP_DL();
            _classP_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_RestrictP_DL();
            _RestrictP_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_EndorsP_DL();
            _EndorsP_DL = Marshal.PtrToStringAnsi(ptr);
            ptr = PDF417_version_DL();
            _version_DL = Marshal.PtrToStringAnsi(ptr);
        }

        public string Contents { get { return _contents; } }
        /// <summary>
        /// True after any non-empty Parse, even when the native library reported an error.
        /// </summary>
        public bool IsParsed { get { return _contents.Length > 0; } }
        public int Result { get { return _result; } }
        /// <summary>
        /// Requires both a parsed input and a native status of 0; a nonzero status with non-empty
        /// contents gives IsParsed true but Success false.
        /// </summary>
        public bool Success { get { return IsParsed && _result == 0; } }

        /// <summary>
        /// Builds a three-line summary from the name, street address and city/state/zip fields, or
        /// "" when the last parse did not succeed.
        /// </summary>
        public string FullInfo
        {
            get
            {
                if (!Success)
                {
                    return "";
                }

                // With City "X", State "Y" and Zip "Z", the third line reads "X, Y Z"; Address2
                // and the middle name are not included.
                return FirstName + " " + LastName +
                    "\n" + Address +
                    "\n" + City + ", " + State + " " + Zip;
            }
        }

        /// <summary>
        /// These properties return the stored copies without calling the native library again, so
        /// they stay stable until the next Parse or Clear.
        /// </summary>
        public string FirstName { get { return _firstName; } }
        public string LastName { get { return _lastName; } }
        public string Address { get { return _address; } }
        public string Address2 { get { return _address2; } }
        public string City { get { return _city; } }
        public string State { get { return _state; } }
        public string Zip { get { return _zip; } }
        public string Title { get { return _title; } }
        public string Midname { get { return _midname; } }
        public string Dl { get { return _dl; } }
        public string Expdate { get { return _expdate; } }
        public string Dobyear { get { return _dobyear; } }
        public string DobMMDD { get { return _dobMMDD; } }
        public string Height { get { return _height; } }
        public string EyeColor { get { return _eyeColor; } }
        public string Sex { get { return _sex; } }
        public string IssueDate_DL { get { return _IssueDate_DL; } }
        public string Addr2P_DL { get { return _addr2P_DL; } }
        public string CountryP_DL { get { return _countryP_DL; } }
        public string HairP_DL { get { return _hairP_DL; } }
        public string Weight_DL { get { return _weight_DL; } }
        public string ClassP_DL { get { return _classP_DL; } }
        public string RestrictP_DL { get { return _RestrictP_DL; } }
        public string EndorsP_DL { get { return _EndorsP_DL; } }
        public string Version_DL { get { return _version_DL; } }


        /// <summary>
        /// Runs Parse and returns the results under the key names the rest of the program uses; it
        /// does not check Success, so a failed parse still gives a full dictionary of whatever the
        /// fields hold.
        /// </summary>
        public Dictionary<string, string> PDF417Process(string input)
        {
            // Because Parse skips empty input, an empty string here returns the values from the
            // previous parse.
            Parse(input);
            // Holds 26 keys, with Rank and Race always "". DOB joins month-day before the year, so
            // DobMMDD "0415" and Dobyear "1980" give "04151980".
            Dictionary<string, string> resultDic = new Dictionary<string, string>()
            {
                { "State", State },
                { "City", City },
                { "Address", Address },
                { "FirstName", FirstName },
                { "MidName", Midname },
                { "LastName", LastName },
                { "Title", Title },
                { "Zipcode", Zip },
                { "DOB", DobMMDD + Dobyear },
                { "DOBMMDD", DobMMDD },
                { "DOBYEAR", Dobyear },
                { "Exp", Expdate },
                { "Ht", Height },
                { "Wt", Weight_DL },
                { "Sex", Sex },
                { "Hair", HairP_DL },
                { "Eye", EyeColor },
                { "Class", ClassP_DL },
                { "Restrict", RestrictP_DL },
                { "Endors", EndorsP_DL },
                { "ID", Dl },
                { "Rank", "" }, //unused
                { "Country", CountryP_DL },
                { "Address2", Address2 },
                { "Issued", IssueDate_DL },
                { "Race", "" }  //unused            
            };
            // Each call builds a new dictionary, so callers may change it without affecting the
            // stored fields.
            return resultDic;
        }
    }
}
