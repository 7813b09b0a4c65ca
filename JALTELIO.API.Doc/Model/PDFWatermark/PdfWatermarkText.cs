/*
 * Identity and context fields of the watermark text, bound from JSON and turned into display lines
 * by BuildDisplayLines.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JALTELIO.API.Doc.Model.PDFWatermark
{
    public sealed class PdfWatermarkText
    {
        [JsonProperty(PropertyName = "keyword")]
        public string Keyword { get; set; }

        [JsonProperty(PropertyName = "uid")]
        public string Uid { get; set; }

        [JsonProperty(PropertyName = "endpoint_name")]
        public string EndpointName { get; set; }

        [JsonProperty(PropertyName = "ip")]
        public string Ip { get; set; }

        [JsonProperty(PropertyName = "mac")]
        public string Mac { get; set; }

        [JsonProperty(PropertyName = "account")]
        public string Account { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string Time { get; set; }

        /// <summary>
        /// Keeps the fields in a fixed order, drops null or blank ones and trims the rest. For
        /// example, Keyword " Confidential " and Account "ops" with all else blank give
        /// ["Confidential","ops"], or ["Confidential ops"] with singleLine. With singleLine set and
        /// zero or one lines, the list comes back unjoined.
        /// </summary>
        public IReadOnlyList<string> BuildDisplayLines(bool singleLine = false)
        {
            var values = new[] { Keyword, Uid, EndpointName, Ip, Mac, Account, Time };
            var lines = new List<string>(values.Length);
            foreach (var value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    lines.Add(value.Trim());
                }
            }

            if (singleLine && lines.Count > 1)
            {
                return new List<string> { string.Join(" ", lines.ToArray()) };
            }

            return lines;
        }
    }
}
