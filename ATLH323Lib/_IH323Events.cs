/*
 * Declares the managed side of a COM component's dispatch event interface, so .NET code can
 * receive its call and sound-device notifications as ordinary events. The component raises each
 * notification through IDispatch with a DispId from 1 to 9, and the event provider named in the
 * ComEventInterface attribute forwards it to handlers subscribed through _IH323Events_Event. Each
 * delegate below fixes the parameter list one of those events passes to its handlers. A separate
 * enum gives names to the error codes 1 through 7.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATLH323Lib {
  /// <summary>
  /// Because the interface is IDispatch-only, calls are matched by DispId rather than by method
  /// order, so changing a DispId breaks delivery of that notification even if the name stays the
  /// same.
  /// </summary>
  [ComImport()]
  [Guid("FDD4C8C2-69C9-11D3-9DC8-525400E38CF9")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface _IH323Events {
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(1)]
    void RemoteUserInput([MarshalAs(UnmanagedType.BStr)] string InputStr);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2)]
    void ReceivedCall([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(3)]
    void RemoteRinging();
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(4)]
    void RemoteBusy();
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(5)]
    void Connected([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(6)]
    void Disconnected([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);
    
    /// <summary>
    /// The second parameter shares the method's name, which C# allows; it carries text alongside
    /// the numeric code.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(7)]
    void Error(short Err, [MarshalAs(UnmanagedType.BStr)] string Error);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(8)]
    void SoundRxDevice([MarshalAs(UnmanagedType.BStr)] string device);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(9)]
    void SoundTxDevice([MarshalAs(UnmanagedType.BStr)] string device);
  }

  /// <summary>
  /// What managed callers subscribe through: one event per _IH323Events method. The runtime finds
  /// and creates the event provider for a COM object through ComEventInterface.
  /// </summary>
  [ComEventInterface(typeof(_IH323Events), typeof(_IH323Events_EventProvider))]
  [ComVisible(false)]
  public interface _IH323Events_Event {
    /// <summary>
    /// Each event here matches a method of _IH323Events in name and parameters, and every method
    /// has one event, nine in all.
    /// </summary>
    event _IH323Events_RemoteUserInputEventHandler RemoteUserInput;
    event _IH323Events_ReceivedCallEventHandler ReceivedCall;
    event _IH323Events_RemoteRingingEventHandler RemoteRinging;
    event _IH323Events_RemoteBusyEventHandler RemoteBusy;
    event _IH323Events_ConnectedEventHandler Connected;
    event _IH323Events_DisconnectedEventHandler Disconnected;
    event _IH323Events_ErrorEventHandler Error;
    event _IH323Events_SoundRxDeviceEventHandler SoundRxDevice;
    event _IH323Events_SoundTxDeviceEventHandler SoundTxDevice;
  }

  /// <summary>
  /// These delegates are hidden from COM and serve only managed subscribers; their BStr marshalling
  /// mirrors the interface methods they stand for.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IH323Events_ConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);

  [ComVisible(false)]
  public delegate void _IH323Events_DisconnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);

  [ComVisible(false)]
  public delegate void _IH323Events_ErrorEventHandler(short Err, [MarshalAs(UnmanagedType.BStr)] string Error);

  [ComVisible(false)]
  public delegate void _IH323Events_ReceivedCallEventHandler([MarshalAs(UnmanagedType.BStr)] string RemoteUserName);

  [ComVisible(false)]
  public delegate void _IH323Events_RemoteBusyEventHandler();

  [ComVisible(false)]
  public delegate void _IH323Events_RemoteRingingEventHandler();

  [ComVisible(false)]
  public delegate void _IH323Events_RemoteUserInputEventHandler([MarshalAs(UnmanagedType.BStr)] string InputStr);

  [ComVisible(false)]
  public delegate void _IH323Events_SoundRxDeviceEventHandler([MarshalAs(UnmanagedType.BStr)] string device);

  [ComVisible(false)]
  public delegate void _IH323Events_SoundTxDeviceEventHandler([MarshalAs(UnmanagedType.BStr)] string device);

  /// <summary>
  /// The members run from 1 to 7 with no zero member, so a default or unset value of this enum has
  /// no name.
  /// </summary>
  public enum __MIDL___MIDL_itf_atlh323_0209_0001 {
    errInvalidDest = 1,
    errFailToListen = 2,
    errFailToCall = 3,
    errFailToHangup = 4,
    errFailToRegisterGatekeeper = 5,
    errFailInvalidString = 6,
    errFailInvalidSoundDevice = 7
  }
}
