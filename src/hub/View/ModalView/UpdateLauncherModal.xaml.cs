/*
 * A modal panel bound to a new UpdateLauncherModalVM, so each panel gets its own view model.
 */
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class UpdateLauncherModal : ModalPanel
    {
        public UpdateLauncherModal()
        {
            InitializeComponent();
            DataContext = new UpdateLauncherModalVM();
        }
    }
}
