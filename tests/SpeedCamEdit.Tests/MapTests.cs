/*
 * Exercises map editing with three cameras loaded and the select tool on. Host mouse events go
 * through the window's IViewEventsSink, while the window's own key, mouse and wheel handlers are
 * called by reflection. Camera coordinates are converted to client points of the main window, so
 * drags and insert points are set in pixels and checked back in degrees. Every handler call is
 * followed by a pump so queued window work finishes before the asserts.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SpeedCamEdit;
using Xunit;
using HostCursor = GPSMapEdit.HostCursor;
using HostView = GPSMapEdit.HostView;
using IViewEventsSink = GPSMapEdit.IViewEventsSink;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// Work on the map: the host's mouse events as it sends them, and the window's own key, mouse
    /// and wheel handling.
    /// </summary>
    public class MapTests : WindowTests
    {
        /// <summary>
        /// Field initializers run before any constructor body, so each test instance writes its own
        /// file, which the constructor then opens.
        /// </summary>
        string m_strFile = Ui.WriteFile("1,37.5,55.5,1,60,0,0", "2,37.6,55.6,101,50,1,45", "3,37.7,55.7,2,90,0,0");

        public MapTests()
        {
            m_form.FileOpen(m_strFile, false);
            Ui.Pump();
            Ui.Click(m_form, "menuToolsSelect");
        }

        HostView View
        {
            get { return Ui.View(m_form); }
        }

        HostCursor Cam(int _nIdx)
        {
            return (HostCursor)View.FindCursorByID(FormMain.Idx2CursorId(_nIdx));
        }

        /// <summary>
        /// The camera's place in the main window's client area.
        /// </summary>
        Point FormPoint(HostCursor _c)
        {
            int x = 0, y = 0;
            View.ConvertPosition2View(_c.Latitude, _c.Longitude, ref x, ref y);
            // ConvertPosition2View gives a point in the view; adding the view's Left and Top moves
            // it into the form's client area, where the form's mouse handlers work.
            return new Point(x + View.Left, y + View.Top);
        }

        void Call(string _strMethod, EventArgs _e)
        {
            // Control's OnKeyDown, OnMouseMove and similar handlers are protected, so they are
            // looked up as non-public instance methods and invoked on the form.
            typeof(Control).GetMethod(_strMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_form, new object[] { _e });
            Ui.Pump();
        }

        void Key(Keys _key)
        {
            Call("OnKeyDown", new KeyEventArgs(_key));
            Call("OnKeyUp", new KeyEventArgs(_key));
        }

        /// <summary>
        /// A left press on the camera as the host reports it, with the pointer there.
        /// </summary>
        void LeftDown(HostCursor _c)
        {
            // The screen pointer is placed on the camera too, so Cursor.Position agrees with the
            // host's event.
            Cursor.Position = m_form.PointToScreen(FormPoint(_c));
            ((IViewEventsSink)m_form).OnLeftDown(_c.Latitude, _c.Longitude, _c);
            Ui.Pump();
        }

        [Fact]
        public void Click_selects_one_camera_and_dragging_a_selected_one_moves_the_group_as_one_step_that_undo_gives_back_selected()
        {
            LeftDown(Cam(2));
            // A press and release on an unselected camera leaves only that camera selected.
            Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(new[] { Cam(2).Id }, m_form.SelectedCursors.Keys.ToArray());
            Assert.True(Cam(2).Selected);

            m_form.SelectCursors(new System.Collections.Generic.Dictionary<int, GPSMapEdit.ICursor> { { Cam(0).Id, Cam(0) }, { Cam(1).Id, Cam(1) } });
            Assert.False(Cam(2).Selected);
            double fLon0 = Cam(0).Longitude, fLon1 = Cam(1).Longitude;
            Point pt = FormPoint(Cam(0));
            LeftDown(Cam(0));
            // Moving 40 pixels right is a drag, so both selected cameras shift east by the same
            // longitude delta while latitude stays 55.5.
            pt.Offset(40, 0);
            Call("OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0));
            Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));

            double fDelta = Document.Current.Item(0).x - fLon0;
            Assert.True(fDelta > 0);
            Assert.Equal(fLon1 + fDelta, Document.Current.Item(1).x, 6);
            Assert.Equal(Document.Current.Item(1).x, Cam(1).Longitude, 6);
            Assert.Equal(55.5, Document.Current.Item(0).y, 6);
            Assert.Equal("Move Item(s)", UndoRedoStack.GetUndoName(0));
            Ui.Click(m_form, "menuEditUndo");
            Assert.Equal(fLon0, Cam(0).Longitude);
            Assert.Equal(fLon1, Document.Current.Item(1).x);

            Ui.Click(m_form, "menuEditRedo");
            // Redo then undo again must leave both cameras in place and still selected.
            Ui.Click(m_form, "menuEditUndo");
            Assert.Equal(fLon0, Cam(0).Longitude);
            Assert.True(Cam(0).Selected && Cam(1).Selected);
        }

        [Fact]
        public void A_click_on_a_selected_camera_that_shifts_less_than_the_drag_size_leaves_it_in_place()
        {
            Point pt = FormPoint(Cam(0));
            m_form.SelectCursor(Cam(0), true);
            LeftDown(Cam(0));
            // A release 2 pixels off from a press on a selected camera is not a drag: nothing
            // moves and no undo step exists.
            Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, pt.X + 2, pt.Y + 2, 0));
            Assert.True(Cam(0).Selected);
            Assert.Equal(37.5, Document.Current.Item(0).x);
            Assert.False(UndoRedoStack.CanUndo());
        }

        [Fact]
        public void Esc_clears_the_selection_and_Delete_deletes_it()
        {
            LeftDown(Cam(1));
            Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Key(Keys.Escape);
            Assert.False(m_form.HasSelection());
            Assert.False(Cam(1).Selected);

            LeftDown(Cam(1));
            Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Key(Keys.Delete);
            Assert.True(Document.Current.Item(1).bDeleted);
            Assert.True(Cam(1).Hidden);
        }

        [Fact]
        public void A_selection_rectangle_selects_the_cameras_left_inside_it_and_none_once_the_file_is_closed()
        {
            m_form.SelectCursor(Cam(1), true);
            Key(Keys.Delete);
            // The rectangle spans latitude 55.4 to 55.65 and longitude 37.4 to 37.65. Cameras 0
            // and 1 fall inside and camera 2 at 55.7, 37.7 does not. The deleted camera 1 is
            // passed over, leaving camera 0.
            Document.Current.SelectItemsInRectangle(55.4, 37.4, 55.65, 37.65);
            Assert.Equal(new[] { Cam(0).Id }, m_form.SelectedCursors.Keys.ToArray());

            Ui.AnswerMessageBox("No");
            Ui.Click(m_form, "menuFileClose");
            Document.Current.SelectItemsInRectangle(55.4, 37.4, 55.65, 37.65);
            Assert.False(m_form.HasSelection());
        }

        [Fact]
        public void Insert_creates_a_camera_at_the_mouse_undone_and_redone_as_one_step_and_Cancel_takes_it_back()
        {
            Point pt = FormPoint(Cam(1));
            // The point sits 30 pixels left of camera 1 and 20 below it, so the new camera gets a
            // smaller longitude and latitude.
            pt.Offset(-30, 20);
            Cursor.Position = m_form.PointToScreen(pt);
            Ui.Answer<FormProps>(f =>
            {
                Ui.Control<NumericUpDown>(f, "nudSpeed").Value = 70;
                Ui.Control<Button>(f, "btnOK").PerformClick();
            });
            Key(Keys.Insert);
            Assert.Equal(4, Document.Current.Items());
            Assert.True(Document.Current.Item(3).x < Document.Current.Item(1).x);
            Assert.True(Document.Current.Item(3).y < Document.Current.Item(1).y);
            Assert.Equal(1, Document.Current.Item(3).nType);
            Assert.Equal("Create [#3]", UndoRedoStack.GetUndoName(0));

            Ui.Click(m_form, "menuEditUndo");
            Ui.Click(m_form, "menuFileSave");
            // Undone, the saved file holds the header and three cameras; redone, its fifth line
            // ends with type 1, speed 70, direction type 0 and bearing 0.
            Assert.Equal(4, System.IO.File.ReadAllLines(m_strFile).Length);
            Ui.Click(m_form, "menuEditRedo");
            Ui.Click(m_form, "menuFileSave");
            Assert.EndsWith(",1,70,0,0", System.IO.File.ReadAllLines(m_strFile)[4]);

            Ui.Answer<FormProps>(f => Ui.Control<Button>(f, "btnCancel").PerformClick());
            Key(Keys.Insert);
            // Cancel leaves the new fifth camera deleted and adds no step, so the last undo name
            // is still the first create.
            Assert.True(Document.Current.Item(4).bDeleted);
            Assert.Equal("Create [#3]", UndoRedoStack.GetUndoName(0));
        }

        [Fact]
        public void Arrow_keys_and_the_wheel_scroll_and_numpad_plus_zooms()
        {
            Point before = FormPoint(Cam(1));
            Key(Keys.Right);
            // The right arrow shifts the camera left by 5% of the view width. A wheel step of -120
            // moves it up by 5% of the height. Near allows 2 pixels either way.
            Near(before.X - View.Width * 0.05, FormPoint(Cam(1)).X);
            Call("OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Near(before.Y - View.Height * 0.05, FormPoint(Cam(1)).Y);

            int nDistance = FormPoint(Cam(2)).X - FormPoint(Cam(0)).X;
            Key(Keys.Add);
            // Numpad plus doubles the pixel distance between cameras 0 and 2.
            Near(2 * nDistance, FormPoint(Cam(2)).X - FormPoint(Cam(0)).X);
        }

        static void Near(double _fExpected, int _nActual)
        {
            Assert.InRange(_nActual, _fExpected - 2, _fExpected + 2);
        }

        [Fact]
        public void Properties_dial_click_sets_the_bearing_for_a_directed_camera()
        {
            int nBearing = -1;
            Ui.Answer<FormProps>(f =>
            {
                Ui.Control<ComboBox>(f, "cbxDirType").SelectedIndex = 1;
                PictureBox dial = Ui.Control<PictureBox>(f, "pbBearing");
                int w = dial.ClientRectangle.Width, h = dial.ClientRectangle.Height;
                // A click 20 pixels right of the dial's centre gives a bearing of 90; Apply stores
                // it before Cancel closes the dialog.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dial, new object[] { new MouseEventArgs(MouseButtons.Left, 1, w / 2 + 20, h / 2, 0) });
                nBearing = (int)Ui.Control<NumericUpDown>(f, "nudBearing").Value;
                Ui.Control<Button>(f, "btnApply").PerformClick();
                Ui.Control<Button>(f, "btnCancel").PerformClick();
            });
            ((IViewEventsSink)m_form).OnDoubleClick(Cam(0).Latitude, Cam(0).Longitude, Cam(0));
            Ui.Pump();
            Assert.Equal(90, nBearing);
            Assert.Equal(1, Document.Current.Item(0).nDirType);
            Assert.Equal(90, Document.Current.Item(0).nBearing);
            Assert.True(Cam(0).HasHeading);
        }

        [Fact]
        public void Tool_and_view_options_are_kept_for_the_next_start()
        {
            Ui.Click(m_form, "menuToolsZoom");
            bool bGrid = View.ShowGridLines;
            Ui.Click(m_form, "menuViewShowGrid");
            // After a restart, the zoom tool and the toggled grid setting must come back.
            Ui.Stop(m_form);

            m_form = Ui.Start();
            Assert.Equal(GPSMapEdit.Tool.toolZoom, View.Tool);
            Assert.True(Ui.Item(m_form, "menuToolsZoom").Checked);
            Assert.Equal(!bGrid, View.ShowGridLines);
        }

        [Fact]
        public void A_background_map_file_reports_status_from_the_host_and_can_be_hidden_and_closed()
        {
            string strMap = Ui.WriteFile("any map data");
            Ui.AnswerFileDialog(strMap);
            Ui.Click(m_form, "menuFileOpenMap");
            // The map loads in the background, so the test waits up to 30 pumps of 100 ms for
            // Close Map to turn on.
            for (int i = 0; i < 30 && !Ui.Item(m_form, "menuFileCloseMap").Enabled; i++)
            {
                Ui.Pump(100);
            }
            Assert.True(Ui.Item(m_form, "menuFileCloseMap").Enabled);
            // The first status item shows the file name and the byte count the host reports as
            // read.
            Assert.Equal(System.IO.Path.GetFileName(strMap) + ": " + new System.IO.FileInfo(strMap).Length + " bytes read", m_form.MainMenuStrip.Parent.Controls.OfType<StatusStrip>().Single().Items[0].Text);

            Ui.Click(m_form, "menuViewShowBackgroundMap");
            Assert.False(View.ShowVectorMapObjects);
            Ui.Click(m_form, "menuFileCloseMap");
            Assert.False(Ui.Item(m_form, "menuFileCloseMap").Enabled);
        }
    }
}
