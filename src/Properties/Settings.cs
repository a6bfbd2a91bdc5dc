/*
 * User-scoped settings kept in two parallel sets, one plain and one prefixed Met, each with a
 * starting folder, a calibration flag, an intensity cutoff, an m/z window, two calibrant m/z
 * values and two charges. Each property reads and writes the store under a key equal to its own
 * name, and its DefaultSettingValue string gives the value until another is saved. Changes stay in
 * memory until Save; Reload reads the saved values back. The tests expect an LC-MS import to
 * change only the plain set and a metabolomics import only the Met set.
 */
namespace BrukerFolderReaderClient.Properties
{
    using System.Configuration;

    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this one instance so access to it is locked and returns that same
        /// object, which is why the cast holds; every caller shares this instance.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// An empty default means a new profile starts with no folder, and the sample list stays
        /// empty.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string StartingFolder
        {
            // The indexer returns object, converted from the default string on first read, e.g.
            // "False" to false, "0" to 0.0 and "1" to 1.
            get { return (string)this["StartingFolder"]; }
            set { this["StartingFolder"] = value; }
        }

        /// <summary>
        /// The tests expect Finish with Calibrate ticked to save true here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PerformCalibration
        {
            get { return (bool)this["PerformCalibration"]; }
            set { this["PerformCalibration"] = value; }
        }

        /// <summary>
        /// Every numeric default is 0 except the two charges, which are 1.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double IntensityCutoff
        {
            get { return (double)this["IntensityCutoff"]; }
            set { this["IntensityCutoff"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MzWindow
        {
            get { return (double)this["MzWindow"]; }
            set { this["MzWindow"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double CalibrantMz1
        {
            get { return (double)this["CalibrantMz1"]; }
            set { this["CalibrantMz1"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double CalibrantMz2
        {
            get { return (double)this["CalibrantMz2"]; }
            set { this["CalibrantMz2"] = value; }
        }

        /// <summary>
        /// Charges default to 1 while the calibrant m/z values default to 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public int CalibrationCharge1
        {
            get { return (int)this["CalibrationCharge1"]; }
            set { this["CalibrationCharge1"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int CalibrationCharge2
        {
            get { return (int)this["CalibrationCharge2"]; }
            set { this["CalibrationCharge2"] = value; }
        }

        /// <summary>
        /// The Met keys mirror the plain ones above one for one; keeping the names in step with
        /// their properties matters because the key string is how each value is stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MetStartingFolder
        {
            get { return (string)this["MetStartingFolder"]; }
            set { this["MetStartingFolder"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MetPerformCalibration
        {
            get { return (bool)this["MetPerformCalibration"]; }
            set { this["MetPerformCalibration"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetIntensityCutoff
        {
            get { return (double)this["MetIntensityCutoff"]; }
            set { this["MetIntensityCutoff"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetMzWindow
        {
            get { return (double)this["MetMzWindow"]; }
            set { this["MetMzWindow"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetCalibrantMz1
        {
            get { return (double)this["MetCalibrantMz1"]; }
            set { this["MetCalibrantMz1"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetCalibrantMz2
        {
            get { return (double)this["MetCalibrantMz2"]; }
            set { this["MetCalibrantMz2"] = value; }
        }

        /// <summary>
        /// As with the plain set, the charges default to 1.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public int MetCalibrationCharge1
        {
            get { return (int)this["MetCalibrationCharge1"]; }
            set { this["MetCalibrationCharge1"] = value; }
        }

        /// <summary>
        /// The last of the Met set; a new setting needs a property in both sets to stay parallel.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public int MetCalibrationCharge2
        {
            get { return (int)this["MetCalibrationCharge2"]; }
            set { this["MetCalibrationCharge2"] = value; }
        }
    }
}
