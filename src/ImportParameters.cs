/*
 * Bundles what the import wizard collects: the chosen sample entries and the calibration settings.
 * The constructor makes both non-null before any wizard page reads them.
 */
namespace BrukerFolderReaderClient
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class ImportParameters
    {
        public ImportParameters()
        {
            CalibrationParameters = new MzCalibrationParameters();
            Samples = Enumerable.Empty<FileSystemInfo>();
        }
        public IEnumerable<FileSystemInfo> Samples {get; set;}
        public MzCalibrationParameters CalibrationParameters { get; set; }
    }
}
