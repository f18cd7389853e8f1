/*
 * Tests MySerialClass against two pseudo-terminals that socat links, with the test reading and
 * writing the far end as the device. Error paths are checked through the captions of the message
 * boxes they show, which a timer closes. Dispose closes the class's port, the device end and socat
 * after each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace soldalix
{
    public class MySerialClassTests : IDisposable
    {
        /// <summary>
        /// A new Guid for each instance keeps the links of different tests apart.
        /// </summary>
        string dir = Path.GetTempPath() + Guid.NewGuid();
        Process socat;
        SerialPort device;

        // Links pseudo-terminal A, for MySerialClass, to B, where the test plays the device.
        void Line()
        {
            Directory.CreateDirectory(dir);
            socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/A pty,raw,echo=0,link={dir}/B");
            while (!File.Exists(dir + "/A") || !File.Exists(dir + "/B")) Thread.Sleep(50);
            MySerialClass.PortName = dir + "/A";
            device = new SerialPort(dir + "/B") { ReadTimeout = 5000 };
            device.Open();
        }

        public void Dispose()
        {
            MySerialClass.ClosePort();
            device?.Close();
            socat?.Kill();
        }

        // Closes the message box that call shows; returns its caption.
        static string Box(Func<bool> call)
        {
            string caption = null;
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            // While call blocks, the message box runs its own loop, which lets this timer fire
            // every 300 ms and close the box.
            timer.Tick += (s, e) =>
            {
                if (Application.OpenForms.Count == 0) return;
                caption = Application.OpenForms[0].Text;
                Application.OpenForms[0].Close();
            };
            timer.Start();
            // The call is expected to return false once its box has been dismissed.
            Assert.False(call());
            timer.Stop();
            return caption;
        }

        [Fact]
        public void SerialPortSetConfiguresPortOrRejectsEmptyName()
        {
            MySerialClass.PortName = "";
            Assert.Equal("错误提示", Box(MySerialClass.SerialPortSet));
            MySerialClass.PortName = "/dev/ttyS9";
            Assert.True(MySerialClass.SerialPortSet());
            Assert.Equal("/dev/ttyS9", MySerialClass.SP.PortName);
            Assert.Equal(5000, MySerialClass.SP.ReadTimeout);
        }

        [Fact]
        public void OpenPortOpensAndClosePortCloses()
        {
            MySerialClass.PortName = dir + "/none";
            Assert.Equal("错误", Box(MySerialClass.OpenPort));
            Line();
            Assert.True(MySerialClass.OpenPort());
            Assert.True(MySerialClass.IsPortOpen());
            MySerialClass.ClosePort();
            Assert.False(MySerialClass.IsPortOpen());
            // A second close on an already closed port must not throw.
            MySerialClass.ClosePort();
        }

        [Fact]
        public void SendDataOpensPortAndAppendsChecksumAndEndMarker()
        {
            // SerialPortSet and OpenPort are never called here, so Serial_SendData must open the
            // port itself for the bytes to arrive.
            Line();
            var b = new byte[10];
            MySerialClass.Serial_SendData("AA0102");
            MySerialClass.Serial_SendData("AA80F0");
            // Read may return fewer bytes than asked, so this loops until all ten arrive.
            for (int n = 0; n < 10; ) n += device.Read(b, n, 10 - n);
            // Each message is followed by a checksum and A5: 01+02 gives 03, and 80+F0 gives 170,
            // of which only the low byte 70 is kept.
            Assert.Equal(new byte[] { 0xAA, 1, 2, 3, 0xA5, 0xAA, 0x80, 0xF0, 0x70, 0xA5 }, b);
        }

        [Fact]
        public void ReadDataWaitsForAcknowledgeUntilTimeout()
        {
            Line();
            MySerialClass.SerialPortSet();
            MySerialClass.OpenPort();
            // The 0x15 followed by 6 gives true, while 0x15 alone gives false once the 5000 ms
            // read timeout expires.
            device.Write(new byte[] { 0x15, 6 }, 0, 2);
            Assert.True(MySerialClass.Serial_ReadData());
            device.Write(new byte[] { 0x15 }, 0, 1);
            Assert.False(MySerialClass.Serial_ReadData());
            MySerialClass.ClosePort();
            // Once the port is closed, reading returns false instead of throwing.
            Assert.False(MySerialClass.Serial_ReadData());
        }
    }
}
