/*
 * Calls the three parsers directly. The licensed PDFDLL.Barcode.Parse417 returns a BarcodeProblem
 * value and leaves its results in static fields such as Last_DL. The trial PdfLibTest.Barcode and
 * MagLibTest.Magstripe return numeric flags. Because the licensed results are static, each check
 * reads them straight after the Parse417 call that set them.
 */
using Xunit;

namespace IDWedgePro.Tests
{
    public class ParserTests
    {
        [Fact]
        public void LicensedBarcodeParserReportsProblemsAsFlags()
        {
            // With the home address line removed, the only problem reported is BAD_ADDR_HOME.
            int problem = PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DAG2300 WEST BROAD STREET\n", "")));
            Assert.Equal(PDFDLL.BarcodeProblem.BAD_ADDR_HOME, (PDFDLL.BarcodeProblem)problem);
            Assert.Equal((int)PDFDLL.BarcodeProblem.UNKNOWN_CARD, PDFDLL.Barcode.Parse417(Samples.Bytes("XYZ NOT A LICENCE")));
        }

        [Fact]
        public void LicensedBarcodeParserSplitsNames()
        {
            // A last or common name ending in I is no suffix.
            PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DCSSAMPLE", "DCSSAMPLE DAVI")));
            Assert.Equal("SAMPLE DAVI", PDFDLL.Barcode.Last_DL);
            Assert.Equal("", PDFDLL.Barcode.Title_DL);
            // DCT carries both given names in one field in place of DAC and DAD, and LEVI is not
            // taken as a title either.
            PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DACMICHAEL\nDADJOHN\n", "DCTDAVID LEVI\n")));
            Assert.Equal("", PDFDLL.Barcode.Title_DL);
            // A one-word full name is the last name.
            Assert.NotEqual((int)PDFDLL.BarcodeProblem.UNKNOWN_CARD, PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DCSSAMPLE\nDACMICHAEL\nDADJOHN\n", "DAAMADONNA\n"))));
            Assert.Equal("MADONNA", PDFDLL.Barcode.Last_DL);
        }

        [Fact]
        public void LicensedBarcodeParserReadsEachFieldWhole()
        {
            // Oregon's mailing address and NL's provincial eye colour replace longer values.
            PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DAJVA", "DAJOR").Replace("DCAD", "DAL1 MAIN ST\nDCAD")));
            // The DAL line is read whole into the second address line.
            Assert.Equal("1 MAIN ST", PDFDLL.Barcode.Addr2_DL);
            PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DAJVA", "DAJNL").Replace("DAYBRO", "DAYUNKNOWN").Replace("DCAD", "ZNDBL\nDCAD")));
            Assert.Equal("BL", PDFDLL.Barcode.Eye_DL);
            // A scrambled card with a long tail, and a labelled card whose number holds the issue date.
            string scrambled = Samples.Aamva.Replace("@\n\x1e\rANSI 636000", "@\n\x1c\rANSI 636035") + "HMK" + new string('A', 210);
            Assert.NotEqual((int)PDFDLL.BarcodeProblem.UNKNOWN_CARD, PDFDLL.Barcode.Parse417(Samples.Bytes(scrambled)));
            Assert.Equal("SAMPLE", PDFDLL.Barcode.Last_DL);
            PDFDLL.Barcode.Parse417(Samples.Bytes("LName:DOE\rFName:JANE\rHt:5-06\rEye:BRO\rSex:F\rEDate:03-15-2030\rDOB:03-15-1990\rIDate:01-02-2020\r"));
            // The number is built from the issue date, 01-02-2020 as 20200102, followed by 0315,
            // the month and day shared by the birth and expiry dates.
            Assert.Equal("202001020315", PDFDLL.Barcode.Dl_DL);
        }

        [Fact]
        public void TrialBarcodeParserFallsBackAndFlagsWhatIsMissing()
        {
            // DAN stands in for a missing DAI; with neither state tag the state bit stays.
            string data = Samples.Aamva.Replace("DAIRICHMOND", "DANRICHMOND").Replace("DAJVA\n", "");
            // The result is exactly 0x10, so no other field is flagged, and City_DL holds the DAN
            // value.
            Assert.Equal(0x10, new PdfLibTest.Barcode().Parse417(Samples.Bytes(data)));
            Assert.Equal("RICHMOND", PdfLibTest.Barcode.City_DL);
            // Unrecognised data gives 0x800 from the trial parser.
            Assert.Equal(0x800, new PdfLibTest.Barcode().Parse417(Samples.Bytes("XYZ NOT A LICENCE")));
        }

        [Fact]
        public void TrialMagstripeParserRejectsCardsAndBrokenSwipes()
        {
            // The licence magstripe parser turns away a payment card with 0x56 and a swipe without
            // end sentinels with 2.
            Assert.Equal(0x56, new MagLibTest.Magstripe().ParseDL(Samples.Bytes(Samples.CreditCard)));
            Assert.Equal(2, new MagLibTest.Magstripe().ParseDL(Samples.Bytes("%NO END SENTINELS")));
        }
    }
}
