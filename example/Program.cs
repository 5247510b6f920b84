using System;
using System.Runtime.InteropServices;
using System.Threading;
using ATLH323Lib;
using oles;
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

        // The client's side of a script: print what it asks for and answer its queries.
        OleScript script = new OleScript();
        script.OnMsg += (s, e) => Console.WriteLine("Msg to " + ((OleScriptEventArgs)e).Arg1 + ": " + ((OleScriptEventArgs)e).Arg2);
        script.OnJoin += (s, e) => Console.WriteLine("Join " + ((OleScriptEventArgs)e).Arg1);
        script.OnMe += (s, e) => ((OleScriptEventArgs)e).Arg1 = "ann";
        script.OnIsOp += (s, e) => ((OleScriptEventArgs)e).Arg1 = bool.TrueString;
        script.OnTimerElapsed += (s, e) => Console.WriteLine("Timer runs " + ((OleScriptEventArgs)e).Arg1);

        // What a script calls.
        script.Join("#lobby");
        script.Msg("#lobby", "hello, I am " + script.Me + (script.IsOp("#lobby", script.Me) ? " (op)" : ""));
        script.TimerCreate("greet", 50, 2);
        script.TimerStart("greet", "wave", null);
        while (script.TimerStatus("greet") == 1)
        {
            Thread.Sleep(10);
        }
        Console.WriteLine("Timer looped " + script.TimerLoops("greet") + " times");
        script.TimerDestroy("greet");
    }
}
