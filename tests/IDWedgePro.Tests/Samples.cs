using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDWedgePro.Tests
{
    /// <summary>
    /// Scans made for the tests.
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
    }
}
