using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation.Factories
{
    public class AddCoversPageViewModelFactory : IAddCoversPageViewModelFactory
    {
        public AddCoversPageViewModel Pass(GigFormPageViewModel parentViewModel) =>
            new AddCoversPageViewModel(parentViewModel);
    }
}
