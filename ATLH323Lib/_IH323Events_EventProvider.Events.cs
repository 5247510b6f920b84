namespace ATLH323Lib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The _IH323Events_Event events, each handing its handler to the add_/remove_ method of the
    /// same name, and the release of every sink on Dispose.
    /// </summary>
    internal sealed partial class _IH323Events_EventProvider
    {
        event _IH323Events_RemoteUserInputEventHandler _IH323Events_Event.RemoteUserInput
        {
            add { add_RemoteUserInput(value); }
            remove { remove_RemoteUserInput(value); }
        }

        event _IH323Events_ReceivedCallEventHandler _IH323Events_Event.ReceivedCall
        {
            add { add_ReceivedCall(value); }
            remove { remove_ReceivedCall(value); }
        }

        event _IH323Events_RemoteRingingEventHandler _IH323Events_Event.RemoteRinging
        {
            add { add_RemoteRinging(value); }
            remove { remove_RemoteRinging(value); }
        }

        event _IH323Events_RemoteBusyEventHandler _IH323Events_Event.RemoteBusy
        {
            add { add_RemoteBusy(value); }
            remove { remove_RemoteBusy(value); }
        }

        event _IH323Events_ConnectedEventHandler _IH323Events_Event.Connected
        {
            add { add_Connected(value); }
            remove { remove_Connected(value); }
        }

        event _IH323Events_DisconnectedEventHandler _IH323Events_Event.Disconnected
        {
            add { add_Disconnected(value); }
            remove { remove_Disconnected(value); }
        }

        event _IH323Events_ErrorEventHandler _IH323Events_Event.Error
        {
            add { add_Error(value); }
            remove { remove_Error(value); }
        }

        event _IH323Events_SoundRxDeviceEventHandler _IH323Events_Event.SoundRxDevice
        {
            add { add_SoundRxDevice(value); }
            remove { remove_SoundRxDevice(value); }
        }

        event _IH323Events_SoundTxDeviceEventHandler _IH323Events_Event.SoundTxDevice
        {
            add { add_SoundTxDevice(value); }
            remove { remove_SoundTxDevice(value); }
        }

        /// <summary>
        /// Unadvises every sink and releases the connection point, leaving the state the last
        /// remove leaves: a second call does nothing and a later add connects again.
        /// </summary>
        void ReleaseEventSinks()
        {
            lock (this)
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (_IH323Events_SinkHelper tmpSinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
