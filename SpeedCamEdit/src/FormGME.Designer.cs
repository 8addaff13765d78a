namespace SpeedCamEdit
{
    partial class FormGME
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGME));
            this.lblStep1 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblProblem = new System.Windows.Forms.Label();
            this.lblLink = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblStep1
            // 
            this.lblStep1.AccessibleDescription = null;
            this.lblStep1.AccessibleName = null;
            resources.ApplyResources(this.lblStep1, "lblStep1");
            this.lblStep1.Font = null;
            this.lblStep1.Name = "lblStep1";
            // 
            // lblStep2
            // 
            this.lblStep2.AccessibleDescription = null;
            this.lblStep2.AccessibleName = null;
            resources.ApplyResources(this.lblStep2, "lblStep2");
            this.lblStep2.Font = null;
            this.lblStep2.Name = "lblStep2";
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = null;
            this.btnClose.AccessibleName = null;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackgroundImage = null;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = null;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lblProblem
            // 
            this.lblProblem.AccessibleDescription = null;
            this.lblProblem.AccessibleName = null;
            resources.ApplyResources(this.lblProblem, "lblProblem");
            this.lblProblem.Name = "lblProblem";
            // 
            // lblLink
            // 
            this.lblLink.AccessibleDescription = null;
            this.lblLink.AccessibleName = null;
            resources.ApplyResources(this.lblLink, "lblLink");
            this.lblLink.Font = null;
            this.lblLink.Name = "lblLink";
            this.lblLink.TabStop = true;
            this.lblLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink_LinkClicked);
            // 
            // FormGME
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblLink);
            this.Controls.Add(this.lblProblem);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblStep2);
            this.Controls.Add(this.lblStep1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.Name = "FormGME";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblProblem;
        private System.Windows.Forms.LinkLabel lblLink;
    }
}
