/*
 * Defines the undoable edit actions for the speed-camera list: a base with no-op defaults, a
 * delete (and its cut variant), a single-item change, and an append of another document. Each
 * action keeps what it needs to reverse itself, and its static Execute hands a new instance to
 * UndoRedoStack.PerformAction. Every action does two things together: it changes the item data in
 * Document.Current, and it shows, hides or moves the map cursors through ICursor or FormMain. Undo
 * and Redo assume the document is in the state the action left it, so actions must be reversed in
 * stack order.
 */
using System;
using System.Collections.Generic;
using GPSMapEdit;

namespace SpeedCamEdit
{
    /// <summary>
    /// Base action whose defaults do nothing: Do reports success, GetName is empty and
    /// GetDepthLevel is 0; subclasses override only what they need.
    /// </summary>
    class ActionEdit: ActionBase
    {
        public virtual string GetName()
        {
            return "";
        }
        public virtual bool Do()
        {
            return true;
        }
        public virtual void Undo()
        {
        }
        public virtual void Redo()
        {
        }
        public virtual void Free()
        {
        }
        public virtual int GetDepthLevel()
        {
            return 0;
        }
        public virtual bool MayRefresh()
        {
            return m_bMayRefresh;
        }

        protected bool m_bMayRefresh = true; // Combined action may want to refresh after Execute.
    }

    /// <summary>
    /// Deletes by setting each item's bDeleted flag and hiding its cursor instead of removing it,
    /// so item indexes stay stable and Undo only clears the flag again.
    /// </summary>
    class ActionDelete: ActionEdit
    {
        protected Dictionary<int, ICursor> m_cursors;
        public ActionDelete()
        {
            // For inheritance
        }

        /// <summary>
        /// The copy keeps the action's item set fixed even if the caller later changes or reuses
        /// its selection dictionary.
        /// </summary>
        public ActionDelete(Dictionary<int, ICursor> _cursors)
        {
            m_cursors = new Dictionary<int, ICursor>(_cursors); // Create a copy.
        }

        public override string GetName()
        {
            // One item gives "Delete [#n]" with that cursor's index; any other count, e.g. 3,
            // gives "Delete 3 item(s)".
            if (m_cursors.Count == 1)
            {
                foreach (ICursor cursor in m_cursors.Values) // Foreach only have one single iteration
                {
                    return "Delete [#" + FormMain.Cursor2Idx(cursor).ToString() + "]";
                }
            }
            return "Delete " + m_cursors.Count + " item(s)";

        }
        public override bool Do()
        {
            foreach (ICursor cursor in m_cursors.Values)
            {
                Document.Current.Item(FormMain.Cursor2Idx(cursor)).bDeleted = true;
                cursor.Hidden = true;
            }
            return true;
        }
        public override void Undo()
        {
            foreach (ICursor cursor in m_cursors.Values)
            {
                Document.Current.Item(FormMain.Cursor2Idx(cursor)).bDeleted = false;
                cursor.Hidden = false;
            }
        }
        public override void Redo()
        {
            Do();
        }
        public  override void Free()
        {
        }
        static public void Execute(Dictionary<int, ICursor> _cursors)
        {
            UndoRedoStack.PerformAction(new ActionDelete(_cursors));
        }
    }

    /// <summary>
    /// Same delete and restore behaviour as ActionDelete; only the name shown for the undo entry
    /// differs.
    /// </summary>
    class ActionCut: ActionDelete
    {
        public ActionCut(Dictionary<int, ICursor> _cursors):base(_cursors)
        {
        }
        public override string GetName()
        {
            return "Cut " + m_cursors.Count + " item(s)";
        }
    }

