using System;
using Xamarin.Forms;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// A date picker that can hold no date: after SetDate it shows today but has no value until a
    /// date is picked or bound.
    /// </summary>
    public class NullableDatePicker : DatePicker
    {
        public NullableDatePicker()
        {
            DateSelected += (sender, e) => HasValue = true;
        }

        public bool HasValue { get; private set; } = true;

        public void SetDate()
        {
            Date = DateTime.Now.Date;
            HasValue = false;
        }
    }
}
