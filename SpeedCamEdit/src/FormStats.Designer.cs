namespace SpeedCamEdit
{
    partial class FormStats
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStats));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dgvStatistics = new System.Windows.Forms.DataGridView();
            this.clmnIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.clmnTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnNumItems = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStatistics)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "SpeedCam.ico");
            this.imageList1.Images.SetKeyName(1, "SpeedCam2.ico");
            this.imageList1.Images.SetKeyName(2, "SpeedCam4.ico");
            this.imageList1.Images.SetKeyName(3, "SpeedCam5.ico");
            this.imageList1.Images.SetKeyName(4, "Warn106.ico");
            this.imageList1.Images.SetKeyName(5, "Speed5.ico");
            this.imageList1.Images.SetKeyName(6, "Speed20.ico");
            this.imageList1.Images.SetKeyName(7, "Speed30.ico");
            this.imageList1.Images.SetKeyName(8, "Speed40.ico");
            this.imageList1.Images.SetKeyName(9, "Speed50.ico");
            this.imageList1.Images.SetKeyName(10, "Speed60.ico");
            this.imageList1.Images.SetKeyName(11, "Speed70.ico");
            this.imageList1.Images.SetKeyName(12, "Speed80.ico");
            this.imageList1.Images.SetKeyName(13, "Speed90.ico");
            this.imageList1.Images.SetKeyName(14, "Speed100.ico");
            this.imageList1.Images.SetKeyName(15, "Speed110.ico");
            this.imageList1.Images.SetKeyName(16, "Unknown.ico");
            this.imageList1.Images.SetKeyName(17, "Warn102.ico");
            this.imageList1.Images.SetKeyName(18, "Warn103.ico");
            this.imageList1.Images.SetKeyName(19, "Warn104.ico");
            this.imageList1.Images.SetKeyName(20, "Warn105.ico");
            // 
            // dgvStatistics
            // 
            this.dgvStatistics.AllowUserToAddRows = false;
            this.dgvStatistics.AllowUserToDeleteRows = false;
            this.dgvStatistics.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvStatistics.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvStatistics.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvStatistics.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnIcon,
            this.clmnTypeName,
            this.clmnNumItems});
            resources.ApplyResources(this.dgvStatistics, "dgvStatistics");
            this.dgvStatistics.Name = "dgvStatistics";
            this.dgvStatistics.ReadOnly = true;
            this.dgvStatistics.RowHeadersVisible = false;
            // 
            // clmnIcon
            // 
            resources.ApplyResources(this.clmnIcon, "clmnIcon");
            this.clmnIcon.Name = "clmnIcon";
            this.clmnIcon.ReadOnly = true;
            // 
            // clmnTypeName
            // 
            this.clmnTypeName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.clmnTypeName, "clmnTypeName");
            this.clmnTypeName.Name = "clmnTypeName";
            this.clmnTypeName.ReadOnly = true;
            // 
            // clmnNumItems
            // 
            this.clmnNumItems.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.clmnNumItems, "clmnNumItems");
            this.clmnNumItems.Name = "clmnNumItems";
            this.clmnNumItems.ReadOnly = true;
            this.clmnNumItems.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FormStats
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgvStatistics);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormStats";
            ((System.ComponentModel.ISupportInitialize)(this.dgvStatistics)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.DataGridView dgvStatistics;
        private System.Windows.Forms.DataGridViewImageColumn clmnIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnTypeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnNumItems;
    }
}
