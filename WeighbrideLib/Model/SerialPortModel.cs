/*
 * The saved settings of the scale's serial port; a new one holds 9600 baud, no parity, 8 data bits
 * and one stop bit on COM1, values SerialPort accepts.
 */
using System.IO.Ports;

namespace WeighbrideLib.Model
{
    public class SerialPortModel
    {
        public string PortName { get; set; } = "COM1";
        public int BaudRate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.None;
        public int DataBits { get; set; } = 8;
        public StopBits StopBits { get; set; } = StopBits.One;
    }
}
