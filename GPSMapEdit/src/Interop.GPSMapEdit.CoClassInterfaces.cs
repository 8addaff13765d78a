using System;
using System.Runtime.InteropServices;

namespace GPSMapEdit
{
	#region CoClass interfaces and event interfaces

	/// <summary>
	/// The application object's coclass interface; the only one a caller creates with new. Off
	/// Windows there is no COM, so the map host's stand-in class is created instead.
	/// </summary>
	[ComImport]
	[Guid("F2172432-C29B-47DE-91B6-4E8FFF0B3AFE")]
#if GME_STANDIN
	[CoClass(typeof(HostApplication))]
#else
	[CoClass(typeof(ApplicationClass))]
#endif
	public interface Application : IApplication, IApplicationEventsSink_Event
	{
	}

	public interface View : IView, IViewEventsSink_Event
	{
	}

	public interface Cursor : ICursor
	{
	}

	public interface Path : IPath
	{
	}

	public interface StatusBar : IStatusBar, IStatusEventsSink_Event
	{
	}

	public interface Statistics : IStatistics
	{
	}

	public interface Edit : IEdit
	{
	}

	/// <summary>
	/// The set of cursors that IView.AddCursors creates.
	/// </summary>
	public interface ICursors
	{
	}

	[ComVisible(false)]
	public interface IApplicationEventsSink_Event
	{
	}

	[ComVisible(false)]
	public interface IViewEventsSink_Event
	{
	}

	[ComVisible(false)]
	public interface IStatusEventsSink_Event
	{
	}

	#endregion
}
