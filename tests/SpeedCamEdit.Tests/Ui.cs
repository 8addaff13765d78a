/*
 * Runs the program's real main window for tests and operates it through named menu items. Start
 * resets the static Document state and the clipboard flag, then shows a FormMain. Stop clears undo
 * and the document before closing it. Because that state is static, the assembly attribute runs
 * tests one after another. A modal dialog or message box blocks the click that opens it, so the
 * Answer helpers arm a WinForms timer beforehand. Its ticks still run inside the dialog's own
 * message loop, where the helper finds the dialog among the open forms and operates it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using HostView = GPSMapEdit.HostView;
using SpeedCamEdit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// Each test gets its own main window, closed after it.
    /// </summary>
    public abstract class WindowTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs before a derived constructor, so a derived test's constructor
        /// already has a shown window to work with.
        /// </summary>
        protected FormMain m_form = Ui.Start();

        public void Dispose()
        {
            Ui.Stop(m_form);
        }
    }

    /// <summary>
    /// Starts the program's main window as Program.Main does and drives it through its own menus.
    /// </summary>
    static class Ui
    {
        public const string Header = "IDX,X,Y,TYPE,SPEED,DirType,Direction";

        public static FormMain Start()
        {
            // The shared state is reset before the window is created, so each new window starts
            // from an empty, unmodified document.
            Document.Current = new Document();
            Document.bModified = false;
            ClipboardViewer.bValid = false;
            FormMain form = new FormMain();
            form.Show();
            Pump();
            return form;
        }

        public static void Stop(FormMain _form)
        {
            Pump();
            // The undo history and document are dropped here so that nothing from one test reaches
            // the next.
            UndoRedoStack.Clear();
            Document.Current = new Document();
            Document.bModified = false;
            _form.ExitGME();
            _form.Close();
            _form.Dispose();
        }

        /// <summary>
        /// Lets the worker threads' Invoke calls and posted messages through.
        /// </summary>
        public static void Pump(int _ms = 300)
        {
            // Waits a fixed wall time, 300 ms by default, handling messages about every 5 ms. It
            // does not wait for any condition, so work taking longer than _ms is not covered.
            DateTime end = DateTime.Now.AddMilliseconds(_ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static HostView View(FormMain _form)
        {
            return _form.Controls.OfType<HostView>().Single();
        }

        public static ToolStripMenuItem Item(FormMain _form, string _strName)
        {
            // Searches only the direct drop-down items of each top-level menu, so an item inside a
            // nested submenu is not found and ends in the ArgumentException below.
            foreach (ToolStripMenuItem menu in _form.MainMenuStrip.Items)
            {
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    if (item.Name == _strName)
                    {
                        return (ToolStripMenuItem)item;
                    }
                }
            }
            throw new ArgumentException(_strName);
        }

        public static void Click(FormMain _form, string _strName)
        {
            Item(_form, _strName).PerformClick();
            Pump();
        }

        public static string WriteFile(params string[] _lines)
        {
            // The file gets the header line, then the given lines, with CRLF after each line
            // including the last, encoded in code page 1251.
            string strFile = Path.GetTempFileName();
            File.WriteAllText(strFile, Header + "\r\n" + string.Join("\r\n", _lines) + "\r\n", Encoding.GetEncoding(1251));
            return strFile;
        }

        /// <summary>
        /// Answers the next modal window of type T, found among the open forms while it is shown.
        /// </summary>
        public static void Answer<T>(Action<T> _answer) where T : Form
        {
            // Ticks every 50 ms until a visible modal T appears. The timer is stopped before
            // _answer runs, so it answers only one window. With T as Form, any visible modal form
            // matches.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                T frm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
                if (frm != null)
                {
                    timer.Stop();
                    _answer(frm);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box with the button whose text holds _strButton; returns a
        /// holder for the box's text.
        /// </summary>
        public static StringBuilder AnswerMessageBox(string _strButton)
        {
            StringBuilder text = new StringBuilder();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                // The box is matched by its runtime type name and its text is read from a
                // non-public field through reflection. The button is chosen by text with '&'
                // mnemonic marks removed, and Contains allows a partial match.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    timer.Stop();
                    text.Append(box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                    box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "").Contains(_strButton)).PerformClick();
                }
            };
            timer.Start();
            // The builder is still empty on return and is filled only when the box is found, so
            // callers read it after the click that shows the box.
            return text;
        }

        /// <summary>
        /// Types the file name into the next file dialog and presses its Open or Save button.
        /// </summary>
        public static void AnswerFileDialog(string _strFileName)
        {
            Answer<Form>(f =>
            {
                Control[] all = AllControls(f).ToArray();
                // The file name box is taken to be the first control whose type is exactly
                // ComboBox in DropDown style. The button must read exactly Open or Save once '&'
                // marks are removed.
                all.OfType<ComboBox>().First(cb => cb.GetType() == typeof(ComboBox) && cb.DropDownStyle == ComboBoxStyle.DropDown).Text = _strFileName;
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            });
        }

        /// <summary>
        /// Depth-first, yielding each control before its own children.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> AllControls(Control _parent)
        {
            foreach (Control c in _parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                {
                    yield return child;
                }
            }
        }

        public static T Control<T>(Form _form, string _strName) where T : System.Windows.Forms.Control
        {
            // Searches all nested children. Single throws when no control, or more than one, has
            // the name.
            return (T)_form.Controls.Find(_strName, true).Single();
        }
    }
}
