/*
 * Each test starts from a four-camera file opened in the constructor, in which the second and
 * third lines are identical. The tests then drive the View, Tools, Statistics, Edit and Help
 * commands and check both the document and the map view. Every dialog is answered by a handler
 * armed before the click that opens it, because the click does not return until the dialog closes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SpeedCamEdit;
using Xunit;
using ICursor = GPSMapEdit.ICursor;
using IViewEventsSink = GPSMapEdit.IViewEventsSink;
using Tool = GPSMapEdit.Tool;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// The View, Tools and Help menus and the properties dialog.
    /// </summary>
    public class ViewTests : WindowTests
    {
        public ViewTests()
        {
            m_form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0", "2,37.6,55.6,101,50,1,45", "2,37.6,55.6,101,50,1,45", "4,37.7,55.7,101,65,2,0"), false);
            Ui.Pump();
        }

        [Fact]
        public void Zoom_in_and_out_halve_and_double_the_scale()
        {
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            // Positions are passed y first, then x, so 55.5, 37.5 is the first camera.
            Ui.View(m_form).ConvertPosition2View(55.5, 37.5, ref x1, ref y1);
            Ui.View(m_form).ConvertPosition2View(55.7, 37.7, ref x2, ref y2);
            Ui.Click(m_form, "menuViewZoomIn");
            int x3 = 0, y3 = 0, x4 = 0, y4 = 0;
            Ui.View(m_form).ConvertPosition2View(55.5, 37.5, ref x3, ref y3);
            Ui.View(m_form).ConvertPosition2View(55.7, 37.7, ref x4, ref y4);
            // Zooming in should double the screen distance between the two cameras, within 2
            // pixels for rounding. For example, 100 pixels before gives 198 to 202 after.
            Assert.InRange(x4 - x3, 2 * (x2 - x1) - 2, 2 * (x2 - x1) + 2);
            Ui.Click(m_form, "menuViewZoomOut");
            // After zooming out, the distance must be back within 1 pixel of the first measure.
            Ui.View(m_form).ConvertPosition2View(55.7, 37.7, ref x4, ref y4);
            Ui.View(m_form).ConvertPosition2View(55.5, 37.5, ref x3, ref y3);
            Assert.InRange(x4 - x3, x2 - x1 - 1, x2 - x1 + 1);
        }

        [Fact]
        public void Grid_and_tools_follow_their_menu_items()
        {
            // The test reads the current grid state rather than assuming a default, so it holds
            // whichever way the grid starts.
            bool bGrid = Ui.View(m_form).ShowGridLines;
            Ui.Click(m_form, "menuViewShowGrid");
            Assert.Equal(!bGrid, Ui.View(m_form).ShowGridLines);
            Assert.Equal(!bGrid, Ui.Item(m_form, "menuViewShowGrid").Checked);

            Ui.Click(m_form, "menuToolsZoom");
            Assert.Equal(Tool.toolZoom, Ui.View(m_form).Tool);
            Assert.True(Ui.Item(m_form, "menuToolsZoom").Checked);
            Ui.Click(m_form, "menuToolsDragMap");
            Assert.Equal(Tool.toolDragMap, Ui.View(m_form).Tool);
        }

        [Fact]
        public void Google_Maps_is_refused_while_the_host_is_unregistered()
        {
            StringBuilder text = Ui.AnswerMessageBox("OK");
            Ui.Click(m_form, "menuViewShowGoogleMaps");
            Assert.Equal("Google Maps can be shown only while the map host is registered.", text.ToString());
            Assert.False(Ui.View(m_form).ShowGoogleMaps);
        }

        [Fact]
        public void Statistics_count_cameras_by_type_speed_and_direction_type_and_give_an_unknown_type_its_row()
        {
            // Armed before this FileOpen so that the message log window it shows is closed. The
            // added camera joins the four already open, which makes five.
            Ui.Answer<FormMessageLog>(f => Ui.Control<Button>(f, "btnClose").PerformClick());
            m_form.FileOpen(Ui.WriteFile("5,37.6,55.7,7,60,1,90"), true);
            Ui.Pump();
            string[][] rows = null;
            string[] headers = null;
            Ui.Answer<FormStats>(f =>
            {
                DataGridView grid = Ui.Control<DataGridView>(f, "dgvStatistics");
                headers = grid.Columns.Cast<DataGridViewColumn>().Skip(1).Select(c => c.HeaderText).ToArray();
                // Skip(1) drops the first grid column from both headers and cells. Concatenating
                // with an empty string turns an empty cell into "".
                rows = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => "" + c.Value).ToArray()).ToArray();
                // Rendering the grid into a bitmap while the dialog is open makes its drawing code
                // run.
                grid.DrawToBitmap(new System.Drawing.Bitmap(grid.Width, grid.Height), grid.ClientRectangle);
                f.Close();
            });
            Ui.Click(m_form, "menuStatistics");
            Assert.Equal(new[] { "Code", "Type", "Total", "50 km/h", "60 km/h", "Other speeds", "No direction", "One direction", "Both directions" }, headers);
            // Rows follow the type code: 1, then 7, then 101. Type 7 has no name but still gets
            // its own row. For 101, speeds 50, 50 and 65 give 2 at 50 km/h and 1 other, and
            // direction types 1, 1 and 2 give 2 one-direction and 1 both-direction.
            Assert.Equal(new[] { "1", "Fixed speed camera", "1", "", "1", "", "1", "", "" }, rows[0]);
            Assert.Equal(new[] { "7", "", "1", "", "1", "", "", "1", "" }, rows[1]);
            Assert.Equal(new[] { "101", "Speed limit", "3", "2", "", "1", "", "2", "1" }, rows[2]);

            // All five cameras are selected by the cursor IDs that Idx2CursorId maps from indexes
            // 0 to 4. UpdateMenu is called afterwards so the Delete command acts on that
            // selection. After the delete, no camera is counted and the table has no rows.
            m_form.SelectCursors(Enumerable.Range(0, 5).Select(i => Ui.View(m_form).FindCursorByID(FormMain.Idx2CursorId(i))).ToDictionary(c => c.Id, c => (ICursor)c));
            m_form.UpdateMenu();
            Ui.Click(m_form, "menuEditDelete");
            int nRows = -1;
            Ui.Answer<FormStats>(f => { nRows = Ui.Control<DataGridView>(f, "dgvStatistics").Rows.Count; f.Close(); });
            Ui.Click(m_form, "menuStatistics");
            Assert.Equal(0, nRows);
        }

        [Fact]
        public void Remove_duplicates_deletes_the_repeated_camera_undoably()
        {
            // The first copy, item 1, stays. The repeated item 2 is marked deleted and cursor 3 is
            // hidden in the view, and Undo clears the mark again.
            Ui.Click(m_form, "menuRemoveDuplicates");
            Assert.True(Document.Current.Item(2).bDeleted);
            Assert.True(Ui.View(m_form).FindCursorByID(3).Hidden);
            Assert.False(Document.Current.Item(1).bDeleted);
            Ui.Click(m_form, "menuEditUndo");
            Assert.False(Document.Current.Item(2).bDeleted);
        }

        [Fact]
        public void Double_click_with_Select_opens_Properties_and_OK_records_the_change()
        {
            Ui.Click(m_form, "menuToolsSelect");
            ICursor c = null;
            m_form.GetCursor(2, ref c);
            bool bOKWithBadPosition = true;
            string strPosition = null;
            Ui.Answer<FormProps>(f =>
            {
                Ui.Control<NumericUpDown>(f, "nudSpeed").Value = 90;
                Ui.Control<TextBox>(f, "tbxComment").Text = "edited";
                TextBox position = Ui.Control<TextBox>(f, "tbxPosition");
                strPosition = position.Text;
                position.Text = "north";
                // OK is disabled while the position text does not parse. A valid position is typed
                // afterwards so that OK can be pressed.
                bOKWithBadPosition = Ui.Control<Button>(f, "btnOK").Enabled;
                position.Text = "55.65 37.55";
                Ui.Control<Button>(f, "btnOK").PerformClick();
            });
            ((IViewEventsSink)m_form).OnDoubleClick(55.6, 37.6, (GPSMapEdit.Cursor)c);
            Ui.Pump();

            Assert.Equal(90, Document.Current.Item(1).speed);
            Assert.Equal("edited", Document.Current.Item(1).strComment);
            Assert.Equal("55.600000 37.600000", strPosition);
            Assert.False(bOKWithBadPosition);
            // The typed text "55.65 37.55" is read as y, then x, in the same order as the position
            // shown earlier.
            Assert.Equal(55.65, Document.Current.Item(1).y);
            Assert.Equal(37.55, Document.Current.Item(1).x);
            // The undo entry names the change with the item's index in brackets, and Undo restores
            // the old speed of 50.
            Assert.Equal("Modify [#1]", UndoRedoStack.GetUndoName(0));
            Assert.Equal(m_form.GetIcon(101, 90), c.Image);
            Ui.Click(m_form, "menuEditUndo");
            Assert.Equal(50, Document.Current.Item(1).speed);
        }

        [Fact]
        public void About_shows_the_build_and_the_host_about_box()
        {
            string strBuild = null;
            StringBuilder hostText = null;
            // The message box handler is armed inside the About handler, because the host about
            // box opens from the modal About dialog. When that box is closed, OK closes About.
            Ui.Answer<FormAbout>(f =>
            {
                strBuild = Ui.Control<Label>(f, "lblBuild").Text;
                hostText = Ui.AnswerMessageBox("OK");
                Ui.Control<Button>(f, "btnAboutGPSMapEdit").PerformClick();
                Ui.Control<Button>(f, "btnOK").PerformClick();
            });
            Ui.Click(m_form, "menuHelpAbout");
            Assert.StartsWith("Build ", strBuild);
            Assert.StartsWith("Map host stand-in", hostText.ToString());
        }
    }
}
