/*
 * Starts the app on the login page, inside a navigation stack.
 */
using NORLALIO.Core.Pages;

namespace NORLALIO.Core;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
        MainPage = new NavigationPage(new LoginPage());
    }
}
