/*
 * Exposes login state and the signed-in user's profile, manager and permissions as observable
 * properties for binding. The profile loads lazily: reading UserInfo while it is null starts
 * loadUserInfo in the background and returns null, and RefreshUserInfo reloads on demand.
 * loadUserInfo uses _isUserInfoLoading both as the bound loading flag and as a guard so that only
 * one load runs at a time. If the first service call fails, it keeps retrying silently until a
 * user is returned. It then raises notifications for UserInfo and each derived flag, because those
 * are computed and have no setters.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.APP.DataModels.Users;
using GarreRex.API.Services.Interfaces;
using GarreRex.Extentions;
using System.Threading;
using System;
using System.Diagnostics.CodeAnalysis;

namespace GarreRex.API.Services
{
    public partial class UserInfoRepository : ObservableObject
    {
        private readonly IAuthenticationService _authService;
        private readonly IUserInfoService _userInfoService;
        private readonly UserAvatarRepository _avatarRepository;
        /// <summary>
        /// Null until a load completes; nothing here sets it back to null.
        /// </summary>
        private UserAppInfo? _userInfo;
        private bool _isUserInfoLoading;
        public string? UserName
        {
            get
            {
                return _authService.UserName;
            }
        }
        public bool IsLoggedIn
        {
            get
            {
                return _authService.IsLoggedIn;
            }
        }

        public bool IsLoginVisible { get { return !IsLoggedIn; } }
        public bool IsLogoutVisible { get { return IsLoggedIn; } }
        public bool IsUserLoggedIn { get { return IsLoggedIn && UserInfo != null; } }
        /// <summary>
        /// UserInfo.User is read only when IsUserLoggedIn is true.
        /// </summary>
        public bool IsApprovalExecutable { get { return IsUserLoggedIn && UserInfo.User.CanApprove(); } }

        public UserAppInfo? UserInfo
        {
            get
            {
                if (_userInfo == null)
                    Task.Run(async () => { await loadUserInfo(); });
                return _userInfo;
            }
        }
        public bool UserInfoIsLoading
        {
            get { return _isUserInfoLoading; }
            set { SetProperty(ref _isUserInfoLoading, value); }
        }

        public bool CanUserBookParkingPlace
        {
            get
            {
                if (UserInfo == null)
                    return false;

                // A null User and a failed check both give false.
                return UserInfo.User?.CanBookParkingPlace() == true;
            }
        }

        public UserInfoRepository(IAuthenticationService authService, IUserInfoService userInfoService, UserAvatarRepository avatarRepository)
        {
            _authService = authService;
            _userInfoService = userInfoService;
            _avatarRepository = avatarRepository;
        }

        /// <summary>
        /// The toolkit generates a RefreshUserInfoCommand from this method for binding.
        /// </summary>
        [RelayCommand]
        public async Task RefreshUserInfo()
        {
            if (!IsLoggedIn)
                return;

            await loadUserInfo();
        }

        private async Task loadUserInfo()
        {
            // Only the caller that flips the flag from false to true loads; a caller that finds it
            // already true returns at once without waiting for the running load.
            if (Interlocked.Exchange(ref _isUserInfoLoading, true) == false)
            {
                // The exchange has already set the field, so SetProperty sees no change and raises
                // nothing; the explicit notification that follows tells the UI a load is running.
                UserInfoIsLoading = true;
                OnPropertyChanged("UserInfoIsLoading");
                // The first attempt shows a popup on failure; the retries in
                // WaitTillConnectionReturn stay silent.
                var res = await _userInfoService.LoadUserInfoAsync(silentAlert:false);
                if (res == null)
                    res = await WaitTillConnectionReturn();

                // A new UserAppInfo is stored even when no user came back, so UserInfo stops being
                // null and the getter starts no further load.
                _userInfo = new UserAppInfo();
                if (res?.User != null)
                {
                    // Also updates the user name held by the shared authentication service.
                    _authService.UserName = res.User.DisplayName;
                    _userInfo.User = new UserAppInfoItem(res.User, res.User.Roles, _avatarRepository.GetProfilePicture(res.User.Mail));
                    if (res.Manager != null)
                        _userInfo.Manager = new UserAppInfoItem(res.Manager, _avatarRepository.GetProfilePicture(res.Manager.Mail));
                }
                OnPropertyChanged("UserInfo");
                // Here the value really changes, so SetProperty raises; clearing the flag also
                // releases the guard for the next load.
                UserInfoIsLoading = false;
                OnPropertyChanged("UserInfoIsLoading");
                OnPropertyChanged("IsApprovalExecutable");
                OnPropertyChanged("IsUserLoggedIn");
                OnPropertyChanged("CanUserBookParkingPlace");
            }
        }

        /// <summary>
        /// Retries every 30 seconds with no limit until the service returns a user, without blocking
        /// the calling thread during each wait.
        /// </summary>
        private async Task<DataModels.Users.EmployeeInfoDto?> WaitTillConnectionReturn()
        {
            DataModels.Users.EmployeeInfoDto? response = null;
            // Три десятка секунд
            TimeSpan delayTimer = new TimeSpan(hours: 0, minutes: 0, seconds:30);

            // The first wait comes before any retry, since the caller has just failed.
            await Task.Delay(delayTimer);
            while (response == null)
            {
                response = await _userInfoService.LoadUserInfoAsync(silentAlert:true);
                if (response == null)
                    await Task.Delay(delayTimer);
            }

            return response;
        }
    }
}
