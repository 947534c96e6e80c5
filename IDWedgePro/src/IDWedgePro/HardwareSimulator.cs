/*
 * Feeds a stored sample file to the caller's handlers as if a scanner had read it. Choosing an
 * input type reloads the sample list from a matching folder. Simulate turns the chosen file's text
 * into bytes for CardScanHandler, along with the type index, or passes the image path to
 * ImageScanHandler; both handlers must be assigned first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace IDWedgePro
{
    public partial class HardwareSimulator : Form
    {

        public HardwareSimulator()
        {
            InitializeComponent();            
            CardScanHandler = null;
            // Setting the index raises SelectedIndexChanged, which fills cboSamples, so the count
            // check below sees the loaded files.
            cboInputType.SelectedIndex = 0;
            if (cboSamples.Items.Count > 0)
                cboSamples.SelectedIndex = 0;
        }

        #region Properties

        public CardScanDelegate CardScanHandler { get; set; }
        public ImageScanDelegate ImageScanHandler { get; set; }

        #endregion Properties


        #region Events Handlers

        private void cboInputType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                cboSamples.Items.Clear();
                cboSamples.SelectedValue = null;
                cboSamples.Text = String.Empty;

                DirectoryInfo dinfo = null;
                // Folder names are relative, so they resolve against the current working
                // directory; the case order must match the item order of cboInputType.
                switch (cboInputType.SelectedIndex)
                {
                    case 0:
                        dinfo = new DirectoryInfo("BarcodeDriversLicense");
                        break;
                    case 1:
                        dinfo = new DirectoryInfo("MagneticDriversLicense");
                        break;
                    case 2:
                        dinfo = new DirectoryInfo("CreditCards");
                        break;
                    case 3:
                        dinfo = new DirectoryInfo("MagneticCards");
                        break;
                    case 4:
                        dinfo = new DirectoryInfo("1DBarcodes");
                        break;
                    case 5:
                        dinfo = new DirectoryInfo("ScannedImages");
                        break;
                }
                if (dinfo != null)
                {
                    foreach (FileInfo fi in dinfo.GetFiles())
                    {
                        // Shows the file name without extension and keeps the full path, which
                        // btnSimulate_Click reads back as Value.
                        ListBoxItem item = new ListBoxItem(Path.GetFileNameWithoutExtension(fi.Name), fi.FullName);
                        cboSamples.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing folder makes GetFiles throw and lands here, leaving the sample list
                // empty.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSimulate_Click(object sender, EventArgs e)
        {
            try
            {
                // If any of these is missing, the click does nothing and the dialog stays open.
                if (cboSamples.SelectedItem != null && CardScanHandler != null && ImageScanHandler != null)
                {
                    ListBoxItem item = (cboSamples.SelectedItem) as ListBoxItem;
                    if (cboInputType.SelectedIndex != 5)
                    {
                        byte[] data;
                        // Barcode license samples hold space-separated decimal byte values, while
                        // other card types hold hex; line breaks are stripped first so files may
                        // wrap.
                        if (cboInputType.SelectedIndex == 0)
                            data = DecimalStringToByteArray(File.ReadAllText(item.Value).Replace("\r\n", String.Empty));
                        else
                            data = HexStringToByteArray(File.ReadAllText(item.Value).Replace("\r\n", String.Empty));

                        CardScanHandler(data, cboInputType.SelectedIndex);
                    }
                    else
                    {
                        ImageScanHandler(item.Value);
                    }

                    // Closes the form when it was shown modally, reporting OK.
                    this.DialogResult = DialogResult.OK;                    
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion Events Handlers

        #region Private Methods

        internal static byte[] HexStringToByteArray(string s)
        {
            s = s.Replace(" ", "");
            // Spaces are dropped first, so "0A 1F" becomes "0A1F" and yields {0x0A, 0x1F}; an odd
            // digit count makes the last Substring throw.
            byte[] buffer = new byte[s.Length / 2];

            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);

            return buffer;
        }

        /// <summary>
        /// Re-encodes decimal tokens as two-digit hex and reuses the hex parser: "65 10 255"
        /// becomes "41 0A FF" and then {0x41, 0x0A, 0xFF}. Empty input gives an empty array.
        /// </summary>
        private byte[] DecimalStringToByteArray(string s)
        {
            string[] split = s.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            string hex = string.Empty;
            foreach (string t in split)
            {
                if (string.IsNullOrEmpty(hex))
                {
                    hex = int.Parse(t).ToString("X2");
                }
                else
                {
                    hex = hex + " " + int.Parse(t).ToString("X2");
                }
            }
            return HexStringToByteArray(hex);
        }
        #endregion Private Methods

    }
}
