/*
 * Extends System.Timers.Timer with script bookkeeping: a string id, the name of a function to run,
 * one argument object, a target count, a current count and a started flag. This class only stores
 * these values; firing comes from the base Timer, and whatever handles Elapsed has to read and
 * update them.
 */
namespace oles
{
    public class Timers: System.Timers.Timer
    {
        private string funct;
        private string timerid;
        private object arg;
        private int count;
        private int crtcount;
        private bool isstarted;

        public string TimerID
        {
            set { timerid = value; }
            get { return timerid; }
        }

        public string Function
        {
            set { funct = value; }
            get { return funct; }
        }

        public object Argument
        {
            set { arg = value; }
            get { return arg; }
        }

        public int Count
        {
            set { count = value; }
            get { return count; }
        }

        /// <summary>
        /// Nothing in this class increments CrtCount or compares it with Count; code outside the
        /// class does that.
        /// </summary>
        public int CrtCount
        {
            set { crtcount = value; }
            get { return crtcount; }
        }

        /// <summary>
        /// IsStarted is a separate field and is not tied to the base Timer's Enabled state, so the
        /// two can disagree unless callers keep them in step.
        /// </summary>
        public bool IsStarted
        {
          set { isstarted = value; }
          get { return isstarted; }  
        }
    }
}
