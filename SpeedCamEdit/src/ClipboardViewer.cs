/*
 * Puts the window whose handle it receives into the clipboard viewer chain and filters that
 * window's messages. Two chain messages are handled here and passed on to the next viewer, and
 * every other message goes to the supplied handler. On one of them the clipboard is test-parsed,
 * and the shared bValid flag records whether its text reads as speed cameras. The main menu is
 * refreshed only when that flag flips.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SpeedCamEdit
{
    class ClipboardViewer
    {
        public delegate void WndProc_d(ref Message _msg);

        public static bool bValid = false;

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        protected static extern int SetClipboardViewer(int hWndNewViewer);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        IntPtr m_handle = IntPtr.Zero;
        IntPtr m_nextClipboardViewer = IntPtr.Zero;

        public ClipboardViewer(IntPtr _handle)
        {
            m_handle = _handle;
            // The returned handle is the next viewer in the chain, kept so messages can be
            // forwarded to it.
            m_nextClipboardViewer = (IntPtr)SetClipboardViewer((int)_handle);
        }
        public void WndProc(WndProc_d _wndProc_d, ref Message _msg)
        {
            List<SpeedCam> lstCams = new List<SpeedCam>();
            bool bValid0 = bValid;

            switch (_msg.Msg)
            {
                case 0x308:
                    // Only the first line is parsed, which is enough to set bValid; the parsed
                    // list is thrown away.
                    bValid = Clipboard2Speedcams(1, ref lstCams);
                    SendMessage(m_nextClipboardViewer, _msg.Msg, _msg.WParam, _msg.LParam);
                    break;
                case 0x30d:
                    // When WParam matches the stored next viewer, LParam replaces it and the
                    // message is not forwarded.
                    if (_msg.WParam == m_nextClipboardViewer)
                        m_nextClipboardViewer = _msg.LParam;
                    else
                        SendMessage(m_nextClipboardViewer, _msg.Msg, _msg.WParam, _msg.LParam);
                    break;
                default:
                    _wndProc_d(ref _msg);
                    break;
            }

            if (bValid0 != bValid)
                FormMain.Current.UpdateMenu();
        }
        public static bool Clipboard2Speedcams(int _nLinesToPaste, ref List<SpeedCam> _lstCams)
        {
            bool bValid = Clipboard.ContainsText();
            if (bValid)
            {
                _lstCams = new List<SpeedCam>();
                string sClipboard = Clipboard.GetText();
                string[] asLines = sClipboard.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Zero or less means every line. Splitting on CR and LF separately with empty
                // entries removed drops blank lines, so "a\r\n\r\nb" gives two lines, and asking
                // for 3 then returns false.
                int nLinesToPaste = _nLinesToPaste > 0 ? _nLinesToPaste : asLines.Length;
                if (nLinesToPaste <= asLines.Length)
                {
                    for (int i = 0; i < nLinesToPaste; i++)
                    {
                        try
                        {
                            System.Collections.ArrayList lstErrors = new System.Collections.ArrayList();
                            SpeedCam sc = new SpeedCam();
                            FormMain.Current.UnserializeSpeedCam(asLines[i], sc, ref lstErrors);
                            // A bad line makes the result false, but the loop goes on, so the list
                            // still gets the lines that did parse.
                            if (lstErrors.Count == 0)
                                _lstCams.Add(sc);
                            else
                                bValid = false;
                        }
                        catch
                        {
                            bValid = false;
                        }
                    }
                }
                else
                    bValid = false;
            }

            return bValid;
        }
    }
}
