namespace DongleUpdateRTK
{
    partial class Form1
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
            this.textBox_FilePathSet = new System.Windows.Forms.TextBox();
            this.button_CheckPackage = new System.Windows.Forms.Button();
            this.button_ExtractPackage = new System.Windows.Forms.Button();
            this.button_ShowManifest = new System.Windows.Forms.Button();
            this.button_DongleCount = new System.Windows.Forms.Button();
            this.button_DongleVersion = new System.Windows.Forms.Button();
            this.button_UpdateFromFolder = new System.Windows.Forms.Button();
            this.button_CheckDriver = new System.Windows.Forms.Button();
            this.button_ProgramDongle = new System.Windows.Forms.Button();
            this.button_ReadVersionHid = new System.Windows.Forms.Button();
            this.button_ReadVersionDll = new System.Windows.Forms.Button();
            this.button_CfuUpdate = new System.Windows.Forms.Button();
            this.label_Result = new System.Windows.Forms.Label();
            this.progressBar_Update = new System.Windows.Forms.ProgressBar();
            this.label_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox_FilePathSet
            // 
            this.textBox_FilePathSet.Location = new System.Drawing.Point(12, 12);
            this.textBox_FilePathSet.Name = "textBox_FilePathSet";
            this.textBox_FilePathSet.Size = new System.Drawing.Size(490, 20);
            this.textBox_FilePathSet.TabIndex = 0;
            // 
            // button_CheckPackage
            // 
            this.button_CheckPackage.Location = new System.Drawing.Point(12, 44);
            this.button_CheckPackage.Name = "button_CheckPackage";
            this.button_CheckPackage.Size = new System.Drawing.Size(240, 28);
            this.button_CheckPackage.TabIndex = 1;
            this.button_CheckPackage.Text = "Check and unpack package";
            this.button_CheckPackage.UseVisualStyleBackColor = true;
            this.button_CheckPackage.Click += new System.EventHandler(this.button_CheckPackage_Click);
            // 
            // button_ExtractPackage
            // 
            this.button_ExtractPackage.Location = new System.Drawing.Point(12, 78);
            this.button_ExtractPackage.Name = "button_ExtractPackage";
            this.button_ExtractPackage.Size = new System.Drawing.Size(240, 28);
            this.button_ExtractPackage.TabIndex = 2;
            this.button_ExtractPackage.Text = "Unpack package (no password)";
            this.button_ExtractPackage.UseVisualStyleBackColor = true;
            this.button_ExtractPackage.Click += new System.EventHandler(this.button_ExtractPackage_Click);
            // 
            // button_ShowManifest
            // 
            this.button_ShowManifest.Location = new System.Drawing.Point(12, 112);
            this.button_ShowManifest.Name = "button_ShowManifest";
            this.button_ShowManifest.Size = new System.Drawing.Size(240, 28);
            this.button_ShowManifest.TabIndex = 3;
            this.button_ShowManifest.Text = "Show package manifest";
            this.button_ShowManifest.UseVisualStyleBackColor = true;
            this.button_ShowManifest.Click += new System.EventHandler(this.button_ShowManifest_Click);
            // 
            // button_DongleCount
            // 
            this.button_DongleCount.Location = new System.Drawing.Point(262, 44);
            this.button_DongleCount.Name = "button_DongleCount";
            this.button_DongleCount.Size = new System.Drawing.Size(240, 28);
            this.button_DongleCount.TabIndex = 4;
            this.button_DongleCount.Text = "Number of dongles";
            this.button_DongleCount.UseVisualStyleBackColor = true;
            this.button_DongleCount.Click += new System.EventHandler(this.button_DongleCount_Click);
            // 
            // button_DongleVersion
            // 
            this.button_DongleVersion.Location = new System.Drawing.Point(262, 78);
            this.button_DongleVersion.Name = "button_DongleVersion";
            this.button_DongleVersion.Size = new System.Drawing.Size(240, 28);
            this.button_DongleVersion.TabIndex = 5;
            this.button_DongleVersion.Text = "Dongle version and image";
            this.button_DongleVersion.UseVisualStyleBackColor = true;
            this.button_DongleVersion.Click += new System.EventHandler(this.button_DongleVersion_Click);
            // 
            // button_UpdateFromFolder
            // 
            this.button_UpdateFromFolder.Location = new System.Drawing.Point(262, 112);
            this.button_UpdateFromFolder.Name = "button_UpdateFromFolder";
            this.button_UpdateFromFolder.Size = new System.Drawing.Size(240, 28);
            this.button_UpdateFromFolder.TabIndex = 6;
            this.button_UpdateFromFolder.Text = "Update from folder";
            this.button_UpdateFromFolder.UseVisualStyleBackColor = true;
            this.button_UpdateFromFolder.Click += new System.EventHandler(this.button_UpdateFromFolder_Click);
            // 
            // button_CheckDriver
            // 
            this.button_CheckDriver.Location = new System.Drawing.Point(262, 146);
            this.button_CheckDriver.Name = "button_CheckDriver";
            this.button_CheckDriver.Size = new System.Drawing.Size(240, 28);
            this.button_CheckDriver.TabIndex = 7;
            this.button_CheckDriver.Text = "Check dongle driver";
            this.button_CheckDriver.UseVisualStyleBackColor = true;
            this.button_CheckDriver.Click += new System.EventHandler(this.button_CheckDriver_Click);
            // 
            // button_ProgramDongle
            // 
            this.button_ProgramDongle.Location = new System.Drawing.Point(262, 180);
            this.button_ProgramDongle.Name = "button_ProgramDongle";
            this.button_ProgramDongle.Size = new System.Drawing.Size(240, 28);
            this.button_ProgramDongle.TabIndex = 8;
            this.button_ProgramDongle.Text = "Program dongle";
            this.button_ProgramDongle.UseVisualStyleBackColor = true;
            this.button_ProgramDongle.Click += new System.EventHandler(this.button_ProgramDongle_Click);
            // 
            // button_ReadVersionHid
            // 
            this.button_ReadVersionHid.Location = new System.Drawing.Point(262, 214);
            this.button_ReadVersionHid.Name = "button_ReadVersionHid";
            this.button_ReadVersionHid.Size = new System.Drawing.Size(240, 28);
            this.button_ReadVersionHid.TabIndex = 9;
            this.button_ReadVersionHid.Text = "Read version (HID)";
            this.button_ReadVersionHid.UseVisualStyleBackColor = true;
            this.button_ReadVersionHid.Click += new System.EventHandler(this.button_ReadVersionHid_Click);
            // 
            // button_ReadVersionDll
            // 
            this.button_ReadVersionDll.Location = new System.Drawing.Point(262, 248);
            this.button_ReadVersionDll.Name = "button_ReadVersionDll";
            this.button_ReadVersionDll.Size = new System.Drawing.Size(240, 28);
            this.button_ReadVersionDll.TabIndex = 10;
            this.button_ReadVersionDll.Text = "Read version (HID, Dll)";
            this.button_ReadVersionDll.UseVisualStyleBackColor = true;
            this.button_ReadVersionDll.Click += new System.EventHandler(this.button_ReadVersionDll_Click);
            // 
            // button_CfuUpdate
            // 
            this.button_CfuUpdate.Location = new System.Drawing.Point(262, 282);
            this.button_CfuUpdate.Name = "button_CfuUpdate";
            this.button_CfuUpdate.Size = new System.Drawing.Size(240, 28);
            this.button_CfuUpdate.TabIndex = 11;
            this.button_CfuUpdate.Text = "CFU firmware update (HID)";
            this.button_CfuUpdate.UseVisualStyleBackColor = true;
            this.button_CfuUpdate.Click += new System.EventHandler(this.button_CfuUpdate_Click);
            // 
            // label_Result
            // 
            this.label_Result.AutoSize = true;
            this.label_Result.Location = new System.Drawing.Point(12, 330);
            this.label_Result.Name = "label_Result";
            this.label_Result.TabIndex = 12;
            this.label_Result.Text = "Ready";
            // 
            // progressBar_Update
            // 
            this.progressBar_Update.Location = new System.Drawing.Point(12, 356);
            this.progressBar_Update.Name = "progressBar_Update";
            this.progressBar_Update.Size = new System.Drawing.Size(490, 23);
            this.progressBar_Update.TabIndex = 13;
            // 
            // label_Status
            // 
            this.label_Status.AutoSize = true;
            this.label_Status.Location = new System.Drawing.Point(12, 388);
            this.label_Status.Name = "label_Status";
            this.label_Status.TabIndex = 14;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(514, 416);
            this.Controls.Add(this.textBox_FilePathSet);
            this.Controls.Add(this.button_CheckPackage);
            this.Controls.Add(this.button_ExtractPackage);
            this.Controls.Add(this.button_ShowManifest);
            this.Controls.Add(this.button_DongleCount);
            this.Controls.Add(this.button_DongleVersion);
            this.Controls.Add(this.button_UpdateFromFolder);
            this.Controls.Add(this.button_CheckDriver);
            this.Controls.Add(this.button_ProgramDongle);
            this.Controls.Add(this.button_ReadVersionHid);
            this.Controls.Add(this.button_ReadVersionDll);
            this.Controls.Add(this.button_CfuUpdate);
            this.Controls.Add(this.label_Result);
            this.Controls.Add(this.progressBar_Update);
            this.Controls.Add(this.label_Status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "DongleUpdateRTK";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBox_FilePathSet;
        private System.Windows.Forms.Button button_CheckPackage;
        private System.Windows.Forms.Button button_ExtractPackage;
        private System.Windows.Forms.Button button_ShowManifest;
        private System.Windows.Forms.Button button_DongleCount;
        private System.Windows.Forms.Button button_DongleVersion;
        private System.Windows.Forms.Button button_UpdateFromFolder;
        private System.Windows.Forms.Button button_CheckDriver;
        private System.Windows.Forms.Button button_ProgramDongle;
        private System.Windows.Forms.Button button_ReadVersionHid;
        private System.Windows.Forms.Button button_ReadVersionDll;
        private System.Windows.Forms.Button button_CfuUpdate;
        private System.Windows.Forms.Label label_Result;
        private System.Windows.Forms.ProgressBar progressBar_Update;
        private System.Windows.Forms.Label label_Status;
    }
}
