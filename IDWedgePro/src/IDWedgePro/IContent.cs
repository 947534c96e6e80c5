/*
 * Declares a contract for one holder of scan results: settable text fields for identity document
 * data, payment card data and a one-dimensional barcode, plus read-only scanner and connection
 * status strings. It also declares ClearData and RequestImage, both with no parameters and no
 * return value.
 */
namespace IDWedgePro
{
    public interface IContent
    {
        void ClearData();

        void RequestImage();

        string Title { get; set; }

        string FirstName { get; set; }

        string MiddleName { get; set; }

        string LastName { get; set; }

        string Address { get; set; }

        string City { get; set; }

        string State { get; set; }

        string Zip { get; set; }

        string DOB { get; set; }

        string EXP { get; set; }

        string HeightValue { get; set; }

        string Weight { get; set; }

        string Sex { get; set; }

        string Hair { get; set; }

        string Eye { get; set; }

        string Class { get; set; }

        string Restrict { get; set; }

        string Endors { get; set; }

        string DobMMDD { get; set; }

        string DobYear { get; set; }

        string ID { get; set; }

        string Rank { get; set; }

        string CC_First { get; set; }

        string CC_Last { get; set; }

        string CC_Pan { get; set; }

        string CC_Exp { get; set; }

        string OneDimBarcode { get; set; }

        string DocIssDate { get; set; }

        /// <summary>
        /// Scanner identity and status members have only getters, so callers going through this
        /// interface cannot assign them.
        /// </summary>
        string ScannerSN { get; }

        string ScannerModel { get; }

        string SoftwareVersion { get; }

        string SerialStatus { get; }

        string USBStatus { get; }

        string Country { get; set; }

        /// <summary>
        /// Both images are held as strings, not byte arrays.
        /// </summary>
        string ImageContent { get; set; }

        string FaceImageContent { get; set; }

        string PreviousContent { get; set; }
    }
}
