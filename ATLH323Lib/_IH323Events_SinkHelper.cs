/*
 * Receives the component's event calls on the managed side. Each instance sits on the connection
 * point for one added handler and keeps its Advise cookie in m_dwCookie, which ReleaseEventSinks
 * passes back to Unadvise. When the component raises an event, for example H323.Fire invoking the
 * method through reflection on each advised sink, the matching method here passes its arguments
 * unchanged to the delegate field of the same event.
 */
namespace ATLH323Lib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The sink advised on the component's connection point for one added handler. The component
    /// calls the _IH323Events methods; each hands on to its delegate when that one is set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IH323Events_SinkHelper : _IH323Events
    {
        /// <summary>
        /// Identifies this sink's advise on the connection point; H323 hands out cookies counting
        /// up from 1.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// A field left null makes its method below return without doing anything, so a sink
        /// holding one delegate ignores calls for the other eight events.
        /// </summary>
        public _IH323Events_RemoteUserInputEventHandler m_RemoteUserInputDelegate;
        public _IH323Events_ReceivedCallEventHandler m_ReceivedCallDelegate;
        public _IH323Events_RemoteRingingEventHandler m_RemoteRingingDelegate;
        public _IH323Events_RemoteBusyEventHandler m_RemoteBusyDelegate;
        public _IH323Events_ConnectedEventHandler m_ConnectedDelegate;
        public _IH323Events_DisconnectedEventHandler m_DisconnectedDelegate;
        public _IH323Events_ErrorEventHandler m_ErrorDelegate;
        public _IH323Events_SoundRxDeviceEventHandler m_SoundRxDeviceDelegate;
        public _IH323Events_SoundTxDeviceEventHandler m_SoundTxDeviceDelegate;

        public void RemoteUserInput(string InputStr)
        {
            if (m_RemoteUserInputDelegate != null)
            {
                m_RemoteUserInputDelegate(InputStr);
            }
        }

        public void ReceivedCall(string RemoteUserName)
        {
            if (m_ReceivedCallDelegate != null)
            {
                m_ReceivedCallDelegate(RemoteUserName);
            }
        }

        public void RemoteRinging()
        {
            if (m_RemoteRingingDelegate != null)
            {
                m_RemoteRingingDelegate();
            }
        }

        public void RemoteBusy()
        {
            if (m_RemoteBusyDelegate != null)
            {
                m_RemoteBusyDelegate();
            }
        }

        public void Connected(string RemoteUserName)
        {
            if (m_ConnectedDelegate != null)
            {
                m_ConnectedDelegate(RemoteUserName);
            }
        }

        public void Disconnected(string RemoteUserName)
        {
            if (m_DisconnectedDelegate != null)
            {
                m_DisconnectedDelegate(RemoteUserName);
            }
        }

        /// <summary>
        /// Err arrives as a short, so a caller raising this through reflection must pass a short,
        /// as the tests do with (short)4.
        /// </summary>
        public void Error(short Err, string Error)
        {
            if (m_ErrorDelegate != null)
            {
                m_ErrorDelegate(Err, Error);
            }
        }

        public void SoundRxDevice(string device)
        {
            if (m_SoundRxDeviceDelegate != null)
            {
                m_SoundRxDeviceDelegate(device);
            }
        }

        public void SoundTxDevice(string device)
        {
            if (m_SoundTxDeviceDelegate != null)
            {
                m_SoundTxDeviceDelegate(device);
            }
        }
    }
}
