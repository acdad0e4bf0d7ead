/*
 * Builds a bindable avatar for one person from a name and mail that stay fixed after construction.
 * Each constructor starts an unawaited background load of the profile picture by mail; when it
 * finishes, the picture flag and image source are set and change notifications raised, so views
 * show initials first and the picture later.
 */
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using GarreRex.API.Services;
using GarreRex.Extentions;
using Color = Microsoft.Maui.Graphics.Color;

namespace GarreRex.APP.DataModels.Users;

public class AvatarViewModel : ObservableObject
{
    public AvatarViewModel( UserAvatarRepository avatarRepo,
                            UserAppInfoItem user )
    {
        UserName = user.DisplayName;
        Mail = user.Mail;

        // Wir können dieses Task ignorieren, da es nur dazu dient, das Ergebniss zu erhalten
        Task.Run( async () =>
        {
            var img = await avatarRepo.GetProfilePicture( Mail );
            // A null result means no picture, so the flag stays false and the image source stays
            // null.
            HasProfilePicture = img != null;

            if( img != null )
                ImageSourcePropertyProfilePicture = ImageSource.FromStream( () => new MemoryStream( img ) );

            // Both notifications are raised even when there is no picture, and they come from the
            // thread-pool thread that Task.Run uses.
            OnPropertyChanged( nameof(ImageSourcePropertyProfilePicture) );
            OnPropertyChanged( nameof(HasProfilePicture) );
        } );
    }

    public AvatarViewModel( UserAvatarRepository avatarRepo,
                            string displayName,
                            string mail )
    {
        UserName = displayName;
        Mail = mail;

        // Wir können dieses Task ignorieren, da es nur dazu dient, das Ergebniss zu erhalten
        Task.Run( async () =>
            {
                var img = await avatarRepo.GetProfilePicture( Mail );
                HasProfilePicture = img != null;

                if( img != null )
                    ImageSourcePropertyProfilePicture = ImageSource.FromStream( () => new MemoryStream( img ) );

                OnPropertyChanged( nameof(ImageSourcePropertyProfilePicture) );
                OnPropertyChanged( nameof(HasProfilePicture) );
            } );
    }

    public string UserName { get; private set; }

    public string Mail { get; private set; }

    /// <summary>
    /// Recomputed on every read; no notification is raised because UserName only changes in the
    /// constructor.
    /// </summary>
    public string NameInitials => InitialsExtention.GetInitials( UserName );

    public Color NameBackgroundColor => ColoringExtension.ToAvatarBgColor( Mail );

    public bool HasProfilePicture { get; private set; }

    public ImageSource ImageSourcePropertyProfilePicture { get; private set; }
}
