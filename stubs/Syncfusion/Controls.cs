// Stand-in for the Syncfusion WPF library, whose packages are not served here. It holds only what
// MainWin.xaml and App.xaml.cs use: plain WPF controls under Syncfusion's XML namespace, and a
// licence registration that accepts any key and checks nothing.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Stub")]

namespace Syncfusion.Windows.Stub
{
    public class SfGridSplitter : GridSplitter { }

    public class TabControlExt : TabControl { }

    public class TabItemExt : TabItem { }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}
