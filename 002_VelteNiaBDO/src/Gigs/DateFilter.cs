/*
 * Holds a fixed set of relative date ranges, each pairing display text with a day offset from the
 * start of today, plus a default that does not filter. A caller picks a range by its display text
 * through SetSelectedValue, and the chosen item's Value() then gives today's date moved by that
 * offset.
 */
using System;
using VelteNia.Resources;
using JetBrains.Annotations;

namespace VelteNia.BDO.Gigs
{
    public class DateFilter
    {
        /// <summary>
        /// Offsets count days back from today, so on 31 March LastMonth (-30) gives 1 March at
        /// midnight.
        /// </summary>
        public readonly DateFilterItem LastMonth = new DateFilterItem(Localized.Last30Days(), -30, true);
        public readonly DateFilterItem LastThreeYears = new DateFilterItem(Localized.Last3Years(), -1095, true);

        public readonly DateFilterItem LastWeek = new DateFilterItem(Localized.Last7Days(), -7, true);

        public readonly DateFilterItem LastYear =
            new DateFilterItem(Localized.Last365Days(), -365, true);

        public readonly DateFilterItem Today = new DateFilterItem(Localized.Today(), 0, true);

        public readonly DateFilterItem Yesterday = new DateFilterItem(Localized.Yesterday(), -1, true);

        /// <summary>
        /// Starts as the selection with offset 0 and IsFilter false. Its text is not checked in
        /// SetSelectedValue, so once another item is chosen it cannot be chosen again.
        /// </summary>
        private readonly DateFilterItem _none = new DateFilterItem(Localized.NoFilter(), 0, false);
        private DateFilterItem _selectedValue;


        public DateFilter()
        {
            SelectedValue = _none;
        }

        public DateFilterItem SelectedValue
        {
            get => _selectedValue;
            private set => _selectedValue = value;
        }

        public void SetSelectedValue([NotNull] string text)
        {
            // Texts are compared with ordinal equality in this order. If two items share the same
            // localized text, the first one wins. Any text that matches no item, including the
            // no-filter text, throws a plain Exception.
            if (text == Today.Text)
                SelectedValue = Today;
            else if (text == Yesterday.Text)
                SelectedValue = Yesterday;
            else if (text == LastWeek.Text)
                SelectedValue = LastWeek;
            else if (text == LastMonth.Text)
                SelectedValue = LastMonth;
            else if (text == LastYear.Text)
                SelectedValue = LastYear;
            else if (text == LastThreeYears.Text)
                SelectedValue = LastThreeYears;
            else
                throw new Exception(Localized.ErrorInvalidDateFilter());
        }
    }

    public class DateFilterItem
    {
        internal DateFilterItem(string text, int daysOffset, bool isFilter)
        {
            Text = text;
            IsFilter = isFilter;
            _daysOffset = daysOffset;
        }


        public string Text { get; }
        public bool IsFilter { get; }

        private readonly int _daysOffset;
        
        public DateTime Value()
        {
            var val = DateTime.Now;
            // Date drops the time of day, so the result is local midnight. Today (offset 0) gives
            // the start of the current day.
            val = val.Date;
            return val.AddDays(_daysOffset);
        }
    }
}
