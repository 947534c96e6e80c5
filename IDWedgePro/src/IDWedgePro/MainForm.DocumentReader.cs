/*
 * Handles callbacks from a document reader library: errors, warnings, certificate requests, data
 * items and device events. The thread helpers move calls from the reader's thread onto the thread
 * that owns _threadHelperControl. DataCallback stores each item in shared form fields: the ICAO
 * codeline goes into ppData with foundMRZ, the page image into licenseImage, the face into
 * faceImage with facePhotoFound, and barcode bytes into CR5400pdfBytes with pdfFound. When
 * DOCUMENT_READ_SUCCESS arrives, EventCallback passes the stored bytes to processCR5400, which
 * builds the field dictionary, pushes it to the form and keystroke formula, and then shows, saves
 * or copies the images. This only works if those data items arrive before the read-success event.
 */
using Microsoft.Win32;
using MMM.Readers;
using MMM.Readers.FullPage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Ekc.Comp;
using System.Configuration;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Linq;
using System.Security.Principal;
using System.Management;

namespace IDWedgePro
{
    public partial class MainForm : Form
    {
        #region Error/Event/Data-Item public methods
        #region Error functions

        /// <summary>
        /// Hands reader errors to LogError. Unlike warnings and data, this callback does no thread
        /// marshalling of its own.
        /// </summary>
        private void ErrorCallback(ErrorCode aErrorCode, string aErrorMessage)
        {
            LogError(aErrorCode, aErrorMessage);
            return;
        }

        #endregion Error functions

        #region Warning functions

        /// <summary>
        /// Control.Invoke is synchronous, so the reader's thread waits until WarningCallback has
        /// finished on the control's thread. The arguments are boxed into an object array in
        /// parameter order.
        /// </summary>
        private void WarningCallbackThreadHelper(WarningCode aWarningCode, string aWarningMessage)
        {
            // If we're NOT on the calling thread, call this method recursively but on the
            // correct thread using the control's Invoke() method.
            if (_threadHelperControl.InvokeRequired)
                _threadHelperControl.Invoke(new WarningDelegate(WarningCallback), new object[] { aWarningCode, aWarningMessage });
            else
                WarningCallback(aWarningCode, aWarningMessage);

        }

        private void WarningCallback(WarningCode aWarningCode, string aWarningMessage)
        {
            LogWarning(aWarningCode, aWarningMessage);
        }

        #endregion Warning functions

        #region Certificate functions

        /// <summary>
        /// The out parameter cannot cross Invoke directly. A three-slot argument array is passed
        /// instead, and Invoke's delegate call writes the out value back into its last slot, where
        /// it is read once the call returns.
        /// </summary>
        private bool CertificateCallbackThreadHelper(byte[] aCertIdentifier, MMM.Readers.Modules.RF.CertType aCertType, out byte[] aCertBuffer)
        {
            // If we're NOT on the calling thread, call this method recursively but on the
            // correct thread using the control's Invoke() method.
            if (_threadHelperControl.InvokeRequired)
            {
                // The third slot is a placeholder for the out buffer and stays null if the
                // callback leaves it unset.
                object[] args = new object[3] { aCertIdentifier, aCertType, null };
                bool retval = (bool)_threadHelperControl.Invoke(new CertificateDelegate(CertificateCallback), args);
                aCertBuffer = (byte[])args[2];
                return retval;
            }
            else
                return CertificateCallback(aCertIdentifier, aCertType, out aCertBuffer);
        }

