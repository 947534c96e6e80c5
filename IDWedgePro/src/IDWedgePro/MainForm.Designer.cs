namespace IDWedgePro
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTxtTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblTxtFirstName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.lblTxtMidName = new System.Windows.Forms.Label();
            this.txtMidName = new System.Windows.Forms.TextBox();
            this.lblTxtLastName = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblTxtAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblText2ndAddress = new System.Windows.Forms.Label();
            this.text2ndAddress = new System.Windows.Forms.TextBox();
            this.lblTxtCity = new System.Windows.Forms.Label();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.lblTxtState = new System.Windows.Forms.Label();
            this.txtState = new System.Windows.Forms.TextBox();
            this.lblTxtZip = new System.Windows.Forms.Label();
            this.txtZip = new System.Windows.Forms.TextBox();
            this.lblTxtCountry = new System.Windows.Forms.Label();
            this.txtCountry = new System.Windows.Forms.TextBox();
            this.lblTxtDOB = new System.Windows.Forms.Label();
            this.txtDOB = new System.Windows.Forms.TextBox();
            this.lblTxtDobMMDD = new System.Windows.Forms.Label();
            this.txtDobMMDD = new System.Windows.Forms.TextBox();
            this.lblTxtDobYear = new System.Windows.Forms.Label();
            this.txtDobYear = new System.Windows.Forms.TextBox();
            this.lblTxtEXP = new System.Windows.Forms.Label();
            this.txtEXP = new System.Windows.Forms.TextBox();
            this.lblTextIssue = new System.Windows.Forms.Label();
            this.textIssue = new System.Windows.Forms.TextBox();
            this.lblTxtID = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.lblTxtHt = new System.Windows.Forms.Label();
            this.txtHt = new System.Windows.Forms.TextBox();
            this.lblTxtWt = new System.Windows.Forms.Label();
            this.txtWt = new System.Windows.Forms.TextBox();
            this.lblTxtSex = new System.Windows.Forms.Label();
            this.txtSex = new System.Windows.Forms.TextBox();
            this.lblTxtHair = new System.Windows.Forms.Label();
            this.txtHair = new System.Windows.Forms.TextBox();
            this.lblTxtEye = new System.Windows.Forms.Label();
            this.txtEye = new System.Windows.Forms.TextBox();
            this.lblTxtClass = new System.Windows.Forms.Label();
            this.txtClass = new System.Windows.Forms.TextBox();
            this.lblTxtRestrict = new System.Windows.Forms.Label();
            this.txtRestrict = new System.Windows.Forms.TextBox();
            this.lblTxtEndors = new System.Windows.Forms.Label();
            this.txtEndors = new System.Windows.Forms.TextBox();
            this.lblTxtRank = new System.Windows.Forms.Label();
            this.txtRank = new System.Windows.Forms.TextBox();
            this.lblTxtFirstCreditCard = new System.Windows.Forms.Label();
            this.txtFirstCreditCard = new System.Windows.Forms.TextBox();
            this.lblTxtLastCreditCard = new System.Windows.Forms.Label();
            this.txtLastCreditCard = new System.Windows.Forms.TextBox();
            this.lblTxtPAN = new System.Windows.Forms.Label();
            this.txtPAN = new System.Windows.Forms.TextBox();
            this.lblTxtCreditCardExpireMM = new System.Windows.Forms.Label();
            this.txtCreditCardExpireMM = new System.Windows.Forms.TextBox();
            this.lblTxtCreditCardExpireYY = new System.Windows.Forms.Label();
            this.txtCreditCardExpireYY = new System.Windows.Forms.TextBox();
            this.lblTxtMag1 = new System.Windows.Forms.Label();
            this.txtMag1 = new System.Windows.Forms.TextBox();
            this.lblTxtMag2 = new System.Windows.Forms.Label();
            this.txtMag2 = new System.Windows.Forms.TextBox();
            this.lblTxtMag3 = new System.Windows.Forms.Label();
            this.txtMag3 = new System.Windows.Forms.TextBox();
            this.lblTxt1DBarcode = new System.Windows.Forms.Label();
            this.txt1DBarcode = new System.Windows.Forms.TextBox();
            this.lblTxtScanSN = new System.Windows.Forms.Label();
            this.txtScanSN = new System.Windows.Forms.TextBox();
            this.txtPDF = new System.Windows.Forms.TextBox();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.picImage2 = new System.Windows.Forms.PictureBox();
            this.picImageFace = new System.Windows.Forms.PictureBox();
            this.trkBrightness = new System.Windows.Forms.TrackBar();
            this.labUSBState = new System.Windows.Forms.Label();
            this.labState = new System.Windows.Forms.Label();
            this.labCOM = new System.Windows.Forms.Label();
            this.labBaud = new System.Windows.Forms.Label();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.btnFolderPath = new System.Windows.Forms.Button();
            this.btnUncPath = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSimulator = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnInfo = new System.Windows.Forms.Button();
            this.serPort = new System.IO.Ports.SerialPort(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.timCheckStatus = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemShow = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBrightness)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTxtTitle
            // 
            this.lblTxtTitle.AutoSize = true;
            this.lblTxtTitle.Location = new System.Drawing.Point(12, 15);
            this.lblTxtTitle.Name = "lblTxtTitle";
            this.lblTxtTitle.Text = "Title";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(107, 12);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(190, 20);
            this.txtTitle.TabIndex = 0;
            // 
            // lblTxtFirstName
            // 
            this.lblTxtFirstName.AutoSize = true;
            this.lblTxtFirstName.Location = new System.Drawing.Point(12, 41);
            this.lblTxtFirstName.Name = "lblTxtFirstName";
            this.lblTxtFirstName.Text = "First name";
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(107, 38);
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(190, 20);
            this.txtFirstName.TabIndex = 1;
            // 
            // lblTxtMidName
            // 
            this.lblTxtMidName.AutoSize = true;
            this.lblTxtMidName.Location = new System.Drawing.Point(12, 67);
            this.lblTxtMidName.Name = "lblTxtMidName";
            this.lblTxtMidName.Text = "Middle name";
            // 
            // txtMidName
            // 
            this.txtMidName.Location = new System.Drawing.Point(107, 64);
            this.txtMidName.Name = "txtMidName";
            this.txtMidName.Size = new System.Drawing.Size(190, 20);
            this.txtMidName.TabIndex = 2;
            // 
            // lblTxtLastName
            // 
            this.lblTxtLastName.AutoSize = true;
            this.lblTxtLastName.Location = new System.Drawing.Point(12, 93);
            this.lblTxtLastName.Name = "lblTxtLastName";
            this.lblTxtLastName.Text = "Last name";
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(107, 90);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(190, 20);
            this.txtLastName.TabIndex = 3;
            // 
            // lblTxtAddress
            // 
            this.lblTxtAddress.AutoSize = true;
            this.lblTxtAddress.Location = new System.Drawing.Point(12, 119);
            this.lblTxtAddress.Name = "lblTxtAddress";
            this.lblTxtAddress.Text = "Address";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(107, 116);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(190, 20);
            this.txtAddress.TabIndex = 4;
            // 
            // lblText2ndAddress
            // 
            this.lblText2ndAddress.AutoSize = true;
            this.lblText2ndAddress.Location = new System.Drawing.Point(12, 145);
            this.lblText2ndAddress.Name = "lblText2ndAddress";
            this.lblText2ndAddress.Text = "Address 2";
            // 
            // text2ndAddress
            // 
            this.text2ndAddress.Location = new System.Drawing.Point(107, 142);
            this.text2ndAddress.Name = "text2ndAddress";
            this.text2ndAddress.Size = new System.Drawing.Size(190, 20);
            this.text2ndAddress.TabIndex = 5;
            // 
            // lblTxtCity
            // 
            this.lblTxtCity.AutoSize = true;
            this.lblTxtCity.Location = new System.Drawing.Point(12, 171);
            this.lblTxtCity.Name = "lblTxtCity";
            this.lblTxtCity.Text = "City";
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(107, 168);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new System.Drawing.Size(190, 20);
            this.txtCity.TabIndex = 6;
            // 
            // lblTxtState
            // 
            this.lblTxtState.AutoSize = true;
            this.lblTxtState.Location = new System.Drawing.Point(12, 197);
            this.lblTxtState.Name = "lblTxtState";
            this.lblTxtState.Text = "State";
            // 
            // txtState
            // 
            this.txtState.Location = new System.Drawing.Point(107, 194);
            this.txtState.Name = "txtState";
            this.txtState.Size = new System.Drawing.Size(190, 20);
            this.txtState.TabIndex = 7;
            // 
            // lblTxtZip
            // 
            this.lblTxtZip.AutoSize = true;
            this.lblTxtZip.Location = new System.Drawing.Point(12, 223);
            this.lblTxtZip.Name = "lblTxtZip";
            this.lblTxtZip.Text = "Zip";
            // 
            // txtZip
            // 
            this.txtZip.Location = new System.Drawing.Point(107, 220);
            this.txtZip.Name = "txtZip";
            this.txtZip.Size = new System.Drawing.Size(190, 20);
            this.txtZip.TabIndex = 8;
            // 
            // lblTxtCountry
            // 
            this.lblTxtCountry.AutoSize = true;
            this.lblTxtCountry.Location = new System.Drawing.Point(12, 249);
            this.lblTxtCountry.Name = "lblTxtCountry";
            this.lblTxtCountry.Text = "Country";
            // 
            // txtCountry
            // 
            this.txtCountry.Location = new System.Drawing.Point(107, 246);
            this.txtCountry.Name = "txtCountry";
            this.txtCountry.Size = new System.Drawing.Size(190, 20);
            this.txtCountry.TabIndex = 9;
            // 
            // lblTxtDOB
            // 
            this.lblTxtDOB.AutoSize = true;
            this.lblTxtDOB.Location = new System.Drawing.Point(12, 275);
            this.lblTxtDOB.Name = "lblTxtDOB";
            this.lblTxtDOB.Text = "DOB";
            // 
            // txtDOB
            // 
            this.txtDOB.Location = new System.Drawing.Point(107, 272);
            this.txtDOB.Name = "txtDOB";
            this.txtDOB.Size = new System.Drawing.Size(190, 20);
            this.txtDOB.TabIndex = 10;
            // 
            // lblTxtDobMMDD
            // 
            this.lblTxtDobMMDD.AutoSize = true;
            this.lblTxtDobMMDD.Location = new System.Drawing.Point(12, 301);
            this.lblTxtDobMMDD.Name = "lblTxtDobMMDD";
            this.lblTxtDobMMDD.Text = "DOB MMDD";
            // 
            // txtDobMMDD
            // 
            this.txtDobMMDD.Location = new System.Drawing.Point(107, 298);
            this.txtDobMMDD.Name = "txtDobMMDD";
            this.txtDobMMDD.Size = new System.Drawing.Size(190, 20);
            this.txtDobMMDD.TabIndex = 11;
            // 
            // lblTxtDobYear
            // 
            this.lblTxtDobYear.AutoSize = true;
            this.lblTxtDobYear.Location = new System.Drawing.Point(12, 327);
            this.lblTxtDobYear.Name = "lblTxtDobYear";
            this.lblTxtDobYear.Text = "DOB year";
            // 
            // txtDobYear
            // 
            this.txtDobYear.Location = new System.Drawing.Point(107, 324);
            this.txtDobYear.Name = "txtDobYear";
            this.txtDobYear.Size = new System.Drawing.Size(190, 20);
            this.txtDobYear.TabIndex = 12;
            // 
            // lblTxtEXP
            // 
            this.lblTxtEXP.AutoSize = true;
            this.lblTxtEXP.Location = new System.Drawing.Point(12, 353);
            this.lblTxtEXP.Name = "lblTxtEXP";
            this.lblTxtEXP.Text = "Expires";
            // 
            // txtEXP
            // 
            this.txtEXP.Location = new System.Drawing.Point(107, 350);
            this.txtEXP.Name = "txtEXP";
            this.txtEXP.Size = new System.Drawing.Size(190, 20);
            this.txtEXP.TabIndex = 13;
            // 
            // lblTextIssue
            // 
            this.lblTextIssue.AutoSize = true;
            this.lblTextIssue.Location = new System.Drawing.Point(12, 379);
            this.lblTextIssue.Name = "lblTextIssue";
            this.lblTextIssue.Text = "Issued";
            // 
            // textIssue
            // 
            this.textIssue.Location = new System.Drawing.Point(107, 376);
            this.textIssue.Name = "textIssue";
            this.textIssue.Size = new System.Drawing.Size(190, 20);
            this.textIssue.TabIndex = 14;
            // 
            // lblTxtID
            // 
            this.lblTxtID.AutoSize = true;
            this.lblTxtID.Location = new System.Drawing.Point(12, 405);
            this.lblTxtID.Name = "lblTxtID";
            this.lblTxtID.Text = "ID";
            // 
            // txtID
            // 
            this.txtID.Location = new System.Drawing.Point(107, 402);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(190, 20);
            this.txtID.TabIndex = 15;
            // 
            // lblTxtHt
            // 
            this.lblTxtHt.AutoSize = true;
            this.lblTxtHt.Location = new System.Drawing.Point(12, 431);
            this.lblTxtHt.Name = "lblTxtHt";
            this.lblTxtHt.Text = "Height";
            // 
            // txtHt
            // 
            this.txtHt.Location = new System.Drawing.Point(107, 428);
            this.txtHt.Name = "txtHt";
            this.txtHt.Size = new System.Drawing.Size(190, 20);
            this.txtHt.TabIndex = 16;
            // 
            // lblTxtWt
            // 
            this.lblTxtWt.AutoSize = true;
            this.lblTxtWt.Location = new System.Drawing.Point(12, 457);
            this.lblTxtWt.Name = "lblTxtWt";
            this.lblTxtWt.Text = "Weight";
            // 
            // txtWt
            // 
            this.txtWt.Location = new System.Drawing.Point(107, 454);
            this.txtWt.Name = "txtWt";
            this.txtWt.Size = new System.Drawing.Size(190, 20);
            this.txtWt.TabIndex = 17;
            // 
            // lblTxtSex
            // 
            this.lblTxtSex.AutoSize = true;
            this.lblTxtSex.Location = new System.Drawing.Point(312, 15);
            this.lblTxtSex.Name = "lblTxtSex";
            this.lblTxtSex.Text = "Sex";
            // 
            // txtSex
            // 
            this.txtSex.Location = new System.Drawing.Point(407, 12);
            this.txtSex.Name = "txtSex";
            this.txtSex.Size = new System.Drawing.Size(190, 20);
            this.txtSex.TabIndex = 18;
            // 
            // lblTxtHair
            // 
            this.lblTxtHair.AutoSize = true;
            this.lblTxtHair.Location = new System.Drawing.Point(312, 41);
            this.lblTxtHair.Name = "lblTxtHair";
            this.lblTxtHair.Text = "Hair";
            // 
            // txtHair
            // 
            this.txtHair.Location = new System.Drawing.Point(407, 38);
            this.txtHair.Name = "txtHair";
            this.txtHair.Size = new System.Drawing.Size(190, 20);
            this.txtHair.TabIndex = 19;
            // 
            // lblTxtEye
            // 
            this.lblTxtEye.AutoSize = true;
            this.lblTxtEye.Location = new System.Drawing.Point(312, 67);
            this.lblTxtEye.Name = "lblTxtEye";
            this.lblTxtEye.Text = "Eyes";
            // 
            // txtEye
            // 
            this.txtEye.Location = new System.Drawing.Point(407, 64);
            this.txtEye.Name = "txtEye";
            this.txtEye.Size = new System.Drawing.Size(190, 20);
            this.txtEye.TabIndex = 20;
            // 
            // lblTxtClass
            // 
            this.lblTxtClass.AutoSize = true;
            this.lblTxtClass.Location = new System.Drawing.Point(312, 93);
            this.lblTxtClass.Name = "lblTxtClass";
            this.lblTxtClass.Text = "Class";
            // 
            // txtClass
            // 
            this.txtClass.Location = new System.Drawing.Point(407, 90);
            this.txtClass.Name = "txtClass";
            this.txtClass.Size = new System.Drawing.Size(190, 20);
            this.txtClass.TabIndex = 21;
            // 
            // lblTxtRestrict
            // 
            this.lblTxtRestrict.AutoSize = true;
            this.lblTxtRestrict.Location = new System.Drawing.Point(312, 119);
            this.lblTxtRestrict.Name = "lblTxtRestrict";
            this.lblTxtRestrict.Text = "Restrictions";
            // 
            // txtRestrict
            // 
            this.txtRestrict.Location = new System.Drawing.Point(407, 116);
            this.txtRestrict.Name = "txtRestrict";
            this.txtRestrict.Size = new System.Drawing.Size(190, 20);
            this.txtRestrict.TabIndex = 22;
            // 
            // lblTxtEndors
            // 
            this.lblTxtEndors.AutoSize = true;
            this.lblTxtEndors.Location = new System.Drawing.Point(312, 145);
            this.lblTxtEndors.Name = "lblTxtEndors";
            this.lblTxtEndors.Text = "Endorsements";
            // 
            // txtEndors
            // 
            this.txtEndors.Location = new System.Drawing.Point(407, 142);
            this.txtEndors.Name = "txtEndors";
            this.txtEndors.Size = new System.Drawing.Size(190, 20);
            this.txtEndors.TabIndex = 23;
            // 
            // lblTxtRank
            // 
            this.lblTxtRank.AutoSize = true;
            this.lblTxtRank.Location = new System.Drawing.Point(312, 171);
            this.lblTxtRank.Name = "lblTxtRank";
            this.lblTxtRank.Text = "Rank";
            // 
            // txtRank
            // 
            this.txtRank.Location = new System.Drawing.Point(407, 168);
            this.txtRank.Name = "txtRank";
            this.txtRank.Size = new System.Drawing.Size(190, 20);
            this.txtRank.TabIndex = 24;
            // 
            // lblTxtFirstCreditCard
            // 
            this.lblTxtFirstCreditCard.AutoSize = true;
            this.lblTxtFirstCreditCard.Location = new System.Drawing.Point(312, 197);
            this.lblTxtFirstCreditCard.Name = "lblTxtFirstCreditCard";
            this.lblTxtFirstCreditCard.Text = "Card first name";
            // 
            // txtFirstCreditCard
            // 
            this.txtFirstCreditCard.Location = new System.Drawing.Point(407, 194);
            this.txtFirstCreditCard.Name = "txtFirstCreditCard";
            this.txtFirstCreditCard.Size = new System.Drawing.Size(190, 20);
            this.txtFirstCreditCard.TabIndex = 25;
            // 
            // lblTxtLastCreditCard
            // 
            this.lblTxtLastCreditCard.AutoSize = true;
            this.lblTxtLastCreditCard.Location = new System.Drawing.Point(312, 223);
            this.lblTxtLastCreditCard.Name = "lblTxtLastCreditCard";
            this.lblTxtLastCreditCard.Text = "Card last name";
            // 
            // txtLastCreditCard
            // 
            this.txtLastCreditCard.Location = new System.Drawing.Point(407, 220);
            this.txtLastCreditCard.Name = "txtLastCreditCard";
            this.txtLastCreditCard.Size = new System.Drawing.Size(190, 20);
            this.txtLastCreditCard.TabIndex = 26;
            // 
            // lblTxtPAN
            // 
            this.lblTxtPAN.AutoSize = true;
            this.lblTxtPAN.Location = new System.Drawing.Point(312, 249);
            this.lblTxtPAN.Name = "lblTxtPAN";
            this.lblTxtPAN.Text = "Card number";
            // 
            // txtPAN
            // 
            this.txtPAN.Location = new System.Drawing.Point(407, 246);
            this.txtPAN.Name = "txtPAN";
            this.txtPAN.Size = new System.Drawing.Size(190, 20);
            this.txtPAN.TabIndex = 27;
            // 
            // lblTxtCreditCardExpireMM
            // 
            this.lblTxtCreditCardExpireMM.AutoSize = true;
            this.lblTxtCreditCardExpireMM.Location = new System.Drawing.Point(312, 275);
            this.lblTxtCreditCardExpireMM.Name = "lblTxtCreditCardExpireMM";
            this.lblTxtCreditCardExpireMM.Text = "Card exp. MM";
            // 
            // txtCreditCardExpireMM
            // 
            this.txtCreditCardExpireMM.Location = new System.Drawing.Point(407, 272);
            this.txtCreditCardExpireMM.Name = "txtCreditCardExpireMM";
            this.txtCreditCardExpireMM.Size = new System.Drawing.Size(190, 20);
            this.txtCreditCardExpireMM.TabIndex = 28;
            // 
            // lblTxtCreditCardExpireYY
            // 
            this.lblTxtCreditCardExpireYY.AutoSize = true;
            this.lblTxtCreditCardExpireYY.Location = new System.Drawing.Point(312, 301);
            this.lblTxtCreditCardExpireYY.Name = "lblTxtCreditCardExpireYY";
            this.lblTxtCreditCardExpireYY.Text = "Card exp. YY";
            // 
            // txtCreditCardExpireYY
            // 
            this.txtCreditCardExpireYY.Location = new System.Drawing.Point(407, 298);
            this.txtCreditCardExpireYY.Name = "txtCreditCardExpireYY";
            this.txtCreditCardExpireYY.Size = new System.Drawing.Size(190, 20);
            this.txtCreditCardExpireYY.TabIndex = 29;
            // 
            // lblTxtMag1
            // 
            this.lblTxtMag1.AutoSize = true;
            this.lblTxtMag1.Location = new System.Drawing.Point(312, 327);
            this.lblTxtMag1.Name = "lblTxtMag1";
            this.lblTxtMag1.Text = "Track 1";
            // 
            // txtMag1
            // 
            this.txtMag1.Location = new System.Drawing.Point(407, 324);
            this.txtMag1.Name = "txtMag1";
            this.txtMag1.Size = new System.Drawing.Size(190, 20);
            this.txtMag1.TabIndex = 30;
            // 
            // lblTxtMag2
            // 
            this.lblTxtMag2.AutoSize = true;
            this.lblTxtMag2.Location = new System.Drawing.Point(312, 353);
            this.lblTxtMag2.Name = "lblTxtMag2";
            this.lblTxtMag2.Text = "Track 2";
            // 
            // txtMag2
            // 
            this.txtMag2.Location = new System.Drawing.Point(407, 350);
            this.txtMag2.Name = "txtMag2";
            this.txtMag2.Size = new System.Drawing.Size(190, 20);
            this.txtMag2.TabIndex = 31;
            // 
            // lblTxtMag3
            // 
            this.lblTxtMag3.AutoSize = true;
            this.lblTxtMag3.Location = new System.Drawing.Point(312, 379);
            this.lblTxtMag3.Name = "lblTxtMag3";
            this.lblTxtMag3.Text = "Track 3";
            // 
            // txtMag3
            // 
            this.txtMag3.Location = new System.Drawing.Point(407, 376);
            this.txtMag3.Name = "txtMag3";
            this.txtMag3.Size = new System.Drawing.Size(190, 20);
            this.txtMag3.TabIndex = 32;
            // 
            // lblTxt1DBarcode
            // 
            this.lblTxt1DBarcode.AutoSize = true;
            this.lblTxt1DBarcode.Location = new System.Drawing.Point(312, 405);
            this.lblTxt1DBarcode.Name = "lblTxt1DBarcode";
            this.lblTxt1DBarcode.Text = "1D barcode";
            // 
            // txt1DBarcode
            // 
            this.txt1DBarcode.Location = new System.Drawing.Point(407, 402);
            this.txt1DBarcode.Name = "txt1DBarcode";
            this.txt1DBarcode.Size = new System.Drawing.Size(190, 20);
            this.txt1DBarcode.TabIndex = 33;
            // 
            // lblTxtScanSN
            // 
            this.lblTxtScanSN.AutoSize = true;
            this.lblTxtScanSN.Location = new System.Drawing.Point(312, 431);
            this.lblTxtScanSN.Name = "lblTxtScanSN";
            this.lblTxtScanSN.Text = "Scanner S/N";
            // 
            // txtScanSN
            // 
            this.txtScanSN.Location = new System.Drawing.Point(407, 428);
            this.txtScanSN.Name = "txtScanSN";
            this.txtScanSN.Size = new System.Drawing.Size(190, 20);
            this.txtScanSN.TabIndex = 34;
            // 
            // txtPDF
            // 
            this.txtPDF.Location = new System.Drawing.Point(312, 456);
            this.txtPDF.Multiline = true;
            this.txtPDF.Name = "txtPDF";
            this.txtPDF.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtPDF.Size = new System.Drawing.Size(285, 66);
            this.txtPDF.TabIndex = 35;
            // 
            // picImage
            // 
            this.picImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picImage.Location = new System.Drawing.Point(612, 12);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(320, 200);
            this.picImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picImage.TabStop = false;
            // 
            // picImage2
            // 
            this.picImage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picImage2.Location = new System.Drawing.Point(612, 12);
            this.picImage2.Name = "picImage2";
            this.picImage2.Size = new System.Drawing.Size(320, 200);
            this.picImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picImage2.TabStop = false;
            // 
            // picImageFace
            // 
            this.picImageFace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picImageFace.Location = new System.Drawing.Point(612, 250);
            this.picImageFace.Name = "picImageFace";
            this.picImageFace.Size = new System.Drawing.Size(150, 180);
            this.picImageFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picImageFace.TabStop = false;
            // 
            // trkBrightness
            // 
            this.trkBrightness.Location = new System.Drawing.Point(612, 215);
            this.trkBrightness.Maximum = 100;
            this.trkBrightness.Minimum = -100;
            this.trkBrightness.Name = "trkBrightness";
            this.trkBrightness.Size = new System.Drawing.Size(320, 30);
            this.trkBrightness.TickFrequency = 20;
            this.trkBrightness.TabIndex = 36;
            this.trkBrightness.Scroll += new System.EventHandler(this.trkBrightness_Scroll);
            // 
            // labUSBState
            // 
            this.labUSBState.AutoSize = true;
            this.labUSBState.BackColor = System.Drawing.Color.Red;
            this.labUSBState.Location = new System.Drawing.Point(780, 262);
            this.labUSBState.Name = "labUSBState";
            this.labUSBState.Text = "Disconnected";
            // 
            // labState
            // 
            this.labState.AutoSize = true;
            this.labState.BackColor = System.Drawing.Color.Red;
            this.labState.Location = new System.Drawing.Point(780, 288);
            this.labState.Name = "labState";
            this.labState.Text = "Disconnected";
            // 
            // labCOM
            // 
            this.labCOM.AutoSize = true;
            this.labCOM.Location = new System.Drawing.Point(780, 314);
            this.labCOM.Name = "labCOM";
            this.labCOM.Text = "";
            // 
            // labBaud
            // 
            this.labBaud.AutoSize = true;
            this.labBaud.Location = new System.Drawing.Point(780, 340);
            this.labBaud.Name = "labBaud";
            this.labBaud.Text = "";
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Location = new System.Drawing.Point(12, 530);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Size = new System.Drawing.Size(420, 20);
            this.txtFolderPath.TabIndex = 37;
            // 
            // btnFolderPath
            // 
            this.btnFolderPath.Location = new System.Drawing.Point(440, 528);
            this.btnFolderPath.Name = "btnFolderPath";
            this.btnFolderPath.Size = new System.Drawing.Size(30, 23);
            this.btnFolderPath.TabIndex = 38;
            this.btnFolderPath.Text = "...";
            this.btnFolderPath.UseVisualStyleBackColor = true;
            this.btnFolderPath.Click += new System.EventHandler(this.btnFolderPath_Click);
            // 
            // btnUncPath
            // 
            this.btnUncPath.Location = new System.Drawing.Point(476, 528);
            this.btnUncPath.Name = "btnUncPath";
            this.btnUncPath.Size = new System.Drawing.Size(75, 23);
            this.btnUncPath.TabIndex = 39;
            this.btnUncPath.Text = "UNC Path";
            this.btnUncPath.UseVisualStyleBackColor = true;
            this.btnUncPath.Click += new System.EventHandler(this.btnUncPath_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(612, 440);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 40;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(693, 440);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 41;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSimulator
            // 
            this.btnSimulator.Location = new System.Drawing.Point(774, 440);
            this.btnSimulator.Name = "btnSimulator";
            this.btnSimulator.Size = new System.Drawing.Size(75, 23);
            this.btnSimulator.TabIndex = 42;
            this.btnSimulator.Text = "Simulator";
            this.btnSimulator.UseVisualStyleBackColor = true;
            this.btnSimulator.Click += new System.EventHandler(this.btnSimulator_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(612, 478);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(75, 23);
            this.btnActivate.TabIndex = 43;
            this.btnActivate.Text = "Activate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.openActivationForm);
            // 
            // btnInfo
            // 
            this.btnInfo.Location = new System.Drawing.Point(693, 478);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(75, 23);
            this.btnInfo.TabIndex = 44;
            this.btnInfo.Text = "Info";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_click);
            // 
            // serPort
            // 
            this.serPort.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(this.SerPort_PinChanged);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*";
            // 
            // timCheckStatus
            // 
            this.timCheckStatus.Interval = 200;
            this.timCheckStatus.Tick += new System.EventHandler(this.timCheckStatus_Tick);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            this.notifyIcon.Text = "IDWedgePro";
            this.notifyIcon.Visible = true;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemShow});
            this.contextMenuStrip.Name = "contextMenuStrip";
            // 
            // toolStripMenuItemShow
            // 
            this.toolStripMenuItemShow.Name = "toolStripMenuItemShow";
            this.toolStripMenuItemShow.Text = "Show";
            this.toolStripMenuItemShow.Click += new System.EventHandler(this.toolStripMenuItemShow_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 565);
            this.Controls.Add(this.lblTxtTitle);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.lblTxtFirstName);
            this.Controls.Add(this.txtFirstName);
            this.Controls.Add(this.lblTxtMidName);
            this.Controls.Add(this.txtMidName);
            this.Controls.Add(this.lblTxtLastName);
            this.Controls.Add(this.txtLastName);
            this.Controls.Add(this.lblTxtAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblText2ndAddress);
            this.Controls.Add(this.text2ndAddress);
            this.Controls.Add(this.lblTxtCity);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.lblTxtState);
            this.Controls.Add(this.txtState);
            this.Controls.Add(this.lblTxtZip);
            this.Controls.Add(this.txtZip);
            this.Controls.Add(this.lblTxtCountry);
            this.Controls.Add(this.txtCountry);
            this.Controls.Add(this.lblTxtDOB);
            this.Controls.Add(this.txtDOB);
            this.Controls.Add(this.lblTxtDobMMDD);
            this.Controls.Add(this.txtDobMMDD);
            this.Controls.Add(this.lblTxtDobYear);
            this.Controls.Add(this.txtDobYear);
            this.Controls.Add(this.lblTxtEXP);
            this.Controls.Add(this.txtEXP);
            this.Controls.Add(this.lblTextIssue);
            this.Controls.Add(this.textIssue);
            this.Controls.Add(this.lblTxtID);
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.lblTxtHt);
            this.Controls.Add(this.txtHt);
            this.Controls.Add(this.lblTxtWt);
            this.Controls.Add(this.txtWt);
            this.Controls.Add(this.lblTxtSex);
            this.Controls.Add(this.txtSex);
            this.Controls.Add(this.lblTxtHair);
            this.Controls.Add(this.txtHair);
            this.Controls.Add(this.lblTxtEye);
            this.Controls.Add(this.txtEye);
            this.Controls.Add(this.lblTxtClass);
            this.Controls.Add(this.txtClass);
            this.Controls.Add(this.lblTxtRestrict);
            this.Controls.Add(this.txtRestrict);
            this.Controls.Add(this.lblTxtEndors);
            this.Controls.Add(this.txtEndors);
            this.Controls.Add(this.lblTxtRank);
            this.Controls.Add(this.txtRank);
            this.Controls.Add(this.lblTxtFirstCreditCard);
            this.Controls.Add(this.txtFirstCreditCard);
            this.Controls.Add(this.lblTxtLastCreditCard);
            this.Controls.Add(this.txtLastCreditCard);
            this.Controls.Add(this.lblTxtPAN);
            this.Controls.Add(this.txtPAN);
            this.Controls.Add(this.lblTxtCreditCardExpireMM);
            this.Controls.Add(this.txtCreditCardExpireMM);
            this.Controls.Add(this.lblTxtCreditCardExpireYY);
            this.Controls.Add(this.txtCreditCardExpireYY);
            this.Controls.Add(this.lblTxtMag1);
            this.Controls.Add(this.txtMag1);
            this.Controls.Add(this.lblTxtMag2);
            this.Controls.Add(this.txtMag2);
            this.Controls.Add(this.lblTxtMag3);
            this.Controls.Add(this.txtMag3);
            this.Controls.Add(this.lblTxt1DBarcode);
            this.Controls.Add(this.txt1DBarcode);
            this.Controls.Add(this.lblTxtScanSN);
            this.Controls.Add(this.txtScanSN);
            this.Controls.Add(this.txtPDF);
            this.Controls.Add(this.picImage);
            this.Controls.Add(this.picImage2);
            this.Controls.Add(this.picImageFace);
            this.Controls.Add(this.trkBrightness);
            this.Controls.Add(this.labUSBState);
            this.Controls.Add(this.labState);
            this.Controls.Add(this.labCOM);
            this.Controls.Add(this.labBaud);
            this.Controls.Add(this.txtFolderPath);
            this.Controls.Add(this.btnFolderPath);
            this.Controls.Add(this.btnUncPath);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSimulator);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnInfo);
            this.Name = "MainForm";
            this.Text = "IDWedgePro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trkBrightness)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTxtTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblTxtFirstName;
        private System.Windows.Forms.TextBox txtFirstName;
        private System.Windows.Forms.Label lblTxtMidName;
        private System.Windows.Forms.TextBox txtMidName;
        private System.Windows.Forms.Label lblTxtLastName;
        private System.Windows.Forms.TextBox txtLastName;
        private System.Windows.Forms.Label lblTxtAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lblText2ndAddress;
        private System.Windows.Forms.TextBox text2ndAddress;
        private System.Windows.Forms.Label lblTxtCity;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.Label lblTxtState;
        private System.Windows.Forms.TextBox txtState;
        private System.Windows.Forms.Label lblTxtZip;
        private System.Windows.Forms.TextBox txtZip;
        private System.Windows.Forms.Label lblTxtCountry;
        private System.Windows.Forms.TextBox txtCountry;
        private System.Windows.Forms.Label lblTxtDOB;
        private System.Windows.Forms.TextBox txtDOB;
        private System.Windows.Forms.Label lblTxtDobMMDD;
        private System.Windows.Forms.TextBox txtDobMMDD;
        private System.Windows.Forms.Label lblTxtDobYear;
        private System.Windows.Forms.TextBox txtDobYear;
        private System.Windows.Forms.Label lblTxtEXP;
        private System.Windows.Forms.TextBox txtEXP;
        private System.Windows.Forms.Label lblTextIssue;
        private System.Windows.Forms.TextBox textIssue;
        private System.Windows.Forms.Label lblTxtID;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.Label lblTxtHt;
        private System.Windows.Forms.TextBox txtHt;
        private System.Windows.Forms.Label lblTxtWt;
        private System.Windows.Forms.TextBox txtWt;
        private System.Windows.Forms.Label lblTxtSex;
        private System.Windows.Forms.TextBox txtSex;
        private System.Windows.Forms.Label lblTxtHair;
        private System.Windows.Forms.TextBox txtHair;
        private System.Windows.Forms.Label lblTxtEye;
        private System.Windows.Forms.TextBox txtEye;
        private System.Windows.Forms.Label lblTxtClass;
        private System.Windows.Forms.TextBox txtClass;
        private System.Windows.Forms.Label lblTxtRestrict;
        private System.Windows.Forms.TextBox txtRestrict;
        private System.Windows.Forms.Label lblTxtEndors;
        private System.Windows.Forms.TextBox txtEndors;
        private System.Windows.Forms.Label lblTxtRank;
        private System.Windows.Forms.TextBox txtRank;
        private System.Windows.Forms.Label lblTxtFirstCreditCard;
        private System.Windows.Forms.TextBox txtFirstCreditCard;
        private System.Windows.Forms.Label lblTxtLastCreditCard;
        private System.Windows.Forms.TextBox txtLastCreditCard;
        private System.Windows.Forms.Label lblTxtPAN;
        private System.Windows.Forms.TextBox txtPAN;
        private System.Windows.Forms.Label lblTxtCreditCardExpireMM;
        private System.Windows.Forms.TextBox txtCreditCardExpireMM;
        private System.Windows.Forms.Label lblTxtCreditCardExpireYY;
        private System.Windows.Forms.TextBox txtCreditCardExpireYY;
        private System.Windows.Forms.Label lblTxtMag1;
        private System.Windows.Forms.TextBox txtMag1;
        private System.Windows.Forms.Label lblTxtMag2;
        private System.Windows.Forms.TextBox txtMag2;
        private System.Windows.Forms.Label lblTxtMag3;
        private System.Windows.Forms.TextBox txtMag3;
        private System.Windows.Forms.Label lblTxt1DBarcode;
        private System.Windows.Forms.TextBox txt1DBarcode;
        private System.Windows.Forms.Label lblTxtScanSN;
        private System.Windows.Forms.TextBox txtScanSN;
        private System.Windows.Forms.TextBox txtPDF;
        private System.Windows.Forms.PictureBox picImage;
        private System.Windows.Forms.PictureBox picImage2;
        private System.Windows.Forms.PictureBox picImageFace;
        private System.Windows.Forms.TrackBar trkBrightness;
        private System.Windows.Forms.Label labUSBState;
        private System.Windows.Forms.Label labState;
        private System.Windows.Forms.Label labCOM;
        private System.Windows.Forms.Label labBaud;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.Button btnFolderPath;
        private System.Windows.Forms.Button btnUncPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnSimulator;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Button btnInfo;
        private System.IO.Ports.SerialPort serPort;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Timer timCheckStatus;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShow;
    }
}
