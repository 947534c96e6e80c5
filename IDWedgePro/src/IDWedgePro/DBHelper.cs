/*
 * Reads a stored user name and password for a network folder from the SQL Server Compact database
 * IDScanner.sdf in the application's startup folder. GetUserNameandPassword chooses the data-file
 * pair of columns or the image pair from UNCLogin according to isData. It then passes the password
 * through PinHandler.GetPval and returns both values in a BasicCredentials object.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data;

namespace IDWedgePro
{
    public class DBHelper
    {
        public static BasicCredentials GetUserNameandPassword(bool isData)
        {
            string datasource = new DirectoryInfo(Application.StartupPath).FullName + "\\IDScanner.sdf";
            BasicCredentials FolderCredentials = new BasicCredentials();
            // The string returned by PinHandler.GetBpVal is appended after the data source as
            // further connection-string settings. The connection and the command are disposed when
            // the using blocks end.
            using(SqlCeConnection cn = new SqlCeConnection("DataSource=" + datasource + ";" + PinHandler.GetBpVal()))
            using(SqlCeCommand cmd = cn.CreateCommand())
            {
                cn.Open();
                if(isData)
                {
                    cmd.CommandText = "SELECT UNCUserNameData,UNCPasswordData FROM UNCLogin";
                    cmd.Prepare();
                    using(SqlCeDataReader rdr1 = cmd.ExecuteReader())
                    {
                        // Every row is read, and later rows overwrite earlier ones, so with
                        // several rows in UNCLogin the last non-null value of each column wins. A
                        // null column leaves the previous value in place.
                        while(rdr1.Read())
                        {
                            if(!rdr1.IsDBNull(rdr1.GetOrdinal("UNCUserNameData")))
                            {
                                FolderCredentials.User = Convert.ToString(rdr1["UNCUserNameData"]);
                            }

                            if(!rdr1.IsDBNull(rdr1.GetOrdinal("UNCPasswordData")))
                            {
                                FolderCredentials.Pass = Convert.ToString(rdr1["UNCPasswordData"]);
                            }
                        }
                    }
                }
                else
                {
                    cmd.CommandText = "SELECT UNCUserNameImage,UNCPasswordImage FROM UNCLogin";
                    cmd.Prepare();
                    using(SqlCeDataReader rdr1 = cmd.ExecuteReader())
                    {
                        while(rdr1.Read())
                        {
                            if(!rdr1.IsDBNull(rdr1.GetOrdinal("UNCUserNameImage")))
                            {
                                FolderCredentials.User = Convert.ToString(rdr1["UNCUserNameImage"]);
                            }

                            if(!rdr1.IsDBNull(rdr1.GetOrdinal("UNCPasswordImage")))
                            {
                                FolderCredentials.Pass = Convert.ToString(rdr1["UNCPasswordImage"]);
                            }
                        }
                    }
                }
            }
            // GetPval runs even when no row or only null values were read, so in that case it
            // receives whatever Pass held on construction.
            FolderCredentials.Pass = PinHandler.GetPval(FolderCredentials.Pass);
            return FolderCredentials;
        }
    }
}
