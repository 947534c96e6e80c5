/*
 * Takes card and document scans from the serial port, the USB reader, the CR5400 reader and the
 * hardware simulator, parses them into a shared key-to-value dictionary, shows the values, and
 * types the output of a matching formula into the window in front. Serial bytes pile up in
 * serialBuffer until a timer tick finds no new bytes. ProcessSerialData then picks an input type
 * and ProcessScan parses the scan with the trial or licensed library. ReadFields copies the
 * library's static fields into fields, and SetFields copies fields into the text boxes and the
 * IContent properties. GetFormulas has to run before SendFormula, because SendFormula only uses
 * the selectedFormulas that GetFormulas left behind. A web service started at load is handed this
 * form.
 */
using FM420;
using MMM.Readers;
using MMM.Readers.FullPage;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IDWedgePro
{
    public partial class MainForm
    {
        #region Shared settings

        // FormulaDBO matches window captions against these; they load from GlobStr1 to GlobStr10.
        public static string GlobalStr1 = "";
        public static string GlobalStr2 = "";
        public static string GlobalStr3 = "";
        public static string GlobalStr4 = "";
        public static string GlobalStr5 = "";
        public static string GlobalStr6 = "";
        public static string GlobalStr7 = "";
        public static string GlobalStr8 = "";
        public static string GlobalStr9 = "";
        public static string GlobalStr10 = "";
        /// <summary>
        /// The initial "Ends" holds only until LoadSettings, which replaces it with the setting's
        /// text, or with "" when the key is absent.
        /// </summary>
        public static string GlobalContainsOrEnd = "Ends";

        // The paths of the last saved card and face images, for the IMGLIC and IMGFACE formula codes.
        public static string ImgLicense = "";
        public static string ImgFace = "";

        #endregion

        #region Fields

        /// <summary>
        /// Each row pairs a field key (column 0) with the name of a public static field on the
        /// barcode library type (column 1), which ReadFields reads by reflection. The table has 25
        /// rows.
        /// </summary>
        private static readonly string[,] BarcodeFieldNames =
        {
            { "State", "State_DL" }, { "City", "City_DL" }, { "Address", "Addr_DL" }, { "FirstName", "First_DL" },
            { "MidName", "Mid_DL" }, { "LastName", "Last_DL" }, { "Title", "Title_DL" }, { "Zipcode", "Zip_DL" },
            { "DOBMMDD", "DobMMDD_DL" }, { "DOBYEAR", "DobYear_DL" }, { "Exp", "Exp_DL" }, { "Ht", "Height_DL" },
            { "Wt", "Wt_DL" }, { "Sex", "Sex_DL" }, { "Hair", "Hair_DL" }, { "Eye", "Eye_DL" }, { "Class", "Class_DL" },
            { "Restrict", "Rest_DL" }, { "Endors", "Endr_DL" }, { "ID", "Dl_DL" }, { "Rank", "Rank_DL" },
            { "Country", "Country_DL" }, { "Address2", "Addr2_DL" }, { "Issued", "DocIssDate_DL" }, { "Race", "Race_DL" }
        };

        /// <summary>
        /// The same mapping for the magnetic stripe library, with 20 rows. Rank, Country, Address2,
        /// Issued and Race have no row here, so those keys keep whatever Parser.EmptyFields gave
        /// them.
        /// </summary>
        private static readonly string[,] MagstripeFieldNames =
        {
            { "State", "stateP_DL" }, { "City", "cityP_DL" }, { "Address", "addrP_DL" }, { "FirstName", "firstnameP_DL" },
            { "MidName", "midnameP_DL" }, { "LastName", "lastnameP_DL" }, { "Title", "titleP_DL" }, { "Zipcode", "zipP_DL" },
            { "DOBMMDD", "dobMMDDP_DL" }, { "DOBYEAR", "dobyearP_DL" }, { "Exp", "expP_DL" }, { "Ht", "HeightP_DL" },
            { "Wt", "WeightP_DL" }, { "Sex", "SexP_DL" }, { "Hair", "HairP_DL" }, { "Eye", "EyeP_DL" }, { "Class", "ClassP_DL" },
            { "Restrict", "RestrictionsP_DL" }, { "Endors", "EndorsementsP_DL" }, { "ID", "dlP_DL" }
        };

        /// <summary>
        /// Zero counts as unlicensed in InTrial, whatever isDemoDriverLicense says.
        /// </summary>
        private readonly uint myUserID;
        /// <summary>
        /// Decimal text of myUserID, which is passed to every formula handler.
        /// </summary>
        private readonly string userID;
        private readonly bool isDemoDriverLicense;
        private Qlm2DTGLibrary.License qlmLicense = new Qlm2DTGLibrary.License();

        /// <summary>
        /// Parsed values of the current licence scan, keyed by the column-0 names of the tables
        /// above. SetFields and DriverLicenseFormulaOutput read it, and a magnetic licence scan
        /// replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, string> fields = new Dictionary<string, string>();
        /// <summary>
        /// Null or empty means no formula is typed; GetFormulas resets it before every lookup.
        /// </summary>
        private List<FormulaBO> selectedFormulas;
        /// <summary>
        /// The text most recently produced by a formula and typed out.
        /// </summary>
        private string Memo = "";
        private string displayString = "";
        private string serialNumber = "";
        private string scannerModel = "";
        private bool USBConnected;
        private bool SerialConnected;
        /// <summary>
        /// ProcessScan sets this for every scan except option 0.
        /// </summary>
        internal bool newScanForWCF;
        private string _imageName = "";
        private Image CroppedImage;
        private WebServiceHost serviceHost;
        /// <summary>
        /// Bytes of a scan still arriving over several timer ticks.
        /// </summary>
        private readonly List<byte> serialBuffer = new List<byte>();
        // How long the simulator waits, in milliseconds, for the user to focus the target window.
        internal int simulatorDelay = 10000;

        // Document reader state.
        private Control _threadHelperControl;
        private ReaderState CR5400State = ReaderState.DISCONNECTED;
        private DateTime prDocStartTime;
        private bool pdfFound;
        private bool foundMRZ;
        private bool facePhotoFound;
        private byte[] CR5400pdfBytes;
        private Image licenseImage;
        private Image faceImage;
        private PassportData ppData = new PassportData();
        private Parser _parser;
        private string ASCIIdata = "";
        private readonly char dataTerminator = '\r';
        private readonly Action<TextBox, string> setTextHandler = (box, text) => box.Text = text;

        // Image capture state of the USB reader.
        private IntPtr m_hPort = IntPtr.Zero;
        private int TotalPixSize;
        private int BufSz;
        private byte[][] DataBuf;
        private bool bRunning;
        private Thread tStartCap;

        // Settings, read from appSettings at load.
        private bool keyboardServiceEnabled;
        /// <summary>
        /// When true, errors are swallowed without showing a message box.
        /// </summary>
        private bool disableMsg;
        private bool imageClipboard;
        private bool saveImage;
        private bool enableLogFile;
        private bool fm420;
        private bool useHttps;
        private bool UseCR5400;
        private bool SaveFaceImage;
        private bool CaptureFaceImage;
        private string folderPath = "";
        private bool ImageUNCEnabled;
        private bool SaveSinglePhoto;
        private string SinglePhotoName = "";
        private bool AlternativePhotoNaming;
        private bool IDNumberPhotoNaming;
        /// <summary>
        /// Default that lasts only until LoadSettings, which sets it to the setting's text or ""
        /// when the key is absent; CustomSeparator, DataFileExtension and DataFileDelimiter below
        /// behave the same way.
        /// </summary>
        private string ImageExtension = "jpeg";
        private bool WriteToFile;
        private bool AlternativeFormatLogFile;
        private string FolderToWriteInto = "";
        private string FileNameToWriteTo = "";
        private bool OverwriteToFile;
        private bool UseCustomSeparator;
        private string CustomSeparator = "|";
        private bool SaveDataFile;
        private bool SaveDataFileAfterPhoto;
        private bool DataFileUNCEnabled;
        private string DataFileFolder = "";
        private string DataFileNameFormat = "";
        private string DataFileName = "";
        private string DataFileExtension = "txt";
        private string DataFileDelimiter = ",";
        private bool DataFileAppend;
        private bool DataUseDLFormula;
        private string DataFormulaName = "";

        #endregion

        #region IContent

        /// <summary>
        /// SetFields writes each of these licence properties together with its text box, so after a
        /// scan or a clear they hold what the form shows.
        /// </summary>
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string DOB { get; set; }
        public string EXP { get; set; }
        public string HeightValue { get; set; }
        public string Weight { get; set; }
        public string Sex { get; set; }
        public string Hair { get; set; }
        public string Eye { get; set; }
        public string Class { get; set; }
        public string Restrict { get; set; }
        public string Endors { get; set; }
        public string DobMMDD { get; set; }
        public string DobYear { get; set; }
        public string ID { get; set; }
        public string Rank { get; set; }
        public string CC_First { get; set; }
        public string CC_Last { get; set; }
        public string CC_Pan { get; set; }
        public string CC_Exp { get; set; }
        public string OneDimBarcode { get; set; }
        public string DocIssDate { get; set; }
        public string Country { get; set; }
        public string ImageContent { get; set; }
        public string FaceImageContent { get; set; }
        public string PreviousContent { get; set; }
        /// <summary>
        /// Filled by GetScannerSN, or set to "Simulator" by Simulate.
        /// </summary>
        public string ScannerSN { get { return serialNumber; } }
        public string ScannerModel { get { return scannerModel; } }
        public string SoftwareVersion { get { return Application.ProductVersion; } }
        /// <summary>
        /// Reports the flag as the words "Connected" or "Disconnected"; the flag itself is set
        /// outside this code.
        /// </summary>
        public string SerialStatus { get { return SerialConnected ? "Connected" : "Disconnected"; } }
        public string USBStatus { get { return USBConnected ? "Connected" : "Disconnected"; } }

        /// <summary>
        /// Runs on the UI thread whatever thread calls it, because it touches controls.
        /// </summary>
        public void ClearData()
        {
            OnUiThread(delegate
            {
                // SetFields then rewrites every licence box and property from fields. The payment
                // card, 1D barcode and image properties are not covered by SetFields, so the next
                // line blanks them.
                Clear();
                SetFields(this, EventArgs.Empty);
                CC_First = CC_Last = CC_Pan = CC_Exp = OneDimBarcode = ImageContent = FaceImageContent = "";
            });
        }

        /// <summary>
        /// Stores the shown card and face images, as base64 JPEG, for the web service.
        /// </summary>
        public void RequestImage()
        {
            // PictureBox images are read on the UI thread; an empty box gives "".
            OnUiThread(delegate
            {
                ImageContent = ImageToBase64(picImage.Image);
                FaceImageContent = ImageToBase64(picImageFace.Image);
            });
        }

        /// <summary>
        /// Returns "" for null. Otherwise it encodes the image as JPEG into memory and returns the
        /// bytes as base64, and the caller keeps ownership of the image.
        /// </summary>
        private static string ImageToBase64(Image image)
        {
            if (image == null)
            {
                return "";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        #endregion

        #region Start and end

        /// <summary>
        /// _threadHelperControl points at the form so reader callbacks can Invoke onto the UI
        /// thread. Because fields starts empty, SetFields blanks every box and property.
        /// </summary>
        public MainForm(uint userID, bool isDemoDriverLicense)
        {
            InitializeComponent();
            this.myUserID = userID;
            this.userID = userID.ToString();
            this.isDemoDriverLicense = isDemoDriverLicense;
            _threadHelperControl = this;
            SetFields(this, EventArgs.Empty);
        }

        /// <summary>
        /// A demo or unlicensed run, served by the trial parsing libraries.
        /// </summary>
        private bool InTrial
        {
            // For example, a licensed demo run, or any run with user ID 0, uses the trial
            // libraries.
            get { return isDemoDriverLicense || myUserID == 0; }
        }

        private static string Setting(string key)
        {
            // An absent key gives "", never null.
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        private static bool Flag(string key)
        {
            // Only the text "True", in any letter case, gives true; "1", "yes", "" and absent keys
            // all give false.
            return Setting(key).Equals("True", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Overwrites every field initializer listed here, so an absent key leaves "" or false
        /// rather than the default in the declaration.
        /// </summary>
        private void LoadSettings()
        {
            keyboardServiceEnabled = Flag("KeyboardServiceEnabled");
            disableMsg = Flag("DisableMsg");
            imageClipboard = Flag("ImageClipboard");
            saveImage = Flag("SaveImage");
            enableLogFile = Flag("EnableLogFile");
            fm420 = Flag("FM420");
            useHttps = Flag("UseHttps");
            UseCR5400 = Flag("UseCR5400");
            SaveFaceImage = Flag("SaveFaceImage");
            CaptureFaceImage = Flag("CaptureFaceImage");
            GlobalStr1 = Setting("GlobStr1");
            GlobalStr2 = Setting("GlobStr2");
            GlobalStr3 = Setting("GlobStr3");
            GlobalStr4 = Setting("GlobStr4");
            GlobalStr5 = Setting("GlobStr5");
            GlobalStr6 = Setting("GlobStr6");
            GlobalStr7 = Setting("GlobStr7");
            GlobalStr8 = Setting("GlobStr8");
            GlobalStr9 = Setting("GlobStr9");
            GlobalStr10 = Setting("GlobStr10");
            GlobalContainsOrEnd = Setting("GlobalContainsOrEnd");
            folderPath = Setting("FldrPath");
            ImageUNCEnabled = Flag("ImageUNCEnabled");
            SaveSinglePhoto = Flag("SaveSinglePhoto");
            SinglePhotoName = Setting("SinglePhotoName");
            AlternativePhotoNaming = Flag("AlternativePhotoNaming");
            IDNumberPhotoNaming = Flag("IDNumberPhotoNaming");
            ImageExtension = Setting("ImageExtension");
            WriteToFile = Flag("WriteToFile");
            AlternativeFormatLogFile = Flag("AlternativeFormatLogFile");
            FolderToWriteInto = Setting("FolderToWriteInto");
            FileNameToWriteTo = Setting("FileNameToWriteTo");
            OverwriteToFile = Flag("OverwriteToFile");
            UseCustomSeparator = Flag("UseCustomSeparator");
            CustomSeparator = Setting("CustomSeparator");
            SaveDataFile = Flag("SaveDataFile");
            SaveDataFileAfterPhoto = Flag("SaveDataFileAfterPhoto");
            DataFileUNCEnabled = Flag("DataFileUNCEnabled");
            DataFileFolder = Setting("DataFileFolder");
            DataFileNameFormat = Setting("DataFileNameFormat");
            DataFileName = Setting("DataFileName");
            DataFileExtension = Setting("DataFileExtension");
            DataFileDelimiter = Setting("DataFileDelimiter");
            DataFileAppend = Flag("DataFileAppend");
            DataUseDLFormula = Flag("DataUseDLFormula");
            DataFormulaName = Setting("DataFormulaName");
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Settings load first because the fm420 and UseCR5400 checks below depend on them.
            LoadSettings();
            this.txtFolderPath.Text = folderPath;
            int brightness;
            // A missing or non-numeric value parses to 0. The value is then clamped into the bar's
            // range, so a saved 250 on a bar of -100 to 100 becomes 100.
            int.TryParse(Setting("BrightnessLevel"), out brightness);
            trkBrightness.Value = Math.Max(trkBrightness.Minimum, Math.Min(trkBrightness.Maximum, brightness));
            OpenPort();
            // Serial polling runs only when the port opened.
            timCheckStatus.Enabled = serPort.IsOpen;
            if (fm420)
            {
                OpenFM420();
            }
            if (UseCR5400)
            {
                // Reader events reach EventCallback through Invoke on the form, so they run on the
                // UI thread; the other callbacks go through their own helpers.
                Reader.Initialise(DataCallbackThreadHelper, aEvent => _threadHelperControl.Invoke(new EventDelegate(EventCallback), aEvent),
                    ErrorCallback, CertificateCallbackThreadHelper, WarningCallbackThreadHelper);
            }
            // The service starts last, once settings and devices are ready.
            StartService();
        }

        /// <summary>
        /// Hosts the web service at ServiceAddress on this machine; UseHttps picks https.
        /// </summary>
        private void StartService()
        {
            // When hosting fails, serviceHost stays null and FormClosing skips closing it. The
            // error is shown unless messages are disabled.
            try
            {
                serviceHost = new WebServiceHost(new Service(this), new Uri((useHttps ? "https://" : "http://") + Setting("ServiceAddress")));
                // Https needs transport security on the binding; the endpoint sits at the base
                // address itself.
                serviceHost.AddServiceEndpoint(typeof(IService), new WebHttpBinding(useHttps ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None), "");
                serviceHost.Open();
            }
            catch (Exception error)
            {
                serviceHost = null;
                if (!disableMsg)
                {
                    MessageBox.Show(error.Message);
                }
            }
        }

        /// <summary>
        /// Stops the service and serial polling before the ports close. The USB callback is
        /// unregistered only when a reader handle was opened.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (serviceHost != null)
            {
                serviceHost.Close();
            }
            timCheckStatus.Enabled = false;
            ClosePort();
            if (m_hPort != IntPtr.Zero)
            {
                RegisterCallBack(false);
            }
            if (UseCR5400)
            {
                Reader.Shutdown();
            }
        }

        #endregion

        #region Controls

        private void trkBrightness_Scroll(object sender, EventArgs e)
        {
            // The bar value is an offset from 100, so a value of -20 passes 80.
            BrightenImage(100 + trkBrightness.Value);
            // Writes the new level to the executable's config file. The refresh makes later
            // Setting("BrightnessLevel") calls read the saved value instead of the cached one.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["BrightnessLevel"].Value = trkBrightness.Value.ToString();
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void btnSimulator_Click(object sender, EventArgs e)
        {
            // The simulator routes both kinds of scan through Simulate, and the dialog is disposed
            // once it closes.
            using (HardwareSimulator simulator = new HardwareSimulator())
            {
                simulator.CardScanHandler = (data, option) => Simulate(() => ProcessScan(data, option));
                simulator.ImageScanHandler = path => Simulate(() => ProcessImage(path));
                simulator.ShowDialog(this);
            }
        }

        /// <summary>
        /// Goes to the tray, gives the user time to put the cursor in the target program, beeps,
        /// sends the scan and comes back.
        /// </summary>
        private void Simulate(Action scan)
        {
            // Since the form is hidden while the scan runs, the typed keys land in whichever
            // window the user focused during the delay, 10 seconds by default. Task.Delay
            // continues on a pool thread, so BeginInvoke moves the beep, the scan and the restore
            // back onto the UI thread.
            serialNumber = "Simulator";
            scannerModel = "Simulator";
            txtScanSN.Text = serialNumber;
            WindowState = FormWindowState.Minimized;
            Hide();
            Task.Delay(simulatorDelay).ContinueWith(t => BeginInvoke((MethodInvoker)delegate
            {
                SystemSounds.Beep.Play();
                scan();
                toolStripMenuItemShow_Click(this, EventArgs.Empty);
            }));
        }

        /// <summary>
        /// Invoke blocks the caller until the action has finished on the UI thread.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        #endregion

        #region Scans

        /// <summary>
        /// Handles a scan by its input type: 0 licence barcode, 1 magnetic licence, 2 credit card,
        /// 3 custom magnetic card, 4 1D barcode.
        /// </summary>
        internal void ProcessScan(byte[] data, int option)
        {
            // Option 0, the licence barcode, is handed to processCR5400 with no logging and
            // without setting newScanForWCF.
            if (option == 0)
            {
                processCR5400(data);
                return;
            }
            // Each scan is logged twice, as ASCII text and as hex, when logging is on.
            LogData(Encoding.ASCII.GetString(data));
            LogData(ByteArrayToHexString(data));
            newScanForWCF = true;
            try
            {
                // Formulas are chosen by the window in front at the moment of the scan, before any
                // parsing.
                if (keyboardServiceEnabled)
                {
                    GetFormulas();
                }
                if (option == 4)
                {
                    // Surrounding whitespace, such as a trailing carriage return, is trimmed
                    // before display and formula output.
                    txt1DBarcode.Text = OneDimBarcode = Encoding.ASCII.GetString(data).Trim();
                    SendFormula(CardType.OneDBarcode, (frm, formula) => frm.Handle1DBarcodeFormula(OneDimBarcode, serialNumber, userID, formula));
                    return;
                }
                bool trial = InTrial;
                // The chosen library type is the one ReadFields later reads by reflection.
                Type magstripe = trial ? typeof(MagLibTest.Magstripe) : typeof(MagDLL.Magstripe);
                // Options 1 and 2 go through the licence parser, which also yields the payment
                // card fields. Option 3 is only split into tracks.
                if (option != 3)
                {
                    if (trial)
                    {
                        new MagLibTest.Magstripe().ParseDL(data);
                    }
                    else
                    {
                        MagBuffer.Divider.Divide3(data);
                        MagDLL.Magstripe.ParseDL(MagBuffer.Divider.Track1, MagBuffer.Divider.Track2, MagBuffer.Divider.Track3);
                    }
                }
                else
                {
                    MagBuffer.Divider.Divide3(data);
                }
                // The tracks are converted to text with the trial library's helper in both modes.
                string track1 = MagLibTest.Magstripe.To_ASCII_Str(MagBuffer.Divider.Track1);
                string track2 = MagLibTest.Magstripe.To_ASCII_Str(MagBuffer.Divider.Track2);
                string track3 = MagLibTest.Magstripe.To_ASCII_Str(MagBuffer.Divider.Track3);
                txtMag1.Text = track1;
                txtMag2.Text = track2;
                txtMag3.Text = track3;
                if (option == 1)
                {
                    // Replaces the whole dictionary with this swipe's values.
                    fields = ReadFields(magstripe, MagstripeFieldNames);
                    SetFields(this, EventArgs.Empty);
                    SendFormula(CardType.DriverLicense, (frm, formula) => DriverLicenseFormulaOutput(frm, formula, ""));
                    // The data file is written now unless it is set to wait for the photo.
                    if (SaveDataFile && !SaveDataFileAfterPhoto)
                    {
                        this.ProcessDataSave("");
                    }
                }
                else if (option == 2)
                {
                    // The trial library only reports a payment card; the licensed one reads it.
                    txtFirstCreditCard.Text = CC_First = trial ? "" : MagDLL.Magstripe.firstname_CC;
                    txtLastCreditCard.Text = CC_Last = trial ? "" : MagDLL.Magstripe.lastname_CC;
                    txtPAN.Text = CC_Pan = trial ? "" : MagDLL.Magstripe.PAN_CC;
                    txtCreditCardExpireMM.Text = trial ? "" : MagDLL.Magstripe.EXPMM_CC;
                    txtCreditCardExpireYY.Text = trial ? "" : MagDLL.Magstripe.EXPYY_CC;
                    // Month and year are joined, so "12" and "27" give "1227".
                    CC_Exp = txtCreditCardExpireMM.Text + txtCreditCardExpireYY.Text;
                    SendFormula(CardType.CreditCard, (frm, formula) => frm.HandleCreditCardFormula(CC_First, CC_Last, CC_Pan, CC_Exp, serialNumber, userID, track1, track2, formula));
                }
                else
                {
                    // Custom cards pass the raw track texts to the formula.
                    SendFormula(CardType.CustomMagnetic, (frm, formula) => frm.HandleCustomMagneticFormula(track1, track2, track3, serialNumber, userID, formula));
                }
            }
            catch
            {
                // Any failure, whether from parsing, reflection, formula output or key sending,
                // ends in this single message.
                if (!disableMsg)
                {
                    MessageBox.Show("Invalid Card or Formula Problem");
                }
            }
        }

        internal void ProcessImage(string path)
        {
            // Image.FromFile keeps the file open while the image lives. The same image object goes
            // into both picture boxes.
            Image image = Image.FromFile(path);
            picImage.Image = image;
            picImage2.Image = image;
            _imageName = Path.GetFileName(path);
            if (saveImage)
            {
                // saveJpeg gets a Bitmap copy at quality 100.
                saveJpeg(new Bitmap(image), 100, false);
            }
            if (imageClipboard)
            {
                Clipboard.SetImage(image);
            }
        }

        /// <summary>
        /// Takes a scan from the serial port or the USB reader and picks its input type as the
        /// parsers' own prefixes tell them apart.
        /// </summary>
        internal void ProcessSerialData(byte[] data)
        {
            // Starts at option 4, the 1D barcode, for data that neither parser recognizes. The
            // magnetic check runs first, so data that both parsers accept is treated as a swipe.
            // Clones keep the parsers from altering the bytes passed on to ProcessScan.
            int option = 4;
            if (MagBuffer.Divider.Divide3((byte[])data.Clone()) == 0)
            {
                // Return codes 0 and 6 mean a licence swipe, 2 to 4 a payment card, and any other
                // code a custom magnetic card.
                switch (MagDLL.Magstripe.Check_Valid_DL_swipe(MagBuffer.Divider.Track2))
                {
                    case 0:
                    case 6:
                        option = 1;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        option = 2;
                        break;
                    default:
                        option = 3;
                        break;
                }
            }
            else if (PDFDLL.Barcode.Parse417((byte[])data.Clone()) != (int)PDFDLL.BarcodeProblem.UNKNOWN_CARD)
            {
                option = 0;
            }
            ProcessScan(data, option);
        }

        /// <summary>
        /// Starts from Parser.EmptyFields and overwrites one key per table row. A static field that
        /// is missing from the library throws a NullReferenceException, which the callers' catch
        /// handles. A null field value becomes "".
        /// </summary>
        private static Dictionary<string, string> ReadFields(Type library, string[,] names)
        {
            Dictionary<string, string> result = Parser.EmptyFields();
            for (int i = 0; i < names.GetLength(0); i++)
            {
                result[names[i, 0]] = (string)library.GetField(names[i, 1]).GetValue(null) ?? "";
            }
            // DOB joins the two parts, so "0415" and "1990" give "04151990".
            result["DOB"] = result["DOBMMDD"] + result["DOBYEAR"];
            return result;
        }

        /// <summary>
        /// Parses the hex text of a licence barcode into the field keys; the trial library serves
        /// a demo or unlicensed run, the licensed one all others.
        /// </summary>
        private Dictionary<string, string> QlmParseAndFill(string hex)
        {
            // The hex text is turned back into raw bytes before the barcode parse.
            byte[] data = HardwareSimulator.HexStringToByteArray(hex);
            Type library;
            if (InTrial)
            {
                new PdfLibTest.Barcode().Parse417(data);
                library = typeof(PdfLibTest.Barcode);
            }
            else
            {
                PDFDLL.Barcode.Parse417(data);
                library = typeof(PDFDLL.Barcode);
            }
            // The library's raw barcode text is kept for display.
            displayString = (string)library.GetField("PDF_String").GetValue(null);
            return ReadFields(library, BarcodeFieldNames);
        }

        private void SetFields(object sender, EventArgs e)
        {
            // A null dictionary or a missing key reads as "".
            Func<string, string> field = key => fields != null && fields.ContainsKey(key) ? fields[key] : "";
            txtTitle.Text = Title = field("Title");
            txtFirstName.Text = FirstName = field("FirstName");
            txtMidName.Text = MiddleName = field("MidName");
            txtLastName.Text = LastName = field("LastName");
            txtAddress.Text = Address = field("Address");
            // Address2 fills only its text box and has no matching property.
            text2ndAddress.Text = field("Address2");
            txtCity.Text = City = field("City");
            txtState.Text = State = field("State");
            txtZip.Text = Zip = field("Zipcode");
            txtCountry.Text = Country = field("Country");
            txtDOB.Text = DOB = field("DOB");
            txtDobMMDD.Text = DobMMDD = field("DOBMMDD");
            txtDobYear.Text = DobYear = field("DOBYEAR");
            txtEXP.Text = EXP = field("Exp");
            textIssue.Text = DocIssDate = field("Issued");
            txtID.Text = ID = field("ID");
            txtHt.Text = HeightValue = field("Ht");
            txtWt.Text = Weight = field("Wt");
            txtSex.Text = Sex = field("Sex");
            txtHair.Text = Hair = field("Hair");
            txtEye.Text = Eye = field("Eye");
            txtClass.Text = Class = field("Class");
            txtRestrict.Text = Restrict = field("Restrict");
            txtEndors.Text = Endors = field("Endors");
            txtRank.Text = Rank = field("Rank");
        }

        #endregion

        #region Formulas

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        /// <summary>
        /// Selects the formulas of the form whose ProcessCaption matches the caption of the window
        /// in front; none where there is no such form or the caption cannot be read.
        /// </summary>
        private void GetFormulas()
        {
            // Cleared first, so a failed lookup leaves no formulas instead of the previous
            // window's.
            selectedFormulas = null;
            // Captions longer than the buffer are cut short.
            StringBuilder caption = new StringBuilder(256);
            try
            {
                // Only a missing user32 DLL or entry point is caught, and it leaves no formulas
                // selected.
                GetWindowText(GetForegroundWindow(), caption, caption.Capacity);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return;
            }
            FormulaDBO formulaDBO = new FormulaDBO();
            FormBO form = formulaDBO.RetrieveFormByCaption(caption.ToString());
            if (form != null)
            {
                selectedFormulas = formulaDBO.RetrieveFormulas(form.ID);
            }
        }

        private void SendFormula(CardType cardType, Func<Formula, string, string> output)
        {
            // Nothing is typed when the keyboard service is off or no formulas were selected.
            if (keyboardServiceEnabled && this.selectedFormulas != null && this.selectedFormulas.Count > 0)
            {
                // Takes the first formula of this card type that has non-empty text. If that
                // formula is disabled, nothing is typed, even when a later one is enabled.
                FormulaBO formula = this.selectedFormulas.FirstOrDefault(fm => fm.CardTypeID == (int)cardType && !string.IsNullOrEmpty(fm.Formula));
                if (formula != null && formula.Enabled == true)
                {
                    // Each output uses a fresh Formula object; the result is kept in Memo and then
                    // typed.
                    Memo = output(new Formula(), formula.Formula);
                    CustomSendKeys(Memo, formula.InstantOutput);
                }
            }
        }

        private string DriverLicenseFormulaOutput(Formula frm, string formula, string photoFileName)
        {
            // The dictionary indexer throws if any of these keys is absent. The callers' catch
            // turns that into their "Formula Problem" message.
            return frm.HandleDriverLicenseFormula(fields["FirstName"], fields["LastName"], fields["MidName"], fields["Title"], fields["Address"], fields["Address2"], fields["City"], fields["State"], fields["Country"],
                    fields["Zipcode"], fields["ID"], fields["Exp"], fields["DOB"], fields["Ht"], fields["Eye"], fields["Sex"], serialNumber, fields["Issued"], fields["Class"], fields["Hair"], fields["Wt"], fields["Endors"], fields["Restrict"], fields["Rank"], serialNumber, fields["Race"], photoFileName, userID, formula);
        }

        /// <summary>
        /// The data file record made by the driver licence formula named DataFormulaName.
        /// </summary>
        private String getDLFormulaOutPutStringForFile(String picFileName)
        {
            // Searches the formulas of every form and takes the first driver licence formula whose
            // description equals DataFormulaName. When none matches, the record is "".
            FormulaDBO formulaDBO = new FormulaDBO();
            FormulaBO formula = formulaDBO.RetrieveForms().SelectMany(form => formulaDBO.RetrieveFormulas(form.ID))
                .FirstOrDefault(fm => fm.CardTypeID == (int)CardType.DriverLicense && fm.Description == DataFormulaName);
            return formula == null ? "" : DriverLicenseFormulaOutput(new Formula(), formula.Formula, picFileName);
        }

        /// <summary>
        /// Types the text into the window in front; "DStartNDEnd" waits N seconds. Without instant
        /// output the keys go one at a time.
        /// </summary>
        private void CustomSendKeys(string text, bool instantOutput)
        {
            // The capturing group keeps the delay markers in the split result. For example, "AB
            // DStart2DEnd{TAB}" splits into "AB ", "DStart2DEnd" and "{TAB}", and typing waits 2
            // seconds between them.
            foreach (string part in Regex.Split(text, @"(DStart\d+DEnd)"))
            {
                Match delay = Regex.Match(part, @"^DStart(\d+)DEnd$");
                if (delay.Success)
                {
                    // Sleep blocks the calling thread. A digit string too long for an int makes
                    // int.Parse throw.
                    Thread.Sleep(int.Parse(delay.Groups[1].Value) * 1000);
                }
                else if (instantOutput)
                {
                    SendKeys.SendWait(part);
                }
                else
                {
                    // Braced SendKeys codes stay whole and every other character, newlines
                    // included, goes alone, so "A{TAB}B" is sent as "A", "{TAB}", "B".
                    foreach (Match key in Regex.Matches(part, @"\{.+?\}|.", RegexOptions.Singleline))
                    {
                        SendKeys.SendWait(key.Value);
                    }
                }
            }
        }

        #endregion

        #region Devices

        private void UpdateState(ReaderState state)
        {
            // USBConnected is true only in the CONNECTED state.
            CR5400State = state;
            USBConnected = state == ReaderState.CONNECTED;
        }

        /// <summary>
        /// Asks the serial scanner for its serial number; a scanner that does not answer leaves it
        /// blank.
        /// </summary>
        private void GetScannerSN()
        {
            // Discarding the input first keeps stale bytes out of the reply, and ReadTo gives up
            // after one second.
            serPort.ReadTimeout = 1000;
            serPort.DiscardInBuffer();
            serPort.Write("SN?\r");
            try
            {
                string reply = serPort.ReadTo("\r");
                // A reply of "SN:12345" gives "12345"; a reply without the prefix is kept whole.
                serialNumber = reply.StartsWith("SN:") ? reply.Substring(3) : reply;
                scannerModel = "Serial";
            }
            catch (TimeoutException)
            {
                // On a timeout the model is left as it was.
                serialNumber = "";
            }
            // Invoke moves the text box update onto the UI thread.
            this.Invoke((MethodInvoker)delegate () { txtScanSN.Text = serialNumber; });
        }

        /// <summary>
        /// Collects what the serial port received; a scan is complete once a tick finds no more.
        /// </summary>
        private void timCheckStatus_Tick(object sender, EventArgs e)
        {
            // A scan is passed on at the first tick that finds no new bytes, so it stays whole as
            // long as no gap within it lasts longer than a tick.
            int count = serPort.IsOpen ? serPort.BytesToRead : 0;
            if (count > 0)
            {
                byte[] buffer = new byte[count];
                serPort.Read(buffer, 0, count);
                serialBuffer.AddRange(buffer);
            }
            else if (serialBuffer.Count > 0)
            {
                // The buffer is copied and cleared before processing, so the next scan starts
                // empty.
                byte[] scan = serialBuffer.ToArray();
                serialBuffer.Clear();
                ProcessSerialData(scan);
            }
        }

        private IntPtr OpenReader()
        {
            return FM420Reader.Open();
        }

        private void RegisterCallBack(bool enable)
        {
            // Incoming data is moved to the UI thread with BeginInvoke; passing false registers
            // null, which unregisters the callback.
            FM420Reader.RegisterCallback(m_hPort, enable ? data => BeginInvoke((MethodInvoker)(() => ProcessSerialData(data))) : (ScanCallback)null);
        }

        private int SendBytes(byte[] bytes)
        {
            return FM420Reader.Send(m_hPort, bytes);
        }

        #endregion

        #region Helpers

        private void LogData(string data)
        {
            if (enableLogFile)
            {
                // Appends to IDWedgePro.log next to the executable, with a sortable timestamp in
                // yyyy-MM-ddTHH:mm:ss form.
                File.AppendAllText(Path.Combine(Application.StartupPath, "IDWedgePro.log"), DateTime.Now.ToString("s") + " " + data + Environment.NewLine);
            }
        }

        private static string ByteArrayToHexString(byte[] data)
        {
            // Null gives "". The bytes 0x0A and 0xFF give "0AFF".
            return data == null ? "" : BitConverter.ToString(data).Replace("-", "");
        }

        private static ImageCodecInfo getEncoderInfo(string mimeType)
        {
            // Returns null when no installed encoder has that MIME type, such as "image/jpeg".
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.MimeType == mimeType);
        }

        #endregion
    }
}
