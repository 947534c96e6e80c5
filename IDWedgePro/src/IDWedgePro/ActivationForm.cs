/*
 * Shows a small dialog with a key box and an Activate button; each click trims the key, passes it
 * with the computer ID to the licence library, and shows the library's response text in a message
 * box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDWedgePro
{
    /// <summary>
    /// Sends an activation key to the licence library and shows its answer.
    /// </summary>
    public class ActivationForm : Form
    {
        private readonly TextBox txtActivationKey = new TextBox();
        private readonly Button btnActivate = new Button();
        private readonly Qlm2DTGLibrary.License license = new Qlm2DTGLibrary.License();

        public ActivationForm()
        {
            Text = "Activation";
            ClientSize = new Size(360, 80);
            txtActivationKey.SetBounds(12, 12, 336, 20);
            btnActivate.SetBounds(273, 44, 75, 23);
            btnActivate.Text = "Activate";
            btnActivate.Click += btnActivate_Click;
            Controls.Add(txtActivationKey);
            Controls.Add(btnActivate);
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            string key = txtActivationKey.Text.Trim();
            // A key of only spaces trims to empty, so it is rejected here before the library is
            // called.
            if (String.IsNullOrEmpty(key))
            {
                MessageBox.Show("Please enter an activation key.", Text);
                return;
            }
            string response;
            bool activated = license.ActivateLicense(key, Qlm2DTGLibrary.GetComputerID(), out response);
            // Only the icon depends on the returned flag; the text is the library's response as
            // given.
            MessageBox.Show(response, Text, MessageBoxButtons.OK, activated ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }
    }
}
