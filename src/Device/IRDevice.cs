/*
 * Base for devices reached through a static driver. A background thread started in the constructor
 * polls the link every 500 ms: while disconnected it scans for supported nodes, while connected it
 * probes the selected node, and it raises ConnectionUpdate on each change. Subclasses move bulk
 * memory with Read and Write, which split transfers into chunks, check Abort between chunks and
 * report progress through RWProgressed. Setting Busy to true stops the polling thread so that
 * transfers have the driver to themselves, and clearing it starts a fresh one. The config passed
 * in decides which product IDs and firmware versions count as supported.
 */
using System;
using System.Threading;
using IRConfigurator.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IRConfigurator.Device
{
    public abstract class IRDevice
    {
        #region Const
        /// <summary>
        /// Identifiers passed to the driver's ParamRead and ParamWrite calls.
        /// </summary>
        protected const uint IR_VERSION = 0xff010A;
        protected const uint STRUCT_INDEX_ADDR = 0xff010B;
        protected const uint STRING_CODES_ADDR = 0xff010C;
        protected const uint SEQUENCE_INDEX_ADDR = 0xff0113;
        protected const uint IR_CONFIG_ADDR = 0xff0114;

        protected const uint ACCESS_FINISHED = 0xff010D;
        protected const uint ASSIGN_FUNCS = 0xff010E;
        protected const uint HEARTBEAT = 0xff010f;
        protected const uint HARDWARE_IDENTITY = 0xca;

        protected const uint WRITE_BEGIN = 0xff010f;
        protected const uint READ_BEGIN = 0xff0112;

        /// <summary>
        /// Product IDs returned by GetProductID. Under version 3 configs only 6 is accepted, as
        /// Omni; under version 4 configs only 2 (JSM) and 19 (Omni) are accepted.
        /// </summary>
        private const byte OMNI_PRODUCT_ID = 6;
        private const byte JSM_PRODUCT_ID = 2;
        private const byte OMNI2_PRODUCT_ID = 19;
        #endregion

        #region Variable
        /// <summary>
        /// Guards busy only; the other flags are read and written by the monitor thread and by
        /// callers without taking it.
        /// </summary>
        private object mutex;
        private bool connected;
        private bool opened;
        private bool busy;
        private bool abort;
        private bool dongleConnected;
        /// <summary>
        /// Node addressed by Read, Write and the status probe, where 0xff means none is chosen.
        /// Connect and Disconnect reset it, and only the NodeID setter picks a node.
        /// </summary>
        private byte nodeID;
        private List<NodeID> nodeList;
        private Thread connMonitor;
        private bool stopMonitor;

        protected IRMENU_VERSION currentVersion;
        private IMenuConfig config;
        #endregion

        #region Event
        /// Event
        public event EventHandler<RWProgressEventArgs> RWProgressed;
        public event EventHandler<DeviceStatusArgs> StatusUpdate;
        public event EventHandler<DeviceConnectionArgs> ConnectionUpdate;
        #endregion

        #region Property
        /// <summary>
        /// Raises ConnectionUpdate only on a change: SEARCHING when the dongle appears and
        /// DISCONNECTED when it goes, with no node list in either case.
        /// </summary>
        private bool DongleConnected
        {
            get { return dongleConnected; }
            set 
            { 
                if (dongleConnected != value)
                {
                    dongleConnected = value;
                    if (ConnectionUpdate != null) 
                    {
                        if (dongleConnected)
                        {
                            ConnectionUpdate(this, new DeviceConnectionArgs(DeviceStatus.SEARCHING, null));
                        }
                        else
                        {
                            ConnectionUpdate(this, new DeviceConnectionArgs(DeviceStatus.DISCONNECTED, null));
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Becoming connected publishes nodeList, so Connect fills the list before it sets this.
        /// </summary>
        private bool Connected
        {
            get { return connected; }
            set
            {
                if (connected != value)
                {
                    connected = value;
                    if (ConnectionUpdate != null)
                    {
                        if (connected)
                        {
                            ConnectionUpdate(this, new DeviceConnectionArgs(DeviceStatus.CONNECTED, nodeList));
                        }
                        else
                        {
                            ConnectionUpdate(this, new DeviceConnectionArgs(DeviceStatus.DISCONNECTED, null));
                        }
                    }
                }
            }
        }


        protected bool Busy
        {
            get
            {
                lock (mutex)
                {
                    return busy;
                }
            }
            set
            {
                // The getter takes the lock, and setting the value it already holds returns
                // without touching the monitor.
                if (value != Busy)
                {
                    if (value)
                    {
                        // The monitor is stopped before the lock is taken, since its last cycle
                        // may need the lock (Disconnect calls Close, which reads Busy). Join
                        // waits up to one monitor cycle (about 500 ms) and blocks the caller for
                        // that long.
                        stopMonitor = true;
                        connMonitor.Join();
                    }
                    lock (mutex)
                    {
                        busy = value;
                        // Clearing Busy always creates a new monitor thread, because a stopped
                        // Thread cannot be started again.
                        if (!busy)
                        {
                            stopMonitor = false;
                            connMonitor = new Thread(this.CheckRBConnection);
                            connMonitor.IsBackground = true;
                            connMonitor.Start();
                        }
                    }
                }
            }
        }

        public bool IsOpen
        { 
            get { return opened; } 
        }

        public bool IsConnected
        {
            get { return Connected; }
        }

        public bool IsBusy
        {
            get { return Busy; }
        }

        public byte NodeID
        {
            set { nodeID = value; }
            get { return nodeID; }
        }

        #endregion

        public IRDevice(IMenuConfig _config)
        {
            nodeID = 0xff;
            nodeList = new List<NodeID>();
            connected = false;
            dongleConnected = false;
            opened = false;
            busy = false;
            mutex = new object();
            config = _config;
            DeviceDriver.Open();

            stopMonitor = false;
            // ConnectionUpdate and the status events raised from the monitor run on this
            // background thread, so a Windows Forms handler that touches controls needs to marshal
            // to the UI thread.
            connMonitor = new Thread(this.CheckRBConnection);
            connMonitor.IsBackground = true;
            connMonitor.Start();
        }

        #region Public
        /// <summary>
        /// Only sets a flag. Read or Write notices it before its next chunk, clears it and throws;
        /// Open also clears it.
        /// </summary>
        public void Abort()
        {
            abort = true;
        }

        /// <summary>
        /// Does nothing when not open; an open device that is busy throws instead of closing.
        /// </summary>
        public virtual void Close()
        {
            if (opened)
            {                
                if (Busy)
                    throw new IRException(IR_ERROR.IR_ERROR_DEVICE_BUSY);
                opened = false;                
            }
        }

        public virtual void Open()
        {
            opened = true;
            abort = false;
        }

        public abstract void ReadConfig();
        public abstract void WriteConfig();
        #endregion

        #region Private

        /// <summary>
        /// stopMonitor is checked only between cycles, so the loop always finishes its current
        /// probe and sleep before it exits.
        /// </summary>
        private void CheckRBConnection()
        {
            while (!stopMonitor)
            {
                if (Connected)
                {
                    UpdateConnectionStatus();
                }
                else
                {
                    Connect();
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Both kinds of loss, the dongle leaving the network or the selected node no longer
        /// answering, end in Disconnect. Only a dongle that is present together with a probe result
        /// whose numeric value is above zero returns early.
        /// </summary>
        private void UpdateConnectionStatus()
        {
            if (!Connected)
                return;
            CXTN_STATUS status = DeviceDriver.GetCxtnStatus();
            if (CXTN_STATUS.CXTN_RNET == status)
            {
                DongleConnected = true;
                if (CheckDeviceConnection(NodeID, true) > 0)
                {
                    return;                    
                }
            }
            else
            {
                DongleConnected = false;
            }
            Disconnect();
        }

        /// <summary>
        /// A driver error on the product ID read gives CS_NO_CONNECTION, and so does a successful
        /// read under a config version other than 3 or 4. Under version 4, the low byte of the
        /// node's IR_VERSION must also equal version 4; a read of it that fails or throws gives
        /// CS_UNSUPPORTED.
        /// </summary>
        private CONNECTION_STATUS CheckDeviceConnection(byte id, bool retry)
        {
            uint val;
            ushort productID;
            RB_ERROR status = DeviceDriver.GetProductID(id, out productID, retry);
            if (RB_ERROR.RB_ERROR_NONE == status)
            {
                if (this.config.Version == IRMENU_VERSION.IRMENU_VERSION_3)
                {
                    if (productID == OMNI_PRODUCT_ID)
                    {
                        return CONNECTION_STATUS.CS_OMNI;
                    }
                    else
                    {
                        return CONNECTION_STATUS.CS_UNSUPPORTED;
                    }
                }
                else if (this.config.Version == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    try
                    {
                        if (RB_ERROR.RB_ERROR_NONE == DeviceDriver.ParamRead(id, IR_VERSION, out val))
                        {
                            if ((byte)val == (byte)IRMENU_VERSION.IRMENU_VERSION_4)
                            {
                                if (productID == JSM_PRODUCT_ID)
                                {
                                    return CONNECTION_STATUS.CS_JSM;
                                }
                                else if (productID == OMNI2_PRODUCT_ID)
                                {
                                    return CONNECTION_STATUS.CS_OMNI;
                                }
                                else
                                {
                                    return CONNECTION_STATUS.CS_UNSUPPORTED;
                                }
                            }
                            else
                            {
                                return CONNECTION_STATUS.CS_UNSUPPORTED;
                            }
                        }
                        else
                        {
                            return CONNECTION_STATUS.CS_UNSUPPORTED;
                        }
                    }
                    catch
                    {
                        return CONNECTION_STATUS.CS_UNSUPPORTED;
                    }
                }
            }
            return CONNECTION_STATUS.CS_NO_CONNECTION;
        }

        /// <summary>
        /// Returns the low 16 bits of the value read; a failed read throws instead of returning a
        /// default.
        /// </summary>
        private UInt16 ReadHardwareID(byte id)
        {
            uint rdVal = 0;
            if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(id, HARDWARE_IDENTITY, out rdVal))
                throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
            return (ushort)rdVal;
        }

        /// <summary>
        /// An unaligned start reads up to the next 8-byte boundary with auto-increment on, and
        /// aligned reads then take up to 32 bytes each. For start 0x105 and 40 bytes: 3 bytes to
        /// reach 0x108, then 32, then 5. Bytes land at startAddr minus buffer.StartAddr in Data, so
        /// a sub-range goes to its matching offset. A totalSize of zero still makes one zero-length
        /// driver call.
        /// </summary>
        protected void Read(E2Mem buffer, uint startAddr, uint totalSize)
        {
            bool autoIncrement;
            uint bufIndex = startAddr - buffer.StartAddr;
            do
            {
                // Checked before each chunk, so the chunks already read stay in the buffer when
                // the abort throws.
                if (abort)
                {
                    abort = false;
                    throw new IRException(IR_ERROR.IR_ERROR_RB_ABORT);
                }

                uint fetchSize;                
                uint addrOffset = startAddr % 8; 
                if (addrOffset != 0)
                {
                    autoIncrement = true;
                    fetchSize = 8 - addrOffset;
                    if (fetchSize > totalSize)
                        fetchSize = totalSize;
                }
                else
                {
                    autoIncrement = false;
                    if (totalSize < 32)
                    {
                        fetchSize = totalSize;
                    }
                    else
                    {
                        fetchSize = 32;
                    }
                }

                byte[] rd = new byte[fetchSize];
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.MemRead(nodeID, startAddr, fetchSize, rd, autoIncrement))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);

                Array.Copy(rd, 0, buffer.Data, bufIndex, fetchSize);
                startAddr += fetchSize;
                bufIndex += fetchSize;
                totalSize -= fetchSize;

                // Reports the byte count of this chunk, not a running total.
                if (RWProgressed != null)
                {
                    RWProgressed(this, new RWProgressEventArgs(DeviceRWStatus.RW_BUSY, fetchSize));
                }
            }
            while (totalSize > 0);
        }

        /// <summary>
        /// Always starts at buffer.StartAddr and buffer index 0 and writes the first totalSize
        /// bytes, using the same chunk rules as Read.
        /// </summary>
        protected void Write(E2Mem buffer, uint totalSize)
        {
            bool autoIncrement;            
            uint startAddr = buffer.StartAddr;
            uint fetchSize;
            uint addrOffset;
            uint bufIndex = 0;
            do
            {
                if (abort)
                {
                    abort = false;
                    throw new IRException(IR_ERROR.IR_ERROR_RB_ABORT);
                }

                addrOffset = startAddr % 8; 
                if (addrOffset != 0)
                {
                    autoIncrement = true;
                    fetchSize = 8 - addrOffset;
                    if (fetchSize > totalSize)
                        fetchSize = totalSize;
                }
                else
                {
                    autoIncrement = false;
                    if (totalSize < 32)
                    {
                        fetchSize = totalSize;
                    }
                    else
                    {
                        fetchSize = 32;
                    }
                }
                // Version 2 devices get a WRITE_BEGIN mark before every chunk; for later versions
                // OmniDevice marks the write once before calling this.
                if (this.currentVersion == IRMENU_VERSION.IRMENU_VERSION_2)
                {
                    //Mark Write Begin
                    if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamWrite(nodeID, WRITE_BEGIN, 0))
                        throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                }

                byte[] wr = new byte[fetchSize];
                Array.Copy(buffer.Data, bufIndex, wr, 0, fetchSize);
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.MemWrite(nodeID, startAddr, fetchSize, wr, autoIncrement))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);

                startAddr += fetchSize;
                bufIndex += fetchSize;
                totalSize -= fetchSize;

                if (RWProgressed != null)
                {
                    RWProgressed(this, new RWProgressEventArgs(DeviceRWStatus.RW_BUSY, fetchSize));
                }
            }
            while (totalSize > 0);
        }

        /// <summary>
        /// Scans node IDs 0 to 15 in order and stops at the first ID that gives CS_NO_CONNECTION,
        /// so nodes after a gap are never probed. Unsupported nodes are skipped without ending the
        /// scan; with a node at 0 and nothing at 1, only node 0 is listed.
        /// </summary>
        private bool Connect()
        {
            if (Connected)
                return true;

            CXTN_STATUS status = DeviceDriver.GetCxtnStatus();
            if (CXTN_STATUS.CXTN_RNET == status)
            {
                DongleConnected = true;
                nodeList.Clear();
                nodeID = 0xff;
                for (byte id = 0; id < 16; id++)
                {
                    CONNECTION_STATUS deviceStatus = CheckDeviceConnection(id, false);
                    if (CONNECTION_STATUS.CS_NO_CONNECTION == deviceStatus)
                    {
                        break;
                    }
                    else if (CONNECTION_STATUS.CS_OMNI == deviceStatus)
                    {
                        string sn = DeviceDriver.GetSN(id);
                        nodeList.Add(new NodeID(id, string.Format("Omni {0}", sn)));
                    }
                    else if (CONNECTION_STATUS.CS_JSM == deviceStatus)
                    {
                        string sn = DeviceDriver.GetSN(id);
                        nodeList.Add(new NodeID(id, string.Format("JSM {0}", sn)));
                    }
                }
                // An empty scan leaves Connected false, so the monitor scans again on its next
                // cycle.
                if (0 == nodeList.Count)
                    return false;
                Connected = true;
                return true;
            }
            else
            {
                DongleConnected = false;
                return false;
            }
        }

        /// <summary>
        /// Called only from the monitor, which runs only while busy is false, so the Close here
        /// does not reach its busy exception.
        /// </summary>
        private void Disconnect()
        {
            Close();
            nodeID = 0xff;
            nodeList.Clear();
            Connected = false;
        }

        protected void OnRWProgressed(RWProgressEventArgs e)
        {
            // Copying the delegate first keeps an unsubscribe on another thread, between the null
            // check and the call, from causing a null reference.
            var temp = RWProgressed;
            if (temp != null)
                temp(this, e);
        }

        protected void OnStatusUpdate(DeviceStatusArgs e)
        {
            var temp = StatusUpdate;
            if (temp != null)
                temp(this, e);
        }
        #endregion
    }
}
