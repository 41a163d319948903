/*
 * Changes a user's password through IUserService: an admin (byAdmin) sets a new password for the
 * user with the given id; otherwise the user gives the old and the new password for their own
 * account. Messages go to the opener through ShowMessage, or to TORNETRASettings.OnShowMessage
 * when the opener does not listen. The window closes only on success.
 */
using System.Windows;
using WeighbrideLib.Interface;
using LibCoreStandard.ObjHelper;
using WeighbrideLib.Model;
using WeighbrideLib.Helper;
using SharedProjectWeighbridge;

namespace WeighbridgeWpf.Windows.User
{
    public partial class EditUserPasswordWindow : Window
    {
        private readonly IUserService userService;
        private readonly bool byAdmin;
        private readonly short userId;

        public event EventHandler<MessageTypeEnum> ShowMessage;

        public EditUserPasswordWindow(IUserService userService, bool byAdmin, short userId)
        {
            InitializeComponent();
            this.userService = userService;
            this.byAdmin = byAdmin;
            this.userId = userId;

            // The admin's reset needs no old password.
            if (byAdmin)
            {
                oldPasswordBox.Visibility = Visibility.Collapsed;
                lblOldPassword.Visibility = Visibility.Collapsed;
            }
        }

        private async void btnSubmitPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(passwordBox.Password) || (!byAdmin && String.IsNullOrEmpty(oldPasswordBox.Password)))
                {
                    OnShowMessage("لطفا کلمه عبور را وارد کنید", MessageTypeEnum.Warning);
                    return;
                }

                if (byAdmin)
                    await userService.ChangePassByAdmin(passwordBox.Password, userId);
                else
                    await userService.ChangePassword(new CheangPass { Password = passwordBox.Password, OldPassword = oldPasswordBox.Password }, userId);

                OnShowMessage("تغییر کلمه عبور با موفقیت انجام شد", MessageTypeEnum.Success);

                Close();
            }
            catch (TornetraException ex)
            {
                OnShowMessage(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                OnShowMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnShowMessage(string message, MessageTypeEnum messageType)
        {
            if (ShowMessage != null)
                ShowMessage(message, messageType);
            else
                TORNETRASettings.OnShowMessage(message, messageType);
        }
    }
}
