/*
 * Holds a size in bytes and converts it to binary units, with a factor of 1024 per step.
 * GetMinUnit chooses the display unit, and the ToString variants pair that unit with the converted
 * value.
 */
using System;
using System.Linq;

namespace selbevia.hub.Lib
{
    public class UnitInformation
    {
        public const int STEP = 1024;

        private long bytes;
        public long Byte => bytes;
        /// <summary>
        /// Each unit property converts the stored byte count on every read; nothing is cached.
        /// </summary>
        public double Kb => Convert(Unit.Byte, Unit.Kb, bytes);
        public double Mb => Convert(Unit.Byte, Unit.Mb, bytes);
        public double Gb => Convert(Unit.Byte, Unit.Gb, bytes);
        public double Tb => Convert(Unit.Byte, Unit.Tb, bytes);

        public UnitInformation(long bytes)
        {
            this.bytes = bytes;
        }
        public UnitInformation(Unit unit, long value)
        {
            // The cast truncates any fraction; for example, converting from Byte keeps the exact
            // value, while larger units multiply up.
            bytes = (long)Convert(unit, Unit.Byte, value);
        }

        public (double, Unit) GetMinUnitValue(double threshold=0.5)
        {

            var unit = GetMinUnit(threshold);
            return (GetValue(unit), unit);
        }

        /// <summary>
        /// The loop divides by 1024 while the value exceeds threshold*1024 and moves up one unit
        /// per division. With 600 bytes and a threshold of 0.5, 600 &gt; 512 gives 0.586 Kb and
        /// stops, so the unit is Kb. With 500 bytes the result stays Byte.
        /// </summary>
        public Unit GetMinUnit(double threshold = 0.5)
        {
            int id = (int)Unit.Byte;
            double bt = bytes;
            while (bt > threshold * STEP)
            {
                bt /= STEP;
                id++;
            }
            return (Unit)id;
        }

        public enum Unit
        { 
            /// <summary>
            /// The ordinals must stay consecutive, because GetMinUnit steps with id++ and Convert
            /// uses ordinal differences as exponents.
            /// </summary>
            Unset=-1,Byte=1,Kb=2,Mb=3,Gb=4,Tb=5
        }

        public double GetValue(Unit unit)
        {
            return Convert(Unit.Byte, unit, bytes);
        }

        /// <summary>
        /// The factor is 1024 raised to the ordinal difference. From Mb (3) to Byte (1) it
        /// multiplies by 1024^2. From Byte (1) to Kb (2) it multiplies by 1/1024.
        /// </summary>
        public static double Convert(Unit from, Unit to, Int64 value)
        {
            double factor = ((int)from - (int)to) < 0 ? 1d / Math.Pow(UnitInformation.STEP, Math.Abs((int)from - (int)to)) : Math.Pow(UnitInformation.STEP, Math.Abs((int)from - (int)to));

            return value * factor;
        }

        public override string ToString()
        {
            // GetMinUnit runs twice here with the same default threshold, so the value and the
            // unit always match.
            return $"{GetMinUnitValue().Item1} {GetMinUnit()}";
        }

        public string ToStringRound(int digits=2)
        {
            return $"{Math.Round(GetMinUnitValue().Item1,digits)} {GetMinUnit()}";
        }
    }
}
