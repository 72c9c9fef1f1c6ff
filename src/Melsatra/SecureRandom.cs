/*
 * Draws one byte from the system cryptographic generator per call and maps it onto an inclusive
 * integer range or onto 0 to 1.
 */
using System;
using System.Security.Cryptography;

namespace Melsatra {
    public static class SecureRandom {
        private static readonly RNGCryptoServiceProvider _generator = new RNGCryptoServiceProvider();

        public static int Range(int minValue, int maxValue) {
            var randomNumber = new byte[1];
            _generator.GetBytes(randomNumber);
            var asciiValueOfRandomCharacter = Convert.ToDouble(randomNumber[0]);

            // A byte b gives b/255, nudged just under 1 so 255 stays in range: for Range(1, 6), b
            // = 0 gives 1 and b = 255 gives 6.
            var multiplier = Math.Max(0, (asciiValueOfRandomCharacter / 255d) - 0.00000000001d);

            var range = maxValue - minValue + 1;
            var randomValueInRange = Math.Floor(multiplier*range);

            return (int) (minValue + randomValueInRange);
        }

        /// <summary>
        /// A decimal value between 0 and 1.0 (inclusive) 
        /// </summary>
        public static float value {
            get {
                var randomNumber = new byte[1];
                _generator.GetBytes(randomNumber);
                var asciiValueOfRandomCharacter = Convert.ToDouble(randomNumber[0]);

                // Unlike Range, there is no nudge here: byte 255 yields exactly 1.0, and only 256
                // distinct values occur.
                var multiplier = Math.Max(0, (asciiValueOfRandomCharacter/255d));
                return (float)multiplier;
            }
        }
    }
}
