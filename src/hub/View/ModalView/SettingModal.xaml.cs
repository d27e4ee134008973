/*
 * A modal panel bound to a new SettingVM, created after the XAML is loaded.
 */
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class SettingModal : ModalPanel
    {
        public SettingModal()
        {
            InitializeComponent();
            DataContext = new SettingVM();
        }
    }
}
