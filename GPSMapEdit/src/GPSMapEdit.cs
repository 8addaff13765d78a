/*
 * Bridges COM connection-point events to .NET delegates for three sink interfaces. Each event
 * provider wraps an object cast to IConnectionPointContainer, and the first add of any of its
 * events lazily finds the connection point and creates a list of sink helpers. Every add creates a
 * new helper holding just that one delegate, advises it on the connection point and stores the
 * returned cookie so remove can unadvise it later. The event source calls the helper's interface
 * methods, which forward to the delegate when it is set. When the last helper is removed, the
 * connection point is released and a later add starts again with Init.
 */
namespace GPSMapEdit {
    /// <summary>
    /// Sink object handed to the connection point; only one of its three delegates is set, by
    /// whichever event of the provider created it, so calls for the other two do nothing.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IStatusEventsSink_SinkHelper : IStatusEventsSink {
        public IStatusEventsSink_OnProgressEventHandler m_OnProgressDelegate;
        public IStatusEventsSink_OnStatusEventHandler m_OnStatusDelegate;
        public IStatusEventsSink_OnStatusInfoEventHandler m_OnStatusInfoDelegate;
        /// <summary>
        /// Cookie returned by Advise; the provider's remove passes it to Unadvise to break this
        /// helper's connection, and it stays 0 until the helper is advised.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Forwards a progress call to the delegate. The null check matters because the delegate is
        /// assigned only after Advise returns, and helpers created for other events never set it.
        /// </summary>
        public void OnProgress(int progress) {
            if (m_OnProgressDelegate != null) {
                m_OnProgressDelegate(progress);
            }
        }
        /// <summary>
        /// Forwards a status string to its delegate, or ignores the call when this helper was
        /// created for another event.
        /// </summary>
        public void OnStatus(string status) {
            if (m_OnStatusDelegate != null) {
                m_OnStatusDelegate(status);
            }
        }
        /// <summary>
        /// Forwards a status-info string to its delegate, or ignores the call when no delegate is
        /// set.
        /// </summary>
        public void OnStatusInfo(string info) {
            if (m_OnStatusInfoDelegate != null) {
                m_OnStatusInfoDelegate(info);
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly, such as the provider's add accessors, can
        /// create helpers; the assignments restate the fields' default values.
        /// </summary>
        internal IStatusEventsSink_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnProgressDelegate = null;
            this.m_OnStatusDelegate = null;
            this.m_OnStatusInfoDelegate = null;
        }
    }
    
