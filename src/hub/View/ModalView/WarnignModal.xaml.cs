/*
 * A modal panel that shows a warning text by handing it to a WarningModalVM as its data context.
 */
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class WarnignModal : ModalPanel
    {
        public WarnignModal(string warning)
        {
            InitializeComponent();
            DataContext = new WarningModalVM(warning);
        }
    }
}
