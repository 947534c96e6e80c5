namespace IDWedgePro
{
    partial class HardwareSimulator
    {       
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HardwareSimulator));
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.btnSimulate = new System.Windows.Forms.Button();
            this.cboSamples = new System.Windows.Forms.ComboBox();
            this.lblSample = new System.Windows.Forms.Label();
            this.cboInputType = new System.Windows.Forms.ComboBox();
            this.lblInputType = new System.Windows.Forms.Label();
            this.grpHints = new System.Windows.Forms.GroupBox();
            this.lblHint5 = new System.Windows.Forms.Label();
            this.lblHint4 = new System.Windows.Forms.Label();
            this.lblHint2 = new System.Windows.Forms.Label();
            this.lblHint1 = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.lblHint3 = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.grpOptions.SuspendLayout();
            this.grpHints.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.btnSimulate);
            this.grpOptions.Controls.Add(this.cboSamples);
            this.grpOptions.Controls.Add(this.lblSample);
            this.grpOptions.Controls.Add(this.cboInputType);
            this.grpOptions.Controls.Add(this.lblInputType);
            this.grpOptions.Location = new System.Drawing.Point(12, 12);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(435, 130);
            this.grpOptions.TabIndex = 0;
            this.grpOptions.TabStop = false;
            this.grpOptions.Text = "Options";
            // 
            // btnSimulate
            // 
            this.btnSimulate.Location = new System.Drawing.Point(347, 89);
            this.btnSimulate.Name = "btnSimulate";
            this.btnSimulate.Size = new System.Drawing.Size(75, 23);
            this.btnSimulate.TabIndex = 4;
            this.btnSimulate.Text = "Simulate";
            this.btnSimulate.UseVisualStyleBackColor = true;
            this.btnSimulate.Click += new System.EventHandler(this.btnSimulate_Click);
            // 
            // cboSamples
            // 
            this.cboSamples.FormattingEnabled = true;
            this.cboSamples.Location = new System.Drawing.Point(79, 62);
            this.cboSamples.Name = "cboSamples";
            this.cboSamples.Size = new System.Drawing.Size(346, 21);
            this.cboSamples.TabIndex = 3;
            // 
            // lblSample
            // 
            this.lblSample.AutoSize = true;
            this.lblSample.Location = new System.Drawing.Point(19, 65);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(47, 13);
            this.lblSample.TabIndex = 2;
            this.lblSample.Text = "Samples";
            // 
            // cboInputType
            // 
            this.cboInputType.FormattingEnabled = true;
            this.cboInputType.Items.AddRange(new object[] {
            "Barcode driver license",
            "Magnetic driver license",
            "Credit card",
            "Magnetic cards",
            "1D barcode",
            "Images"});
            this.cboInputType.Location = new System.Drawing.Point(79, 24);
            this.cboInputType.Name = "cboInputType";
            this.cboInputType.Size = new System.Drawing.Size(257, 21);
            this.cboInputType.TabIndex = 1;
            this.cboInputType.SelectedIndexChanged += new System.EventHandler(this.cboInputType_SelectedIndexChanged);
            // 
            // lblInputType
            // 
            this.lblInputType.AutoSize = true;
            this.lblInputType.Location = new System.Drawing.Point(19, 27);
            this.lblInputType.Name = "lblInputType";
            this.lblInputType.Size = new System.Drawing.Size(54, 13);
            this.lblInputType.TabIndex = 0;
            this.lblInputType.Text = "Input type";
            // 
            // grpHints
            // 
            this.grpHints.Controls.Add(this.lblHint5);
            this.grpHints.Controls.Add(this.lblHint4);
            this.grpHints.Controls.Add(this.lblHint2);
            this.grpHints.Controls.Add(this.lblHint1);
            this.grpHints.Controls.Add(this.lblHint);
            this.grpHints.Controls.Add(this.lblHint3);
            this.grpHints.Location = new System.Drawing.Point(12, 148);
            this.grpHints.Name = "grpHints";
            this.grpHints.Size = new System.Drawing.Size(435, 207);
            this.grpHints.TabIndex = 1;
            this.grpHints.TabStop = false;
            this.grpHints.Text = "Hints";
            // 
            // lblHint5
            // 
            this.lblHint5.AutoSize = true;
            this.lblHint5.Location = new System.Drawing.Point(10, 174);
            this.lblHint5.Name = "lblHint5";
            this.lblHint5.Size = new System.Drawing.Size(261, 13);
            this.lblHint5.TabIndex = 5;
            this.lblHint5.Text = "5. Verify if your test form has received the demo scans";
            // 
            // lblHint4
            // 
            this.lblHint4.AutoSize = true;
            this.lblHint4.Location = new System.Drawing.Point(10, 139);
            this.lblHint4.Name = "lblHint4";
            this.lblHint4.Size = new System.Drawing.Size(404, 26);
            this.lblHint4.TabIndex = 4;
            this.lblHint4.Text = "4.  The app will beep and then send out the scanned data to your test form and th" +
    "en\r\n      it restores to the normal size";
            // 
            // lblHint2
            // 
            this.lblHint2.AutoSize = true;
            this.lblHint2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHint2.Location = new System.Drawing.Point(10, 69);
            this.lblHint2.Name = "lblHint2";
            this.lblHint2.Size = new System.Drawing.Size(406, 26);
            this.lblHint2.TabIndex = 2;
            this.lblHint2.Text = "2.  Open a form to accept key strokes. You will need to place the mouse cursor on" +
    "to \r\n     the opened form, after you press the Simulate button";
            // 
            // lblHint1
            // 
            this.lblHint1.AutoSize = true;
            this.lblHint1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHint1.Location = new System.Drawing.Point(10, 47);
            this.lblHint1.Name = "lblHint1";
            this.lblHint1.Size = new System.Drawing.Size(354, 13);
            this.lblHint1.TabIndex = 1;
            this.lblHint1.Text = "1.  First you must create and enable a formula (or select the demo formula)";
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Location = new System.Drawing.Point(10, 25);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(287, 13);
            this.lblHint.TabIndex = 0;
            this.lblHint.Text = "The following hints should be considered for the simulation :";
            // 
            // lblHint3
            // 
            this.lblHint3.AutoSize = true;
            this.lblHint3.Location = new System.Drawing.Point(10, 104);
            this.lblHint3.Name = "lblHint3";
            this.lblHint3.Size = new System.Drawing.Size(422, 26);
            this.lblHint3.TabIndex = 3;
            this.lblHint3.Text = "3.  After pressing Simulate, the app will minimize to the tray. During the next " +
    "10 seconds, \r\n     please open your test form and place the cursor in the first fi" +
    "eld";
            // 
            // lblNote
            // 
            this.lblNote.AutoSize = true;
            this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNote.Location = new System.Drawing.Point(22, 362);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(395, 15);
            this.lblNote.TabIndex = 2;
            this.lblNote.Text = "Note: The Scanner S/N will be set to \"Simulator\" when using this feature";
            // 
            // HardwareSimulator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 396);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.grpHints);
            this.Controls.Add(this.grpOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HardwareSimulator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Demo Simulator";
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            this.grpHints.ResumeLayout(false);
            this.grpHints.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.ComboBox cboInputType;
        private System.Windows.Forms.Label lblInputType;
        private System.Windows.Forms.ComboBox cboSamples;
        private System.Windows.Forms.Label lblSample;
        private System.Windows.Forms.Button btnSimulate;
        private System.Windows.Forms.GroupBox grpHints;
        private System.Windows.Forms.Label lblHint2;
        private System.Windows.Forms.Label lblHint1;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.Label lblHint3;
        private System.Windows.Forms.Label lblHint4;
        private System.Windows.Forms.Label lblHint5;
        private System.Windows.Forms.Label lblNote;
    }
}
