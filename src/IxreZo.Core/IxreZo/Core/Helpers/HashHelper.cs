using System.Security.Cryptography;
using System.Text;

namespace IxreZo.Core.Helpers;

public static class HashHelper
{
    /// <summary>
    /// SHA-1 of the UTF-8 text as lower-case hex, as the password is sent to the backend.
    /// </summary>
    public static string ComputeSha1Hash(string input)
    {
        return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(input)));
    }
}
