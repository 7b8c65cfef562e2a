/*
 * Opens a serial port and buffers what arrives on it. SerialPortProperties holds the line
 * settings, and SerialPortHandler builds its SerialPort from them when Connect is called. Connect
 * opens the port and starts a high-priority thread that polls the port and appends each received
 * byte to a ring buffer; the caller takes bytes out one at a time with getChar. That thread is the
 * only writer of inPointer and getChar the only writer of outPointer. Transmit writes straight to
 * the port, and Disconnect aborts the receive thread before it closes the port.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace SerialConnection
{
    //--------------------------------------------
    public class SerialPortProperties
    {
        /// <summary>
        /// Plain holder of the settings passed to the SerialPort constructor in Connect; editing it
        /// after Connect has created the port has no effect, because the port object is reused.
        /// </summary>
        public string PortName;
        public int Baud;
        public Parity Parity;
        public int Databits;
        public StopBits StopBits;

        //--------------------------------------------
        public SerialPortProperties(string portName, int baud, Parity parity, int databits, StopBits stopBits)
        {
            PortName = portName;
            Baud = baud;
            Parity = parity;
            Databits = databits;
            StopBits = stopBits;
        }
    }

    //--------------------------------------------
    public class SerialPortHandler : IDisposable
    {
        SerialPort serialPort;
        private SerialPortProperties portProperties;

        /// <summary>
        /// Capacity of ringBuffer and the modulus both indices wrap at. Equal indices mean empty,
        /// so at most RING_BUFFER_SIZE - 1 unread bytes can be told apart from an empty buffer.
        /// </summary>
        private int RING_BUFFER_SIZE = 65536;
        Thread receivingThread;
        /// <summary>
        /// Milliseconds the receive thread sleeps between polls; Connect recomputes it from the
        /// baud rate before the thread starts.
        /// </summary>
        int waiting = 1;
        private byte[] ringBuffer;
        /// <summary>
        /// The buffer is empty when the two indices are equal; the writer advances inPointer and
        /// the reader advances outPointer, each wrapping at RING_BUFFER_SIZE. Volatile, so that the
        /// reader sees a byte only after it is stored, also on processors that reorder stores.
        /// </summary>
        volatile int inPointer = 0, outPointer = 0;

        /// <summary>
        /// Defaults to 8 data bits, no parity, one stop bit and a 65536-byte ring buffer. The
        /// receive thread is only created here; Connect starts it.
        /// </summary>
        public SerialPortHandler(string port, int baud)
        {
            portProperties = new SerialPortProperties(port, baud, Parity.None, 8, StopBits.One);
            receivingThread = new Thread(ReceivingThred);
            receivingThread.Priority = ThreadPriority.Highest;
            receivingThread.Name = "SerialRecord" + receivingThread.ManagedThreadId;
            ringBuffer = new byte[RING_BUFFER_SIZE];
        }

        /// <summary>
        /// Replaces the buffer made by the chained constructor. reciveBufferSize also becomes the
        /// wrap modulus in getChar and saveInRingBuffer, so it has to be positive.
        /// </summary>
        public SerialPortHandler(string port, int baud, int reciveBufferSize)
            : this(port, baud)
        {
            RING_BUFFER_SIZE = reciveBufferSize;
            ringBuffer = new byte[reciveBufferSize];
        }


        public SerialPortHandler(string port, int baud, Parity parity, int databits, StopBits stopBits)
            : this(port, baud)
        {
            // Overwrites the 8N1 properties set by the chained constructor with the caller's
            // framing.
            portProperties = new SerialPortProperties(port, baud, parity, databits, stopBits);
        }

        public SerialPortHandler(string port, int baud, Parity parity, int databits, StopBits stopBits, int reciveBufferSize)
            : this(port, baud)
        {
            portProperties = new SerialPortProperties(port, baud, parity, databits, stopBits);
            RING_BUFFER_SIZE = reciveBufferSize;
            ringBuffer = new byte[reciveBufferSize];
        }
        #region IDisposable Member
        //--------------------------------------------
        public void Dispose()
        {
            // Disconnect comes first so the receive thread has stopped before the port object is
            // disposed. Setting the field to null makes a later Connect build a new SerialPort.
            Disconnect();
            if (serialPort != null)
            {
                serialPort.Dispose();
                serialPort = null;
            }
        }
        #endregion

        //--------------------------------------------
        public bool Connect()
        {
            try
            {
                if (serialPort == null)
                    serialPort = new SerialPort(portProperties.PortName, portProperties.Baud, portProperties.Parity, portProperties.Databits, portProperties.StopBits);

                // Time in ms to fill half the driver's read buffer, since 10000 / baud is ms per
                // byte at 10 bits per frame. With a 4096-byte buffer at 9600 baud this is 2048 *
                // 1.04 = 2133, capped to 20; the value only drops below 20 above about 1,024,000
                // baud.
                waiting = (int)((serialPort.ReadBufferSize / 2) * (10000 / (double)portProperties.Baud));
                if (waiting > 20) waiting = 20;

                // - Try to connect to the port - 
                if (!serialPort.IsOpen)
                {
                    // -1 is SerialPort.InfiniteTimeout, so reads and writes block until they
                    // complete.
                    serialPort.ReadTimeout = -1;
                    serialPort.WriteTimeout = -1;
                    serialPort.Open();

                    if (serialPort.IsOpen)
                    {
                        // A Thread object can be started only once, so a Connect after a
                        // Disconnect starts a new receive thread.
                        if (receivingThread.ThreadState != System.Threading.ThreadState.Unstarted)
                            receivingThread = new Thread(ReceivingThred) { Priority = ThreadPriority.Highest };
                        receivingThread.Start();
                    }
                    else return false;
                }
            }
            catch { return false; }
            // Also reached when the port was already open; then no new thread is started and the
            // call reports success. Any exception, such as a missing or busy port, returns false
            // instead.
            return true;
        }

        //--------------------------------------------
        public void Disconnect()
        {
            if (serialPort != null)
            {
                if (serialPort.IsOpen)
                {
                    try
                    {
                        // The port is closed once the aborted receive thread has ended.
                        receivingThread.Abort();
                        receivingThread.Join();
                        if (!receivingThread.IsAlive)
                        {
                            // Close runs only if Join saw the thread end; otherwise the port stays
                            // open.
                            serialPort.Close();
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Impossible to close a COM Port!", serialPort.PortName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        //--------------------------------------------
        //RESET Verbindung
        public bool ResetConn()
        {
            // Goes through Disconnect and Connect, which starts a new receive thread.
            Disconnect();
            return Connect();
        }

        //--------------------------------------------
        public void Transmit(byte[] packet)
        {
            try
            {
                // Before Connect the port is null; that exception, like any write failure, is
                // swallowed, so the caller gets no sign that nothing was sent.
                serialPort.Write(packet, 0, packet.Length);
            }
            catch (Exception) { ;}
        }

        public void Transmit(String str)
        {
            try
            {
                // WriteLine appends the port's NewLine string after str.
                serialPort.WriteLine(str);
            }
            catch (Exception) { ;}
        }

        //--------------------------------------------
        public bool SerialBreak(bool stateBreak)
        {
            bool res = false;

            if (serialPort != null)
            {
                if (serialPort.IsOpen)
                {
                    // Sets or clears the break condition on the line.
                    serialPort.BreakState = stateBreak;
                    // Returns the state just set while the port is open, and false otherwise, so
                    // false does not tell a cleared break from a closed port.
                    res = stateBreak;
                }
            }
            return res;
        }

        //--------------------------------------------
        public ushort getChar()
        {
            // 0xFFFF lies outside the byte range 0 to 255, so it marks an empty buffer: a received
            // 0xFF comes back as 0x00FF.
            ushort res = 0xFFFF;

            if (inPointer != outPointer)
            {
                res = ringBuffer[outPointer];
                // Wraps at the end; with 65536 slots, index 65535 is followed by 0.
                outPointer = (outPointer + 1) % RING_BUFFER_SIZE;
            }
            return res;
        }

        //--------------------------------------------
        void saveInRingBuffer(byte[] recData)
        {
            if (recData.Length > 0)
            {
                try
                {
                    foreach (byte b in recData)
                    {
                        ringBuffer[inPointer] = b;
                        // The index is published after the byte is stored, so getChar never reads
                        // a slot before it is filled.
                        inPointer = (inPointer + 1) % RING_BUFFER_SIZE;
                    }
                }
                catch { ;}
            }

        }

        //--------------------------------------------
        void ReceivingThred()
        {
            while (true)
            {
                try
                {
                    // Polls the port instead of using the DataReceived event. A zero-length read
                    // is skipped, as it may wait for data (Mono) and so hold up Disconnect.
                    byte[] recData = new byte[serialPort.BytesToRead];
                    // BytesToRead is a snapshot; bytes that arrive after it are picked up on the
                    // next pass.
                    if (recData.Length > 0) serialPort.Read(recData, 0, recData.Length);

                    saveInRingBuffer(recData);
                    // Sleeping between polls keeps this highest-priority thread from busy-spinning
                    // while the port is idle.
                    Thread.Sleep(waiting);
                }
                catch (Exception ex)
                {
                    // Abort from Disconnect lands here; in the .NET Framework a
                    // ThreadAbortException is raised again at the end of the catch block, so the
                    // loop still ends. Any other exception, such as a closed port, returns and
                    // ends the thread at once.
                    if (ex.Message != "Thread was being aborted.")
                    {
                        return;
                    }
                }
            }
        }
    }
}
