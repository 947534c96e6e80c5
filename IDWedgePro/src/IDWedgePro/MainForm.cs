/*
 * Turns raw scanner bytes into bitmaps, shows brightness-adjusted copies of scanned images, opens
 * the USB reader or the serial port, and saves scans to disk with log records and data files.
 * Parsed ID values live in the shared fields dictionary. Clear replaces that dictionary, and the
 * three record builders read it; a key they read directly that is missing throws, and saveJpeg's
 * catch handles it. picImage2 holds the unadjusted image and picImage shows the adjusted copy.
 * saveJpeg names and encodes an image, may append a log record, then may call ProcessDataSave,
 * which sets FileNameToWriteTo, a name the log step also uses.
 */
using System;
using System.Configuration;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Windows.Forms;

using System.Linq;
using System.ServiceModel.Security;

namespace IDWedgePro
{
    public partial class MainForm : Form, IContent
    {
        /// <summary>
        /// Copies the captured bytes in DataBuf into a new bitmap of the given size and format. It
        /// returns null when the format is neither 24bpp RGB nor 16bpp RGB565, when Width × Height
        /// × bytes per pixel differs from TotalPixSize, or when any step throws. For example, a 640
        /// × 480 RGB565 image needs a TotalPixSize of 614400.
        /// </summary>
        public unsafe System.Drawing.Bitmap CreateBitmap(int Width, int Height, System.Drawing.Imaging.PixelFormat Pfmt)
        {
            System.Drawing.Bitmap bitmap;
            // The size checks tie the number of bytes read from DataBuf to the size of the locked
            // pixel area, so the copy fills exactly one image.
            if (Pfmt == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                if (Width * Height * 3 != this.TotalPixSize)
                {
                    bitmap = null;
                    return bitmap;
                }
            }
            else
            {
                if (Pfmt != System.Drawing.Imaging.PixelFormat.Format16bppRgb565)
                {
                    bitmap = null;
                    return bitmap;
                }
                if (Width * Height * 2 != this.TotalPixSize)
                {
                    bitmap = null;
                    return bitmap;
                }
            }
            try
            {
                System.Drawing.Bitmap bitmap2 = new System.Drawing.Bitmap(Width, Height, Pfmt);
                System.Drawing.Imaging.BitmapData bitmapdata = bitmap2.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, Pfmt);
                // GDI+ pads each row to four bytes, so after each row's bytes the pointer skips
                // the padding. For example, Width 5 at 24bpp has 15 bytes per row and a stride
                // of 16.
                byte* ptr = (byte*)bitmapdata.Scan0.ToPointer();
                // Counts only the real pixel bytes per row, without padding; at 24bpp with Width
                // 640 this is 1920.
                int rowBytes = Width * System.Drawing.Image.GetPixelFormatSize(Pfmt) / 8;
                int written = 0;
                // DataBuf is read as TotalPixSize / BufSz buffers of BufSz bytes each, in order;
                // integer division drops any partial buffer, so its bytes are not copied.
                for (int i = 0; i < this.TotalPixSize / this.BufSz; i++)
                {
                    for (int j = 0; j < this.BufSz; j++)
                    {
                        // Bytes are taken in pairs and stored in swapped order, so source bytes
                        // 0,1,2,3 land as 1,0,3,2. The swap works on pairs regardless of pixel
                        // boundaries.
                        if (j % 2 == 1)
                        {
                            *ptr = this.DataBuf[i][j];
                            ptr++;
                            // written counts the pixel bytes stored so far. Each multiple of
                            // rowBytes ends a row. For Width 3 at 16bpp, rowBytes is 6 and the
                            // stride is 8, so 2 bytes are skipped.
                            if (++written % rowBytes == 0) { ptr += bitmapdata.Stride - rowBytes; }
                            *ptr = this.DataBuf[i][j - 1];
                            ptr++;
                            if (++written % rowBytes == 0) { ptr += bitmapdata.Stride - rowBytes; }
                        }
                    }
                }
                // UnlockBits commits the written pixels into the bitmap, so it has to run before
                // the bitmap is returned or drawn.
                bitmap2.UnlockBits(bitmapdata);
                bitmap = bitmap2;
            }
            catch
            {
                bitmap = null;
            }
            return bitmap;
        }

        /// <summary>
        /// Shows in picImage a brightness-scaled copy of picImage2's image, leaving picImage2
        /// untouched, so each call starts from the unadjusted image and adjustments never stack.
        /// val is a percentage: 100 leaves colors as they are and 150 multiplies each channel by
        /// 1.5.
        /// </summary>
        private void BrightenImage(int val)
        {
            if (this.picImage2.Image == null)
            {
                return;
            }
            try
            {
                System.Drawing.Image adjusted = this.picImage.Image;
                // Dividing by 100.0 keeps the fraction, so 75 becomes 0.75 rather than the 0 that
                // integer division would give.
                this.picImage.Image = this.AdjustBrightness(this.picImage2.Image, (float)(val / 100.0));
                // The copy made by the last adjustment is no longer shown.
                if (adjusted != null && adjusted != this.picImage2.Image) { adjusted.Dispose(); }
                // picImage is placed over picImage2 so that the adjusted copy is the one seen.
                this.picImage.BringToFront();
                this.picImage2.SendToBack();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Missing Image, failed to adjust, re-scan image");
            }
        }

