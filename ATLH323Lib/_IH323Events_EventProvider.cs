/*
 * Connects .NET event handlers to a COM connection point. Each add method creates a new sink
 * helper, registers it with the connection point through Advise, and keeps it in a shared list.
 * Each remove method finds the sink that carries the given delegate and unregisters it by its
 * cookie. The connection point is looked up by Init on the first add, and again after the last
 * sink has been removed, at which point it is released. The connection point and the sink list are
 * shared by every event and are only changed inside lock(this), so one list holds the sinks of all
 * event kinds.
 */
namespace ATLH323Lib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using ComTypes = System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IH323Events_EventProvider : _IH323Events_Event, IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Object passed to the constructor. Only Init reads it, to look up the connection point,
        /// so it stays set for the provider's whole lifetime.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, of any event kind, in the order they were
        /// added. It is null before the first add and after the last remove, and it is non-null
        /// exactly when m_ConnectionPoint is.
        /// </summary>
        ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Connection point for the event interface, found by Init. Null means no subscription is
        /// active, and the next add will call Init again.
        /// </summary>
        IConnectionPoint m_ConnectionPoint;
        #endregion

        #region EventProvider Constructor.
        /// <summary>
        /// Only stores the container and makes no other COM call, so a failed lookup shows up on
        /// the first add. The cast throws InvalidCastException if the object does not support
        /// IConnectionPointContainer.
        /// </summary>
        public _IH323Events_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }
        #endregion

        #region Private Helper Functions
        /// <summary>
        /// Every add method calls this under the lock when m_ConnectionPoint is null. It sets both
        /// shared fields and starts a fresh, empty sink list. If FindConnectionPoint throws,
        /// neither field is assigned, so the next add simply tries again.
        /// </summary>
        void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // Interface ID of the event interface, built from its 16-byte binary form; the
            // Guid(byte[]) constructor requires exactly 16 bytes.
            Guid tmpIID = new Guid(new byte[] { 194, 200, 212, 253, 201, 105, 211, 17, 157, 200, 82, 84, 0, 227, 140, 249 });
            // Asks the container for the connection point of that interface. The result goes
            // through a local first, so the field is only assigned after the call returns.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }
        #endregion

        #region _IH323Events_Event Member
        /// <summary>
        /// Each call creates and advises a separate sink, even for a handler that was already
        /// added. Adding the same delegate twice therefore gives two connections and needs two
        /// removes.
        /// </summary>
        public void add_RemoteUserInput(_IH323Events_RemoteUserInputEventHandler handler)
        {
            lock (this)
            {
                // True on the first add and after the last handler was removed, so the connection
                // point is looked up again here.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                // Advise registers the sink with the source and hands back the cookie that
                // Unadvise needs later. If Advise throws, the sink is never added to the list.
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                // The cookie is kept on the sink because it is the only key the remove method has
                // for undoing this registration.
                tmpSinkHelper.m_dwCookie = cookie;
                // Each sink holds a single delegate, and the remove methods match only on the
                // field for their own event.
                tmpSinkHelper.m_RemoteUserInputDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Finds the first sink whose RemoteUserInput delegate equals the handler, drops it from
        /// the list and unadvises its cookie. A handler that was never added does nothing, and so
        /// does a call while the list is null. Sinks made for other events have this field null and
        /// are skipped.
        /// </summary>
        public void remove_RemoteUserInput(_IH323Events_RemoteUserInputEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read before removing, so tmpCount == 1 below means this sink
                    // was the last one of any event kind. Example: adding handlers A then B gives
                    // a count of 2. Removing A leaves the connection point open; removing B then
                    // sees 1 and releases it.
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_RemoteUserInputDelegate != null
                            && tmpSinkHelper.m_RemoteUserInputDelegate.Equals(handler))
                        {
                            // Removing inside the indexed loop works because the loop breaks right
                            // after. The list entry is dropped first, then the COM registration.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The last sink is gone, so the connection point is released and both
                            // fields are reset to null; the next add runs Init again.
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first match is removed. A second registration of the same
                            // handler stays until another remove call.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_RemoteUserInput, but the handler goes into the sink's ReceivedCall
        /// delegate field. The sink joins the shared list used by every event.
        /// </summary>
        public void add_ReceivedCall(_IH323Events_ReceivedCallEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_ReceivedCallDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Same search as remove_RemoteUserInput, matched on the ReceivedCall field. Because the
        /// list is shared, the connection point is only released when no handler of any event is
        /// left.
        /// </summary>
        public void remove_ReceivedCall(_IH323Events_ReceivedCallEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_ReceivedCallDelegate != null
                            && tmpSinkHelper.m_ReceivedCallDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a RemoteRinging handler through its own new sink and cookie, calling Init first if
        /// no connection point is held.
        /// </summary>
        public void add_RemoteRinging(_IH323Events_RemoteRingingEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_RemoteRingingDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first sink whose RemoteRinging delegate equals the handler. Delegate
        /// equality compares the target and method, so a new delegate for the same method and
        /// object still matches.
        /// </summary>
        public void remove_RemoteRinging(_IH323Events_RemoteRingingEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_RemoteRingingDelegate != null
                            && tmpSinkHelper.m_RemoteRingingDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a RemoteBusy handler. A null handler still gets a sink and a connection, but the
        /// remove methods skip sinks whose delegate is null, so that sink stays in the list.
        /// </summary>
        public void add_RemoteBusy(_IH323Events_RemoteBusyEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_RemoteBusyDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes a RemoteBusy handler. The loop stops at the first match, so each call unadvises
        /// at most one cookie.
        /// </summary>
        public void remove_RemoteBusy(_IH323Events_RemoteBusyEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_RemoteBusyDelegate != null
                            && tmpSinkHelper.m_RemoteBusyDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a Connected handler with its own sink; the stored cookie ties this handler to
        /// exactly one Advise call.
        /// </summary>
        public void add_Connected(_IH323Events_ConnectedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_ConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes a Connected handler by unadvising the cookie that add_Connected stored on its
        /// sink.
        /// </summary>
        public void remove_Connected(_IH323Events_ConnectedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_ConnectedDelegate != null
                            && tmpSinkHelper.m_ConnectedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a Disconnected handler. Init runs only when no connection point is held, so all
        /// handlers added in between share one connection point.
        /// </summary>
        public void add_Disconnected(_IH323Events_DisconnectedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_DisconnectedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes a Disconnected handler. Nothing happens when the list is null, which is the case
        /// before any add and after the last remove.
        /// </summary>
        public void remove_Disconnected(_IH323Events_DisconnectedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_DisconnectedDelegate != null
                            && tmpSinkHelper.m_DisconnectedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an Error handler in the same way as the other add methods, with a new sink and
        /// cookie for this one delegate.
        /// </summary>
        public void add_Error(_IH323Events_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_ErrorDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes an Error handler. Sinks for other events are passed over because their Error
        /// field is null.
        /// </summary>
        public void remove_Error(_IH323Events_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_ErrorDelegate != null
                            && tmpSinkHelper.m_ErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a SoundRxDevice handler. The lock keeps the Init call, the Advise call and the list
        /// update together against concurrent adds and removes.
        /// </summary>
        public void add_SoundRxDevice(_IH323Events_SoundRxDeviceEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_SoundRxDeviceDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes a SoundRxDevice handler. If it was the last sink of any kind, the connection
        /// point is released as well.
        /// </summary>
        public void remove_SoundRxDevice(_IH323Events_SoundRxDeviceEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_SoundRxDeviceDelegate != null
                            && tmpSinkHelper.m_SoundRxDeviceDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a SoundTxDevice handler through a new sink; the cookie from Advise is kept on that
        /// sink for removal.
        /// </summary>
        public void add_SoundTxDevice(_IH323Events_SoundTxDeviceEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IH323Events_SinkHelper tmpSinkHelper = new _IH323Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_SoundTxDeviceDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Removes a SoundTxDevice handler, matching on the delegate field that only
        /// add_SoundTxDevice sets.
        /// </summary>
        public void remove_SoundTxDevice(_IH323Events_SoundTxDeviceEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int tmpCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < tmpCount; i++)
                    {
                        _IH323Events_SinkHelper tmpSinkHelper = (_IH323Events_SinkHelper)m_aEventSinkHelpers[i];
                        if (tmpSinkHelper.m_SoundTxDeviceDelegate != null
                            && tmpSinkHelper.m_SoundTxDeviceDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region IDisposable Member
        /// <summary>
        /// Calls ReleaseEventSinks, then tells the garbage collector not to run a finalizer for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            ReleaseEventSinks();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
