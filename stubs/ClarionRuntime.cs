// Stand-in for the Clarion# runtime (namespaces Clarion, Clarion.RTL), which is its maker's and no
// registry serves: only what src/ calls, written from its callers.

using System;

namespace Clarion
{
	public class ProgramAttribute : Attribute
	{
	}

	public class GlobalClassAttribute : Attribute
	{
	}

	public class NonProcAttribute : Attribute
	{
	}

	public class ClaOffsetAttribute : Attribute
	{
		public ClaOffsetAttribute(long offset)
		{
		}
	}

	public interface IClaClass
	{
		void __CLA_CopyFrom(object grpFrom);
	}

	public static class RTLSupport
	{
		public static bool CastStringToBool(string value)
		{
			return value.Trim(' ').Length > 0;
		}

		public static bool StringEqual(string left, string right)
		{
			return left.TrimEnd(' ') == right.TrimEnd(' ');
		}
	}

	public static class RTLProcs
	{
		// The command line after the program's own name, quotes and all.
		public static string COMMAND()
		{
			string line = Environment.CommandLine.TrimStart();
			int end = line.StartsWith("\"") ? line.IndexOf('"', 1) + 1 : line.IndexOf(' ');
			return end <= 0 ? "" : line.Substring(end).TrimStart();
		}

		public static string CLIP(string value)
		{
			return value.TrimEnd(' ');
		}

		public static string LEFT(string value)
		{
			string left = value.TrimStart(' ');
			return left.PadRight(value.Length);
		}

		public static string SUB(string value, long start, long length)
		{
			long from = Math.Max(start - 1, 0);
			if (from >= value.Length || length <= 0)
			{
				return "";
			}
			return value.Substring((int) from, (int) Math.Min(length, value.Length - from));
		}

		public static int LEN(string value)
		{
			return value.Length;
		}
	}
}

namespace Clarion.RTL
{
	public static class CThreadSupport
	{
		static EventHandler startHandlers;
		static EventHandler finishHandlers;

		public static void AddOnStartHandler(EventHandler handler)
		{
			startHandlers += handler;
		}

		public static void AddOnFinishHandler(EventHandler handler)
		{
			finishHandlers += handler;
		}

		public static void OnStart()
		{
			if (startHandlers != null) startHandlers(null, EventArgs.Empty);
		}

		public static void OnExit()
		{
			if (finishHandlers != null) finishHandlers(null, EventArgs.Empty);
		}
	}
}
