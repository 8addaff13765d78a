/*
 * About dialog showing the build from ProductVersion, with a button that asks the main form to
 * show GPSMapEdit's about box, owned by this window.
 */
using System;

namespace SpeedCamEdit {
    public partial class FormAbout : System.Windows.Forms.Form {
        public FormAbout() {
            InitializeComponent();
            lblBuild.Text = "Build " + ProductVersion;
        }

        private void btnOK_Click(object sender, EventArgs e) {
            Close();
        }

        private void btnAboutGPSMapEdit_Click(object sender, EventArgs e) {
            FormMain.Current.AboutGPSMapEdit(Handle.ToInt32());
        }
    }
}
