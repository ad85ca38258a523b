using System.Windows;

namespace DradeNor.Rider
{
    /// <summary>
    /// Splash window shown while the module container is opened.
    /// </summary>
    public partial class InitWindow : Window
    {
        public InitWindow()
        {
            InitializeComponent();
        }
    }
}
