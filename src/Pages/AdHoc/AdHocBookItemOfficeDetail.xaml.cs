namespace GarreRex.Pages.AdHoc;
using API.Services;
using APP.DataModels.Requests;

/// <summary>
/// Times and business trip of the selected office booking
/// </summary>
public partial class AdHocBookItemOfficeDetail
{
    private readonly LoggingRepository _loggingRepo;
    private readonly AdHocBookingRepository _repo;

    /// <summary>
    /// Creates the office detail view
    /// </summary>
    public AdHocBookItemOfficeDetail()
    {
        this._loggingRepo = MauiProgram.GetService<LoggingRepository>();
        this._repo = MauiProgram.GetService<AdHocBookingRepository>();

        // Fields are set before InitializeComponent so bindings that read IsFormEnabled find the
        // repository ready.
        InitializeComponent();

        this.init();       
    }

    /// <summary>
    /// Init logic
    /// </summary>
    private void init()
    {
        // The repository is a shared service that outlives this view, and the handler is never
        // removed, so each instance stays subscribed for the repository's lifetime.
        this._repo.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(this._repo.SelectedAdHocOfficeRequest))
            {
                // IsFormEnabled has no setter or backing field; raising the change here is the
                // only way the Border's IsEnabled binding re-reads it.
                this.OnPropertyChanged(nameof(this.IsFormEnabled));
                this._loggingRepo.LogInfo("Booking office detail - SelectedAdHocOfficeRequest changed.");
            }
        };
    }

    public static readonly BindableProperty DisplayingDateTextProperty =
        BindableProperty.Create(nameof(DisplayingDateText), typeof(string),
            typeof(AdHocBookItemOfficeDetail), string.Empty);

    /// <summary>
    /// Displaying date text
    /// </summary>
    public string DisplayingDateText
    {
        get => (string)this.GetValue(DisplayingDateTextProperty);
        set => SetValue(DisplayingDateTextProperty, value);
    }

    /// <summary>
    /// Allow form changes when an office request is selected
    /// </summary>
    public bool IsFormEnabled
    {
        get
        {
            AdHocRequestDo? req = this._repo.SelectedAdHocOfficeRequest;

            // A selected request of another type still disables the whole form, not just when
            // nothing is selected.
            return req != null && req.RequestType == API.DataModels.Requests.Enums.RequestType.Office;
        }
    }
}
