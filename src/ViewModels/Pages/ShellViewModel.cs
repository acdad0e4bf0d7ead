/*
 * Backs the shell screen by watching the user info repository. It creates an avatar view model
 * once that info holds both a mail address and a display name. The constructor subscribes to
 * change notifications before starting a background refresh, so changes raised by that refresh
 * reach the handler. Each notification re-announces the avatar-related properties to the view.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.Services;
using GarreRex.APP.DataModels.Users;
using GarreRex.Utils;

namespace GarreRex.ViewModels.Pages
{
    /// <summary>
    /// ViewModel representing the shell screen.
    /// </summary>
    public partial class ShellViewModel : ObservableObject
    {
        [ObservableProperty]
        AppDataRepository _appDataRepository;
        private readonly UserInfoRepository _userInfoRepository;
        private readonly UserAvatarRepository _userAvatarRepository;
        /// <summary>
        /// Null until the handler creates it, and never replaced afterwards.
        /// </summary>
        private AvatarViewModel? _avatarViewModel;

        public AvatarViewModel? AvatarViewModel { get { return _avatarViewModel; } }

        /// <summary>
        /// Lets the view hide the avatar until it exists.
        /// </summary>
        public Boolean IsAvatarVisible { get { return _avatarViewModel != null; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellViewModel"/> class with the specified app data repository.
        /// </summary>
        /// <param name="appDataRepo">The app data repository.</param>
        public ShellViewModel(AppDataRepository appDataRepo, UserInfoRepository userInfoRepo, UserAvatarRepository userAvatarRepo)
        {
            _appDataRepository = appDataRepo;
            _userInfoRepository = userInfoRepo;
            _userAvatarRepository = userAvatarRepo;

            _avatarViewModel = null;
            _userInfoRepository.PropertyChanged += (sender, args) =>
            {
                // The avatar is created at most once; later changes to the mail address or name do
                // not rebuild it.
                if (_avatarViewModel == null)
                {
                    if (userInfoRepo.UserInfo != null)
                    {
                        // Both mail and display name must be non-empty, otherwise creation waits
                        // for a later notification.
                        if (!string.IsNullOrEmpty(userInfoRepo.UserInfo.User?.Mail))
                        {
                            if (!String.IsNullOrEmpty(userInfoRepo.UserInfo.User?.DisplayName))
                            {
                                _avatarViewModel = new AvatarViewModel(_userAvatarRepository,
                                userInfoRepo.UserInfo?.User?.DisplayName,
                                userInfoRepo.UserInfo?.User?.Mail);
                                OnPropertyChanged("AvatarViewModel");
                                OnPropertyChanged("IsAvatarVisible");
                            }
                        }
                    }
                }
                // Raised on every notification, even when no avatar was created, so bindings
                // reread these values.
                OnPropertyChanged("UserAppInfo");
                OnPropertyChanged("AvatarViewModel");
                OnPropertyChanged("IsAvatarVisible");
            };
            // Not awaited, so the constructor returns before the refresh completes.
            Task.Run(() => { return _userInfoRepository.RefreshUserInfo(); });
        }
    }
}
