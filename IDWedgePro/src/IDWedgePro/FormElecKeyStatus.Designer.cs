namespace IDWedgePro
{
    partial class FormElecKeyStatus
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
            this.btnClose = new System.Windows.Forms.Button();
            this.tvEkStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnClose.Location = new System.Drawing.Point(90, 137);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tvEkStatus
            // 
            this.tvEkStatus.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tvEkStatus.Location = new System.Drawing.Point(38, 61);
            this.tvEkStatus.Name = "tvEkStatus";
            this.tvEkStatus.Size = new System.Drawing.Size(187, 73);
            this.tvEkStatus.TabIndex = 7;
            this.tvEkStatus.Text = "ElecKey has been Found. You have been Issued a Free QLM Activation";
            this.tvEkStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormElecKeyStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(262, 221);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tvEkStatus);
            this.Name = "FormElecKeyStatus";
            this.Text = "FormElecKeyStatus";
            this.Load += new System.EventHandler(this.ElecKeyStatus_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label tvEkStatus;
    }
}
