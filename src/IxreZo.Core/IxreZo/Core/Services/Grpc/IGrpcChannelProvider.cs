/*
 * Hands out a gRPC channel and is told when a call fails.
 */
using Grpc.Net.Client;
using System.Threading.Tasks;

namespace IxreZo.Core.Services.Grpc
{
    public interface IGrpcChannelProvider
    {
        Task<GrpcChannel> GetChannelAsync();
        Task OnCallFailedAsync();
    }
}
