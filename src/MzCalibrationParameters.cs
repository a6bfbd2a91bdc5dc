/*
 * Holds the calibration choices for one import and turns them into two outputs: a versioned binary
 * blob of parameters and a short suffix tag. SharedReader passes both, unchanged, with every
 * imported sample.
 */
namespace BrukerFolderReaderClient
{
    using System.Globalization;
    using System.IO;

    public class MzCalibrationParameters
    {
        public bool Calibrate { get; set; }

        public double IntensityCutoff { get; set; }

        public double MzWindow { get; set; }

        public double CalibrationMz1 { get; set; }

        public double CalibrationMz2 { get; set; }

        public int CalibrationCharge1 { get; set; }

        public int CalibrationCharge2 { get; set; }

        public byte[] Serialize()
        {
            var memoryStream = new MemoryStream();

            var writer = new BinaryWriter(memoryStream);
            writer.Write(1); // Version number
            // After the leading 1, the fields follow in a fixed order: one bool, four doubles and
            // two ints. Whatever reads the blob must take them in this same order.
            writer.Write(Calibrate);
            writer.Write(IntensityCutoff);
            writer.Write(MzWindow);
            writer.Write(CalibrationMz1);
            writer.Write(CalibrationMz2);
            writer.Write(CalibrationCharge1);
            writer.Write(CalibrationCharge2);
            writer.Flush();

            return memoryStream.GetBuffer();
        }

        public string ImportTag()
        {
            var result = string.Empty;

            // With calibration off, the tag stays empty, so uncalibrated imports get no suffix.
            if (Calibrate)
            {
                result = string.Format(CultureInfo.InvariantCulture,
                                       ".LM{0}_{1}_{2}_{3}_{4}_{5}",
                                       IntensityCutoff,
                                       MzWindow,
                                       CalibrationMz1,
                                       CalibrationMz2,
                                       CalibrationCharge1,
                                       CalibrationCharge2);

                // The invariant culture keeps '.' as the decimal mark. For example, cutoff 1000,
                // window 0.01, m/z 100.5 and 200.5 and charges 1 and 2 first give
                // ".LM1000_0.01_100.5_200.5_1_2". That text is then replaced by a dot plus its
                // string hash in decimal, which may carry a minus sign.
                result = "." + result.GetHashCode().ToString(CultureInfo.InvariantCulture);
            }

            return result;
        }
    }
}
