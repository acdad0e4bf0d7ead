/*
 * Main page that keeps its injected repositories, binds its view to the app-data repository, and
 * on load logs in and then refreshes user info.
 */
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.Services;
using GarreRex.Pages.Basic;

namespace GarreRex.Pages.MainPage;

public partial class MainPage : OrientedContentPage
{
    private readonly UserInfoRepository _userInfoRepo;
    private readonly UserAvatarRepository _userAvatarRepo;
    private readonly AppDataRepository _appDataRepo;

    public MainPage(AppDataRepository appDataRepo,
        UserInfoRepository userInfoRepo,
        UserAvatarRepository userAvatarRepo)
    {
        _appDataRepo = appDataRepo;
        _userInfoRepo = userInfoRepo;
        _userAvatarRepo = userAvatarRepo;

        InitDisplayManagement();

        // Set before InitializeComponent, so bindings built from the XAML resolve against the
        // app-data repository.
        BindingContext = _appDataRepo;

        InitializeComponent();
    }

    private async void OnScreenAppearing(object? sender, EventArgs e)
    {
    }

    private void OnScreenLoaded(object? sender, EventArgs e)
    {
        loginUser();
    }

    private async Task loginUser()
    {
        await _appDataRepo.Login();
        // Runs only after the login task completes, so user info is fetched after login.
        await _userInfoRepo.RefreshUserInfo();
    }
}
