/*
 * Holds one stored formula record: its IDs, description, formula text, modified date and two
 * flags, with no behavior beyond the constructor's defaults.
 */
using System;



namespace IDWedgePro
{
    public class FormulaBO
    {
        #region Properties

        public int ID { get; set; }

        public string Description { get; set; }

        public int FormID { get; set; }

        public int CardTypeID { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string Formula { get; set; }

        public bool Enabled { get; set; }

        public bool InstantOutput { get; set; }

        #endregion

        #region Constructor

        public FormulaBO()
        {
            // Both strings start empty rather than null, while the other properties keep their
            // type defaults.
            this.Description = string.Empty;
            this.Formula = string.Empty;
        }

        #endregion
    }
}
