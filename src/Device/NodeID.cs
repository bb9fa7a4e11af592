/*
 * Pairs a one-byte node identifier with a name, both fixed at construction and exposed read-only.
 */
namespace IRConfigurator.Device
{
    public class NodeID
    {
        string nodeName;
        byte nodeID;

        /// <summary>
        /// The name is stored as given, without any check for null or empty.
        /// </summary>
        public NodeID(byte _id, string _name )
        {
            nodeName = _name;
            nodeID = _id;
        }

        public string NodeName { get { return nodeName; } }
        public byte ID { get { return nodeID; } }
    }
}
