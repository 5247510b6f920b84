using System;
using System.Runtime.InteropServices;
using ATLH323Lib;
using Stubs;

/// <summary>
/// Shows both libraries in use: a caller subscribing to the H.323 component's events, with the
/// stand-in component from stubs/, and a client answering a script's calls.
/// </summary>
static class Program
{
    static void Main()
    {
        H323 component = new H323();
        // What the runtime does for a COM object: create the event provider its ComEventInterface names.
        ComEventInterfaceAttribute events = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(
            typeof(_IH323Events_Event), typeof(ComEventInterfaceAttribute));
        _IH323Events_Event phone = (_IH323Events_Event)Activator.CreateInstance(events.EventProvider, component);

        _IH323Events_ReceivedCallEventHandler received = name => Console.WriteLine("Call from " + name);
        phone.ReceivedCall += received;
        phone.Connected += name => Console.WriteLine("Connected to " + name);
        phone.Error += (err, text) =>
            Console.WriteLine("Error " + (__MIDL___MIDL_itf_atlh323_0209_0001)err + ": " + text);

        component.Fire(2, "alice");
        component.Fire(5, "alice");
        component.Fire(7, (short)3, "no route");
        phone.ReceivedCall -= received;
        component.Fire(2, "bob");
        ((IDisposable)phone).Dispose();
        component.Fire(5, "bob");
    }
}
