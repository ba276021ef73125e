/*
 * Carries a file name, a byte count and a stop flag between the code that raises an event and its
 * handlers. The constructor starts with an empty name, zero bytes and no stop request.
 */
namespace SyvoTo
{
    using System;
    using System.Runtime.CompilerServices;

    public class DirHelperEventArgs : EventArgs
    {
        private bool stopProcess;
        private string fileName;
        private long byteCount;

        public DirHelperEventArgs()
        {
            this.byteCount = 0L;
            this.stopProcess = false;
            this.fileName = string.Empty;
        }

        public long ByteCount
        {
            get
            {
                return this.byteCount;
            }
            set
            {
                this.byteCount = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        /// <summary>
        /// Writable so that a handler can ask for the process to stop. This class never acts on it.
        /// </summary>
        public bool StopProcess
        {
            get
            {
                return this.stopProcess;
            }
            set
            {
                this.stopProcess = value;
            }
        }
    }
}
