/*
 * Shows a weighing's details by binding the given model as the window's data context. When
 * isLoadingDetails is true, it collapses the driver, document/remittance and transit panels and
 * shrinks the window. Dragging the header moves the window, and the close button closes it.
 */
using System.Windows;
using System.Windows.Input;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.General
{
    /// <summary>
    /// Interaction logic for DetailsWindow.xaml
    /// </summary>
    public partial class DetailsWindow : Window
    {
        private readonly DetailsModel DetailsModel;
        public DetailsWindow(DetailsModel detailsModel, bool isLoadingDetails)
        {
            InitializeComponent();
            this.DetailsModel = detailsModel;
            this.DataContext = detailsModel;
            if (isLoadingDetails == true)
            {
                this.stpDriverName.Visibility = Visibility.Collapsed;
                this.stpDocumnetAndRemittanceNumber.Visibility = Visibility.Collapsed;
                this.stpTransitNumber.Visibility = Visibility.Collapsed;
                // The fixed height fits the layout without the three collapsed panels; otherwise
                // the window keeps the height set in its XAML.
                this.Height = 380;

            }
          
        }

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
