/*
 * Provides a random display colour, a countdown corrected for the time that passes on the device,
 * and a two-digit breakdown into days, hours and minutes. Deadline records UTC when it is
 * constructed. Once ServerTimeStamp and Value are set, its moving methods add or subtract the
 * device time elapsed since then. DeadlineClock formats any TimeSpan, such as one from
 * MovingTimeSpan.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelteNia.BDO.Other
{
    public class Colorful
    {
        private static readonly List<char> m_ColorsHex = new List<char> { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        private static readonly Random m_Random = new Random();

        [JsonIgnore]
        public string ColorHex => GetNeaHexValue();


        private string GetNeaHexValue()
        {
            var hex = new System.Text.StringBuilder();
            hex.Append('#');

            var lenght = m_ColorsHex.Count;
            for (var i = 0; i < 6; i++)
            {
                var index = m_Random.Next(0, lenght);
                hex.Append(m_ColorsHex[index]);
            }
            return hex.ToString();
        }
    }

    [JsonObject]
    public class Deadline
    {
        public Deadline()
        {
            m_Stamp = DateTime.UtcNow;
        }

        private readonly DateTime m_Stamp;

        public DateTime ServerTimeStamp { get; set; }

        public DateTime Value { get; set; }

        public TimeSpan TimeSpan => Value - ServerTimeStamp;

        /// <summary>
        /// Server time advanced by the UTC time that has passed on the device since this object was
        /// built.
        /// </summary>
        public DateTime MovingIrishDateTime()
        {
            var deviceTimeSpan = DateTime.UtcNow - m_Stamp;
            return ServerTimeStamp + deviceTimeSpan;
        }

        public TimeSpan MovingTimeSpan()
        {
            var deviceTimeSpan = DateTime.UtcNow - m_Stamp;
            // Example: with Value 12:00 and ServerTimeStamp 10:00, a call made 15 minutes after
            // construction returns 1:45.
            return TimeSpan.Subtract(deviceTimeSpan);
        }
    }

    public class DeadlineClock
    {
        public readonly string Days;
        public readonly string Hours;
        public readonly string Min;

        public DeadlineClock(TimeSpan timeSpan)
        {
            // Adding a minute rounds the display up: 1h 59m 30s shows as 00 days, 02 hours, 00
            // min.
            timeSpan = timeSpan.Add(TimeSpan.FromMinutes(1));

            Days = GetDigitalWitdh(timeSpan.Days);
            Hours = GetDigitalWitdh(timeSpan.Hours);
            Min = GetDigitalWitdh(timeSpan.Minutes);
        }

        private string GetDigitalWitdh(int value)
        {
            if (value <= 0)
            {
                return "00";
            }
            
            if (value >= 10)
            {
                return value.ToString();
            }
            return $"0{value}";
        }
    }
}
