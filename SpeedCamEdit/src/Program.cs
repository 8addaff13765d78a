/*
 * Starts the editor and holds its per-user settings. Main sets the UI language from the stored
 * Language setting, builds the main form, opens a file named on the command line and runs the
 * message loop. Once the form exists, ExitGME is called whether the run ends normally or by an
 * exception. Any escaping exception becomes an error box. The settings methods share one registry
 * key that is opened or created on first use and then reused, and booleans are stored as the
 * integers 1 and 0.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace SpeedCamEdit
{
	static class Program
	{
        /// <summary>
        /// Null until the first setting is read or written; _InitSettings fills it once.
        /// </summary>
        private static RegistryKey m_pKeySettings = null;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            try
            {
		        Application.EnableVisualStyles();
			    Application.SetCompatibleTextRenderingDefault(false);

                // Set before the main form is created so its resource strings load in this
                // culture; with no stored Language value the culture is Russian.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Program.GetSetting("Language", "ru"));

                FormMain frmMain = new FormMain();
                try
                {
                    if (frmMain.IsOK())
                    {
                        if (args.Length > 0)
                            frmMain.FileOpen(args[0], false);
                        Application.Run(frmMain);
                    }
                }
                catch (System.Exception)
                {
                    frmMain.ExitGME();
                    // Rethrown after ExitGME so the outer handlers below still report the error.
                    throw;
                }

                // Also reached when IsOK is false and the message loop never ran.
                frmMain.ExitGME();
            }
            catch (COMException exception)
            {
                if (exception.ErrorCode == -2147221163) // Invalid Class String
                    MessageBox.Show("Exception occured: " + exception.Message + '\n' + '\n' +
                        Properties.Resources.strReinstallGME, "SpeedCamEdit", MessageBoxButtons.OK, 
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.ServiceNotification);
                else
                    MessageBox.Show("Exception occured: " + exception.Message, "SpeedCamEdit", MessageBoxButtons.OK, 
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 
                        MessageBoxOptions.ServiceNotification);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("Exception occured: " + exception.Message, "SpeedCamEdit", MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.ServiceNotification);
            }
		}

        private static void _InitSettings()
        {
            if (m_pKeySettings != null)
                return;
            // Opened writable so SaveSetting can store values; a missing key is created instead.
            m_pKeySettings = Registry.CurrentUser.OpenSubKey(@"Software\FENRELOR\SpeedCamEdit", true);
            if (m_pKeySettings == null)
                m_pKeySettings = Registry.CurrentUser.CreateSubKey(@"Software\FENRELOR\SpeedCamEdit");
        }

        public static string GetSetting(string _strName, string _strDefValue)
        {
            _InitSettings();
            object   p = m_pKeySettings.GetValue(_strName);
            if (p == null)
                return _strDefValue;
            return (string)p;
        }
        public static void SaveSetting(string _strName, string _strValue)
        {
            _InitSettings();
            m_pKeySettings.SetValue(_strName, _strValue);
        }
        public static int GetSetting(string _strName, int _nDefValue)
        {
            _InitSettings();
            object   p = m_pKeySettings.GetValue(_strName);
            if (p == null)
                return _nDefValue;
            // The stored value must be an integer; a value of another type under the same name
            // makes this cast throw.
            return (int)p;
        }
        public static void SaveSetting(string _strName, int _nValue)
        {
            _InitSettings();
            m_pKeySettings.SetValue(_strName, _nValue);
        }
        public static bool GetSetting(string _strName, bool _bDefValue)
        {
            // Example: with no stored value and a default of true, the int overload receives 1 and
            // returns 1, so the result is true.
            return GetSetting(_strName, _bDefValue ? 1 : 0) != 0;
        }
        public static void SaveSetting(string _strName, bool _bValue)
        {
            SaveSetting(_strName, _bValue ? 1 : 0);
        }
    }
}
