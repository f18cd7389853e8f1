/*
 * Drives one shared static SerialPort for a simple framed protocol. SerialPortSet should run first
 * to copy PortName and set 9600 baud with a 5-second read timeout. Serial_SendData then opens the
 * port on demand, appends a checksum and an A5 trailer to a hex command string, and writes the
 * bytes. Serial_ReadData blocks until a 0x06 byte arrives.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace soldalix
{
    class MySerialClass
    {
        public static string PortName = "";
        public static string StatusTxt = "";
        public static int ProgressValue = 0;
        public static int ProgressMaximum = 0;
        public static int ColorFlag = 0;
        public static SerialPort SP = new SerialPort();
        /// <summary>
        /// Shows an error box and returns false if Open throws, for example when the port does not
        /// exist or is already in use.
        /// </summary>
        public static bool OpenPort()
        {
                try
                {
                    SP.PortName = PortName;
                    SP.Open();
                }
                catch
                {
                    MessageBox.Show("串口打开失败", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                return true;
        }


        public static void ClosePort()
        {
            if (SP.IsOpen == false)
                return;
                try
                {
                    SP.Close();
                }
                catch
                {
                }
        }


        public static bool IsPortOpen()
        {
            if (SP.IsOpen == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public static bool SerialPortSet()
        {
            if (PortName == "")
            {
    
                MessageBox.Show("请选择串口号", "错误提示",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else
            {
                SP.PortName = PortName;
                SP.BaudRate = 9600;
                // This 5000 ms timeout bounds each one-byte Read in Serial_ReadData, which
                // otherwise loops without a limit of its own.
                SP.ReadTimeout = 5000;
            }
            return true;
        }

        //发送数据
        public static void Serial_SendData(string SendString)
        {
            byte[] a;
            int i, sum = 0;
            if (SP.IsOpen == false)
            {
                if (OpenPort() == false) return;//打开串口
            }

            // C#字符串转字符数组算法，使发送数据格式正确
            a = new byte[SendString.Length / 2 + 2];
            // Sums every hex pair except the first, so the leading byte is left out of the
            // checksum.
            for (i = 1; i < SendString.Length / 2; i++)
            {
                a[i] = (System.Convert.ToByte(SendString.Substring(i * 2, 2), 16));
                sum = sum + a[i];
            }
            // Example: "AA0102" sums 01+02=3 and becomes "AA010203A5", which is five bytes and
            // fills the array sized Length/2+2 from the original string.
            SendString = SendString + (sum % 256).ToString("x2")+"A5";

            for (i = 0; i < SendString.Length / 2; i++)
            {
                a[i] = (System.Convert.ToByte(SendString.Substring(i * 2, 2), 16));
            }
            SP.Write(a, 0, SendString.Length / 2);
        }


        //接收返回信息
        public static bool Serial_ReadData()
        {
            byte[] data=new byte[3];//接收数据数组
          

            if (SP.IsOpen == false) return false;
            // Discards each byte that is not 0x06; a timeout or other read exception ends the wait
            // with false.
            while (true)
            {
                try
                {
                    SP.Read(data, 0, 1);
                    if (data[0]==0x06)
                    {
                        return true;
                    }
                }
                catch { return false; }
            }
        }


    }
}
