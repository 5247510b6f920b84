/*
 * Declares the events a script host can raise. They are mostly named after IOleScript members, for
 * example OnMsg for Msg and OnGetServer and OnSetServer for the Server property. Every event uses
 * the plain EventHandler delegate, and the base EventArgs carries no data. Any payload therefore
 * arrives as a subclass such as OleScriptEventArgs, and a handler downcasts to read it.
 */
using System;

namespace oles
{
    public interface IScriptEvents
    {
        /// <summary>
        /// Each event has the (object sender, EventArgs e) signature, so all of them can share one
        /// handler method.
        /// </summary>
        event EventHandler OnMsg;
        event EventHandler OnNotice;
        event EventHandler OnJoin;
        event EventHandler OnPart;
        event EventHandler OnQuit;
        event EventHandler OnMode;
        event EventHandler OnNick;
        event EventHandler OnIgnore;
        event EventHandler OnUnignore;
        event EventHandler OnTopic;
        event EventHandler OnInvite;
        event EventHandler OnAway;
        event EventHandler OnYtv;
        event EventHandler OnKick;
        event EventHandler OnBan;
        event EventHandler OnUnban;
        event EventHandler OnVoice;
        event EventHandler OnDevoice;
        event EventHandler OnOp;
        event EventHandler OnDeop;
        event EventHandler OnEcho;
        event EventHandler OnCall;
        event EventHandler OnShoutcast;
        event EventHandler OnCtcpRequest;
        event EventHandler OnCtcpResponse;        
        /// <summary>
        /// OnMe pairs with the read-only Me property rather than with a method.
        /// </summary>
        event EventHandler OnMe;
        event EventHandler OnAction;
        event EventHandler OnQuery;
        event EventHandler OnClose;
        event EventHandler OnSilence;
        event EventHandler OnLoad;
        event EventHandler OnUnload;
        event EventHandler OnReload;
        event EventHandler OnPause;
        event EventHandler OnStart;
        /// <summary>
        /// These events are named after IOleScript members that return a value, such as GetUsers,
        /// CountUsers, IsOp and IsVoiced.
        /// </summary>
        event EventHandler OnGetUsers;
        event EventHandler OnCountUsers;
        /// <summary>
        /// OnTimerElapsed has no IOleScript method of the same name; it sits beside the Timer
        /// members that are keyed by id.
        /// </summary>
        event EventHandler OnTimerElapsed;
        event EventHandler OnInput;
        event EventHandler OnIsOp;
        event EventHandler OnIsVoiced;
        event EventHandler OnPath;
        event EventHandler OnIsIgnored;        
        event EventHandler OnIsBuddy;
        event EventHandler OnAddBuddy;
        event EventHandler OnRemBuddy;
        event EventHandler OnStripText;
        event EventHandler OnSetOutput;
        event EventHandler OnDelOutput;
        event EventHandler OnConnect;
        event EventHandler OnDisconnect;
        /// <summary>
        /// Get and set events come in pairs for Server, Port and Name, matching their read-write
        /// properties.
        /// </summary>
        event EventHandler OnSetServer;
        event EventHandler OnGetServer;
        event EventHandler OnSetPort;
        event EventHandler OnGetPort;
        event EventHandler OnSetName;
        event EventHandler OnGetName;
        event EventHandler OnGetChannels;
        event EventHandler OnGetQuerys;
        event EventHandler OnIsConnected;
        event EventHandler OnIsLoaded;
        event EventHandler OnFullPath;
        event EventHandler OnOlePath;
        event EventHandler OnIsRunning;        
        event EventHandler OnIrcCommand;
    }
}
