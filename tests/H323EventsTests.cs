/*
 * Checks the event provider end to end against the H323 component: the constructor creates the
 * provider as the runtime does for a COM object, handlers subscribe through _IH323Events_Event,
 * and H323.Fire raises events by dispatch id. xUnit builds the class once per test, so each test
 * gets a fresh component and provider.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ATLH323Lib;
using Stubs;
using Xunit;

public class H323EventsTests
{
    readonly H323 component = new H323();
    readonly List<string> heard = new List<string>();
    readonly _IH323Events_Event phone;

    public H323EventsTests()
    {
        // The provider as the runtime creates it for a COM object.
        ComEventInterfaceAttribute events = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(
            typeof(_IH323Events_Event), typeof(ComEventInterfaceAttribute));
        phone = (_IH323Events_Event)Activator.CreateInstance(events.EventProvider, component);
    }

    [Fact]
    public void EachDispatchIdReachesTheHandlerOfItsOwnEvent()
    {
        phone.RemoteUserInput += s => heard.Add("input " + s);
        phone.ReceivedCall += s => heard.Add("call " + s);
        phone.RemoteRinging += () => heard.Add("ringing");
        phone.RemoteBusy += () => heard.Add("busy");
        phone.Connected += s => heard.Add("connected " + s);
        phone.Disconnected += s => heard.Add("disconnected " + s);
        phone.Error += (e, s) => heard.Add("error " + e + " " + s);
        phone.SoundRxDevice += s => heard.Add("rx " + s);
        phone.SoundTxDevice += s => heard.Add("tx " + s);

        // The expected list pins the dispatch ids: 1 RemoteUserInput, 2 ReceivedCall and so on to
        // 9 SoundTxDevice.
        component.Fire(1, "5#");
        component.Fire(2, "alice");
        component.Fire(3);
        component.Fire(4);
        component.Fire(5, "bob");
        component.Fire(6, "carol");
        // Must be a short, as the sink's Error takes one and reflection will not narrow an int.
        component.Fire(7, (short)4, "hangup");
        component.Fire(8, "mic");
        component.Fire(9, "speaker");

        Assert.Equal(new[] { "input 5#", "call alice", "ringing", "busy", "connected bob",
            "disconnected carol", "error 4 hangup", "rx mic", "tx speaker" }, heard);
    }

    [Fact]
    public void RemovingAHandlerLeavesTheOthersAndTheLastRemoveReconnectsOnAdd()
    {
        _IH323Events_ConnectedEventHandler first = s => heard.Add("first " + s);
        _IH323Events_ConnectedEventHandler second = s => heard.Add("second " + s);
        _IH323Events_RemoteBusyEventHandler busy = () => heard.Add("busy");
        phone.Connected += first;
        phone.Connected += second;
        // Added twice, so one remove below must leave one copy still delivering.
        phone.Connected += second;
        phone.RemoteBusy += busy;

        phone.Connected -= second;
        phone.Connected -= first;
        component.Fire(5, "a");
        component.Fire(4);
        Assert.Equal(new[] { "second a", "busy" }, heard);

        // The last copy of second goes; with busy removed next, no handler remains and the extra
        // remove of busy must do nothing.
        phone.Connected -= second;
        phone.RemoteBusy -= busy;
        phone.RemoteBusy -= busy;
        // Adding after every handler is gone must reach the component again, as "first b" shows.
        phone.Connected += first;
        component.Fire(5, "b");
        component.Fire(4);
        Assert.Equal(new[] { "second a", "busy", "first b" }, heard);
    }

    [Fact]
    public void DisposeStopsDeliveryAndASecondDisposeIsHarmless()
    {
        phone.ReceivedCall += s => heard.Add("call " + s);
        phone.Error += (e, s) => heard.Add("error");

        ((IDisposable)phone).Dispose();
        ((IDisposable)phone).Dispose();
        component.Fire(2, "alice");
        component.Fire(7, (short)1, "x");
        Assert.Empty(heard);

        // Adding after Dispose connects anew; only this handler hears, not the one added before
        // Dispose.
        phone.ReceivedCall += s => heard.Add("call " + s);
        component.Fire(2, "bob");
        Assert.Equal(new[] { "call bob" }, heard);
    }
}
