/*
 * Drives OleScript as a script would and records what the client side sees. Record builds a
 * handler that checks the sender is the script and logs the event name with Arg1, Arg2 and Arg3
 * joined by bars, a null showing as empty. Queries are checked both unanswered and with handlers
 * writing Arg1.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using oles;
using Xunit;

public class OleScriptTests
{
    readonly OleScript script = new OleScript();
    readonly List<string> heard = new List<string>();

    EventHandler Record(string name)
    {
        // Concatenation turns a null argument into nothing, so Quit() logs "quit ||".
        return (sender, e) =>
        {
            Assert.Same(script, sender);
            OleScriptEventArgs a = (OleScriptEventArgs)e;
            heard.Add(name + " " + a.Arg1 + "|" + a.Arg2 + "|" + a.Arg3);
        };
    }

    [Fact]
    public void CommandsReachTheirEventsWithTheirArguments()
    {
        script.OnKick += Record("kick");
        script.OnJoin += Record("join");
        script.OnQuit += Record("quit");
        script.OnShoutcast += Record("scast");
        script.OnCtcpRequest += Record("ctcpreq");
        script.OnCtcpResponse += Record("ctcpres");
        script.OnConnect += Record("connect");

        script.Kick("#c", "bob");
        script.Kick("#c", "bob", "spam");
        script.Join("#k", "secret");
        script.Quit();
        script.Scast("amy");
        script.CtcpReq("amy", "VERSION", "v");
        // The quiet forms arrive as ordinary CTCP events with QUIET as the id.
        script.QuietReq("amy", "ping");
        script.QuietRes("amy", "pong");
        script.Connect("irc.example", 6697, true);

        Assert.Equal(new[] { "kick #c|bob|", "kick #c|bob|spam", "join #k|secret|", "quit ||",
            "scast amy||", "ctcpreq amy|VERSION|v", "ctcpreq amy|QUIET|ping", "ctcpres amy|QUIET|pong",
            "connect irc.example|6697|True" }, heard);
    }

    [Fact]
    public void QueriesReturnTheHandlersAnswerAndFalseOrZeroWhenNoneAnswers()
    {
        // With no handlers a boolean query is false, Port is 0 and CountUsers echoes its channel.
        Assert.False(script.IsOp("#c", "bob"));
        Assert.False(script.IsConnected);
        Assert.Equal(0, script.Port);
        Assert.Equal("#c", script.CountUsers("#c"));

        script.OnGetUsers += (s, e) =>
        {
            OleScriptEventArgs a = (OleScriptEventArgs)e;
            // Writing Arg1 is how a handler answers; here it joins channel, start and count into
            // "#c:2:10".
            a.Arg1 = a.Arg1 + ":" + a.Arg2 + ":" + a.Arg3;
        };
        // Lowercase "true" still counts, while "False" on the next line gives false.
        script.OnIsOp += (s, e) => ((OleScriptEventArgs)e).Arg1 = "true";
        script.OnIsVoiced += (s, e) => ((OleScriptEventArgs)e).Arg1 = "False";
        script.OnGetPort += (s, e) => ((OleScriptEventArgs)e).Arg1 = "6667";
        script.OnMe += (s, e) => ((OleScriptEventArgs)e).Arg1 = "me";

        Assert.Equal("#c:2:10", script.GetUsers("#c", 2, 10));
        Assert.True(script.IsOp("#c", "bob"));
        Assert.False(script.IsVoiced("#c", "bob"));
        Assert.Equal(6667, script.Port);
        Assert.Equal("me", script.Me);
    }

    [Fact]
    public void SettingsGoThroughTheirEvents()
    {
        script.OnSetServer += Record("server");
        script.OnSetPort += Record("port");
        script.OnSetName += Record("name");

        script.Server = "irc.example";
        script.Port = 6667;
        script.Name = "Ann";

        Assert.Equal(new[] { "server irc.example||", "port 6667||", "name Ann||" }, heard);
    }

    [Fact]
    public void OutputEventsHandOnTheVeryHandle()
    {
        Handle handle = new Handle(null);
        List<OleScriptEventArgs> seen = new List<OleScriptEventArgs>();
        script.OnSetOutput += (s, e) => seen.Add((OleScriptEventArgs)e);
        script.OnDelOutput += (s, e) => seen.Add((OleScriptEventArgs)e);

        script.SetOutput("hi", handle);
        script.DelOutput(handle);

        Assert.Equal("hi", seen[0].Arg1);
        Assert.Null(seen[1].Arg1);
        // Assert.Same checks that the handle object itself reaches the handler.
        Assert.Same(handle, seen[0].ArgHandle);
        Assert.Same(handle, seen[1].ArgHandle);
    }

    [Fact]
    public void ATimerRaisesItsFunctionCountTimesThenStops()
    {
        List<OleScriptEventArgs> seen = new List<OleScriptEventArgs>();
        // Locked because elapses arrive through the timer's callback, not through the test's own
        // calls.
        script.OnTimerElapsed += (s, e) => { lock (seen) seen.Add((OleScriptEventArgs)e); };

        Assert.Equal(-1, script.TimerStatus("t"));
        script.TimerCreate("t", 20, 3);
        Assert.Equal(0, script.TimerStatus("t"));
        script.TimerStart("t", "tick", "arg");
        Assert.Equal(1, script.TimerStatus("t"));
        // Waits at most 200 × 10 ms, 2 seconds, for the third elapse to stop the timer.
        for (int i = 0; i < 200 && script.TimerStatus("t") == 1; i++)
        {
            Thread.Sleep(10);
        }
        // Gives any elapse still in flight time to arrive, so the counts below also show no fourth
        // call got through.
        Thread.Sleep(100);

        Assert.Equal(0, script.TimerStatus("t"));
        Assert.Equal(3, script.TimerLoops("t"));
        Assert.Equal(3, seen.Count);
        Assert.Equal("tick", seen[0].Arg1);
        Assert.Equal("t", seen[0].Arg2);
        Assert.Equal(new object[] { "arg" }, (object[])seen[0].ArgArray);
        script.TimerDestroy("t");
        Assert.Equal(-1, script.TimerStatus("t"));
    }

    [Fact]
    public void RandomStaysWithinItsBoundsBothIncluded()
    {
        HashSet<int> drawn = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            drawn.Add(script.Random(1, 3));
        }
        // 200 draws hitting 1, 2 and 3 show both bounds are reachable, and the set equality shows
        // nothing outside them came up.
        Assert.Equal(new HashSet<int> { 1, 2, 3 }, drawn);
    }
}
