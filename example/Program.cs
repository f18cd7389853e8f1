/*
 * Sends each hex argument after the first over the serial port named by the first argument, and
 * prints whether each one was acknowledged.
 */
using System;

namespace soldalix
{
    class Program
    {
        //example.exe PORT HEX...
        static void Main(string[] args)
        {
            MySerialClass.PortName = args[0];
            // Quits before sending anything if the port cannot be configured.
            if (MySerialClass.SerialPortSet() == false) return;
            for (int i = 1; i < args.Length; i++)
            {
                MySerialClass.Serial_SendData(args[i]);
                Console.WriteLine(args[i] + (MySerialClass.Serial_ReadData() ? " acknowledged" : " not acknowledged"));
            }
            MySerialClass.ClosePort();
        }
    }
}
