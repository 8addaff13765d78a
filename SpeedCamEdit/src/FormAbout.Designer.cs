namespace SpeedCamEdit {
    partial class FormAbout {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.btnOK = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.btnAboutGPSMapEdit = new System.Windows.Forms.Button();
            this.lblBuild = new System.Windows.Forms.Label();
            this.lblAllRightsReserved = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AccessibleDescription = null;
            this.lblTitle.AccessibleName = null;
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AccessibleDescription = null;
            this.lblCopyright.AccessibleName = null;
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Font = null;
            this.lblCopyright.Name = "lblCopyright";
            // 
            // btnAboutGPSMapEdit
            // 
            this.btnAboutGPSMapEdit.AccessibleDescription = null;
            this.btnAboutGPSMapEdit.AccessibleName = null;
            resources.ApplyResources(this.btnAboutGPSMapEdit, "btnAboutGPSMapEdit");
            this.btnAboutGPSMapEdit.BackgroundImage = null;
            this.btnAboutGPSMapEdit.Font = null;
            this.btnAboutGPSMapEdit.Name = "btnAboutGPSMapEdit";
            this.btnAboutGPSMapEdit.UseVisualStyleBackColor = true;
            this.btnAboutGPSMapEdit.Click += new System.EventHandler(this.btnAboutGPSMapEdit_Click);
            // 
            // lblBuild
            // 
            this.lblBuild.AccessibleDescription = null;
            this.lblBuild.AccessibleName = null;
            resources.ApplyResources(this.lblBuild, "lblBuild");
            this.lblBuild.Font = null;
            this.lblBuild.Name = "lblBuild";
            // 
            // lblAllRightsReserved
            // 
            this.lblAllRightsReserved.AccessibleDescription = null;
            this.lblAllRightsReserved.AccessibleName = null;
            resources.ApplyResources(this.lblAllRightsReserved, "lblAllRightsReserved");
            this.lblAllRightsReserved.Font = null;
            this.lblAllRightsReserved.Name = "lblAllRightsReserved";
            // 
            // FormAbout
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.lblAllRightsReserved);
            this.Controls.Add(this.lblBuild);
            this.Controls.Add(this.btnAboutGPSMapEdit);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Button btnAboutGPSMapEdit;
        private System.Windows.Forms.Label lblBuild;
        private System.Windows.Forms.Label lblAllRightsReserved;
    }
}
