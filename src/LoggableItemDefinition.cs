/*
 * Holds the settings of one loggable scope channel, converting the raw integer limits to display
 * units when it is constructed.
 */
using System;

namespace DriveSupport
{
    public class LoggableItemDefinition
    {
        public LoggableItemDefinition(string name, string units, int minValue, int maxValue, int address, int address2, int resolution, double @default,
            bool useMotorPoles, bool speedInRpm, bool displayPercent, bool isCurrent, int shiftBits, string tooltips, int scalingFactor)
        {
            this.Name = name;
            this.Units = units;
            // Raw limits are divided by ten to the power of resolution; for example, minValue 1500
            // with resolution 1 gives 150.0. The default is stored as given, unscaled.
            this.MinValue = minValue / Math.Pow(10d, resolution);
            this.MaxValue = maxValue / Math.Pow(10d, resolution);
            this.DefValue = @default;
            this.Address = address;
            this.IndexOfFilteredValue = address2;
            this.Resolution = resolution;
            this.UseMotorPoles = useMotorPoles;
            this.SpeedInRPM = speedInRpm;
            this.DisplayPercent = displayPercent;
            this.IsCurrentRelated = isCurrent;
            this.BitsShiftRight = shiftBits;
            this.ToolTips = tooltips;
            // The scaling factor is fixed point with five decimals: 100000 gives 1.0 and 50000
            // gives 0.5.
            this.ScalingFactor = (decimal)(scalingFactor / 100000d);
        }

        public string Name { get; set; }
        public string ToolTips { get; set; }
        public decimal ScalingFactor { get; set; }
        public string Units { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double DefValue { get; set; }
        public int Address { get; set; }
        public int IndexOfFilteredValue { get; set; }
        public int Resolution { get; set; }
        public bool UseMotorPoles { get; set; }
        public bool SpeedInRPM { get; set; }
        public bool DisplayPercent { get; set; }
        public bool IsCurrentRelated { get; set; }
        public int BitsShiftRight { get; set; }
    }
}
