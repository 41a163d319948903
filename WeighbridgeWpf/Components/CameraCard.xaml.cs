/*
 * An empty user control: its constructor only loads markup holding a bare Grid.
 */
using System.Windows.Controls;

namespace WeighbridgeWpf.Components
{
    /// <summary>
    /// Interaction logic for CameraCard.xaml
    /// </summary>
    public partial class CameraCard : UserControl
    {
        public CameraCard()
        {
            InitializeComponent();
        }
    }
}
