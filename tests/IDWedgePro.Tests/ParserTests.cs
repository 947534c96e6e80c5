using Xunit;

namespace IDWedgePro.Tests
{
    public class ParserTests
    {
        [Fact]
        public void LicensedBarcodeParserReadsTheLicence()
        {
            int problem = PDFDLL.Barcode.Parse417(Samples.Bytes(Samples.Aamva));
            System.Console.WriteLine("P=" + problem + " F=" + PDFDLL.Barcode.First_DL + " L=" + PDFDLL.Barcode.Last_DL + " M=" + PDFDLL.Barcode.Mid_DL + " A=" + PDFDLL.Barcode.Addr_DL + " C=" + PDFDLL.Barcode.City_DL + " S=" + PDFDLL.Barcode.State_DL + " Z=" + PDFDLL.Barcode.Zip_DL + " D=" + PDFDLL.Barcode.Dl_DL + " E=" + PDFDLL.Barcode.Exp_DL + " DOB=" + PDFDLL.Barcode.DobMMDD_DL + "/" + PDFDLL.Barcode.DobYear_DL + " H=" + PDFDLL.Barcode.Height_DL + " Eye=" + PDFDLL.Barcode.Eye_DL + " Sex=" + PDFDLL.Barcode.Sex_DL + " Iss=" + PDFDLL.Barcode.DocIssDate_DL + " Co=" + PDFDLL.Barcode.Country_DL);
            Assert.Equal(0, problem);
        }

        [Fact]
        public void MagstripeParsers()
        {
            int p1 = MagDLL.Magstripe.Check_Valid_DL_swipe(Samples.Bytes(";6360001234567890=2412"));
            MagBuffer.Divider.Divide3(Samples.Bytes(Samples.MagLicense));
            int p = MagDLL.Magstripe.ParseDL(MagBuffer.Divider.Track1, MagBuffer.Divider.Track2, MagBuffer.Divider.Track3);
            System.Console.WriteLine("P=" + p + " F=" + MagDLL.Magstripe.firstnameP_DL + " L=" + MagDLL.Magstripe.lastnameP_DL + " M=" + MagDLL.Magstripe.midnameP_DL + " A=" + MagDLL.Magstripe.addrP_DL + " C=" + MagDLL.Magstripe.cityP_DL + " S=" + MagDLL.Magstripe.stateP_DL + " Z=" + MagDLL.Magstripe.zipP_DL + " D=" + MagDLL.Magstripe.dlP_DL + " E=" + MagDLL.Magstripe.expP_DL + " DOB=" + MagDLL.Magstripe.dobMMDDP_DL + "/" + MagDLL.Magstripe.dobyearP_DL + " H=" + MagDLL.Magstripe.HeightP_DL + " W=" + MagDLL.Magstripe.WeightP_DL + " Sex=" + MagDLL.Magstripe.SexP_DL + " Eye=" + MagDLL.Magstripe.EyeP_DL + " hair=" + MagDLL.Magstripe.HairP_DL);
            MagBuffer.Divider.Divide3(Samples.Bytes(Samples.CreditCard));
            p = MagDLL.Magstripe.ParseDL(MagBuffer.Divider.Track1, MagBuffer.Divider.Track2, MagBuffer.Divider.Track3);
            System.Console.WriteLine("CC P=" + p + " " + MagDLL.Magstripe.firstname_CC + "|" + MagDLL.Magstripe.lastname_CC + "|" + MagDLL.Magstripe.PAN_CC + "|" + MagDLL.Magstripe.EXPMM_CC + "|" + MagDLL.Magstripe.EXPYY_CC);
        }
    }
}