        /// <summary>
        /// Asks the user in a modal dialog for a certificate or key file and reads the whole file
        /// into aCertBuffer. It returns true only when the file was opened and read. If the dialog
        /// is cancelled or reading throws, it returns false and the buffer stays null.
        /// </summary>
        private bool CertificateCallback(byte[] aCertIdentifier, MMM.Readers.Modules.RF.CertType aCertType, out byte[] aCertBuffer)
        {
            bool retval = false;
            OpenFileDialog dlg = new OpenFileDialog();

            // An out parameter must be assigned on every path. Null is what the caller gets when
            // no certificate is supplied.
            aCertBuffer = null;

            // Ask user to select a file to open
            dlg.Title = "Open external certificate: " + aCertType.ToString();
            dlg.InitialDirectory = "c:\\certs\\";
            dlg.Filter = "Certs and keys|*.cer;*.der;*.cvcert;*.pkcs8;*.bin|All files (*.*)|*.*";
            dlg.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so browsing does not change relative paths used elsewhere.
            dlg.RestoreDirectory = true;

            // Show the dialog
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Attempt to open the file
                try
                {
                    System.IO.Stream stream = null;
                    if ((stream = dlg.OpenFile()) != null)
                    {
                        // The buffer is sized from the stream length, so the whole file is
                        // expected to be read in one pass.
                        aCertBuffer = new byte[stream.Length];
                        stream.Read(aCertBuffer, 0, aCertBuffer.Length);
                        stream.Close();
                        retval = true;
                    }
                }
                catch (Exception e)
                {
                    // disableMsg only hides the message box. The method still returns false with a
                    // null buffer.
                    if (disableMsg == false)
                        MessageBox.Show("Error: Could not read file from disk. Original error: " + e.Message);
                }
            }

            return retval;
        }

        #endregion Certificate functions

        #region Data Item functions
        /// <summary>
        /// Turns a typed reader item into named entries. A swipe record yields three track entries,
        /// and AAMVA data yields the parsed full name and licence number. A plugin item becomes
        /// "feature field: value", where a byte payload is shown by its length; a 1024-byte array
        /// gives "... 1024 bytes". Every other type is passed on with its enum name as the key.
        /// </summary>
        private void LogDataItem(DataType aDataType, object aData)
        {
            if (aDataType == DataType.MSR)
            {
                MMM.Readers.Modules.Swipe.MsrData msrdata = (MMM.Readers.Modules.Swipe.MsrData)aData;
                LogDataItem("MSR_TRACK_1", msrdata.Track1);
                LogDataItem("MSR_TRACK_2", msrdata.Track2);
                LogDataItem("MSR_TRACK_3", msrdata.Track3);
            }
            else if (aDataType == DataType.AAMVA)
            {
                MMM.Readers.AAMVAData aamva = (MMM.Readers.AAMVAData)aData;
                LogDataItem("AAMVA_FULL_NAME", aamva.Parsed.FullName);
                LogDataItem("AAMVA_LICENCE_NUMBER", aamva.Parsed.LicenceNumber);
            }
            else if (aDataType > DataType.PLUGIN_RESERVED_BASE)
            {
                PluginData pluginData = (PluginData)aData;
                string s = pluginData.puFeatureName + " " + pluginData.puFieldName + ": ";
                if (pluginData.puData is string)
                    LogDataItem(aDataType.ToString(), s + (string)pluginData.puData);
                else if (pluginData.puData is byte[])
                    LogDataItem(aDataType.ToString(), s + ((byte[])pluginData.puData).Length.ToString() + " bytes");
                else
                    LogDataItem(aDataType.ToString(), s + (aData != null ? aData.ToString() : null));
            }
            else
            {
                LogDataItem(aDataType.ToString(), aData);
            }
        }

        private void LogDataItem(string aDataType, object aData)
        {
        }

        private void LogEvent(EventCode aEventType)
        {
        }

        private void LogError(ErrorCode aErrorCode, string aErrorMessage)
        {
        }

        private void LogWarning(WarningCode aWarningCode, string aWarningMessage)
        {
        }

        #endregion Data Item functions
        #endregion Error/Event/Data-Item public methods

