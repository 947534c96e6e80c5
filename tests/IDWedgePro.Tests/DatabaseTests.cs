using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace IDWedgePro.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Opens a new connection for each query and returns the raw value. SQLite returns COUNT(*)
        /// as a long, so the counts are compared with 1L.
        /// </summary>
        private static object Scalar(string path, string sql)
        {
            using (SqlCeConnection cn = new SqlCeConnection("DataSource=" + path))
            {
                cn.Open();
                return new SqlCeCommand(sql, cn).ExecuteScalar();
            }
        }

        [Fact]
        public void UpdaterUpgradesAVersionOneDatabaseOnce()
        {
            string path = Samples.FreshDatabase("SuperIDWedge");
            DatabaseUpdater.CheckForUpdates();
            Assert.Equal("2", Scalar(path, "SELECT DBVersion FROM Version"));
            Assert.Equal(1L, Scalar(path, "SELECT COUNT(*) FROM pragma_table_info('Formula') WHERE name = 'InstantOutput'"));
            // The second run must leave the upgraded database as it is, with a single Version row
            // and no repeated upgrade.
            DatabaseUpdater.CheckForUpdates();
            Assert.Equal(1L, Scalar(path, "SELECT COUNT(*) FROM Version"));
        }

        [Fact]
        public void FormulaStoreFindsFormsByCaptionAndKeepsTheirFormulas()
        {
            Samples.FreshDatabase("SuperIDWedge");
            DatabaseUpdater.CheckForUpdates();
            FormulaDBO store = new FormulaDBO();
            int formID = store.HandleForm(new FormBO { Name = "Visitors", ProcessCaption = "Visitor Entry" });
            store.HandleFormula(new FormulaBO { Description = "Licence", FormID = formID, CardTypeID = (int)CardType.DriverLicense, Formula = "F#;#L", Enabled = true, InstantOutput = true });

            // A caption ending with a global string stands for that string.
            MainForm.GlobalContainsOrEnd = "Ends";
            MainForm.GlobalStr1 = "";
            // In Ends mode with an empty GlobalStr1, the caption "Record 42 - Visitor Entry" must
            // find no form.
            Assert.Null(store.RetrieveFormByCaption("Record 42 - Visitor Entry"));
            MainForm.GlobalStr1 = "Visitor Entry";
            Assert.Equal(formID, store.RetrieveFormByCaption("Record 42 - Visitor Entry").ID);
            MainForm.GlobalStr1 = "";
            MainForm.GlobalContainsOrEnd = "Contains";
            // In Contains mode, the fragment "Entry" alone is enough to find the form captioned
            // "Visitor Entry".
            Assert.Equal(formID, store.RetrieveFormByCaption("Entry").ID);
            // Puts back the Ends mode used above, since MainForm's fields are static and outlive
            // this test.
            MainForm.GlobalContainsOrEnd = "Ends";

            FormulaBO formula = Assert.Single(store.RetrieveFormulas(formID));
            Assert.Equal("F#;#L", formula.Formula);
            Assert.True(formula.Enabled && formula.InstantOutput);

            store.RemoveForm(formID);
            store.ClearOrphans();
            Assert.Empty(store.RetrieveFormulas(formID));
        }

        [Fact]
        public void ShareCredentialsComeFromTheDataOrTheImageColumns()
        {
            string path = Samples.FreshDatabase("IDScanner");
            using (SqlCeConnection cn = new SqlCeConnection("DataSource=" + path))
            {
                cn.Open();
                // The image password is stored as NULL, and the test expects it to come back as an
                // empty string.
                new SqlCeCommand("INSERT INTO UNCLogin VALUES('datauser', 'datapass', 'imageuser', NULL)", cn).ExecuteNonQuery();
            }
            BasicCredentials data = DBHelper.GetUserNameandPassword(true);
            BasicCredentials image = DBHelper.GetUserNameandPassword(false);
            Assert.Equal("datauser", data.User);
            Assert.Equal("datapass", data.Pass);
            Assert.Equal("imageuser", image.User);
            Assert.Equal("", image.Pass);
        }
    }
}
