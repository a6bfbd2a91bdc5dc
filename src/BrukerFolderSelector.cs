/*
 * Wizard page that lists the folders ending in .d, in any case, directly inside a chosen folder,
 * all checked at first, and exposes the checked ones through the ImportParameters it was given.
 * Typing in the text box and picking a folder in the browse dialog both change the text, and each
 * text change rebuilds the list from scratch. The static DataFiles finds the .baf and .yep files,
 * in any case, directly in one sample folder. StartingFolderPath returns whatever the text box
 * holds, whether or not that folder exists.
 */
namespace BrukerFolderReaderClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard page that picks a folder and the Bruker sample folders (*.d) in it.
    /// </summary>
    public class BrukerFolderSelector : UserControl
    {
        private readonly TextBox folderBox = new TextBox { Dock = DockStyle.Top };

        /// <summary>
        /// Name shows the folder name alone, e.g. "A.d", rather than its full path.
        /// </summary>
        private readonly CheckedListBox sampleList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };

        public BrukerFolderSelector(ImportParameters importParameters, string startingFolder)
        {
            var browseButton = new Button { Text = "Browse...", Dock = DockStyle.Top };
            browseButton.Click += (sender, e) => Browse();
            folderBox.TextChanged += (sender, e) => ListSamples();
            Controls.Add(sampleList);
            Controls.Add(browseButton);
            Controls.Add(folderBox);
            // With DockStyle.Top the control added last ends up topmost, so the label sits above
            // the text box and the button, and the list added first fills the space they leave.
            Controls.Add(new Label { Text = "Folder holding the samples:", Dock = DockStyle.Top });

            // A live view of the checked items, so the samples always follow the check boxes.
            importParameters.Samples = sampleList.CheckedItems.Cast<FileSystemInfo>();
            // Set after Samples is bound, so the TextChanged this raises fills the list that
            // Samples reads; an empty or missing start folder leaves the list empty.
            folderBox.Text = startingFolder;
        }

        public string StartingFolderPath
        {
            get { return folderBox.Text; }
        }

        /// <summary>
        /// The Bruker raw data files (.baf or .yep) directly in a sample folder.
        /// </summary>
        public static IEnumerable<FileInfo> DataFiles(DirectoryInfo sample)
        {
            // GetFiles does not recurse, so data files in subfolders of the sample are not found;
            // a missing sample folder makes GetFiles throw.
            return sample.GetFiles().Where(f => IsExtension(f, ".baf") || IsExtension(f, ".yep"));
        }

        private static bool IsExtension(FileSystemInfo item, string extension)
        {
            // Extension includes the dot, e.g. "B.D" gives ".D", which matches ".d" since case is
            // ignored.
            return StringComparer.OrdinalIgnoreCase.Equals(item.Extension, extension);
        }

        private void ListSamples()
        {
            // The list is cleared before each rebuild, so a path that is half typed or missing
            // leaves no samples from the folder shown before.
            sampleList.BeginUpdate();
            sampleList.Items.Clear();
            if (Directory.Exists(folderBox.Text))
            {
                foreach (var sample in new DirectoryInfo(folderBox.Text).GetDirectories().Where(d => IsExtension(d, ".d")))
                {
                    sampleList.Items.Add(sample, true);
                }
            }

            sampleList.EndUpdate();
        }

        private void Browse()
        {
            // The dialog opens at the current text, and only OK changes that text and with it the
            // list.
            using (var dialog = new FolderBrowserDialog { SelectedPath = folderBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    folderBox.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
