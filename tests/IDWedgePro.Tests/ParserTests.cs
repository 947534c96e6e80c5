using Xunit;

namespace IDWedgePro.Tests
{
    public class ParserTests
    {
        [Fact]
        public void LicensedBarcodeParserReportsProblemsAsFlags()
        {
            int problem = PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DAG2300 WEST BROAD STREET\n", "")));
            Assert.Equal(PDFDLL.BarcodeProblem.BAD_ADDR_HOME, (PDFDLL.BarcodeProblem)problem);
            Assert.Equal((int)PDFDLL.BarcodeProblem.UNKNOWN_CARD, PDFDLL.Barcode.Parse417(Samples.Bytes("XYZ NOT A LICENCE")));
        }

        [Fact]
        public void TrialBarcodeParserFallsBackAndFlagsWhatIsMissing()
        {
            // DAN stands in for a missing DAI; with neither state tag the state bit stays.
            string data = Samples.Aamva.Replace("DAIRICHMOND", "DANRICHMOND").Replace("DAJVA\n", "");
            Assert.Equal(0x10, new PdfLibTest.Barcode().Parse417(Samples.Bytes(data)));
            Assert.Equal("RICHMOND", PdfLibTest.Barcode.City_DL);
            Assert.Equal(0x800, new PdfLibTest.Barcode().Parse417(Samples.Bytes("XYZ NOT A LICENCE")));
        }

        [Fact]
        public void TrialMagstripeParserRejectsCardsAndBrokenSwipes()
        {
            Assert.Equal(0x56, new MagLibTest.Magstripe().ParseDL(Samples.Bytes(Samples.CreditCard)));
            Assert.Equal(2, new MagLibTest.Magstripe().ParseDL(Samples.Bytes("%NO END SENTINELS")));
        }
    }
}
