using System;
using System.Globalization;

namespace JALVANIX.DATE
{
    public static class JALVANIXDate
    {
        /// <summary>The moment an order line was first picked, to the second.</summary>
        public static string GetTimestamp(DateTime time) =>
            time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
