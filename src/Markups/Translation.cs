using GarreRex.Resources;

namespace GarreRex.Markups;

/// <summary>
/// Gives the localized text of a resource key, e.g. {markup:Translation Approve}; a key the
/// resources lack is shown as it is.
/// </summary>
[AcceptEmptyServiceProvider]
[ContentProperty(nameof(Key))]
public class Translation : IMarkupExtension<string>
{
    public string Key { get; set; }

    public string ProvideValue(IServiceProvider serviceProvider) =>
        localization.ResourceManager.GetString(Key, localization.Culture) ?? Key;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
