/*
 * Keeps the undo and redo history in two static stacks. PerformAction runs a new action, wraps it
 * so undo also restores the selection and the document's modified flag, and discards the redo
 * history; Undo and Redo move actions between the stacks. BeginCombinedAction marks a place on the
 * undo stack with a bookmark, and EndCombinedAction folds what was pushed after it into one entry.
 */
using System;
using System.Collections.Generic;

namespace SpeedCamEdit {
  internal class ActionSaveStateWrapper : ActionEdit {

    public
    ActionSaveStateWrapper(ActionBase _pAction) {
      m_pAction      = _pAction;
      // The modified flag and selection are captured when the wrapper is built, which for
      // PerformAction is just before Do runs.
      m_bDocModified = Document.bModified;
      m_selectedCursors =
        new Dictionary<int, GPSMapEdit.ICursor>(
          FormMain.Current.SelectedCursors);
    }


    public override String
    GetName() {
      return m_pAction.GetName();
    }


    public override Boolean
    Do() {
      m_selectedCursors =
        new Dictionary<int,GPSMapEdit.ICursor>(
          FormMain.Current.SelectedCursors);

      return m_pAction.Do();
    }


    public override void
    Undo() {
      m_pAction.Undo();
      FormMain.Current.SelectCursors(m_selectedCursors);
      Document.bModified = m_bDocModified;
    }


    public override void
    Redo() {
      // Captures the state before redoing so a later Undo puts back what was selected at that
      // moment.
      m_selectedCursors =
        new Dictionary<int,GPSMapEdit.ICursor>(
          FormMain.Current.SelectedCursors);
      m_bDocModified = Document.bModified;
      m_pAction.Redo();
    }


    public override void
    Free() {
      m_pAction.Free();
    }


    protected ActionBase                               m_pAction;
    protected Boolean                                  m_bDocModified;
    protected Dictionary<int,GPSMapEdit.ICursor> m_selectedCursors;
  };



  internal class
  UndoRedoStack {

    public static Stack<ActionBase>
    UndoStack {
      get {
        return s_UndoStack;
      }
    }


    public static Stack<ActionBase>
    RedoStack {
      get {
        return s_RedoStack;
      }
    }


    public static void
    PerformAction(ActionBase _action) {
      // Inside a combined action the raw action is pushed; EndCombinedAction wraps or bundles it
      // later.
      ActionBase action =
        IsInCombinedAction() ? _action : new ActionSaveStateWrapper(_action);

      // Any new action ends the redo history, and each dropped action is freed.
      while (s_RedoStack.Count != 0) {
        ActionBase a = s_RedoStack.Pop();
        a.Free();
      }

      if (action.Do()) {
        s_UndoStack.Push(action);
        Document.bModified = true;
      }
      else {
        s_RedoStack = new Stack<ActionBase>(s_RedoStack);
      }

      if (action.MayRefresh()) {
        FormMain.Current.UpdateMenu();
        FormMain.Current.RefreshMap();
      }
    }


    public static void
    Clear() {
      while (s_UndoStack.Count != 0) {
        ActionBase action = s_UndoStack.Pop();
        action.Free();
      }
      while (s_RedoStack.Count != 0) {
        ActionBase action = s_RedoStack.Pop();
        action.Free();
      }
    }


    public static Boolean
    CanUndo() {
      return s_UndoStack.Count != 0;
    }


    public static Boolean
    CanRedo() {
      return s_RedoStack.Count != 0;
    }


    public static int
    UndoDepth() {
      return s_UndoStack.Count;
    }


    public static int
    RedoDepth() {
      return s_RedoStack.Count;
    }


    public static void
    Undo(int _nTimes) {
      if (s_UndoStack.Count == 0) {
        return;
      }

      // Stops early when the stack runs out, so Undo(5) with two entries undoes two.
      for ( int i = 0; i < _nTimes; i++ ) {
        if (s_UndoStack.Count == 0) break;

        ActionBase action = s_UndoStack.Pop();
        action.Undo();
        s_RedoStack.Push(action);
      }

      Document.bModified = true;
      FormMain.Current.UpdateMenu();
      FormMain.Current.RefreshMap();
    }


    public static void
    Redo(int _nTimes) {
      if (s_RedoStack.Count == 0) {
        return;
      }

      for ( int i = 0; i < _nTimes; i++ ) {
        if (s_RedoStack.Count == 0) break;

        ActionBase action = s_RedoStack.Pop();
        action.Redo();
        s_UndoStack.Push(action);
      }

      Document.bModified = true;
      FormMain.Current.UpdateMenu();
      FormMain.Current.RefreshMap();
    }


    public static String
    GetUndoName(int _nIdx) {
      if (_nIdx >= s_UndoStack.Count) {
        return "";
      }
      // ToArray lists a stack from top to bottom, so index 0 is the most recent action.
      return s_UndoStack.ToArray()[_nIdx].GetName();
    }


    public static String
    GetRedoName(int _nIdx) {
      if (_nIdx >= s_RedoStack.Count) {
        return "";
      }

      return s_RedoStack.ToArray()[_nIdx].GetName();
    }


    public static Boolean
    IsInCombinedAction() {
      return (CombinedAction.depth > 0);
    }


    public static int
    BeginCombinedAction() {
      // The depth rises before the bookmark is performed, so PerformAction pushes it unwrapped;
      // the bookmark records the modified flag at this point.
      CombinedAction.depth++;
      BookmarkAction bookmark =
        new BookmarkAction(CombinedAction.depth, Document.bModified);
      PerformAction(bookmark);

      return CombinedAction.depth;
    }


    public static void
    EndCombinedAction(int _iDepth, String _strName) {
      int                        nNonNullActionCount  = 0;
      BookmarkAction             bookmark             = null;
      Stack<ActionEdit>          lstActions           = new Stack<ActionEdit>();

      // Pops down to the bookmark whose level equals the current depth and drops that bookmark;
      // the actions above it end up with the oldest on top of lstActions.
      while (CanUndo()) {
        ActionEdit action = (ActionEdit)UndoStack.Pop();

        int lvl = action.GetDepthLevel();

        if (lvl == CombinedAction.depth) {
          bookmark = (BookmarkAction)action;
          break;
        }
        lstActions.Push(action);
        // Actions reporting level -1 are not counted; a CombinedAction reports -1 whenever the
        // shared depth is 1.
        if (lvl != -1) nNonNullActionCount++;
      }

      // With no bookmark at this depth, the popped actions go back in their original order.
      if (bookmark == null) {
        while (lstActions.Count > 0) {
          UndoStack.Push(lstActions.Pop());
        }
        return;
      }

      // After Begin pushed bookmark B and actions A then C ran, the stack is C, A, B; if neither
      // reports -1, the bundle receives A then C and holds C first. It is performed while the
      // depth is still raised, so it is pushed unwrapped.
      if (nNonNullActionCount >= 2) {
        CombinedAction ca = new CombinedAction(_strName);
        while (lstActions.Count > 0) {
          ca.AddAction(lstActions.Pop());
        }
        PerformAction(ca);
      }
      else {
        // With fewer than two counted actions no bundle is made; each action is pushed back,
        // oldest first, in its own wrapper.
        while (lstActions.Count > 0) {
          UndoStack.Push(new ActionSaveStateWrapper(lstActions.Pop()));
        }
      }

      FormMain.Current.UpdateMenu();

      CombinedAction.depth--;
      return;
    }


    private static Stack<ActionBase>                s_UndoStack   =
      new Stack<ActionBase>();
    private static Stack<ActionBase>                s_RedoStack   =
      new Stack<ActionBase>();
  };

}