        /// <summary>
        /// Returns a new bitmap the size of image, with red, green and blue each multiplied by
        /// brightness and alpha left as it is. The caller owns the result. For brightness 0.5, a
        /// channel value of 200 becomes 100.
        /// </summary>
        private System.Drawing.Bitmap AdjustBrightness(System.Drawing.Image image, float brightness)
        {
            // Only the diagonal scales the channels. The fifth row, which adds a constant offset,
            // is zero apart from its own 1, so no constant is added to any channel.
            System.Drawing.Imaging.ColorMatrix newColorMatrix = new System.Drawing.Imaging.ColorMatrix(new float[][]
            {
                new float[]
                {
                    brightness,
                    0f,
                    0f,
                    0f,
                    0f
                },
                new float[]
                {
                    0f,
                    brightness,
                    0f,
                    0f,
                    0f
                },
                new float[]
                {
                    0f,
                    0f,
                    brightness,
                    0f,
                    0f
                },
                new float[]
                {
                    0f,
                    0f,
                    0f,
                    1f,
                    0f
                },
                new float[]
                {
                    0f,
                    0f,
                    0f,
                    0f,
                    1f
                }
            });
            System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
            imageAttributes.SetColorMatrix(newColorMatrix);
            // The three points mark the target's upper-left, upper-right and lower-left corners.
            // Placing them at the image's own width and height draws it unscaled and unrotated.
            System.Drawing.Point[] destPoints = new System.Drawing.Point[]
            {
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(image.Width, 0),
                new System.Drawing.Point(0, image.Height)
            };
            System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
            // This constructor uses the default 32bpp ARGB format rather than the source's, so a
            // 16bpp source comes back as a 32bpp image.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(image, destPoints, srcRect, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
            }
            // ImageAttributes holds native GDI+ resources, which are released here once drawing is
            // done.
            imageAttributes.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Resets the capture state after a failure: it clears the running flag and the
        /// start-capture reference, and disposes the status timer.
        /// </summary>
        public void ThreadException()
        {
            this.bRunning = false;
            this.tStartCap = null;
            this.timCheckStatus.Dispose();
        }

