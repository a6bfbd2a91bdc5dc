/*
 * Provides two import entry points, one for the Lcms export contract and one for the Metabolomics
 * contract, and both share one display name. Both hand the dialog, reading and serialization to
 * SharedReader and only decide where settings are stored. The Lcms class uses the unprefixed
 * settings and the Metabolomics class uses the Met-prefixed ones, so each contract keeps its own
 * starting folder and calibration values. SharedReader calls LoadCalibrationSettings before
 * showing the wizard and SaveSettings after the wizard is accepted.
 */
namespace BrukerFolderReaderClient
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Forms;
    using WcfRawDataReaderClient;

    /// <summary>
    /// These attributes differ from MetabolomicsReaderApi's only in the contract name and the
    /// MethodIdentifier; the display name is the same.
    /// </summary>
    [Export("Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod")]
    [ExportMetadata("Name", "Bruker Daltonics (.d)")]
    [ExportMetadata("MethodIdentifier", "62DF02FF-15EA-4AA3-9D91-B232C36B7E10")]
    public class LcmsReaderApi : SharedReader, ILcmsDataReader
    {
        public IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            return GenericOpenFiles(parent);
        }

        /// <summary>
        /// SharedReader reads this to seed the folder page, and writes it back only when the user
        /// picks a different folder.
        /// </summary>
        public override string StartingFolderPath
        {
            get { return Properties.Settings.Default.StartingFolder; }
            set { Properties.Settings.Default.StartingFolder = value; }
        }

        /// <summary>
        /// Writes all seven calibration values; the Save call then persists them together with any
        /// StartingFolderPath change made just before it.
        /// </summary>
        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Properties.Settings.Default.PerformCalibration = calibrator.Calibrate;
            Properties.Settings.Default.IntensityCutoff = calibrator.IntensityCutoff;
            Properties.Settings.Default.MzWindow = calibrator.MzWindow;
            Properties.Settings.Default.CalibrantMz1 = calibrator.CalibrationMz1;
            Properties.Settings.Default.CalibrantMz2 = calibrator.CalibrationMz2;
            Properties.Settings.Default.CalibrationCharge1 = calibrator.CalibrationCharge1;
            Properties.Settings.Default.CalibrationCharge2 = calibrator.CalibrationCharge2;
            Properties.Settings.Default.Save();
        }

        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            // Mirrors SaveSettings field for field. A value added to one must also be added to the
            // other, or it will not be kept between sessions.
            return new MzCalibrationParameters
            {
                Calibrate = Properties.Settings.Default.PerformCalibration,
                IntensityCutoff = Properties.Settings.Default.IntensityCutoff,
                MzWindow = Properties.Settings.Default.MzWindow,
                CalibrationMz1 = Properties.Settings.Default.CalibrantMz1,
                CalibrationMz2 = Properties.Settings.Default.CalibrantMz2,
                CalibrationCharge1 = Properties.Settings.Default.CalibrationCharge1,
                CalibrationCharge2 = Properties.Settings.Default.CalibrationCharge2
            };
        }
    }

    /// <summary>
    /// Same as LcmsReaderApi, except every setting uses the Met-prefixed names, so the two
    /// contracts never overwrite each other's saved values.
    /// </summary>
    [Export("Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod")]
    [ExportMetadata("Name", "Bruker Daltonics (.d)")]
    [ExportMetadata("MethodIdentifier", "2B36D79B-44F4-4C28-BDEA-4DE790E2EA65")]
    public class MetabolomicsReaderApi : SharedReader, IMetabolomicsDataReader
    {
        public IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            return GenericOpenFiles(parent);
        }

        public override string StartingFolderPath
        {
            get { return Properties.Settings.Default.MetStartingFolder; }
            set { Properties.Settings.Default.MetStartingFolder = value; }
        }

        /// <summary>
        /// The Save call here also persists a MetStartingFolder change made by SharedReader just
        /// before this call.
        /// </summary>
        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Properties.Settings.Default.MetPerformCalibration = calibrator.Calibrate;
            Properties.Settings.Default.MetIntensityCutoff = calibrator.IntensityCutoff;
            Properties.Settings.Default.MetMzWindow = calibrator.MzWindow;
            Properties.Settings.Default.MetCalibrantMz1 = calibrator.CalibrationMz1;
            Properties.Settings.Default.MetCalibrantMz2 = calibrator.CalibrationMz2;
            Properties.Settings.Default.MetCalibrationCharge1 = calibrator.CalibrationCharge1;
            Properties.Settings.Default.MetCalibrationCharge2 = calibrator.CalibrationCharge2;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Keep this in step with SaveSettings above and with the unprefixed pair in LcmsReaderApi.
        /// </summary>
        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            return new MzCalibrationParameters
            {
                Calibrate = Properties.Settings.Default.MetPerformCalibration,
                IntensityCutoff = Properties.Settings.Default.MetIntensityCutoff,
                MzWindow = Properties.Settings.Default.MetMzWindow,
                CalibrationMz1 = Properties.Settings.Default.MetCalibrantMz1,
                CalibrationMz2 = Properties.Settings.Default.MetCalibrantMz2,
                CalibrationCharge1 = Properties.Settings.Default.MetCalibrationCharge1,
                CalibrationCharge2 = Properties.Settings.Default.MetCalibrationCharge2
            };
        }
    }
}
