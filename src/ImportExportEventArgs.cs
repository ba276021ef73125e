/*
 * Carries the details of one import or export event: its kind, the table and record number
 * involved, a message, and a stop flag that any holder of the object can set or read.
 */
using System;

namespace SyvoTo
{
	public class ImportExportEventArgs : System.EventArgs
	{
		private bool stopJob;
		private ImportExportEventArgs.ImpExpEventType eventType;
		private int recordNumber;
		private string tableName;
		private string eventMessage;

		public enum ImpExpEventType
		{
			Message = 0,
			TableRecord = 1,
			Error = 2,
			Init = 3,
		}

		/// <summary>
		/// A new instance starts as a Message event with record 0, an empty table name and message,
		/// and the stop flag cleared.
		/// </summary>
		public ImportExportEventArgs()
		{
			stopJob = false;
			recordNumber = 0;
			tableName = string.Empty;
			eventMessage = string.Empty;
			eventType = ImpExpEventType.Message;
		}

		public int RecordNumber
		{
			get
			{
				return recordNumber;
			}
			set
			{
				recordNumber = value;
			}
		}

		public string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				tableName = value;
			}
		}

		public ImportExportEventArgs.ImpExpEventType EventType
		{
			get
			{
				return eventType;
			}
			set
			{
				eventType = value;
			}
		}

		public bool StopJob
		{
			get
			{
				return stopJob;
			}
			set
			{
				stopJob = value;
			}
		}

		public string EventMessage
		{
			get
			{
				return eventMessage;
			}
			set
			{
				eventMessage = value;
			}
		}
	}
}
