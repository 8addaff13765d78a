/*
 * Declares the COM contracts through which the program drives the map host: dual interfaces for
 * the application, its view, cursors, paths, statistics, status bar and map edits, the IUnknown
 * sink interfaces for callbacks, delegates shaped like those callbacks, and a hidden registration
 * interface. A caller starts at IApplication, gets a View from GetView or ConnectView, creates
 * cursors through that view, and hands sink objects to the _Advise methods to receive callbacks.
 * Because these are ComImport interfaces, the runtime binds each member to a vtable slot by
 * declaration order, and DispId gives the number used by late-bound calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace GPSMapEdit
{
	#region Interfaces and CoClasses

	/// <summary>
	/// FHidden only hides the interface from type-library browsers; it can still be called.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	[Guid("CB26CB44-C166-4273-9B94-3863D35819EC")]
	public interface IEdit
	{
		/// <summary>
		/// A C# caller that omits lTimes passes 1, because the default is written into the calling
		/// code at compile time; Redo works the same way.
		/// </summary>
		[DispId(1)]
		void Undo([In] int lTimes = 1);

		[DispId(2)]
		void Redo([In] int lTimes = 1);

		[DispId(3)]
		void GeneralizeNodesOfPolylinesAndPolygons();

		[DispId(4)]
		void RemoveDuplicates();

		[DispId(5)]
		void MergeInnerPolygons();

		[DispId(6)]
		void SliceAllObjects([In] double dblCellWidth, [In] double dblCellHeight);

		[DispId(7)]
		void GenerateRoutingNodes();

		[DispId(8)]
		void RemoveRoutingNodes();

		[DispId(11)]
		void ResetModified();
	}

	/// <summary>
	/// No InterfaceType is given, so the interface is treated as dual; members must keep the host's
	/// vtable order, since moving one shifts every later slot.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("6A601914-11B4-4BA9-83E1-4C5162158541")]
	public interface ICursor
	{
		[DispId(1)]
		void Delete();
	
		[DispId(4)]
		void SetPosition([In] double Latitude, [In] double Longitude);

		[DispId(15)]
		void SetLabelAlignment([In] int x0, [In] int y0, [In] int lAlignMask = 0);

		[DispId(16)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		void LoadImageFromFile([In, MarshalAs(UnmanagedType.BStr)] string strFileName, [In] int x0 = 0, [In] int y0 = 0);

		[DispId(17)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		void UnloadImage();

		/// <summary>
		/// Tag crosses as a VARIANT (UnmanagedType.Struct), so any automation value fits; get_Tag
		/// and set_Tag share DispId 19 because they are the read and write of one dispatch
		/// property.
		/// </summary>
		[DispId(19)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object get_Tag();

		/// <summary>
		/// The value goes by ref as a VARIANT pointer, so the caller needs an object variable, not
		/// a literal.
		/// </summary>
		[DispId(19)]
		void set_Tag([In, MarshalAs(UnmanagedType.Struct)] ref object ret);

		[DispId(1610743840)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		int _GetPrivatePtr();

		[DispId(2)]
		int Id { get; set; }

		[DispId(3)]
		int Image { get; set; }

		[DispId(5)]
		int Radius { get; set; }

		[DispId(6)]
		int ContourColor { get; set; }

		[DispId(7)]
		int ArrowColor { get; set; }

		[DispId(8)]
		int Heading { get; set; }

		[DispId(9)]
		bool HasHeading { get; set; }

		[DispId(10)]
		ArrowShape ArrowShape { get; set; }

		[DispId(11)]
		bool Selected { get; set; }

		[DispId(12)]
		bool Hidden { get; set; }
	}

	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("8D091EBF-4DBD-48C0-8DC0-EB3B8C780036")]
	public interface IPath
	{
		[DispId(1)]
		void Delete();

		[DispId(7)]
		void SetHighlightedSegment([In] int lFrom, [In] int lTo);

		// Add new point to existing path
		[DispId(9)]
		void AppendPoint([In] double Latitude, [In] double Longitude);

		// Erase all points in path
		[DispId(10)]
		void DeleteAllPoints();

		[DispId(12)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object get_Tag();

		[DispId(12)]
		void set_Tag([In, MarshalAs(UnmanagedType.Struct)] ref object ret);

		/// <summary>
		/// Points crosses as a VARIANT: a double[] held in the object becomes a SAFEARRAY of
		/// doubles, and the object must be a variable because it is passed by ref.
		/// </summary>
		[DispId(13)]
		void AppendPoints([In, MarshalAs(UnmanagedType.Struct)] ref object Points);

		[DispId(14)]
		void SetInfotipsForPoints([In, MarshalAs(UnmanagedType.BStr)] string strInfotips, [In, MarshalAs(UnmanagedType.BStr)] string strDelimiter);

		[DispId(15)]
		void AppendInfotipForPoints([In, MarshalAs(UnmanagedType.BStr)] string strInfotip);
	}

	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("583FBB7B-ECBC-41C9-9F09-A212C3B2C213")]
	[DefaultMember("CountOfTypes")]
	public interface IStatistics
	{
		/// <summary>
		/// The VARIANT result arrives as object, so the caller casts it to whatever type the host
		/// stored for the requested property.
		/// </summary>
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetStatForType([In] int lIndex, [In] StatPropertyForType sp);

		[DispId(2)]
		double GetStatForMap([In] StatPropertyForMap sp);
	}

	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("0B56315A-16C2-4304-AFD3-C4A898449AF5")]
	public interface IStatusBar
	{
		// Register event sink if you need any event handling (pSink should implement IStatusEventsSink)
		[DispId(1)]
		void _Advise([In, MarshalAs(UnmanagedType.Interface)] IStatusEventsSink pSink);
	}

	/// <summary>
	/// InterfaceIsIUnknown means no IDispatch: the host reaches a sink's methods straight through
	/// the vtable in this declaration order. A .NET class implementing this interface is what
	/// IStatusBar._Advise takes.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FOleAutomation)]
	[Guid("4451A078-708D-4C43-B16B-59D93251CA7F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStatusEventsSink
	{
		void OnProgress([In] int lProgress);

		void OnStatus([In, MarshalAs(UnmanagedType.BStr)] string strStatus);

		void OnStatusInfo([In, MarshalAs(UnmanagedType.BStr)] string strStatusInfo);
	}

	/// <summary>
	/// Same vtable-only shape as IStatusEventsSink; this is the type IApplication._Advise takes.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FOleAutomation)]
	[Guid("ED28D730-27A1-4C44-A56E-54F3A3B0C590")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IApplicationEventsSink
	{
		void OnFileLoaded();

		void OnFileLoadFailed();
	}

	/// <summary>
	/// The default member is hWnd, the view's window handle.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("A3D24447-6E2F-4E7E-9571-74B38CD460F1")]
	[DefaultMember("hWnd")]
	public interface IView
	{
		[DispId(5)]
		void Move([In] int lLeftInPixels, [In] int lTopInPixels, [In] int lWidthInPixels, [In] int lHeightInPixels);

		[DispId(15)]
		void ZoomIn();

		[DispId(16)]
		void ZoomOut();

		[DispId(19)]
		void SetPosition([In] double Latitude, [In] double Longitude);

		[DispId(21)]
		void SetZoomLevelAuto();

		// Converts position on the earth (latitude and longitude) to client position
		[DispId(22)]
		void ConvertPosition2View([In] double Latitude, [In] double Longitude, ref int x, ref int y);

		/// <summary>
		/// Latitude and Longitude are ref, so C# requires them to be assigned before the call; the
		/// results are written back into them, as x and y are in ConvertPosition2View.
		/// </summary>
		[DispId(23)]
		void ConvertView2Position([In] int x, [In] int y, ref double Latitude, ref double Longitude);

		// Use this function to redraw view
		[DispId(24)]
		void Refresh();

		// Add new cursor and return it
		[DispId(25)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Cursor AddCursor();

		// Delete all cursors
		[DispId(26)]
		void DeleteAllCursors();

		[DispId(27)]
		void SetCursorLabelFont([In, MarshalAs (UnmanagedType.BStr)] string strFont, [In] int lSize, [In] bool bBold = false, [In] bool bItalics = false);

		// Add path
		[DispId(28)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Path AddPath();

		// Delete all paths
		[DispId(29)]
		void DeleteAllPaths();

		[DispId(37)]
		void SetPathAreaLabelFont([In, MarshalAs (UnmanagedType.BStr)] string strFont, [In] int lSize, [In] bool bBold = false, [In] bool bItalics = false);

		/// <summary>
		/// Template goes as an interface pointer and Points as a VARIANT by ref; a C# caller may
		/// omit the last three arguments, which then pass 0 and two empty strings.
		/// </summary>
		[DispId(38)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ICursors AddCursors([In, MarshalAs(UnmanagedType.Interface)] Cursor Template, [In, MarshalAs(UnmanagedType.Struct)] ref object Points, [In] int lOptions = 0, [In, MarshalAs(UnmanagedType.BStr)] string strLabels = "", [In, MarshalAs(UnmanagedType.BStr)] string strLabelsDelimiter = "");

		[DispId(39)]
		void ShowCursors([In] int lIDFrom, [In] int lIDTo, [In] bool bShow);

		[DispId(40)]
		void DeleteCursors([In] int lIDFrom, [In] int lIDTo);

		[DispId(41)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Cursor FindCursorByID([In] int lID);

		[DispId(44)]
		void SetDefaultViewerSettings();

		[DispId(45)]
		void ExtendMapBoundRectToCursorsAndPaths();

		[DispId(46)]
		void Scroll([In] double XPartOfWindow, [In] double YPartOfWindow, [In] bool bEndScroll);

		[DispId(47)]
		void Redraw();

		[DispId(48)]
		[return: MarshalAs(UnmanagedType.I4)]
		int LoadImageFromFile([In, MarshalAs(UnmanagedType.BStr)] string strFileName);

		[DispId(49)]
		[return: MarshalAs(UnmanagedType.I4)]
		int LoadImageFromData([In, MarshalAs(UnmanagedType.Struct)] ref object Data);

		[DispId(50)]
		void UnloadImage([In, MarshalAs(UnmanagedType.I4)] int lImage);

		[DispId(51)]
		void UnloadAllImages();

		[DispId(52)]
		void _Advise([In, MarshalAs(UnmanagedType.Interface)] IViewEventsSink pSink);

		[DispId(53)]
		void SelectCursors([In, MarshalAs(UnmanagedType.Struct)] ref object Ids, [In] bool bSelect);

		[DispId(54)]
		void ShowCursors2([In, MarshalAs(UnmanagedType.Struct)] ref object Ids, [In] bool bHide);

		[DispId(55)]
		void SetSelectionRect([In] double Latitude1, [In] double Longitude1, [In] double Latitude2, [In] double Longitude2);

		[DispId(56)]
		void RemoveSelectionRect();

		/// <summary>
		/// DispId 0 is DISPID_VALUE, the default member of an IDispatch object, which is why
		/// DefaultMember names hWnd; the handle comes back as a 32-bit int.
		/// </summary>
		[DispId(0)]
		int hWnd { get; }

		[DispId(1)]
		Tool Tool { get; set; }

		[DispId(2)]
		int MaptipOptions { get; set; }

		[DispId(3)]
		bool AutoReturnFocusToParent { get; set; }

		[DispId(6)]
		bool ShowGoogleMaps { get; set; }

		[DispId(7)]
		bool ShowVectorMapObjects { get; set; }

		[DispId(8)]
		bool ShowAttachments { get; set; }

		[DispId(9)]
		bool ShowGridLines { get; set; }
	}

	/// <summary>
	/// Shares its GUID with the Application coclass interface, so a cast to either one asks the COM
	/// object for the same interface.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("F2172432-C29B-47DE-91B6-4E8FFF0B3AFE")]
	public interface IApplication
	{
		[DispId(2)]
		void MinimizeWindow();

		[DispId(3)]
		void RestoreWindow();

		[DispId(4)]
		void Exit();

		/// <summary>
		/// Called from C# with no arguments, Open passes an empty name, bAdd false and bWait true.
		/// </summary>
		[DispId(5)]
		void Open([In, MarshalAs(UnmanagedType.BStr)] string strFileName = "", [In] bool bAdd = false, [In] bool bWait = true);

		[DispId(6)]
		void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string strFileName, [In, MarshalAs(UnmanagedType.BStr)] string strFormat = "");

		/// <summary>
		/// The View returned is the coclass interface, so one reference carries both IView and the
		/// view event interface.
		/// </summary>
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		View GetView([In, MarshalAs(UnmanagedType.BStr)] string strDeveloperKey);

		/// <summary>
		/// The parent window handle is passed as a 32-bit int.
		/// </summary>
		[DispId(9)]
		[return: MarshalAs(UnmanagedType.Interface)]
		View ConnectView([In, MarshalAs(UnmanagedType.BStr)] string strDeveloperKey, [In] int hWndParent);

		[DispId(10)]
		void ShowAboutBox([In] int hWndParent = 0);

		[DispId(14)]
		void ResetModified();

		[DispId(15)]
		void Close();

		[DispId(17)]
		void ShowActivationBox([In] int hWndParent = 0);

		[DispId(19)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string LastOpenedFile([In] int lIndex = 0);

		[DispId(20)]
		void LoadMapSkin([In, MarshalAs(UnmanagedType.BStr)] string strPath, [In] bool Day = true);

		/// <summary>
		/// Fmt is pfDefault when a C# caller omits it.
		/// </summary>
		[DispId(23)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string PositionToString([In] double Latitude, [In] double Longitude, [In] PositionFormat Fmt = PositionFormat.pfDefault);

		/// <summary>
		/// The parsed position is written into the two ref doubles; by default the bool result is
		/// marshalled as a COM VARIANT_BOOL.
		/// </summary>
		[DispId(24)]
		bool StringToPosition([In, MarshalAs(UnmanagedType.BStr)] string strPosition, ref double Latitude, ref double Longitude);

		// Register event sink if you need any event handling (pSink should implement IApplicationEventsSink)
		[DispId(25)]
		void _Advise([In, MarshalAs(UnmanagedType.Interface)] IApplicationEventsSink pSink);

		[DispId(1)]
		string Version { [return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(7)]
		StatusBar StatusBar { [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(11)]
		bool IsRegistered { get; }
	}

	/// <summary>
	/// ComVisible(false) keeps these delegates out of any type library exported from this assembly;
	/// each has the parameter list of one sink method.
	/// </summary>
	[ComVisible(false)]
	public delegate void IApplicationEventsSink_OnFileLoadedEventHandler();

	[ComVisible(false)]
	public delegate void IApplicationEventsSink_OnFileLoadFailedEventHandler();

	[ComVisible(false)]
	public delegate void IStatusEventsSink_OnProgressEventHandler([In] int lProgress);

	[ComVisible(false)]
	public delegate void IStatusEventsSink_OnStatusEventHandler([In, MarshalAs(UnmanagedType.BStr)] string strStatus);

	[ComVisible(false)]
	public delegate void IStatusEventsSink_OnStatusInfoEventHandler([In, MarshalAs(UnmanagedType.BStr)] string strStatusInfo);

	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	[Guid("F9C0EA5F-CCD5-4FD6-A3B8-EE7940667B08")]
	public interface IRegister
	{
		[DispId(1610743808)]
		int _GetHWKey();

		[DispId(1610743809)]
		bool _ValidateLic([In] int lKey);
	}

	#endregion
}
