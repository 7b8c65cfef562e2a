using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObleNia.Tests
{
    /// <summary>
    /// Drives the program's forms in the test's thread: a working folder, the main window, the
    /// message loop, and the message boxes that the program opens.
    /// </summary>
    static class Ui
    {
        public static readonly List<string> Boxes = new List<string>();
        public static DialogResult Answer = DialogResult.No;
        static System.Windows.Forms.Timer closer;

        /// <summary>
        /// Default settings, no boxes seen, and a timer that closes each message box with Answer.
        /// </summary>
        public static void Start()
        {
            Properties.Settings.Default.Reset();
            Boxes.Clear();
            Answer = DialogResult.No;
            Win32DeviceMgmt.ExceptionEvent = false;
            if (closer != null) closer.Dispose();
            closer = new System.Windows.Forms.Timer { Interval = 50 };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Boxes.Add((string)Field(box, "msgbox_text"));
                    box.DialogResult = Answer;
                }
            };
            closer.Start();
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static T Get<T>(Form1 form, string name)
        {
            return (T)Field(form, name);
        }

        public static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        public static bool Pump(Func<bool> until, int ms = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return until();
        }

        public static string Log(Form1 form)
        {
            return Get<TextBox>(form, "txtDisplay").Text;
        }

        /// <summary>
        /// The main window, shown and through its start.
        /// </summary>
        public static Form1 Open()
        {
            var form = new Form1();
            form.Show();
            Assert.True(Pump(() => !(bool)Field(form, "ProgrammInit")));
            return form;
        }

        /// <summary>
        /// A fresh working folder, made the current one: folder V1 with one file of each kind for
        /// SELVENIA (device id 8) and the XML that assigns the material number 4711 to V1.
        /// </summary>
        public static string WorkFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "oblenia-" + Guid.NewGuid().ToString("N"));
            string v1 = Path.Combine(dir, "V1");
            Directory.CreateDirectory(v1);
            File.WriteAllLines(Path.Combine(v1, "MR.HMI_PIC32.5.11.hex"), new[]
            {
                Record(0, 4, 0x1D, 0x00), Record(0x6000, 0, 1, 2, 3, 4), Record(0x7000, 0, 5, 6),
                Record(0x7490, 0, 7, 8, 9), Record(0, 1)
            });
            File.WriteAllLines(Path.Combine(v1, "MR.BASIS_PIC18.1.0.hex"), new[] { Record(0x100, 0, 0x11, 0x22, 0x33), Record(0, 1) });
            File.WriteAllBytes(Path.Combine(v1, "MR.IMAGES.1.0.dat"), Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            File.WriteAllText(Path.Combine(v1, "MR_U.EEPROM.1.0.config"), "DEVICE_ID;0;1;8\nHEX;1;2;0x1234\nINT;4;1;7\n");
            File.WriteAllText(Path.Combine(dir, "Device_To_Material_Number_Assignment.xml"),
                "<Devices><MR_EXPERT/><SELVENIA><Device><MaterialNumber>4711</MaterialNumber>" +
                "<SourceFilesFolder>V1</SourceFilesFolder></Device></SELVENIA></Devices>");
            Environment.CurrentDirectory = dir;
            return dir;
        }

        /// <summary>
        /// One Intel-hex record with its checksum.
        /// </summary>
        public static string Record(int address, int type, params byte[] data)
        {
            var b = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            b.AddRange(data);
            b.Add((byte)-b.Sum(x => x));
            return ":" + string.Concat(b.Select(x => x.ToString("X2")));
        }
    }
}
