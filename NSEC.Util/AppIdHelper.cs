/*
 * Derives an application identifier by joining four file properties with no separator, treating
 * null as empty. It lowercases the joined text with invariant culture and hashes it with
 * SHA256Helper.SHA256Encrypt.
 */
using System;

namespace NSEC.Util
{
    
    public static class AppIdHelper
    {
        public static string ComputeAppId(string fileName, string company, string description, string productName)
        {
            var sb = (fileName ?? string.Empty)
                     + (company ?? string.Empty)
                     + (description ?? string.Empty)
                     + (productName ?? string.Empty);

            var raw = sb.ToLowerInvariant();
            return SHA256Helper.SHA256Encrypt(raw);
        }
    }
}
