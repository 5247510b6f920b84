/*
 * Carries an event payload of either three strings, or one string plus a Handle. After creation,
 * only Arg1 and ArgArray can be changed; the other values keep what the constructor gave them.
 */
using System;
using System.Windows.Forms;

namespace oles
{
    public class OleScriptEventArgs : EventArgs
    {
        private string arg1;
        private string arg2;
        private string arg3;
        private object argarray;
        private Handle Hndl;

        public OleScriptEventArgs(string a1, string a2, string a3)
        {
            arg1 = a1;
            arg2 = a2;
            arg3 = a3;
        }

        /// <summary>
        /// With this constructor Arg2 and Arg3 stay null; with the other one ArgHandle stays null.
        /// </summary>
        public OleScriptEventArgs(string a1, Handle hand)
        {
            arg1 = a1;
            Hndl = hand;
        }

        public string Arg1 
        {
            set { arg1 = value; }
            get { return arg1; }
        }
        public string Arg2 { get { return arg2; } }
        public string Arg3 { get { return arg3; } }
        public Handle ArgHandle { get { return Hndl; } }
        /// <summary>
        /// ArgArray is never set by either constructor, so it stays null until a caller assigns it.
        /// </summary>
        public object ArgArray { set { argarray = value; } get { return argarray; } }
    }
}
