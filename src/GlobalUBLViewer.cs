/*
 * Opens a UBL XML document and shows its embedded PDF. The path comes from the command line or,
 * failing that, from an open-file dialog. The first embedded base64 object is written as a PDF to
 * the temporary folder, opened with the shell's associated application, and the file is deleted
 * afterwards. GlobalUBLViewer fixes the order of calls on one UblView, which holds both paths as
 * shared state. UblView reports XML and PDF errors in message boxes instead of throwing them.
 */
#pragma warning disable CS1591

namespace UBLViewer 
{
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Clarion.RTL;

using UblViewer;

	[global::Clarion.Program()]
	[global::Clarion.GlobalClass()]
	public class GlobalUBLViewer
	{
		
		[global::Clarion.ClaOffset(0)]
		internal static UblView ublPreglednik;

		private static bool __CLA__ReturnFlag;

		static GlobalUBLViewer() 
		{
			CThreadSupport.AddOnStartHandler(__OnStartThread);
			CThreadSupport.AddOnFinishHandler(__OnFinishThread);
		}

		static  void __OnStartThread(object sender, System.EventArgs args) {
		}

		static  void __OnFinishThread(object sender, System.EventArgs args) {
		}

		public static void __InitThreadSupport()
		{
		}
		internal static void __CLA_Main() 
		{
		    CThreadSupport.OnStart();
		try{
			ublPreglednik = new UblView();
			// The command line wins: the dialog is shown only when no existing file was passed,
			// and if neither gives a file the program ends without doing anything.
			if (ublPreglednik.ObradiCommandLine() != 0) 
			{
				OtvoriIPrikaziDokument();
				if (__CLA__ReturnFlag) return;
			} 
			else if (ublPreglednik.OtvoriFileDialog() != 0) 
			{
				OtvoriIPrikaziDokument();
				if (__CLA__ReturnFlag) return;
			}
		}
		finally{
		    CThreadSupport.OnExit();
		}
		}

		/// <summary>
		/// Order matters: the XML step sets pdfFile, which the next two steps read, and deletion
		/// comes last because OtvoriPDFDokument blocks until the viewer exits.
		/// </summary>
		private static void OtvoriIPrikaziDokument() 
		{
			ublPreglednik.ObradiXMLDokument();
			if (ublPreglednik.ShowStartInfo() != 0) 
			{
				ublPreglednik.OtvoriPDFDokument();
			}
			ublPreglednik.ObrisiTempFile();
		}
	}
}

namespace UblViewer 
{

using Clarion;
using global::System;
using global::System.Collections;
using global::System.Diagnostics;
using global::System.Drawing;
using global::System.IO;
using global::System.Runtime.CompilerServices;
using global::System.Windows.Forms;
using global::System.Xml;
using Clarion.RTL;
using UBLViewer;

	internal class UblView :IDisposable, Clarion.IClaClass
	{
		
		public static global::System.String [] __CLA____FldNames;

		public static global::System.Collections.Hashtable __CLA____FldExtNames;

		[global::Clarion.ClaOffset(1)]
		private string ublFile;

		[global::Clarion.ClaOffset(2)]
		private string pdfFile;

		static UblView() 
		{
			__CLA____FldNames = new String[] {"ublFile","pdfFile"};
			__CLA____FldExtNames = new global::System.Collections.Hashtable();
		}

		public UblView()
		{
			__CLA___ClaInit();
		}
		private void __CLA___ClaInit()
		{
		}

