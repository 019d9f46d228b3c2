using Reactive.Bindings;
using VelteNia.BDO.Works;

namespace VelteNia.Presentation.Models
{
    /// <summary>
    /// A work in the song picker, with whether it is in the set list.
    /// </summary>
    public class ReactiveWork
    {
        public ReactiveWork(Work work)
        {
            Work = work;
        }

        public Work Work { get; }

        public ReactiveProperty<bool> IsSelected { get; } = new ReactiveProperty<bool>(false);

        public string Title => Work.Title;

        /// <summary>
        /// The society's number of the work.
        /// </summary>
        public string Reference => Work.IXVARELWorkNumber;
    }
}
