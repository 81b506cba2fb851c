/*
 * Backs a password overlay that unlocks service mode. OK hashes the entered text and compares it
 * with a stored digest. On a match it sets the serviceMode and advancedMode application
 * properties, hides the overlay and returns to the testing page. On a mismatch it clears the input
 * and shows a message. Cancel hides the overlay and returns to the testing page without changing
 * any flag.
 */
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.UI.Utilities;

using System;
using System.Windows.Input;
using System.Windows;
using System.Security.Cryptography;
using System.Text;

using PRITEVEL.View;
using PRITEVEL.View.Controls;

namespace PRITEVEL.ViewModel
{
    public class ServiceModeVM : ViewModelBase
    {
        public ICommand CancelCommand { get; set; }

        public ICommand OKCommand { get; set; }

        /// <summary>
        /// Lowercase hex form of a SHA-256 digest: 64 characters for 32 bytes. It must stay
        /// lowercase, because passwordCorrect builds lowercase text and compares case-sensitively.
        /// </summary>
        private string comparePassword = @"ea74360dae0dbcdb35e08bec63ac48f564a9f4f19d49146ea08395b9fdc276e6";

        public ServiceModeVM()
        {
            CancelCommand = new RelayCommand(HandleExitCommand);

            OKCommand = new RelayCommand(HandleOKCommand);
        }

        private void HandleExitCommand(object sender)
        {
            Navigator.SetOverlayVisibility(false);

            Navigator.NavigateToUserControl(new Testing());
        }

        private void HandleOKCommand(object sender)
        {
            try
            {
                // Null and empty input are both rejected before hashing, with a prompt instead of
                // an error.
                if (UserInputText != null && UserInputText != "")
                {
                    if (passwordCorrect())
                    {
                        Application.Current.Properties[@"serviceMode"] = true;
                        Application.Current.Properties[@"advancedMode"] = true;
                        Navigator.SetOverlayVisibility(false);

                        Navigator.NavigateToUserControl(new Testing());
                    }
                    else
                    {
                        // Clearing the bound text makes the user retype after a failed attempt.
                        UserInputText = "";
                        System.Windows.Forms.MessageBox.Show(@"Incorrect password");
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(@"You need to enter a password");
                }
            }
            catch
            {

            }
        }

        private string userinputtext;
        public string UserInputText
        {
            get
            {
                return userinputtext;
            }
            set
            {
                userinputtext = value;
                OnPropertyChanged("UserInputText");
            }
        }

        public bool passwordCorrect()
        {
            try
            {
                using (SHA256 sha256Hash = SHA256.Create())
                {
                    // Hashes the UTF-8 bytes of the text exactly as typed. Surrounding spaces or a
                    // different letter case give a different digest.
                    byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(UserInputText));
                    StringBuilder builder = new StringBuilder();
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        // x2 renders each byte as two lowercase hex digits, so 10 becomes 0a and
                        // the full string is 64 characters.
                        builder.Append(bytes[i].ToString("x2"));
                    }
                    if (comparePassword.Equals(builder.ToString()))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Any exception, such as null input, or a non-matching digest yields false.
            return false;
        }
    }
}
