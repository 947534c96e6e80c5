/*
 * Shows a fixed-size window with one label holding the licence details passed to its constructor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IDWedgePro
{
    /// <summary>
    /// Shows the licence details it is given.
    /// </summary>
    public class InfoForm : Form
    {
        public InfoForm(string info, string activationKey, string computerID)
        {
            Text = "Info";
            ClientSize = new Size(360, 90);
            Label lblInfo = new Label();
            lblInfo.SetBounds(12, 12, 336, 66);
            // Values are joined as given on CRLF-separated lines; a null argument simply adds
            // nothing to the text.
            lblInfo.Text = info + "\r\nActivation key: " + activationKey + "\r\nComputer ID: " + computerID;
            Controls.Add(lblInfo);
        }
    }
}
