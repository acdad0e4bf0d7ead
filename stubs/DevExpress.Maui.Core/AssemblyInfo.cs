// Stand-in for DevExpress.Maui.Core (not served here): the XAML namespaces this assembly answers.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui/core", "DevExpress.Maui.Core")]
