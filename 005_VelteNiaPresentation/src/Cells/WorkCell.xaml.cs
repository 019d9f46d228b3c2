/*
 * Content view whose layout is built from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WorkCell : ContentView
	{
		public WorkCell()
		{
			InitializeComponent();
		}
	}
}
