using System.Security.Cryptography;
using System.Text;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    public static class CryptoHelper
    {
        /// <summary>
        /// Lower-case hex SHA-256 of the UTF-8 text; null hashes like the empty string.
        /// </summary>
        public static string GenerateSHA256Hash(string text)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
            return System.Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
