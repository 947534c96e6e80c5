using System;



namespace IDWedgePro
{
    /// <summary>
    /// A stored form record; ProcessCaption is matched against the caption of the window that
    /// receives the output.
    /// </summary>
    public class FormBO
    {
        #region Properties

        public int ID { get; set; }

        public string Name { get; set; }

        public string ProcessCaption { get; set; }

        #endregion

        #region Constructor

        public FormBO()
        {
            // Text properties start as empty strings so a new record never holds null text.
            this.Name = string.Empty;
            this.ProcessCaption = string.Empty;
        }

        #endregion
    }
}
