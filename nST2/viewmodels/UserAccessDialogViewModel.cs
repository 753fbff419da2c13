/*
 * Runs a user access-level dialog: construction initializes the access control with the known
 * levels, then reads back the current level and the levels on offer. Choosing a level reveals the
 * selection controls, and Login requests that level, updating the shown level on success. Closing
 * hides the controls.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Access;
using Caliburn.Micro;
using InterfaceAdapters.UserAccess;
using nST2.Resources;

namespace nST2.viewmodels
{
  public class UserAccessDialogViewModel: PropertyChangedBase, IUserAccessDialogViewModel
  {
    private readonly IAccessControl accessControl;
    public ReadOnlyCollection<AccessLevel> availableAccessLevels { get; }
    private string _currentLevel;
    private AccessLevel _selectedLevel;
    private string _isUserLevelSelected;
    private string _passwordIncorrect;
    
    public UserAccessDialogViewModel(IAccessControl accessControl)
    {
      this.accessControl = accessControl;
      // Init runs first because Current and AvailableAccessLevels are read right after it.
      accessControl.Init(AccessLevels.GetAccessLevels());
      // This assignment also sets the selection controls visible through the setter. The two
      // assignments below then hide them again, so the dialog starts with them hidden.
      SelectedLevel = new AccessLevel();
      CurrentLevel=accessControl.Current.Name;
      availableAccessLevels = accessControl.AvailableAccessLevels;
      PasswordIncorrect = ResourceStrings.UserLevelControlHidden;
      UserLevelSelection = ResourceStrings.UserLevelControlHidden;
    }

    public string CurrentLevel
    {
      get => _currentLevel;
      set
      {
        _currentLevel = value; NotifyOfPropertyChange(() => CurrentLevel);
      }
    }

    public AccessLevel SelectedLevel
    {
      get => _selectedLevel;
      set
      {
        _selectedLevel = value;
        UserLevelSelection = ResourceStrings.VisibleString;
        PasswordIncorrect = ResourceStrings.UserLevelControlHidden;
        NotifyOfPropertyChange(()=>SelectedLevel);
      }
    }

    public string UserLevelSelection
    {
      get => _isUserLevelSelected;
      set { _isUserLevelSelected = value;
        NotifyOfPropertyChange(() => UserLevelSelection);
      }
    }

    public string PasswordIncorrect
    {
      get => _passwordIncorrect;
      set { _passwordIncorrect = value; NotifyOfPropertyChange(()=>PasswordIncorrect);}
    }

    /// <summary>
    /// Returns true when access was refused, not when it was granted. Only a grant updates
    /// CurrentLevel and hides both controls.
    /// </summary>
    public bool Login(string securePassword)
    {
      bool isPasswordIncorrect = !accessControl.RequestAccess(SelectedLevel.Level, securePassword);
      if (isPasswordIncorrect)
      {
        PasswordIncorrect = ResourceStrings.VisibleString;
        return isPasswordIncorrect;
      }

      CurrentLevel = accessControl.Current.Name;
      PasswordIncorrect = ResourceStrings.UserLevelControlHidden;
      UserLevelSelection = ResourceStrings.UserLevelControlHidden;
      return isPasswordIncorrect;
    }

    public void CloseDialog(Window dialogBox)
    {
      // Both controls are hidden before the window closes, so the view model holds them hidden
      // afterwards.
      UserLevelSelection = ResourceStrings.UserLevelControlHidden;
      PasswordIncorrect = ResourceStrings.UserLevelControlHidden;
      dialogBox.Close();
    }
  }
}
