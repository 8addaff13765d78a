// Stand-in for the map host program (its application object), which is reached through COM on
// Windows. Off Windows there is no COM, so the interop assembly compiles this class in and
// Application's CoClass names it. It is a plain host: one view, a status bar, a background map
// file that is read but not drawn, and position text in decimal degrees. It is never registered.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace GPSMapEdit
{
    public class HostApplication : Application
    {
        private HostView m_View;
        private HostStatusBar m_StatusBar = new HostStatusBar();
        private IApplicationEventsSink m_pSink;

        public string Version
        {
            get { return "1.1.0.0"; }
        }

        public StatusBar StatusBar
        {
            get { return m_StatusBar; }
        }

        /// <summary>
        /// The stand-in is never registered, so what the program keeps for registered hosts stays
        /// closed.
        /// </summary>
        public bool IsRegistered
        {
            get { return false; }
        }

        /// <summary>
        /// The view becomes a child control of the window whose handle is given; the developer key
        /// is not judged.
        /// </summary>
        public View ConnectView(string strDeveloperKey, int hWndParent)
        {
            Control parent = Control.FromHandle(new IntPtr(hWndParent));
            if (parent == null)
            {
                return null;
            }
            m_View = new HostView();
            parent.Controls.Add(m_View);
            return m_View;
        }

        public View GetView(string strDeveloperKey)
        {
            return m_View;
        }

        public void _Advise(IApplicationEventsSink pSink)
        {
            m_pSink = pSink;
        }

        /// <summary>
        /// An empty name asks for the file first; the file is then read with status and progress
        /// reported, and the sink learns whether it could be read.
        /// </summary>
        public void Open(string strFileName, bool bAdd, bool bWait)
        {
            if (strFileName == "")
            {
                strFileName = (string)m_View.Invoke(new Func<string>(AskFileName));
                if (strFileName == null)
                {
                    return;
                }
            }
            if (bWait)
            {
                Load(strFileName);
            }
            else
            {
                new Thread(() => Load(strFileName)).Start();
            }
        }

        private string AskFileName()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "All files (*.*)|*.*";
            return dlg.ShowDialog(m_View.Parent) == DialogResult.OK ? dlg.FileName : null;
        }

        private void Load(string strFileName)
        {
            string strName = System.IO.Path.GetFileName(strFileName);
            try
            {
                using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] buffer = new byte[64 * 1024];
                    long lRead = 0;
                    int n;
                    m_StatusBar.ReportStatus("Loading " + strName + "...");
                    while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lRead += n;
                        m_StatusBar.ReportProgress((int)(lRead * 100 / Math.Max(fs.Length, 1)));
                    }
                    m_StatusBar.ReportStatus(strName + ": " + lRead + " bytes read");
                    m_StatusBar.ReportProgress(0);
                }
            }
            catch (Exception ex)
            {
                m_StatusBar.ReportStatus(ex.Message);
                if (m_pSink != null)
                {
                    m_pSink.OnFileLoadFailed();
                }
                return;
            }
            m_View.MapName = strName;
            if (m_pSink != null)
            {
                m_pSink.OnFileLoaded();
            }
        }

        public void Close()
        {
            m_View.MapName = null;
        }

        /// <summary>
        /// The stand-in never changes the map, so there is no modified flag to reset.
        /// </summary>
        public void ResetModified()
        {
        }

        public void Exit()
        {
            if (m_View != null && !m_View.IsDisposed && m_View.Parent != null)
            {
                m_View.Parent.Controls.Remove(m_View);
            }
            m_View = null;
        }

        public void ShowAboutBox(int hWndParent)
        {
            MessageBox.Show(Control.FromHandle(new IntPtr(hWndParent)),
                "Map host stand-in " + Version + ": a plain view of cursors for programs that drive the map host.",
                "About the map host");
        }

        public string PositionToString(double Latitude, double Longitude, PositionFormat Fmt)
        {
            return Latitude.ToString("F6", CultureInfo.InvariantCulture) + " " + Longitude.ToString("F6", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads two decimal numbers, latitude first, separated by spaces or a comma.
        /// </summary>
        public bool StringToPosition(string strPosition, ref double Latitude, ref double Longitude)
        {
            string[] parts = strPosition.Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            double lat, lon;
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                || Math.Abs(lat) > 90 || Math.Abs(lon) > 180)
            {
                return false;
            }
            Latitude = lat;
            Longitude = lon;
            return true;
        }

        public void MinimizeWindow() { throw new NotSupportedException(); }
        public void RestoreWindow() { throw new NotSupportedException(); }
        public void SaveAs(string strFileName, string strFormat) { throw new NotSupportedException(); }
        public void ShowActivationBox(int hWndParent) { throw new NotSupportedException(); }
        public string LastOpenedFile(int lIndex) { throw new NotSupportedException(); }
        public void LoadMapSkin(string strPath, bool Day) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Stand-in for the map host's status bar: it hands status text and progress to the sink.
    /// </summary>
    public class HostStatusBar : StatusBar
    {
        private IStatusEventsSink m_pSink;

        public void _Advise(IStatusEventsSink pSink)
        {
            m_pSink = pSink;
        }

        internal void ReportStatus(string strStatus)
        {
            if (m_pSink != null)
            {
                m_pSink.OnStatus(strStatus);
            }
        }

        internal void ReportProgress(int lProgress)
        {
            if (m_pSink != null)
            {
                m_pSink.OnProgress(lProgress);
            }
        }
    }
}
