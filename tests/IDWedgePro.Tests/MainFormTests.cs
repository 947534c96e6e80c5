/*
 * Drives MainForm the way scans reach it. ProcessScan takes a card type index (0 licence barcode,
 * 1 magnetic licence, 2 payment card, 3 custom magnetic card, 4 one-dimensional barcode), and
 * ProcessSerialData takes no index. ProcessImage handles photos, and the private DataCallback and
 * EventCallback, reached by reflection, take document reader input. Samples.Form makes each form
 * licensed or in trial mode, and results are read back from private text boxes and fields. The
 * image test needs ProcessScan before ProcessImage, and Service reads whatever the form holds
 * last.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MMM.Readers;
using Xunit;

namespace IDWedgePro.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void LicenceBarcodeGoesThroughTheTrialOrTheLicensedParser()
        {
            // In trial mode the licence barcode goes through the trial parser. City, state and
            // address come through, but the first name shows "Token" and the number "0123456789",
            // while the raw barcode still lands in txtPDF.
            MainForm trial = Samples.Form(false);
            trial.ProcessScan(Samples.Bytes(Samples.Aamva), 0);
            Assert.Equal("Token", Samples.Text(trial, "txtFirstName"));
            Assert.Equal("2300 WEST BROAD STREET", Samples.Text(trial, "txtAddress"));
            Assert.Equal("RICHMOND", Samples.Text(trial, "txtCity"));
            Assert.Equal("VA", Samples.Text(trial, "txtState"));
            Assert.Equal("0123456789", Samples.Text(trial, "txtID"));
            Assert.Contains("DAQT64235789", Samples.Text(trial, "txtPDF"));

            MainForm licensed = Samples.Form(true);
            licensed.ProcessScan(Samples.Bytes(Samples.Aamva), 0);
            Assert.Equal("MICHAEL", Samples.Text(licensed, "txtFirstName"));
            Assert.Equal("SAMPLE", Samples.Text(licensed, "txtLastName"));
            Assert.Equal("VA", Samples.Text(licensed, "txtState"));
            Assert.Equal("T64235789", Samples.Text(licensed, "txtID"));
            Assert.Equal("06061986", Samples.Text(licensed, "txtDOB"));
            // The licensed parser keeps the birth date as sent (06061986) but turns DBA12102024
            // into the year-first 20241210.
            Assert.Equal("20241210", Samples.Text(licensed, "txtEXP"));
        }

        [Fact]
        public void MagneticLicenceFillsFieldsAndTracks()
        {
            MainForm trial = Samples.Form(false);
            // Type 1 reads the magnetic licence. In trial mode the raw tracks go to txtMag1 and
            // txtMag2 with their sentinels.
            trial.ProcessScan(Samples.Bytes(Samples.MagLicense), 1);
            Assert.Equal("RICHMOND", Samples.Text(trial, "txtCity"));
            Assert.Equal("Token", Samples.Text(trial, "txtFirstName"));
            Assert.Equal("VA", Samples.Text(trial, "txtState"));
            Assert.Equal("2300 WEST BROAD ST", Samples.Text(trial, "txtAddress"));
            Assert.Equal("%VARICHMOND^SAMPLE$MICHAEL$JOHN^2300 WEST BROAD ST^?", Samples.Text(trial, "txtMag1"));
            Assert.Equal(";6360001234567890=241219860606=?", Samples.Text(trial, "txtMag2"));

            MainForm licensed = Samples.Form(true);
            licensed.ProcessScan(Samples.Bytes(Samples.MagLicense), 1);
            Assert.Equal("MICHAEL", Samples.Text(licensed, "txtFirstName"));
            Assert.Equal("SAMPLE", Samples.Text(licensed, "txtLastName"));
            // The number is track 2's digits after the six-digit 636000 prefix, and the zip comes
            // from track 3's !!23269.
            Assert.Equal("1234567890", Samples.Text(licensed, "txtID"));
            Assert.Equal("23269", Samples.Text(licensed, "txtZip"));
            // A health card's sex follows the service code, before the birth date.
            licensed.ProcessScan(Samples.Bytes("%B6100541234567890^DOE/JANE^2612520219900315?;6100541234567890=2612?"), 1);
            Assert.Equal("F", Samples.Text(licensed, "txtSex"));
        }

        [Fact]
        public void CreditCardIsReadOnlyWhenLicensed()
        {
            MainForm licensed = Samples.Form(true);
            // Type 2 reads the payment card only when licensed. The track's year-first 2512 expiry
            // is stored month-first as 1225.
            licensed.ProcessScan(Samples.Bytes(Samples.CreditCard), 2);
            Assert.Equal("4111111111111111", Samples.Text(licensed, "txtPAN"));
            Assert.Equal("JANE", Samples.Text(licensed, "txtFirstCreditCard"));
            Assert.Equal("DOE", Samples.Text(licensed, "txtLastCreditCard"));
            Assert.Equal("1225", licensed.CC_Exp);

            MainForm trial = Samples.Form(false);
            trial.ProcessScan(Samples.Bytes(Samples.CreditCard), 2);
            // In trial mode no card field is filled, only the raw track 1.
            Assert.Equal("", Samples.Text(trial, "txtPAN"));
            Assert.StartsWith("%B4111111111111111^DOE/JANE^", Samples.Text(trial, "txtMag1"));
        }

        [Fact]
        public void CustomMagneticCardAndOneDimensionalBarcodeShowTheirData()
        {
            MainForm form = Samples.Form(false);
            // The three tracks are split at their sentinels and keep them.
            form.ProcessScan(Samples.Bytes("%MEMBER 0042 GOLD?;0042=7788?;99001?"), 3);
            Assert.Equal("%MEMBER 0042 GOLD?", Samples.Text(form, "txtMag1"));
            Assert.Equal(";99001?", Samples.Text(form, "txtMag3"));
            form.ProcessScan(Samples.Bytes("012345678905\r"), 4);
            Assert.Equal("012345678905", Samples.Text(form, "txt1DBarcode"));
            Assert.Equal("012345678905", form.OneDimBarcode);
        }

        [Fact]
        public void DeviceDataIsToldApartByItsPrefixes()
        {
            MainForm form = Samples.Form(true);
            // No type index is given, so each sample's leading characters must pick the parser;
            // successive scans overwrite the same ID box.
            form.ProcessSerialData(Samples.Bytes(Samples.CreditCard));
            Assert.Equal("4111111111111111", Samples.Text(form, "txtPAN"));
            form.ProcessSerialData(Samples.Bytes(Samples.MagLicense));
            Assert.Equal("1234567890", Samples.Text(form, "txtID"));
            form.ProcessSerialData(Samples.Bytes(Samples.Aamva));
            Assert.Equal("T64235789", Samples.Text(form, "txtID"));
            form.ProcessSerialData(Samples.Bytes("9780201379624"));
            Assert.Equal("9780201379624", Samples.Text(form, "txt1DBarcode"));
        }

        [Fact]
        public void ScansSaveTheImageLogLineAndDataFileEvenWhenTheShareFails()
        {
            // Both database files are rebuilt from their schema before the Export form and its
            // formula are added.
            Samples.FreshDatabase("IDScanner");
            Samples.FreshDatabase("SuperIDWedge");
            DatabaseUpdater.CheckForUpdates();
            FormulaDBO store = new FormulaDBO();
            int formID = store.HandleForm(new FormBO { Name = "Export", ProcessCaption = "Export" });
            // This enabled driver-licence formula writes the number, last name and saved image
            // path, comma-separated, which is what scans.txt must hold.
            store.HandleFormula(new FormulaBO { Description = "Export", FormID = formID, CardTypeID = (int)CardType.DriverLicense, Formula = "D#;#[,]#;#L#;#[,]#;#IMGLIC", Enabled = true });

            string folder = Samples.TempFolder();
            string image = Path.Combine(folder, "card.png");
            new Bitmap(40, 30).Save(image);
            MainForm form = Samples.Form(true);
            // These private switches turn on image saving, the log, the data file written after
            // the photo, and both UNC copies. The test sets no share path, so the local writes
            // must not depend on one.
            foreach (string flag in new[] { "saveImage", "WriteToFile", "SaveDataFile", "SaveDataFileAfterPhoto", "DataFileAppend", "DataUseDLFormula", "ImageUNCEnabled", "DataFileUNCEnabled" })
            {
                Samples.Set(form, flag, true);
            }
            // The test does not create the images folder, so the form must create it before
            // saving.
            Samples.Set(form, "folderPath", Path.Combine(folder, "images"));
            Samples.Set(form, "ImageExtension", "png");
            Samples.Set(form, "FolderToWriteInto", Samples.TempFolder());
            Samples.Set(form, "DataFileFolder", folder);
            Samples.Set(form, "DataFileNameFormat", "FixedFileName");
            Samples.Set(form, "DataFileName", "scans");
            Samples.Set(form, "DataFormulaName", "Export");
            Samples.Set(form, "FileNameToWriteTo", "scans.log");

            form.ProcessScan(Samples.Bytes(Samples.Aamva), 0);
            // The image must follow the scan. The saved name comes from the scanned last and first
            // names (SAMPLEMICHAEL_), and the path is kept in the static ImgLicense.
            form.ProcessImage(image);

            string saved = Assert.Single(Directory.GetFiles(Path.Combine(folder, "images")));
            Assert.StartsWith("SAMPLEMICHAEL_", Path.GetFileName(saved));
            Assert.Equal(saved, MainForm.ImgLicense);
            // Saved after the photo, the data file carries this scan's image path.
            Assert.Equal("T64235789,SAMPLE," + saved, File.ReadAllText(Path.Combine(folder, "scans.txt")).Trim());
            string log = File.ReadAllText(Path.Combine((string)Samples.Get(form, "FolderToWriteInto"), "scans.log"));
            // The log line is pipe-separated: the number twice, then the full name with the middle
            // name, then the address as the barcode spelled it.
            Assert.StartsWith("T64235789|T64235789|MICHAEL JOHN SAMPLE|2300 WEST BROAD STREET|RICHMOND|VA|", log);
            Assert.Contains("|VIRGINIA_12||United States|", log);
        }

        [Fact]
        public void WebServiceServesTheScanOnceAndClearsIt()
        {
            MainForm form = Samples.Form(true);
            Service service = new Service(form);
            form.ProcessScan(Samples.Bytes(Samples.Aamva), 0);
            // ReceiveDetails returns the last scan's fields joined by pipes, starting with an
            // empty field. It clears them once read, so the second call gets nothing.
            Assert.StartsWith("|MICHAEL|JOHN|SAMPLE|2300 WEST BROAD STREET|RICHMOND|VA|", service.ReceiveDetails());
            Assert.Equal("", service.ReceiveDetails());
            string image = Path.Combine(Samples.TempFolder(), "card.png");
            new Bitmap(40, 30).Save(image);
            form.ProcessImage(image);
            service.RequestImage();
            // The scanned image goes out as base64 JPEG after the fields.
            Assert.Contains("|/9j/", service.ReceiveDetails());
            service.ClearData();
            Assert.DoesNotContain("MICHAEL", service.ReceiveDetails());
            Samples.Set(form, "serialNumber", "SN-9");
            Samples.Set(form, "scannerModel", "Serial");
            // Scanner info is the serial number and model joined by a pipe, read from private
            // fields at call time.
            Assert.Equal("SN-9|Serial", service.ReceiveScannerInfo());
        }

        /// <summary>
        /// Builds a valid passport codeline with two-digit birth and expiry years, as the reader
        /// reports them.
        /// </summary>
        private static CodelineData Passport(int birthYear, int expiryYear)
        {
            return new CodelineData
            {
                Data = "P<UTOERIKSSON<<ANNA<MARIA", DocType = "PASSPORT", Forename = "ANNA MARIA", Surname = "ERIKSSON", Sex = "F",
                DocNumber = "L898902C3", Nationality = "UTO", IssuingState = "UTO", CodelineValidationResult = CheckDigitResult.VALID,
                DateOfBirth = new CodelineDate { Year = birthYear, Month = 8, Day = 2 },
                ExpiryDate = new CodelineDate { Year = expiryYear, Month = 4, Day = 15 }
            };
        }

        [Fact]
        public void ReaderMrzDatesTakeTheirCenturyFromCutOffs()
        {
            // Birth and expiry years use different cut-offs. Birth year 74 becomes 1974, but 7 and
            // 24 become 2007 and 2024; expiry 12 becomes 2012 and 85 becomes 1985. DateOfBirth
            // comes out month, day, year (08021974), and ExpirationDate year first (20120415).
            MainForm form = Samples.Form(false);
            Samples.Call(form, "DataCallback", DataType.CODELINE_ICAO, Passport(74, 12));
            PassportData data = (PassportData)Samples.Get(form, "ppData");
            Assert.Equal("08021974", data.DateOfBirth);
            Assert.Equal("20120415", data.ExpirationDate);
            Samples.Call(form, "DataCallback", DataType.CODELINE_ICAO, Passport(7, 85));
            data = (PassportData)Samples.Get(form, "ppData");
            Assert.Equal("2007", data.DateOfBirthYYYY);
            Assert.Equal("19850415", data.ExpirationDate);
            Samples.Call(form, "DataCallback", DataType.CODELINE_ICAO, Passport(24, 30));
            Assert.Equal("2024", ((PassportData)Samples.Get(form, "ppData")).DateOfBirthYYYY);
        }

        [Fact]
        public void ReaderDocumentShowsThePassportOrTheBarcode()
        {
            MainForm form = Samples.Form(false);
            Samples.Call(form, "DataCallback", DataType.CODELINE_ICAO, Passport(74, 30));
            // Data from DataCallback is checked once EventCallback reports a successful read; the
            // expiry year 30 becomes 20300415.
            Samples.Call(form, "EventCallback", EventCode.DOCUMENT_READ_SUCCESS);
            Assert.Equal("ANNA MARIA", Samples.Text(form, "txtFirstName"));
            Assert.Equal("L898902C3", Samples.Text(form, "txtID"));
            Assert.Equal("20300415", Samples.Text(form, "txtEXP"));

            // This form is in trial mode, so the reader's PDF417 data goes through the trial
            // parser and shows Token.
            Samples.Call(form, "DataCallback", DataType.PDF, new PluginData { puData = Samples.Bytes(Samples.Aamva) });
            Samples.Call(form, "EventCallback", EventCode.DOCUMENT_READ_SUCCESS);
            Assert.Equal("Token", Samples.Text(form, "txtFirstName"));
            Assert.Equal("RICHMOND", Samples.Text(form, "txtCity"));
        }

        [Fact]
        public void KeyCheckLeavesTheProgramInTrialMode()
        {
            // The key dialog must return on its own without Yes and leave InTrialMode set.
            using (FormElecKeyStatus keyStatus = new FormElecKeyStatus())
            {
                Assert.NotEqual(DialogResult.Yes, keyStatus.ShowDialog());
                Assert.True(keyStatus.InTrialMode);
            }
        }
    }
}
