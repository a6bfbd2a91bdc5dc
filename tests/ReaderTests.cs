/*
 * xUnit tests that drive the import wizard through its real controls, read scans from a known text
 * file, and check import names, saved settings, stream order and error messages. Folder makes a
 * fresh temporary folder in which every file holds the same three scan lines. The constructor
 * resets the shared settings so no test sees values another saved. Import hooks Application.Idle
 * so that once a wizard is open while OpenFiles runs, the handler fills the folder, goes to the
 * next page, ticks Calibrate and clicks the named button, then returns the sorted import names.
 */
namespace BrukerFolderReaderClient.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using WcfRawDataReaderClient;
    using Xunit;
    using Settings = BrukerFolderReaderClient.Properties.Settings;

    public class ReaderTests
    {
        // The tag of the default settings once Calibrate is checked.
        private static readonly string Tag = new MzCalibrationParameters { Calibrate = true, CalibrationCharge1 = 1, CalibrationCharge2 = 1 }.ImportTag();

        public ReaderTests()
        {
            // Mono's Reset passes over settings not read yet.
            GC.KeepAlive(Settings.Default.StartingFolder);
            // xUnit makes a new instance per test, so this runs before each test and also clears
            // values an earlier test saved.
            Settings.Default.Reset();
        }

        private static string Folder(params string[] files)
        {
            // A new GUID name per call, so tests never share a folder; the folders are left
            // behind.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // Paths like "A.d/x.baf" get their subfolder created first; Folder() with no names
            // gives an empty folder.
            foreach (var file in files.Select(f => Path.Combine(folder, f)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Three scans: MS1 at 1.5 with 500.05:1000 and 700:50, MS2 at 2.5 with 600.06:200
                // and 300:10, MS1 at 3 with 500.02:10 and 420:10.
                File.WriteAllText(file, "1.5 1 500.05:1000 700:50\n2.5 2 600.06:200 300:10\n3 1 500.02:10 420:10\n");
            }

            return folder;
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Recursive, so controls nested in panels, tables and flow rows are found too.
            return parent.Controls.Cast<Control>().SelectMany(c => All(c).Concat(new[] { c }));
        }

        // Drives the real wizard: the folder (when given), Next, Calibrate, then the button.
        private static List<string> Import(Func<IWin32Window, IEnumerable<IDictionary<string, object>>> openFiles, string button, string folder = null)
        {
            // Declared first so the lambda can name itself to unsubscribe.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                var wizard = Application.OpenForms.OfType<ImportWizard>().FirstOrDefault();
                // Idle can fire before the wizard opens; the handler then waits for a later Idle.
                if (wizard == null)
                {
                    return;
                }

                // Unsubscribed first so the steps run once, though the clicks below raise more
                // Idle events.
                Application.Idle -= idle;
                if (folder != null)
                {
                    // The panel holds only the current page, so Single finds the first page's one
                    // text box; without a folder the saved starting folder stays.
                    All(wizard).OfType<TextBox>().Single().Text = folder;
                }

                // After Next the search sees only the second page, whose single CheckBox is then
                // ticked.
                All(wizard).OfType<Button>().Single(b => b.Text == "Next >").PerformClick();
                All(wizard).OfType<CheckBox>().Single().Checked = true;
                // Finish is enabled only on the last page, so this step needs the calibration page
                // to be last.
                All(wizard).OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            Application.Idle += idle;
            // The handler is hooked before OpenFiles runs; sorting makes the result independent of
            // folder listing order.
            return openFiles(null).Select(i => (string)i[ImportExportHelper.ImportNameKey]).OrderBy(n => n).ToList();
        }

        [Fact]
        public void LcmsImportGivesOneImportPerSampleAndSavesOnlyOnFinish()
        {
            // "notes" has no .d extension and gives no import, while "B.D" shows the extension
            // test ignores case.
            var folder = Folder("A.d/x.baf", "B.D/y.yep", "notes/z.baf");
            Assert.Equal(new[] { "A.d" + Tag, "B.D" + Tag }, Import(new LcmsReaderApi().OpenFiles, "Finish", folder));
            Assert.True(Settings.Default.PerformCalibration);
            Assert.False(Settings.Default.MetPerformCalibration);

            // Saved as false so that Reload after Cancel tells whether Cancel saved anything: the
            // flag stays false and the folder stays the first one, though the text box held a new
            // one.
            Settings.Default.PerformCalibration = false;
            Settings.Default.Save();
            Assert.Empty(Import(new LcmsReaderApi().OpenFiles, "Cancel", Folder("C.d/x.baf")));
            Settings.Default.Reload();
            Assert.Equal(folder, Settings.Default.StartingFolder);
            Assert.False(Settings.Default.PerformCalibration);
        }

        [Fact]
        public void MetabolomicsImportKeepsItsOwnSettings()
        {
            // The metabolomics wizard starts from MetStartingFolder, so no folder is typed.
            Settings.Default.MetStartingFolder = Folder("M.d/x.baf");
            Settings.Default.Save();
            Assert.Equal(new[] { "M.d" + Tag }, Import(new MetabolomicsReaderApi().OpenFiles, "Finish"));
            Assert.True(Settings.Default.MetPerformCalibration);
            Assert.False(Settings.Default.PerformCalibration);
            // The plain set keeps its empty default.
            Assert.Equal(string.Empty, Settings.Default.StartingFolder);
        }

        [Fact]
        public void ReaderGivesTheScansWithTheLockMassCorrection()
        {
            var reader = new LcmsReaderApi();
            // Scan 1: 500.05 is within 0.1 of 500 at 1000 ≥ 100, factor 500/500.05, so 700 becomes
            // 699.93. Scan 2: no peak near 500, 600.06 at 200 gives factor 600/600.06, so 300
            // becomes 299.97. Scan 3: 500.02 is below the cutoff, nothing changes. Two scans are
            // corrected.
            var calibration = new MzCalibrationParameters { Calibrate = true, IntensityCutoff = 100, MzWindow = 0.1, CalibrationMz1 = 500, CalibrationMz2 = 600 };
            // CreateReader gets the S.d sample folder, not the data file in it.
            using (var scans = reader.CreateReader(Path.Combine(Folder("S.d/x.baf"), "S.d"), calibration.Serialize()))
            {
                var mz = new List<double[]>();
                for (var scan = reader.ReadNextScan(scans); scan != null; scan = reader.ReadNextScan(scans))
                {
                    mz.Add(((double[])scan["Mz"]).Select(m => Math.Round(m, 2)).ToArray());
                }

                Assert.Equal(new[] { new[] { 500, 699.93 }, new[] { 600, 299.97 }, new[] { 500.02, 420 } }, mz);
                Assert.Equal("2", (string)reader.GetConversionDetails(scans).Attribute("ScansCorrected"));
            }

            // N.d has no .baf or .yep and T.d has one of each; the test expects the same error for
            // both, so two data files count as wrong as well as none.
            var folder = Folder("N.d/notes.txt", "T.d/x.baf", "T.d/y.yep");
            foreach (var sample in new[] { "N.d", "T.d" })
            {
                var error = Assert.Throws<InvalidOperationException>(() => reader.CreateReader(Path.Combine(folder, sample), new byte[0]));
                Assert.Equal("Cannot find data file", error.Message);
            }
        }

        [Fact]
        public void StreamsGivesTheDataFilesSortedByName()
        {
            var reader = new LcmsReaderApi();
            // c.txt is left out, and A.baf comes first although it was written second.
            var streams = reader.Streams(Path.Combine(Folder("S.d/b.yep", "S.d/A.baf", "S.d/c.txt"), "S.d")).Cast<FileStream>().ToList();
            Assert.Equal(new[] { "A.baf", "b.yep" }, streams.Select(s => Path.GetFileName(s.Name)));
            // Disposed so the files are closed again.
            streams.ForEach(s => s.Dispose());

            // An empty name and a .d folder that does not exist give different messages.
            Assert.Equal("Invalid folder name", Assert.Throws<InvalidOperationException>(() => reader.Streams("")).Message);
            Assert.Equal("Folder does not exist", Assert.Throws<InvalidOperationException>(() => reader.Streams(Folder() + "/X.d")).Message);
        }

        [Fact]
        public void ImportTagIsEmptyWithoutCalibrationAndFollowsEachSetting()
        {
            // Without Calibrate the tag is empty, even when another value differs from the
            // default.
            Assert.Equal(string.Empty, new MzCalibrationParameters { MzWindow = 1 }.ImportTag());
            // Changing only the second charge changes the tag.
            Assert.NotEqual(Tag, new MzCalibrationParameters { Calibrate = true, CalibrationCharge1 = 1, CalibrationCharge2 = 2 }.ImportTag());
        }
    }
}
