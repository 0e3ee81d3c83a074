namespace pDocProOriginatorDemo2
{
    partial class PrintForm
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

        private void InitializeComponent()
        {
            this.lblFromPage = new System.Windows.Forms.Label();
            this.nudFromPage = new System.Windows.Forms.NumericUpDown();
            this.lblToPage = new System.Windows.Forms.Label();
            this.nudToPage = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudFromPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudToPage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFromPage
            // 
            this.lblFromPage.AutoSize = true;
            this.lblFromPage.Location = new System.Drawing.Point(12, 20);
            this.lblFromPage.Name = "lblFromPage";
            this.lblFromPage.TabIndex = 0;
            this.lblFromPage.Text = "Print pages from:";
            // 
            // nudFromPage
            // 
            this.nudFromPage.Location = new System.Drawing.Point(115, 18);
            this.nudFromPage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudFromPage.Name = "nudFromPage";
            this.nudFromPage.Size = new System.Drawing.Size(60, 21);
            this.nudFromPage.TabIndex = 1;
            this.nudFromPage.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblToPage
            // 
            this.lblToPage.AutoSize = true;
            this.lblToPage.Location = new System.Drawing.Point(185, 20);
            this.lblToPage.Name = "lblToPage";
            this.lblToPage.TabIndex = 2;
            this.lblToPage.Text = "to:";
            // 
            // nudToPage
            // 
            this.nudToPage.Location = new System.Drawing.Point(215, 18);
            this.nudToPage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudToPage.Name = "nudToPage";
            this.nudToPage.Size = new System.Drawing.Size(60, 21);
            this.nudToPage.TabIndex = 3;
            this.nudToPage.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(119, 58);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "Print";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(200, 58);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // PrintForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(290, 94);
            this.Controls.Add(this.lblFromPage);
            this.Controls.Add(this.nudFromPage);
            this.Controls.Add(this.lblToPage);
            this.Controls.Add(this.nudToPage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.PrintForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudFromPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudToPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFromPage;
        private System.Windows.Forms.NumericUpDown nudFromPage;
        private System.Windows.Forms.Label lblToPage;
        private System.Windows.Forms.NumericUpDown nudToPage;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
