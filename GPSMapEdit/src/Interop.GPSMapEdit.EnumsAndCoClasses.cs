/*
 * Declares the managed side of a COM type library for a map editor. It holds an event sink
 * interface with one delegate type per event, the enums passed as arguments, and coclass wrappers
 * for a path, statistics, the status bar and the map view. Every coclass member is an extern
 * InternalCall, so the runtime forwards each call to the wrapped COM object, and DispId records
 * each member's automation ID. Events run the other way: a view or status bar is handed a sink
 * through _Advise and then calls the sink's methods. Enum values cross the boundary as plain
 * integers, so the native side sees their numbers, not their names.
 */
namespace GPSMapEdit
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Vtable-based (IUnknown-derived) event interface with the OLE automation flag, so the method
    /// order below is the vtable order. Reordering, inserting or removing members shifts every
    /// slot after the change and makes the native side call the wrong handler.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), Guid("4D3FB102-DA3B-494B-8D9D-6FFA1D71AD95"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewEventsSink
    {
        /// <summary>
        /// Without PreserveSig, each native slot returns an HRESULT, so an exception thrown by a
        /// managed handler reaches the caller as a failure code instead of crossing into native
        /// code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnScaleChange([In] double NewScale);
        /// <summary>
        /// Latitude comes before longitude in every method of this interface, and the native side
        /// relies on that argument order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnPositionChange([In] double Latitude, [In] double Longitude);
        /// <summary>
        /// The bool result travels as the trailing out parameter behind the HRESULT and is
        /// marshalled by default as a 4-byte Win32 BOOL, not a 1-byte value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnLeftDown([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnLeftUp([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnRightDown([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnRightUp([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnDoubleClick([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
        /// <summary>
        /// The returned string is marshalled as a BSTR that the interop layer allocates and hands
        /// to the native caller, which then owns and frees it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string OnHover([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);
    }

    /// <summary>
    /// ComVisible(false) keeps these delegate types out of the exported type library. Each one
    /// repeats the signature and marshalling of one sink method, so a change to a sink method must
    /// be repeated in its delegate.
    /// </summary>
    [ComVisible(false)]
    public delegate bool IViewEventsSink_OnDoubleClickEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public delegate string IViewEventsSink_OnHoverEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    public delegate bool IViewEventsSink_OnLeftDownEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    public delegate bool IViewEventsSink_OnLeftUpEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    public delegate void IViewEventsSink_OnPositionChangeEventHandler([In] double Latitude, [In] double Longitude);

    [ComVisible(false)]
    public delegate bool IViewEventsSink_OnRightDownEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    public delegate bool IViewEventsSink_OnRightUpEventHandler([In] double Latitude, [In] double Longitude, [In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor pCursor);

    [ComVisible(false)]
    public delegate void IViewEventsSink_OnScaleChangeEventHandler([In] double NewScale);

    /// <summary>
    /// The values are distinct powers of two, so options combine with a bitwise OR. The view's
    /// MaptipOptions property is an int, so a combination must be cast: (int)(mtoShowType |
    /// mtoShowPhone) gives 0x11, which is 17.
    /// </summary>
    public enum MaptipOptions
    {
        mtoShowType = 1,
        mtoShowStreetAndNumber = 2,
        mtoShowCityAndRegion = 4,
        mtoShowZipCode = 8,
        mtoShowPhone = 0x10,
        mtoShowComment = 0x20,
        mtoShowRouting = 0x40
    }

    /// <summary>
    /// With no explicit values these are 0, 1 and 2 in declaration order, so inserting a member
    /// renumbers every later one.
    /// </summary>
    public enum ObjectKind
    {
        okPoint,
        okPolyline,
        okPolygon
    }

    /// <summary>
    /// ClassInterface None means no class interface is generated, so callers reach the object only
    /// through the interfaces it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComImport, Guid("D8D34DB2-7155-4385-AE86-8D3F7FA24056")]
    public class PathClass : IPath, GPSMapEdit.Path
    {
        // Methods
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AppendInfotipForPoints([In, MarshalAs(UnmanagedType.BStr)] string strInfotip);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AppendPoint([In] double Latitude, [In] double Longitude);
        /// <summary>
        /// The points arrive as an object marshalled as a VARIANT and passed by reference, so any
        /// shape the native method accepts can be passed without a managed type check.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AppendPoints([In, MarshalAs(UnmanagedType.Struct)] ref object Points);
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern void DeleteAllPoints();
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlightedSegment([In] int lFrom, [In] int lTo);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetInfotipsForPoints([In, MarshalAs(UnmanagedType.BStr)] string strInfotips, [In, MarshalAs(UnmanagedType.BStr)] string strDelimiter);

        // Properties
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Tag();
        /// <summary>
        /// This member shares DispId 12 with get_Tag, so the two form a single read/write property;
        /// the value goes by reference as a VARIANT.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void set_Tag([In, MarshalAs(UnmanagedType.Struct)] ref object ret);
    }

    /// <summary>
    /// These take the implicit values 0 and 1.
    /// </summary>
    public enum PositionFormat
    {
        pfDefault,
        pfltDegree
    }

    /// <summary>
    /// The numbers are implicit, from spObjects = 0 up to spPolygonsAreaInKm2 = 13. Because
    /// GetStatForMap receives only the number, the declaration order must match the native
    /// numbering exactly.
    /// </summary>
    public enum StatPropertyForMap
    {
        spObjects,
        spPoints,
        spPolylines,
        spPolygons,
        spMaxNumberOfElementsPerObject,
        spMaxNumberOfVerticesPerElement,
        spVertices,
        spRoutingNodes,
        spRoutingLinks,
        spExternalNodes,
        spTurnRestrictions,
        spPolylinesLengthInKm,
        spRoadsLengthInKm,
        spPolygonsAreaInKm2
    }

    /// <summary>
    /// These are implicit, from spKind = 0 to spOccupiedSizeInB = 9, and go to GetStatForType as
    /// integers, so the order must stay fixed.
    /// </summary>
    public enum StatPropertyForType
    {
        spKind,
        spType,
        spTypeNameEnglish,
        spTypeNameLocalized,
        spCount,
        spCountWithAddress,
        spCountWithContact,
        spLengthInKm,
        spAreaInKm2,
        spOccupiedSizeInB
    }

    /// <summary>
    /// GetStatForMap returns every map statistic as a double, counts included. GetStatForType
    /// returns an object unmarshalled from a VARIANT, so callers must convert it according to the
    /// property they asked for.
    /// </summary>
    [DefaultMember("CountOfTypes"), ClassInterface(ClassInterfaceType.None), Guid("31850520-5F87-4226-AA22-4DD14845CF63"), ComImport]
    public class StatisticsClass : IStatistics, GPSMapEdit.Statistics
    {
        // Methods
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern double GetStatForMap([In] GPSMapEdit.StatPropertyForMap sp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetStatForType([In] int lIndex, [In] GPSMapEdit.StatPropertyForType sp);
    }

    /// <summary>
    /// ComSourceInterfaces takes a list of source interface names separated and ended by null
    /// characters, which is why the string ends in two of them.
    /// </summary>
    [ComSourceInterfaces("GPSMapEdit.IStatusEventsSink\0\0"), ClassInterface(ClassInterfaceType.None), ComImport, Guid("33DE1575-26F0-4D64-BD4E-E238DB344BEA")]
    public class StatusBarClass : IStatusBar, GPSMapEdit.StatusBar, IStatusEventsSink_Event
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void _Advise([In, MarshalAs(UnmanagedType.Interface)] IStatusEventsSink pSink);
    }

    /// <summary>
    /// taLeft and taTop both equal 0, so formatting 0 can give either name. Combined values
    /// overlap: taCenter (6) contains the bit of taRight (2), and taBaseline (0x18) contains the
    /// bit of taBottom (8). Masking for taRight therefore also matches taCenter, so test by
    /// equality on the masked value. For example, taCenter | taBottom is 14.
    /// </summary>
    public enum TextAlignment
    {
        taLeft = 0,
        taRight = 2,
        taCenter = 6,
        taTop = 0,
        taBottom = 8,
        taBaseline = 0x18
    }

    /// <summary>
    /// These are implicit, 0 for toolDragMap through 10 for toolDistance, and the Tool property
    /// exchanges them as integers.
    /// </summary>
    public enum Tool
    {
        toolDragMap,
        toolZoom,
        toolSelect,
        toolEditNodes,
        toolCreate,
        toolTrim,
        toolTransform,
        toolDummy,
        toolRouting,
        toolRotate,
        toolDistance
    }

    /// <summary>
    /// hWnd has DispId 0, the automation default-value ID, and it also matches the DefaultMember
    /// attribute, so late-bound callers that use the object as a value get the window handle as an
    /// int.
    /// </summary>
    [ComSourceInterfaces("GPSMapEdit.IViewEventsSink\0\0"), ClassInterface(ClassInterfaceType.None), DefaultMember("hWnd"), ComImport, Guid("F151B1CB-A1F6-4F45-9384-C92897D75974")]
    public class ViewClass : IView, GPSMapEdit.View, IViewEventsSink_Event
    {
        // Methods
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        public virtual extern GPSMapEdit.Cursor AddCursor();
        /// <summary>
        /// The last three parameters carry DefaultParameterValue, so C# callers may omit them and
        /// get 0 and two empty strings.
        /// </summary>
        [DispId(0x26), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ICursors AddCursors([In, MarshalAs(UnmanagedType.Interface)] GPSMapEdit.Cursor Template, [In, MarshalAs(UnmanagedType.Struct)] ref object Points, [Optional, In, DefaultParameterValue(0)] int lOptions, [Optional, In, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string strLabels, [Optional, In, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string strLabelsDelimiter);
        [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GPSMapEdit.Path AddPath();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x34)]
        public virtual extern void _Advise([In, MarshalAs(UnmanagedType.Interface)] IViewEventsSink pSink);
        /// <summary>
        /// x and y are passed by reference so the native method can write the pixel result back
        /// into the caller's variables. ConvertView2Position does the same for the two coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)]
        public virtual extern void ConvertPosition2View([In] double Latitude, [In] double Longitude, ref int x, ref int y);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        public virtual extern void ConvertView2Position([In] int x, [In] int y, ref double Latitude, ref double Longitude);
        [DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DeleteAllCursors();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        public virtual extern void DeleteAllPaths();
        [DispId(0x28), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DeleteCursors([In] int lIDFrom, [In] int lIDTo);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        public virtual extern void ExtendMapBoundRectToCursorsAndPaths();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)]
        public virtual extern GPSMapEdit.Cursor FindCursorByID([In] int lID);
        [DispId(0x31), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LoadImageFromData([In, MarshalAs(UnmanagedType.Struct)] ref object Data);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x30)]
        public virtual extern int LoadImageFromFile([In, MarshalAs(UnmanagedType.BStr)] string strFileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void Move([In] int lLeftInPixels, [In] int lTopInPixels, [In] int lWidthInPixels, [In] int lHeightInPixels);
        [DispId(0x2f), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Redraw();
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Refresh();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x38)]
        public virtual extern void RemoveSelectionRect();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2e)]
        public virtual extern void Scroll([In] double XPartOfWindow, [In] double YPartOfWindow, [In] bool bEndScroll);
        /// <summary>
        /// The IDs go by reference as a single VARIANT, and bSelect chooses selecting or
        /// deselecting for all of them in one call.
        /// </summary>
        [DispId(0x35), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SelectCursors([In, MarshalAs(UnmanagedType.Struct)] ref object Ids, [In] bool bSelect);
        /// <summary>
        /// bBold and bItalics default to false when omitted; SetPathAreaLabelFont follows the same
        /// pattern.
        /// </summary>
        [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCursorLabelFont([In, MarshalAs(UnmanagedType.BStr)] string strFont, [In] int lSize, [Optional, In, DefaultParameterValue(false)] bool bBold, [Optional, In, DefaultParameterValue(false)] bool bItalics);
        [DispId(0x2c), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDefaultViewerSettings();
        [DispId(0x25), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPathAreaLabelFont([In, MarshalAs(UnmanagedType.BStr)] string strFont, [In] int lSize, [Optional, In, DefaultParameterValue(false)] bool bBold, [Optional, In, DefaultParameterValue(false)] bool bItalics);
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPosition([In] double Latitude, [In] double Longitude);
        [DispId(0x37), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSelectionRect([In] double Latitude1, [In] double Longitude1, [In] double Latitude2, [In] double Longitude2);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        public virtual extern void SetZoomLevelAuto();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        public virtual extern void ShowCursors([In] int lIDFrom, [In] int lIDTo, [In] bool bShow);
        /// <summary>
        /// Unlike ShowCursors, which takes an ID range and a flag named bShow, this overload takes
        /// a VARIANT of IDs and a flag named bHide.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x36)]
        public virtual extern void ShowCursors2([In, MarshalAs(UnmanagedType.Struct)] ref object Ids, [In] bool bHide);
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UnloadAllImages();
        /// <summary>
        /// DispId 50 is written in decimal and equals 0x32, which places it between
        /// LoadImageFromData (0x31) and UnloadAllImages (0x33).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(50)]
        public virtual extern void UnloadImage(int lImage);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ZoomIn();
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ZoomOut();

        // Properties
        [DispId(0)]
        public virtual extern int hWnd { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The setter sends the Tool value as its underlying integer, so the number must match the
        /// native tool numbering.
        /// </summary>
        [DispId(1)]
        public virtual extern GPSMapEdit.Tool Tool { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Typed as int rather than the MaptipOptions enum, so flag combinations must be cast to
        /// int before assigning, and cast back after reading.
        /// </summary>
        [DispId(2)]
        public virtual extern int MaptipOptions { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(3)]
        public virtual extern bool AutoReturnFocusToParent { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(6)]
        public virtual extern bool ShowGoogleMaps { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(7)]
        public virtual extern bool ShowVectorMapObjects { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(8)]
        public virtual extern bool ShowAttachments { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(9)]
        public virtual extern bool ShowGridLines { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    }
}
