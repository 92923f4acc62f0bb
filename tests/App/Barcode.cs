/*
 * Writes a Code 39 barcode as a binary 8-bit PGM: one row of pixels, repeated down 120 rows, which
 * ScannerTests uses as the camera picture. Each character of the text, wrapped in '*' start and
 * stop marks, becomes nine elements that alternate black and white, followed by a narrow white
 * gap. The row starts and ends with 40 white pixels.
 */
using System.IO;
using System.Text;

namespace Tests.App
{
    /// <summary>Draws a Code 39 barcode, as VIN labels carry it, into an 8-bit grey PGM image; no text, a blank image.</summary>
    public static class Barcode
    {
        /// <summary>
        /// The position of a character in Chars is also its index in Patterns. A character not
        /// listed here, such as a lowercase letter, gives IndexOf -1, and the lookup then throws.
        /// </summary>
        const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *";
        // Five bars and four spaces a character, bar first; 1 marks a wide element.
        static readonly string[] Patterns =
        {
            "000110100", "100100001", "001100001", "101100000", "000110001", "100110000", "001110000", "000100101", "100100100", "001100100",
            "100001001", "001001001", "101001000", "000011001", "100011000", "001011000", "000001101", "100001100", "001001100", "000011100",
            "100000011", "001000011", "101000010", "000010011", "100010010", "001010010", "000000111", "100000110", "001000110", "000010110",
            "110000001", "011000001", "111000000", "010010001", "110010000", "011010000", "010000101", "110000100", "011000100", "010010100",
        };

        public static string WritePgm(string path, string text)
        {
            // Each character has three wide elements and six narrow ones, so it takes 3×8 + 6×3 +
            // 3 (the gap) = 45 pixels. For a 17-character VIN that is 19×45 + 80 = 935 pixels
            // across.
            const int narrow = 3, wide = 8, quiet = 40, height = 120;
            var row = new MemoryStream();
            void Run(int width, byte grey) { for (int i = 0; i < width; i++) row.WriteByte(grey); }
            Run(quiet, 255);
            foreach (char c in text == "" ? "" : "*" + text + "*")
            {
                var pattern = Patterns[Chars.IndexOf(c)];
                for (int i = 0; i < 9; i++)
                    Run(pattern[i] == '1' ? wide : narrow, i % 2 == 0 ? (byte)0 : (byte)255);
                Run(narrow, 255);
            }
            Run(quiet, 255);
            var line = row.ToArray();
            using (var file = File.Create(path))
            {
                // The P5 header gives the width, the height and the maximum grey value 255; the
                // raw rows of pixels follow it.
                var header = Encoding.ASCII.GetBytes("P5\n" + line.Length + " " + height + "\n255\n");
                file.Write(header, 0, header.Length);
                for (int y = 0; y < height; y++)
                    file.Write(line, 0, line.Length);
            }
            return path;
        }
    }
}
