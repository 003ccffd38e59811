/*
 * Contract for a scorecard document: the Can queries tell the host which actions the document
 * supports. Print takes PrintPage event arguments so it can serve as a page handler.
 */
using System.Drawing.Printing;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace spalib.gui.scorecard {
	interface IDocument {
		string DisplayName { get; set; }
		string InternalName { get; set; }

		bool CanSave();
		bool CanPrint();
		bool CanPrintPreview();
		bool CanScore();
		bool CanExportExcel();
		bool CanExportPowerPoint();
		bool CanCopy();
		bool CanEdit();

		void UpdateSettings();
		void Save();
		void Print( object sender, PrintPageEventArgs e );
		void Score();
		void ExportExcel( System.IO.StreamWriter writer );
		void ExportPowerPoint( PowerPoint.Presentation objPres, string fileName );
		void DeactivateDocument();
	}
}
