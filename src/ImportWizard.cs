/*
 * Form that shows one page at a time from those added to it, with Back and Next moving one page
 * and Finish enabled only on the last page. Finish and Cancel carry DialogResult values, so when
 * the form is shown with ShowDialog, clicking either closes it with OK or Cancel; Back and Next
 * only swap the page in the panel.
 */
namespace BrukerFolderReaderClient
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows its pages one at a time; Finish, on the last page, closes with OK and Cancel with Cancel.
    /// </summary>
    public class ImportWizard : Form
    {
        /// <summary>
        /// Pages in the order added; currentPage is an index into this list.
        /// </summary>
        private readonly List<Control> pages = new List<Control>();

        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };

        private readonly Button backButton = new Button { Text = "< Back" };

        private readonly Button nextButton = new Button { Text = "Next >" };

        private readonly Button finishButton = new Button { Text = "Finish", DialogResult = DialogResult.OK };

        private int currentPage;

        public ImportWizard()
        {
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // RightToLeft puts the first control at the right edge: Cancel, then Finish, Next and
            // Back going left.
            buttons.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, backButton });
            // The fill panel is added before the bottom-docked row, so the row keeps its height
            // and the panel takes the rest.
            Controls.Add(pagePanel);
            Controls.Add(buttons);
            CancelButton = cancelButton;
            ClientSize = new Size(500, 360);
            backButton.Click += (sender, e) => ShowPage(currentPage - 1);
            nextButton.Click += (sender, e) => ShowPage(currentPage + 1);
        }

        public void AddPage(Control page)
        {
            page.Dock = DockStyle.Fill;
            pages.Add(page);
            // Re-shows the current page rather than the new one, so the first page stays in view
            // while the button states are worked out again for the new count; e.g. adding a second
            // page turns Next on.
            ShowPage(currentPage);
        }

        private void ShowPage(int index)
        {
            currentPage = index;
            pagePanel.Controls.Clear();
            // The index is not checked here; Back and Next are disabled at the ends, which keeps
            // their clicks in range.
            pagePanel.Controls.Add(pages[index]);
            backButton.Enabled = index > 0;
            nextButton.Enabled = index < pages.Count - 1;
            // With one page, or on the last one, Next is off and Finish on.
            finishButton.Enabled = !nextButton.Enabled;
        }
    }
}
