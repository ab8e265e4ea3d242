using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace JALVANIX.UTILITY
{
    /// <summary>
    /// The daily key that the app sends to the company server in the JALVANIXKey header: the MD5
    /// hash of a password made from the day, so both ends compute the same key for the same date.
    /// </summary>
    public static class JALVANIXUtility
    {
        public static string JALVANIXPasswordGenerator(DateTime day) =>
            "JALVANIX-" + day.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "-" + (day.DayOfYear * 7919 % 10007).ToString(CultureInfo.InvariantCulture);

        public static string GetMd5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
