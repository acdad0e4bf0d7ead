/*
 * Content view whose code-behind only loads its XAML layout.
 */
using GarreRex.API.DataModels.Requests.App.Interfaces;

namespace GarreRex.Controls.Calendar.MultiRecord
{
    public partial class BookingBall : ContentView
    {
        public BookingBall()
        {
            InitializeComponent();
        }
    }
}
