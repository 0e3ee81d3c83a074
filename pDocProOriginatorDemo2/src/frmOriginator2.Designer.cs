namespace pDocProOriginatorDemo2
{
    partial class frmOriginator2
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOriginator2));
            this.lblSelectEmployee = new System.Windows.Forms.Label();
            this.cmbDBRecords = new System.Windows.Forms.ComboBox();
            this.lstClients = new System.Windows.Forms.ListView();
            this.clnClients = new System.Windows.Forms.ColumnHeader();
            this.lblSelectClient = new System.Windows.Forms.Label();
            this.btnTerminateEnrollment = new System.Windows.Forms.Button();
            this.btnEnroll = new System.Windows.Forms.Button();
            this.chkboxSelectAll = new System.Windows.Forms.CheckBox();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.lblDocumentsHistory = new System.Windows.Forms.Label();
            this.lvwDocuments = new System.Windows.Forms.ListView();
            this.clnDocument = new System.Windows.Forms.ColumnHeader();
            this.clnClient = new System.Windows.Forms.ColumnHeader();
            this.clnTime = new System.Windows.Forms.ColumnHeader();
            this.clnUsage = new System.Windows.Forms.ColumnHeader();
            this.clnSigner = new System.Windows.Forms.ColumnHeader();
            this.clnFileName = new System.Windows.Forms.ColumnHeader();
            this.PingTime = new System.Windows.Forms.Timer(this.components);
            this.txtAddDocName = new System.Windows.Forms.TextBox();
            this.lblTextMaxLength = new System.Windows.Forms.Label();
            this.lblTextAddDocName = new System.Windows.Forms.Label();
            this.grpFieldRequired = new System.Windows.Forms.GroupBox();
            this.lblRoomNumMaxLimit = new System.Windows.Forms.Label();
            this.lblLastNameMaxLimit = new System.Windows.Forms.Label();
            this.lblFirstNameMaxLimit = new System.Windows.Forms.Label();
            this.txtRoomNumber = new System.Windows.Forms.TextBox();
            this.lblRoomNumber = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblLastName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.grpClientUsage = new System.Windows.Forms.GroupBox();
            this.rdoAnnotating = new System.Windows.Forms.RadioButton();
            this.rdoSigning = new System.Windows.Forms.RadioButton();
            this.lblAutoClientStatus = new System.Windows.Forms.Label();
            this.grpFieldRequired.SuspendLayout();
            this.grpClientUsage.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSelectEmployee
            // 
            this.lblSelectEmployee.AutoSize = true;
            this.lblSelectEmployee.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectEmployee.Location = new System.Drawing.Point(19, 22);
            this.lblSelectEmployee.Name = "lblSelectEmployee";
            this.lblSelectEmployee.Size = new System.Drawing.Size(125, 13);
            this.lblSelectEmployee.TabIndex = 30;
            this.lblSelectEmployee.Text = "Select the Employee:";
            // 
            // cmbDBRecords
            // 
            this.cmbDBRecords.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDBRecords.FormattingEnabled = true;
            this.cmbDBRecords.Location = new System.Drawing.Point(147, 19);
            this.cmbDBRecords.Name = "cmbDBRecords";
            this.cmbDBRecords.Size = new System.Drawing.Size(160, 21);
            this.cmbDBRecords.TabIndex = 29;
            // 
            // lstClients
            // 
            this.lstClients.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clnClients});
            this.lstClients.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstClients.HideSelection = false;
            this.lstClients.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lstClients.Location = new System.Drawing.Point(22, 206);
            this.lstClients.MultiSelect = false;
            this.lstClients.Name = "lstClients";
            this.lstClients.Size = new System.Drawing.Size(519, 108);
            this.lstClients.TabIndex = 32;
            this.lstClients.UseCompatibleStateImageBehavior = false;
            this.lstClients.View = System.Windows.Forms.View.Details;
            // 
            // clnClients
            // 
            this.clnClients.Width = 500;
            // 
            // lblSelectClient
            // 
            this.lblSelectClient.AutoSize = true;
            this.lblSelectClient.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectClient.Location = new System.Drawing.Point(19, 160);
            this.lblSelectClient.Name = "lblSelectClient";
            this.lblSelectClient.Size = new System.Drawing.Size(118, 13);
            this.lblSelectClient.TabIndex = 31;
            this.lblSelectClient.Text = "Select Client Device";
            // 
            // btnTerminateEnrollment
            // 
            this.btnTerminateEnrollment.Location = new System.Drawing.Point(260, 349);
            this.btnTerminateEnrollment.Name = "btnTerminateEnrollment";
            this.btnTerminateEnrollment.Size = new System.Drawing.Size(153, 24);
            this.btnTerminateEnrollment.TabIndex = 34;
            this.btnTerminateEnrollment.Text = "Terminate Enrollment";
            this.btnTerminateEnrollment.UseVisualStyleBackColor = true;
            this.btnTerminateEnrollment.Click += new System.EventHandler(this.btnTerminateEnrollment_Click);
            // 
            // btnEnroll
            // 
            this.btnEnroll.Location = new System.Drawing.Point(112, 349);
            this.btnEnroll.Name = "btnEnroll";
            this.btnEnroll.Size = new System.Drawing.Size(129, 24);
            this.btnEnroll.TabIndex = 33;
            this.btnEnroll.Text = "Enroll";
            this.btnEnroll.UseVisualStyleBackColor = true;
            this.btnEnroll.Click += new System.EventHandler(this.btnEnroll_Click);
            // 
            // chkboxSelectAll
            // 
            this.chkboxSelectAll.AutoSize = true;
            this.chkboxSelectAll.Location = new System.Drawing.Point(19, 401);
            this.chkboxSelectAll.Name = "chkboxSelectAll";
            this.chkboxSelectAll.Size = new System.Drawing.Size(68, 17);
            this.chkboxSelectAll.TabIndex = 37;
            this.chkboxSelectAll.Text = "Select all";
            this.chkboxSelectAll.UseVisualStyleBackColor = true;
            this.chkboxSelectAll.Click += new System.EventHandler(this.chkboxSelectAll_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(567, 392);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(93, 26);
            this.btnConfirm.TabIndex = 38;
            this.btnConfirm.Text = "Confirm";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // lblDocumentsHistory
            // 
            this.lblDocumentsHistory.AutoSize = true;
            this.lblDocumentsHistory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentsHistory.Location = new System.Drawing.Point(19, 381);
            this.lblDocumentsHistory.Name = "lblDocumentsHistory";
            this.lblDocumentsHistory.Size = new System.Drawing.Size(115, 13);
            this.lblDocumentsHistory.TabIndex = 35;
            this.lblDocumentsHistory.Text = "Documents History";
            // 
            // lvwDocuments
            // 
            this.lvwDocuments.CheckBoxes = true;
            this.lvwDocuments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clnDocument,
            this.clnClient,
            this.clnTime,
            this.clnUsage,
            this.clnSigner,
            this.clnFileName});
            this.lvwDocuments.FullRowSelect = true;
            this.lvwDocuments.GridLines = true;
            this.lvwDocuments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwDocuments.Location = new System.Drawing.Point(19, 427);
            this.lvwDocuments.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lvwDocuments.MultiSelect = false;
            this.lvwDocuments.Name = "lvwDocuments";
            this.lvwDocuments.Size = new System.Drawing.Size(666, 221);
            this.lvwDocuments.TabIndex = 36;
            this.lvwDocuments.UseCompatibleStateImageBehavior = false;
            this.lvwDocuments.View = System.Windows.Forms.View.Details;
            this.lvwDocuments.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvwDocuments_ItemChecked);
            // 
            // clnDocument
            // 
            this.clnDocument.Text = "     Document";
            this.clnDocument.Width = 250;
            // 
            // clnClient
            // 
            this.clnClient.Text = "Client";
            this.clnClient.Width = 218;
            // 
            // clnTime
            // 
            this.clnTime.Text = "Time";
            this.clnTime.Width = 131;
            // 
            // clnUsage
            // 
            this.clnUsage.Text = "Usage";
            this.clnUsage.Width = 82;
            // 
            // clnSigner
            // 
            this.clnSigner.Width = 5;
            // 
            // clnFileName
            // 
            this.clnFileName.Text = "Original File Name";
            this.clnFileName.Width = 5;
            // 
            // PingTime
            // 
            this.PingTime.Interval = 1000;
            this.PingTime.Tick += new System.EventHandler(this.PingTime_Tick);
            // 
            // txtAddDocName
            // 
            this.txtAddDocName.Location = new System.Drawing.Point(206, 182);
            this.txtAddDocName.Name = "txtAddDocName";
            this.txtAddDocName.Size = new System.Drawing.Size(335, 21);
            this.txtAddDocName.TabIndex = 41;
            this.txtAddDocName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAddDocName_KeyPress);
            // 
            // lblTextMaxLength
            // 
            this.lblTextMaxLength.AutoSize = true;
            this.lblTextMaxLength.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextMaxLength.Location = new System.Drawing.Point(558, 187);
            this.lblTextMaxLength.Name = "lblTextMaxLength";
            this.lblTextMaxLength.Size = new System.Drawing.Size(59, 13);
            this.lblTextMaxLength.TabIndex = 42;
            this.lblTextMaxLength.Text = "(max 10)";
            // 
            // lblTextAddDocName
            // 
            this.lblTextAddDocName.AutoSize = true;
            this.lblTextAddDocName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextAddDocName.Location = new System.Drawing.Point(19, 187);
            this.lblTextAddDocName.Name = "lblTextAddDocName";
            this.lblTextAddDocName.Size = new System.Drawing.Size(187, 13);
            this.lblTextAddDocName.TabIndex = 40;
            this.lblTextAddDocName.Text = "Text to Add to Document Name:";
            // 
            // grpFieldRequired
            // 
            this.grpFieldRequired.Controls.Add(this.lblRoomNumMaxLimit);
            this.grpFieldRequired.Controls.Add(this.lblLastNameMaxLimit);
            this.grpFieldRequired.Controls.Add(this.lblFirstNameMaxLimit);
            this.grpFieldRequired.Controls.Add(this.txtRoomNumber);
            this.grpFieldRequired.Controls.Add(this.lblRoomNumber);
            this.grpFieldRequired.Controls.Add(this.txtLastName);
            this.grpFieldRequired.Controls.Add(this.lblLastName);
            this.grpFieldRequired.Controls.Add(this.txtFirstName);
            this.grpFieldRequired.Controls.Add(this.lblFirstName);
            this.grpFieldRequired.Location = new System.Drawing.Point(19, 48);
            this.grpFieldRequired.Name = "grpFieldRequired";
            this.grpFieldRequired.Size = new System.Drawing.Size(641, 130);
            this.grpFieldRequired.TabIndex = 39;
            this.grpFieldRequired.TabStop = false;
            this.grpFieldRequired.Text = "Fields Required";
            // 
            // lblRoomNumMaxLimit
            // 
            this.lblRoomNumMaxLimit.AutoSize = true;
            this.lblRoomNumMaxLimit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRoomNumMaxLimit.Location = new System.Drawing.Point(539, 99);
            this.lblRoomNumMaxLimit.Name = "lblRoomNumMaxLimit";
            this.lblRoomNumMaxLimit.Size = new System.Drawing.Size(59, 13);
            this.lblRoomNumMaxLimit.TabIndex = 8;
            this.lblRoomNumMaxLimit.Text = "(max 50)";
            // 
            // lblLastNameMaxLimit
            // 
            this.lblLastNameMaxLimit.AutoSize = true;
            this.lblLastNameMaxLimit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastNameMaxLimit.Location = new System.Drawing.Point(539, 61);
            this.lblLastNameMaxLimit.Name = "lblLastNameMaxLimit";
            this.lblLastNameMaxLimit.Size = new System.Drawing.Size(59, 13);
            this.lblLastNameMaxLimit.TabIndex = 7;
            this.lblLastNameMaxLimit.Text = "(max 50)";
            // 
            // lblFirstNameMaxLimit
            // 
            this.lblFirstNameMaxLimit.AutoSize = true;
            this.lblFirstNameMaxLimit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFirstNameMaxLimit.Location = new System.Drawing.Point(539, 26);
            this.lblFirstNameMaxLimit.Name = "lblFirstNameMaxLimit";
            this.lblFirstNameMaxLimit.Size = new System.Drawing.Size(59, 13);
            this.lblFirstNameMaxLimit.TabIndex = 6;
            this.lblFirstNameMaxLimit.Text = "(max 50)";
            // 
            // txtRoomNumber
            // 
            this.txtRoomNumber.Location = new System.Drawing.Point(131, 95);
            this.txtRoomNumber.MaxLength = 50;
            this.txtRoomNumber.Name = "txtRoomNumber";
            this.txtRoomNumber.Size = new System.Drawing.Size(391, 21);
            this.txtRoomNumber.TabIndex = 3;
            this.txtRoomNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRoomNumber_KeyPress);
            // 
            // lblRoomNumber
            // 
            this.lblRoomNumber.Location = new System.Drawing.Point(8, 99);
            this.lblRoomNumber.Name = "lblRoomNumber";
            this.lblRoomNumber.Size = new System.Drawing.Size(120, 13);
            this.lblRoomNumber.TabIndex = 4;
            this.lblRoomNumber.Text = "Room Number:";
            this.lblRoomNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(131, 58);
            this.txtLastName.MaxLength = 50;
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(391, 21);
            this.txtLastName.TabIndex = 2;
            this.txtLastName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLastName_KeyPress);
            // 
            // lblLastName
            // 
            this.lblLastName.Location = new System.Drawing.Point(8, 62);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size(120, 13);
            this.lblLastName.TabIndex = 2;
            this.lblLastName.Text = "Last Name:";
            this.lblLastName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(131, 22);
            this.txtFirstName.MaxLength = 50;
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(391, 21);
            this.txtFirstName.TabIndex = 1;
            this.txtFirstName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFirstName_KeyPress);
            // 
            // lblFirstName
            // 
            this.lblFirstName.Location = new System.Drawing.Point(8, 26);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size(120, 13);
            this.lblFirstName.TabIndex = 0;
            this.lblFirstName.Text = "First Name:";
            this.lblFirstName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpClientUsage
            // 
            this.grpClientUsage.Controls.Add(this.rdoAnnotating);
            this.grpClientUsage.Controls.Add(this.rdoSigning);
            this.grpClientUsage.Location = new System.Drawing.Point(561, 200);
            this.grpClientUsage.Name = "grpClientUsage";
            this.grpClientUsage.Size = new System.Drawing.Size(99, 114);
            this.grpClientUsage.TabIndex = 43;
            this.grpClientUsage.TabStop = false;
            this.grpClientUsage.Text = "Client Usage";
            // 
            // rdoAnnotating
            // 
            this.rdoAnnotating.AutoSize = true;
            this.rdoAnnotating.Location = new System.Drawing.Point(13, 64);
            this.rdoAnnotating.Name = "rdoAnnotating";
            this.rdoAnnotating.Size = new System.Drawing.Size(78, 17);
            this.rdoAnnotating.TabIndex = 1;
            this.rdoAnnotating.TabStop = true;
            this.rdoAnnotating.Text = "Annotating";
            this.rdoAnnotating.UseVisualStyleBackColor = true;
            // 
            // rdoSigning
            // 
            this.rdoSigning.AutoSize = true;
            this.rdoSigning.Location = new System.Drawing.Point(13, 29);
            this.rdoSigning.Name = "rdoSigning";
            this.rdoSigning.Size = new System.Drawing.Size(59, 17);
            this.rdoSigning.TabIndex = 0;
            this.rdoSigning.TabStop = true;
            this.rdoSigning.Text = "Signing";
            this.rdoSigning.UseVisualStyleBackColor = true;
            // 
            // lblAutoClientStatus
            // 
            this.lblAutoClientStatus.AutoSize = true;
            this.lblAutoClientStatus.Location = new System.Drawing.Point(16, 315);
            this.lblAutoClientStatus.Name = "lblAutoClientStatus";
            this.lblAutoClientStatus.Size = new System.Drawing.Size(241, 13);
            this.lblAutoClientStatus.TabIndex = 46;
            this.lblAutoClientStatus.Text = "* Client associated with the Automatic Originator";
            // 
            // frmOriginator2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(696, 659);
            this.Controls.Add(this.lblAutoClientStatus);
            this.Controls.Add(this.grpClientUsage);
            this.Controls.Add(this.txtAddDocName);
            this.Controls.Add(this.lblTextMaxLength);
            this.Controls.Add(this.lblTextAddDocName);
            this.Controls.Add(this.grpFieldRequired);
            this.Controls.Add(this.chkboxSelectAll);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.lblDocumentsHistory);
            this.Controls.Add(this.lvwDocuments);
            this.Controls.Add(this.btnTerminateEnrollment);
            this.Controls.Add(this.btnEnroll);
            this.Controls.Add(this.lstClients);
            this.Controls.Add(this.lblSelectClient);
            this.Controls.Add(this.lblSelectEmployee);
            this.Controls.Add(this.cmbDBRecords);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmOriginator2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "pDoc Pro SDK Manual Originator Demo #2";
            this.Load += new System.EventHandler(this.frmOriginator2_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmOriginator2_FormClosing);
            this.grpFieldRequired.ResumeLayout(false);
            this.grpFieldRequired.PerformLayout();
            this.grpClientUsage.ResumeLayout(false);
            this.grpClientUsage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSelectEmployee;
        private System.Windows.Forms.ComboBox cmbDBRecords;
        private System.Windows.Forms.ListView lstClients;
        private System.Windows.Forms.ColumnHeader clnClients;
        private System.Windows.Forms.Label lblSelectClient;
        private System.Windows.Forms.Button btnTerminateEnrollment;
        private System.Windows.Forms.Button btnEnroll;
        private System.Windows.Forms.CheckBox chkboxSelectAll;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Label lblDocumentsHistory;
        private System.Windows.Forms.ListView lvwDocuments;
        private System.Windows.Forms.ColumnHeader clnDocument;
        private System.Windows.Forms.ColumnHeader clnClient;
        private System.Windows.Forms.ColumnHeader clnTime;
        private System.Windows.Forms.Timer PingTime;
        private System.Windows.Forms.ColumnHeader clnSigner;
        private System.Windows.Forms.TextBox txtAddDocName;
        private System.Windows.Forms.Label lblTextMaxLength;
        private System.Windows.Forms.Label lblTextAddDocName;
        private System.Windows.Forms.GroupBox grpFieldRequired;
        private System.Windows.Forms.Label lblRoomNumMaxLimit;
        private System.Windows.Forms.Label lblLastNameMaxLimit;
        private System.Windows.Forms.Label lblFirstNameMaxLimit;
        private System.Windows.Forms.TextBox txtRoomNumber;
        private System.Windows.Forms.Label lblRoomNumber;
        private System.Windows.Forms.TextBox txtLastName;
        private System.Windows.Forms.Label lblLastName;
        private System.Windows.Forms.TextBox txtFirstName;
        private System.Windows.Forms.Label lblFirstName;
        private System.Windows.Forms.GroupBox grpClientUsage;
        private System.Windows.Forms.RadioButton rdoAnnotating;
        private System.Windows.Forms.RadioButton rdoSigning;
        private System.Windows.Forms.ColumnHeader clnFileName;
        private System.Windows.Forms.ColumnHeader clnUsage;
        private System.Windows.Forms.Label lblAutoClientStatus;
    }
}
