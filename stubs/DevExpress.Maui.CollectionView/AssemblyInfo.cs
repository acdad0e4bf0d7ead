// Stand-in for DevExpress.Maui.CollectionView (not served here): the XAML namespaces this assembly
// answers. SwipeContainer and SwipeItem live in a namespace of their own that no app file imports,
// because MAUI has a SwipeItem of its own.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.CollectionView")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.CollectionView.Swipe")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui/collectionview", "DevExpress.Maui.CollectionView")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui/collectionview", "DevExpress.Maui.CollectionView.Swipe")]
