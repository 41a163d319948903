/*
 * Lists all users in a grid and opens the add, edit, delete and password dialogs, showing their
 * results as timed snackbar messages. The row buttons act on selectedUser, which the grid's
 * selection handler keeps up to date. Each dialog opens modally with ShowMessage wired to
 * ShowSnackbarMessage. Except for the password dialog, updateDatagrid is wired to GetUsers, so the
 * list reloads after a change. GetUsers runs once on load and after every successful save or
 * delete.
 */
using System.Collections.ObjectModel;
using WeighbrideLib.Interface;
using System.Windows;
using System.Windows.Input;
using LibCoreStandard.ObjHelper;
using WeighbrideLib.Model;
using SharedProjectWeighbridge;

namespace WeighbridgeWpf.Windows.User
{
    /// <summary>
    /// Interaction logic for UsersWindow.xaml
    /// </summary>
    public partial class UsersWindow : Window
    {
        private readonly IUserService userService;


        /// <summary>
        /// The same instance stays in use for the window's lifetime; GetUsers clears and refills
        /// it.
        /// </summary>
        private ObservableCollection<UserSofANPR> userList = new();

        /// <summary>
        /// Starts as an empty user, so an edit, delete or password click before any selection uses
        /// its default field values.
        /// </summary>
        private UserSofANPR selectedUser = new();
        public UsersWindow(IUserService userService)
        {
            InitializeComponent();

            this.userService = userService;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GetUsers(null, EventArgs.Empty);
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void btnAddUser_Click(object sender, RoutedEventArgs e)
        {
            // Add mode gets an empty edit model and id 0, because the dialog binds to its own add
            // model.
            AddEditUserWindow addEditUserWindow = new(userService, false, new(), 0);
            addEditUserWindow.ShowMessage += ShowSnackbarMessage;
            addEditUserWindow.updateDatagrid += GetUsers;
            addEditUserWindow.ShowDialog();
        }

        private void btnEditUser_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row's fields into a new edit model, so changes in the dialog do
            // not alter the grid row. The grid shows them only after the reload.
            AddEditUserWindow addEditUserWindow = new(userService, true, new UserBaseEdit() { NameFamily = selectedUser.NameFamily, TypeUser = selectedUser.TypeUser, UserName = selectedUser.UserName }, selectedUser.IdUser);
            addEditUserWindow.ShowMessage += ShowSnackbarMessage;
            addEditUserWindow.updateDatagrid += GetUsers;
            addEditUserWindow.ShowDialog();
        }

        private void btnDeleteUser_Click(object sender, RoutedEventArgs e)
        {
            DeleteUserWindow deleteUserWindow = new(userService, selectedUser.IdUser);
            deleteUserWindow.ShowMessage += ShowSnackbarMessage;
            deleteUserWindow.updateDatagrid += GetUsers;
            deleteUserWindow.ShowDialog();
        }

        private void btnEditUserPassword_Click(object sender, RoutedEventArgs e)
        {
            EditUserPasswordWindow editUserPasswordWindow = new(userService, true, selectedUser.IdUser);
            editUserPasswordWindow.ShowMessage += ShowSnackbarMessage;
            editUserPasswordWindow.ShowDialog();
        }

        /// <summary>
        /// sender is the message text, and null senders are dropped. Every type uses the same
        /// Enqueue call on its coloured snackbar: no action, not promoted, never treated as a
        /// duplicate so repeats still show, and visible for three seconds. Unknown types go to the
        /// info bar.
        /// </summary>
        private void ShowSnackbarMessage(object? sender, MessageTypeEnum messageType)
        {
            if (sender == null)
                return;

            switch (messageType)
            {
                case MessageTypeEnum.Success:
                    snackBarSuccess.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Error:
                    snackBarError.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Warning:
                    snackBarWarning.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Information:
                    snackBarInfo.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                default:
                    snackBarInfo.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
            }
        }

        private void dgUsers_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // When the selection empties, as after a reload, selectedUser keeps the last chosen
            // user.
            if (dgUsers.SelectedItems.Count > 0)
            {

                selectedUser = dgUsers.SelectedItem as UserSofANPR ?? new();
            }
        }

        /// <summary>
        /// This is async void so it fits EventHandler and can be subscribed to updateDatagrid.
        /// </summary>
        private async void GetUsers(object? sender, EventArgs e)
        {
            userList.Clear();

            // Setting ItemsSource to null first makes the grid rebind to the cleared list.
            dgUsers.ItemsSource = null;
            dgUsers.ItemsSource = userList;

            try
            {

                // Users are streamed, and each non-null one is added as it arrives. Rows therefore
                // appear while loading continues, and a failure keeps the rows already loaded.
                await foreach (var item in userService.GetUsers())
                {
                    if (item != null)
                        userList.Add(item);
                }


            }

            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);

            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

    }
}
