/*
 * Checks start-up, Open, Add, Save, Save As, Close, Exit and the camera-line reader through the
 * main window. Files come from Ui.WriteFile, which puts Ui.Header before the given lines. Dialogs
 * and message boxes are answered in advance with Ui.Answer, Ui.AnswerFileDialog and
 * Ui.AnswerMessageBox. A camera line holds index, longitude x, latitude y, type, speed, direction
 * type and bearing, with an optional comment after a space.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SpeedCamEdit;
using Xunit;
using HostCursor = GPSMapEdit.HostCursor;
using HostView = GPSMapEdit.HostView;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// Start, the file jobs and the camera-line reader, through the main window.
    /// </summary>
    public class FileTests : WindowTests
    {
        [Fact]
        public void Start_connects_the_view_and_opens_a_file_with_one_cursor_per_accepted_line()
        {
            // Before any file is loaded, the window must already report IsOK and keep Save As
            // disabled.
            Assert.True(m_form.IsOK());
            Assert.False(Ui.Item(m_form, "menuFileSaveAs").Enabled);

            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0", "2,30.25,59.75,101,40,1,90"), false);
            Ui.Pump();

            Assert.Equal(2, Document.Current.Items());
            HostView view = Ui.View(m_form);
            for (int i = 0; i < 2; i++)
            {
                SpeedCam sc = Document.Current.Item(i);
                // Each cursor carries its camera's y as latitude and x as longitude, and after
                // loading every camera falls inside the view.
                HostCursor c = (HostCursor)view.FindCursorByID(FormMain.Idx2CursorId(i));
                Assert.Equal(sc.y, c.Latitude);
                Assert.Equal(sc.x, c.Longitude);
                int x = 0, y = 0;
                view.ConvertPosition2View(sc.y, sc.x, ref x, ref y);
                Assert.InRange(x, 0, view.Width);
                Assert.InRange(y, 0, view.Height);
            }
            Assert.True(Ui.Item(m_form, "menuFileSaveAs").Enabled);
        }

        [Fact]
        public void The_reader_warns_of_bad_fields_and_rejects_lines_without_a_position_or_speed()
        {
            FormMessageLog log = null;
            // Keeps the log form for reading its list, then closes it so FileOpen can return.
            Ui.Answer<FormMessageLog>(f => { log = f; Ui.Control<Button>(f, "btnClose").PerformClick(); });
            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,7,60,5,400", "2,200,55.5,1,60,0,0", "3,37.5,55.5", "", "4,37.5,55.5,1,60,1,360 ok"), false);
            Ui.Pump();

            Assert.Equal(2, Document.Current.Items());
            Assert.Equal(0, Document.Current.Item(0).nDirType);
            Assert.Equal(360, Document.Current.Item(1).nBearing);
            Assert.Equal("ok", Document.Current.Item(1).strComment);
            string[] messages = Ui.Control<ListView>(log, "lvMessages").Items.Cast<ListViewItem>()
                .Select(it => it.SubItems[1].Text + " " + it.SubItems[2].Text).ToArray();
            Assert.Contains("2 Incorrect camera type (7)", messages);
            Assert.Contains("2 Incorrect direction type, expected 0, 1 or 2; 0 is used (5)", messages);
            Assert.Contains("2 Incorrect direction, expected 0 to 359 (400)", messages);
            Assert.Contains("3 Incorrect longitude (X): the line is skipped (200)", messages);
            Assert.Contains("4 Fewer than five fields: the line is skipped", messages);
            Assert.True(Ui.Item(m_form, "menuFileMessageLog").Enabled);
        }

        [Fact]
        public void Add_merges_a_second_file_as_one_undoable_step()
        {
            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0"), false);
            // The second call adds rather than replaces, and the added cameras keep their own
            // indexes, so item 1 has index 7.
            m_form.FileOpen(Ui.WriteFile("7,30.5,59.5,2,90,0,0", "8,30.6,59.6,2,90,0,0"), true);
            Ui.Pump();
            Assert.Equal(3, Document.Current.Items());
            Assert.Equal(7, Document.Current.Item(1).nIdx);
            Assert.False(Ui.View(m_form).FindCursorByID(3).Hidden);

            Ui.Click(m_form, "menuEditUndo");
            Assert.Equal(1, Document.Current.Items());
            Assert.True(Ui.View(m_form).FindCursorByID(3).Hidden);
            Ui.Click(m_form, "menuEditRedo");
            Assert.Equal(3, Document.Current.Items());

            string strNotAList = Path.GetTempFileName();
            // A file without the header is refused with a message box; the earlier add is still
            // unsaved, so the document stays modified.
            File.WriteAllText(strNotAList, "no header\r\n1,37.5,55.5,1,60,0,0\r\n");
            Ui.AnswerMessageBox("OK");
            m_form.FileOpen(strNotAList, true);
            Assert.True(Document.bModified);
        }

        [Fact]
        public void Save_writes_the_kept_cameras_in_code_page_1251_and_Close_asks_first()
        {
            // The first camera's non-ASCII comment only reads back correctly if the file is
            // written in code page 1251.
            string strFile = Ui.WriteFile("1,37.5,55.5,1,60,0,0 \u041a\u0430\u043c\u0435\u0440\u0430", "2,37.6,55.6,2,90,1,45");
            m_form.FileOpen(strFile, false);
            GPSMapEdit.ICursor c = null;
            m_form.GetCursor(2, ref c);
            m_form.SelectCursor(c, true);
            Ui.Click(m_form, "menuEditDelete");
            Assert.True(Ui.Item(m_form, "menuFileSave").Enabled);

            Ui.Click(m_form, "menuFileSave");
            // Save writes the header and only the kept camera, with coordinates at six decimals.
            Assert.Equal(new[] { Ui.Header, "1,37.500000,55.500000,1,60,0,0 \u041a\u0430\u043c\u0435\u0440\u0430" },
                File.ReadAllLines(strFile, Encoding.GetEncoding(1251)));
            Assert.False(Document.bModified);

            // Undoing the delete marks the document changed again, so Close asks first; Cancel
            // keeps both cameras.
            Ui.Click(m_form, "menuEditUndo");
            StringBuilder question = Ui.AnswerMessageBox("Cancel");
            Ui.Click(m_form, "menuFileClose");
            Assert.Equal("The camera list has been changed. Save the changes?", question.ToString());
            Assert.Equal(2, Document.Current.Items());

            // No closes without saving: the cursors go, and the file keeps its header and one
            // camera.
            Ui.AnswerMessageBox("No");
            Ui.Click(m_form, "menuFileClose");
            Assert.True(Document.Current.Empty());
            Assert.Null(Ui.View(m_form).FindCursorByID(1));
            Assert.Equal(2, File.ReadAllLines(strFile).Length);
        }

        [Fact]
        public void Save_to_or_Add_from_a_path_that_is_a_folder_says_so_and_keeps_the_changes()
        {
            string strFile = Ui.WriteFile("1,37.5,55.5,1,60,0,0");
            m_form.FileOpen(strFile, false);
            // A folder now stands at the file's path, so both the save and the later add fail to
            // open it.
            File.Delete(strFile);
            Directory.CreateDirectory(strFile);
            GPSMapEdit.ICursor c = null;
            m_form.GetCursor(1, ref c);
            m_form.SelectCursor(c, true);
            Ui.Click(m_form, "menuEditDelete");

            StringBuilder error = Ui.AnswerMessageBox("OK");
            Ui.Click(m_form, "menuFileSave");
            Assert.StartsWith("The file could not be opened: ", error.ToString());
            Assert.True(Document.bModified);

            error = Ui.AnswerMessageBox("OK");
            m_form.FileOpen(strFile, true);
            Assert.StartsWith("The file could not be opened: ", error.ToString());
        }

        [Fact]
        public void Open_and_Save_As_take_their_file_names_from_the_dialogs_and_Exit_closes()
        {
            string strFile = Ui.WriteFile("1,37.5,55.5,1,60,0,0");
            Ui.AnswerFileDialog(strFile);
            Ui.Click(m_form, "menuFileOpen");
            Assert.Equal(1, Document.Current.Items());
            // The title is the file path plus " - SpeedCamEdit", and it follows the file through
            // Save As.
            Assert.Equal(strFile + " - SpeedCamEdit", m_form.Text);

            string strCopy = strFile + ".copy.txt";
            Ui.AnswerFileDialog(strCopy);
            Ui.Click(m_form, "menuFileSaveAs");
            Assert.Equal(new[] { Ui.Header, "1,37.500000,55.500000,1,60,0,0" }, File.ReadAllLines(strCopy));
            Assert.Equal(strCopy + " - SpeedCamEdit", m_form.Text);

            Ui.Click(m_form, "menuFileExit");
            Assert.False(m_form.Visible);
        }

        [Fact]
        public void Message_Log_menu_shows_the_warnings_of_the_last_load()
        {
            Ui.Answer<FormMessageLog>(f => Ui.Control<Button>(f, "btnClose").PerformClick());
            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0", "2,37.5"), false);
            Ui.Pump();
            int nItems = 0;
            Ui.Answer<FormMessageLog>(f => { nItems = Ui.Control<ListView>(f, "lvMessages").Items.Count; Ui.Control<Button>(f, "btnClose").PerformClick(); });
            Ui.Click(m_form, "menuFileMessageLog");
            // The log of the last load is shown again from the menu; a later clean load turns the
            // Message Log item off.
            Assert.Equal(2, nItems);

            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0"), false);
            Assert.False(Ui.Item(m_form, "menuFileMessageLog").Enabled);
        }
    }
}
