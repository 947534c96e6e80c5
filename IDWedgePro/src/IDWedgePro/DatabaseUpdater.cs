/*
 * Brings the SuperIDWedge.sdf database in the startup folder up to the current schema.
 * CheckForUpdates first makes sure a Version table exists, seeding it with version 1 if it does
 * not. It then reads DBVersion, and when that is 1 it applies the version 2 change, which adds the
 * InstantOutput column to Formula and sets the version to 2. Each step opens and closes its own
 * connection from the same connection string. The order matters, because reading the version
 * before the Version table exists would fail.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.Common;



namespace IDWedgePro
{
    // Database updater class. provides the functionality for all database updates.
    public class DatabaseUpdater
    {
        public static void CheckForUpdates()
        {
            // This variable holds a complete connection string, not just a file path, and it is
            // passed as such to both update methods.
            string datasource = "DataSource=" + new DirectoryInfo(Application.StartupPath).FullName + "\\SuperIDWedge.sdf;";

            SqlCeConnection cn = new SqlCeConnection(datasource);
            DatabaseUpdater.UpdateDatabaseToContainVersion(datasource);
            cn.Open();
            SqlCeCommand cmd = new SqlCeCommand("SELECT DBVersion FROM Version", cn);
            String CurrentDBVersion = Convert.ToString(cmd.ExecuteScalar());
            cn.Close();
            // Only version 1 is upgraded. Any other value, including 2 or an empty result, leaves
            // the database unchanged.
            if((CurrentDBVersion == "1"))
            {
                UpdateDatabaseToVersion2(datasource);
            }


        }

        /// <summary>
        /// Can be run repeatedly. The table is created and seeded only when
        /// Information_Schema.Tables lists no table named Version, so an existing Version table and
        /// its row are left alone.
        /// </summary>
        public static void UpdateDatabaseToContainVersion(String connectionString)
        {
            SqlCeConnection cn = new SqlCeConnection(connectionString);
            cn.Open();

            Boolean needToCreateVersionTable = false;
            using(SqlCeCommand checkForVersionCommand = cn.CreateCommand())
            {
                checkForVersionCommand.CommandType = System.Data.CommandType.Text;
                checkForVersionCommand.CommandText =
                    "SELECT COUNT(*) FROM Information_Schema.Tables WHERE TABLE_NAME = 'Version'";
                if (Convert.ToInt32(checkForVersionCommand.ExecuteScalar()) == 0)
                {
                    needToCreateVersionTable = true;
                }
            }
            if (needToCreateVersionTable)
            {
                using(SqlCeCommand createVersion = cn.CreateCommand())
                {
                    createVersion.CommandType = System.Data.CommandType.Text;
                    // The column default and the inserted row both hold 1, which marks a database
                    // without version tracking as version 1.
                    createVersion.CommandText = "CREATE TABLE Version(DBVersion NVARCHAR(12) Default '1');";
                    createVersion.ExecuteNonQuery();
                }

                using(SqlCeCommand addVersionValueToTable = cn.CreateCommand())
                {
                    addVersionValueToTable.CommandType = System.Data.CommandType.Text;
                    addVersionValueToTable.CommandText = "INSERT INTO Version(DBVersion) values('1')";
                    addVersionValueToTable.ExecuteNonQuery();
                }
            }
            cn.Close();
        }

        /// <summary>
        /// Checks INFORMATION_SCHEMA.COLUMNS before altering the table. Rerunning it on a database
        /// that already has Formula.InstantOutput skips the ALTER and only rewrites the version.
        /// </summary>
        public static void UpdateDatabaseToVersion2(String connectionString)
        {
            SqlCeConnection cn = new SqlCeConnection(connectionString);
            cn.Open();

            SqlCeCommand columnExistsCommand = cn.CreateCommand();
            columnExistsCommand.CommandText =
                "SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @tableName AND COLUMN_NAME = @columnName";

            SqlCeParameter prmTableName = new SqlCeParameter("@tableName", SqlDbType.NVarChar, 128);
            prmTableName.Value = "Formula";
            columnExistsCommand.Parameters.Add(prmTableName);

            SqlCeParameter prmColumnName = new SqlCeParameter("@columnName", SqlDbType.NVarChar, 100);
            prmColumnName.Value = "InstantOutput";
            columnExistsCommand.Parameters.Add(prmColumnName);

            // ExecuteScalar returns null when SELECT 1 matches no row, and that is the sign that
            // the column is missing.
            if(columnExistsCommand.ExecuteScalar() == null)
            {
                DbCommand addColumnCommand = cn.CreateCommand();
                addColumnCommand.CommandText = "ALTER TABLE Formula ADD COLUMN InstantOutput BIT DEFAULT '0'";
                addColumnCommand.CommandType = System.Data.CommandType.Text;
                addColumnCommand.ExecuteNonQuery();
            }

            SqlCeCommand fixVersionTableCmd = cn.CreateCommand();
            fixVersionTableCmd.CommandType = CommandType.Text;
            // There is no WHERE clause, so every row of Version gets the value 2. The parameter is
            // declared and the command prepared before the value is assigned.
            fixVersionTableCmd.CommandText = "UPDATE Version SET DBVersion = @DBVersion";
            fixVersionTableCmd.Parameters.Add("@DBVersion", System.Data.SqlDbType.NVarChar, 25);
            fixVersionTableCmd.Prepare();
            fixVersionTableCmd.Parameters["@DBVersion"].Value = "2";
            fixVersionTableCmd.ExecuteNonQuery();

            cn.Close();
        }
    }
}
