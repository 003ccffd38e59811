/*
 * Hosts documents as tabs in one window. Each tab's Tag holds the IDocument whose control fills
 * the page, and ActiveDocument reads the selected tab's Tag. The toolbar sends Score, Save, Print,
 * preview and the exports to that document. UpdateToolbar enables each button from the active
 * document's answers and has to run again after the tab or names change. The public score,
 * longestPath and switchToScoreCard methods add or select a tab and bring the window forward.
 * Closing the form removes every document from the DocumentManager.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using spalib.tools.criticalpath;
using spalib.tools.dependency;
using MSProject = Microsoft.Office.Interop.MSProject;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// The add-in's window. Each open document (the scorecard, the Longest Path Tool, the
    /// Dependency Checker) has a tab and is held by the DocumentManager; the toolbar offers what
    /// the active document can do.
    /// </summary>
    public class ScorecardForm : Form
    {
        public delegate void ReturnHandlerDelegate(EventArgs e);

        /// <summary>
        /// Raised when the form is brought back to the scorecard.
        /// </summary>
        public event ReturnHandlerDelegate ReturnHandler;

        /// <summary>
        /// This is the Project application passed to each document that this form creates.
        /// </summary>
        private MSProject._MSProject app;
        private ToolStrip toolStrip;
        private ToolStripButton buttonScore;
        private ToolStripButton buttonSave;
        private ToolStripButton buttonPrint;
        private ToolStripButton buttonPrintPreview;
        private ToolStripButton buttonExportExcel;
        private ToolStripButton buttonExportPowerPoint;
        private TabControl tabDocuments;
        /// <summary>
        /// Print and PrintPreview share this PrintDocument, and its page events go to whichever
        /// document is active while printing.
        /// </summary>
        private PrintDocument printDocument;

        public ScorecardForm(MSProject._MSProject app)
        {
            this.app = app;
            InitializeComponent();
        }

        /// <summary>
        /// The two tool buttons open a new tab on each click, so several tools can be open at once.
        /// BeginPrint lets a scorecard panel prepare before pages are drawn, and PrintPage hands
        /// every page to the active document.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip = new ToolStrip();
            buttonScore = AddButton("Score", delegate { ActiveDocument.Score(); });
            buttonSave = AddButton("Save", delegate { ActiveDocument.Save(); UpdateDocumentNames(); });
            buttonPrint = AddButton("Print", delegate { Print(); });
            buttonPrintPreview = AddButton("Print Preview", delegate { PrintPreview(); });
            buttonExportExcel = AddButton("Export to Excel", delegate { ExportExcel(); });
            buttonExportPowerPoint = AddButton("Export to PowerPoint", delegate { ExportPowerPoint(); });
            toolStrip.Items.Add(new ToolStripSeparator());
            AddButton("Longest Path Tool", delegate { AddDocument(new LongestPathTool(app)); });
            AddButton("Dependency Checker", delegate { AddDocument(new DependencyChecker(app)); });

            tabDocuments = new TabControl();
            tabDocuments.Dock = DockStyle.Fill;
            tabDocuments.SelectedIndexChanged += delegate { UpdateToolbar(); };

            printDocument = new PrintDocument();
            printDocument.BeginPrint += delegate
            {
                ScoreCardPanel panel = ActiveDocument as ScoreCardPanel;
                if (panel != null)
                {
                    panel.BeginPrint();
                }
            };
            printDocument.PrintPage += delegate(object sender, PrintPageEventArgs e) { ActiveDocument.Print(sender, e); };

            Controls.Add(tabDocuments);
            Controls.Add(toolStrip);
            ClientSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;
            Text = Globals.ApplicationTitle;
            FormClosing += delegate { DocumentManager.Instance.RemoveAll(); };
            UpdateToolbar();
        }

        /// <summary>
        /// Buttons are added in call order, so the order of the AddButton calls is the
        /// left-to-right order of the toolbar.
        /// </summary>
        private ToolStripButton AddButton(string text, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Click += click;
            toolStrip.Items.Add(button);
            return button;
        }

        private IDocument ActiveDocument
        {
            // This is null when no tab is selected. The cast relies on each tab's Tag being an
            // IDocument, as AddDocument sets it.
            get { return tabDocuments.SelectedTab == null ? null : (IDocument)tabDocuments.SelectedTab.Tag; }
        }

        /// <summary>
        /// Adds a document's tab and makes it the active one.
        /// </summary>
        private void AddDocument(IDocument document)
        {
            // The name is replaced before Add, so the document is registered under the name
            // GetUniqueName returns.
            document.InternalName = DocumentManager.Instance.GetUniqueName(document.InternalName);
            DocumentManager.Instance.Add(document);
            // The document must also be a Control; any other IDocument throws InvalidCastException
            // here.
            Control control = (Control)document;
            control.Dock = DockStyle.Fill;
            TabPage page = new TabPage(document.DisplayName);
            page.Tag = document;
            page.Controls.Add(control);
            tabDocuments.TabPages.Add(page);
            tabDocuments.SelectedTab = page;
            // Called directly so that the buttons and the caption match the new document even if
            // no index-change event fires.
            UpdateToolbar();
        }

        private void UpdateToolbar()
        {
            IDocument document = ActiveDocument;
            buttonScore.Enabled = document != null && document.CanScore();
            buttonSave.Enabled = document != null && document.CanSave();
            buttonPrint.Enabled = document != null && document.CanPrint();
            buttonPrintPreview.Enabled = document != null && document.CanPrintPreview();
            buttonExportExcel.Enabled = document != null && document.CanExportExcel();
            buttonExportPowerPoint.Enabled = document != null && document.CanExportPowerPoint();
            Text = document == null ? Globals.ApplicationTitle : Globals.ApplicationTitle + " - " + document.DisplayName;
        }

        private void UpdateDocumentNames()
        {
            foreach (TabPage page in tabDocuments.TabPages)
            {
                // Tab text is copied from DisplayName only here and in AddDocument, so a renamed
                // document shows its new name only after this runs.
                page.Text = ((IDocument)page.Tag).DisplayName;
            }
            UpdateToolbar();
        }

        private TabPage ScorecardPage
        {
            get
            {
                // Returns the first tab that holds a ScoreCardPanel, or null if there is none.
                // score adds a panel only when this returns null.
                foreach (TabPage page in tabDocuments.TabPages)
                {
                    if (page.Tag is ScoreCardPanel)
                    {
                        return page;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Shows the scorecard, opening the default scorecard file the first time, and scores the
        /// active project.
        /// </summary>
        public void score()
        {
            if (ScorecardPage == null)
            {
                ScoreCardPanel panel = new ScoreCardPanel(app);
                panel.InternalName = FileUtils.getDefaultPath();
                // The display name is the part after the last slash or backslash, so
                // C:\Data\card.xml gives card.xml. A path without separators stays whole, because
                // LastIndexOfAny returns -1.
                panel.DisplayName = panel.InternalName.Substring(panel.InternalName.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
                AddDocument(panel);
            }
            // The scorecard tab is selected first so that ActiveDocument.Score below reaches the
            // panel.
            tabDocuments.SelectedTab = ScorecardPage;
            Show();
            Activate();
            ActiveDocument.Score();
            UpdateDocumentNames();
        }

        /// <summary>
        /// Opens a Longest Path Tool and calculates to the selected task, or else to the end of the
        /// project.
        /// </summary>
        public void longestPath()
        {
            LongestPathTool tool = new LongestPathTool(app);
            // The tool is added and shown before calculate runs, so its tab is the active one at
            // that time.
            AddDocument(tool);
            Show();
            Activate();
            tool.calculate(true);
        }

        /// <summary>
        /// Shows the form again on the scorecard after the user went to Project.
        /// </summary>
        public void switchToScoreCard()
        {
            // Without a scorecard tab the current tab stays selected, but the form is still shown
            // and ReturnHandler is still raised.
            if (ScorecardPage != null)
            {
                tabDocuments.SelectedTab = ScorecardPage;
            }
            Show();
            Activate();
            // An event with no subscribers is null, hence the check.
            if (ReturnHandler != null)
            {
                ReturnHandler(EventArgs.Empty);
            }
        }

        private void Print()
        {
            PrintDialog dialog = new PrintDialog();
            dialog.Document = printDocument;
            // Printing starts only when the user clicks OK, and Cancel prints nothing.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                printDocument.Print();
            }
        }

        private void PrintPreview()
        {
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.Document = printDocument;
            // The preview uses the same PrintDocument, so BeginPrint and PrintPage run for it just
            // as they do for printing.
            dialog.ShowDialog(this);
        }

        private void ExportExcel()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV files for Excel (*.csv)|*.csv";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Disposing the writer flushes and closes the file, even if ExportExcel throws.
                using (StreamWriter writer = new StreamWriter(dialog.FileName))
                {
                    ActiveDocument.ExportExcel(writer);
                }
            }
        }

        private void ExportPowerPoint()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PowerPoint presentations (*.ppt)|*.ppt";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Each export creates a new PowerPoint application and an empty presentation. The
                // active document fills it and also receives the chosen file name, and the
                // presentation is then saved there.
                PowerPoint.Presentation presentation = new PowerPoint.Application().Presentations.Add();
                ActiveDocument.ExportPowerPoint(presentation, dialog.FileName);
                presentation.SaveAs(dialog.FileName);
            }
        }
    }
}
