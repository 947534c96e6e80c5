/*
 * Stores and reads forms and their formulas in a SQL Server Compact database file,
 * SuperIDWedge.sdf, in the application's startup folder. Each public method opens its own
 * connection from the shared connection string, runs one or two parameterized commands and then
 * disposes it, so no connection is kept between calls. The save methods insert when the object's
 * ID is zero or less and update otherwise, writing a newly generated identity back into the passed
 * object. Formulas belong to forms through FormID. Removing a form leaves its formulas in place
 * until ClearOrphans deletes them. RetrieveFormByCaption narrows a captured process caption using
 * keyword settings held on MainForm before querying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace IDWedgePro
{
    public class FormulaDBO
    {
        /// <summary>
        /// Built once per instance from the startup folder. If the application runs from a folder
        /// X, the string is "DataSource=X\SuperIDWedge.sdf;".
        /// </summary>
        private string _datasource = "DataSource=" + new DirectoryInfo(Application.StartupPath).FullName + "\\SuperIDWedge.sdf;";
        /// <summary>
        /// Saves a form and returns its ID. An ID above zero updates the existing row; zero or less
        /// inserts a new row and assigns the new ID to form.ID.
        /// </summary>
        public int HandleForm(FormBO form)
        {
            using (SqlCeConnection conn = 
                new SqlCeConnection(_datasource))
            {
                conn.Open();
                // The command starts as an INSERT and its text is swapped for the UPDATE below
                // when the form already has an ID. @ID is bound only on that path, because only
                // the UPDATE refers to it.
                using (SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO Form(Name, ModifiedDate, ProcessCaption) VALUES(@Name, @Date, @ProcessCaption);", conn))
                { 
            
                    //for update changes
                    if (form.ID > 0)
                    {
                        command.CommandText = "UPDATE Form SET Name=@Name, ModifiedDate=@Date, ProcessCaption=@ProcessCaption WHERE ID=@ID";
                        command.Parameters.Add("@ID", SqlDbType.Int).Value = form.ID;
                    }

                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = form.Name;
                    // ModifiedDate always comes from the local clock at save time, not from the
                    // object.
                    command.Parameters.Add("@Date", SqlDbType.DateTime).Value = DateTime.Now;
                    command.Parameters.Add("@ProcessCaption", SqlDbType.NVarChar).Value = form.ProcessCaption;
                    command.ExecuteNonQuery();

                    //retrieve new id if inserted
                    command.CommandText = "SELECT @@IDENTITY;";
                    
                    // The identity is read on the same connection right after the INSERT, so
                    // @@IDENTITY returns the value that insert generated. On updates the query is
                    // never executed.
                    if (form.ID <= 0)
                    {
                        // The scalar is converted through its string form to an int and stored on
                        // the caller's object, so the caller sees the new ID as well as the return
                        // value.
                        form.ID = Convert.ToInt32(command.ExecuteScalar().ToString());
                    }
                }
            }

            return form.ID;
        }

        /// <summary>
        /// Deletes only the Form row. Formulas pointing at it stay until ClearOrphans runs. An ID
        /// with no row affects nothing.
        /// </summary>
        public void RemoveForm(int id)
        { 
            using (SqlCeConnection conn = 
                 new SqlCeConnection(_datasource))
            {  
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("DELETE FROM Form WHERE ID=@ID", conn)) 
                {    
                    command.Parameters.Add("@ID", SqlDbType.Int).Value = id;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Saves a formula and returns its ID, with the same rule as HandleForm: an ID above zero
        /// updates, and zero or less inserts and assigns the new identity.
        /// </summary>
        public int HandleFormula(FormulaBO formula)
        {

            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("INSERT INTO Formula(Description, FormID, CardTypeID, ModifiedDate, Formula, Enabled, InstantOutput) VALUES(@Description, @FormID, @CardTypeID, @Date, @Formula, @Enabled,@InstantOutput)", conn))
                {
                    //for update
                    if (formula.ID > 0)
                    {
                        // The UPDATE leaves FormID and CardTypeID untouched, so saving an existing
                        // formula cannot move it to another form or card type. Those two values
                        // are bound only on the insert path below.
                        command.CommandText = "UPDATE Formula SET Description=@Description, ModifiedDate=@Date, Formula=@Formula, Enabled=@Enabled, InstantOutput=@InstantOutput WHERE ID=@ID";
                    }
                    else //required for insert in proper group
                    {
                        command.Parameters.Add("@CardTypeID", SqlDbType.Int).Value = formula.CardTypeID;
                        command.Parameters.Add("@FormID", SqlDbType.Int).Value = formula.FormID;
                    }


                    // Bound on both paths. The UPDATE uses it in its WHERE clause to pick the row.
                    command.Parameters.Add("@ID", SqlDbType.Int).Value = formula.ID;
                    command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = formula.Description;
                    command.Parameters.Add("@Date", SqlDbType.DateTime).Value = DateTime.Now;
                    command.Parameters.Add("@Formula", SqlDbType.NVarChar).Value = formula.Formula;
                    // Both flags are stored as Bit columns straight from the object's booleans.
                    command.Parameters.Add("@Enabled", SqlDbType.Bit).Value = formula.Enabled;
                    command.Parameters.Add("@InstantOutput", SqlDbType.Bit).Value = formula.InstantOutput;
                    command.ExecuteNonQuery();

                    //retrieves id for newly inserted formula
                    if (formula.ID <= 0)
                    {
                        // Runs only after an insert and on the same connection, so it returns the
                        // identity of the formula row just added.
                        command.CommandText = "SELECT @@IDENTITY";
                        formula.ID = Convert.ToInt32(command.ExecuteScalar().ToString());
                    }
                }
            }
            
            return formula.ID;
        }

        public void RemoveFormula(int id)
        {
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("DELETE FROM Formula WHERE ID=@ID", conn))
                {
                    command.Parameters.Add("@ID", SqlDbType.Int).Value = id;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes every formula whose FormID matches no Form row, such as formulas left behind by
        /// RemoveForm.
        /// </summary>
        public void ClearOrphans()
        {
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("DELETE FROM Formula WHERE FormID NOT IN (SELECT ID FROM Form)", conn))
                { 
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns all formulas of one form, or an empty list when it has none. Order follows the
        /// database, since the query has no ORDER BY. Each column is read by name, and the typed
        /// getters expect non-NULL values.
        /// </summary>
        public List<FormulaBO> RetrieveFormulas(int formID)
        {
            List<FormulaBO> list = new List<FormulaBO>();
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("SELECT * FROM Formula WHERE FormID=@ID", conn))
                { 
                    command.Parameters.Add("@ID", SqlDbType.Int).Value = formID;
                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FormulaBO formula = new FormulaBO();
                            formula.ID = reader.GetInt32(reader.GetOrdinal("ID"));
                            formula.Description = reader.GetString(reader.GetOrdinal("Description"));
                            formula.FormID = reader.GetInt32(reader.GetOrdinal("FormID"));
                            formula.CardTypeID = reader.GetInt32(reader.GetOrdinal("CardTypeID"));
                            formula.Formula = reader.GetString(reader.GetOrdinal("Formula"));
                            formula.Enabled = reader.GetBoolean(reader.GetOrdinal("Enabled"));
                            formula.InstantOutput = reader.GetBoolean(reader.GetOrdinal("InstantOutput"));
                            formula.ModifiedDate = reader.GetDateTime(reader.GetOrdinal("ModifiedDate"));

                            list.Add(formula);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns every form sorted by Name ascending. Only ID, Name and ProcessCaption are filled
        /// in.
        /// </summary>
        public List<FormBO> RetrieveForms()
        {
            List<FormBO> list = new List<FormBO>();
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("SELECT * FROM Form ORDER BY Name ASC", conn))
                {
                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FormBO form = new FormBO();
                            form.ID = reader.GetInt32(reader.GetOrdinal("ID"));
                            form.Name = reader.GetString(reader.GetOrdinal("Name"));
                            form.ProcessCaption = reader.GetString(reader.GetOrdinal("ProcessCaption"));

                            list.Add(form);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// When no row matches, this returns a fresh FormBO with default fields rather than null.
        /// Callers must check the ID, unlike RetrieveFormByCaption, which returns null.
        /// </summary>
        public FormBO RetrieveForm(int formID)
        {
            FormBO form = new FormBO();
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand("SELECT * FROM Form WHERE ID=@ID", conn))
                {
                    // The parameter type is inferred from the int value instead of being set
                    // explicitly.
                    command.Parameters.Add("@ID", formID);
                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            form.ID = reader.GetInt32(reader.GetOrdinal("ID"));
                            form.Name = reader.GetString(reader.GetOrdinal("Name"));
                            form.ProcessCaption = reader.GetString(reader.GetOrdinal("ProcessCaption"));
                        }
                    }
                }
            }

            return form;
        }
        /// <summary>
        /// Looks up a form whose ProcessCaption matches the given caption and returns the first
        /// match, or null when none matches.
        /// </summary>
        public FormBO RetrieveFormByCaption(string caption)
        {
            FormBO form = null;
            using (SqlCeConnection conn =
                new SqlCeConnection(_datasource))
            {
                string QueryString;
                string pattern;

                // The exact text "Contains" selects substring matching. Any other value selects
                // the suffix branch below.
                if (MainForm.GlobalContainsOrEnd.Equals("Contains"))
                {
                    // The ten keywords are checked in order against the current caption. Once the
                    // caption is replaced by a keyword, later checks test that keyword, not the
                    // original caption. Example: for the caption "Invoice - Editor", with
                    // GlobalStr1 "Invoice" and GlobalStr2 "Editor", the caption becomes "Invoice",
                    // which does not contain "Editor", so "Invoice" stays. The emptiness test
                    // matters because every string contains the empty string.
                    if (caption.Contains(MainForm.GlobalStr1) && !String.IsNullOrEmpty(MainForm.GlobalStr1))
                    { caption = MainForm.GlobalStr1; }
                    if (caption.Contains(MainForm.GlobalStr2) && !String.IsNullOrEmpty(MainForm.GlobalStr2))
                    { caption = MainForm.GlobalStr2; }
                    if (caption.Contains(MainForm.GlobalStr3) && !String.IsNullOrEmpty(MainForm.GlobalStr3))
                    { caption = MainForm.GlobalStr3; }
                    if (caption.Contains(MainForm.GlobalStr4) && !String.IsNullOrEmpty(MainForm.GlobalStr4))
                    { caption = MainForm.GlobalStr4; }
                    if (caption.Contains(MainForm.GlobalStr5) && !String.IsNullOrEmpty(MainForm.GlobalStr5))
                    { caption = MainForm.GlobalStr5; }
                    if (caption.Contains(MainForm.GlobalStr6) && !String.IsNullOrEmpty(MainForm.GlobalStr6))
                    { caption = MainForm.GlobalStr6; }
                    if (caption.Contains(MainForm.GlobalStr7) && !String.IsNullOrEmpty(MainForm.GlobalStr7))
                    { caption = MainForm.GlobalStr7; }
                    if (caption.Contains(MainForm.GlobalStr8) && !String.IsNullOrEmpty(MainForm.GlobalStr8))
                    { caption = MainForm.GlobalStr8; }
                    if (caption.Contains(MainForm.GlobalStr9) && !String.IsNullOrEmpty(MainForm.GlobalStr9))
                    { caption = MainForm.GlobalStr9; }
                    if (caption.Contains(MainForm.GlobalStr10) && !String.IsNullOrEmpty(MainForm.GlobalStr10))
                    { caption = MainForm.GlobalStr10; }

                    QueryString = "SELECT * FROM Form WHERE ProcessCaption like @Caption";
                    // If no keyword matched, the whole captured caption is used. With "Invoice"
                    // the pattern is "%Invoice%", which matches any stored caption containing it.
                    // Any % or _ inside the caption also acts as a LIKE wildcard.
                    pattern = "%" + caption + "%";
                }
                else
                {
                    // In this branch the first six keywords are tested with EndsWith and keywords
                    // seven to ten with Contains, using the same replace-in-order rule as above.
                    if (caption.EndsWith(MainForm.GlobalStr1) && !String.IsNullOrEmpty(MainForm.GlobalStr1))
                    { caption = MainForm.GlobalStr1; }
                    if (caption.EndsWith(MainForm.GlobalStr2) && !String.IsNullOrEmpty(MainForm.GlobalStr2))
                    { caption = MainForm.GlobalStr2; }
                    if (caption.EndsWith(MainForm.GlobalStr3) && !String.IsNullOrEmpty(MainForm.GlobalStr3))
                    { caption = MainForm.GlobalStr3; }
                    if (caption.EndsWith(MainForm.GlobalStr4) && !String.IsNullOrEmpty(MainForm.GlobalStr4))
                    { caption = MainForm.GlobalStr4; }
                    if (caption.EndsWith(MainForm.GlobalStr5) && !String.IsNullOrEmpty(MainForm.GlobalStr5))
                    { caption = MainForm.GlobalStr5; }
                    if (caption.EndsWith(MainForm.GlobalStr6) && !String.IsNullOrEmpty(MainForm.GlobalStr6))
                    { caption = MainForm.GlobalStr6; }
                    if (caption.Contains(MainForm.GlobalStr7) && !String.IsNullOrEmpty(MainForm.GlobalStr7))
                    { caption = MainForm.GlobalStr7; }
                    if (caption.Contains(MainForm.GlobalStr8) && !String.IsNullOrEmpty(MainForm.GlobalStr8))
                    { caption = MainForm.GlobalStr8; }
                    if (caption.Contains(MainForm.GlobalStr9) && !String.IsNullOrEmpty(MainForm.GlobalStr9))
                    { caption = MainForm.GlobalStr9; }
                    if (caption.Contains(MainForm.GlobalStr10) && !String.IsNullOrEmpty(MainForm.GlobalStr10))
                    { caption = MainForm.GlobalStr10; }

                    QueryString = "SELECT * FROM Form WHERE ProcessCaption like @Caption";
                    // Only a leading wildcard is added, so the stored ProcessCaption must end with
                    // the text. "Invoice" gives "%Invoice", which matches "Open Invoice" but not
                    // "Invoice List".
                    pattern = "%" + caption;

                }
                // The connection is opened only after the query and pattern are settled.
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand(QueryString, conn))
                {
                    command.Parameters.Add("@Caption", SqlDbType.NVarChar).Value = pattern;

                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read. With several matching forms and no ORDER BY,
                        // the database decides which one is returned.
                        if (reader.Read())
                        {
                            form = new FormBO();
                            form.ID = reader.GetInt32(reader.GetOrdinal("ID"));
                            form.Name = reader.GetString(reader.GetOrdinal("Name"));
                            form.ProcessCaption = reader.GetString(reader.GetOrdinal("ProcessCaption"));
                        }
                    }
                }
            }

            return form;
        }
    }
}
