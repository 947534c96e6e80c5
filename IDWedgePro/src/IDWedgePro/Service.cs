using System;
using System.ServiceModel;

namespace IDWedgePro
{
    /// <summary>
    /// The web service over the running form's last scan.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class Service : IService
    {
        private readonly MainForm _form;

        public Service(MainForm form)
        {
            _form = form;
        }

        /// <summary>
        /// The last scan's fields, then the images RequestImage stored, pipe-separated. A repeat
        /// (no new scan and the same content as the last answer) gives an empty string.
        /// </summary>
        public string ReceiveDetails()
        {
            IContent c = _form;
            string details = String.Join("|", new[]
            {
                c.Title, c.FirstName, c.MiddleName, c.LastName, c.Address, c.City, c.State, c.Zip, c.DOB, c.EXP,
                c.HeightValue, c.Weight, c.Sex, c.Hair, c.Eye, c.Class, c.Restrict, c.Endors, c.DobMMDD, c.DobYear,
                c.ID, c.Rank, c.CC_First, c.CC_Last, c.CC_Pan, c.CC_Exp, c.OneDimBarcode, c.DocIssDate, c.Country,
                c.ImageContent, c.FaceImageContent
            });
            bool repeat = !_form.newScanForWCF && details == c.PreviousContent;
            _form.newScanForWCF = false;
            c.PreviousContent = details;
            return repeat ? String.Empty : details;
        }

        public void ClearData()
        {
            _form.ClearData();
        }

        public void RequestImage()
        {
            _form.RequestImage();
        }

        public string ReceiveScannerInfo()
        {
            return _form.ScannerSN + "|" + _form.ScannerModel;
        }
    }
}
