/*
 * Connects a script to the client through events alone: each command packs its arguments as
 * strings into an OleScriptEventArgs and raises its event, and each query raises its event and
 * returns what a handler wrote back into Arg1. Handlers run on the caller's thread, except
 * OnTimerElapsed, which is raised from the timer's own Elapsed callback. Timers are kept by id:
 * TimerCreate must come first for an id, and TimerDestroy removes the entry so TimerStatus reports
 * -1 again.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace oles
{
    /// <summary>
    /// Sits between a script and the client: each command a script calls raises the event the
    /// client handles, and each query raises its event and returns what a handler left in Arg1.
    /// </summary>
    public class OleScript : IOleScript, IScriptEvents
    {
        /// <summary>
        /// Keyed by the script's timer id; TimerCreate with an id already present replaces the
        /// entry, and every timer method but TimerStatus throws KeyNotFoundException for an unknown
        /// id.
        /// </summary>
        private Dictionary<string, Timers> timers = new Dictionary<string, Timers>();
        /// <summary>
        /// One generator for the object's life, so repeated Random calls draw from one sequence
        /// instead of reseeding.
        /// </summary>
        private System.Random random = new System.Random();
        private string user;

        /// <summary>
        /// Each event carries up to three string arguments in the order the method took them; one
        /// the method lacks is null, as Quit() raising OnQuit with all three null.
        /// </summary>
        public event EventHandler OnMsg;
        public event EventHandler OnNotice;
        public event EventHandler OnJoin;
        public event EventHandler OnPart;
        public event EventHandler OnQuit;
        public event EventHandler OnMode;
        public event EventHandler OnNick;
        public event EventHandler OnIgnore;
        public event EventHandler OnUnignore;
        public event EventHandler OnTopic;
        public event EventHandler OnInvite;
        public event EventHandler OnAway;
        public event EventHandler OnYtv;
        public event EventHandler OnKick;
        public event EventHandler OnBan;
        public event EventHandler OnUnban;
        public event EventHandler OnVoice;
        public event EventHandler OnDevoice;
        public event EventHandler OnOp;
        public event EventHandler OnDeop;
        public event EventHandler OnEcho;
        public event EventHandler OnCall;
        public event EventHandler OnShoutcast;
        public event EventHandler OnCtcpRequest;
        public event EventHandler OnCtcpResponse;
        public event EventHandler OnMe;
        public event EventHandler OnAction;
        public event EventHandler OnQuery;
        public event EventHandler OnClose;
        public event EventHandler OnSilence;
        public event EventHandler OnLoad;
        public event EventHandler OnUnload;
        public event EventHandler OnReload;
        public event EventHandler OnPause;
        public event EventHandler OnStart;
        public event EventHandler OnGetUsers;
        public event EventHandler OnCountUsers;
        public event EventHandler OnTimerElapsed;
        public event EventHandler OnInput;
        public event EventHandler OnIsOp;
        public event EventHandler OnIsVoiced;
        public event EventHandler OnPath;
        public event EventHandler OnIsIgnored;
        public event EventHandler OnIsBuddy;
        public event EventHandler OnAddBuddy;
        public event EventHandler OnRemBuddy;
        public event EventHandler OnStripText;
        public event EventHandler OnSetOutput;
        public event EventHandler OnDelOutput;
        public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;
        public event EventHandler OnSetServer;
        public event EventHandler OnGetServer;
        public event EventHandler OnSetPort;
        public event EventHandler OnGetPort;
        public event EventHandler OnSetName;
        public event EventHandler OnGetName;
        public event EventHandler OnGetChannels;
        public event EventHandler OnGetQuerys;
        public event EventHandler OnIsConnected;
        public event EventHandler OnIsLoaded;
        public event EventHandler OnFullPath;
        public event EventHandler OnOlePath;
        public event EventHandler OnIsRunning;
        public event EventHandler OnIrcCommand;

        /// <summary>
        /// Raises the event, if anyone handles it, with the arguments in order.
        /// </summary>
        private OleScriptEventArgs Raise(EventHandler handler, string a1, string a2, string a3)
        {
            return Raise(handler, new OleScriptEventArgs(a1, a2, a3));
        }

        private OleScriptEventArgs Raise(EventHandler handler, OleScriptEventArgs args)
        {
            // With no subscriber the arguments come back untouched, which gives queries their
            // default answers.
            if (handler != null)
            {
                handler(this, args);
            }
            return args;
        }

        /// <summary>
        /// A query's answer: Arg1 after the handlers ran, still the first argument if none replaced it.
        /// </summary>
        private string Ask(EventHandler handler, string a1, string a2, string a3)
        {
            return Raise(handler, a1, a2, a3).Arg1;
        }

        /// <summary>
        /// True only when the answer is "True" in any case, so a query nobody answers is false.
        /// </summary>
        private bool AskBool(EventHandler handler, string a1, string a2)
        {
            // The ordinal case-insensitive compare with bool.TrueString also accepts "true", while
            // "1", "yes" or a null answer give false.
            return string.Equals(Ask(handler, a1, a2, null), bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public void Msg(string to, string message) { Raise(OnMsg, to, message, null); }
        public void Notice(string to, string message) { Raise(OnNotice, to, message, null); }
        public void Ignore(string user) { Raise(OnIgnore, user, null, null); }
        public void Unignore(string user) { Raise(OnUnignore, user, null, null); }
        public void Topic(string channel, string text) { Raise(OnTopic, channel, text, null); }
        public void Invite(string nick, string channel) { Raise(OnInvite, nick, channel, null); }
        public void Away(string message) { Raise(OnAway, message, null, null); }
        public void Ytv(string nick, string link) { Raise(OnYtv, nick, link, null); }
        public void Kick(string channel, string nick) { Raise(OnKick, channel, nick, null); }
        /// <summary>
        /// Both Kick overloads raise OnKick; the two-argument one leaves Arg3, the reason, null.
        /// </summary>
        public void Kick(string channel, string nick, string reason) { Raise(OnKick, channel, nick, reason); }
        public void Ban(string channel, string user) { Raise(OnBan, channel, user, null); }
        public void Unban(string channel, string user) { Raise(OnUnban, channel, user, null); }
        public void Voice(string channel, string nick) { Raise(OnVoice, channel, nick, null); }
        public void Devoice(string channel, string nick) { Raise(OnDevoice, channel, nick, null); }
        public void Op(string channel, string nick) { Raise(OnOp, channel, nick, null); }
        public void Deop(string channel, string nick) { Raise(OnDeop, channel, nick, null); }
        public void Join(string channel) { Raise(OnJoin, channel, null, null); }
        public void Join(string channel, string key) { Raise(OnJoin, channel, key, null); }
        public void Part(string channel) { Raise(OnPart, channel, null, null); }
        public void Part(string channel, string message) { Raise(OnPart, channel, message, null); }
        public void Quit() { Raise(OnQuit, null, null, null); }
        public void Quit(string message) { Raise(OnQuit, message, null, null); }
        public void Mode(string channel, string mode) { Raise(OnMode, channel, mode, null); }
        public void Nick(string newnick) { Raise(OnNick, newnick, null, null); }
        public void Action(string to, string message) { Raise(OnAction, to, message, null); }
        public void Call(string nick) { Raise(OnCall, nick, null, null); }
        public void Scast(string nick) { Raise(OnShoutcast, nick, null, null); }
        public void CtcpReq(string nick, string ctcpid, string ctcptext) { Raise(OnCtcpRequest, nick, ctcpid, ctcptext); }
        public void CtcpRes(string nick, string ctcpid, string ctcptext) { Raise(OnCtcpResponse, nick, ctcpid, ctcptext); }
        public void Query(string nick) { Raise(OnQuery, nick, null, null); }
        public void Close(string id) { Raise(OnClose, id, null, null); }
        public void Echo(string winid, string message) { Raise(OnEcho, winid, message, null); }
        public void Silence(string add, string user) { Raise(OnSilence, add, user, null); }
        public void Load(string file) { Raise(OnLoad, file, null, null); }
        public void Unload(string file) { Raise(OnUnload, file, null, null); }
        public void Reload(string file) { Raise(OnReload, file, null, null); }
        public void Pause(string file) { Raise(OnPause, file, null, null); }
        public void Start(string file) { Raise(OnStart, file, null, null); }
        public void AddBuddy(string nick) { Raise(OnAddBuddy, nick, null, null); }
        public void RemBuddy(string nick) { Raise(OnRemBuddy, nick, null, null); }
        public void Input(string queryid, string text) { Raise(OnInput, queryid, text, null); }

        /// <summary>
        /// The quiet forms of a CTCP request and response: the command goes as the text of a
        /// "QUIET" CTCP.
        /// </summary>
        public void QuietReq(string to, string command) { CtcpReq(to, "QUIET", command); }
        public void QuietRes(string to, string command) { CtcpRes(to, "QUIET", command); }

        /// <summary>
        /// The handle is no string, so it goes through the two-argument constructor and reaches the
        /// handler as the same object in ArgHandle; DelOutput passes null as Arg1.
        /// </summary>
        public void SetOutput(string text, Handle hndl) { Raise(OnSetOutput, new OleScriptEventArgs(text, hndl)); }
        public void DelOutput(Handle hndl) { Raise(OnDelOutput, new OleScriptEventArgs(null, hndl)); }
        /// <summary>
        /// Port and ssl become strings: Connect("irc.example", 6697, true) raises OnConnect with
        /// "irc.example", "6697", "True".
        /// </summary>
        public void Connect(string server, int port, bool ssl) { Raise(OnConnect, server, port.ToString(), ssl.ToString()); }
        public void Disconnect() { Raise(OnDisconnect, null, null, null); }
        public void IrcCommand(string command) { Raise(OnIrcCommand, command, null, null); }

        /// <summary>
        /// With no OnMe handler Ask returns its first argument, here null, so Me is null.
        /// </summary>
        public string Me { get { return Ask(OnMe, null, null, null); } }
        public string Path { get { return Ask(OnPath, null, null, null); } }
        public string FullPath { get { return Ask(OnFullPath, null, null, null); } }
        public string OlePath { get { return Ask(OnOlePath, null, null, null); } }
        public string GetChannels { get { return Ask(OnGetChannels, null, null, null); } }
        public string GetQuerys { get { return Ask(OnGetQuerys, null, null, null); } }
        /// <summary>
        /// Unanswered, the query returns its own argument: CountUsers("#c") gives "#c".
        /// </summary>
        public string CountUsers(string channel) { return Ask(OnCountUsers, channel, null, null); }
        /// <summary>
        /// start and count travel as decimal strings in Arg2 and Arg3; the handler writes its
        /// answer over Arg1, the channel.
        /// </summary>
        public string GetUsers(string channel, int start, int count) { return Ask(OnGetUsers, channel, start.ToString(), count.ToString()); }
        public string StripText(string text, int mode) { return Ask(OnStripText, text, mode.ToString(), null); }

        public bool IsBuddy(string nick) { return AskBool(OnIsBuddy, nick, null); }
        public bool IsOp(string channel, string nick) { return AskBool(OnIsOp, channel, nick); }
        public bool IsVoiced(string channel, string nick) { return AskBool(OnIsVoiced, channel, nick); }
        public bool IsIgnored(string nick) { return AskBool(OnIsIgnored, nick, null); }
        public bool IsLoaded(string script) { return AskBool(OnIsLoaded, script, null); }
        public bool IsRunning(string script) { return AskBool(OnIsRunning, script, null); }
        public bool IsConnected { get { return AskBool(OnIsConnected, null, null); } }

        public string Server
        {
            set { Raise(OnSetServer, value, null, null); }
            get { return Ask(OnGetServer, null, null, null); }
        }

        public int Port
        {
            set { Raise(OnSetPort, value.ToString(), null, null); }
            // Convert.ToInt32 turns a null answer into 0, so an unanswered Port is 0; an answer
            // that is not a decimal number makes it throw FormatException.
            get { return Convert.ToInt32(Ask(OnGetPort, null, null, null)); }
        }

        /// <summary>
        /// Kept here; the client has no event for it.
        /// </summary>
        public string User
        {
            set { user = value; }
            get { return user; }
        }

        public string Name
        {
            set { Raise(OnSetName, value, null, null); }
            get { return Ask(OnGetName, null, null, null); }
        }

        /// <summary>
        /// A whole number from from to to, both included.
        /// </summary>
        public int Random(int from, int to)
        {
            // Random.Next excludes its upper bound, so to + 1 makes to reachable: Random(1, 3)
            // draws from 1, 2 and 3.
            return random.Next(from, to + 1);
        }

        public void TimerCreate(string timerid, int interval, int count)
        {
            // Only configures the timer and registers TimerElapsed; nothing starts it, so
            // TimerStatus reports 0 until TimerStart.
            Timers timer = new Timers();
            timer.TimerID = timerid;
            timer.Interval = interval;
            timer.Count = count;
            timer.Elapsed += TimerElapsed;
            timers[timerid] = timer;
        }

        public void TimerStart(string timerid, string function, object arguments)
        {
            // Function and argument stay on the timer, so every elapse hands the same pair to
            // OnTimerElapsed; a later TimerStart replaces them.
            Timers timer = timers[timerid];
            timer.Function = function;
            timer.Argument = arguments;
            // Set before Start, because TimerElapsed drops any elapse that sees IsStarted false.
            timer.IsStarted = true;
            timer.Start();
        }

        public void TimerStop(string timerid)
        {
            Stop(timers[timerid]);
        }

        public void TimerDestroy(string timerid)
        {
            Timers timer = timers[timerid];
            // Stopped under the timer's lock before Dispose, so an elapse already running finishes
            // first and any later one is dropped.
            Stop(timer);
            timer.Dispose();
            // The id is then free for a new TimerCreate.
            timers.Remove(timerid);
        }

        public int TimerLoops(string timerid)
        {
            // Counts the elapses TimerElapsed passed on; dropped ones are not counted.
            return timers[timerid].CrtCount;
        }

        /// <summary>
        /// 1 while started, 0 when stopped, -1 for an id that does not exist.
        /// </summary>
        public int TimerStatus(string timerid)
        {
            Timers timer;
            if (!timers.TryGetValue(timerid, out timer))
            {
                return -1;
            }
            return timer.IsStarted ? 1 : 0;
        }

        private void Stop(Timers timer)
        {
            // The same lock TimerElapsed holds, so a stop never lands in the middle of an elapse;
            // when TimerElapsed calls this while holding it, the lock is re-entered.
            lock (timer)
            {
                timer.Stop();
                timer.IsStarted = false;
            }
        }

        /// <summary>
        /// Counts the loop and hands the script's function and argument to the client; after Count
        /// loops the timer stops itself, and a Count of 0 runs until stopped. An elapse that comes
        /// after the timer stopped is dropped.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            Timers timer = (Timers)sender;
            lock (timer)
            {
                if (!timer.IsStarted)
                {
                    return;
                }
                // Counted before raising, so the elapse being handled is already included in
                // TimerLoops.
                timer.CrtCount++;
                // Arg1 carries the script's function name and Arg2 the timer id, so one handler
                // can serve every timer.
                OleScriptEventArgs args = new OleScriptEventArgs(timer.Function, timer.TimerID, null);
                // The stored argument goes through MethodParams into ArgArray; in the tests a
                // single "arg" arrives as a one-element object array.
                args.ArgArray = new MethodParams(timer.Argument).Parameter;
                Raise(OnTimerElapsed, args);
                // Example: Count 3 stops on the third elapse, when CrtCount reaches 3; a Count of
                // 0 or below never passes the first test, so the timer runs until TimerStop or
                // TimerDestroy.
                if (timer.Count > 0 && timer.CrtCount >= timer.Count)
                {
                    Stop(timer);
                }
            }
        }
    }
}
