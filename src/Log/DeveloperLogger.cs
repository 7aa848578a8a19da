/*
 * Wraps one NLog logger, created on first use and then cached, behind static Debug, Info and
 * ErrorException calls, and reports the paths of the configured NLog file targets.
 */
using System;
using System.Collections.Generic;

namespace FlashAirSetupTool.Log
{
	public class DeveloperLogger
	{
		/// <summary>
		/// Fetches the logger by LoggerName on the first call only. Changing LoggerName later
		/// alters the name stamped on new events but not which logger writes them.
		/// </summary>
		private static NLog.Logger GetLogger()
		{
			if (DeveloperLogger.logger == null)
			{
				DeveloperLogger.logger = NLog.LogManager.GetLogger(DeveloperLogger.LoggerName);
			}
			return DeveloperLogger.logger;
		}

		public static List<string> GetLogFilePath()
		{
			List<string> list = new List<string>();

			NLog.LogFactory factory = GetLogger().Factory;
			foreach (NLog.Targets.Target target in factory.Configuration.AllTargets)
			{
				NLog.Targets.FileTarget fileTarget = target as NLog.Targets.FileTarget;
				if (fileTarget != null)
				{
					// FileName is a layout, so this is its text form, not a rendered path. A plain
					// layout's text comes back wrapped in single quotes, which are stripped below.
					string path = fileTarget.FileName.ToString();
					if (path != null && path.StartsWith("'") && path.EndsWith("'"))
					{
						path = path.Trim('\'');
					}
					list.Add(path);
				}
			}

			return list;
		}

		public static void Debug(string message)
		{
			// Debug messages are written at Trace level.
			var log = new NLog.LogEventInfo(NLog.LogLevel.Trace, DeveloperLogger.LoggerName, message);
			// Passing the wrapper type lets NLog skip DeveloperLogger's own frames when it works
			// out the call site.
			GetLogger().Log(typeof(DeveloperLogger), log);
		}

		public static void Info(string message)
		{
			var log = new NLog.LogEventInfo(NLog.LogLevel.Info, DeveloperLogger.LoggerName, message);
			GetLogger().Log(typeof(DeveloperLogger), log);
		}

		public static void ErrorException(string message, Exception exception)
		{
			var log = new NLog.LogEventInfo(NLog.LogLevel.Error, DeveloperLogger.LoggerName, (IFormatProvider)null, message, (object[])null, exception);
			GetLogger().Log(typeof(DeveloperLogger), log);
		}

		public static string LoggerName = "fcdkitting";
		private static NLog.Logger logger = null;
	}
}
