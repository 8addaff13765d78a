/*
 * Pastes the items of a separate document as an action built on ActionAdd. Before the inherited
 * add runs, cursors for the pasted items are created and a range of them is gathered into a field.
 * The first run and every redo then select that same stored set.
 */
using System.Collections.Generic;
using GPSMapEdit;
using SpeedCamEdit;

namespace SpeedCamEdit
{
    class ActionPaste : ActionAdd
    {
        Dictionary<int, ICursor> m_dictCursors = new Dictionary<int, ICursor>();
        
        public ActionPaste()
        {
        }
        public ActionPaste(Document _doc)
            : base(_doc, null)
        {
        }
        public override string GetName()
        {
            return "Paste";
        }
        public override bool Do()
        {
            bool bSuccess = false;

            int nIdxOld = m_doc.Items();
            int nIdxNew = Document.Current.Items();

            FormMain.Current.AddSpeedCamCursors(m_doc, nIdxOld, nIdxNew);
            // Stored in a field rather than rebuilt, so Redo can select the same cursors again.
            m_dictCursors = FormMain.Current.CursorCollectionByRange(nIdxNew + 1, nIdxOld);

            bSuccess = base.Do();

            FormMain.Current.SelectCursors(m_dictCursors);

            return bSuccess;
        }
        public override void Redo()
        {
            base.Redo();
            FormMain.Current.SelectCursors(m_dictCursors);
        }
        public static void Execute(Document _doc)
        {
            UndoRedoStack.PerformAction(new ActionPaste(_doc));
        }
    }
}
