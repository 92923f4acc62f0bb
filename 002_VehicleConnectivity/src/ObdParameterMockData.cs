/*
 * Produces mock readings for one OBD parameter. When the type is 0, values[0] and values[1] act as
 * the minimum and maximum, and each GetNextValue call returns the next point on a sine wave
 * between them, with a random start angle, phase and step. For any other type, one entry of values
 * is chosen at construction, and GetNextValue returns that same entry on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace VehicleConnectivity
{
    public class ObdParameterMockData
    {
        protected double radiansStep;
        protected double radians;
        protected double range;
        protected double phaseAngle;
        protected int parameterType;
        protected List<short> values;
        protected short previousValue;
        protected Random random;

        public short DataSize { get; protected set; }

        public ObdParameterMockData(int _type, short _dataSize, List<short> _values)
        {
            random = new Random();
            this.parameterType = _type;
            this.values = _values;
            this.DataSize = _dataSize;

            var randomMultiplier = random.Next(0, 3);
            // Next(0, 3) gives 0, 1 or 2, so the phase is 0, π or π/2.
            this.phaseAngle = (randomMultiplier != 0 ? Math.PI / randomMultiplier : 0);

            this.radians = random.NextDouble() * (2.0 * Math.PI);
            // The step is 2π divided by a number from 25 to 49, so one full cycle takes 25 to 49
            // calls.
            this.radiansStep = (2.0 * Math.PI) / random.Next(25, 50);

            if (parameterType == 0)
            {
                this.range = values[1] - values[0];
                this.previousValue = (short) random.Next(values[0], values[1]);
            }
            else
            {
                // Next(1, Count + 1) picks 1 to Count, so every entry can be picked.
                int random_index = random.Next(1, values.Count + 1);
                this.previousValue = values[random_index - 1];
            }
        }

        public short GetNextValue()
        {
            if (parameterType == 0)
            {
                // With values 10 and 30, the range is 20 and this gives 10·sin(angle)+20, which
                // swings from 10 to 30.
                double value = (range / 2.0 * Math.Sin(radians + phaseAngle)) + (values[0] + (range / 2.0));
                radians += radiansStep;
                radians = (radians <= (2.0 * Math.PI) ? radians : radians - (2.0 * Math.PI));
                value = (value <= values[1] ? value : values[1]);
                // The cast to short drops the fraction toward zero.
                this.previousValue = (short) value;
            }

            return this.previousValue;
        }
    }
}
