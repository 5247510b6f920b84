/*
 * Holds a nick with optional user and host parts, and prints as just the nick through ToString.
 */
namespace oles
{
    public class Nick
    {
        private string nick = "";
        private string user = "";
        private string host = "";

        /// <summary>
        /// Null arguments are stored as they are and replace the empty-string defaults.
        /// </summary>
        public Nick(string nick, string user, string host)
        {
            this.nick = nick;
            this.host = host;
            this.user = user;
        }

        /// <summary>
        /// Reads parts[0] as the nick, parts[1] as the host and parts[2] as the user, which is not
        /// the argument order of the other constructor. An array shorter than three makes the empty
        /// catch swallow the index error and leaves the later fields as "". For example,
        /// {"bob","h"} gives host "h" and user "". An empty or null array throws out of the
        /// constructor, because parts[0] is read outside the try.
        /// </summary>
        public Nick(string[] parts)
        {
            nick = parts[0];
            try
            {
                this.host = parts[1];
                this.user = parts[2];
            }
            catch { }
        }

        public string User { get { return user; } }
        public string Host { get { return host; } }

        public override string ToString()
        {
            return nick;
        }
    }
}
