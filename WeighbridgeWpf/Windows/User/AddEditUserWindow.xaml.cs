/*
 * Collects a user's name, display name, role and, when adding, a password, then saves through
 * IUserService as a new user or as an edit of the user with the given id. Results go back to the
 * opener through two events: ShowMessage carries the message text as its sender together with a
 * MessageTypeEnum, and updateDatagrid asks the opener to reload after a successful save. The
 * window closes only on success; on any failure it stays open with the input kept.
 */
using System.Windows;
using System.Windows.Controls;
using WeighbrideLib.Interface;
using LibCoreStandard.ObjHelper;
using WeighbrideLib.Model;
using WeighbrideLib.Helper;
using Newtonsoft.Json;
using SharedProjectWeighbridge;

namespace WeighbridgeWpf.Windows.User
{
    /// <summary>
    /// Interaction logic for AddEditUserWindow.xaml
    /// </summary>
    public partial class AddEditUserWindow : Window
    {
        private readonly IUserService userService;

        /// <summary>
        /// Set once in the constructor; it decides the binding target, whether a password is asked
        /// for, which validation runs and which service call is made.
        /// </summary>
        private readonly bool isEdit;

        private readonly short userId;

        /// <summary>
        /// The message text travels as the sender argument, so subscribers must read sender as a
        /// string.
        /// </summary>
        public event EventHandler<MessageTypeEnum>? ShowMessage;
        public event EventHandler? updateDatagrid;

        /// <summary>
        /// Only one of these two is the DataContext: userAdd in add mode, the caller's userEdit in
        /// edit mode. Bound text changes therefore land directly in that object.
        /// </summary>
        private UserAdd userAdd = new();
        private UserBaseEdit userEdit = new();
        public AddEditUserWindow(IUserService userService, bool isEdit, UserBaseEdit userEdit, short userId)
        {
            InitializeComponent();
            this.userService = userService;
            this.isEdit = isEdit;
            this.userId = userId;
            this.userEdit = userEdit;


            // Must run before the edit-mode selection below, so the combo already has keys to
            // match TypeUser against.
            FillUserTypeCombobox();

            if (isEdit)
            {
                DataContext = this.userEdit;

                cmbUserType.SelectedValue = userEdit.TypeUser;

                // Editing never changes the password, so its field is hidden and
                // ValidateInputsForEdit does not check it.
                passwordBox.Visibility = Visibility.Collapsed;
                lblPassword.Visibility = Visibility.Collapsed;
            }
            else
            {
                DataContext = userAdd;
            }
        }

        private async void btnSubmitUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isEdit)
                {
                    if (!ValidateInputsForEdit())
                        return;



                    await userService.EditUser(userEdit, userId);

                    ShowMessage?.Invoke("ویرایش کاربر با موفقیت انجام شد", MessageTypeEnum.Success);

                    // Raised only after the save call succeeded; the opener reloads its grid, and
                    // then this window closes.
                    updateDatagrid?.Invoke(null, EventArgs.Empty);

                    Close();
                }
                else
                {
                    // PasswordBox.Password cannot be bound in WPF, so it is copied by hand before
                    // validation and saving.
                    userAdd.Password = passwordBox.Password;

                    if (!ValidateInputsForAdd())
                        return;


                    await userService.AddUser(userAdd);

                    ShowMessage?.Invoke("ثبت کاربر با موفقیت انجام شد", MessageTypeEnum.Success);

                    updateDatagrid?.Invoke(null, EventArgs.Empty);

                    Close();
                }
            }
            catch (TornetraException ex)
            {
                // TornetraException messages show as warnings and any other exception as an error; the
                // window stays open so the user can correct the input and submit again.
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


        private bool ValidateInputsForAdd()
        {
            if (String.IsNullOrEmpty(userAdd.UserName) || String.IsNullOrEmpty(userAdd.NameFamily))
            {
                ShowMessage?.Invoke("لطفا همه ی فیلد ها را پر کنید", MessageTypeEnum.Warning);
                return false;
            }

            if (String.IsNullOrEmpty(passwordBox.Password))
            {
                ShowMessage?.Invoke("لطفا کلمه عبور را وارد کنید", MessageTypeEnum.Warning);
                return false;
            }

            return true;
        }

        private bool ValidateInputsForEdit()
        {
            if (String.IsNullOrEmpty(userEdit.UserName) || String.IsNullOrEmpty(userEdit.NameFamily))
            {
                ShowMessage?.Invoke("لطفا همه ی فیلد ها را پر کنید", MessageTypeEnum.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds role-to-display-name pairs from every UserRole value. The combo shows Value and
        /// stores Key, so SelectedValue and the bound TypeUser hold the UserRole itself.
        /// </summary>
        private void FillUserTypeCombobox()
        {
            Dictionary<UserRole, string> dict = new();

            foreach (UserRole role in Enum.GetValues(typeof(UserRole)).Cast<UserRole>())
            {
                dict.Add(role, EnumTranslator.GetDisplayName(role));
            }

            cmbUserType.ItemsSource = dict;
        }

        private void cmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            // Shows a one-line description of the access the chosen role grants; any value outside
            // the listed roles gets the default text.
            UserRole sel = (UserRole)cmbUserType.SelectedValue;
            switch (sel)
            {
                case UserRole.Admin:
                    comanduserTyp.Text = "  دسترسی به همه ی بخش های برنامه";
                    break;
                case UserRole.Deputy:
                    comanduserTyp.Text = "دسترسی به همه ی بخش های برنامه به غیر از تنظیمات";
                    break;
                case UserRole.Submit:
                    comanduserTyp.Text = "دسترسی فقط ثبت های باسکول";
                    break;
                case UserRole.Expert:
                    comanduserTyp.Text = " دسترسی ثبت آزمایش ها";
                    break;
                case UserRole.Report:
                    comanduserTyp.Text = "فقط مشاهده گزارش های نرم افزار";
                    break;
                default:
                    comanduserTyp.Text = "عدم شناسایی نوع";
                    break;
            }
        }
    }
}
