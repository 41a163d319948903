/*
 * Signs a user in from a borderless window. The click handler first rejects empty fields. It then
 * authenticates through the user service, against the server or locally depending on the network
 * setting. The resulting role, id and, on the server path, token go into shared static settings.
 * Enter moves from the user name to the password and then runs the same handler, and success opens
 * the main window with the same provider and closes this one.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using Microsoft.Extensions.DependencyInjection;
using SharedProjectWeighbridge;
using System;
using System.Windows;
using System.Windows.Input;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbridgeWpf.Windows.General;

namespace WeighbridgeWpf
{
    public partial class LoginWindow : Window
    {
        private readonly IUserService userService;
        private readonly ITokenService tokenService;
        private readonly IReportService reportService;
        private readonly IWeightService weightService;
        private readonly IExamineService examineService;
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// GetRequiredService throws if a service is not registered, so a missing registration
        /// fails when the window is built rather than at login.
        /// </summary>
        public LoginWindow(IServiceProvider serviceProvider)
        {
            InitializeComponent();
            this.serviceProvider = serviceProvider;
            weightService = serviceProvider.GetRequiredService<IWeightService>();
            reportService = serviceProvider.GetRequiredService<IReportService>();
            examineService = serviceProvider.GetRequiredService<IExamineService>();
            userService = serviceProvider.GetRequiredService<IUserService>();
            tokenService = serviceProvider.GetRequiredService<ITokenService>();
        }

        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The exact comparison with the empty string lets whitespace-only input through to
            // authentication.
            if (txtUsername.Text == string.Empty || txtPassword.Password == string.Empty)
            {
                MessageBox.Show("نام کاربری یا پسورد خالی است ");
                return;
            }
            // In demo mode the message and the modal About window are shown, then login continues
            // once the dialog closes.
            if (TORNETRASettings.IsDemo)
            {
                MessageBox.Show(TORNETRASettings.MessDemo);
                new AboutUsWindow().ShowDialog();
            }
            try
            {
                // The button is disabled across the await and re-enabled on every path below,
                // including both catches.
                this.btnLogin.IsEnabled = false;

                if (TORNETRASettings.IsNetwork)
                {
                    var responce = await userService.AuthenticateApi(new UserLoginModel() { Username = this.txtUsername.Text, Password = this.txtPassword.Password });
                    // A null token is stored as an empty string, while the local branch leaves the
                    // token setting untouched.
                    TORNETRASettings.WeighbridgeToken = responce.Token ?? string.Empty;
                    TORNETRASettings.LoggedInUserRole = responce.TypeUser;
                    TORNETRASettings.LoggedInUserId = responce.IdUser;
                }
                else
                {
                    var responce = await userService.AuthenticateLocal(new UserLoginModel() { Username = this.txtUsername.Text, Password = this.txtPassword.Password });
                    TORNETRASettings.LoggedInUserRole = responce.TypeUser;
                    TORNETRASettings.LoggedInUserId = responce.IdUser;
                }
                this.btnLogin.IsEnabled = true;
                new MainWindow(serviceProvider).Show();
                this.Close();
            }
            catch (TornetraException ex)
            {
                MessageBox.Show(ex.Message);
                this.btnLogin.IsEnabled = true;
            }
            catch (Exception ex)
            {
                if (TORNETRASettings.IsNetwork)
                {
                    MessageBox.Show("ارتباط نرم افزار با سرور برقرار نیست");
                }
                else
                {
                    MessageBox.Show("خطا در اتصال به پایگاه داده");
                }
                this.btnLogin.IsEnabled = true;

                LogSvave.WriteLog("Login", ex);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            System.Windows.Application.Current.Shutdown();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtUsername.Focus();
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // While a login is pending the button is disabled, and Enter waits for it as well.
            if (e.Key == Key.Enter && btnLogin.IsEnabled)
            {
                // The handler is called directly with null arguments, which it never reads, and as
                // an async void method it is not awaited.
                btnLogin_Click(null, null);
            }
        }

        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                txtPassword.Focus();
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // With WindowStyle None there is no title bar, so dragging the grid moves the window.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }
}
