/*
 * Declares the commands and queries a script can call on its host: messaging, channel moderation,
 * joining and leaving, buddy and ignore lists, script loading, named timers, and connection
 * settings. Most members return nothing, while the Is-, Count-, Get- and Timer-status members
 * return a value to the caller. Output regions are referred to through a Handle that wraps an
 * HtmlElement.
 */
using System;
using System.Windows.Forms;

namespace oles
{
    public interface IOleScript
    {
        void Msg(string to, string message);
        void Notice(string to, string message);
        void Ignore(string user);
        void Unignore(string user);
        void Topic(string channel, string text);
        void Invite(string nick, string channel);
        void Away(string message);
        void Ytv(string nick, string link);
        void Kick(string channel, string nick);
        /// <summary>
        /// This overload adds a reason; the two-argument form above takes none.
        /// </summary>
        void Kick(string channel, string nick, string reason);
        void Ban(string channel, string user);
        void Unban(string channel, string user);
        void Voice(string channel, string nick);
        void Devoice(string channel, string nick);
        void Op(string channel, string nick);
        void Deop(string channel, string nick);
        void Join(string channel);
        void Join(string channel, string key);
        void Part(string channel);
        void Part(string channel, string message);
        void Quit();
        void Quit(string message);
        void Mode(string channel, string mode);
        void Nick(string newnick);
        void Action(string to, string message);
        void Call(string nick);
        void Scast(string nick);
        void CtcpReq(string nick, string ctcpid, string ctcptext);
        void CtcpRes(string nick, string ctcpid, string ctcptext);
        void Query(string nick);
        void Close(string id);
        void Echo(string winid, string message);
        void Silence(string add, string user);
        void Load(string file);
        void Unload(string file);
        void Reload(string file);
        void Pause(string file);
        void Start(string file);
        bool IsBuddy(string nick);
        void AddBuddy(string nick);
        void RemBuddy(string nick);
        void Input(string queryid, string text);
        void QuietReq(string to, string command);
        void QuietRes(string to, string command);
        /// <summary>
        /// The Handle identifies the page element that receives the text; DelOutput takes the same
        /// kind of Handle to refer to that element again.
        /// </summary>
        void SetOutput(string text, Handle hndl);
        void DelOutput(Handle hndl);
        void Connect(string server, int port, bool ssl);
        void Disconnect();
        void IrcCommand(string command);
        string Me { get; }
        string CountUsers(string channel);
        string GetUsers(string channel, int start, int count);
        /// <summary>
        /// Timers are keyed by a caller-chosen string id, and every other Timer member takes that
        /// same id; here the interval and the count are given.
        /// </summary>
        void TimerCreate(string timerid, int interval, int count);
        /// <summary>
        /// The function is passed by name as a string, and its arguments go in one untyped object.
        /// </summary>
        void TimerStart(string timerid, string function, object arguments);
        void TimerStop(string timerid);
        void TimerDestroy(string timerid);
        /// <summary>
        /// Returns an int for the given timer id; the interface says nothing about what happens
        /// when the id is unknown.
        /// </summary>
        int TimerLoops(string timerid);
        int TimerStatus(string timerid);
        bool IsOp(string channel, string nick);
        bool IsVoiced(string channel, string nick);
        string Path { get; } 
        bool IsIgnored(string nick);
        bool IsLoaded(string script);
        bool IsRunning(string script);
        int Random(int from, int to);
        string StripText(string text, int mode);
        /// <summary>
        /// Server, Port, User and Name can be both read and written; every later property is
        /// read-only.
        /// </summary>
        string Server { set; get; }
        int Port { set; get; }
        string User { set; get; }
        string Name { set; get; }
        string GetChannels { get; }
        string GetQuerys { get; }
        bool IsConnected { get; }
        string FullPath { get; }
        string OlePath { get; }           
    }
}
