/*
 * Holds a message, an event kind and a stop flag for one event. Both constructors start with the
 * Idle kind and the stop flag cleared, so the only difference between them is the starting
 * message.
 */
namespace SyvoTo
{
    using System;

    public class DBSMEventArgs : EventArgs
    {
        private bool stopJob;
        private DBSMEventType eventType;
        private string message;

        public DBSMEventArgs()
        {
            this.message = "";
            this.stopJob = false;
            this.eventType = DBSMEventType.Idle;
        }

        public DBSMEventArgs(string msg)
        {
            this.message = msg;
            this.stopJob = false;
            this.eventType = DBSMEventType.Idle;
        }

        public DBSMEventType EventType
        {
            get
            {
                return this.eventType;
            }
            set
            {
                this.eventType = value;
            }
        }

        /// <summary>
        /// A handler can set this to true. Nothing in this class reads it, so acting on it is left
        /// to the code that raised the event.
        /// </summary>
        public bool StopJob
        {
            get
            {
                return this.stopJob;
            }
            set
            {
                this.stopJob = value;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        /// <summary>
        /// Idle is 0, so a default-initialized value of this enum is Idle.
        /// </summary>
        public enum DBSMEventType
        {
            Critical = 1,
            Idle = 0
        }
    }
}
