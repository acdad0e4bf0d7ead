using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using GarreRex.API.DataModels.Users;
using GarreRex.Extentions;
using Color = Microsoft.Maui.Graphics.Color;

namespace GarreRex.APP.DataModels.Users;

public class UserAppInfo
{
    public UserAppInfoItem User { get; set; }

    public UserAppInfoItem Manager { get; set; }
}

/// <summary>
/// Small information about the current user.
/// This class is optimized to display the user on Smart Phone views.
/// </summary>
public class UserAppInfoItem : EmployeeDto, INotifyPropertyChanged
{
    /// <summary>
    /// Null when the instance is built without a loader; the picture getter then reports no
    /// picture.
    /// </summary>
    private readonly Task<byte[]> _imageSourceTask;

    /// <summary>
    /// Flag, if this instance has a profile picture include.
    /// 
    /// Accessing "ImageSourcePropertyProfilePicture" does not wait for the Picture from the MS-Graph Service;
    /// it raises the change once the picture is there.
    /// </summary>
    private bool _hasProfilePicture = true;

    /// <summary>
    /// The cached image source, so the same instance is returned all the time.
    /// </summary>
    private ImageSource _imageSource;

    /// <summary>
    /// Flag if the instance was create via a user object.
    /// </summary>
    public bool IsUser { get; private set; }

    /// <summary>
    /// Flag if the instance was create via a user manager object.
    /// </summary>
    public bool IsManager { get; private set; }

    /// <summary>
    /// Gets the image source of the profile picture from a picture data set.
    /// The image instance is reused on all requests, so you can cache it.
    /// </summary>
    public ImageSource ImageSourcePropertyProfilePicture
    {
        // Loads lazily on first access. The flag starts true, so the first call attempts the load.
        // While the loader task runs, null is returned and the change is raised when it completes.
        // Afterwards the cached source or null is returned.
        get
        {
            // Check flag at first
            if( !_hasProfilePicture )
                return null;

            // Check if we have a valid image instance
            if( _imageSource != null )
                return _imageSource;

            // No loading task -> no image source
            if( _imageSourceTask == null )
            {
                // Remember the absence so later calls stop at the first check.
                _hasProfilePicture = false;
                return null;
            }

            if( !_imageSourceTask.IsCompleted )
            {
                _imageSourceTask.ContinueWith( _ => OnPropertyChanged( nameof(ImageSourcePropertyProfilePicture) ) );
                return null;
            }

            // Get image data from the async service; a failed load counts as no data.
            var pictureData = _imageSourceTask.IsCompletedSuccessfully ? _imageSourceTask.Result : null;

            // No data -> no image source
            if( pictureData == null || pictureData.Length == 0 )
            {
                // Null or zero-length data both count as no picture.
                _hasProfilePicture = false;
                OnPropertyChanged( nameof(HasProfilePicture) );
                return null;
            }

            // Set image source as memory stream image source.
            _imageSource = ImageSource.FromStream( () => new MemoryStream(pictureData) );
            _hasProfilePicture = true;
            OnPropertyChanged( nameof(HasProfilePicture) );
            OnPropertyChanged( nameof(ImageSourcePropertyProfilePicture) );
            return _imageSource;
        }
    }

    public bool HasProfilePicture
    {
        // Reading this property triggers the picture load; it stays true while the loader runs.
        get
        {
            // ups, we have to load the picture to get a clue, if the user has a valid profile picture
            var x = ImageSourcePropertyProfilePicture;

            // The flag is set on load process. if there is something wrong -> flag = false
            return _hasProfilePicture;
        }
    }

    /// <summary>
    /// The Role T_APPROVED_PARKING enables the user to set up a booking for a parking lot.
    /// This extended the idea of normal booking process with further options like
    /// reservations and so on.It also marks users as special users to the care dispatcher.
    /// </summary>
    public bool AllowedParking => Roles != null && Roles.Any( x => x.RoleId == "T_APPROVED_PARKING" );

    public string NameInitials => InitialsExtention.GetInitials(DisplayName);

    public Color NameBackgroundColor => ColoringExtension.ToAvatarBgColor( Mail );

    /// <summary>
    /// Creates an object from a full user information.
    /// </summary>
    public UserAppInfoItem( EmployeeDto userInfo,
                         SimpleUserRoleDo[] roles,
                         Task<byte[]> imageSourceTask )

    {
        // Only this constructor marks the instance as the user. It takes the roles passed in, not
        // the roles of userInfo.
        IsUser = true;

        DisplayName = userInfo.DisplayName;
        Department = userInfo.Department;
        JobTitle = userInfo.JobTitle;
        OfficeLocation = userInfo.OfficeLocation;
        Mail = userInfo.Mail;
        Roles = roles;
        _imageSourceTask = imageSourceTask;
    }

    /// <summary>
    /// Creates an instance from the manager info object.
    /// </summary>
    public UserAppInfoItem( EmployeeDto userInfo )
    {
        // No loader task is kept here, so this instance never reports a picture. Roles may be
        // null; the role checks then return false.
        IsManager = true;

        DisplayName = userInfo.DisplayName;
        Department = userInfo.Department;
        Mail = userInfo.Mail;
        Roles = userInfo.Roles;
    }

    public UserAppInfoItem( EmployeeDto userInfo,
                            Task<byte[]> imageSourceTask )
    {
        // Roles become an empty array rather than null, so the parking checks return false here.
        UserId = userInfo.UserId;
        IsManager = true;

        DisplayName = userInfo.DisplayName;
        Department = userInfo.Department;
        JobTitle = userInfo.JobTitle;
        OfficeLocation = userInfo.OfficeLocation;
        Mail = userInfo.Mail;
        Roles = new SimpleUserRoleDo[0];
        _imageSourceTask = imageSourceTask;
    }

    public UserAppInfoItem( string displayName,
                         string email,
                         Task<byte[]> imageSourceTask )
    {
        // This constructor and the next one set neither IsUser nor IsManager.
        DisplayName = displayName;
        Mail = email;
        _imageSourceTask = imageSourceTask;
    }

    public UserAppInfoItem( string displayName,
                         string email )
    {
        // Without a loader task, HasProfilePicture is always false.
        DisplayName = displayName;
        Mail = email;
    }

    public override string ToString()
    {
        return DisplayName;
    }

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling member's name when no name is passed.
    /// </summary>
    protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = "" )
    {
        PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
    }

    #endregion

    /// <summary>
    /// Same result as AllowedParking.
    /// </summary>
    public bool CanBookParkingPlace()
    {
        // Test for null, it might happen in Manager mode
        if( Roles == null )
            return false;

        // Role ids must match exactly, including case.
        return Roles.Any( x => x.RoleId == "T_APPROVED_PARKING" );
    }
}
