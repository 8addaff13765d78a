namespace SpeedCamEdit
{
    /// <summary>
    /// Contract for undoable edits run through UndoRedoStack.
    /// </summary>
    interface ActionBase
    {
        string  GetName();  // Return string for Edit/Undo, Edit/Redo
        bool    Do();       // Make the actual change - be it inserting an item, modifying one or whatever
        void    Undo();     // Reset back to the last saved state, e.g. backup markers' lat/long on creation
        void    Redo();     // Perform Do() and whatever else it takes
        void    Free();     // Free unused but allocated resources taken by the action e.g. the original value of a changed file, etc.
        bool    MayRefresh();   // Whether it is necessary to call all view refresh after it
    }
}
