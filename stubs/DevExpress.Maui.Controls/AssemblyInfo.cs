// Stand-in for DevExpress.Maui.Controls (not served here): the XAML namespace this assembly answers.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Controls")]
