// Stand-in for the device's bootloaders on the serial link: the HMI (PIC32, 0x20), the Basis
// (PIC18, 0x21) and the USB host (0x22). It reads the PC's frames on stdin, does each command on
// its own memory of each board and answers on stdout; socat serves it on a pseudo-terminal
// (start-board.sh). Text lines outside frames are the clock setting ("SET_TIME ...") or "BOOT".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BoardStub
{
    static class Program
    {
        const byte STX = 0x02, ETX = 0x03, DLE = 0x10, PC = 0x0A, BASIS = 0x21;

        static readonly Dictionary<long, byte> hmiFlash = new Dictionary<long, byte>();
        static readonly Dictionary<long, byte> basisFlash = new Dictionary<long, byte>();
        static readonly Dictionary<long, byte> basisEeprom = new Dictionary<long, byte>();
        static readonly Dictionary<long, byte> extEeprom = new Dictionary<long, byte>();
        static readonly Dictionary<long, byte> extFlash = new Dictionary<long, byte>();
        static long upperAddress;
        static Stream output;

        static void Main()
        {
            Stream input = new BufferedStream(Console.OpenStandardInput());
            output = Console.OpenStandardOutput();
            var frame = new List<byte>();
            var line = new StringBuilder();
            bool inFrame = false, escaped = false;
            int b;
            while ((b = input.ReadByte()) != -1)
            {
                if (escaped) { frame.Add((byte)b); escaped = false; }
                else if (inFrame && b == DLE) escaped = true;
                else if (b == STX) { inFrame = true; frame.Clear(); }
                else if (inFrame && b == ETX) { inFrame = false; Answer(frame.ToArray()); }
                else if (inFrame) frame.Add((byte)b);
                else if (b != '\n') line.Append((char)b);
                else
                {
                    if (line.ToString().StartsWith("SET_TIME ")) Send(Encoding.ASCII.GetBytes("SET_TIME_OK\r\n"));
                    line.Clear();
                }
            }
        }

        /// <summary>
        /// Body: destination, sender, command, payload, CRC (high byte first). A body whose CRC
        /// does not check gets no answer.
        /// </summary>
        static void Answer(byte[] body)
        {
            if (body.Length < 5 || Crc16(body) != 0) return;
            byte board = body[0], command = body[2];
            byte[] p = body.Skip(3).Take(body.Length - 5).ToArray();
            byte[] data = new byte[0];
            switch (command)
            {
                case 0xE0: // ReadBootloaderVersion: Basis: size 0x1000, version 1.1, start 0x1F000
                    data = board == BASIS ? new byte[] { 0x00, 0x10, 1, 1, 0, 0, 0x00, 0xF0, 0x01 } : new byte[] { 1, 2 };
                    break;
                case 0xE3: // EreseFlash
                    (board == BASIS ? basisFlash : hmiFlash).Clear();
                    break;
                case 0xE4: // ProgramFlash
                    if (board == BASIS)
                        Write(basisFlash, p[0] | p[1] << 8 | p[2] << 16, p, 5, p.Length - 5);
                    else
                        for (int i = 0; i + 5 <= p.Length; i += p[i] + 5)
                        {
                            if (p[i + 3] == 4) upperAddress = (long)(p[i + 4] << 8 | p[i + 5]) << 16;
                            if (p[i + 3] == 0) Write(hmiFlash, upperAddress | (long)(p[i + 1] << 8 | p[i + 2]), p, i + 4, p[i]);
                        }
                    break;
                case 0xE2: // ReadCRC over the physical range of the virtual address asked for
                    long start = Le32(p, 0) & 0x1FFFFFFF;
                    byte[] range = new byte[Le32(p, 4)];
                    for (int i = 0; i < range.Length; i++)
                        range[i] = hmiFlash.TryGetValue(start + i, out byte v) ? v : (byte)0xFF;
                    ushort crc = Crc16(range);
                    data = new byte[] { (byte)crc, (byte)(crc >> 8) };
                    break;
                case 0xE6: // WriteEEPROM: 4-byte address, 2-byte count, data
                    Write(basisEeprom, Le32(p, 0), p, 6, p[4] | p[5] << 8);
                    data = p.Take(6).Concat(new byte[] { 1 }).ToArray();
                    break;
                case 0xEA: // WriteExternEEPROM
                case 0xEC: // WriteExtFlash
                    Write(command == 0xEA ? extEeprom : extFlash, Le32(p, 0), p, 8, Le32(p, 4));
                    data = new byte[] { 1 };
                    break;
                case 0xEB: // EraseExtFlash
                    extFlash.Clear();
                    break;
                case 0xF0: // EraseDeviceConfig
                    extEeprom.Clear();
                    break;
            }
            var answer = new List<byte> { PC, board, command };
            answer.AddRange(data);
            ushort answerCrc = Crc16(answer.ToArray());
            answer.Add((byte)(answerCrc >> 8));
            answer.Add((byte)answerCrc);
            var framed = new List<byte> { STX };
            foreach (byte x in answer)
            {
                if (x == STX || x == ETX || x == DLE) framed.Add(DLE);
                framed.Add(x);
            }
            framed.Add(ETX);
            Send(framed.ToArray());
        }

        static void Write(Dictionary<long, byte> memory, long address, byte[] source, int offset, int count)
        {
            for (int i = 0; i < count && offset + i < source.Length; i++)
                memory[address + i] = source[offset + i];
        }

        static int Le32(byte[] p, int i)
        {
            return p[i] | p[i + 1] << 8 | p[i + 2] << 16 | p[i + 3] << 24;
        }

        /// <summary>
        /// CRC-16, polynomial 0x1021, start 0, MSB first.
        /// </summary>
        static ushort Crc16(byte[] bytes)
        {
            int reg = 0;
            foreach (byte x in bytes)
                for (int bit = 7; bit >= 0; bit--)
                {
                    bool top = ((reg >> 15) ^ (x >> bit)) % 2 == 1;
                    reg = (reg << 1) & 0xFFFF;
                    if (top) reg ^= 0x1021;
                }
            return (ushort)reg;
        }

        static void Send(byte[] bytes)
        {
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
        }
    }
}
