/*
 * Connects a COM map-editing component to .NET: an event provider turns .NET handler subscriptions
 * into connection-point advisories, and three COM-imported classes forward their calls by dispatch
 * id to the component. Each add_ call looks up the connection point on first use through the
 * container given to the constructor. It then advises a new sink helper and records it, with its
 * cookie, in one list shared by every event kind. Each remove_ call unadvises the first helper
 * whose delegate for that event equals the handler, and after the last helper releases the
 * connection point so the next add starts over. Every add and remove locks the provider instance,
 * so subscription changes happen one at a time.
 */
#pragma warning disable CS1591

namespace GPSMapEdit
{
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    sealed internal partial class IViewEventsSink_EventProvider : IViewEventsSink_Event, IDisposable
    {
        
        /// <summary>
        /// Stored at construction and used only by Init, which asks it for the connection point
        /// whenever the provider currently has none.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink helper per successful add, in subscription order. It is null until the
        /// first add and is set back to null when the last helper is removed, which is how remove
        /// calls detect that nothing is subscribed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null before the first add and after the last remove; add calls test it to decide whether
        /// Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point and starts an empty helper list. Callers invoke it only
        /// under the instance lock and only while m_ConnectionPoint is null, and in that state the
        /// list is also null, so no live helpers are discarded.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tempConnectionPoint = null;
            // The 16 bytes form the identifier of the outgoing interface whose connection point is
            // requested. Their order follows the Guid(byte[]) constructor, so changing any byte
            // asks for a different interface.
            Guid tempGuid = new Guid(new byte[] {
                    2,
                    177,
                    63,
                    77,
                    59,
                    218,
                    75,
                    73,
                    141,
                    157,
                    111,
                    250,
                    29,
                    113,
                    173,
                    149});
            // The ComTypes declaration of FindConnectionPoint returns no HRESULT, so a failed
            // lookup surfaces as an exception; both fields then keep their null values and the
            // caller's finally block still releases the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = tempConnectionPoint;
            // The list is only ever created here. After the last helper is removed and the list is
            // nulled, the next add therefore has to pass through Init before it can call Add.
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Subscribes a scale-change handler by advising a new sink helper. Each call creates a
        /// separate advisory, so adding the same handler twice yields two helpers, and each of them
        /// needs its own remove call.
        /// </summary>
        public void add_OnScaleChange(IViewEventsSink_OnScaleChangeEventHandler handler)
        {
            // Locks on the provider itself, the same object every add and remove locks on, so the
            // lazy Init, the Advise and the list update happen as one step with respect to other
            // subscribers.
            Monitor.Enter(this);
            try
            {
                // Null on first use and after the last handler was removed; in the latter case the
                // connection point was released and must be looked up again.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                // The returned cookie is the only handle Unadvise accepts later, so it is kept on
                // the helper. If Advise throws, the helper never reaches the list and the lock is
                // still released.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only this event's delegate field is assigned here, and remove_OnScaleChange
                // matches helpers by this field alone.
                helper.m_OnScaleChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes at most one subscription per call: the first helper, in subscription order,
        /// whose scale-change delegate equals the handler. Example with helpers [A scale h1, B
        /// position h2, C scale h1]: removing h1 finds A at index 0, unadvises it, and because
        /// count was 3 keeps the connection point, leaving [B, C]. A handler that was never added,
        /// or null, matches nothing, and the call returns with no effect.
        /// </summary>
        public void remove_OnScaleChange(IViewEventsSink_OnScaleChangeEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Null means no handler of any kind is subscribed, either because nothing was ever
                // added or because the last remove released everything.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Count is read once before the loop. It stays valid because the loop breaks
                    // right after the only RemoveAt, so no index is read after the list shrinks.
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            // Delegate equality compares the target and method, and for combined
                            // delegates the whole invocation list. A new delegate built from the
                            // same method and instance therefore still matches the one that was
                            // added.
                            if (((helper.m_OnScaleChangeDelegate != null) 
                                        && (helper.m_OnScaleChangeDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Passes the cookie from the matching Advise, so only this
                                // helper's advisory ends and the other helpers on the same
                                // connection point stay advised.
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count is the size before this removal, so a value above one
                                // means other helpers, for any event, still rely on the connection
                                // point. Example: count 2 leaves one helper and keeps the
                                // connection point; count 1 means the list is now empty.
                                if ((count > 1))
                                {
                                    break;
                                }
                                // With the last helper gone, the runtime wrapper of the connection
                                // point is released and both fields are nulled. The next add then
                                // runs Init again and gets a fresh connection point and a fresh
                                // list.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Follows the same steps as add_OnScaleChange, but the new helper carries only a
        /// position-change delegate. It shares the helper list and connection point with every
        /// other event kind.
        /// </summary>
        public void add_OnPositionChange(IViewEventsSink_OnPositionChangeEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                // The cookie is recorded before the helper joins the list, so any helper in the
                // list can always be unadvised.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnPositionChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches on the position-change delegate only, so an equal delegate subscribed to a
        /// different event stays in place. The last-helper release depends on the total list size,
        /// whichever events the remaining helpers belong to.
        /// </summary>
        public void remove_OnPositionChange(IViewEventsSink_OnPositionChangeEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnPositionChangeDelegate != null) 
                                        && (helper.m_OnPositionChangeDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Example: with one scale-change helper and one position-change
                                // helper, removing the position handler sees count 2, keeps the
                                // connection point, and leaves the scale-change advisory in place.
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnLeftDown handler the same way: a new helper with only
        /// m_OnLeftDownDelegate set, advised on the shared connection point.
        /// </summary>
        public void add_OnLeftDown(IViewEventsSink_OnLeftDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnLeftDownDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Searches from index 0 and stops at the first match, so with duplicate subscriptions the
        /// oldest one is removed first.
        /// </summary>
        public void remove_OnLeftDown(IViewEventsSink_OnLeftDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnLeftDownDelegate != null) 
                                        && (helper.m_OnLeftDownDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise runs while the lock is still held, so no add can
                                // interleave between the list change and the advisory ending.
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnLeftUp handler; as with the other adds, the lock is released in finally
        /// even if Init or Advise throws.
        /// </summary>
        public void add_OnLeftUp(IViewEventsSink_OnLeftUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnLeftUpDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnLeftUp subscription equal to the handler and, when it was the only
        /// helper left, also releases the connection point.
        /// </summary>
        public void remove_OnLeftUp(IViewEventsSink_OnLeftUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnLeftUpDelegate != null) 
                                        && (helper.m_OnLeftUpDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnRightDown handler with its own helper and cookie.
        /// </summary>
        public void add_OnRightDown(IViewEventsSink_OnRightDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnRightDownDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same matching and release rules as the other removes, applied to m_OnRightDownDelegate.
        /// </summary>
        public void remove_OnRightDown(IViewEventsSink_OnRightDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnRightDownDelegate != null) 
                                        && (helper.m_OnRightDownDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnRightUp handler; Init runs only if no connection point is currently
        /// held.
        /// </summary>
        public void add_OnRightUp(IViewEventsSink_OnRightUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnRightUpDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnRightUp subscription equal to the handler; a null list or an empty list
        /// makes the call a no-op.
        /// </summary>
        public void remove_OnRightUp(IViewEventsSink_OnRightUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnRightUpDelegate != null) 
                                        && (helper.m_OnRightUpDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnDoubleClick handler with its own advisory.
        /// </summary>
        public void add_OnDoubleClick(IViewEventsSink_OnDoubleClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnDoubleClickDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnDoubleClick subscription equal to the handler, by its stored cookie.
        /// </summary>
        public void remove_OnDoubleClick(IViewEventsSink_OnDoubleClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnDoubleClickDelegate != null) 
                                        && (helper.m_OnDoubleClickDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnHover handler with its own advisory.
        /// </summary>
        public void add_OnHover(IViewEventsSink_OnHoverEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IViewEventsSink_SinkHelper helper = new IViewEventsSink_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnHoverDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnHover subscription. Releasing the connection point here also affects later
        /// adds for every event, since they all share it.
        /// </summary>
        public void remove_OnHover(IViewEventsSink_OnHoverEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            IViewEventsSink_SinkHelper helper = ((IViewEventsSink_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((helper.m_OnHoverDelegate != null) 
                                        && (helper.m_OnHoverDelegate.Equals(handler) == true)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only casts the container and makes no other COM call until the first add. An object that
        /// does not implement IConnectionPointContainer makes this cast throw InvalidCastException.
        /// </summary>
        public IViewEventsSink_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Runs the class's Finalize cleanup directly and then tells the garbage collector to skip
        /// finalization, so that cleanup does not run a second time.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }

    
    /// <summary>
    /// ComImport with a Guid makes new ApplicationClass() create the COM object registered under
    /// that class id. The members have no managed bodies; the runtime forwards each one to the
    /// matching COM interface member. ComSourceInterfaces names the event interface in a
    /// double-null-terminated list for event wiring.
    /// </summary>
    [ComImport()]
    [Guid("81588F76-D296-4E3F-9433-829EC3561F57")]
    [TypeLibType(TypeLibTypeFlags.FAppObject | TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FPreDeclId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("GPSMapEdit.IApplicationEventsSink\0\0")]
    public class ApplicationClass : IApplication, Application, IApplicationEventsSink_Event
    {
        /// <summary>
        /// InternalCall with the Runtime code type means the interop layer supplies the body. The
        /// DispId values must match the component's dispatch ids, because renumbering one routes
        /// the call to a different member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        public virtual extern void MinimizeWindow();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(3)]
        public virtual extern void RestoreWindow();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern void Exit();
        
        /// <summary>
        /// Calling Open() with no arguments passes an empty file name, bAdd false and bWait true;
        /// the name is marshaled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(5)]
        public virtual extern void Open([In] [MarshalAs(UnmanagedType.BStr)] string strFileName= "", [In] bool bAdd= false, [In] bool bWait= true);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(6)]
        public virtual extern void SaveAs([In] [MarshalAs(UnmanagedType.BStr)] string strFileName, [In] [MarshalAs(UnmanagedType.BStr)] string strFormat= "");
        
        /// <summary>
        /// Returns the component's View interface pointer wrapped for .NET; the key string is
        /// passed through unchanged as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern View GetView([In] [MarshalAs(UnmanagedType.BStr)] string strDeveloperKey);
        
        /// <summary>
        /// Window handles are passed as 32-bit ints here, so a handle held in an IntPtr has to be
        /// narrowed before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern View ConnectView([In] [MarshalAs(UnmanagedType.BStr)] string strDeveloperKey, [In] int hWndParent);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(10)]
        public virtual extern void ShowAboutBox([In] int hWndParent= 0);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(14)]
        public virtual extern void ResetModified();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(15)]
        public virtual extern void Close();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(17)]
        public virtual extern void ShowActivationBox([In] int hWndParent= 0);
        
        /// <summary>
        /// lIndex defaults to 0, and the returned BSTR becomes a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string LastOpenedFile([In] int lIndex= 0);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(20)]
        public virtual extern void LoadMapSkin([In] [MarshalAs(UnmanagedType.BStr)] string strPath, [In] bool Day= true);
        
        /// <summary>
        /// Fmt defaults to pfDefault; both coordinates are passed as doubles by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(23)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string PositionToString([In] double Latitude, [In] double Longitude, [In] GPSMapEdit.PositionFormat Fmt= GPSMapEdit.PositionFormat.pfDefault);
        
        /// <summary>
        /// Latitude and Longitude are passed by reference, so the component can write into the
        /// caller's variables.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(24)]
        public virtual extern bool StringToPosition([In] [MarshalAs(UnmanagedType.BStr)] string strPosition, ref double Latitude, ref double Longitude);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(25)]
        public virtual extern void _Advise([In] [MarshalAs(UnmanagedType.Interface)] GPSMapEdit.IApplicationEventsSink pSink);
        
        /// <summary>
        /// Read-only property with only a get accessor; the value comes back as a BSTR.
        /// </summary>
        [DispId(1)]
        public virtual extern string Version { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        [DispId(7)]
        public virtual extern GPSMapEdit.StatusBar StatusBar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        [DispId(11)]
        public virtual extern bool IsRegistered { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }
    
    /// <summary>
    /// Created through COM by class id like ApplicationClass, but it declares no source interface,
    /// so it raises no events through this interop.
    /// </summary>
    [ComImport()]
    [Guid("FF9686D3-D510-4587-AB3F-E90D10E74AB6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CursorClass : ICursor, Cursor
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern void Delete();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern void SetPosition([In] double Latitude, [In] double Longitude);
        
        /// <summary>
        /// lAlignMask defaults to 0 when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(15)]
        public virtual extern void SetLabelAlignment([In] int x0, [In] int y0, [In] int lAlignMask= 0);
        
        /// <summary>
        /// FHidden hides the member from type-library browsers, but it stays callable from .NET.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(16)]
        public virtual extern void LoadImageFromFile([In] [MarshalAs(UnmanagedType.BStr)] string strFileName, [In] int x0= 0, [In] int y0= 0);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(17)]
        public virtual extern void UnloadImage();
        
        /// <summary>
        /// Tag is exposed as a getter and setter pair sharing dispatch id 19. UnmanagedType.Struct
        /// on an object marshals the value as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [SpecialName()]
        [DispId(19)]
        public virtual extern object get_Tag();
        
        /// <summary>
        /// The new value is passed by reference as a VARIANT, so callers need a local object
        /// variable to pass in.
        /// </summary>
        [SpecialName()]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(19)]
        public virtual extern void set_Tag([In] [MarshalAs(UnmanagedType.Struct)] ref object ret);
        
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743840)]
        public virtual extern int _GetPrivatePtr();
        
        /// <summary>
        /// Read/write property; each accessor is forwarded to the component separately.
        /// </summary>
        [DispId(2)]
        public virtual extern int Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(3)]
        public virtual extern int Image { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(5)]
        public virtual extern int Radius { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(6)]
        public virtual extern int ContourColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(7)]
        public virtual extern int ArrowColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(8)]
        public virtual extern int Heading { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(9)]
        public virtual extern bool HasHeading { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(10)]
        public virtual extern GPSMapEdit.ArrowShape ArrowShape { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(11)]
        public virtual extern bool Selected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        
        [DispId(12)]
        public virtual extern bool Hidden { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }
    
    /// <summary>
    /// asInner and asOuterNo share the value 0, so a value of 0 reads back as either name, and a
    /// switch statement cannot have case labels for both.
    /// </summary>
    public enum ArrowShape : int
    {
        
        asInner = 0,
        
        asOuterNo = 0,
        
        asOuterTriangle = 1,
        
        asOuterTriangle2Dir = 2,
    }
    
    /// <summary>
    /// Each member is a distinct bit and is meant to be combined with |. Example: acoProvideId |
    /// acoProvideHeading | acoProvideColor = 2 + 4 + 16 = 22.
    /// </summary>
    [Flags()]
    public enum AddCursorsOptions : int
    {
        
        acoAutoIncrementIds = 1,
        
        acoProvideId = 2,
        
        acoProvideHeading = 4,
        
        acoProvideRadius = 8,
        
        acoProvideColor = 16,
        
        acoProvideArrowColor = 32,
        
        acoProvideArrowShape = 64,
        
        acoProvideContourColor = 128,
        
        acoProvideLabelColor = 256,
        
        acoProvideImage = 512,
    }
    
    /// <summary>
    /// Created through COM by class id; every member is forwarded by dispatch id and has no managed
    /// body.
    /// </summary>
    [ComImport()]
    [Guid("9D51C8CB-20DB-4FF3-A141-CCF1DDE8AED0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EditClass : IEdit, Edit
    {
        /// <summary>
        /// lTimes defaults to 1, so Undo() and Redo() each step once when called without an
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern void Undo([In] int lTimes= 1);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        public virtual extern void Redo([In] int lTimes= 1);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(3)]
        public virtual extern void GeneralizeNodesOfPolylinesAndPolygons();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern void RemoveDuplicates();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(5)]
        public virtual extern void MergeInnerPolygons();
        
        /// <summary>
        /// Both cell sizes are passed to the component unchanged as doubles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(6)]
        public virtual extern void SliceAllObjects([In] double dblCellWidth, [In] double dblCellHeight);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(7)]
        public virtual extern void GenerateRoutingNodes();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(8)]
        public virtual extern void RemoveRoutingNodes();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(11)]
        public virtual extern void ResetModified();
    }
}
#pragma warning restore CS1591
