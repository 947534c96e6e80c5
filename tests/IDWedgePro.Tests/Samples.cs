using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDWedgePro.Tests
{
    /// <summary>
    /// Scans made for the tests, and the ways into the form that the program itself uses.
    /// </summary>
    static class Samples
    {
        // An AAMVA licence barcode; the second byte is the field delimiter.
        public const string Aamva = "@\n\x1e\rANSI 636000030002DL00410278ZV03190008DLDAQT64235789\nDCSSAMPLE\nDACMICHAEL\nDADJOHN\n" +
            "DBB06061986\nDBA12102024\nDBD06062016\nDBC1\nDAU068 in\nDAYBRO\nDAG2300 WEST BROAD STREET\nDAIRICHMOND\nDAJVA\n" +
            "DAK232690000  \nDCAD\nDCBK\nDCDH\nDCGUSA\n\r";

        // A magnetic licence: track 1 state, city, name, address; track 2 IIN, licence number and dates.
        public const string MagLicense = "%VARICHMOND^SAMPLE$MICHAEL$JOHN^2300 WEST BROAD ST^?;6360001234567890=241219860606=?%!!23269      D               M511180BROBLK?";

        // A payment card with an empty track 3.
        public const string CreditCard = "%B4111111111111111^DOE/JANE^2512101000000000000?;4111111111111111=25121010000000000000?;?";

        public static byte[] Bytes(string s) { return Encoding.ASCII.GetBytes(s); }

        /// <summary>
        /// The form as the program makes it, with its window handle and without message boxes.
        /// </summary>
        public static MainForm Form(bool licensed)
        {
            MainForm form = new MainForm(licensed ? 7u : 0u, !licensed);
            IntPtr handle = form.Handle;
            Set(form, "disableMsg", true);
            return form;
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        public static string Text(MainForm form, string box)
        {
            return ((Control)Get(form, box)).Text;
        }

        /// <summary>
        /// Makes the database file beside the program (the test host) anew from its shipped schema.
        /// </summary>
        public static string FreshDatabase(string name)
        {
            string path = Path.Combine(Application.StartupPath, name + ".sdf");
            File.Delete(path);
            File.Copy(name + ".sql", Path.Combine(Application.StartupPath, name + ".sql"), true);
            return path;
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "idwedge-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
