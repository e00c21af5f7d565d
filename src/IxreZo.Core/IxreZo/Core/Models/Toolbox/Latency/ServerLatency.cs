/*
 * Records a measured latency between two servers. The constructor throws ArgumentNullException
 * when the source or target server is null.
 */
namespace IxreZo.Core.Models.Toolbox.Latency
{
    public class ServerLatency
    {
        public ServerLatency(Data.Server fromServer, Data.Server toServer, long latency)
        {
            FromServer = fromServer ?? throw new ArgumentNullException(nameof(fromServer));
            ToServer = toServer ?? throw new ArgumentNullException(nameof(toServer));
            Latency = latency;
        }

        public Data.Server FromServer { get; set; }
        public Data.Server ToServer { get; set; }
        public long Latency { get; set; }
    }
}
