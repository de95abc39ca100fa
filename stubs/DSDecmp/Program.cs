// Stand-in for the DSDecmp command-line tool, which can't be had here. It answers the two calls
// that BWSE makes: "-d -f lz11 IN OUT" decompresses IN into OUT, and "-c lz11 IN OUT" compresses
// IN into OUT, both in the LZ11 format. On any failure it writes no OUT and exits non-zero.
using System;
using System.Collections.Generic;
using System.IO;

namespace DSDecmp
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool decompress = args.Length == 5 && args[0] == "-d" && args[1] == "-f" && args[2] == "lz11";
            bool compress = args.Length == 4 && args[0] == "-c" && args[1] == "lz11";
            if (!decompress && !compress)
            {
                Console.Error.WriteLine("usage: DSDecmp -d -f lz11 IN OUT | DSDecmp -c lz11 IN OUT");
                return 2;
            }
            try
            {
                byte[] input = File.ReadAllBytes(args[args.Length - 2]);
                byte[] output = decompress ? Decompress(input) : Compress(input);
                File.WriteAllBytes(args[args.Length - 1], output);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static byte[] Decompress(byte[] data)
        {
            if (data.Length < 4 || data[0] != 0x11) throw new InvalidDataException("Not LZ11 data.");
            int size = data[1] | data[2] << 8 | data[3] << 16;
            int pos = 4;
            if (size == 0) { size = BitConverter.ToInt32(data, 4); pos = 8; }
            byte[] output = new byte[size];
            int outPos = 0;
            while (outPos < size)
            {
                byte flags = data[pos++];
                for (int bit = 7; bit >= 0 && outPos < size; bit--)
                {
                    if ((flags >> bit & 1) == 0) { output[outPos++] = data[pos++]; continue; }
                    int b0 = data[pos++];
                    int b1 = data[pos++];
                    int length, distance;
                    if (b0 >> 4 == 0)
                    {
                        length = ((b0 & 0xF) << 4 | b1 >> 4) + 0x11;
                        distance = ((b1 & 0xF) << 8 | data[pos++]) + 1;
                    }
                    else if (b0 >> 4 == 1)
                    {
                        int b2 = data[pos++];
                        length = ((b0 & 0xF) << 12 | b1 << 4 | b2 >> 4) + 0x111;
                        distance = ((b2 & 0xF) << 8 | data[pos++]) + 1;
                    }
                    else
                    {
                        length = (b0 >> 4) + 1;
                        distance = ((b0 & 0xF) << 8 | b1) + 1;
                    }
                    if (distance > outPos || length > size - outPos) throw new InvalidDataException("Bad back-reference.");
                    for (; length > 0; length--, outPos++) output[outPos] = output[outPos - distance];
                }
            }
            return output;
        }

        static byte[] Compress(byte[] data)
        {
            var output = new List<byte> { 0x11 };
            if (data.Length > 0xFFFFFF) { output.AddRange(new byte[3]); output.AddRange(BitConverter.GetBytes(data.Length)); }
            else output.AddRange(new[] { (byte)data.Length, (byte)(data.Length >> 8), (byte)(data.Length >> 16) });
            int pos = 0, flagIndex = 0, bit = 0;
            while (pos < data.Length)
            {
                if (bit == 0) { flagIndex = output.Count; output.Add(0); bit = 8; }
                bit--;
                // Longest match within the last 4096 bytes, up to the longest length LZ11 can hold.
                int bestLength = 0, bestDistance = 0;
                for (int distance = 1; distance <= Math.Min(pos, 0x1000) && bestLength < 0x10110; distance++)
                {
                    int length = 0;
                    while (length < 0x10110 && pos + length < data.Length && data[pos + length] == data[pos + length - distance]) length++;
                    if (length > bestLength) { bestLength = length; bestDistance = distance; }
                }
                if (bestLength < 3) { output.Add(data[pos++]); continue; }
                output[flagIndex] |= (byte)(1 << bit);
                int d = bestDistance - 1;
                if (bestLength <= 0x10)
                    output.AddRange(new[] { (byte)((bestLength - 1) << 4 | d >> 8), (byte)d });
                else if (bestLength <= 0x110)
                {
                    int l = bestLength - 0x11;
                    output.AddRange(new[] { (byte)(l >> 4), (byte)(l << 4 | d >> 8), (byte)d });
                }
                else
                {
                    int l = bestLength - 0x111;
                    output.AddRange(new[] { (byte)(0x10 | l >> 12), (byte)(l >> 4), (byte)(l << 4 | d >> 8), (byte)d });
                }
                pos += bestLength;
            }
            return output.ToArray();
        }
    }
}