    internal sealed partial class IStatusEventsSink_EventProvider : IStatusEventsSink_Event, System.IDisposable {
        /// <summary>
        /// Called from the add accessors only while the lock is held and m_ConnectionPoint is null.
        /// It looks up the connection point for the sink interface ID given as the byte array, and
        /// starts a fresh empty helper list.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
            System.Guid sinkGuid;
            sinkGuid = new System.Guid(new byte[] {
                             120, 
                             160, 
                             81, 
                             68, 
                             141, 
                             112, 
                             67, 
                             76, 
                             177, 
                             107, 
                             89, 
                             217, 
                             50, 
                             81, 
                             202, 
                             127
                         });
            // The out value is copied into the field only after the call returns, so
            // m_ConnectionPoint stays null if this call throws, and the next add tries Init again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref sinkGuid, out connectionPoint);
            this.m_ConnectionPoint = connectionPoint;
            // Remove nulls this list when the last helper goes, so it must be re-created here
            // rather than in the constructor.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each add creates its own helper and its own connection. The same delegate added twice
        /// therefore gives two helpers and two callbacks per event, and each remove takes away only
        /// one of them.
        /// </summary>
        public event IStatusEventsSink_OnProgressEventHandler OnProgress {
            add {
                // The add and remove accessors of every event lock this same instance, so Init,
                // Advise and changes to the shared helper list never interleave between threads.
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_ConnectionPoint == null) {
                        this.Init();
                    }
                    IStatusEventsSink_SinkHelper helper = new IStatusEventsSink_SinkHelper();
                    int cookie = 0;
                    // Advise registers the helper with the source and yields a cookie identifying
                    // that single connection.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnProgressDelegate = value;
                    // Keeping the helper in the list lets remove find it by delegate and unadvise
                    // it by cookie.
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Searches for the first helper whose progress delegate equals value and drops that
            // one only. Helpers for other events have null here and are skipped. When the list is
            // null, because nothing was added or everything was already removed, or when no helper
            // matches, nothing happens.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_aEventSinkHelpers != null) {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++) {
                            IStatusEventsSink_SinkHelper helper = (IStatusEventsSink_SinkHelper)this.m_aEventSinkHelpers[i];
                            // Delegate equality compares target and method, so a new delegate
                            // built from the same method on the same object also matches.
                            if (helper.m_OnProgressDelegate != null && helper.m_OnProgressDelegate.Equals(value)) {
                                // The loop breaks right after this removal, so the shifted indexes
                                // and the stale count are never used to keep iterating.
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count is the size before RemoveAt, so this tests whether the
                                // list is now empty. With three helpers count is 3 and the
                                // connection stays open; with one helper count is 1, so after
                                // removal the connection point is released.
                                if (count <= 1) {
                                    // Releases the runtime wrapper for the connection point.
                                    // Nulling both fields returns the provider to its initial
                                    // state, and the next add calls Init.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same subscribe and unsubscribe protocol as OnProgress, but the helper carries only the
        /// status delegate and remove matches on that field.
        /// </summary>
        public event IStatusEventsSink_OnStatusEventHandler OnStatus {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_ConnectionPoint == null) {
                        this.Init();
                    }
                    IStatusEventsSink_SinkHelper helper = new IStatusEventsSink_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Finds and unadvises the first helper whose status delegate equals value, and
            // releases the connection point once the list empties.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_aEventSinkHelpers != null) {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++) {
                            IStatusEventsSink_SinkHelper helper = (IStatusEventsSink_SinkHelper)this.m_aEventSinkHelpers[i];
                            if (helper.m_OnStatusDelegate != null && helper.m_OnStatusDelegate.Equals(value)) {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1) {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same protocol again, with the status-info delegate stored on the helper and matched on
        /// removal.
        /// </summary>
        public event IStatusEventsSink_OnStatusInfoEventHandler OnStatusInfo {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_ConnectionPoint == null) {
                        this.Init();
                    }
                    IStatusEventsSink_SinkHelper helper = new IStatusEventsSink_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnStatusInfoDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Finds and unadvises the first helper whose status-info delegate equals value, and
            // releases the connection point once the list empties.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_aEventSinkHelpers != null) {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++) {
                            IStatusEventsSink_SinkHelper helper = (IStatusEventsSink_SinkHelper)this.m_aEventSinkHelpers[i];
                            if (helper.m_OnStatusInfoDelegate != null && helper.m_OnStatusInfoDelegate.Equals(value)) {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1) {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException when container does not implement
        /// IConnectionPointContainer. No connection point is looked up until the first add.
        /// </summary>
        public IStatusEventsSink_EventProvider(object container) {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }
        
        /// <summary>
        /// Runs the class's Finalize logic directly, then suppresses the finalizer so the garbage
        /// collector does not run it a second time.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Source object given to the constructor; Init uses it each time it has to look up the
        /// connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per add call across all three events; it is null before the first add
        /// and after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means the provider is not connected, which is the condition the add
        /// accessors test before calling Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }
    
    /// <summary>
    /// Sink for the application interface; its two callbacks take no arguments, and only the
    /// delegate of the event that created the helper is set.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IApplicationEventsSink_SinkHelper : IApplicationEventsSink {
        public IApplicationEventsSink_OnFileLoadedEventHandler m_OnFileLoadedDelegate;
        public IApplicationEventsSink_OnFileLoadFailedEventHandler m_OnFileLoadFailedDelegate;
        /// <summary>
        /// Cookie from Advise, used by the provider's remove to unadvise this helper.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Raises the file-loaded delegate when it is set, and ignores the call on helpers created
        /// for the other event.
        /// </summary>
        public void OnFileLoaded() {
            if (m_OnFileLoadedDelegate != null) {
                m_OnFileLoadedDelegate();
            }
        }
        /// <summary>
        /// Raises the load-failed delegate when it is set, and otherwise ignores the call.
        /// </summary>
        public void OnFileLoadFailed() {
            if (m_OnFileLoadFailedDelegate != null) {
                m_OnFileLoadFailedDelegate();
            }
        }
        /// <summary>
        /// Internal constructor; the provider's add accessors create these helpers and then advise
        /// them.
        /// </summary>
        internal IApplicationEventsSink_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnFileLoadedDelegate = null;
            this.m_OnFileLoadFailedDelegate = null;
        }
    }
    
    internal sealed partial class IApplicationEventsSink_EventProvider : IApplicationEventsSink_Event, System.IDisposable {
        /// <summary>
        /// Same lazy lookup as the status provider, using this sink interface's ID, and it likewise
        /// resets the helper list.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
            System.Guid sinkGuid;
            sinkGuid = new System.Guid(new byte[] {
                             48, 
                             215, 
                             40, 
                             237, 
                             161, 
                             39, 
                             68, 
                             76, 
                             165, 
                             110, 
                             84, 
                             243, 
                             163, 
                             176, 
                             197, 
                             144
                         });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref sinkGuid, out connectionPoint);
            this.m_ConnectionPoint = connectionPoint;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Locks this instance, initializes the provider on first use, then advises a new helper
        /// that carries only this delegate and records its cookie.
        /// </summary>
        public event IApplicationEventsSink_OnFileLoadedEventHandler OnFileLoaded {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_ConnectionPoint == null) {
                        this.Init();
                    }
                    IApplicationEventsSink_SinkHelper helper = new IApplicationEventsSink_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnFileLoadedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Removes and unadvises the first helper whose file-loaded delegate equals value.
            // Because count is the size before removal, the connection point is released when that
            // helper was the last one.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_aEventSinkHelpers != null) {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++) {
                            IApplicationEventsSink_SinkHelper helper = (IApplicationEventsSink_SinkHelper)this.m_aEventSinkHelpers[i];
                            if (helper.m_OnFileLoadedDelegate != null && helper.m_OnFileLoadedDelegate.Equals(value)) {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1) {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same as OnFileLoaded, but the new helper carries the load-failed delegate.
        /// </summary>
        public event IApplicationEventsSink_OnFileLoadFailedEventHandler OnFileLoadFailed {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_ConnectionPoint == null) {
                        this.Init();
                    }
                    IApplicationEventsSink_SinkHelper helper = new IApplicationEventsSink_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnFileLoadFailedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Matches on the load-failed delegate. A value that was never added, or a list already
            // set to null, leaves everything unchanged.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if (this.m_aEventSinkHelpers != null) {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++) {
                            IApplicationEventsSink_SinkHelper helper = (IApplicationEventsSink_SinkHelper)this.m_aEventSinkHelpers[i];
                            if (helper.m_OnFileLoadFailedDelegate != null && helper.m_OnFileLoadFailedDelegate.Equals(value)) {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1) {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// The container is only cast and stored here; the connection point is looked up on the
        /// first add.
        /// </summary>
        public IApplicationEventsSink_EventProvider(object container) {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }
        
        /// <summary>
        /// Runs Finalize directly, then stops the garbage collector from finalizing this instance
        /// again.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }
    
    /// <summary>
    /// Sink for view events: two notifications with no result, five mouse callbacks returning a
    /// bool, and a hover callback returning a string.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IViewEventsSink_SinkHelper : IViewEventsSink {
        public IViewEventsSink_OnScaleChangeEventHandler m_OnScaleChangeDelegate;
        public IViewEventsSink_OnPositionChangeEventHandler m_OnPositionChangeDelegate;
        public IViewEventsSink_OnLeftDownEventHandler m_OnLeftDownDelegate;
        public IViewEventsSink_OnLeftUpEventHandler m_OnLeftUpDelegate;
        public IViewEventsSink_OnRightDownEventHandler m_OnRightDownDelegate;
        public IViewEventsSink_OnRightUpEventHandler m_OnRightUpDelegate;
        public IViewEventsSink_OnDoubleClickEventHandler m_OnDoubleClickDelegate;
        public IViewEventsSink_OnHoverEventHandler m_OnHoverDelegate;
        /// <summary>
        /// Cookie from Advise that identifies this helper's connection when it is unadvised.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Forwards the new scale to its delegate, or ignores the call when none is set.
        /// </summary>
        public void OnScaleChange(double scale) {
            if (m_OnScaleChangeDelegate != null) {
                m_OnScaleChangeDelegate(scale);
            }
        }
        /// <summary>
        /// Passes latitude and longitude to the delegate unchanged.
        /// </summary>
        public void OnPositionChange(double latitude, double longitude) {
            if (m_OnPositionChangeDelegate != null) {
                m_OnPositionChangeDelegate(latitude, longitude);
            }
        }
        /// <summary>
        /// The &amp;&amp; short-circuits, so the result is false without calling anything when no
        /// delegate is set, and otherwise it is the delegate's own answer to the source.
        /// </summary>
        public bool OnLeftDown(double latitude, double longitude, Cursor cursor) {
            return m_OnLeftDownDelegate != null && m_OnLeftDownDelegate(latitude, longitude, cursor);
        }
        /// <summary>
        /// Same rule as OnLeftDown: false when there is no delegate, otherwise the delegate's
        /// result.
        /// </summary>
        public bool OnLeftUp(double latitude, double longitude, Cursor cursor) {
            return m_OnLeftUpDelegate != null && m_OnLeftUpDelegate(latitude, longitude, cursor);
        }
        /// <summary>
        /// Returns false when there is no delegate, otherwise whatever the delegate decides.
        /// </summary>
        public bool OnRightDown(double latitude, double longitude, Cursor cursor) {
            return m_OnRightDownDelegate != null && m_OnRightDownDelegate(latitude, longitude, cursor);
        }
        /// <summary>
        /// Returns false when there is no delegate, otherwise the delegate's result.
        /// </summary>
        public bool OnRightUp(double latitude, double longitude, Cursor cursor) {
            return m_OnRightUpDelegate != null && m_OnRightUpDelegate(latitude, longitude, cursor);
        }
        /// <summary>
        /// Returns false when there is no delegate, otherwise the delegate's result for the double
        /// click.
        /// </summary>
        public bool OnDoubleClick(double latitude, double longitude, Cursor cursor) {
            return m_OnDoubleClickDelegate != null && m_OnDoubleClickDelegate(latitude, longitude, cursor);
        }
        /// <summary>
        /// Returns the delegate's string, or null when this helper has no hover delegate, so the
        /// source also gets null on helpers created for other view events.
        /// </summary>
        public string OnHover(double latitude, double longitude, Cursor cursor) {
            if (m_OnHoverDelegate != null) {
                return m_OnHoverDelegate(latitude, longitude, cursor);
            }
            return null;
        }
        /// <summary>
        /// Internal constructor; all eight delegates start null, and the creating code sets one of
        /// them after advising the helper.
        /// </summary>
        internal IViewEventsSink_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnScaleChangeDelegate = null;
            this.m_OnPositionChangeDelegate = null;
            this.m_OnLeftDownDelegate = null;
            this.m_OnLeftUpDelegate = null;
            this.m_OnRightDownDelegate = null;
            this.m_OnRightUpDelegate = null;
            this.m_OnDoubleClickDelegate = null;
            this.m_OnHoverDelegate = null;
        }
    }
}
