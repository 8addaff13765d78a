using System;

namespace SpeedCamEdit
{
  /// <summary>
  /// Marks the start of a combined action on the undo stack. It has no effect of its own.
  /// </summary>
  class BookmarkAction : ActionEdit {

    /// <summary>
    /// Each bookmark keeps the depth it was created at, so nested levels stay apart.
    /// </summary>
    private int m_nDepth;

    public
    BookmarkAction(int _iDepth, Boolean _bWasModified) {
      m_nDepth = _iDepth;
      m_bWasModified = _bWasModified;
    }


    public override
    String GetName() {
      return "------";
    }


    public override
    Boolean Do() {
      return true;
    }


    public override void
    Undo() {
    }


    public override void
    Redo() {
    }


    public override void
    Free() {
      ;
    }


    public
    Boolean WasModified {
      get {
        return m_bWasModified;
      }
    }


    private Boolean m_bWasModified;


    public override int
    GetDepthLevel() {
      return m_nDepth;
    }
  }
}
