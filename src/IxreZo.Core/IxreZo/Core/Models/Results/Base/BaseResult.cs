/*
 * Wraps an operation's outcome as a success flag, a payload, a message and a timestamp. It can be
 * built directly, from a CommonResponse envelope, or through the success and failure factories.
 */
using IxreZo.Core.Models.Response;

namespace IxreZo.Core.Models.Results.Base
{
    public class BaseResult<TData>
    {
        public BaseResult(bool success, TData data, string? message = null, long? timestamp = 0L)
        {
            Success = success;
            Data = data;
            Message = message;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Success is true only when Status equals "success" exactly, with case sensitivity. The
        /// envelope's Data, Message and Timestamp are passed through unchanged.
        /// </summary>
        public BaseResult(CommonResponse<TData> response)
            : this(response.Status == "success", response.Data, response.Message, response.Timestamp)
        {
        }

        public static BaseResult<TData> CreateSuccessResult(TData data, string? message = null)
               => new(true, data, message, 0L);

        /// <summary>
        /// Data becomes default(TData), for example null for reference types. Both factories set
        /// Timestamp to 0.
        /// </summary>
        public static BaseResult<TData> CreateFailureResult(string? message = null)
            => new(false, default, message, 0L);

        public bool Success { get; set; }
        public TData Data { get; set; }
        public string? Message { get; set; }
        public long? Timestamp { get; set; }
    }

}
