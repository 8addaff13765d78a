#pragma warning disable CS0465

namespace GPSMapEdit
{
    using System.Threading;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The cleanup that Dispose runs: every helper still listed is unadvised, then the connection
    /// point is released. Both fields are cleared, so a later add starts again with Init.
    /// </summary>
    sealed internal partial class IViewEventsSink_EventProvider
    {
        public void Finalize()
        {
            // The finally below releases the lock even if Unadvise or ReleaseComObject throws.
            Monitor.Enter(this);
            try
            {
                // A null connection point means nothing was connected or the teardown already ran,
                // so a second call does nothing.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (IViewEventsSink_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // The release comes after the loop, since every Unadvise is a call on this
                    // same connection point.
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }

    sealed internal partial class IApplicationEventsSink_EventProvider
    {
        public void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (IApplicationEventsSink_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }

    sealed internal partial class IStatusEventsSink_EventProvider
    {
        public void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (IStatusEventsSink_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
#pragma warning restore CS0465
