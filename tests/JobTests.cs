/*
 * Runs the built UBLViewer.exe under mono with TMPDIR set to a fresh folder, gives it a small UBL
 * invoice, and answers its windows through xdotool. Each test starts the program with Start, finds
 * windows by title with WaitFor, answers them with Press, then checks what the program left in
 * that temp folder and that it exited with code 0. Dispose kills the most recently started program
 * if it is still running and deletes the root folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace UBLViewer.Tests
{
	// Starts the built UBLViewer.exe with mono, as a user does, and answers its windows with xdotool.
	public class JobTests : IDisposable
	{
		const string Title = "4D Wand UBL Preglednik!";
		const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
		/// <summary>
		/// A minimal PDF header and end marker: it is embedded as base64 in the UBL, and the
		/// written file must match it byte for byte.
		/// </summary>
		static readonly byte[] PdfBytes = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");
		/// <summary>
		/// Each test class instance gets its own root, and Dispose deletes it.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "ublviewer-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Holds only the last process Start returned, so Dispose can kill only that one.
		/// </summary>
		Process program;

		[Fact]
		public void CommandLineUblOpensItsPdfThenDeletesIt()
		{
			string tmp = Path.Combine(root, "tmp");
			ShowsPdfThenDeletesIt(Start(tmp, Ubl(Convert.ToBase64String(PdfBytes))), tmp);
		}

		[Fact]
		public void FileDialogChoosesTheUblAndCancelWritesNothing()
		{
			string ubl = Ubl(Convert.ToBase64String(PdfBytes));
			string tmp = Path.Combine(root, "chosen");
			// This path is never created, and the test expects the program to show its file dialog
			// instead.
			Process chosen = Start(tmp, Path.Combine(root, "nema.xml"));
			Press(WaitFor("Odaberite UBL datoteku za pregled", null), "type \"" + ubl + "\"");
			Xdotool("key Return");
			ShowsPdfThenDeletesIt(chosen, tmp);

			tmp = Path.Combine(root, "cancelled");
			Process cancelled = Start(tmp, Path.Combine(root, "nema.xml"));
			// Escape cancels the dialog, and the program must then exit cleanly without writing
			// anything.
			Press(WaitFor("Odaberite UBL datoteku za pregled", null), "key Escape");
			ExitsClean(cancelled);
			Assert.Empty(Directory.GetFileSystemEntries(tmp));
		}

		[Fact]
		public void UnreadableUblIsReportedAndWritesNoPdf()
		{
			string tmp = Path.Combine(root, "tmp");
			// With no attachment, the first window with the title is expected to be a load error,
			// shown before any PDF is written.
			Process started = Start(tmp, Ubl(null));
			string loadError = WaitFor(Title, null);
			Assert.Empty(Directory.GetFileSystemEntries(tmp));
			Press(loadError, "key Return");
			// Passing loadError makes WaitFor skip the first window and wait for a second one with
			// the same title.
			Press(WaitFor(Title, loadError), "key Return");
			ExitsClean(started);
			Assert.Empty(Directory.GetFileSystemEntries(tmp));
		}

		void ShowsPdfThenDeletesIt(Process started, string tmp)
		{
			// The expected PDF keeps the UBL's base name, "racun 17", and goes into the redirected
			// temp folder.
			string pdf = Path.Combine(tmp, "racun 17.pdf");
			// The PDF must exist while this window is open and must be gone once the program has
			// exited.
			string noViewer = WaitFor(Title, null);
			Assert.Equal(PdfBytes, File.ReadAllBytes(pdf));
			Press(noViewer, "key Return");
			ExitsClean(started);
			Assert.False(File.Exists(pdf));
		}

		string Ubl(string embeddedPdf)
		{
			string folder = Path.Combine(root, "racun dir");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "racun 17.xml");
			// Null leaves out the attachment element completely.
			string attachment = embeddedPdf == null ? "" : "<cbc:EmbeddedDocumentBinaryObject mimeCode=\"application/pdf\">" + embeddedPdf + "</cbc:EmbeddedDocumentBinaryObject>";
			File.WriteAllText(path, "<Invoice xmlns:cbc=\"" + Cbc + "\"><cbc:ID>17</cbc:ID>" + attachment + "</Invoice>");
			return path;
		}

		Process Start(string tmp, string argument)
		{
			Directory.CreateDirectory(tmp);
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UBLViewer.exe");
			// The exe path and the argument are quoted because paths such as "racun dir" contain
			// spaces.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + argument + "\"") { UseShellExecute = false };
			info.EnvironmentVariables["TMPDIR"] = tmp;
			return program = Process.Start(info);
		}

		// The first window of that name other than the one answered before, waiting 30 s at most.
		static string WaitFor(string name, string before)
		{
			for (int i = 0; i < 60; i++)
			{
				// xdotool prints one window id per line, and only the first is used; empty output
				// means no window has that name yet.
				string window = Xdotool("search --name \"" + name + "\"").Split('\n')[0];
				if (window != "" && window != before) return window;
				Thread.Sleep(500);
			}
			throw new TimeoutException("No window \"" + name + "\"");
		}

		static void Press(string window, string command)
		{
			// The one-second pause gives the window time to be ready for focus and keys.
			Thread.Sleep(1000);
			Xdotool("windowfocus " + window);
			Xdotool(command);
		}

		static string Xdotool(string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process xdotool = Process.Start(info))
			{
				// Output is read to the end before WaitForExit, so a full pipe cannot block
				// xdotool.
				string output = xdotool.StandardOutput.ReadToEnd();
				xdotool.WaitForExit();
				return output.Trim();
			}
		}

		static void ExitsClean(Process started)
		{
			Assert.True(started.WaitForExit(30000), "UBLViewer still running");
			Assert.Equal(0, started.ExitCode);
		}

		public void Dispose()
		{
			if (program != null && !program.HasExited) program.Kill();
			// This deletes recursively, so everything the tests and the program wrote under root
			// is removed.
			Directory.Delete(root, true);
		}
	}
}
