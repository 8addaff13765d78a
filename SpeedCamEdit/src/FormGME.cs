/*
 * Dialog whose link label starts its own text through the shell when clicked.
 */
namespace SpeedCamEdit
{
    public partial class FormGME : System.Windows.Forms.Form
    {
        public FormGME()
        {
            InitializeComponent();
        }

        private void lblLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(lblLink.Text);
        }
    }
}
