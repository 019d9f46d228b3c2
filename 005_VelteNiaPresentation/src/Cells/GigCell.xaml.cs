/*
 * Forwards the cell's edit, copy and delete button clicks to the matching command on the list
 * page's view model, passing along the clicked button's Gig.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelteNia.BDO;
using VelteNia.BDO.Gigs;

using VelteNia.Business;

using VelteNia.Presentation.Controls;

namespace VelteNia.Presentation.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	 public partial class GigCell : ContentView
	{

		public GigCell()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// The view model comes from the cell's grandparent BindingContext, and if that is not a
		/// GigListPageViewModel the click is ignored.
		/// </summary>
		void OnEditClicked(object sender, EventArgs e)
		{
			Gig clickedGig = (sender as Button)?.CommandParameter as Gig;
			
			(this.Parent.Parent.BindingContext as ViewModels.GigListPageViewModel)?.UpdateGigCommand.Execute(clickedGig);
		}
		
		void OnCopyClicked(object sender, EventArgs e)
        {
            var item = (sender as Button)?.CommandParameter as Gig;
            (this.Parent.Parent.BindingContext as ViewModels.GigListPageViewModel)?.CopyGigCommand.Execute(item);
        }
		
		void OnDeleteClicked(object sender, EventArgs e)
        {
            // A sender that is not a Button, or a parameter that is not a Gig, gives null, which
            // is still handed to the command.
            var item = (sender as Button)?.CommandParameter as Gig;
            (this.Parent.Parent.BindingContext as ViewModels.GigListPageViewModel)?.DeleteGigCommand.Execute(item);
        }
	}
}
