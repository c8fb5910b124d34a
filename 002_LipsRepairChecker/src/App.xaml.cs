using System.Windows;

namespace LipsRepairChecker;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
