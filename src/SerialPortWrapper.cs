using System;
using System.IO.Ports;

namespace DriveSupport
{
    /// <summary>
    /// Wrapper for the serial port that includes a lock object.
    /// This object is used for serializing serial port access.
    /// </summary>
    public class SerialPortWrapper : SerialPort
    {
        public SerialPortWrapper(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        public new void Open()
        {
            try
            {
                // The wrapper itself is the lock object, so callers locking on it serialize with
                // Open and Close.
                lock (this)
                {
                    if (!IsOpen)
                    {
                        base.Open();
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A port held by another process surfaces as a plain Exception with this message;
                // any other open failure reaches the caller as thrown.
                throw new Exception("COMMs is used by other application");

            }
        }

        public new void Close()
        {
            try
            {
                lock (this)
                {
                    base.Close();
                    // Disposing here means this instance cannot be reopened after Close; a new
                    // wrapper is needed.
                    base.Dispose();

                }
            }
            catch
            {
            }
        }
    }
}
