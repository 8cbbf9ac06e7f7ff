// Stand-in for the BarcodeLib package, which NuGet does not serve here.
// Only what NORDEVIK calls: Barcode (Width, Height, IncludeLabel, BackColor, ForeColor, Encode) and TYPE.EAN13.
// It draws the real EAN-13 bars with System.Drawing.
using System;
using System.Drawing;

namespace BarcodeLib
{
    public enum TYPE { EAN13 }

    public class Barcode
    {
        static readonly string[] L = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
        static readonly string[] G = { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };
        static readonly string[] R = { "1110010", "1100110", "1101100", "1000010", "1011100", "1001110", "1010000", "1000100", "1001000", "1110100" };
        static readonly string[] Parity = { "LLLLLL", "LLGLGG", "LLGGLG", "LLGGGL", "LGLLGG", "LGGLLG", "LGGGLL", "LGLGLG", "LGLGGL", "LGGLGL" };

        public int Width { get; set; }
        public int Height { get; set; }
        public bool IncludeLabel { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }

        public Barcode()
        {
            Width = 300; Height = 150; BackColor = Color.White; ForeColor = Color.Black;
        }

        /// <summary>
        /// The type argument is ignored, so every call draws EAN-13 bars, unlike BarcodeLib, whose
        /// Encode picks the symbology from type.
        /// </summary>
        public Image Encode(TYPE type, string data)
        {
            string bits = EncodeEan13(data);
            Bitmap image = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(image))
            using (Brush bar = new SolidBrush(ForeColor))
            {
                g.Clear(BackColor);
                int labelHeight = IncludeLabel ? 14 : 0;
                int module = Math.Max(1, Width / bits.Length);
                int left = (Width - module * bits.Length) / 2;
                for (int i = 0; i < bits.Length; i++)
                    if (bits[i] == '1')
                        g.FillRectangle(bar, left + i * module, 0, module, Height - labelHeight);
                if (IncludeLabel)
                    using (Font font = new Font(FontFamily.GenericMonospace, 9))
                        g.DrawString(data, font, bar, left, Height - labelHeight);
            }
            return image;
        }

        // 12 digits get their check digit; 13 digits must carry the right one.
        static string EncodeEan13(string data)
        {
            if (data == null || (data.Length != 12 && data.Length != 13))
                throw new ArgumentException("EAN-13 needs 12 or 13 digits");
            foreach (char c in data)
                if (c < '0' || c > '9')
                    throw new ArgumentException("EAN-13 takes digits only");
            int sum = 0;
            for (int i = 0; i < 12; i++)
                sum += (data[i] - '0') * (i % 2 == 0 ? 1 : 3);
            int check = (10 - sum % 10) % 10;
            if (data.Length == 13 && data[12] - '0' != check)
                throw new ArgumentException("EAN-13 check digit is wrong");
            string digits = data.Substring(0, 12) + check;
            string parity = Parity[digits[0] - '0'];
            string bits = "101";
            for (int i = 1; i <= 6; i++)
                bits += (parity[i - 1] == 'L' ? L : G)[digits[i] - '0'];
            bits += "01010";
            for (int i = 7; i <= 12; i++)
                bits += R[digits[i] - '0'];
            return bits + "101";
        }
    }
}
