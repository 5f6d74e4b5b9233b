using System.Collections.Generic;

namespace RalviFen
{
    public static class ApiInfo
    {
        public static Dictionary<ApiMode, string> SolrarixUrl { get; private set; }

        public static Dictionary<ApiMode, string> TalmeroAccountUrl { get; private set; }

        /// <summary>
        /// Each map has only a Release entry, so looking up any other mode throws
        /// KeyNotFoundException.
        /// </summary>
        static ApiInfo()
        {
            SolrarixUrl = new Dictionary<ApiMode, string>
            {
               {ApiMode.Release, "https://game-api.example"},
            };
            TalmeroAccountUrl = new Dictionary<ApiMode, string>
            {
              { ApiMode.Release, "https://account-api.example" },
            };
        }
    }
}
