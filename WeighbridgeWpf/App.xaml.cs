/*
 * Boots the WPF application. The constructor reads Setting.json into TORNETRASettings.appSettings,
 * then reads the network flag and the web service base URL from appsettings.json, and only then
 * registers services. The registration must come after the reads because the flag decides whether
 * the weight, report, user and examine interfaces resolve to web-service or local-database
 * classes. At startup, local mode first migrates the database, then the login window is resolved
 * from the container and shown. Both settings files are looked up in the current directory, and
 * read errors are logged rather than thrown.
 */
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Stimulsoft.Base;
using Stimulsoft.Report;
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using WeighbrideLib.Api_Repository;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Local_Repository;

namespace WeighbridgeWpf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Built once in the constructor and kept for the application's lifetime; OnStartup
        /// resolves the login window from it.
        /// </summary>
        private ServiceProvider serviceProvider;

        /// <summary>
        /// Stays false unless appsettings.json holds a parseable boolean, so a missing file or key
        /// means local-database mode.
        /// </summary>
        private bool isNetwork;

        public App()
        {
            // The calls below must keep this order: ConfigureServices branches on isNetwork, which
            // is only set by ReadAndApplyAppSettingJsonFile.
            var services = new ServiceCollection();

            // 1) در صورت نیاز کانفیگ را از فایل بخوان و تزریق کن
            this.ReadSettingsFromJsonFile();

            // 2) در صورت نیاز پکیج Microsoft.Extensions.Configuration.Json را نصب کنید
            this.ReadAndApplyAppSettingJsonFile();

            // 3) سرویسچ را برای استفاده آماده کن
            this.ConfigureServices(services);
            serviceProvider = services.BuildServiceProvider();
        }

        private void ConfigureServices(ServiceCollection services)
        {
            // Consumers get this client from IHttpClientFactory by this exact name; its primary
            // handler uses manual client-certificate selection.
            services.AddHttpClient("HttpClientWithSSLUntrusted").ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual
            });

            #region Worker
            services.AddTransient<ClassSubmitWeight>();
            services.AddTransient<ClassUser>();
            services.AddTransient<ClassReport>();
            services.AddTransient<ClassExame>();
            #endregion

            #region Repository

            // Chosen once at registration, so changing the setting takes effect only after a
            // restart.
            if (isNetwork)
            {
                #region Web Api Repository
                services.AddTransient<IWeightService, WeightApiService>();
                services.AddTransient<IReportService, ReportApiService>();
                services.AddTransient<IUserService, UserApiService>();
                services.AddTransient<IExamineService, ExamineApiService>();
                #endregion
            }
            else
            {
                #region Local Repository
                services.AddTransient<IWeightService, WeightLocalService>();
                services.AddTransient<IReportService, ReportLocalService>();
                services.AddTransient<IUserService, UserLocalService>();
                services.AddTransient<IExamineService, ExamineLocalService>();
                #endregion
            }
            #endregion

            #region TextBoxControl

            services.AddTransient<ITokenService, TokenService>(); 
            #endregion

            #region Window
            // Singleton, so every resolution returns the same window instance.
            services.AddSingleton<LoginWindow>();
            #endregion

            Stimulsoft.Base.StiLicense.Key = "<STIMULSOFT_LICENSE_KEY>";
            // Relative path, so like the settings files it depends on the process's current
            // directory.
            Stimulsoft.Report.StiOptions.Localization.Load($"Resources\\StimulsoftLanguages\\fa.xml");
        }

        /// <summary>
        /// get settings from json file and set to TORNETRASettings
        /// </summary>
        private void ReadSettingsFromJsonFile()
        {
            try
            {
                // A missing file is not an error; appSettings keeps whatever value it already had.
                var path = Environment.CurrentDirectory + @"\Setting.json";

                if (!File.Exists(path))
                {
                    return;
                }

                // A file holding the JSON literal null deserializes to null and is ignored.
                var appSetting = JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(path));

                if (appSetting != null)
                {
                    TORNETRASettings.appSettings = appSetting;
                }
            }
            catch (Exception exp)
            {
                LogSvave.WriteLog("ReadSettingsFromJsonFile", exp);
            }

        }

        /// <summary>
        /// get settings from AppSetting.json and set to TORNETRASettings
        /// require NuGet => Microsoft.Extensions.Configuration.Json
        /// </summary>
        private void ReadAndApplyAppSettingJsonFile()
        {
            try
            {
                IConfigurationBuilder builder = new ConfigurationBuilder();
                var filePath = string.Empty;
                filePath = Path.Combine(Directory.GetCurrentDirectory(), "appsettings.json");
                // With optional set to false, Build throws when the file is absent; the catch logs
                // it and both settings keep their defaults.
                builder.AddJsonFile(filePath, optional: false);
                var root = builder.Build();

                #region TornetraSettings

                var tempIsNetwork = root.GetSection("TornetraSettings").GetSection("isNetwork").Value;
                // TryParse accepts "true" or "false" in any letter case, so the Convert call that
                // follows cannot throw.
                if (bool.TryParse(tempIsNetwork, out bool BoolIsNetwork) == true)
                {
                    var boolValue = Convert.ToBoolean(tempIsNetwork);
                    TORNETRASettings.IsNetwork = boolValue;
                    isNetwork = boolValue;
                }

                var WeighBridgeApi = root.GetSection("TornetraSettings").GetSection("WeighBridgeApi").Value;
                // A missing key is stored as an empty string rather than null.
                TORNETRASettings.WeighBridgeApiBaseUrl = WeighBridgeApi ?? string.Empty;
                #endregion
            }
            catch (Exception exp)
            {
                LogSvave.WriteLog("ReadAndAplyAppSettingJsonFile", exp);
            }
        }


        private void OnStartup(object sender, StartupEventArgs e)
        {
            #region migrateFirst
            try
            {
                // Only the local database needs migrating; web-service mode skips it.
                if (!isNetwork)
                {
                    ClassMigrate.MigrateDb();//Migration First
                }
            }
            catch (Exception exp)
            {
                // The failure is only reported to the user; startup still goes on to show the
                // login window.
                MessageBox.Show("خطا در اتصال به پایگاه داده");
            }

            serviceProvider.GetRequiredService<LoginWindow>().Show();
            #endregion
        }


    }
}
