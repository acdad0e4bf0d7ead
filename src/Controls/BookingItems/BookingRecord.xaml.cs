/*
 * Displays one booking as a MAUI view whose border colors follow the bound request's type and a
 * selection flag. When the binding context becomes an IRequestItem, a RequestTypeToColorConverter
 * maps its RequestType to BorderBackgroundColor. BorderStrokeColor is derived from ShowAsSelected,
 * BorderSelectedStrokeColor and BorderBackgroundColor, so each setter raises change notifications
 * for the derived properties. Tapping the image button sends the shell to the "CheckinPage" route.
 */
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.Controls.Converters;
using System.Globalization;

namespace GarreRex.Controls.BookingItems
{
    public partial class BookingRecord : ContentView
    {
        public static readonly BindableProperty BorderBackgroundColorProperty =
        BindableProperty.Create(nameof(BorderBackgroundColor), typeof(Color), typeof(BookingRecord), Colors.Transparent);

        private Color _borderSelectedStrokeColor = Colors.Transparent;
        public Color BorderSelectedStrokeColor
        {
            get { return _borderSelectedStrokeColor; }
            // Notifies BorderStrokeColor because the stroke shows this color whenever
            // ShowAsSelected is true.
            set
            {
                _borderSelectedStrokeColor = value;
                OnPropertyChanged(nameof(BorderStrokeColor));
            }
        }

        public Color BorderBackgroundColor
        {
            get => (Color)GetValue(BorderBackgroundColorProperty);
            set => SetValue(BorderBackgroundColorProperty, value);
        }

        private bool _showAsSelected;
        public bool ShowAsSelected
        {
            get => _showAsSelected;
            set
            {
                // The guard skips notifications when the value does not change.
                if (_showAsSelected != value)
                {
                    _showAsSelected = value;
                    OnPropertyChanged(nameof(ShowAsSelected));
                    OnPropertyChanged(nameof(BorderStrokeThickness));
                    OnPropertyChanged(nameof(BorderStrokeColor));
                    OnPropertyChanged(nameof(BorderBackgroundColor));
                }
            }
        }

        /// <summary>
        /// Always 3 whether selected or not; it is still re-announced when ShowAsSelected changes.
        /// </summary>
        public int BorderStrokeThickness
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Unselected, the stroke matches the background so the border blends in; selected, it
        /// switches to BorderSelectedStrokeColor.
        /// </summary>
        public Color BorderStrokeColor
        {
            get
            {
                if (ShowAsSelected)
                {
                    return BorderSelectedStrokeColor;
                }

                return BorderBackgroundColor;
            }
        }

        public BookingRecord()
        {
            InitializeComponent();
        }

        private void RequestItem_BindingContextChanged(object sender, EventArgs e)
        {

            // For any other context, the background keeps its previous color, but the
            // notifications below still fire.
            if (BindingContext is IRequestItem requestItem)
            {
                BorderBackgroundColor = (Color)new RequestTypeToColorConverter().Convert(requestItem.RequestType, typeof(Color), null, CultureInfo.CurrentCulture);
            }

            // SetValue does not notify this derived property, so a new background needs this
            // explicit raise.
            OnPropertyChanged(nameof(BorderStrokeColor));
            OnPropertyChanged(nameof(BorderBackgroundColor));
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            AppShell.Current.GoToAsync("CheckinPage");
        }
    }
}
