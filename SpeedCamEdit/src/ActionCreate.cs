/*
 * Records the creation of one speed camera at a given position as an undoable step. Execute passes
 * a new instance to UndoRedoStack.PerformAction. Do appends the item and binds the supplied cursor
 * to it. Undo and Redo toggle the item's deleted flag and the cursor's visibility instead of
 * removing anything.
 */
using GPSMapEdit;

namespace SpeedCamEdit
{
    class ActionCreate: ActionEdit
    {
        private double   m_Latitude;
        private double   m_Longitude;
        private int      m_nIdx;
        private ICursor  m_pCursor;

        public ActionCreate(double _Latitude, 
                            double _Longitude,
                            ICursor    _pCursor)
        {
            m_Latitude = _Latitude;
            m_Longitude = _Longitude;
            // Stays -1 until Do appends an item, so before that Undo and Redo do nothing and the
            // name shows #-1.
            m_nIdx = -1;
            m_pCursor = _pCursor;
        }
        public override string GetName()
        {
            return "Create [#" + m_nIdx.ToString() + "]";
        }
        public override bool Do()
        {
           m_nIdx = Document.Current.AppendItem();
           SpeedCam cam = Document.Current.Item(m_nIdx);
           // The item keeps longitude in x and latitude in y.
           cam.x = m_Longitude;
           cam.y = m_Latitude;
           m_pCursor.Id = FormMain.Idx2CursorId(m_nIdx);
           FormMain.Current.SelectCursor(m_pCursor, true);
           return true;
        }
        public override void    Undo()
        {
            if (m_nIdx == -1) return;
            Document.Current.Item(m_nIdx).bDeleted = true;
            m_pCursor.Hidden = true;
        }
        public override void    Redo()
        {
            if (m_nIdx == -1) return;
            Document.Current.Item(m_nIdx).bDeleted = false;
            m_pCursor.Hidden = false;
            FormMain.Current.SelectCursor(m_pCursor, true);
        }
        public override void    Free()
        {
            // This runs with no index check, so the cursor is deleted whether or not Do ran.
            m_pCursor.Delete();
        }

        public static void      Execute(double _Latitude, 
                                        double _Longitude,
                                        ICursor    _pCursor)
        {
            UndoRedoStack.PerformAction(new ActionCreate(_Latitude, _Longitude, _pCursor));
        }
    }
}
