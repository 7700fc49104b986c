/*
 * Opens the first serial port whose name contains "COM4" at 115200 baud with 8 data bits, one stop
 * bit and no parity, and sends level commands to it. Each received line is raised as
 * GetRecivedDataEvent with the text as the sender. If no such port exists, the port stays closed
 * and SendData sends nothing.
 */
using System;
using System.IO.Ports;

namespace CameraModule
{
    public class TestRaserPointControl
    {
        #region 이벤트

        public event EventHandler GetRecivedDataEvent;

        #endregion 이벤트

        private SerialPort _serialport;

        public TestRaserPointControl()
        {
            _serialport = new SerialPort();
            string[] portNames = SerialPort.GetPortNames();
            string portName = "";
            for (int i = 0; i < portNames.Length; i++)
            {
                // Contains also matches longer names such as COM40.
                if (portNames[i].Contains("COM4"))
                {
                    portName = portNames[i];
                    break;
                }
              
            }

            if (!_serialport.IsOpen && !String.IsNullOrEmpty(portName))
            {
                _serialport.PortName = portName;
                _serialport.BaudRate = 115200; //Baud_Rate_Number
                _serialport.DataBits = 8;
                _serialport.StopBits = StopBits.One;

                _serialport.Parity = Parity.None;
                _serialport.DataReceived += _serialport_DataReceived;
                _serialport.Open();
            }
        }

        private void _serialport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread and blocks until a full line arrives.
            string getString = _serialport.ReadLine();
            GetRecivedDataEvent?.Invoke(getString, null);
        }

        public void SendData(int data)
        {
            if (_serialport.IsOpen)
            {
                // Frames the number as a command, so 15 becomes "!SW15;".
                string serlalData = "!SW" + data.ToString() + ";";
                _serialport.Write(serlalData);
            }
        }
    }
}
