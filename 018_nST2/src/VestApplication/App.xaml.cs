using System.Windows;

namespace VestApplication
{
    /// <summary>
    /// Has no members of its own; all behaviour comes from the Application base class.
    /// </summary>
    public class App : Application
    {
    }
}
