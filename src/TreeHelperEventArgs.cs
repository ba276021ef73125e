/*
 * Carries progress and item data for an event: running counts of files, folders and bytes, the
 * current file and folder names, source and target paths, size, scanning flag and event kind. It
 * also holds Action, Delete and RepeatAll. Every property is a read-write wrapper with no checks,
 * so a handler can set those response fields and the raiser can read them back after the event
 * returns.
 */
using System;
namespace SyvoTo
{
    public class TreeHelperEventArgs : EventArgs
    {
        /// <summary>
        /// Starts true in the constructor, so Delete reads true unless a handler clears it.
        /// </summary>
        private bool _bMustDelete;
        private bool _bRepeatForAll;
        private int _iProcessedFiles;
        private int _iProcessedFolders;
        /// <summary>
        /// The byte counters and _iSize are long, so totals beyond int's 2,147,483,647 bytes do not
        /// overflow.
        /// </summary>
        private long _iProcessedBytes;
        private long _iProcessedFileBytes;
        private string _sFileName;
        private long _iSize;
        private string _sFolderName;
        private string _sSourcePath;
        private string _sTargetPath;
        private TreeHelperEventType _eventType;
        /// <summary>
        /// This is the only string field the constructor leaves unset, so Name returns null until
        /// it is assigned. FileName, FolderName, SourcePath and TargetPath start as empty strings.
        /// </summary>
        private string _sName;
        private ResponseAction _action;
        private bool _bScanning;

        /// <summary>
        /// Sets the response fields to neutral values, Action None and RepeatAll false, except
        /// Delete, which starts true. A handler that changes nothing therefore hands back a true
        /// Delete.
        /// </summary>
        public TreeHelperEventArgs() : base()
        {
            _action = ResponseAction.None;
            _eventType = TreeHelperEventType.Progression;
            _sFileName = string.Empty;
            _sFolderName = string.Empty;
            _iProcessedBytes = 0;
            _iProcessedFileBytes = 0;
            _iProcessedFiles = 0;
            _iProcessedFolders = 0;
            _bMustDelete = true;
            _sSourcePath = string.Empty;
            _sTargetPath = string.Empty;
            _bRepeatForAll = false;
            _iSize = 0;
            _bScanning = false;
        }
        public bool Scanning
        {
            get
            {
                return _bScanning;
            }
            set
            {
                _bScanning = value;
            }
        }
        public bool Delete
        {
            get
            {
                return _bMustDelete;
            }
            set
            {
                _bMustDelete = value;
            }
            
        }
        public string Name
        {
            get
            {
                return _sName;
            }
            set
            {
                _sName = value;
            }
        }
        public long Size
        {
            get
            {
                return _iSize;
            }
            set
            {
                _iSize = value;
            }
        }
        /// <summary>
        /// Exposes _bRepeatForAll. This class only carries the handler's choice back and applies it
        /// nowhere itself.
        /// </summary>
        public bool RepeatAll
        {
            get
            {
                return _bRepeatForAll;
            }
            set
            {
                _bRepeatForAll = value;
            }
            
        }
        public ResponseAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }
        public TreeHelperEventType EventType
        {
            get
            {
                return _eventType;
            }
            set
            {
                _eventType = value;
            }
        }
        public long ProcessedBytes
        {
            get
            {
                return _iProcessedBytes;
            }
            set
            {
                _iProcessedBytes = value;
            }
        }
        public long ProcessedFileBytes
        {
            get
            {
                return _iProcessedFileBytes;
            }
            set
            {
                _iProcessedFileBytes = value;
            }
        }
        public int ProcessedFiles
        {
            get
            {
                return _iProcessedFiles;
            }
            set
            {
                _iProcessedFiles = value;
            }
        }
        public int ProcessedFolders
        {
            get
            {
                return _iProcessedFolders;
            }
            set
            {
                _iProcessedFolders = value;
            }
        }
        public string FileName
        {
            get
            {
                return _sFileName;
            }
            set
            {
                _sFileName = value;
            }
        }
        public string FolderName
        {
            get
            {
                return _sFolderName;
            }
            set
            {
                _sFolderName = value;
            }
        }
        public string SourcePath
        {
            get
            {
                return _sSourcePath;
            }
            set
            {
                _sSourcePath = value;
            }
        }
        public string TargetPath
        {
            get
            {
                return _sTargetPath;
            }
            set
            {
                _sTargetPath = value;
            }
        }
        
    }
}
