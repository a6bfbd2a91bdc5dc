/*
 * Wizard page with a Calibrate check box and six number fields, laid out as label and field pairs
 * in a two-column table. Each control starts from the given parameters and writes back into them
 * on every change, so the object always holds what is on screen and needs no separate save step.
 */
namespace BrukerFolderReaderClient
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard page for the lock-mass calibration; every change goes straight into the given parameters.
    /// </summary>
    public class MzCalibrationPage : UserControl
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };

        public MzCalibrationPage(MzCalibrationParameters parameters)
        {
            var calibrate = new CheckBox { Text = "Calibrate", Checked = parameters.Calibrate, AutoSize = true };
            calibrate.CheckedChanged += (sender, e) => parameters.Calibrate = calibrate.Checked;
            table.Controls.Add(calibrate);
            // Spanning both columns keeps each later label in the first column and its field in
            // the second.
            table.SetColumnSpan(calibrate, 2);
            AddField("Intensity cutoff", 2, parameters.IntensityCutoff, value => parameters.IntensityCutoff = (double)value);
            AddField("m/z window", 4, parameters.MzWindow, value => parameters.MzWindow = (double)value);
            AddField("Calibrant m/z 1", 4, parameters.CalibrationMz1, value => parameters.CalibrationMz1 = (double)value);
            AddField("Calibrant m/z 2", 4, parameters.CalibrationMz2, value => parameters.CalibrationMz2 = (double)value);
            // No decimals for the charges, so the value cast to int has no fraction to drop.
            AddField("Calibrant charge 1", 0, parameters.CalibrationCharge1, value => parameters.CalibrationCharge1 = (int)value);
            AddField("Calibrant charge 2", 0, parameters.CalibrationCharge2, value => parameters.CalibrationCharge2 = (int)value);
            Controls.Add(table);
        }

        private void AddField(string label, int decimals, double value, Action<decimal> store)
        {
            // Maximum is set before Value because NumericUpDown throws when Value falls outside
            // Minimum to Maximum; Minimum stays at 0, so a negative or over-million parameter
            // throws here.
            var field = new NumericUpDown { DecimalPlaces = decimals, Maximum = 1000000, Value = (decimal)value, Width = 120 };
            // store gets the decimal, and each caller's lambda casts it back to double or int.
            field.ValueChanged += (sender, e) => store(field.Value);
            table.Controls.Add(new Label { Text = label, AutoSize = true });
            table.Controls.Add(field);
        }
    }
}