		[global::Clarion.NonProc()]
		public  void ObradiXMLDokument()
		{
			{
				// Cleared first so that after a failed load the open step finds no file and the
				// delete step skips.
				pdfFile = "";
				try{ 
					XmlDocument doc = new XmlDocument ();
					doc.PreserveWhitespace = true;
					doc.Load(ublFile);
					// Matches by qualified name, so the exact cbc prefix is required. Only the
					// first match is decoded, and an empty list gives a null docNodes[0], which
					// throws into the catch below.
					XmlNodeList docNodes = doc.GetElementsByTagName("cbc:EmbeddedDocumentBinaryObject");
					Byte [] bytes = Convert.FromBase64String(docNodes[0].InnerText);
					// For example, C:\in\invoice.xml becomes invoice.pdf in the temp folder,
					// overwriting any file of that name.
					pdfFile = Path.GetTempPath() + Path.GetFileNameWithoutExtension(ublFile) + ".pdf";
					File.WriteAllBytes(pdfFile,bytes);
				}
				catch(Exception poError){ 
					MessageBox.Show("Dogodila se greška prilikom učitavanja UBL dokumenta:\r\n\r\n" + poError.Message + "\r\nUBL dokument nije moguće učitati.","4D Wand UBL Preglednik!",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}
		}

		[global::Clarion.NonProc()]
		public byte OtvoriFileDialog()
		{
			byte loFileSelected =  0;
			{
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.InitialDirectory = ".";
				fileDialog.Filter = "UBL files (*.xml)|*.xml|All files (*.*)|*.*";
				fileDialog.Title = "Odaberite UBL datoteku za pregled";
				fileDialog.FilterIndex = 1;
				fileDialog.RestoreDirectory = true;
				if (fileDialog.ShowDialog() == DialogResult.OK) 
				{
					ublFile = fileDialog.FileName;
					loFileSelected = 1;
				} 
				else 
				{
					ublFile = "";
					loFileSelected = 0;
				}
				return loFileSelected;
			}
		}

		[global::Clarion.NonProc()]
		public byte ObradiCommandLine()
		{
			byte loFileSelected =  0;
			{
				if (Clarion.RTLSupport.CastStringToBool(Clarion.RTLProcs.COMMAND())) 
				{
					string lcFile = Clarion.RTLProcs.CLIP(Clarion.RTLProcs.LEFT(Clarion.RTLProcs.COMMAND()));
					if (Clarion.RTLProcs.SUB(lcFile,1,1).TrimEnd(' ') == "\"") 
					{
						// Drops the first and last character. For example, the 12-character "C:\a
						// b.xml" with its quotes gives the 10 characters C:\a b.xml.
						lcFile = Clarion.RTLProcs.SUB(lcFile,2,Clarion.RTLProcs.LEN(Clarion.RTLProcs.CLIP(lcFile)) - 2);
					}
					// A missing file leaves the result 0, so the caller falls back to the dialog.
					if (File.Exists(lcFile)) 
					{
						ublFile = lcFile;
						loFileSelected = 1;
					}
				}
				return loFileSelected;
			}
		}

		[global::Clarion.NonProc()]
		public  void OtvoriPDFDokument()
		{
			if (!(File.Exists(pdfFile))) 
			{
				return;
			}
			Process prPDFDocument = new Process();
			try{ 
				prPDFDocument.StartInfo.FileName = pdfFile;
				prPDFDocument.StartInfo.Verb = "open";
				prPDFDocument.StartInfo.CreateNoWindow = true;
				prPDFDocument.StartInfo.UseShellExecute = true;
				// When Start reports that no new process was started, pdfFile is cleared so
				// ObrisiTempFile keeps the file. Otherwise WaitForExit holds until the viewer
				// closes.
				if (prPDFDocument.Start()) 
				{
					prPDFDocument.WaitForExit();
				} 
				else 
				{
					pdfFile = "";
				}
			}
			catch(Exception poError){ 
				MessageBox.Show("Dogodila se greška prilikom učitavanja PDF dokumenta:\r\n\r\n" + poError.Message + "\r\nPDF dokument nije moguće učitati.","4D Wand UBL Preglednik!",MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}

		[global::Clarion.NonProc()]
		public byte ShowStartInfo()
		{
			byte loRetCode =  0;
			{
				ProcessStartInfo pSInfo;
				int i = 0;
				pSInfo = new ProcessStartInfo(pdfFile);
				if (File.Exists(pdfFile)) 
				{
					foreach (string StInfo in pSInfo.Verbs) 
					{
						i += 1;
						if (Clarion.RTLSupport.StringEqual(StInfo,"open")) 
						{
							loRetCode = 1;
						}
					}
				}
				// The result rests on the verb count alone. Any registered verb gives 1; no verb,
				// or a missing PDF after a failed load, shows this message and gives 0.
				if (i == 0) 
				{
					MessageBox.Show("Nije detektiran odgovarajući preglednik PDF dokumenta.\r\n\r\nInstalirajte neki od standardnih preglednik PDF dokumenata:\r\nAdobe Reader, FoxIt Reader,...\r\n\r\nPDF dokument nije moguće učitati.","4D Wand UBL Preglednik!",MessageBoxButtons.OK,MessageBoxIcon.Hand);
					loRetCode = 0;
				} 
				else 
				{
					loRetCode = 1;
				}
				return loRetCode;
			}
		}

		[global::Clarion.NonProc()]
		public  void ObrisiTempFile()
		{
			if (!String.IsNullOrEmpty(pdfFile)) 
			{
				File.Delete(pdfFile);
			}
		}

		[global::Clarion.NonProc()]
		public void Dispose(){ 
		}

		/// <summary>
		/// Copies both paths from another UblView; any other object type fails the cast.
		/// </summary>
		public void __CLA_CopyFrom(object grpFrom) {
			UblView temp = (UblView) grpFrom;
			ublFile = temp.ublFile;
			pdfFile = temp.pdfFile;
		}
	}

}


#pragma warning restore CS1591
