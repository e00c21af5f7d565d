/*
 * Payment and order calls: list payment methods, create an order, and read one back by a long
 * order id. Each is wrapped in BaseResult and has a timeout in seconds.
 */
using Evlalor.Types;
using System.Threading.Tasks;
using IxreZo.Core.Models.Results.Base;
using static Evlalor.Services.Order.GetPaymentMethods.Types;

namespace IxreZo.Core.Services;

public interface IOrderService
{
    /// <summary>
    /// timeoutSeconds is a timeout in seconds.
    /// </summary>
    Task<BaseResult<Response>> GetPaymentMethodsAsync(string language, int timeoutSeconds);
    /// <summary>
    /// Creating or reading an order needs a token; listing payment methods takes only a language.
    /// </summary>
    Task<BaseResult<Order>> CreateOrderAsync(string token, int productId, PayMethod payMethod, OrderVendor orderVendor, string currency, int quantity, int voucherId, int timeoutSeconds);
    Task<BaseResult<Order>> GetOrderAsync(string token, long orderId, int timeoutSeconds);
}
