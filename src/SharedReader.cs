/*
 * Implements the reader interface shared by both exported entry points and leaves settings storage
 * to subclasses. GenericOpenFiles upgrades stored settings once per process and loads the
 * calibration defaults. It then runs a two-page wizard, saves the settings and returns one
 * imported-file entry per chosen sample, each carrying the same tag and parameter bytes.
 * CreateReader later resolves a sample folder to its single data file and starts an
 * ApplicationSideReader against the executable found by ServicePath. ReadNextScan and
 * GetConversionDetails expect that reader back.
 */
namespace BrukerFolderReaderClient
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using WcfRawDataReaderClient;

    public abstract class SharedReader : IGenericDataReader
    {
        private const string serviceExecutable = "BrukerFolderReaderServiceMerged.exe";

        /// <summary>
        /// Computed once when the type loads; setting ServiceFolder afterwards changes where
        /// ServicePath looks.
        /// </summary>
        private static string serviceFolder = ApplicationSideReader.ExtraComponentPath("BrukerFolderReader");

        public abstract string StartingFolderPath { get; set; }

        protected abstract void SaveSettings(MzCalibrationParameters calibrator);

        protected abstract MzCalibrationParameters LoadCalibrationSettings();

        public static string ServiceFolder
        {
            get { return serviceFolder; }
            set { serviceFolder = value; }
        }

        public IEnumerable<IDictionary<string, object>> GenericOpenFiles(IWin32Window parent)
        {
            // Runs before LoadCalibrationSettings, so values from an earlier settings version are
            // carried over before they are read.
            UpgradeSettings();

            var importParameters = new ImportParameters
                                    {
                                        CalibrationParameters = LoadCalibrationSettings()
                                    };

            var wizard = new ImportWizard { Text = "Import Bruker Daltonics data" };
            var folderSelector = new BrukerFolderSelector(importParameters, StartingFolderPath);
            // Both pages work on the objects held by importParameters, so edits made in the wizard
            // show up in the values saved below.
            var calibrationPage = new MzCalibrationPage(importParameters.CalibrationParameters);

            wizard.AddPage(folderSelector);
            wizard.AddPage(calibrationPage);

            if (wizard.ShowDialog(parent) == DialogResult.OK)
            {
                // The folder is written only when it differs ignoring case, so "C:\Data" and
                // "c:\data" count as the same. The Save inside SaveSettings then persists it.
                if (!StringComparer.OrdinalIgnoreCase.Equals(folderSelector.StartingFolderPath, StartingFolderPath))
                {
                    StartingFolderPath = folderSelector.StartingFolderPath;
                }

                SaveSettings(importParameters.CalibrationParameters);
                var suffix = importParameters.CalibrationParameters.ImportTag();
                var parameters = importParameters.CalibrationParameters.Serialize();

                // Every sample gets the same suffix and parameter bytes. The sequence is lazy, so
                // ImportedFile runs only as the caller enumerates it.
                return importParameters.Samples.Select(f => ImportExportHelper.ImportedFile(f.FullName, suffix, parameters));
            }

            // A cancelled or closed wizard yields an empty sequence, not null.
            return new IDictionary<string, object>[0];
        }

        public IDisposable CreateReader(string fileName, byte[] parameters)
        {
            var files = BrukerFolderSelector.DataFiles(new DirectoryInfo(fileName)).ToList();

            // A folder with zero data files and a folder with several both fail; exactly one is
            // required.
            if (files.Count != 1)
            {
                throw new InvalidOperationException("Cannot find data file");
            }

            return new ApplicationSideReader(files[0].FullName, parameters, ServicePath);
        }

        public static FileSystemInfo ServicePath
        {
            get
            {
                var assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The executable lies under ServiceFolder, relative to this assembly's folder; if
                // ServiceFolder is rooted, Path.Combine drops the assembly folder.
                return new FileInfo(Path.Combine(assemblyFolder, Path.Combine(ServiceFolder, serviceExecutable)));
            }
        }

        public IEnumerable<Stream> Streams(string fileName)
        {
            // Path and access errors from listing the folder are rethrown as
            // InvalidOperationException, with the original kept as the inner exception.
            try
            {
                var dataFiles = BrukerFolderSelector.DataFiles(new DirectoryInfo(fileName)).ToList();
                // Sorting by name, ordinal and ignoring case, gives callers a stable stream order
                // whatever order the directory listing returns.
                dataFiles.Sort((f1, f2) => StringComparer.OrdinalIgnoreCase.Compare(f1.Name, f2.Name));

                return dataFiles.Select(f => f.Open(FileMode.Open, FileAccess.Read, FileShare.Read));
            }
            catch (ArgumentException e)
            {
                throw new InvalidOperationException("Invalid folder name", e);
            }
            catch (NotSupportedException e)
            {
                throw new InvalidOperationException("Invalid folder name", e);
            }
            catch (System.Security.SecurityException e)
            {
                throw new InvalidOperationException("Cannot access folder", e);
            }
            catch (PathTooLongException e)
            {
                throw new InvalidOperationException("Path is too long", e);
            }
            catch (DirectoryNotFoundException e)
            {
                throw new InvalidOperationException("Folder does not exist", e);
            }
        }

        public IDictionary<string, object> ReadNextScan(IDisposable reader)
        {
            // The cast throws InvalidCastException unless the handle came from CreateReader.
            var applicationSideReader = (ApplicationSideReader)reader;
            return applicationSideReader.TryReadNext();
        }

        /// <summary>
        /// Neither scan kind gets post-processing; the data is returned unchanged.
        /// </summary>
        public IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public XElement GetConversionDetails(IDisposable reader)
        {
            var applicationSideReader = (ApplicationSideReader)reader;
            return applicationSideReader.GetConversionDetails();
        }

        private static bool _hasUpgraded = false;
        private static void UpgradeSettings()
        {
            // The flag is set before the attempt, so a failed Upgrade is not retried in this
            // process.
            if (!_hasUpgraded)
            {
                _hasUpgraded = true;
                try
                {
                    Properties.Settings.Default.Upgrade();
                }
                catch (ConfigurationException)
                {
                    // Ignore this
                }
                // Save still runs after Upgrade throws a ConfigurationException, because that
                // exception is caught and ignored.
                Properties.Settings.Default.Save();
            }
        }
    }
}