    /// <summary>
    /// Replaces one item with a new value and moves its cursor, keeping copies of both old and new
    /// values so Undo and Redo can reapply either.
    /// </summary>
    class ActionChange : ActionEdit
    {
        public ActionChange(int _nIdx, SpeedCam _scNew, ICursor _pCursor)
        {
            m_nIdx = _nIdx;
            m_scNew = new SpeedCam(_scNew);
            m_scOld = new SpeedCam(Document.Current.Item(_nIdx));
            m_pCursor = _pCursor;

            // Detects a pure move: the new value is copied with the old x and y put back, so it
            // equals the old item only when nothing but the coordinates changed. For example, new
            // x=5,y=2 against old x=1,y=2 with all else equal gives "Move".
            SpeedCam scTest = new SpeedCam(m_scNew);
            scTest.x = m_scOld.x;
            scTest.y = m_scOld.y;
            m_bMoveOnly = scTest.Equals(m_scOld);
            // Evaluated once at construction, so a change made inside a combined action stays
            // marked as not refreshing.
            m_bMayRefresh = !UndoRedoStack.IsInCombinedAction();
        }
        public override string GetName()
        {
            return (m_bMoveOnly ? "Move" : "Modify") + " [#" + m_nIdx.ToString() + "]";
        }
        public override bool Do()
        {
            _Set(m_scNew);
            return true;
        }
        public override void Undo()
        {
            _Set(m_scOld);
        }
        public override void Redo()
        {
            Do();
        }
        public override void Free()
        {
        }
        /// <summary>
        /// Used by both Do and Undo, so the document item and every cursor attribute (position,
        /// heading, arrow, icon) are always set from the same SpeedCam value.
        /// </summary>
        void _Set(SpeedCam _sc)
        {
            Document.Current.SetItem(m_nIdx, _sc);
            // Move the cursor
            m_pCursor.SetPosition(_sc.y, _sc.x);
            // Any non-zero nDirType counts as having a heading.
            m_pCursor.HasHeading = (_sc.nDirType != 0);
            m_pCursor.Heading = _sc.nBearing;
            m_pCursor.ArrowShape = FormMain.GetArrowShape(_sc.nDirType);
            m_pCursor.Image = FormMain.Current.GetIcon(_sc); // Required for turning speed cameras.
        }
        static public void Execute(int _nIdx, SpeedCam _scNew, ICursor _pCursor)
        {
            if (Document.Current.Item(_nIdx).Equals(_scNew))
            {
                return; // Avoid undo recording in case of no change.
            }
            UndoRedoStack.PerformAction(new ActionChange(_nIdx, _scNew, _pCursor));
        }

        bool m_bMoveOnly; // For UI only
        int m_nIdx;
        SpeedCam m_scOld;
        SpeedCam m_scNew;
        ICursor m_pCursor;
    }

    /// <summary>
    /// Appends another document's items to the current one and shows their cursors; Undo splits
    /// them off again into m_doc.
    /// </summary>
    class ActionAdd : ActionEdit
    {
        protected string m_strFileName;
        protected Document m_doc;
        public ActionAdd()
            : base()
        {
            m_doc = null;
            m_strFileName = null;
        }
        public ActionAdd(Document _doc, string _strFileName)
        {
            m_doc = _doc;
            m_strFileName = _strFileName;
        }
        public override string GetName()
        {
            return "Add [" + m_strFileName + "]";
        }
        public override bool Do()
        {
            // The item counts before and after the append fix the range of new items, from
            // m_nOrigItems + 1 to m_nNewItems, that Undo, Redo and Free all use.
            m_nOrigItems = Document.Current.Items();
            Document.Current.AppendDocument(m_doc);
            m_nNewItems = Document.Current.Items();
            FormMain.Current.ShowCursors(m_nOrigItems + 1, m_nNewItems, true); // Show new icons
            return true;
        }
        public override void Undo()
        {
            Document.Current.Split(m_nOrigItems, m_doc); // Split with return (we want to preserve changes)
            FormMain.Current.ShowCursors(m_nOrigItems + 1, m_nNewItems, false); // Hide new icons
        }
        public override void Redo()
        {
            // The counts are not recorded again, so Redo relies on m_doc splitting back to the
            // same number of items that were first appended.
            Document.Current.AppendDocument(m_doc);
            FormMain.Current.ShowCursors(m_nOrigItems + 1, m_nNewItems, true); // Show new icons
        }
        public override void Free()
        {
            FormMain.Current.DeleteCursors(m_nOrigItems + 1, m_nNewItems); // Hide new icons (no need to repaint, are newly created)
        }
        static public void Execute(Document _doc, string _strFileName)
        {
            UndoRedoStack.PerformAction(new ActionAdd(_doc, _strFileName));
        }

        /// <summary>
        /// Zero until Do runs; the other methods read them as the bounds of the appended range.
        /// </summary>
        int m_nOrigItems;
        int m_nNewItems;
    }
}
