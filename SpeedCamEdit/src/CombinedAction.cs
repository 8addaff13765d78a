/*
 * Bundles the edit actions that ran between the start and end of a combined action into one undo
 * step. UndoRedoStack raises the shared static depth when a group begins and lowers it when the
 * group ends. The inner actions have already run, so Do only records the selection, while Undo and
 * Redo move every inner action between two lists.
 */
using System;
using System.Collections.Generic;

using System.Collections;

namespace SpeedCamEdit {
  internal class
  CombinedAction : ActionSaveStateWrapper {

    public
    CombinedAction(ActionBase _pAction) : base(null) {
    }


    public
    CombinedAction(String _strName) : base(null) {
      m_strName         = _strName;
    }


    public override int
    GetDepthLevel() {
      // Reads the current shared depth, not the depth at creation, and negates it so it never
      // equals the positive bookmark level that EndCombinedAction searches for.
      return -m_nDepth;
    }


    public override String
    GetName() {
      return m_strName;
    }


    public void
    AddAction(ActionEdit _action) {
      // Inserting at the front keeps the list newest first, since actions arrive oldest first.
      lstActionsUndo.Insert(0, _action);
    }


    public override Boolean
    Do() {
      m_selectedCursors =
        new Dictionary<int,GPSMapEdit.ICursor>(FormMain.Current.SelectedCursors);

      return true;
    }


    /// <summary>
    /// Undoes the actions newest first and builds the redo list reversed, so redo replays them
    /// oldest first.
    /// </summary>
    public override void
    Undo() {
      foreach (ActionEdit a in lstActionsUndo) {
        a.Undo();
        lstActionsRedo.Insert(0, a);
      }
      lstActionsUndo.Clear();

      FormMain.Current.SelectCursors(m_selectedCursors);
      // Restores the flag saved by the base constructor or by the last Redo.
      Document.bModified = m_bDocModified;
    }


    public override void
    Redo() {
      // Keeps a copy of the selection, as Do does.
      m_selectedCursors =
        new Dictionary<int,GPSMapEdit.ICursor>(FormMain.Current.SelectedCursors);
      m_bDocModified    = Document.bModified;

      foreach (ActionEdit a in lstActionsRedo) {
        a.Redo();
        lstActionsUndo.Insert(0, a);
      }
      lstActionsRedo.Clear();
    }


    public override void
    Free() {
      foreach (ActionEdit a in lstActionsUndo) {
        a.Free();
      }
      foreach (ActionEdit a in lstActionsRedo) {
        a.Free();
      }
    }


    public static int
    depth {
      get {
        return m_nDepth;
      }
      set {
        m_nDepth         = value;
      }
    }

    static private int                   m_nDepth;
    private String                       m_strName         = "";
    private ArrayList                    lstActionsUndo    = new ArrayList();
    private ArrayList                    lstActionsRedo    = new ArrayList();
  }
}