        #region "Event Callback"
        /// <summary>
        /// Logs the event, handles it, and then refreshes the form from Reader.GetState().
        /// Exceptions are caught and passed to LogError with ErrorCode.SUCCESS and the exception
        /// message, so they do not escape back into the reader.
        /// </summary>
        private void EventCallback(EventCode aEventType)
        {
            try
            {
                LogEvent(aEventType);

                switch (aEventType)
                {
                    case EventCode.DEVICE_CONNECTED:
                        {
                            ReaderSettings settings;
                            // Get settings
                            ErrorCode ret = Reader.GetSettings(out settings);
                            // On failure the reader state is set to DISCONNECTED, but the USB
                            // label and USBConnected are left unchanged.
                            if (ret != ErrorCode.SUCCESS)
                            {
                                System.Windows.Forms.MessageBox.Show("GetSettings failure, check for Settings structure mis-match. Error: " + ret.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                CR5400State = ReaderState.DISCONNECTED;
                                
                            }
                            else
                            {

                                // Cache the serial number of the scanner
                                string s = "";
                                // The serial is a zero-terminated buffer. Elements are appended up
                                // to the first zero, or through the whole buffer if there is no
                                // zero.
                                for (int i = 0; i < settings.puCameraSettings.scannerSerial.Length; i++)
                                {
                                    if (settings.puCameraSettings.scannerSerial[i] == 0)
                                        break;

                                    s += settings.puCameraSettings.scannerSerial[i];

                                }

                                serialNumber = s;
                                txtScanSN.Text = serialNumber;
                                // The model text is fixed for every device that connects
                                // successfully.
                                scannerModel = "CR5400 / AT9000";

                                // Send data back to the host
                                settings.puDataToSend.autoOrientation = 16;

                                // make sure scale factor is correct.
                                settings.puCameraSettings.scaleFactor = 100;

                                // Enable face find.
                                settings.puImageSettings.faceFind = true;
                                // These edits change only the local settings value. None of them
                                // reach the reader until UpdateSettings is called below.
                                settings.puImageSettings.useVisibleForBarcode = 0;

                                // Enable Barcode Anti-glare processing
                                settings.puCameraSettings.barcode.puUseAntiGlare = true;
                                settings.puCameraSettings.barcode.scaleBrightness = 0.0f;
                                settings.puCameraSettings.barcode.puAmbientRemoval = (MMM.Readers.Modules.Camera.AmbientRemovalMethod)1;

                                // Apply new settings onto the reader
                                Reader.UpdateSettings(settings);

                                // Turn on default logging
                                Reader.EnableLogging(true, settings.puLoggingSettings.logLevel, (int)settings.puLoggingSettings.logMask, "HLNonBlockingExample.Net.log");
                                // Show the device as connected
                                CR5400State = ReaderState.CONNECTED;
                                // The label, USBConnected and CR5400State together mark the device
                                // as usable.
                                labUSBState.Text = "Connected";
                                USBConnected = true;
                                labUSBState.BackColor = Color.YellowGreen;
                            }
                            break;
                        }
                    case EventCode.DEVICE_DISCONNECTED:
                        {
                            // Show the device as disconnected
                            labUSBState.Text = "Disconnected";
                            USBConnected = false;

                            // Clearing the serial and model keeps later output from carrying the
                            // previous scanner's identity.
                            serialNumber = "";
                            scannerModel = "";
                           
                            labUSBState.BackColor = Color.Red;

                            break;
                        }


                    case EventCode.DOCUMENT_INSERTED:
                        {
                            // The timestamp is taken in UTC when a document is inserted. Clear()
                            // then resets the form before the new data callbacks arrive.
                            prDocStartTime = DateTime.UtcNow;

                            Clear();
                            break;
                        }
                    // Enable PDF417
                    case EventCode.READY_FOR_PROCESSING:
                        {
                            // The PDF417 plugin is enabled each time the reader reports it is
                            // ready for processing.
                            Reader.EnablePlugin("PDF417", true);
                            break;
                        }
                    case EventCode.DOCUMENT_READ_SUCCESS:
                        {
                            // Processing goes ahead if a barcode flag, stored barcode bytes or an
                            // MRZ is present. Returning here also skips the final UpdateState call
                            // and leaves facePhotoFound set.
                            if (!pdfFound && CR5400pdfBytes == null && !foundMRZ)
                            {
                                if (disableMsg == false)
                                    MessageBox.Show("Unable to find valid barcode. Please scan again.");
                                return;
                            }

                            // The argument may be null when only an MRZ was read. processCR5400
                            // then relies on ppData instead.
                            processCR5400(CR5400pdfBytes);
                            // The flags are reset after processing so that the next document's
                            // checks start from false.
                            pdfFound = false;
                            foundMRZ = false;

                            if (faceImage != null && facePhotoFound == true)
                            {
                                if (SaveFaceImage)
                                {
                                    saveJpeg((System.Drawing.Bitmap)faceImage, 100, true);
                                }

                                // The face image goes to the clipboard only when CaptureFaceImage
                                // is true and imageClipboard is false. Otherwise the clipboard is
                                // cleared here.
                                if (CaptureFaceImage && imageClipboard == false)
                                {
                                    Clipboard.SetImage((System.Drawing.Bitmap)faceImage);
                                }
                                else
                                {
                                    Clipboard.Clear();
                                }

                                picImageFace.Image = faceImage;
                            }

                            if (licenseImage != null)
                            {

                                if (saveImage == true)
                                {
                                    saveJpeg((System.Drawing.Bitmap)licenseImage, 100, false);
                                }

                                // With CaptureFaceImage true and imageClipboard false, the
                                // clipboard is not cleared, so the face image placed above stays
                                // on it. With imageClipboard true, the license image replaces it.
                                if (imageClipboard == true)
                                {
                                    Clipboard.SetImage((System.Drawing.Bitmap)licenseImage);
                                }
                                else
                                {
                                    
                                    if( CaptureFaceImage == false)
                                    Clipboard.Clear();
                                    
                                }
                                picImage.Image = licenseImage;
                                picImage2.Image = licenseImage;
                                // SendToBack changes only the z-order of picImage2 among its
                                // sibling controls.
                                picImage2.SendToBack();
                            }

                            // Only the flag is reset. The faceImage bitmap is kept until the next
                            // FACE item disposes it.
                            facePhotoFound = false;

                            break;
                        }
                }
                UpdateState(Reader.GetState());
            }
            catch (Exception ex)
            {
                LogError(ErrorCode.SUCCESS, ex.Message);
            }
        }
        #endregion "Event Callback"

        #region "Data Callback"
        /// <summary>
        /// This uses the same synchronous Invoke pattern as the warning helper, so the reader's
        /// thread waits while DataCallback runs.
        /// </summary>
        private void DataCallbackThreadHelper(DataType aDataType, object aData)
        {
            // If we're NOT on the calling thread, call this method recursively but on the
            // correct thread using the control's Invoke() method.
            if (_threadHelperControl.InvokeRequired)
                _threadHelperControl.Invoke(new DataDelegate(DataCallback), new object[] { aDataType, aData });
            else
                DataCallback(aDataType, aData);
        }

        /// <summary>
        /// Logs every item, including null ones, but stores only non-null items. Any exception is
        /// shown in a message box unless disableMsg is set.
        /// </summary>
        private void DataCallback(DataType aDataType, object aData) //from example
        {
            try
            {
                LogDataItem(aDataType, aData);
                if (aData != null)
                {
                    switch (aDataType)
                    {
                        case DataType.CODELINE_ICAO:
                            {
                                CodelineData codelineData = (CodelineData)aData;
                                // && binds tighter than ||, so a codeline is accepted if its check
                                // digits are neither INVALID nor UNKNOWN, or if its DocType is
                                // non-empty and not "UNKNOWN DOCUMENT". For example, INVALID check
                                // digits with DocType "P" are still accepted.
                                if (codelineData.CodelineValidationResult != CheckDigitResult.INVALID && codelineData.CodelineValidationResult != CheckDigitResult.UNKNOWN || !(codelineData.DocType == "UNKNOWN DOCUMENT" || codelineData.DocType == ""))
                                {
                                    //Package the data for display onto the user form

                                    foundMRZ = true;

                                    // Each accepted codeline replaces ppData completely. Middle
                                    // name and date of issue are always left empty.
                                    ppData = new PassportData();
                                    ppData.OriginalMRZ = codelineData.Data;

                                    ppData.FirstName = codelineData.Forename;

                                    ppData.MiddleName = "";

                                    ppData.LastName = codelineData.Surname;

                                    //format the date of birth as a simple MMDDYYYY string
                                    string month = codelineData.DateOfBirth.Month.ToString();
                                    // Single-digit values are padded with a zero, so month 3
                                    // becomes "03". The same padding is applied to the day and
                                    // year.
                                    if (month.Length == 1)
                                        month = "0" + month;

                                    string day = codelineData.DateOfBirth.Day.ToString();
                                    if (day.Length == 1)
                                        day = "0" + day;

                                    String birthYear = codelineData.DateOfBirth.Year.ToString();
                                    if (birthYear.Length == 1)
                                        birthYear = "0" + birthYear;

                                    // The MRZ year has two digits, so a century is prefixed: 85
                                    // gives "1985", and 7 is padded to "07" and gives "2007".
                                    // Birth years after this year's two digits are read as 19xx.
                                    if (codelineData.DateOfBirth.Year > DateTime.Now.Year % 100)
                                        birthYear = "19" + birthYear;
                                    else
                                        birthYear = "20" + birthYear;

                                    // The date of birth is built as month, day, then four-digit
                                    // year. The MMDD and YYYY parts are also stored separately.
                                    ppData.DateOfBirth = month + day + birthYear;                                 
                                    ppData.DateOfBirthMMDD = month + day;
                                    ppData.DateOfBirthYYYY = birthYear;

                                    month = codelineData.ExpiryDate.Month.ToString();
                                    if (month.Length == 1)
                                        month = "0" + month;

                                    string expiryDay = codelineData.ExpiryDate.Day.ToString();
                                    string expiryYear = codelineData.ExpiryDate.Year.ToString();

                                    // Years above 70 get a "19" prefix and all other years get
                                    // "20". This threshold is fixed and does not depend on the
                                    // current year.
                                    if (codelineData.ExpiryDate.Year > 70)
                                        expiryYear = "19" + expiryYear;
                                    else
                                        expiryYear = "20" + expiryYear;


                                    if (expiryDay.Length == 1)
                                        expiryDay = "0" + expiryDay;

                                    // Expiry is stored as year, month, day, unlike the month-first
                                    // date of birth. With year 27, month 4 and day 9 it becomes
                                    // "20270409".
                                    ppData.ExpirationDate = expiryYear + month + expiryDay;

                                    ppData.DateOfIssue = "";
                                    ppData.Sex = codelineData.Sex;
                                    ppData.Nationality = codelineData.Nationality;
                                    ppData.PassportNumber = codelineData.DocNumber;
                                    ppData.PlaceOfIssue = codelineData.IssuingState;
                                    ppData.DocumentClassCode = codelineData.DocType;

                                }
                                break;
                            }
                        // The previous page bitmap is disposed before it is replaced to release
                        // its resources. The `as` cast stores null if the item is not a Bitmap.
                        case DataType.GRAPHICS:
                            {
                                if (licenseImage != null)
                                {
                                    licenseImage.Dispose();
                                }

                                licenseImage = aData as System.Drawing.Bitmap;

                                break;
                            }
                        case DataType.FACE:
                            {
                                if (faceImage != null)
                                {
                                    faceImage.Dispose();
                                }
                                faceImage = aData as System.Drawing.Bitmap;
                                facePhotoFound = true;

                                break;
                            }

                        // A byte payload is stored as it is, and a string payload is stored as its
                        // ASCII bytes; both set pdfFound. Any other payload clears the stored
                        // bytes without setting the flag.
                        case DataType.PDF:
                            {
                                // DataType.PDF                               
                                PluginData pdata = (PluginData)aData;
                                if (aData is PluginData)
                                {
                                    if (pdata.puData is byte[])
                                    {
                                        CR5400pdfBytes = ((byte[])pdata.puData);
                                        pdfFound = true;
                                    }
                                    else if (pdata.puData is string)
                                    {
                                        CR5400pdfBytes = System.Text.Encoding.ASCII.GetBytes((string)pdata.puData);
                                        pdfFound = true;
                                    }
                                    else
                                    {
                                        CR5400pdfBytes = null;
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                if (disableMsg == false)
                    System.Windows.Forms.MessageBox.Show(ex.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        #endregion "Data Callback"

        #region "processCR5400"
        /// <summary>
        /// Logs the barcode as ASCII and hex, builds the fields dictionary, and replaces it with
        /// MRZ fields when no barcode was found. It then pushes the fields to the form, runs the
        /// driver-license keystroke formula and saves the data file if configured. Any failure in
        /// these steps shows one generic message. Afterwards it sets the display text and blocks
        /// the calling thread for 300 ms.
        /// </summary>
        public void processCR5400(byte[] byteData)
        {

            String hexData = "";
            // ASCIIdata is reset first, so a null input leaves it empty.
            ASCIIdata = "";

            if (byteData != null)
            {
                ASCIIdata = new System.Text.ASCIIEncoding().GetString(byteData);
                // The terminator is added only to the ASCII text, not to the hex form.
                ASCIIdata += this.dataTerminator.ToString();
                hexData = ByteArrayToHexString(byteData);
            }

            LogData(ASCIIdata);
            LogData(hexData);

            // A new parser is created for each scan.
            _parser = new Parser();
            try
            {
                newScanForWCF = true;

                if (keyboardServiceEnabled)
                {
                    // GetFormulas runs before selectedFormulas is read below.
                    GetFormulas();
                }
                fields = new Dictionary<string, string>();
                // The parser is given the hex form of the raw bytes, not the ASCII text.
                fields = QlmParseAndFill(ByteArrayToHexString(byteData));

                // only replace MRZ data if not full scan "pdf417"
                if (!pdfFound && foundMRZ && ppData.HasData())
                {
                    // MRZ fields replace the barcode fields only when no barcode was found and
                    // ppData holds data.
                    fields = _parser.MRZProcess(ppData);
                }

                // SetFields runs synchronously on the form's thread, and only once the window
                // handle exists. Without a handle the fields are not pushed.
                if (this.IsHandleCreated)
                {
                    this.Invoke(new EventHandler(SetFields));
                }

                // The first driver-license formula with non-empty text is chosen. It is used only
                // if it is also enabled.
                if (keyboardServiceEnabled && this.selectedFormulas != null && this.selectedFormulas.Count > 0)
                {
                    // get driver license formula;
                    FormulaBO formula = this.selectedFormulas.FirstOrDefault(fm => fm.CardTypeID == (int)CardType.DriverLicense && !string.IsNullOrEmpty(fm.Formula));
                    if (formula != null && formula.Enabled == true)
                    {
                        Formula frm = new Formula();
                        // The dictionary indexer throws if any listed key is missing. That
                        // exception lands in the catch below as "Invalid Barcode or Formula
                        // Problem".
                        Memo = frm.HandleDriverLicenseFormula(fields["FirstName"], fields["LastName"], fields["MidName"], fields["Title"], fields["Address"], fields["Address2"], fields["City"], fields["State"], fields["Country"],
                                fields["Zipcode"], fields["ID"], fields["Exp"], fields["DOB"], fields["Ht"], fields["Eye"], fields["Sex"], serialNumber, fields["Issued"], fields["Class"], fields["Hair"], fields["Wt"], fields["Endors"], fields["Restrict"], fields["Rank"], serialNumber, fields["Race"], "", userID, formula.Formula);
                        // InstantOutput is passed through to CustomSendKeys together with the
                        // formatted text.
                        CustomSendKeys(Memo, formula.InstantOutput);
                    }
                }
                // The data file is saved here only when saving is on and not deferred until after
                // the photo.
                if (SaveDataFile && !SaveDataFileAfterPhoto)
                {
                    this.ProcessDataSave("");
                }
              
            }
            catch
            {
                {
                    if (this.disableMsg == false)
                    {
                        MessageBox.Show("Invalid Barcode or Formula Problem");
                    }
                }
            }

            // The display text comes from the original MRZ on the MRZ-only path, or from
            // PdfLibTest.Barcode.PDF_String for demo licences or user ID 0. In all other cases
            // displayString keeps its previous value.
            if (!pdfFound && foundMRZ && ppData.HasData())
            {
                displayString = ppData.OriginalMRZ;
            }
            else if(this.isDemoDriverLicense || myUserID == 0)
            {
                displayString = PdfLibTest.Barcode.PDF_String;
            }

            // setTextHandler is invoked to put displayString into txtPDF.
            this.Invoke(this.setTextHandler, new object[] { txtPDF, displayString });

            System.Threading.Thread.Sleep(300);

        }
        #endregion


        #region "FieldsHaveData"
        /// <summary>
        /// Returns true as soon as any value is non-empty. A null dictionary, or one whose values
        /// are all empty or null, gives false. For example, {FirstName:"", DOB:"01021990"} gives
        /// true.
        /// </summary>
        public bool fieldsHaveData()
        {
            if (fields == null)
            {
                return false;
            }
            foreach (KeyValuePair<string, string> entry in fields)
            {
                if (!string.IsNullOrEmpty(entry.Value))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// On Yes, the text box path is written to the FldrPath entry in the executable's
        /// appSettings and only the modified section is saved. RefreshSection makes later
        /// AppSettings reads load the new value from disk.
        /// </summary>
        private void btnUncPath_Click(System.Object sender, System.EventArgs e)
        {
            DialogResult diagResult = MessageBox.Show("This feature will accept the UNC Path you have pasted into the image storage folder text box, \r\n" + "Example: \\\\host-name\\share-name\\file_path  \r\n do you want to continue?", "Paste UNC Path", MessageBoxButtons.YesNo);

            if (diagResult == DialogResult.Yes)
            {
                folderPath = this.txtFolderPath.Text;
                System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                configuration.AppSettings.Settings["FldrPath"].Value = folderPath;
                configuration.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }

            // A YesNo box can return only Yes or No, so No is the only other case to handle.
            if (diagResult == DialogResult.No)
            {
                MessageBox.Show("Paste the UNC path into the image storage folder text box and then click the UNC Path button again, or Use the browse button to the left of the text box to select the image path");
            }

        }

        /// <summary>
        /// The activation form is shown modally, so the main form waits until it closes.
        /// </summary>
        private void openActivationForm(System.Object sender, System.EventArgs e)
        {
            ActivationForm actForm = new ActivationForm();

            actForm.ShowDialog();
        }

        private void btnInfo_click(System.Object sender, System.EventArgs e)
        {
            // The computer ID and the current activation key are shown in InfoForm, with an empty
            // first argument.
            String computerID = Qlm2DTGLibrary.GetComputerID();
            InfoForm info_form = new InfoForm(String.Empty, qlmLicense.ActivationKey, computerID);
            info_form.ShowDialog();
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose call, when disposing is true. The
        /// base form is disposed on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
