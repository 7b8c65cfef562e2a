/*
 * Drives a framed request/response exchange with boards over a serial port and reports the results
 * in Windows Forms controls. CreateDataPacket builds outgoing payloads as destination, sender,
 * command and data, followed by a two-byte CRC. It then escapes them with DLE and wraps them in
 * STX/ETX, and callers put these packets into transmitQueue. A transmit thread sends one queued
 * packet at a time and waits until the receive thread has decoded a valid frame addressed to MyID,
 * which re-enables sending and queues the frame for the UI. A 10 ms UI timer counts the reply
 * timeout, updates progress, evaluates queued replies and disconnects once transmitQueue is empty;
 * for the MR_ULT device type it then reopens the port as a text link, where a second timer sends
 * SET_TIME lines until one is acknowledged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Diagnostics;
using System.IO.Ports;
using System.Windows.Forms;

using SerialConnection;




namespace ObleNia
{
    /// <summary>
    /// Its fields are shared by the receive thread, the transmit thread and the UI thread running
    /// both timers; only ReciveData_Queue and transmitQueue are guarded by lock, while the flags
    /// and counters are plain fields.
    /// </summary>
    class ConnectionHandler
    {
        /// <summary>
        /// Incoming frames are kept only when their first payload byte equals this ID, and every
        /// packet built here carries it as the sender byte.
        /// </summary>
        public const byte MyID = PCB_ID.PC;
        /// <summary>
        /// Sizes both frameBuffer and the ring buffer handed to SerialPortHandler; frameBuffer
        /// holds one frame or one text line at a time.
        /// </summary>
        private const int RING_BUFFER_SIZE = 65536;

        /// <summary>
        /// STX opens and ETX closes a frame, and a DLE in front of a byte marks it as plain data,
        /// so payload bytes equal to any of the three are sent as DLE plus the byte.
        /// </summary>
        const byte STX = 0x02;
        const byte ETX = 0x03;
        const byte DLE = 0x10;

        /// <summary>
        /// Reply timeout in ticks of communicationControlTimer; at its 10 ms interval, 60 ticks is
        /// nominally about 0.6 s before the transmit thread resends.
        /// </summary>
        const int TIMEOUT = 60;

        /// <summary>
        /// Started by the connectToPort overloads and stopped with Abort in Disconnect.
        /// </summary>
        System.Threading.Thread receivingThread;
        System.Threading.Thread transmittThread;
        
        /// <summary>
        /// Filled by the receive thread with CRC-checked payloads and emptied on the UI thread by
        /// the timer tick; both sides lock it.
        /// </summary>
        Queue<byte[]> ReciveData_Queue;
        /// <summary>
        /// The packet last sent, kept so the transmit thread can send it again after a timeout.
        /// </summary>
        byte[] currentMessage;

        /// <summary>
        /// Each value is the command byte at payload index 2; replies carry it at the same index,
        /// and EvaluateResponse switches on it.
        /// </summary>
        public enum Command : int
        {
            //DOWNLOAD
            ReadBootloaderVersion = 0xE0,
            ReadFlashMemory = 0xE1,
            ReadCRC = 0xE2,
            EreseFlash = 0xE3,
            ProgramFlash = 0xE4,
            ReadEEPROM = 0xE5,
            WriteEEPROM = 0xE6,
            WriteConfigFusess = 0xE7,
            JumpToApp = 0xE8,
            StayInBootMode = 0xE9,
            WriteExternEEPROM = 0xEA,
            EraseExtFlash = 0xEB,
            WriteExtFlash = 0xEC,
            EndOfWriteExtFlash = 0xED,
            BinInBootMode = 0xEE,
            ResetDevice = 0xEF,
            EraseDeviceConfig = 0xF0,
            WriteRTC = 0xF1
        }

        /// <summary>
        /// Receive parser state kept between calls of BuildResponce, which returns after a DLE or
        /// when no byte is waiting, so a frame can span several calls.
        /// </summary>
        byte[] frameBuffer;
        int frameIx = 0;
        bool inFrame = false;

        /// <summary>
        /// Number of READ_CRC replies per board; the count indexes flashCRC and hexCRC (or the
        /// USB-host lists), and the result is shown when it reaches 3.
        /// </summary>
        public int CRC_Nr_HMI = 0, CRC_Nr_USB = 0;
        public static bool Pic32_HMI_CRC_OK = true, Pic32_USB_CRC_OK = true; 

        /// <summary>
        /// Encoded packets waiting to be sent, oldest first; the transmit thread locks it while
        /// taking the head.
        /// </summary>
        public List<byte[]> transmitQueue;
        /// <summary>
        /// Total packets of the current operation, set by the caller; progress is the share of
        /// these that has left transmitQueue.
        /// </summary>
        public int numberOfMessagesInQueue = 0;

        /// <summary>
        /// Set after an unescaped DLE so the next byte is stored as data and not read as STX, ETX
        /// or DLE.
        /// </summary>
        bool DataLinkEscape = false;
        /// <summary>
        /// While true, the timer tick returns at once, the receive thread stops reading and the
        /// transmit thread sends nothing.
        /// </summary>
        public bool BlockCommunicationControl = false;

        /// <summary>
        /// Ticks since the last send, counted by the timer only while checkTimeout is true; the
        /// transmit thread resets it on each send or resend.
        /// </summary>
        int Timeout = 0;
        public bool checkTimeout = false;
        /// <summary>
        /// Resends of currentMessage since the last fresh send; the transmit thread stops at 2, and
        /// the timer then fails the operation.
        /// </summary>
        int repeatCommand = 0;
        /// <summary>
        /// LoadingError is set by any failed step and turns Display red; crcMutch is cleared when
        /// an external-flash write reply reports a mismatch.
        /// </summary>
        public bool LoadingError = false, crcMutch = true;

        //Messung der Übertragungsdauer
        private DateTime startTime = DateTime.Now;
        /// <summary>
        /// Time elapsed since StartTimeMesurement, shown next to the progress percentage.
        /// </summary>
        TimeSpan currentTime = new TimeSpan();
        bool timeMesurement = false;
        

        TextBox Display;
        ToolStripStatusLabel CurrentOperation;
        ToolStripProgressBar OperationProgress;
        ToolStripLabel progresssInProc;

        Button btnConnect, btnLoad;
        RadioButton USB, RS232;
        public SerialPortHandler serialport = null;
        ComboBox comboBoxDeviceType;
        ComboBox comboBoxSW_Vers;
        TextBox txtScan;

        /// <summary>
        /// Ticks on the UI thread, so the handlers it calls may write to the controls directly.
        /// </summary>
        System.Windows.Forms.Timer communicationControlTimer;

        public bool opened = false;
        /// <summary>
        /// Expected CRCs (hex lists) and CRCs read back from the board (flash lists), compared
        /// pairwise by index in EvaluateResponse.
        /// </summary>
        public List<ushort> hexCRC;
        public List<ushort> flashCRC;
        public List<ushort> hexCRC_USB_Host;
        public List<ushort> flashCRC_USB_Host;
        /// <summary>
        /// TransmitEnable is cleared on each send and set again by a valid reply; transmitWait must
        /// be false before anything is sent.
        /// </summary>
        public bool TransmitEnable = true;
        public bool transmitWait = true;

        /// <summary>
        /// Drives the SET_TIME text exchange; TimeSettingTimerCount cycles from 0 to 99, so one
        /// step runs every 100 ticks.
        /// </summary>
        System.Windows.Forms.Timer TimeSettingTimer;
        int TimeSettingTimerCount;

        /// <summary>
        /// Number of SET_TIME steps so far; at 20 the exchange is given up.
        /// </summary>
        public int SetTime_BefehlCount = 0;

        /// <summary>
        /// Keeps the controls to update and starts communicationControlTimer at once, so queue
        /// draining and timeout counting run even before a port is open; TimeSettingTimer stays off
        /// until the MR_ULT path enables it.
        /// </summary>
        public ConnectionHandler(TextBox txt, ToolStripStatusLabel CurrentOperation, ToolStripProgressBar OperationProgress, ToolStripLabel progresssInProc, Button btnConnect, RadioButton USB, RadioButton RS232, Button btnLoad, ComboBox comboBoxDeviceType, ComboBox comboBoxSW_Vers, TextBox txtScan)
        {
            Display = txt;
            this.CurrentOperation = CurrentOperation;
            this.OperationProgress = OperationProgress;
            this.progresssInProc = progresssInProc;
            this.btnConnect = btnConnect;
            this.USB = USB;
            this.RS232 = RS232;
            this.btnLoad = btnLoad;
            this.comboBoxDeviceType = comboBoxDeviceType;
            this.comboBoxSW_Vers = comboBoxSW_Vers;
            this.txtScan = txtScan;

            ReciveData_Queue = new Queue<byte[]>();
            transmitQueue = new List<byte[]>();
            frameBuffer = new byte[RING_BUFFER_SIZE];

            communicationControlTimer = new System.Windows.Forms.Timer();
            communicationControlTimer.Interval = 10;  // ms
            communicationControlTimer.Tick += communicationControlTimer_Tick;
            communicationControlTimer.Enabled = true;

            // TimeSettingTimer für den Hilfsprozessor MR
            TimeSettingTimer = new System.Windows.Forms.Timer();
            TimeSettingTimer.Enabled = false;
            TimeSettingTimer.Interval = 10;  // ms
            TimeSettingTimer.Tick += TimeSettingTimer_Tick; 
            TimeSettingTimerCount = 0;
        }



        /// <summary>
        /// Acts only when no port is open; otherwise it returns false without touching the open
        /// one. The name must be among the system's port names, or a message box is shown. On
        /// success it starts the receive and transmit threads and sets the field opened.
        /// </summary>
        public bool connectToPort(string port, int baud)
        {
            // This local hides the field of the same name; the field is set separately below.
            bool opened = false;

            if (serialport == null || this.opened == false)
            {
                bool portExists = false;

                foreach (string p in SerialPort.GetPortNames())
                {
                    if (port == p)
                    {
                        portExists = true;
                        break;
                    }
                }

                if (portExists == false)
                {
                    MessageBox.Show("Port " + port + " does not exist!");
                    return false;
                }

                // A new handler replaces any earlier one and uses the same ring buffer size as
                // frameBuffer.
                serialport = new SerialPortHandler(port, baud, RING_BUFFER_SIZE);


                opened = serialport.Connect();


                if (opened)
                {
                    receivingThread = new System.Threading.Thread(ReceivingThred);
                    receivingThread.Priority = System.Threading.ThreadPriority.Highest;
                    receivingThread.Name = "SerialRecord" + receivingThread.ManagedThreadId;
                    receivingThread.Start();

                    transmittThread = new System.Threading.Thread(TransmittThread);
                    transmittThread.Priority = System.Threading.ThreadPriority.Highest;
                    transmittThread.Name = "SerialTransmitt" + transmittThread.ManagedThreadId;
                    transmittThread.Start();

                    this.opened = true;
                }
                else
                    MessageBox.Show("Port " + port + " can not be opened!");
            }
            return opened;

        }

        /// <summary>
        /// Same steps as the two-argument overload, with explicit parity, data bits and stop bits;
        /// passing true for withoutTransmittThred leaves the transmit thread unstarted, as the
        /// SET_TIME exchange sends from the UI thread.
        /// </summary>
        public bool connectToPort(string port, int baud, Parity parity, int databits, StopBits stopBits, bool withoutTransmittThred)
        {
            bool opened = false;

            if (serialport == null || this.opened == false)
            {
                bool portExists = false;

                foreach (string p in SerialPort.GetPortNames())
                {
                    if (port == p)
                    {
                        portExists = true;
                        break;
                    }
                }

                if (portExists == false)
                {
                    MessageBox.Show("Port " + port + " does not exist!");
                    return false;
                }

                serialport = new SerialPortHandler(port, baud, parity, databits, stopBits, RING_BUFFER_SIZE);


                opened = serialport.Connect();


                if (opened)
                {
                    receivingThread = new System.Threading.Thread(ReceivingThred);
                    receivingThread.Priority = System.Threading.ThreadPriority.Highest;
                    receivingThread.Name = "SerialRecord" + receivingThread.ManagedThreadId;
                    receivingThread.Start();

                    if (withoutTransmittThred == false)
                    {
                        transmittThread = new System.Threading.Thread(TransmittThread);
                        transmittThread.Priority = System.Threading.ThreadPriority.Highest;
                        transmittThread.Name = "SerialTransmitt" + transmittThread.ManagedThreadId;
                        transmittThread.Start();
                    }

                    this.opened = true;
                }
                else
                    MessageBox.Show("Port " + port + " can not be opened!");
            }
            return opened;

        }

        /// <summary>
        /// Like the previous overload, but calls Connect up to numberOfTries times and sleeps
        /// sleep_ms after each failure. With 10 tries and 300 ms, all failing means 10 sleeps, 3 s
        /// on the calling thread, before the message box.
        /// </summary>
        public bool connectToPort_Multiple(string port, int baud, Parity parity, int databits, StopBits stopBits, bool withoutTransmittThred, int numberOfTries, int sleep_ms)
        {
            bool opened = false;

            if (serialport == null || this.opened == false)
            {
                bool portExists = false;

                foreach (string p in SerialPort.GetPortNames())
                {
                    if (port == p)
                    {
                        portExists = true;
                        break;
                    }
                }

                if (portExists == false)
                {
                    MessageBox.Show("Port " + port + " does not exist!");
                    return false;
                }

                serialport = new SerialPortHandler(port, baud, parity, databits, stopBits, RING_BUFFER_SIZE);

                // Because of the post-decrement, numberOfTries 10 is tested as 10 down to 1, so
                // the body runs at most 10 times.
                while (numberOfTries-- > 0)
                {
                    opened = serialport.Connect();
                    if (opened)
                        break;
                    else
                        Thread.Sleep(sleep_ms);
                }


                if (opened)
                {
                    receivingThread = new System.Threading.Thread(ReceivingThred);
                    receivingThread.Priority = System.Threading.ThreadPriority.Highest;
                    receivingThread.Name = "SerialRecord" + receivingThread.ManagedThreadId;
                    receivingThread.Start();

                    if (withoutTransmittThred == false)
                    {
                        transmittThread = new System.Threading.Thread(TransmittThread);
                        transmittThread.Priority = System.Threading.ThreadPriority.Highest;
                        transmittThread.Name = "SerialTransmitt" + transmittThread.ManagedThreadId;
                        transmittThread.Start();
                    }

                    this.opened = true;
                }
                else
                    MessageBox.Show("Port " + port + " can not be opened!");
            }
            return opened;

        }

        /// <summary>
        /// Stops both threads before the port is closed, so neither reads or writes it afterwards.
        /// It then disposes the handler and returns the UI to the not-connected state. Clearing
        /// checkTimeout also stops the timer's tick count.
        /// </summary>
        public void Disconnect()
        {
            if (serialport != null)
            {
                if (opened)
                {

                    // Abort raises ThreadAbortException in the receive thread, and that thread's
                    // catch block cannot swallow it.
                    receivingThread.Abort();

                    if (transmittThread != null && transmittThread.ThreadState != System.Threading.ThreadState.Aborted)
                        transmittThread.Abort();

                    // Waits for both threads to end before the port is released.
                    receivingThread.Join();
                    transmittThread.Join();
                    // The break state is cleared and the port closed only once both threads have
                    // ended.
                    if (!receivingThread.IsAlive && !transmittThread.IsAlive)
                    {
                        serialport.SerialBreak(false);

                        serialport.Disconnect();
                    }
                }


                serialport.Dispose();

                opened = false;
                txtScan.Enabled = true;
            }


            BlockCommunicationControl = false;

            // Whenever serialport was set, opened is false by this point, so the button offers
            // Connect again.
            btnConnect.Text = opened ? "Disconnect" : "Connect";
            USB.Enabled = RS232.Enabled = !opened;

            checkTimeout = false;
            btnLoad.Enabled = false;

            // For MR_ULT the colour is set by the SET_TIME path instead.
            if (Properties.Settings.Default.DEV_ID != (int)DEVICES_ID.MR_ULT)
                Display.ForeColor = LoadingError ? Color.Red : Color.Green;
        }

        /// <summary>
        /// Sets or clears the line break on the open port; does nothing when no port is open.
        /// </summary>
        public void BreakStateHandler(bool BreakState)
        {
            if (serialport != null && opened)
            {
                serialport.SerialBreak(BreakState);
            }
        }

        /// <summary>
        /// Reads waiting bytes until getChar returns 0xFFFF and assembles one frame at a time in
        /// frameBuffer. The stored bytes include the closing ETX, so n stored bytes hold n-1
        /// payload bytes, the last two being the CRC. A frame is accepted only when the CRC over
        /// the payload including its CRC is zero and the first byte is MyID. The payload is then
        /// queued without its CRC, and TransmitEnable is set so the next packet may go out.
        /// </summary>
        void BuildResponce()
        {
            ushort receiveChar = 0;
            byte byteChar = 0;

            while (serialport != null)
            {
                receiveChar = serialport.getChar();
                // 0xFFFF ends the call; any other value is a received byte taken from the low 8
                // bits.
                if (receiveChar == 0xFFFF)
                    return;
                byteChar = (byte)(receiveChar & 0xFF);

                if (DataLinkEscape == false)
                {
                    // An unescaped DLE only sets the flag and returns; on the next call the
                    // following byte is handled as escaped data.
                    if (byteChar == DLE)
                    {
                        DataLinkEscape = true;
                        return;
                    }
                }

                // Stored before the STX/ETX checks, so the closing ETX lands in the buffer, while
                // an opening STX does not because inFrame is still false at that point.
                if (inFrame == true)
                    frameBuffer[frameIx++] = byteChar;

                // An unescaped STX always restarts the frame and drops any partial one.
                if (byteChar == STX && DataLinkEscape == false)
                {
                    inFrame = true;
                    frameIx = 0;
                }
                if (inFrame == true && byteChar == ETX && DataLinkEscape == false)
                {
                    inFrame = false;

                    // Example: payload [MyID, src, cmd, crcH, crcL] plus ETX gives frameIx 6; b
                    // takes 5 bytes for the CRC check, and the queued copy takes 3, without the
                    // CRC.
                    if (frameIx > 1)
                    {
                        byte[] b = new byte[frameIx - 1];
                        Array.Copy(frameBuffer, b, b.Length);
                        if (CrcHandler.CalcCRC(b) == 0 && b[0] == MyID)
                        {
                            b = new byte[frameIx - 3];
                            Array.Copy(frameBuffer, b, b.Length);
                            lock (ReciveData_Queue) ReciveData_Queue.Enqueue(b);
                            TransmitEnable = true;
                        }
                    }
                }

                // Cleared after every byte, so a DLE protects only the byte right after it.
                DataLinkEscape = false;

            }
        }

        /// <summary>
        /// Used on the MR_ULT text link while BlockCommunicationControl keeps the receive thread
        /// from reading. Collects bytes into lines ending in a line feed and decodes each as UTF-8.
        /// Returns true if any line completed in this call contains SET_TIME_OK followed by CR LF;
        /// a line still unfinished when input runs out stays in frameBuffer for the next call.
        /// </summary>
        public bool EvaluateResponce_SetTimeCommand()
        {
            bool OKstatus = false;
            ushort receiveChar = 0;
            byte byteChar = 0;

            string aktuelleAntwortVonMR;

            while (serialport != null)
            {
                receiveChar = serialport.getChar();
                if (receiveChar == 0xFFFF)
                    break;
                byteChar = (byte)(receiveChar & 0xFF);

                frameBuffer[frameIx++] = byteChar;

                if (byteChar == '\n')
                {
                    aktuelleAntwortVonMR = Encoding.UTF8.GetString(frameBuffer, 0, frameIx);
                    if(aktuelleAntwortVonMR.Contains("SET_TIME_OK\r\n"))
                    {
                        OKstatus = true;
                        Display.Text += "Zeit wurde erfolgreich gestzt." + Environment.NewLine;
                        Display.ForeColor = LoadingError ? Color.Red : Color.Green;
                    }

                    // The next line starts at the beginning of the buffer, whether or not this one
                    // matched.
                    frameIx = 0;
                }
            }

            return OKstatus;
        }

        /// <summary>
        /// Handles one queued payload laid out as [destination, source, command, data...]. Index 1
        /// selects the board name, and replies from any other source are dropped; index 2 selects
        /// the command. Results are appended to Display, and failures set LoadingError.
        /// </summary>
        void EvaluateResponse(byte[] response)
        {

            int responseIx = 2;
            string device;

            if (response != null && response.Length > 0)
            {

                switch (response[1])
                {
                    case PCB_ID.MR_HMI:
                        device = "HMI: ";
                        break;
                    case PCB_ID.MR_BASIS:
                        device = "Basis: ";
                        break;
                    case PCB_ID.MR_USB_HOST:
                        device = "USB-Host: ";
                        break;
                    default:
                        return;
                }

                int size;
                string version;
                int startAdr;


                // responseIx is 2, so data bytes start at index 3.
                switch (response[responseIx])
                {
                    case (int)Command.ReadBootloaderVersion: // Kommando READ_BOOTLOADER_VERSION

                        try
                        {
                            if (response[1] == PCB_ID.MR_HMI || response[1] == PCB_ID.MR_USB_HOST) // HMI
                            {
                                // Expects exactly two version bytes after the command, a length of
                                // 5, shown as indexes 3 and 4 joined by a dot.
                                if (response.Length == 3 + responseIx)
                                {
                                    Display.Text += device + "Bootloader Version: " + response[1 + responseIx].ToString() + "." + response[2 + responseIx].ToString() + Environment.NewLine;
                                }
                                else
                                {
                                    Display.Text = device + "Error: command 1";
                                }
                            }
                            else if (response[1] == PCB_ID.MR_BASIS) // Basis
                            {
                                // Basis reply fields are little-endian: size from indexes 3-4,
                                // version as index 6 then 5, and start address from 9-11. Example:
                                // bytes 9..11 = 00 10 01 give 0x011000, shown with X5 as 11000.
                                size = response[4] << 8 | response[3];
                                version = response[6].ToString() + "." + response[5].ToString();
                                startAdr = response[11] << 16 | response[10] << 8 | response[9];
                                Display.Text += "Pic18 Boot. vers: " + version + " Boot. size: " + size.ToString() + "(0x"
                                    + Converter.numberToHexString((ushort)size) + ")  Boot. start: " + startAdr.ToString("X5") + Environment.NewLine;

                                BootloaderInformations.Version = version;
                                BootloaderInformations.BootloaderSize = size;
                                BootloaderInformations.BootloaderStartAddress = startAdr;

                            }
                        }
                        catch (Exception)
                        {
                            // A Basis reply too short for index 11 throws IndexOutOfRangeException
                            // and ends here, which replaces all text in Display.
                            Display.Text = device + "Error: command 1";
                        }
                        break;


                    case (int)Command.EreseFlash: // Kommando ERASE_FLASH
                        // An erase reply carries no data, only destination, source and command.
                        if (response.Length == 1 + responseIx)
                        {
                            Display.Text += device + "Flash gelöscht" + Environment.NewLine;
                        }
                        else
                        {
                            Display.Text = device + "Error: command 2";
                        }

                        break;

                    case (int)Command.ProgramFlash: // Kommando PROGRAM_FLASH
                        break;

                    case (int)Command.ReadCRC: // Kommando READ_CRC
                        // Each READ_CRC reply holds one little-endian CRC at indexes 3-4; for
                        // example, 34 12 gives 0x1234. It is appended and compared with the
                        // expected CRC at the same position, and the overall result is shown once
                        // after the third reply.
                        switch (response[1])
                        {

                            case PCB_ID.MR_HMI:
                                if (flashCRC != null)
                                {
                                    flashCRC.Add((ushort)((response[2 + responseIx] << 8) | response[1 + responseIx]));

                                    // One mismatch is enough to clear the flag, and nothing in
                                    // this method sets it back to true.
                                    if (flashCRC[CRC_Nr_HMI] != hexCRC[CRC_Nr_HMI])
                                    {
                                        Pic32_HMI_CRC_OK = false;
                                    }


                                    CRC_Nr_HMI++;

                                    if (CRC_Nr_HMI == 3)
                                    {
                                        Display.Text += Pic32_HMI_CRC_OK ? device + "Flash erfolgreich geladen" : device + "FLASH LADEN IS FEHLERHAFT__";
                                        Display.Text += Environment.NewLine;

                                        if (Pic32_HMI_CRC_OK == false)
                                        {
                                            LoadingError = true;
                                        }
                                    }
                                }

                                break;

                            case PCB_ID.MR_USB_HOST:
                                if (flashCRC_USB_Host != null)
                                {
                                    flashCRC_USB_Host.Add((ushort)((response[2 + responseIx] << 8) | response[1 + responseIx]));

                                    if (flashCRC_USB_Host[CRC_Nr_USB] != hexCRC_USB_Host[CRC_Nr_USB])
                                    {
                                        Pic32_USB_CRC_OK = false;
                                    }


                                    CRC_Nr_USB++;

                                    if (CRC_Nr_USB == 3)
                                    {
                                        Display.Text += Pic32_USB_CRC_OK ? device + "Flash erfolgreich geladen" : device + "FLASH LADEN IS FEHLERHAFT__";
                                        Display.Text += Environment.NewLine;

                                        if (Pic32_USB_CRC_OK == false)
                                        {
                                            LoadingError = true;
                                        }
                                    }
                                }

                                break;
                        }

                        break;

                    case (int)Command.WriteEEPROM:
                        // Success requires a reply of at least 10 bytes with 1 at index 9;
                        // anything else is a failure.
                        if (response.Length > 9 && response[9] == 1) // Basis
                        {
                            Display.Text += device + "EEPROM erfolgreich geladen" + Environment.NewLine;
                        }
                        else
                        {
                            Display.Text += device + "EEPROM LADEFEHLER!" + Environment.NewLine;
                            LoadingError = true;
                        }
                        break;

                    case (int)Command.JumpToApp: // Kommando JUMP_TO_APP
                        Display.Text += device + "App gestartet" + Environment.NewLine;
                        break;

                    // A 0 at index 3 means failure; the message is added only if Display does not
                    // already contain it, so repeated failures show it once.
                    case (int)Command.WriteExternEEPROM:
                        string errMsg = device + "Ext. EEPROM ist __NICHT GELADEN__";
                        if (response[1 + responseIx] == 0x00)
                        {
                            if (Display.Text.IndexOf(errMsg) == -1)
                            {
                                Display.Text += errMsg + Environment.NewLine;
                            }

                            LoadingError = true;
                        }
                        else
                        {
                            // Success is shown only when the next waiting packet is not another
                            // WriteExternEEPROM, so a series of writes yields one line. Index 3 of
                            // an encoded packet follows STX, destination and sender, and holds the
                            // command byte when neither ID needed escaping.
                            lock (transmitQueue)
                            if (transmitQueue.Count == 0 ||
                                (transmitQueue.Count != 0 && transmitQueue[0] != null && transmitQueue[0][3] != (byte)Command.WriteExternEEPROM))
                            {
                                // No success line is added once a failure for this board has been
                                // shown.
                                if (Display.Text.IndexOf(errMsg) == -1)
                                    Display.Text += device + "Ext. EEPROM ist erfolgreich geladen" + Environment.NewLine;
                            }
                        }

                        break;

                    case (int)Command.EraseExtFlash:
                        Display.Text += device + "Ext. Flash gelöscht" + Environment.NewLine;

                        break;

                    case (int)Command.WriteExtFlash:
                        // A valid reply is exactly 4 bytes long; a 0 at index 3, or any other
                        // length, marks a mismatch that EndOfWriteExtFlash later reports.
                        if (response.Length == 2 + responseIx)
                        {
                            if (response[1 + responseIx] == 0x00)
                                crcMutch = false;
                        }
                        else
                        {
                            crcMutch = false;
                        }
                        break;
                    case (int)Command.EndOfWriteExtFlash:
                        Display.Text += device + "Ext. flash ist" + (crcMutch ? " erfolgreich geladen" : "__NICHT GELADEN__") + Environment.NewLine;
                        if (!crcMutch) LoadingError = true;

                        break;

                    case (int)Command.EraseDeviceConfig:
                        Display.Text += device + "Konfiguration gelöscht" + Environment.NewLine;

                        break;

                    case (int)Command.WriteRTC:
                        Display.Text += device + "Zeit ist gesetzt" + Environment.NewLine;

                        break;
                }
            }
        }

        /// <summary>
        /// Escaped size of a byte array: each STX, ETX or DLE counts twice to allow for its DLE
        /// prefix. Example: [05 02 10] gives 1 + 2 + 2 = 5.
        /// </summary>
        int CalculateDataLength(byte[] b)
        {
            int length = 0;

            for (int i = 0; i < b.Length; i++)
            {
                if (b[i] == STX || b[i] == ETX || b[i] == DLE)
                    length += 2;
                else
                    length += 1;
            }

            return length;
        }

        /// <summary>
        /// Builds the payload for a command, appends its CRC and returns it escaped and framed. It
        /// returns null when the command has no layout here or a required addr, nr or source is
        /// missing. Short commands carry optional raw data after the command byte. ReadCRC and the
        /// external writes add a 4-byte address and a 4-byte count, low byte first; WriteEEPROM
        /// adds the address and a 2-byte count; WriteRTC carries the local time.
        /// </summary>
        public byte[] CreateDataPacket(byte destinationID, byte[] source, Address addr, NumberOfBytes nr, Command command)
        {
            byte[] s = null;
            byte[] cs = null;
            byte[] de = null;

            switch (command)
            {
                case Command.ReadBootloaderVersion:
                case Command.EreseFlash:
                case Command.ProgramFlash:
                case Command.JumpToApp:
                case Command.EraseExtFlash:
                case Command.EndOfWriteExtFlash:
                case Command.EraseDeviceConfig:
                    // Without source the payload is just destination, sender and command; with
                    // source the array is rebuilt with the data appended.
                    s = new byte[] { destinationID, MyID, (byte)command };
                    if (source != null)
                    {
                        s = new byte[3 + source.Length];
                        s[0] = destinationID;
                        s[1] = MyID;
                        s[2] = (byte)command;
                        Array.Copy(source, 0, s, 3, source.Length);
                    }
                    break;

                case Command.ReadCRC:
                case Command.WriteExternEEPROM:
                case Command.WriteExtFlash:
                    // Both addr and nr are required, otherwise s stays null and null is returned;
                    // source is optional.
                    if (addr != null && nr != null)
                    {
                        if (source != null)
                        {
                            s = new byte[11 + source.Length];
                        }
                        else
                        {
                            s = new byte[11];
                        }
                        s[0] = destinationID;
                        s[1] = MyID;
                        s[2] = (byte)command;
                        s[3] = addr.L;
                        s[4] = addr.H;
                        s[5] = addr.U;
                        s[6] = addr.M;
                        s[7] = nr.NUMBYTES_LB;
                        s[8] = nr.NUMBYTES_HB;
                        s[9] = nr.NUMBYTES_UB;
                        s[10] = nr.NUMBYTES_MB;

                        if (source != null)
                            Array.Copy(source, 0, s, 11, source.Length);
                    }
                    break;

                case Command.WriteEEPROM:
                    // Only the low two count bytes go into this packet, so data starts at index 9.
                    if (addr != null && nr != null && source != null)
                    { 
                        s = new byte[9 + source.Length];
                        s[0] = destinationID;
                        s[1] = MyID;
                        s[2] = (byte)command;
                        s[3] = addr.L;
                        s[4] = addr.H;
                        s[5] = addr.U;
                        s[6] = addr.M;
                        s[7] = nr.NUMBYTES_LB;
                        s[8] = nr.NUMBYTES_HB;

                        if (source != null)
                            Array.Copy(source, 0, s, 9, source.Length);
                    }
                    break;

                case Command.WriteRTC:
                    DateTime time = DateTime.Now;
                    // Year low byte then high byte, followed by month, day, hour, minute and
                    // second, one byte each.
                    s = new byte[] { destinationID, MyID, (byte)command,(byte)(time.Year & 0xFF),(byte)(( time.Year >> 8 ) & 0xFF), (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, (byte)time.Second };                        
                    break;
            }



            if (s != null)
            {

                // The CRC is appended high byte first; BuildResponce accepts an incoming frame
                // when the CRC over its payload plus these two bytes is zero.
                ushort crc = CrcHandler.CalcCRC(s);

                cs = new byte[s.Length + 2];
                Array.Copy(s, cs, s.Length);
                cs[cs.Length - 1] = (byte)(crc & 0xFF);
                cs[cs.Length - 2] = (byte)(crc >> 8);
                // Sized as the escaped length plus 3; EncodeDataPacket puts STX in the first
                // element and ETX in the last.
                de = new byte[CalculateDataLength(cs) + 3];
                EncodeDataPacket(cs, de);
            }

            return de;
        }

        /// <summary>
        /// Writes STX at index 0, then each source byte, preceded by a DLE when it is STX, ETX or
        /// DLE. offset grows by one for each inserted DLE, so later bytes shift right. ETX goes
        /// into the last element of distination, whose size the caller sets.
        /// </summary>
        void EncodeDataPacket(byte[] source, byte[] distination)
        {
            int i;
            int offset = 1;
            distination[0] = STX;

            for (i = 0; i < source.Length; i++)
            {
                if (source[i] == STX || source[i] == ETX || source[i] == DLE)
                {
                    distination[i + offset] = DLE;
                    offset++;
                    distination[i + offset] = source[i];
                }
                else
                    distination[i + offset] = source[i];
            }

            distination[distination.Length - 1] = ETX;
        }

        /// <summary>
        /// Runs every 10 ms on the UI thread. It counts reply ticks while checkTimeout is set and
        /// fails the operation once resends are used up. While timing is on it updates progress and
        /// finishes the operation when transmitQueue is empty. On every tick it evaluates received
        /// payloads.
        /// </summary>
        private void communicationControlTimer_Tick(object sender, EventArgs e)
        {

            if (BlockCommunicationControl == true) return;

            if (checkTimeout)
                Timeout++;
            else
                Timeout = 0;

            // The transmit thread resends on timeout until repeatCommand reaches 2; only after
            // that is the operation failed here.
            if (checkTimeout && Timeout > TIMEOUT)
            {
                if (repeatCommand > 1)
                {
                    LoadingError = true;
                    StopTimeMesurement();
                    TransmitEnable = true;
                    Disconnect();
                    MessageBox.Show("Error: Timeout!");
                }
            }


            if (timeMesurement)
            {

                if (opened)
                {
                    if (numberOfMessagesInQueue > 0)
                    {
                        if (timeMesurement)
                        {
                            currentTime = DateTime.Now - startTime;
                        }

                        // Share of packets already taken from the queue. Example: 200 in total and
                        // 150 left gives 100 * 50 / 200 = 25 %.
                        int percent = 100 * (numberOfMessagesInQueue - transmitQueue.Count) / numberOfMessagesInQueue;
                        OperationProgress.Value = percent > 100 ? 100: percent;

                        progresssInProc.Text = percent.ToString() + " %" +
                            "Time: " + currentTime.ToString("t");

                        // Stall guard: more than 10 s elapsed with under 10 % sent disconnects and
                        // drops the whole queue.
                        if (currentTime.TotalSeconds > 10 && percent < 10)
                        {
                            StopTimeMesurement();
                            TransmitEnable = true;
                            Disconnect();
                            transmitQueue.Clear();
                            MessageBox.Show("The connected device did not respond or returned an invalid response." + Environment.NewLine +
                                "Please check the connection and try again.");
                            return;
                        }

                    }

                    // An empty queue ends the operation: final progress, stop timing, then
                    // disconnect.
                    if (transmitQueue.Count == 0)
                    {
                        if (numberOfMessagesInQueue > 0)
                        {
                            if (timeMesurement)
                            {
                                currentTime = DateTime.Now - startTime;
                            }

                            int percent = 100 * (numberOfMessagesInQueue - transmitQueue.Count) / numberOfMessagesInQueue;
                            OperationProgress.Value = percent > 100 ? 100 : percent;

                            progresssInProc.Text = percent.ToString() + " %" +
                                "Time: " + currentTime.ToString("t");

                            Display.Text += Environment.NewLine;
                        }


                        StopTimeMesurement();
                        TransmitEnable = true;
                        Disconnect();

                        // For MR_ULT the port is reopened at 115200 baud, 7 data bits, even parity
                        // and one stop bit, without the transmit thread, and the SET_TIME exchange
                        // starts. These sleeps and retries run on the UI thread.
                        if (Properties.Settings.Default.DEV_ID == (int)DEVICES_ID.MR_ULT)
                        {
                            SetTime_BefehlCount = 0;
                            Thread.Sleep(100);

                            while (opened==true)
                            {
                                Disconnect();
                                Thread.Sleep(100);
                            }

                            if (opened==false)
                            {

                                // Stops the receive thread from reading and this tick from
                                // running, so only EvaluateResponce_SetTimeCommand reads the
                                // time-set replies.
                                BlockCommunicationControl = true;

                                connectToPort_Multiple(Form1.com, 115200, Parity.Even, 7, StopBits.One, true, 10, 300);

                                if (opened)
                                {
                                    TimeSettingTimerCount = 0;
                                    TimeSettingTimer.Enabled = true;
                                }
                                else
                                {
                                    Display.Text += "Uhr Setzen wurde fehlgeschlagen!" + Environment.NewLine;
                                }
 
                            }
                        }
                    }
                }

            }


            // Drained on every tick, even when timing is off, so EvaluateResponse always runs on
            // the UI thread.
            while (ReciveData_Queue.Count > 0)
            {
                byte[] response;
                lock (ReciveData_Queue) response = ReciveData_Queue.Dequeue();

                EvaluateResponse(response);
            }
        }


        /// <summary>
        /// One step runs whenever TimeSettingTimerCount is 0, every 100 ticks. A step first reads
        /// replies to the previous SET_TIME and, on success, stops the timer and disconnects.
        /// Otherwise it sends a new line with the current time as yyyy:MM:dd:HH:mm:ss. After 20
        /// steps without success it gives up.
        /// </summary>
        private void TimeSettingTimer_Tick(object sender, EventArgs e)
        {
            bool timeSet;
            string setTimeCommand;
            if (TimeSettingTimerCount == 0)
            {
                if (SetTime_BefehlCount < 20)
                {
                    if (opened)
                    {
                        timeSet = EvaluateResponce_SetTimeCommand();
                        if (timeSet == true)
                        {
                            TimeSettingTimer.Enabled = false;
                            TimeSettingTimerCount = 0;
                            Disconnect();
                        }
                        else
                        {
                            setTimeCommand = "SET_TIME " + System.DateTime.Now.ToString("yyyy:MM:dd:HH:mm:ss") + "\r\n";
                            // The full command is shown once; later attempts add only a dash.
                            if (SetTime_BefehlCount == 0)
                                Display.Text += "Send: " + setTimeCommand + Environment.NewLine;
                            else
                                Display.Text += "- ";

                            serialport.Transmit(setTimeCommand);
                        }

                    }
                }
                else
                {
                    TimeSettingTimer.Enabled = false;
                    Disconnect();
                    Display.Text += "TIMER WURDE NICHT GESETZT!";
                    Display.ForeColor = Color.Red; 
                }
                       
                // Counts the step even when the port is closed and nothing was sent.
                SetTime_BefehlCount++;
            }

            TimeSettingTimerCount = (TimeSettingTimerCount + 1) % 100;

            currentTime = DateTime.Now - startTime;
            int percent;
            // Shows 99 % while the exchange runs and 100 % once the timer has been turned off.
            if (TimeSettingTimer.Enabled == true)
            {
                percent = 99;
            }
            else
            {
                percent = 100;
            }


            progresssInProc.Text = percent.ToString() + " %" +
                "Time: " + currentTime.ToString("t");

        }

        /// <summary>
        /// Resets the start time and turns on the progress updates and end-of-queue handling in the
        /// timer tick.
        /// </summary>
        public void StartTimeMesurement()
        {
            startTime = DateTime.Now;
            timeMesurement = true;
        }

        /// <summary>
        /// Clearing this also disables the end-of-queue branch in the tick, so that branch runs
        /// once per operation.
        /// </summary>
        private void StopTimeMesurement()
        {
            timeMesurement = false;
        }

        /// <summary>
        /// Loops over BuildResponce, which returns whenever no byte is waiting, so the thread polls
        /// continuously; while BlockCommunicationControl is true it spins without reading. Any
        /// exception other than an abort ends the thread, and an abort ends it as well, because the
        /// runtime raises ThreadAbortException again after the catch.
        /// </summary>
        private void ReceivingThred()
        {
            while (true)
            {

                if (BlockCommunicationControl == true) { }
                else
                {
                    try
                    {

                        BuildResponce();
                    }
                    catch (Exception exc)
                    {
                        if (exc.Message != "Thread was being aborted.")
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls in a loop: it first resends currentMessage after a timeout, then sends the head of
        /// transmitQueue when TransmitEnable is set and transmitWait is clear. Exceptions end the
        /// thread the same way as in the receive thread.
        /// </summary>
        private void TransmittThread()
        {
            while (true)
            {
                try
                {
                    if (BlockCommunicationControl == true) { continue; }

                    if (checkTimeout && Timeout > TIMEOUT)
                    {
                        // Sent again up to twice; the timer then reports the timeout.
                        if (repeatCommand < 2)
                        {
                            // Reset so the timer counts a fresh TIMEOUT for the resend.
                            Timeout = 0;
                            repeatCommand++;

                            if (currentMessage != null)
                            {
                                serialport.Transmit(currentMessage);
                            }

                        }
                    }

                    if (TransmitEnable && !transmitWait)
                    {
                        if (opened)
                        {
                            lock (transmitQueue)
                            if (transmitQueue.Count > 0){
                                // Cleared before sending, so nothing else goes out until
                                // BuildResponce accepts a reply.
                                TransmitEnable = false;

                                // WriteRTC entries are rebuilt at send time so the time sent is
                                // current; they are always addressed to MR_USB_HOST.
                                if (transmitQueue[0][3] == (byte)Command.WriteRTC)
                                    currentMessage = CreateDataPacket(PCB_ID.MR_USB_HOST, null, null, null, Command.WriteRTC);
                                else
                                {
                                    // Copied, so currentMessage stays available for resends after
                                    // the entry is removed from the queue.
                                    currentMessage = new byte[transmitQueue[0].Length];
                                    Array.Copy(transmitQueue[0], currentMessage, currentMessage.Length);
                                }
                                transmitQueue.RemoveAt(0);

                                serialport.Transmit(currentMessage);

                                // A fresh send restarts the tick count and the resend budget.
                                Timeout = 0;
                                repeatCommand = 0;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (exc.Message != "Thread was being aborted.")
                    {
                        return;
                    }
                }
            }
        }


    }

    /// <summary>
    /// Four address bytes from lowest (L) to highest (M), written into packets in that order.
    /// </summary>
    public class Address
    {
        public byte L = 0x00, H = 0x00, U = 0x00, M = 0x00;

        public Address(byte L, byte H, byte U, byte M)
        {
            this.L = L; this.H = H; this.U = U; this.M = M;
        }
    }

    /// <summary>
    /// Four byte-count bytes, lowest first; WriteEEPROM packets use only LB and HB.
    /// </summary>
    public class NumberOfBytes
    {
        public byte NUMBYTES_LB = 0x00, NUMBYTES_HB = 0x00, NUMBYTES_UB = 0x00, NUMBYTES_MB = 00;

        public NumberOfBytes(byte NUMBYTES_LB, byte NUMBYTES_HB, byte NUMBYTES_UB, byte NUMBYTES_MB)
        {
            this.NUMBYTES_LB = NUMBYTES_LB; this.NUMBYTES_HB = NUMBYTES_HB; this.NUMBYTES_UB = NUMBYTES_UB; this.NUMBYTES_MB = NUMBYTES_MB;
        }
    }

}
