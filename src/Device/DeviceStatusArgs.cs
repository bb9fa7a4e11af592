/*
 * Event argument types that carry device data to handlers. There is a plain device status, a
 * status with a node list for connection events, and a read/write status with a byte count.
 */
using System;
using System.Collections.Generic;

namespace IRConfigurator.Device
{
    public class DeviceStatusArgs : EventArgs
    {
        private DeviceStatus status;

        public DeviceStatusArgs(DeviceStatus _status)
        {
            status = _status;
        }

        public DeviceStatus Status
        {
            get { return status; }
        }
    }

    /// <summary>
    /// Derives from DeviceStatusArgs, so handlers that take the base type also receive its Status.
    /// </summary>
    public class DeviceConnectionArgs : DeviceStatusArgs
    {
        private List<NodeID> nodeList;

        public DeviceConnectionArgs(DeviceStatus _status, List<NodeID> _nodeList)
            : base(_status)
        {
            // Keeps the caller's list object, not a copy, so later changes to that list show
            // through NodeList.
            nodeList = _nodeList;
        }

        public List<NodeID> NodeList
        {
            get { return nodeList; }
        }
    }

    public class RWProgressEventArgs : EventArgs
    {
        private DeviceRWStatus rwStatus;
        private uint rwBytes;

        public RWProgressEventArgs(DeviceRWStatus status, uint bytes)
        {
            rwStatus = status;
            rwBytes = bytes;
        }

        public DeviceRWStatus Status
        {
            get { return rwStatus; }
        }

        public uint Bytes
        {
            get { return rwBytes; }
        }
    }
}
