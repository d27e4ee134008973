/*
 * A modal panel bound to a new CheckUpdateLauncherModalVM, which is created after
 * InitializeComponent so the XAML already exists.
 */
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class CheckUpdateLauncherModal : ModalPanel
    {
        public CheckUpdateLauncherModal()
        {
            InitializeComponent();
            DataContext = new CheckUpdateLauncherModalVM();
        }
    }
}
