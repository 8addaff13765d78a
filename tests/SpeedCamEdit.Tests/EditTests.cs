/*
 * Drives the Edit menu and the undo stack through the open main window. Each test loads cameras
 * with Open, selects them through the form's cursors, and clicks menu items by name. It then
 * checks Document.Current, the host view's cursors and UndoRedoStack. Clipboard state is read from
 * ClipboardViewer.bValid, which only updates as messages are pumped, so WaitForClipboard polls
 * before any Paste check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpeedCamEdit;
using Xunit;
using HostView = GPSMapEdit.HostView;
using ICursor = GPSMapEdit.ICursor;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// The Edit menu's jobs and the undo stack they rest on.
    /// </summary>
    public class EditTests : WindowTests
    {
        void Open(params string[] _lines)
        {
            // Opens the new file as a fresh document, not as an addition; the pump lets loading
            // finish before the test reads the document.
            m_form.FileOpen(Ui.WriteFile(_lines), false);
            Ui.Pump();
        }

        void SelectAll()
        {
            // Collects every camera's cursor keyed by id, the shape SelectCursors takes;
            // UpdateMenu then refreshes the selection-dependent Edit items.
            Dictionary<int, ICursor> all = new Dictionary<int, ICursor>();
            for (int i = 0; i < Document.Current.Items(); i++)
            {
                ICursor c = null;
                m_form.GetCursor(FormMain.Idx2CursorId(i), ref c);
                all.Add(c.Id, c);
            }
            m_form.SelectCursors(all);
            m_form.UpdateMenu();
        }

        void WaitForClipboard(bool _bValid)
        {
            // Polls at most 20 times at 100 ms each, about two seconds, and stops early once
            // bValid matches; a timeout only shows in the caller's assert.
            for (int i = 0; i < 20 && ClipboardViewer.bValid != _bValid; i++)
            {
                Ui.Pump(100);
            }
        }

        [Fact]
        public void Copy_enables_Paste_and_Paste_adds_the_cameras_as_one_undoable_step()
        {
            Open("1,37.5,55.5,1,60,0,0", "2,37.6,55.6,2,90,1,45");
            SelectAll();
            Ui.Click(m_form, "menuEditCopy");
            WaitForClipboard(true);
            Assert.True(Ui.Item(m_form, "menuEditPaste").Enabled);

            Ui.Click(m_form, "menuEditPaste");
            // Two cameras plus pasted copies of both make 4, and the copy of item 1 lands at index
            // 3 with identical text.
            Assert.Equal(4, Document.Current.Items());
            Assert.Equal(Document.Current.Item(1).ToString(), Document.Current.Item(3).ToString());
            Assert.Equal(2, m_form.SelectedCursors.Count);
            Assert.NotNull(Ui.View(m_form).FindCursorByID(4));

            Ui.Click(m_form, "menuEditUndo");
            Assert.Equal(2, Document.Current.Items());
            // Undo of the paste leaves cursor 4 in the view, hidden rather than removed.
            Assert.True(Ui.View(m_form).FindCursorByID(4).Hidden);
        }

        [Fact]
        public void Text_that_is_not_a_camera_line_leaves_Paste_disabled()
        {
            // Valid text goes first so the switch to plain text is a change from true to false
            // that WaitForClipboard can observe.
            Clipboard.SetText("1,37.5,55.5,1,60,0,0");
            WaitForClipboard(true);
            Clipboard.SetText("hello world");
            WaitForClipboard(false);
            Assert.False(ClipboardViewer.bValid);
            Assert.False(Ui.Item(m_form, "menuEditPaste").Enabled);
        }

        [Fact]
        public void Cut_and_Delete_hide_the_selection_and_Undo_brings_it_back()
        {
            Open("1,37.5,55.5,1,60,0,0", "2,37.6,55.6,2,90,1,45");
            SelectAll();
            Ui.Click(m_form, "menuEditDelete");
            Assert.True(Document.Current.Item(0).bDeleted && Document.Current.Item(1).bDeleted);
            Assert.True(Ui.View(m_form).FindCursorByID(1).Hidden);

            Ui.Click(m_form, "menuEditUndo");
            Assert.False(Document.Current.Item(0).bDeleted);
            Assert.False(Ui.View(m_form).FindCursorByID(1).Hidden);

            Ui.Click(m_form, "menuEditCut");
            Assert.True(Document.Current.Item(1).bDeleted);
            WaitForClipboard(true);
            // Cut writes each selected camera's text followed by CRLF, in document order.
            Assert.Equal(Document.Current.Item(0).ToString() + "\r\n" + Document.Current.Item(1).ToString() + "\r\n", Clipboard.GetText());

            Ui.Click(m_form, "menuEditUndo");
            // The cut is pushed straight onto the stack with the current selection; its name
            // counts the cursors, 2 here, and performing it deletes both again.
            UndoRedoStack.PerformAction(new ActionCut(m_form.SelectedCursors));
            Assert.Equal("Cut 2 item(s)", UndoRedoStack.GetUndoName(0));
            Assert.True(Document.Current.Item(0).bDeleted && Document.Current.Item(1).bDeleted);
        }

        [Fact]
        public void Nested_combined_actions_end_as_one_step_that_undoes_and_redoes_each_action_once()
        {
            Open("1,37.5,55.5,1,60,0,0");
            int nOuter = UndoRedoStack.BeginCombinedAction();
            int nInner = UndoRedoStack.BeginCombinedAction();
            m_form.FileOpen(Ui.WriteFile("2,37.6,55.6,2,90,1,45"), true);
            m_form.FileOpen(Ui.WriteFile("3,37.7,55.7,2,90,1,45"), true);
            UndoRedoStack.EndCombinedAction(nInner, "Add");
            UndoRedoStack.EndCombinedAction(nOuter, "Add");
            Assert.False(UndoRedoStack.IsInCombinedAction());
            // Both adds ran inside the open groups, and only the outer end closes them, so one
            // step remains rather than two.
            Assert.Equal(1, UndoRedoStack.UndoDepth());

            // After an undo and redo pair, the counts after the next undo (1) and redo (3) show
            // each add is undone and redone exactly once.
            UndoRedoStack.Undo(1);
            UndoRedoStack.Redo(1);
            UndoRedoStack.Undo(1);
            Assert.Equal(1, Document.Current.Items());
            UndoRedoStack.Redo(1);
            Assert.Equal(3, Document.Current.Items());
        }

        [Fact]
        public void Redo_button_drop_down_redoes_several_steps()
        {
            Open("1,37.5,55.5,1,60,0,0", "2,37.6,55.6,2,90,1,45");
            for (int i = 0; i < 2; i++)
            {
                ICursor c = null;
                m_form.GetCursor(FormMain.Idx2CursorId(i), ref c);
                m_form.SelectCursor(c, true);
                // Selecting and deleting one camera per pass makes two separate steps, each named
                // after its index.
                Ui.Click(m_form, "menuEditDelete");
            }
            Assert.True(Document.Current.Item(1).bDeleted);
            UndoRedoStack.Undo(2);
            Assert.False(Document.Current.Item(0).bDeleted || Document.Current.Item(1).bDeleted);

            ToolStripSplitButton tbRedo = (ToolStripSplitButton)((ToolStrip)Ui.Control<ToolStrip>(m_form, "stripToolBar")).Items["tbRedo"];
            Assert.Equal(new[] { "Delete [#0]", "Delete [#1]" }, tbRedo.DropDownItems.Cast<ToolStripItem>().Select(it => it.Text));
            // The drop-down lists redo steps from the next one onward, so clicking the second
            // entry redoes both and empties the redo list.
            tbRedo.DropDownItems[1].PerformClick();
            Ui.Pump();
            Assert.True(Document.Current.Item(0).bDeleted && Document.Current.Item(1).bDeleted);
            Assert.False(UndoRedoStack.CanRedo());
            Assert.Equal(2, UndoRedoStack.UndoDepth());
        }
    }
}
