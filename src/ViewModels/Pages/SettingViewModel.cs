/*
 * Exposes the shared repository through login and logout commands and offers two setting choices:
 * languages cs or en, and week lengths 5 or 7, defaulting to cs and 5. Changing either selection
 * shows a popup with the chosen value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.Services;
using GarreRex.Utils;
using GarreRex.Resources;

namespace GarreRex.ViewModels.Pages
{
    public partial class SettingViewModel : ObservableObject
    {
        /// <summary>
        /// Observable so the view can bind to the repository directly.
        /// </summary>
        [ObservableProperty] AppDataRepository appDataRepository;

        public SettingViewModel(AppDataRepository appDataRepo)

        {
            appDataRepository = appDataRepo;
        }

        [RelayCommand]
        public async Task Login()
        {
            await appDataRepository.Login();
        }

        [RelayCommand]
        public async Task Logout()
        {
            await appDataRepository.Logout();
        }

        [ObservableProperty]
        List<string> language = new List<string>() { "cs", "en" };

        [ObservableProperty]
        string selectedLanguage = "cs";

        [ObservableProperty]
        List<int> weekLength = new List<int>() { 5, 7 };

        /// <summary>
        /// Typed as object, so the handler only formats whatever value the view supplies into the
        /// message.
        /// </summary>
        [ObservableProperty]
        object selectedLength = 5;

        /// <summary>
        /// The generated setter calls this only when SelectedLanguage actually changes.
        /// </summary>
        partial void OnSelectedLanguageChanged(string value)
        {
            MessagePopup.ShowOkMessage("test", "selected " + value);
        }

        partial void OnSelectedLengthChanged(Object value)

        {
            MessagePopup.ShowOkMessage("week", $"selected {value}");
        }
    }
}
