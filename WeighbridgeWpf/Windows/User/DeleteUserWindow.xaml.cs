/*
 * Asks for confirmation and removes one user, identified by the id passed in, through
 * IUserService.
 */
using System.Windows;
using WeighbrideLib.Interface;
using LibCoreStandard.ObjHelper;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.User
{
    /// <summary>
    /// Interaction logic for DeleteUserWindow.xaml
    /// </summary>
    public partial class DeleteUserWindow : Window
    {
        private readonly IUserService userService;

        /// <summary>
        /// Fixed at construction; cancelling closes the window without any service call.
        /// </summary>
        private readonly short userId;

        public event EventHandler<MessageTypeEnum>? ShowMessage;
        public event EventHandler? updateDatagrid;
        public DeleteUserWindow(IUserService userService, short userId)
        {
            InitializeComponent();
            this.userService = userService;
            this.userId = userId;
        }


        private async void btnSubmitDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                // On success it reports with the text as sender, asks the opener to reload through
                // updateDatagrid and closes. On failure it stays open, showing TornetraException text
                // as a warning and other exceptions as errors.
                await userService.RemoveUser(userId);

                ShowMessage?.Invoke("کاربر با موفقیت حذف شد", MessageTypeEnum.Success);

                updateDatagrid?.Invoke(null, EventArgs.Empty);

                Close();

            }
            catch (TornetraException ex)
            {
                ShowMessage?.Invoke(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                ShowMessage?.Invoke(ex.Message, MessageTypeEnum.Error);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
