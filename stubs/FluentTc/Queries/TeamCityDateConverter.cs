// Stand-in for FluentTc's date handling: reads TeamCity's "yyyyMMddTHHmmss+zzzz" dates (ISO 8601 also accepted).
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace FluentTc.Queries
{
    internal class TeamCityDateConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = reader.Value == null ? null : Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(text))
            {
                return objectType == typeof(DateTime) ? (object)DateTime.MinValue : null;
            }

            DateTimeOffset value;
            var teamCityText = text.Length == 20 && text[8] == 'T' ? text.Insert(18, ":") : text;
            if (DateTimeOffset.TryParseExact(teamCityText, "yyyyMMdd'T'HHmmsszzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ||
                DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value))
            {
                return value.LocalDateTime;
            }

            throw new JsonSerializationException("Not a TeamCity date: " + text);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
