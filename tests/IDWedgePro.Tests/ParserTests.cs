using Xunit;

namespace IDWedgePro.Tests
{
    public class ParserTests
    {
        [Fact]
        public void LicensedBarcodeParserReadsTheLicence()
        {
            Assert.Equal(0, PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva)));
            Assert.Equal("MICHAEL", PDFDLL.Barcode.First_DL);
            Assert.Equal("SAMPLE", PDFDLL.Barcode.Last_DL);
            Assert.Equal("2300 WEST BROAD STREET", PDFDLL.Barcode.Addr_DL);
            Assert.Equal("VA", PDFDLL.Barcode.State_DL);
            Assert.Equal("T64235789", PDFDLL.Barcode.Dl_DL);
            Assert.Equal("20241210", PDFDLL.Barcode.Exp_DL);
            Assert.Equal("0606", PDFDLL.Barcode.DobMMDD_DL);
            Assert.Equal("1986", PDFDLL.Barcode.DobYear_DL);
        }

        [Fact]
        public void LicensedBarcodeParserReportsProblemsAsFlags()
        {
            int problem = PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva.Replace("DAG2300 WEST BROAD STREET\n", "")));
            Assert.Equal(PDFDLL.BarcodeProblem.BAD_ADDR_HOME, (PDFDLL.BarcodeProblem)problem);
            Assert.Equal((int)PDFDLL.BarcodeProblem.UNKNOWN_CARD, PDFDLL.Barcode.Parse417(Samples.Bytes("XYZ NOT A LICENCE")));
        }

        [Fact]
        public void TrialBarcodeParserReadsAddressCityAndStateAndFillsSamples()
        {
            Assert.Equal(0, new PdfLibTest.Barcode().Parse417(Samples.Bytes(Samples.Aamva)));
            Assert.Equal("2300 WEST BROAD STREET", PdfLibTest.Barcode.Addr_DL);
            Assert.Equal("RICHMOND", PdfLibTest.Barcode.City_DL);
            Assert.Equal("VA", PdfLibTest.Barcode.State_DL);
            Assert.Equal("Token", PdfLibTest.Barcode.First_DL);
            Assert.Equal("0123456789", PdfLibTest.Barcode.Dl_DL);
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
        public void TrialMagstripeParserSplitsTracksAndReadsTrackOne()
        {
            Assert.Equal(0, new MagLibTest.Magstripe().ParseDL(Samples.Bytes(Samples.MagLicense)));
            Assert.Equal("%VARICHMOND^SAMPLE$MICHAEL$JOHN^2300 WEST BROAD ST^?", MagLibTest.Magstripe.track1);
            Assert.Equal(";6360001234567890=241219860606=?", MagLibTest.Magstripe.track2);
            Assert.Equal("VA", MagLibTest.Magstripe.stateP_DL);
            Assert.Equal("RICHMOND", MagLibTest.Magstripe.cityP_DL);
            Assert.Equal("2300 WEST BROAD ST", MagLibTest.Magstripe.addrP_DL);
            Assert.Equal("Token", MagLibTest.Magstripe.firstnameP_DL);
        }

        [Fact]
        public void TrialMagstripeParserRejectsCardsAndBrokenSwipes()
        {
            Assert.Equal(0x56, new MagLibTest.Magstripe().ParseDL(Samples.Bytes(Samples.CreditCard)));
            Assert.Equal(2, new MagLibTest.Magstripe().ParseDL(Samples.Bytes("%NO END SENTINELS")));
        }

        [Fact]
        public void LicensedMagstripeParserReadsLicencesAndCreditCards()
        {
            MagBuffer.Divider.Divide3(Samples.Bytes(Samples.MagLicense));
            Assert.Equal(0, MagDLL.Magstripe.ParseDL(MagBuffer.Divider.Track1, MagBuffer.Divider.Track2, MagBuffer.Divider.Track3));
            Assert.Equal("MICHAEL", MagDLL.Magstripe.firstnameP_DL);
            Assert.Equal("SAMPLE", MagDLL.Magstripe.lastnameP_DL);
            Assert.Equal("1234567890", MagDLL.Magstripe.dlP_DL);
            Assert.Equal("23269", MagDLL.Magstripe.zipP_DL);

            MagBuffer.Divider.Divide3(Samples.Bytes(Samples.CreditCard));
            Assert.Equal(0, MagDLL.Magstripe.ParseDL(MagBuffer.Divider.Track1, MagBuffer.Divider.Track2, MagBuffer.Divider.Track3));
            Assert.Equal("JANE", MagDLL.Magstripe.firstname_CC);
            Assert.Equal("DOE", MagDLL.Magstripe.lastname_CC);
            Assert.Equal("4111111111111111", MagDLL.Magstripe.PAN_CC);
            Assert.Equal("25", MagDLL.Magstripe.EXPYY_CC);
            Assert.Equal("12", MagDLL.Magstripe.EXPMM_CC);
        }

        [Fact]
        public void LongNamesComeFromTheCodesAndUnknownCodesStay()
        {
            Assert.Equal("Virginia", VariableModifiers.GetLongStateName("VA"));
            Assert.Equal("Ontario", VariableModifiers.GetLongStateName("ON"));
            Assert.Equal("Canada", VariableModifiers.GetLongCountryName("CAN"));
            Assert.Equal("UTO", VariableModifiers.GetLongCountryName("UTO"));
        }
    }
}
