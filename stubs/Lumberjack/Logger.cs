// Stand-in for the maker's Lumberjack logging library (Lumberjack.Logger), which no registry serves and
// which is not rebuilt here. Written from its callers (sharedData.InitializeLogging, ConfigurationVM):
// it appends each line, with time and module, to a log file in the folder it is given.
using System;
using System.IO;

namespace Lumberjack
{
	public class Logger
	{
		private readonly object _lock = new object();

		public Logger(string folder, string name, string title)
		{
			Directory.CreateDirectory(folder);
			FilePath = Path.Combine(folder, name + ".log");
			File.AppendAllText(FilePath, "=== " + title + " | " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ===" + Environment.NewLine);
		}

		public string FilePath { get; private set; }

		public void AddLine(string text, string module, bool isDebug)
		{
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + module + "\t" + (isDebug ? "DEBUG" : "INFO") + "\t" + text + Environment.NewLine;
			lock (_lock)
				File.AppendAllText(FilePath, line);
		}
	}
}
