using System;
using System.Windows.Forms;

namespace IDWedgePro
{
    static class Program
    {
        /// <summary>
        /// Settings and database come first, then the licence check; a refused or banned licence
        /// runs the program in trial mode.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ApKonfig.VerifyKonfig();
            DatabaseUpdater.CheckForUpdates();

            bool licensed;
            using (FormElecKeyStatus keyStatus = new FormElecKeyStatus())
            {
                licensed = keyStatus.ShowDialog() == DialogResult.Yes && !keyStatus.InTrialMode
                    && !BanUserID.CompareUserID(FormElecKeyStatus.UserID);
            }
            Application.Run(new MainForm(licensed ? FormElecKeyStatus.UserID : 0, !licensed));
        }
    }
}