        /// <summary>
        /// Resets the form for the next scan. It empties the data text boxes, paints both picture
        /// boxes white before dropping their images, and replaces fields with a new empty
        /// dictionary. After this, the record builders find no "ID" key, and saveJpeg's naming
        /// falls back to the NO_ID_NUMBER names or to a timestamp alone.
        /// </summary>
        private void Clear()
        {
            this.txtTitle.Clear();
            this.txtFirstName.Clear();
            this.txtMidName.Clear();
            this.txtLastName.Clear();
            this.txtAddress.Clear();
            this.text2ndAddress.Clear();
            this.txtCity.Clear();
            this.txtState.Clear();
            this.txtZip.Clear();
            this.txtDOB.Clear();
            this.txtEXP.Clear();
            this.txtHt.Clear();
            this.txtWt.Clear();
            this.txtSex.Clear();
            this.txtHair.Clear();
            this.txtEye.Clear();
            this.txtClass.Clear();
            this.txtRestrict.Clear();
            this.txtEndors.Clear();
            this.txtDobMMDD.Clear();
            this.txtDobYear.Clear();
            this.txtID.Clear();
            this.txtRank.Clear();
            this.txtPDF.Clear();
            this.txtMag1.Clear();
            this.txtMag2.Clear();
            this.txtMag3.Clear();
            this.txt1DBarcode.Clear();
            this.txtFirstCreditCard.Clear();
            this.txtLastCreditCard.Clear();
            this.txtCreditCardExpireYY.Clear();
            this.txtCreditCardExpireMM.Clear();
            this.txtPAN.Clear();
            this.textIssue.Clear();
            this.txtCountry.Clear();
            using (System.Drawing.Graphics graphics = this.picImage.CreateGraphics()) { graphics.Clear(System.Drawing.Color.White); }
            this.picImage.Image = null;
            this.picImage2.Image = null;
            this.CroppedImage = null;
            using (System.Drawing.Graphics graphics = this.picImageFace.CreateGraphics()) { graphics.Clear(System.Drawing.Color.White); }
            this.picImageFace.Image = null;
            this.fields = new System.Collections.Generic.Dictionary<string, string>();
        }
        /// <summary>
        /// Keeps the connected reader's serial number in txtScanSN while everything else is
        /// cleared. The box is emptied when no serial is known or when the serial is "Simulator".
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(serialNumber))
            {
                this.txtScanSN.Clear();
            }

            if (serialNumber == "Simulator")
            {
                this.txtScanSN.Clear();
            }

            if (serialNumber != "Simulator" && !String.IsNullOrEmpty(serialNumber))
            {
                txtScanSN.Text = serialNumber;
            }

            this.Clear();
        }

        /// <summary>
        /// Makes the form visible again and returns it from minimized or maximized to normal size.
        /// </summary>
        private void toolStripMenuItemShow_Click(object sender, EventArgs e)
        {
            this.Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Opens the USB reader only when m_hPort holds no handle; otherwise it just marks the USB
        /// state connected again. With a new handle it registers the callback, sends a fixed
        /// command block and records the model name. On failure the label goes back to
        /// Disconnected, and an error box appears unless disableMsg is set.
        /// </summary>
        private void OpenFM420()
        {
            try
            {
                // The connected state and label are set before the open is tried, and the catch
                // turns only the label back.
                USBConnected = true;
                this.labUSBState.Text = "Connected";
                this.labUSBState.BackColor = Color.YellowGreen;
                if (m_hPort == System.IntPtr.Zero)
                {
                    m_hPort = OpenReader();
                    // An open that gives no handle has failed: the catch below shows it.
                    if (m_hPort == IntPtr.Zero)
                    {
                        throw new IOException("No reader handle");
                    }
                    // Registration and the command follow the handle check, so they run only once
                    // a nonzero handle has been obtained.
                    RegisterCallBack(true);
                    byte[] cmdBytes = new byte[10] { 0x7E, 0x00, 0x00, 0x05, 0x33, 0x48, 0x30, 0x33, 0x30, 0xB2 };
                    SendBytes(cmdBytes);
                    scannerModel = "FM430";
                }
            }
            catch
            {
                this.labUSBState.Text = "Disconnected";
                this.labUSBState.BackColor = Color.Red;

                if (!disableMsg)
                {
                    MessageBox.Show("Error Connecting M420");
                }
            }
        }

        /// <summary>
        /// Reopens serPort on the COM port named by the "Port" app setting. The other settings are
        /// fixed: 9600 baud, 8 data bits, one stop bit, no parity and no handshake. It then reads
        /// the scanner serial number and marks the state Connected. With an empty Port value the
        /// port stays closed and nothing is shown. A missing key throws on ToString, and its
        /// message appears unless disableMsg is set.
        /// </summary>
        private void OpenPort()
        {
            try
            {
                // PortName cannot be changed on an open SerialPort, so an existing connection is
                // closed first.
                if (serPort.IsOpen) { serPort.Close(); }
                string comPort = System.Configuration.ConfigurationManager.AppSettings["Port"].ToString();
                // Baud and data bits stay strings so the same text fills both the registry values
                // and the labels; int.Parse on these constants cannot fail.
                string baud = "9600";
                string dataBits = "8";
                if (!String.IsNullOrEmpty(comPort))
                {
                    // The serial settings are mirrored into the registry under
                    // HKCU\Software\M280DEMO. This happens only if that key already exists. If the
                    // Software key cannot be opened, the next call throws.
                    Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
                    Microsoft.Win32.RegistryKey rKey = software.OpenSubKey("M280DEMO", true);
                    software.Close();
                    if (rKey != null)
                    {
                        rKey.SetValue("Port", comPort);
                        rKey.SetValue("Baud", int.Parse(baud));
                        rKey.SetValue("DataBits", int.Parse(dataBits));
                        rKey.SetValue("Parity", 0);
                        rKey.SetValue("Flow", 0);
                        rKey.SetValue("Stop", 1);
                        rKey.Close();
                    }
                    serPort.PortName = comPort;
                    this.labCOM.Text = comPort;
                    serPort.BaudRate = int.Parse(baud);
                    this.labBaud.Text = baud;
                    serPort.DataBits = int.Parse(dataBits);
                    serPort.StopBits = StopBits.One;
                    serPort.Parity = Parity.None;
                    serPort.Handshake = Handshake.None;
                    serPort.Open();
                    // If GetScannerSN throws, the catch runs before SerialConnected is set or the
                    // label changes, although the port is already open.
                    GetScannerSN();
                    SerialConnected = true;
                    // The label change goes through Invoke so it runs on the UI thread even when
                    // OpenPort is called from another thread; Invoke needs the form's window
                    // handle to exist.
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        this.labState.Text = "Connected";
                        this.labState.BackColor = Color.YellowGreen;
                    });
                }
            }
            catch (Exception error)
            {
                if (!disableMsg)
                {
                    MessageBox.Show(error.Message);
                }
            }
        }

        /// <summary>
        /// Closes the port if it is open, marks the serial state Disconnected, and forgets
        /// scannerModel and serialNumber, so a later btnClear_Click also empties txtScanSN.
        /// </summary>
        private void ClosePort()
        {
            try
            {
                if (serPort.IsOpen) { serPort.Close(); }
                SerialConnected = false;
                this.Invoke((MethodInvoker)delegate ()
                {
                    this.labState.Text = "Disconnected";
                    this.labState.BackColor = Color.Red;
                    this.txtScanSN.Clear();
                });
                scannerModel = "";
                serialNumber = "";
            }
            catch (Exception error)
            {
                if (!disableMsg)
                {
                    MessageBox.Show(error.Message);
                }
            }
        }


        /// <summary>
        /// SerialPort raises this for a change on any control pin, so any such change, not only an
        /// unplug, brings up the message.
        /// </summary>
        private void SerPort_PinChanged(System.Object sender, SerialPinChangedEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("The device was unplugged");
        }

        /// <summary>
        /// Lets the user pick the image folder and stores it in folderPath and in the FldrPath
        /// setting of the executable's config file. The config is saved even when the dialog is
        /// cancelled, which writes back the current folderPath. A missing FldrPath entry throws,
        /// and the message appears unless disableMsg is set.
        /// </summary>
        private void btnFolderPath_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    folderPath = fbd.SelectedPath;
                    this.txtFolderPath.Text = folderPath;
                }

                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings["FldrPath"].Value = folderPath;
                config.Save(ConfigurationSaveMode.Modified);
                // Refreshing drops the cached appSettings section, so later
                // ConfigurationManager.AppSettings reads see the saved value.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception error)
            {
                if (!disableMsg)
                {
                    System.Windows.Forms.MessageBox.Show(error.Message);
                }
            }
        }

        /// <summary>
        /// Loads a chosen image file into picImage and makes picImage2 refer to the same bitmap,
        /// which BrightenImage then uses as its unadjusted source. _imageName keeps only the file
        /// name, without the folder.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = folderPath;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The image is copied and the file's image disposed, so the file is not kept
                    // locked.
                    using (System.Drawing.Image file = System.Drawing.Image.FromFile(openFileDialog.FileName))
                    {
                        this.picImage.Image = new System.Drawing.Bitmap(file);
                    }
                    // Both boxes now share one Bitmap object; BrightenImage's identity check keeps
                    // that shared original from being disposed.
                    this.picImage2.Image = this.picImage.Image;
                    _imageName = openFileDialog.SafeFileName;
                }
            }
            catch (Exception f)
            {
                if (!disableMsg)
                {
                    MessageBox.Show(f.Message);
                }
            }
        }

        /// <summary>
        /// Saves img into folderPath under a name built from the naming settings, picks the encoder
        /// from ImageExtension or the single photo name, and returns the full path. It returns ""
        /// when folderPath is empty or any step throws. For a scan image it can also append a log
        /// record and, with SaveDataFileAfterPhoto, write the data file through ProcessDataSave.
        /// The saved path goes into ImgFace or ImgLicense.
        /// </summary>
        private String saveJpeg(Bitmap img, long quality, bool isFaceImage)
        {
            // The share stays connected until the method ends, after the image, log line and
            // data file are written.
            using UNCAccessWithCredentials unc = new UNCAccessWithCredentials();
            // A failed share connection only resets the cursor and shows a message. Saving still
            // goes ahead, and any access error then surfaces in the catch below.
            if (ImageUNCEnabled)
            {
                BasicCredentials creds = DBHelper.GetUserNameandPassword(false);
                // The network share is connected with the stored credentials. Error 1219,
                // which means a connection with other credentials already exists, is ignored,
                // so saving goes ahead on the existing session.
                if (!unc.NetUseWithCredentials(folderPath, creds.User, "", creds.Pass))
                {
                    if (unc.LastError != 1219)
                    {
                        this.Cursor = Cursors.Default;
                        if (!disableMsg)
                        {
                            MessageBox.Show("Failed to connect to " +
                                folderPath + "\r\nLastError = " + unc.LastError.ToString(), "Failed to connect",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            // Without a folder nothing is saved, and the empty result tells the caller so.
            if (!String.IsNullOrEmpty(folderPath))
            {
                try
                {
                    // Create the folder if it does not exist
                    if (!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }
                    String path = folderPath + Path.DirectorySeparatorChar;
                    String filename = "";
                    // AlternativePhotoNaming is checked before IDNumberPhotoNaming. With ID "D12
                    // 345" and extension jpg, a face image becomes Face_D12345_ddMMyyyy_HHmmss.jpg
                    // under the first and D12345_Face.jpg under the second. With neither set, it
                    // becomes LastNameFirstName_ddMMyyyy_HHmmss_Face.jpg. Without an ID, the first
                    // two use NO_ID_NUMBER in place of the ID.
                    if (isFaceImage)
                    {
                        if (!SaveSinglePhoto)
                        {
                            if (AlternativePhotoNaming)
                            {
                                if (this.fields != null && this.fields.Count > 0 && this.fields.ContainsKey("ID"))
                                {
                                    filename += "Face_" + this.fields["ID"].Replace(" ", "") + "_" + DateTime.Now.ToString("ddMMyyyy_HHmmss") + "." + this.ImageExtension;
                                }
                                else
                                {
                                    filename += "Face_NO_ID_NUMBER_" + DateTime.Now.ToString("ddMMyyyy_HHmmss") + "." + this.ImageExtension;
                                }
                            }
                            else if (IDNumberPhotoNaming)
                            {
                                if (this.fields != null && this.fields.Count > 0 && this.fields.ContainsKey("ID"))
                                {
                                    filename += this.fields["ID"].Replace(" ", "") + "_Face." + this.ImageExtension;
                                }
                                else
                                {
                                    filename += "NO_ID_NUMBER_Face." + this.ImageExtension;
                                }
                            }
                            else
                            {
                                // Only Count is checked here, so a non-empty fields without
                                // LastName or FirstName throws KeyNotFoundException, and the catch
                                // returns "".
                                if (this.fields != null && this.fields.Count > 0)
                                {
                                    filename += fields["LastName"] + fields["FirstName"] + "_";
                                }
                                filename += DateTime.Now.ToString("ddMMyyyy_HHmmss") + "_Face." + this.ImageExtension;
                            }
                        }
                        else
                        {
                            // SinglePhotoName is used as given, extension included, so each save
                            // writes to the same file name; the Face_ prefix keeps the face image
                            // apart from the scan image.
                            filename = "Face_" + this.SinglePhotoName;
                        }
                    }
                    else
                    {
                        // The scan image follows the same three schemes, with a Scan_ prefix under
                        // the first scheme, no _Face part, and the plain single photo name.
                        if (!SaveSinglePhoto)
                        {
                            if (AlternativePhotoNaming)
                            {
                                if (this.fields != null && this.fields.Count > 0 && this.fields.ContainsKey("ID"))
                                {
                                    filename += "Scan_" + this.fields["ID"].Replace(" ", "") + "_" + DateTime.Now.ToString("ddMMyyyy_HHmmss") + "." + this.ImageExtension;
                                }
                                else
                                {
                                    filename += "Scan_NO_ID_NUMBER_" + DateTime.Now.ToString("ddMMyyyy_HHmmss") + "." + this.ImageExtension;
                                }
                            }
                            else if (IDNumberPhotoNaming)
                            {
                                if (this.fields != null && this.fields.Count > 0 && this.fields.ContainsKey("ID"))
                                {
                                    filename += this.fields["ID"].Replace(" ", "") + "." + this.ImageExtension;
                                }
                                else
                                {
                                    filename += "NO_ID_NUMBER." + this.ImageExtension;
                                }
                            }
                            else
                            {
                                if (this.fields != null && this.fields.Count > 0)
                                {
                                    filename += fields["LastName"] + fields["FirstName"] + "_";
                                }
                                filename += DateTime.Now.ToString("ddMMyyyy_HHmmss") + "." + this.ImageExtension;
                            }
                        }
                        else
                        {
                            filename = this.SinglePhotoName;
                        }
                    }
                    path = path + filename;
                    // The same quality value is passed to whichever encoder is chosen below.
                    System.Drawing.Imaging.EncoderParameter encParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

                    System.Drawing.Imaging.ImageCodecInfo encInfo = null;
                    // && binds tighter than ||, so the single photo name is checked only when
                    // SaveSinglePhoto is true, and Contains matches anywhere in the name. An
                    // extension matched by neither test, such as "gif", gets the BMP encoder while
                    // the file keeps its own extension.
                    if (this.ImageExtension == "jpg" || this.ImageExtension == "jpeg" || this.SaveSinglePhoto && (this.SinglePhotoName.Contains("jpg") || this.SinglePhotoName.Contains("jpeg")))
                    {
                        encInfo = getEncoderInfo("image/jpeg");
                    }
                    else if (this.ImageExtension == "png" || this.SaveSinglePhoto && this.SinglePhotoName.Contains("png"))
                    {
                        encInfo = getEncoderInfo("image/png");
                    }
                    else
                    {
                        encInfo = getEncoderInfo("image/bmp");
                    }
                    // When getEncoderInfo finds no encoder, no image is written, but the path is
                    // still recorded and returned below.
                    if (encInfo != null)
                    {
                        System.Drawing.Imaging.EncoderParameters encParameters = new System.Drawing.Imaging.EncoderParameters(1);
                        encParameters.Param[0] = encParameter;
                        img.Save(path, encInfo, encParameters);
                    }

                    // The log record is written only for the scan image, never for the face image.
                    // The StreamWriter appends when OverwriteToFile is false. FileNameToWriteTo is
                    // also set by ProcessDataSave, so a call there changes the file this log goes
                    // to.
                    if (this.WriteToFile && !isFaceImage)
                    {
                        String output = "";
                        if (!this.AlternativeFormatLogFile)
                        {
                            output = this.getOutPutStringForFile(path);
                        }
                        else
                        {
                            output = this.getAlternativeOutPutStringForFile(path);
                        }
                        // An empty output means the builder found no ID and has already shown its
                        // warning, so nothing is written.
                        if (!String.IsNullOrEmpty(output))
                        {
                            using (StreamWriter file = new StreamWriter(Path.Combine(this.FolderToWriteInto, this.FileNameToWriteTo), !this.OverwriteToFile))
                            {
                                file.WriteLine(output);
                            }
                        }
                    }
                    // These fields hold the path of the most recent face image and scan image.
                    if (isFaceImage) { ImgFace = path; } else { ImgLicense = path; }
                    // The data file follows only a saved scan image and receives its path.
                    // Exceptions from ProcessDataSave land in the catch below and make this method
                    // return "" even though the image was written.
                    if (SaveDataFile && !isFaceImage && SaveDataFileAfterPhoto)
                    {
                        ProcessDataSave(path);
                    }

                    return path;
                }
                catch (Exception error)
                {
                    if (!disableMsg)
                    {
                        MessageBox.Show(error.Message);
                    }
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Writes one data record for picFileName into DataFileFolder, named by DataFileNameFormat
        /// and DataFileExtension, and leaves that name in FileNameToWriteTo. It catches nothing, so
        /// a missing key or a write error goes to the caller. Nothing is written when SaveDataFile
        /// is false, DataFileFolder is empty or the builder returns "".
        /// </summary>
        public void ProcessDataSave(String picFileName)
        {
            // The share stays connected until the data file is written.
            using UNCAccessWithCredentials unc = new UNCAccessWithCredentials();
            // This share uses the stored credentials selected by passing true, where saveJpeg
            // passes false; failures are handled the same way as there.
            if (DataFileUNCEnabled)
            {
                BasicCredentials creds = DBHelper.GetUserNameandPassword(true);
                if (!unc.NetUseWithCredentials(DataFileFolder, creds.User, "", creds.Pass))
                {
                    if (unc.LastError != 1219)
                    {
                        this.Cursor = Cursors.Default;
                        if (!disableMsg)
                        {
                            MessageBox.Show("Failed to connect to " +
                                DataFileFolder + "\r\nLastError = " + unc.LastError.ToString(), "Failed to connect",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            if (SaveDataFile && !String.IsNullOrEmpty(DataFileFolder))
            {
                String fileName = "";
                String today = DateTime.Now.ToString("ddMMyyyy_HHmmss");
                // With DataFileName "scans" and extension "txt", FixedFileName gives scans.txt,
                // shared by every record, and FixedFileNameWithDate gives
                // scans_ddMMyyyy_HHmmss.txt. Any other format gives
                // LastNameFirstName_ddMMyyyy_HHmmss.txt, or just _ddMMyyyy_HHmmss.txt when fields
                // is empty.
                if (DataFileNameFormat == "FixedFileName" || DataFileNameFormat == "FixedFileNameWithDate")
                {
                    fileName = DataFileName;
                    if (DataFileNameFormat == "FixedFileNameWithDate")
                    {
                        fileName = fileName + "_" + today;
                    }
                }
                else
                {
                    if (this.fields != null && this.fields.Count > 0)
                    {
                        fileName += this.fields["LastName"] + this.fields["FirstName"];
                    }
                    fileName = fileName + "_" + today;
                }
                
                
                FileNameToWriteTo = fileName + "." + this.DataFileExtension;
                String output = "";
                // DataUseDLFormula chooses the record builder; either one receives the image path
                // for its picture column.
                if (!DataUseDLFormula)
                {
                    output = this.getParsedDataForFile(picFileName);
                }
                else
                {
                    output = this.getDLFormulaOutPutStringForFile(picFileName);
                }
                if (!String.IsNullOrEmpty(output))
                {
                    // With DataFileAppend true the record is added to an existing file; with false
                    // the file's contents are replaced.
                    using (StreamWriter file = new StreamWriter(Path.Combine(DataFileFolder, FileNameToWriteTo), DataFileAppend))
                    {
                        file.WriteLine(output);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one log record from fields, delimited by "|" unless UseCustomSeparator is set,
        /// with columns in fixed positions. It holds ID twice, the name, address, short dates, sex,
        /// picture path, name parts, title, timestamp, eye, height, restrictions, class and
        /// endorsements, then the state and country long names and the four-digit-year dates, with
        /// runs of empty columns between them. Any directly read key that is missing throws
        /// KeyNotFoundException.
        /// </summary>
        private String getOutPutStringForFile(String fileLocation)
        {
            String delimeter = "|";
            if (UseCustomSeparator)
            {
                delimeter = CustomSeparator;
            }
            // A missing ID shows a warning and gives an empty record, which is not written.
            if (!this.fields.ContainsKey("ID") || String.IsNullOrEmpty(this.fields["ID"]))
            {
                System.Windows.Forms.MessageBox.Show("Please scan ID before sending information to file.");
                return "";
            }

            //Get Issue Date
            String issueDate = "";
            // Issued is read as a yyyyMMdd string, with characters 4–5 as the month, 6–7 as the
            // day and 0–3 as the year. For "12345678" this gives "56-78-1234"; values shorter than
            // eight characters leave the date empty.
            if (this.fields.ContainsKey("Issued") && this.fields["Issued"].Length > 7)
            {
                issueDate = this.fields["Issued"].Substring(4, 2) + "-" + this.fields["Issued"].Substring(6, 2) + "-" + this.fields["Issued"].Substring(0, 4);
            }
            //Get Expire Date
            String expireDate = "";
            if (this.fields.ContainsKey("Exp") && this.fields["Exp"].Length > 7)
            {
                expireDate = this.fields["Exp"].Substring(4, 2) + "-" + this.fields["Exp"].Substring(6, 2) + "-" + this.fields["Exp"].Substring(0, 4);
            }
            //Get Birth Date
            String birthDate = "";
            // DOBMMDD holds the month then the day, and DOBYEAR holds the year; both need at least
            // four characters. "1122" with "3344" gives "11-22-3344".
            if (this.fields.ContainsKey("DOBMMDD") && this.fields.ContainsKey("DOBYEAR") && this.fields["DOBMMDD"].Length >= 4 && this.fields["DOBYEAR"].Length >= 4)
            {
                birthDate = this.fields["DOBMMDD"].Substring(0, 2) + "-" + this.fields["DOBMMDD"].Substring(2, 2) + "-" + this.fields["DOBYEAR"];
            }

            //Get Issue Date
            String issueDate2 = "";
            if (this.fields.ContainsKey("Issued") && this.fields["Issued"].Length > 7)
            {
                // The short form keeps only characters 2–3 of the year, so "12345678" gives
                // "56-78-34".
                issueDate2 = this.fields["Issued"].Substring(4, 2) + "-" + this.fields["Issued"].Substring(6, 2) + "-" + this.fields["Issued"].Substring(2, 2);
            }
            //Get Expire Date
            String expireDate2 = "";
            if (this.fields.ContainsKey("Exp") && this.fields["Exp"].Length > 7)
            {
                expireDate2 = this.fields["Exp"].Substring(4, 2) + "-" + this.fields["Exp"].Substring(6, 2) + "-" + this.fields["Exp"].Substring(2, 2);
            }
            //Get Birth Date
            String birthDate2 = "";
            if (this.fields.ContainsKey("DOBMMDD") && this.fields.ContainsKey("DOBYEAR") && this.fields["DOBMMDD"].Length >= 4 && this.fields["DOBYEAR"].Length >= 4)
            {
                // The birth year is shortened the same way, so "1122" with "3344" gives
                // "11-22-44".
                birthDate2 = this.fields["DOBMMDD"].Substring(0, 2) + "-" + this.fields["DOBMMDD"].Substring(2, 2) + "-" + this.fields["DOBYEAR"].Substring(2, 2);
            }

            StringBuilder build = new StringBuilder();
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            // The parts are joined with single spaces, so an empty middle name leaves two spaces
            // between the first and last names.
            build.Append(this.fields["FirstName"] + " " + this.fields["MidName"] + " " + this.fields["LastName"]);
            build.Append(delimeter);
            build.Append(this.fields["Address"]);
            build.Append(delimeter);
            build.Append(this.fields["City"]);
            build.Append(delimeter);
            build.Append(this.fields["State"]);
            build.Append(delimeter);
            build.Append(this.fields["Zipcode"]);
            build.Append(delimeter);
            build.Append(issueDate2);
            build.Append(delimeter);
            build.Append(expireDate2);
            build.Append(delimeter);
            build.Append(birthDate2);
            build.Append(delimeter);
            build.Append(this.fields["Sex"]);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(fileLocation);
            build.Append(delimeter);
            build.Append(this.fields["FirstName"]);
            build.Append(delimeter);
            build.Append(this.fields["MidName"]);
            build.Append(delimeter);
            build.Append(this.fields["LastName"]);
            build.Append(delimeter);
            build.Append(this.fields["Title"]);
            build.Append(delimeter);
            // Time and date share one column, separated by a comma, and are taken when the record
            // is built.
            build.Append(System.DateTime.Now.ToString("HH:mm:ss,MM/dd/yy"));
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(this.fields["Eye"]);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(this.fields["Ht"]);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(this.fields["Restrict"]);
            build.Append(delimeter);
            build.Append(this.fields["Class"]);
            build.Append(delimeter);
            build.Append(this.fields["Endors"]);
            // The runs of 71, 10 and 31 empty columns keep the state, country and long-date
            // columns at fixed positions; changing any count shifts every later column.
            for (int i = 0; i < 71; i++)
            {
                build.Append(delimeter);
            }
            build.Append(VariableModifiers.GetLongStateName(this.fields["State"]).ToUpper() + "_12");
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(VariableModifiers.GetLongCountryName(this.fields["Country"]));
            for (int i = 0; i < 10; i++)
            {
                build.Append(delimeter);
            }
            build.Append(issueDate);
            build.Append(delimeter);
            build.Append(expireDate);
            build.Append(delimeter);
            build.Append(birthDate);
            for (int i = 0; i < 31; i++)
            {
                build.Append(delimeter);
            }
            return build.ToString();
        }

        /// <summary>
        /// Builds the same record layout as getOutPutStringForFile, with these differences: Class
        /// also fills the column after Sex, weight fills the column before height, height has its
        /// spaces removed, and time and date are separated by a space instead of a comma. A missing
        /// ID gives the same warning and "".
        /// </summary>
        private String getAlternativeOutPutStringForFile(String fileLocation)
        {
            String delimeter = "|";
            if (UseCustomSeparator)
            {
                delimeter = CustomSeparator;
            }
            if (!this.fields.ContainsKey("ID") || String.IsNullOrEmpty(this.fields["ID"]))
            {
                System.Windows.Forms.MessageBox.Show("Please scan ID before sending information to file.");
                return "";
            }

            //Get Issue Date
            String issueDate = "";
            if (this.fields.ContainsKey("Issued") && this.fields["Issued"].Length > 7)
            {
                issueDate = this.fields["Issued"].Substring(4, 2) + "-" + this.fields["Issued"].Substring(6, 2) + "-" + this.fields["Issued"].Substring(0, 4);
            }
            //Get Expire Date
            String expireDate = "";
            if (this.fields.ContainsKey("Exp") && this.fields["Exp"].Length > 7)
            {
                expireDate = this.fields["Exp"].Substring(4, 2) + "-" + this.fields["Exp"].Substring(6, 2) + "-" + this.fields["Exp"].Substring(0, 4);
            }
            //Get Birth Date
            String birthDate = "";
            if (this.fields.ContainsKey("DOBMMDD") && this.fields.ContainsKey("DOBYEAR") && this.fields["DOBMMDD"].Length >= 4 && this.fields["DOBYEAR"].Length >= 4)
            {
                birthDate = this.fields["DOBMMDD"].Substring(0, 2) + "-" + this.fields["DOBMMDD"].Substring(2, 2) + "-" + this.fields["DOBYEAR"];
            }
            //Get Issue Date
            String issueDate2 = "";
            if (this.fields.ContainsKey("Issued") && this.fields["Issued"].Length > 7)
            {
                issueDate2 = this.fields["Issued"].Substring(4, 2) + "-" + this.fields["Issued"].Substring(6, 2) + "-" + this.fields["Issued"].Substring(2, 2);
            }
            //Get Expire Date
            String expireDate2 = "";
            if (this.fields.ContainsKey("Exp") && this.fields["Exp"].Length > 7)
            {
                expireDate2 = this.fields["Exp"].Substring(4, 2) + "-" + this.fields["Exp"].Substring(6, 2) + "-" + this.fields["Exp"].Substring(2, 2);
            }
            //Get Birth Date
            String birthDate2 = "";
            if (this.fields.ContainsKey("DOBMMDD") && this.fields.ContainsKey("DOBYEAR") && this.fields["DOBMMDD"].Length >= 4 && this.fields["DOBYEAR"].Length >= 4)
            {
                birthDate2 = this.fields["DOBMMDD"].Substring(0, 2) + "-" + this.fields["DOBMMDD"].Substring(2, 2) + "-" + this.fields["DOBYEAR"].Substring(2, 2);
            }

            String height = this.fields["Ht"];
            // Removing spaces turns a height such as "5 11" into "511".
            height = height.Replace(" ", "");

            StringBuilder build = new StringBuilder();
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            build.Append(this.fields["FirstName"] + " " + this.fields["MidName"] + " " + this.fields["LastName"]);
            build.Append(delimeter);
            build.Append(this.fields["Address"]);
            build.Append(delimeter);
            build.Append(this.fields["City"]);
            build.Append(delimeter);
            build.Append(this.fields["State"]);
            build.Append(delimeter);
            build.Append(this.fields["Zipcode"]);
            build.Append(delimeter);
            build.Append(issueDate2);
            build.Append(delimeter);
            build.Append(expireDate2);
            build.Append(delimeter);
            build.Append(birthDate2);
            build.Append(delimeter);
            build.Append(this.fields["Sex"]);
            build.Append(delimeter);
            build.Append(this.fields["Class"]);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(fileLocation);
            build.Append(delimeter);
            build.Append(this.fields["FirstName"]);
            build.Append(delimeter);
            build.Append(this.fields["MidName"]);
            build.Append(delimeter);
            build.Append(this.fields["LastName"]);
            build.Append(delimeter);
            build.Append(this.fields["Title"]);
            build.Append(delimeter);
            build.Append(System.DateTime.Now.ToString("HH:mm:ss MM/dd/yy"));
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(this.fields["Eye"]);
            build.Append(delimeter);
            build.Append(this.fields["Wt"]);
            build.Append(delimeter);
            build.Append(height);
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(this.fields["Restrict"]);
            build.Append(delimeter);
            build.Append(this.fields["Class"]);
            build.Append(delimeter);
            build.Append(this.fields["Endors"]);
            for (int i = 0; i < 71; i++)
            {
                build.Append(delimeter);
            }
            build.Append(VariableModifiers.GetLongStateName(this.fields["State"]).ToUpper()+"_12");
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(VariableModifiers.GetLongCountryName(this.fields["Country"]));
            for (int i = 0; i < 10; i++)
            {
                build.Append(delimeter);
            }
            build.Append(issueDate);
            build.Append(delimeter);
            build.Append(expireDate);
            build.Append(delimeter);
            build.Append(birthDate);
            for (int i = 0; i < 31; i++)
            {
                build.Append(delimeter);
            }
            return build.ToString();
        }

        /// <summary>
        /// Builds the data-file record using DataFileDelimiter. It has only four-digit-year dates,
        /// a full name without a double space, a hyphenated nine-digit zip code, and time and date
        /// in separate columns, followed by eye, hair, height and weight. Unlike the log builders
        /// it has no long state or country names and no padding runs, and it ends with two
        /// delimiters. A missing ID gives the same warning and "".
        /// </summary>
        private String getParsedDataForFile(String fileLocation)
        {
            String delimeter = this.DataFileDelimiter;
            if (!this.fields.ContainsKey("ID") || String.IsNullOrEmpty(this.fields["ID"]))
            {
                System.Windows.Forms.MessageBox.Show("Please scan ID before sending information to file.");
                return "";
            }

            //Get Issue Date
            String issueDate = "";
            if (this.fields.ContainsKey("Issued") && this.fields["Issued"].Length > 7)
            {
                issueDate = this.fields["Issued"].Substring(4, 2) + "-" + this.fields["Issued"].Substring(6, 2) + "-" + this.fields["Issued"].Substring(0, 4);
            }
            //Get Expire Date
            String expireDate = "";
            if (this.fields.ContainsKey("Exp") && this.fields["Exp"].Length > 7)
            {
                expireDate = this.fields["Exp"].Substring(4, 2) + "-" + this.fields["Exp"].Substring(6, 2) + "-" + this.fields["Exp"].Substring(0, 4);
            }
            //Get Birth Date
            String birthDate = "";
            if (this.fields.ContainsKey("DOBMMDD") && this.fields.ContainsKey("DOBYEAR") && this.fields["DOBMMDD"].Length >= 4 && this.fields["DOBYEAR"].Length >= 4)
            {
                birthDate = this.fields["DOBMMDD"].Substring(0, 2) + "-" + this.fields["DOBMMDD"].Substring(2, 2) + "-" + this.fields["DOBYEAR"];
            }

            String fullName = "";
            // With no middle name, the first and last names are joined by a single space.
            if (String.IsNullOrEmpty(this.fields["MidName"]))
            {
                fullName = this.fields["FirstName"] + " " + this.fields["LastName"];
            }
            else
            {
                fullName = this.fields["FirstName"] + " " + this.fields["MidName"] + " " + this.fields["LastName"];
            }
            
            String zipcode = "";
            // A nine-digit zip gets a hyphen after the fifth digit, so "123456789" becomes
            // "12345-6789"; other lengths pass through unchanged.
            if (!String.IsNullOrEmpty(this.fields["Zipcode"]) && this.fields["Zipcode"].Length == 9)
            {
                zipcode = this.fields["Zipcode"].Insert(5,"-");
            }
            else
            {
                zipcode = this.fields["Zipcode"];
            }
            StringBuilder build = new StringBuilder();
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            build.Append(this.fields["ID"]);
            build.Append(delimeter);
            build.Append(fullName);//Assign Name Field
            build.Append(delimeter);
            build.Append(this.fields["Address"]);
            build.Append(delimeter);//Assign Address 1
            build.Append(this.fields["City"]);
            build.Append(delimeter);
            build.Append(this.fields["State"]);
            build.Append(delimeter);
            build.Append(zipcode);//Assign Zipcode
            build.Append(delimeter);
            build.Append(issueDate);//Assign Issue Date
            build.Append(delimeter);
            build.Append(expireDate);//Get Expire Date
            build.Append(delimeter);
            build.Append(birthDate);//Get BirthDate
            build.Append(delimeter);
            build.Append(this.fields["Sex"]);
            build.Append(delimeter);//Assign Sex
            build.Append(this.fields["Class"]);//Class
            build.Append(delimeter);
            build.Append(delimeter);
            build.Append(fileLocation);//Save Picture File Name
            build.Append(delimeter);
            build.Append(this.fields["FirstName"]);
            build.Append(delimeter);//First Name
            build.Append(this.fields["MidName"]);
            build.Append(delimeter);//Middle Name
            build.Append(this.fields["LastName"]);
            build.Append(delimeter);//Last Name
            build.Append(delimeter);//no suffix
            build.Append(System.DateTime.Now.ToString("HH:mm:ss"));
            build.Append(delimeter);//Time
            build.Append(System.DateTime.Now.ToString("MM/dd/yy"));
            build.Append(delimeter);//Date
            build.Append(delimeter);
            build.Append(this.fields["Eye"]);//Eye Color
            build.Append(delimeter);
            build.Append(this.fields["Hair"]);//Hair Color
            build.Append(delimeter);
            build.Append(this.fields["Ht"]);//Height
            build.Append(delimeter);
            build.Append(this.fields["Wt"]);//Weight
            build.Append(delimeter);
            build.Append(delimeter);
            return build.ToString();
        }
    }
}
