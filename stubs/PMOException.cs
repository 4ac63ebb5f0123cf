// Stand-in for NorroRix's exception and event-log publishing: the publisher writes one line
// to standard error instead of the event log.
using System;
using System.Collections.Specialized;
using System.Diagnostics;

namespace NorroRix
{
	///<summary>An application exception that keeps its event-log entry type.</summary>
	public class PMOApplicationException : ApplicationException
	{
		private EventLogEntryType _EntryType;

		///<summary>An exception with its entry type.</summary>
		public PMOApplicationException(string Message, EventLogEntryType EntryType) : base(Message)
		{
			_EntryType = EntryType;
		}

		///<summary>The event-log entry type.</summary>
		public EventLogEntryType EntryType
		{
			get { return _EntryType; }
		}
	}

	///<summary>Publishes exceptions to a log.</summary>
	public class PMOExceptionPublisher
	{
		private string _LogName;

		///<summary>A publisher for one source and log.</summary>
		public PMOExceptionPublisher(string Source, string LogName)
		{
			_LogName = LogName;
		}

		///<summary>Writes "&lt;log&gt; &lt;entry type&gt;: &lt;message&gt;" to standard error.</summary>
		public void Publish(Exception Ex, NameValueCollection AdditionalInfo, NameValueCollection ExtraInfo)
		{
			EventLogEntryType EntryType = EventLogEntryType.Error;
			if (Ex is PMOApplicationException)
				EntryType = ((PMOApplicationException) Ex).EntryType;
			Console.Error.WriteLine(_LogName + " " + EntryType + ": " + Ex.Message);
		}
	}
}
